/// <summary>
/// Named constants. Every full-screen ad moment is an interstitial.
/// </summary>
public static class GlobalConstDefine {

  public static class AdType {
    public const global::AdType FullScreen_FirstDressComplete = global::AdType.AdTypeInterstitialAds;
    public const global::AdType FullScreen_ReturnToHomeButton = global::AdType.AdTypeInterstitialAds;
  }
}
