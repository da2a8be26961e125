// Stand-in for the Chartboost SDK's Chartboost class: every cache or show request reports didFailToLoadInterstitial (NoAdFound) on the next frame, so nothing is ever cached or shown.
using System;

namespace ChartboostSDK
{
    public class Chartboost
    {
        public static event Action<bool> didInitialize;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;

        public static void CreateWithAppId(string appId, string appSignature)
        {
            SdkCallbacks.NextFrame(() =>
            {
                if (didInitialize != null)
                {
                    didInitialize(true);
                }
            });
        }

        public static void cacheInterstitial(CBLocation location)
        {
            ReportNoFill(location);
        }

        /// <summary>Nothing is cached, so the SDK tries to load first, which finds no ad.</summary>
        public static void showInterstitial(CBLocation location)
        {
            ReportNoFill(location);
        }

        /// <summary>Nothing is ever cached, so there is nothing to re-cache.</summary>
        public static void setAutoCacheAds(bool autoCacheAds)
        {
        }

        static void ReportNoFill(CBLocation location)
        {
            SdkCallbacks.NextFrame(() =>
            {
                if (didFailToLoadInterstitial != null)
                {
                    didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
                }
            });
        }
    }
}
