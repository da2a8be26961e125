using UnityEngine;

/// <summary>
/// Showing and removing ads goes to the C# AdsManager on every platform (the adapter's own showAd
/// is deprecated); only the receiver name and the ad ids come from native code, on device.
/// </summary>
public class AdsManagerScript {

  public AdsManagerScript() {}

  public void SetGameObjectName(string gameObjectName) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorAdsUnityAdapter.getInstance().setGameObjName(gameObjectName);
    }
  }

  /// <summary>
  /// True when an ad was shown.
  /// </summary>
  public bool ShowAd(AdType adType) {
    return AdsManager.Instance.ShowAds(adType);
  }

  /// <summary>
  /// adPos is a placement id (see AdPos); a placement shows an interstitial.
  /// </summary>
  public bool ShowAd(int adPos) {
    return ShowAd(AdType.AdTypeInterstitialAds);
  }

  public bool ShowInterstitialWithLoading() {
    return AdsManager.Instance.ShowInterstitialWithLoading();
  }

  public void RemoveAd(AdType adType) {
    AdsManager.Instance.RemoveAd(adType);
  }

  /// <summary>
  /// Off device this returns "", so AdsManager loads no AdMob ad and no cross-promo ad.
  /// </summary>
  public string GetAdId(int adType) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return PelriLorAdsUnityAdapter.getInstance().getAdid(adType);
    }
    return "";
  }
}
