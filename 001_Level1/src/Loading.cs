using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading overlay: put up by Create, it loads the scene after a delay and survives the load. The
/// new scene's page manager takes it down with Remove once its preload is done.
/// </summary>
public class Loading : MonoBehaviour
{
    public static Loading current;

    /// <summary>
    /// Raised just before the scene load starts (after the delay), so handlers added right after
    /// Create are called.
    /// </summary>
    public event Action<Loading> OnLoadStart;

    /// <summary>
    /// Raised when the overlay goes away, after Remove and nextDelay.
    /// </summary>
    public event Action<Loading> OnRemoved;

    /// <summary>
    /// Set for the first load from the launch page.
    /// </summary>
    [HideInInspector]
    public bool isLaunchLoading = false;

    /// <summary>
    /// Seconds the overlay stays up after Remove is called.
    /// </summary>
    [HideInInspector]
    public float nextDelay = 0.5f;

    private string m_sceneName;
    private float m_delay;
    private bool m_removing = false;

    public static Loading Create(string sceneName, float delay = 0.5f)
    {
        GameObject go = new GameObject("[Loading]");
        DontDestroyOnLoad(go);
        Loading loading = go.AddComponent<Loading>();
        loading.m_sceneName = sceneName;
        loading.m_delay = delay;
        current = loading;
        loading.StartCoroutine(loading.Load());
        return loading;
    }

    IEnumerator Load()
    {
        // One frame first, so the caller can subscribe to OnLoadStart. Real time, so a paused
        // game (time scale 0) still loads.
        yield return null;
        if (m_delay > 0)
        {
            yield return new WaitForSecondsRealtime(m_delay);
        }
        if (OnLoadStart != null)
        {
            OnLoadStart(this);
        }
        SceneManager.LoadScene(m_sceneName);
    }

    public void Remove()
    {
        if (m_removing)
        {
            return;
        }
        m_removing = true;
        StartCoroutine(DoRemove());
    }

    IEnumerator DoRemove()
    {
        if (nextDelay > 0)
        {
            yield return new WaitForSecondsRealtime(nextDelay);
        }
        if (current == this)
        {
            current = null;
        }
        if (OnRemoved != null)
        {
            OnRemoved(this);
        }
        Destroy(gameObject);
    }
}
