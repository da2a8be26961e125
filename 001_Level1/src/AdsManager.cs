/*
 * Preloads and shows ads from three networks through a single persistent component: AdMob banners
 * and interstitials, Vungle placements for rewarded and interstitial video, and Chartboost
 * cross-promotion interstitials. Each preload reads its id string from
 * PluginManager.Instance.adsPlugin.GetAdId and subscribes to that SDK's callbacks. The callbacks
 * set ready flags or queue loaded interstitials, and pass load, fail, show, close and reward
 * events to PluginManager through the small On... wrappers at the end. ShowAds,
 * ShowInterstitialWithLoading, RemoveAd and SetBannerVisible act on that state, and each
 * interstitial or rewarded ad they play is followed by a request for a replacement. _isPreloaded
 * lets the preload run once, whether the Start coroutine or PreloadAllAds gets there first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour
{
    #region Vungle ID
    /// <summary>
    /// Used as indexes into _vunglePlacementArray: Reward is 0 and Intertitial is 1. This matches
    /// the order of the placements after the app id in the configured string.
    /// </summary>
    enum VungleID
    {
        Reward,
        Intertitial
    }
    #endregion

    #region InterstitialAdType
    /// <summary>
    /// Chooses which network ShowAds and ShowInterstitialWithLoading try first for an interstitial;
    /// the other network is the fallback.
    /// </summary>
    public enum InterstitialAdType
    {
        Admob,
        Vungle
    }
    #endregion

    #region Singleton
    private static AdsManager m_instance;

    /// <summary>
    /// Creates a GameObject carrying this component on first access when none exists. AddComponent
    /// runs Awake straight away, and since m_instance is still null at that point, the new
    /// component registers itself there.
    /// </summary>
    public static AdsManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("[AdsManager]");
                m_instance = go.AddComponent<AdsManager>();
            }
            return m_instance;
        }
    }


    /// <summary>
    /// The first instance is kept across scene loads and any later one destroys itself. For
    /// example, a copy placed in a scene that loads a second time removes itself and leaves the
    /// original in place.
    /// </summary>
    void Awake()
    {
        if (m_instance)
        {
            Destroy(gameObject);
        }
        else
        {
            name = "[AdsManager]";
            m_instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    #endregion

    #region public Param
    /// <summary>
    /// Passed to AdsLoadingLayer.ShowAdsBlock each time an interstitial is shown with a loading
    /// block.
    /// </summary>
    public AdsLoadingLayer.AdsLoadingStudio studio = AdsLoadingLayer.AdsLoadingStudio.Default;
    public InterstitialAdType defaultInterstitialAdType = InterstitialAdType.Admob;
    /// <summary>
    /// When true, every AdMob banner and interstitial request is tagged as child-directed and under
    /// the age of consent, with a maximum content rating of G.
    /// </summary>
    public bool forKids = false;
    #endregion

    #region private Param
    private bool _isPreloaded = false;
    /// <summary>
    /// Set by ShowAds(BannerAd) so that a banner finishing its load later is shown rather than
    /// hidden.
    /// </summary>
    private bool _isNeedBannerShow = false;
    private BannerView _bannerView;
    /// <summary>
    /// Loaded AdMob interstitials in the order they loaded; the first entry is always the one shown
    /// or removed next.
    /// </summary>
    private List<InterstitialAd> _interstitials = new List<InterstitialAd>();
    /// <summary>
    /// The Vungle flags are set by adPlayableEvent and cleared as soon as their placement is
    /// played.
    /// </summary>
    private bool _isRewardAdsReady = false;
    private bool _isVungleIntertitialAdsReady = false;
    private string[] _vunglePlacementArray;
    private bool _isCrosspromAdsReady = false;
    /// <summary>
    /// Allows ShowAds to fall back to the other interstitial network. It is private and only set
    /// here.
    /// </summary>
    private bool showInterstitialAsPossible = true;
    #endregion

    void Start()
    {
        // Preload ads
        StartCoroutine(_PreloadAllAds());
    }

    /// <summary>
    /// Spaces out the SDK starts: Vungle after 0.2 s, the banner 2 s later, the AdMob interstitial
    /// 0.5 s after that and Chartboost 0.5 s later, about 3.2 s in all. If a preload already ran,
    /// it waits one frame and stops.
    /// </summary>
    IEnumerator _PreloadAllAds()
    {
        if (_isPreloaded)
        {
            yield return null;
            yield break;
        }
        // Set before the first wait, so a PreloadAllAds call during the delays returns at once
        // instead of preloading a second time.
        _isPreloaded = true;
        yield return new WaitForSeconds(0.2f);
        PreloadVungleAds();
        yield return new WaitForSeconds(2f);
        PreLoadBannerAds();
        yield return new WaitForSeconds(0.5f);
        PreloadAdmobInterintialAds();
        yield return new WaitForSeconds(0.5f);
        PreloadCrosspromAds();
    }


    #region 预加载广告
    /// <summary>
    /// Preloads everything at once, without the delays and in a different order. Once either
    /// preload path has run, it does nothing.
    /// </summary>
    public void PreloadAllAds()
    {
        if (_isPreloaded)
        {
            return;
        }
        _isPreloaded = true;
        PreLoadBannerAds();
        PreloadAdmobInterintialAds();
        PreloadVungleAds();
        PreloadCrosspromAds();
    }

    private void PreLoadBannerAds()
    {
        // A null or empty id means no banner is configured. In that case no BannerView is created
        // and _bannerView stays null, which ShowAds, SetBannerVisible and RemoveAd check for.
        string adID = PluginManager.Instance.adsPlugin.GetAdId((int)AdType.BannerAd);
        if (string.IsNullOrEmpty(adID))
        {
            return;
        }
        Debug.Log("AdsManager--->PreLoadBannerAds: " + adID);
        _bannerView = new BannerView(adID, AdSize.SmartBanner, AdPosition.Bottom);
        AdRequest request = null;
        if(forKids)
        {
            request = new AdRequest.Builder()
            .TagForChildDirectedTreatment(true)
            .AddExtra("tag_for_under_age_of_consent", "true")
            .AddExtra("max_ad_content_rating", "G")
            .Build();
        }
        else
        {
            request = new AdRequest.Builder().Build();
        }
        _bannerView.LoadAd(request);
        // Called when an ad request has successfully loaded.
        _bannerView.OnAdLoaded += (sender, e) =>
        {
            Debug.Log("AdsManager--->BannerView loaded! ");
            // The banner becomes visible only if ShowAds(BannerAd) was called before it loaded;
            // otherwise it stays hidden until SetBannerVisible or ShowAds shows it.
            if (_isNeedBannerShow)
            {
                _bannerView.Show();
                Debug.Log("---OnAdLoaded ShowBanner" );
            }
            else
            {
                _bannerView.Hide();
                Debug.Log("---OnAdLoaded HideBanner");
            }
            OnAdsLoaded(AdType.BannerAd);
        };
        // Called when an ad request failed to load.
        _bannerView.OnAdFailedToLoad += (sender, e) =>
        {
            Debug.Log("AdsManager--->BannerView Failed to load: " + e.Message);
            OnAdsLoadFailed(AdType.BannerAd);
        };
        // Called when the ad is closed.
        _bannerView.OnAdClosed += (sender, e) =>
        {
            Debug.Log("AdsManager--->BannerView closed");
            OnAdsClose(AdType.BannerAd);
        };
        // Called when the ad is opening.
        _bannerView.OnAdOpening += (sender, e) =>
        {
            Debug.Log("AdsManager--->BannerView opening");
        };
        // Called when the ad click caused the user to leave the application.
        _bannerView.OnAdLeavingApplication += (sender, e) =>
        {
            Debug.Log("AdsManager--->BannerView LeavingApplication");
        };
    }

    /// <summary>
    /// Requests one interstitial per call. Each successful load adds one entry to _interstitials,
    /// and each show calls this again to refill the queue.
    /// </summary>
    private void PreloadAdmobInterintialAds()
    {
        string adID = PluginManager.Instance.adsPlugin.GetAdId((int)AdType.ScreenAds);
        if (string.IsNullOrEmpty(adID))
        {
            return;
        }
        Debug.Log("AdsManager--->PreloadInterintialAds: " + adID);
        // Each call creates its own InterstitialAd, and the handlers below capture that instance,
        // so the events of one ad never touch another.
        var interstitial = new InterstitialAd(adID);
        AdRequest request = null;
        if (forKids)
        {
            request = new AdRequest.Builder()
            .TagForChildDirectedTreatment(true)
            .AddExtra("tag_for_under_age_of_consent", "true")
            .AddExtra("max_ad_content_rating", "G")
            .Build();
        }
        else
        {
            request = new AdRequest.Builder().Build();
        }
        interstitial.LoadAd(request);
        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += (sender, e) =>
        {
            Debug.Log("AdsManager--->Interstitial loaded!!! ");
            OnAdsLoaded(AdType.ScreenAds);
            // An ad is queued only after it has loaded, so every entry in _interstitials is ready
            // to Show.
            _interstitials.Add(interstitial);
        };
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += (sender, e) =>
        {
            Debug.Log("AdsManager--->Interstitial failed loaded!!! " + e.Message);
            OnAdsLoadFailed(AdType.ScreenAds);
        };
        // Called when the ad is closed.
        interstitial.OnAdClosed += (sender, e) =>
        {
            Debug.Log("AdsManager--->Interstitial Closed");
            // A shown interstitial is used up: it was taken off the queue, so it is released here.
            interstitial.Destroy();
            OnAdsClose(AdType.ScreenAds);
        };
        // Called when the ad is opening.
        interstitial.OnAdOpening += (sender, e) =>
        {
            Debug.Log("AdsManager--->Interstitial AdOpening");
            OnAdsShow(AdType.ScreenAds);
        };
        // Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += (sender, e) =>
        {
            Debug.Log("AdsManager--->Interstitial LeavingApplication");
        };
    }


    private void PreloadVungleAds()
    {
        // The RewardAds id string is the Vungle app id followed by comma-separated placements. For
        // example, "app,pA,pB" gives appId "app" and placements [pA, pB]; empty items, such as one
        // left by a trailing comma, are skipped.
        string[] ids = PluginManager.Instance.adsPlugin.GetAdId((int)AdType.RewardAds).Split(',');
        string appId = ids[0];
        List<string> placements = new List<string>();
        for (int i = 1; i < ids.Length; i++)
        {
            string placement = ids[i];
            Debug.Log("AdsManager--->Vungle ID: " + placement);
            if (placement != "")
            {
                placements.Add(placement);
            }
        }
        _vunglePlacementArray = placements.ToArray();// One Reward, One Intertitial
        Vungle.init(appId, _vunglePlacementArray);

        string vungleIntertitialPlacement = "";
        // With fewer than two placements there is no interstitial placement, so this stays empty.
        if(_vunglePlacementArray.Length > 1)
        {
            vungleIntertitialPlacement = _vunglePlacementArray[(int)VungleID.Intertitial];
        }

        // Every Vungle event is routed by comparing its placement with the interstitial placement:
        // a match is reported as ScreenAds and any other placement as RewardAds.
        Vungle.onAdStartedEvent += (string placementID) => { 
            if (vungleIntertitialPlacement == placementID)
            {
                Debug.Log("AdsManager--->Vungle Interstitial start! placementID: " + placementID);
                OnAdsShow(AdType.ScreenAds);
            }
            else
            {
                Debug.Log("AdsManager--->Vungle RewardAds start! placementID: " + placementID);
                OnAdsShow(AdType.RewardAds);
            }
        };
        Vungle.onAdFinishedEvent += (string placementID, AdFinishedEventArgs args) => {
            if (vungleIntertitialPlacement == placementID)
            {
                Debug.Log("AdsManager--->Vungle Interstitial Closed");
                OnAdsClose(AdType.ScreenAds);
            }
            else
            {
                Debug.Log("AdsManager--->Vungle RewardAds Finished: " + args.IsCompletedView + " placementID: " + placementID);
                // The reward is reported before the close. IsCompletedView tells PluginManager
                // whether the whole video was watched.
                OnAdsReward(placementID, args.IsCompletedView);
                OnAdsClose(AdType.RewardAds);
            }
            
        };
        // Only a playable value of true changes a flag. The show paths are what clear the flags,
        // so a false event leaves them as they are.
        Vungle.adPlayableEvent +=  (string placementID, bool adPlayable) => {
            if (vungleIntertitialPlacement == placementID)
            {
                if(adPlayable)
                {
                    Debug.Log("AdsManager--->Vungle Intertitial is ready to play! placementID: " + placementID);
                    OnAdsLoaded(AdType.ScreenAds);
                    _isVungleIntertitialAdsReady = true;
                }
            }
            else
            {
                if (adPlayable)
                {
                    Debug.Log("AdsManager--->Vungle RewardAds is ready to play! placementID: " + placementID);
                    OnAdsLoaded(AdType.RewardAds);
                    _isRewardAdsReady = adPlayable;
                }
            }
        };
        Vungle.onLogEvent += (obj) => {
        };
        // Placements are requested only once the SDK reports it has initialized, one loadAd per
        // configured placement.
        Vungle.onInitializeEvent += () =>
        {
            Debug.Log("AdsManager--->Vungle SDK initialized!");
            foreach (string id in _vunglePlacementArray)
            {
                Vungle.loadAd(id);
            }
        };
        Debug.Log("AdsManager--->Vungle.VersionInfo: " + Vungle.VersionInfo);
    }

    /// <summary>
    /// The CrosspromAds id string must hold at least two comma-separated parts, the first two of
    /// which go to CreateWithAppId. With fewer, Chartboost is skipped entirely and
    /// _isCrosspromAdsReady never becomes true. Otherwise an interstitial for the default location
    /// is cached and automatic caching is turned on.
    /// </summary>
    private void PreloadCrosspromAds()
    {
        string[] ids = PluginManager.Instance.adsPlugin.GetAdId((int)AdType.CrosspromAds).Split(',');
        if (ids.Length < 2)
        {
            Debug.Log("AdsManager--->Error crossprom ads id!");
            return;
        }
        Debug.LogFormat("AdsManager--->PreloadCrosspromAds {0}, {1}", ids[0], ids[1]);
        ChartboostSDK.Chartboost.CreateWithAppId(ids[0], ids[1]);
        ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
        ChartboostSDK.Chartboost.setAutoCacheAds(true);
        SetupDelegates();
    }
    
    void SetupDelegates()
    {
        ChartboostSDK.Chartboost.didInitialize += cbDidInitialize;
        ChartboostSDK.Chartboost.didFailToLoadInterstitial += cbDidFailToLoadInterstitial;
        ChartboostSDK.Chartboost.didDismissInterstitial += cbDidDismissInterstitial;
        ChartboostSDK.Chartboost.didCloseInterstitial += cbDidCloseInterstitial;
        ChartboostSDK.Chartboost.didClickInterstitial += cbDidClickInterstitial;
        ChartboostSDK.Chartboost.didCacheInterstitial += cbDidCacheInterstitial;
        ChartboostSDK.Chartboost.shouldDisplayInterstitial += cbShouldDisplayInterstitial;
    }

    void cbDidInitialize(bool status)
    {
        Debug.Log("AdsManager--->CrosspromAds DidInitialize !!! " + status);
    }

    void cbDidFailToLoadInterstitial(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
    {
        Debug.Log("AdsManager--->CrosspromAds failed loaded!!! " + error);
        OnAdsLoadFailed(AdType.CrosspromAds);
    }

    /// <summary>
    /// The close reported to PluginManager comes from this dismiss callback; cbDidCloseInterstitial
    /// only logs.
    /// </summary>
    void cbDidDismissInterstitial(ChartboostSDK.CBLocation location)
    {
        Debug.Log("AdsManager--->CrosspromAds didDismiss: " + location);
        OnAdsClose(AdType.CrosspromAds);
    }

    void cbDidCloseInterstitial(ChartboostSDK.CBLocation location)
    {
        Debug.Log("AdsManager--->CrosspromAds didClose: " + location);
    }

    void cbDidClickInterstitial(ChartboostSDK.CBLocation location)
    {
        Debug.Log("AdsManager--->CrosspromAds didClick: " + location);
    }

    /// <summary>
    /// Sets the flag that ShowAds(CrosspromAds) checks. ShowAds clears it when it shows the ad, and
    /// the next cache callback sets it again.
    /// </summary>
    void cbDidCacheInterstitial(ChartboostSDK.CBLocation location)
    {
        Debug.Log("AdsManager--->CrosspromAds is ready to play! location: " + location);
        _isCrosspromAdsReady = true;
    }

    /// <summary>
    /// Returning true lets Chartboost go ahead with the display, and the show is reported to
    /// PluginManager here.
    /// </summary>
    bool cbShouldDisplayInterstitial(ChartboostSDK.CBLocation location)
    {
        Debug.Log("AdsManager--->CrosspromAds ShouldDisplay @" + location);
        OnAdsShow(AdType.CrosspromAds);
        return true;
    }

    void cbDidDisplayInterstitial(ChartboostSDK.CBLocation location)
    {
        Debug.Log("AdsManager--->CrosspromAds didDisplay: " + location);
    }
    #endregion

    #region 显示全屏广告加Loading

    /// <summary>
    /// Readiness is sampled now, but the chosen action runs later inside
    /// AdsLoadingLayer.ShowAdsBlock with 2.0f and studio, and it checks readiness again there. If
    /// the ad was used up in between, nothing plays even though true was returned. Returns false
    /// when neither network had an ad ready. Unlike ShowAds, the fallback here does not depend on
    /// showInterstitialAsPossible.
    /// </summary>
    public bool ShowInterstitialWithLoading()
    {
        bool isAdmobReady = false;
        bool isVungleReady = false;
        if (_interstitials.Count > 0)
        {
            isAdmobReady = true;
        }
        if (_isVungleIntertitialAdsReady)
        {
            isVungleReady = true;
        }
        System.Action callAdmobIntertitial = () =>
        {
            if (_interstitials.Count > 0)
            {
                // The shown ad leaves the queue and a replacement is requested at once. Its
                // OnAdClosed handler destroys it later.
                InterstitialAd interstitial = _interstitials[0];
                interstitial.Show();
                _interstitials.Remove(interstitial);
                PreloadAdmobInterintialAds();
            }
        };
        System.Action callVungleIntertitial = () =>
        {
            if (_isVungleIntertitialAdsReady)
            {
                // The flag is cleared and the placement reloaded straight after playAd;
                // adPlayableEvent sets the flag again once the new ad can play.
                Vungle.playAd(_vunglePlacementArray[(int)VungleID.Intertitial]);
                _isVungleIntertitialAdsReady = false;
                Vungle.loadAd(_vunglePlacementArray[(int)VungleID.Intertitial]);
            }
        };

        // default
        if(defaultInterstitialAdType == InterstitialAdType.Vungle)
        {
            if (isVungleReady)
            {
                AdsLoadingLayer.ShowAdsBlock(() =>
                {
                    callVungleIntertitial();
                }, 2.0f, studio);
                return true;
            }
            else if (isAdmobReady)
            {
                AdsLoadingLayer.ShowAdsBlock(() =>
                {
                    callAdmobIntertitial();
                }, 2.0f, studio);
                return true;
            }
        }
        else if(defaultInterstitialAdType == InterstitialAdType.Admob)
        {
            if (isAdmobReady)
            {
                AdsLoadingLayer.ShowAdsBlock(() =>
                {
                    callAdmobIntertitial();
                }, 2.0f, studio);
                return true;
            }
            else if (isVungleReady)
            {
                AdsLoadingLayer.ShowAdsBlock(() =>
                {
                    callVungleIntertitial();
                }, 2.0f, studio);
                return true;
            }
        }
        return false;
    }
    #endregion

    #region 显示广告
    /// <summary>
    /// Returns whether an ad was shown or started. For BannerAd it always returns true, even before
    /// any banner exists.
    /// </summary>
    public bool ShowAds(AdType type)
    {
        Debug.Log("AdsManager---> ShowAds: " + type);
        switch (type)
        {
            case AdType.BannerAd:
                // Remembered so that a banner loading later is shown rather than hidden; until
                // then (or with no banner id) there is no banner to show.
                _isNeedBannerShow = true;
                if (_bannerView != null) _bannerView.Show();
                return true;
            case AdType.ScreenAds:
                // default
                System.Func<bool> callFunctionAdmob = () => {
                    if (_interstitials.Count > 0)
                    {
                        InterstitialAd interstitial = _interstitials[0];
                        interstitial.Show();
                        _interstitials.Remove(interstitial);
                        PreloadAdmobInterintialAds();
                        return true;
                    }
                    return false;
                };
                System.Func<bool> callFunctionVungle = () => {
                    if (_isVungleIntertitialAdsReady)
                    {
                        Vungle.playAd(_vunglePlacementArray[(int)VungleID.Intertitial]);
                        _isVungleIntertitialAdsReady = false;
                        Vungle.loadAd(_vunglePlacementArray[(int)VungleID.Intertitial]);
                        return true;
                    }
                    return false;
                };
                // Example: the default is Vungle, the Vungle interstitial is not ready and one
                // AdMob ad is queued. AdMob then shows and the result is true. With
                // showInterstitialAsPossible false, the result would be false.
                if(defaultInterstitialAdType == InterstitialAdType.Vungle)
                {
                    bool isDone = callFunctionVungle();
                    if (!isDone)
                    {
                        if (showInterstitialAsPossible)
                        {
                            isDone = callFunctionAdmob();
                        }
                    }
                    return isDone;
                }
                else if (defaultInterstitialAdType == InterstitialAdType.Admob)
                {
                    bool isDone = callFunctionAdmob();
                    if (!isDone)
                    {
                        if (showInterstitialAsPossible)
                        {
                            isDone = callFunctionVungle();
                        }
                    }
                    return isDone;
                }
                
                // Reached only when defaultInterstitialAdType is neither value; the method then
                // returns false.
                break;
            case AdType.RewardAds:
                if (_isRewardAdsReady)
                {
                    // These text options go with the playAd call for the reward placement. After
                    // the call, the flag is cleared and the placement reloaded, as for
                    // interstitials.
                    var options = new Dictionary<string, object>();
                    options.Add ("alertText", "You will lose the reward if you didn\'t watch the full video.");
                    options.Add ("closeText", "Stop");
                    options.Add ("continueText", "Continue");
                    Vungle.playAd(options, _vunglePlacementArray[(int)VungleID.Reward]);
                    _isRewardAdsReady = false;
                    Vungle.loadAd(_vunglePlacementArray[(int)VungleID.Reward]);
                    return true;
                }
                break;
            case AdType.CrosspromAds:
                if (_isCrosspromAdsReady)
                {
                    ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
                    _isCrosspromAdsReady = false;
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Releases one ad of the given type: for BannerAd the banner is destroyed, and for ScreenAds
    /// the oldest queued interstitial is removed and destroyed. Vungle and Chartboost types do
    /// nothing.
    /// </summary>
    public void RemoveAd(AdType type)
    {
        switch (type)
        {
            case AdType.BannerAd:
                if (_bannerView != null) _bannerView.Destroy();
                break;
            case AdType.ScreenAds:
                if (_interstitials.Count > 0)
                {
                    InterstitialAd interstitial = _interstitials[0];
                    _interstitials.RemoveAt(0);
                    interstitial.Destroy();
                }
                break;
            case AdType.RewardAds:
                break;
            case AdType.CrosspromAds:
                break;
        }
    }
    /// <summary>
    /// Destroys every queued AdMob interstitial and the banner, then empties the queue and nulls
    /// _bannerView so later banner calls skip it. Vungle and Chartboost state is left unchanged.
    /// </summary>
    public void RemoveAllAds()
    {
        foreach (var interstitial in _interstitials)
        {
            interstitial.Destroy();
        }
        if (_bannerView != null)
        {
            _bannerView.Destroy();
        }
        _interstitials.Clear();
        _bannerView = null;
    }

    public void SetBannerVisible(bool visiable)
    {
        // Before the banner preload, with no banner id or after RemoveAllAds there is no banner.
        if (_bannerView == null) return;
        if(visiable)
        {
            _bannerView.Show();
        }
        else
        {
            _bannerView.Hide();
        }
    }

    #endregion

    #region 发送广告回调给插件管理器
    /// <summary>
    /// These wrappers forward SDK events to PluginManager. A show maps to OnAdsExpanded and a close
    /// to OnAdsCollapsed.
    /// </summary>
    void OnAdsLoaded(AdType type)
    {
        PluginManager.Instance.OnAdsLoaded(type);
    }
    void OnAdsLoadFailed(AdType type)
    {
        PluginManager.Instance.OnAdsFailed(type);
    }
    void OnAdsShow(AdType type)
    {
        PluginManager.Instance.OnAdsExpanded(type);
    }
    void OnAdsClose(AdType type)
    {
        PluginManager.Instance.OnAdsCollapsed(type);
    }
    /// <summary>
    /// Only the completion flag is forwarded; placementID is not passed on.
    /// </summary>
    void OnAdsReward(string placementID, bool isCompletedView)
    {
        PluginManager.Instance.OnRewarded(isCompletedView);
    }
    #endregion
}
