/*
 * Lazily created singleton that forwards the game object name and ad id lookups to the Android ads
 * manager object, naming each Java method by string. The members marked obsolete do no work and
 * return false, nothing or a zero vector.
 */
using UnityEngine;

public class PelriLorAdsUnityAdapter {
  static PelriLorAdsUnityAdapter _instance;

  string _gameObjName;
  /// <summary>
  /// These strings must match the Java method names exactly, because Call resolves the method by
  /// name at run time.
  /// </summary>
  string _methodSetGameObjName = "setGameObjName";
  string _methodGetAdId        = "getAdid";

  PelriLorAdsUnityAdapter()
  {
  }

  public static PelriLorAdsUnityAdapter getInstance()
  {
    if (_instance == null)
    {
      _instance = new PelriLorAdsUnityAdapter();
    }
    return _instance;
  }

  [System.Obsolete("showAd is deprecated and no-op. use AdsManager instead!")]
  public bool showAd(int adType) { return false; }

  [System.Obsolete("removeAd is deprecated and no-op. use AdsManager instead!")]
  public void removeAd(int adType) { }

  [System.Obsolete("setPosition is deprecated and no-op. use AdsManager instead!")]
  public void setPosition(int adType, int bannerPosition) { }

  public void setGameObjName(string name)
  {
    AndroidHelper.getAdsManagerAndroidObject().Call(_methodSetGameObjName, name);
  }

  public string getAdid(int adType)
  {
    // The int ad type is sent as a Java int, and the Java method's string result comes back as a
    // C# string.
    return AndroidHelper.getAdsManagerAndroidObject().Call<string>(_methodGetAdId, adType);
  }

  [System.Obsolete("getBannerSize is deprecated and no-op.")]
  public Vector2 getBannerSize(int adType) { return Vector2.zero; }
}
