/*
 * Forwards "more games" requests to the PelriLorMoreGamesAdapter singleton, but only when the
 * player platform is Android or iPhone. On any other platform the wrapper returns its own
 * defaults. Even on device, the adapter shown here returns null or empty strings and does nothing
 * for the other calls, so the results are the same on every platform.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoreGameManagerScript {

  public MoreGameManagerScript() {}

  public void setGameObjectNameForMGM(string gameObjectName) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorMoreGamesAdapter.getInstance().setGameObjectName(gameObjectName);
    }
  }

  public List<string> getIconsPath() {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return PelriLorMoreGamesAdapter.getInstance().getIconsPath();
    }
    // The list getter gives null, while the string getters below give an empty string, so callers
    // need a null check here before they iterate.
    return null;
  }

  public string getButtonImagePath() {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return PelriLorMoreGamesAdapter.getInstance().getButtonImagePath();
    }
    return "";
  }

	public string getDefaultAppIconPath() {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return PelriLorMoreGamesAdapter.getInstance().getDefaultAppIconPath();
    }
    return "";
  }

	public string getFirstAppIconPath() {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return PelriLorMoreGamesAdapter.getInstance().getFirstAppIconPath();
    }
    return "";
  }

	public string getSmallButtonImagePath() {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return PelriLorMoreGamesAdapter.getInstance().getSmallButtonImagePath();
    }
    return "";
  }

  public void refresh() {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorMoreGamesAdapter.getInstance().refresh();
    }
  }

  /// <summary>
  /// The default animation value of 2 is passed through unchanged to the adapter.
  /// </summary>
  public void show(int animation = 2) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorMoreGamesAdapter.getInstance().show(animation);
    }
  }
}
