/// <summary>
/// The ad kinds. The game names some of them in more than one way; every other spelling is an
/// alias with the same value as its canonical member.
/// </summary>
public enum AdType {
  AdTypeBannerAds = 0,
  AdTypeInterstitialAds = 1,
  AdTypeRewardedVideoAds = 2,
  AdTypeCrosspromoAds = 3,
  AdTypeIconAds = 4,
  AdTypeNativeAds = 5,

  BannerAd = AdTypeBannerAds,

  ScreenAds = AdTypeInterstitialAds,
  interstitial = AdTypeInterstitialAds,
  Interstitial = AdTypeInterstitialAds,
  UI = AdTypeInterstitialAds,
  game_win_icon_details = AdTypeInterstitialAds,

  RewardAds = AdTypeRewardedVideoAds,
  Rewarded = AdTypeRewardedVideoAds,
  ADS_TYPE_REWARD = AdTypeRewardedVideoAds,

  CrosspromAds = AdTypeCrosspromoAds,
}
