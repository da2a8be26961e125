/*
 * Exposes rating and URL opening through the PelriLorInternalAdapter singleton, but only on
 * Android or iPhone players. On any other platform the calls do nothing and HasRated reports
 * false.
 */
using UnityEngine;

public class RateToolScript {

  public RateToolScript() {}

  public void SetGameObjectNameForRT(string gameObjectName) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().setGameObjName(gameObjectName);
    }
  }

  public void RateForID(string id, string alterMessage) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      // Only rateUs reaches the adapter, so the rating prompt is the same whichever id is given.
      PelriLorInternalAdapter.getInstance().rateUs();
    }
  }

  public bool HasRated() {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return PelriLorInternalAdapter.getInstance().isRated();
    }
    // Off device the result is false, so code that checks it before prompting will behave as if
    // the user has not rated.
    return false;
  }

  public void OpenUrl(string url) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().openUrl(url);
    }
  }
}
