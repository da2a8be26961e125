using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Short "ad is coming" layer put up before an interstitial: it stays for the given seconds, then
/// runs the callback (which shows the ad) and goes away.
/// </summary>
public class AdsLoadingLayer : MonoBehaviour
{
    /// <summary>
    /// Which layer to show; the game has only the default one.
    /// </summary>
    public enum AdsLoadingStudio
    {
        Default
    }

    [HideInInspector]
    public AdsLoadingStudio studio = AdsLoadingStudio.Default;

    public static AdsLoadingLayer ShowAdsBlock(Action callBack, float duration, AdsLoadingStudio studio)
    {
        GameObject go = new GameObject("[AdsLoadingLayer]");
        AdsLoadingLayer layer = go.AddComponent<AdsLoadingLayer>();
        layer.studio = studio;
        layer.StartCoroutine(layer.Block(callBack, duration));
        return layer;
    }

    IEnumerator Block(Action callBack, float duration)
    {
        // Real time, so a game paused at time scale 0 still gets its ad.
        yield return new WaitForSecondsRealtime(duration);
        if (callBack != null)
        {
            callBack();
        }
        Destroy(gameObject);
    }
}
