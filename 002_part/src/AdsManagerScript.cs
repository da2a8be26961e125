using UnityEngine;

/// <summary>
/// Showing and removing ads goes to the C# AdsManager (the adapter's own showAd is deprecated);
/// only the receiver name and the ad ids come from native code. Off device every call is skipped.
/// </summary>
public class AdsManagerScript {

  public AdsManagerScript() {}

  public void SetGameObjectName(string gameObjectName) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorAdsUnityAdapter.getInstance().setGameObjName(gameObjectName);
    }
  }

  /// <summary>
  /// True when an ad was shown. Off device this is false.
  /// </summary>
  public bool ShowAd(AdType adType) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return AdsManager.Instance.ShowAds(adType);
    }
    return false;
  }

  /// <summary>
  /// adPos is a placement id (see AdPos); a placement shows an interstitial.
  /// </summary>
  public bool ShowAd(int adPos) {
    return ShowAd(AdType.AdTypeInterstitialAds);
  }

  public bool ShowInterstitialWithLoading() {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return AdsManager.Instance.ShowInterstitialWithLoading();
    }
    return false;
  }

  public void RemoveAd(AdType adType) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      AdsManager.Instance.RemoveAd(adType);
    }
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
