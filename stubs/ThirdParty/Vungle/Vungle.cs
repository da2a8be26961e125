// Stand-in for the Vungle SDK's Unity class: init reports ready on the next frame, every load reports "not playable" (no fill) on the next frame, so no ad ever plays.
using System;
using System.Collections.Generic;

public class Vungle
{
    public static event Action onInitializeEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string> onAdStartedEvent;
    public static event Action<string> onLogEvent;
    /// <summary>Handlers take (string placementID, AdFinishedEventArgs args); never raised, since no ad plays.</summary>
    public static AdFinishedEvent onAdFinishedEvent;

    public static string VersionInfo
    {
        get { return "vungle-stand-in"; }
    }

    public static void init(string appId, string[] placements)
    {
        SdkCallbacks.NextFrame(() =>
        {
            if (onInitializeEvent != null)
            {
                onInitializeEvent();
            }
        });
    }

    public static void loadAd(string placementId)
    {
        SdkCallbacks.NextFrame(() =>
        {
            if (adPlayableEvent != null)
            {
                adPlayableEvent(placementId, false);
            }
        });
    }

    /// <summary>Nothing is ever loaded, so nothing plays (as the SDK does with a placement that is not playable).</summary>
    public static void playAd(string placementId)
    {
    }

    public static void playAd(Dictionary<string, object> options, string placementId)
    {
    }
}
