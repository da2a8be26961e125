// Stand-in for Google Mobile Ads' BannerView: every load ends in "no fill" (OnAdFailedToLoad on the next frame), so no banner ever shows.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        readonly string _adUnitId;
        readonly AdSize _adSize;
        readonly AdPosition _position;
        // What the game asked for; nothing is on screen while no ad is loaded.
        bool _visible = true;
        bool _destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _adUnitId = adUnitId;
            _adSize = adSize;
            _position = position;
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

        public void Show()
        {
            _visible = true;
        }

        public void Hide()
        {
            _visible = false;
        }

        public void Destroy()
        {
            _destroyed = true;
            _visible = false;
        }
    }
}
