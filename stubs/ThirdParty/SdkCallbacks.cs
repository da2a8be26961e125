// Helper of the ad SDK stand-ins (GoogleMobileAds, Vungle, Chartboost): runs an SDK's report on a later frame, as the real SDKs report from their native side.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class SdkCallbacks : MonoBehaviour
{
    static SdkCallbacks _runner;
    readonly List<KeyValuePair<int, Action>> _pending = new List<KeyValuePair<int, Action>>();

    /// <summary>Runs the report in the Update of the next frame, so handlers added right after the SDK call hear it.</summary>
    public static void NextFrame(Action report)
    {
        if (_runner == null)
        {
            GameObject go = new GameObject("[SdkCallbacks]");
            DontDestroyOnLoad(go);
            _runner = go.AddComponent<SdkCallbacks>();
        }
        _runner._pending.Add(new KeyValuePair<int, Action>(Time.frameCount, report));
    }

    void Update()
    {
        List<KeyValuePair<int, Action>> due = _pending.FindAll(p => p.Key < Time.frameCount);
        _pending.RemoveAll(p => p.Key < Time.frameCount);
        foreach (KeyValuePair<int, Action> p in due)
        {
            p.Value();
        }
    }
}
