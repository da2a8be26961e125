// Stand-in for Google Mobile Ads' InterstitialAd: every load ends in "no fill" (OnAdFailedToLoad on the next frame); Show with nothing loaded shows nothing.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        readonly string _adUnitId;
        bool _destroyed;

        public InterstitialAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            SdkCallbacks.NextFrame(() =>
            {
                if (!_destroyed && OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                }
            });
        }

        /// <summary>Nothing is ever loaded, so nothing opens (as the SDK does with an ad that is not ready).</summary>
        public void Show()
        {
        }

        public void Destroy()
        {
            _destroyed = true;
        }
    }
}
