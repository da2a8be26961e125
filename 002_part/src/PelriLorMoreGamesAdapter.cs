/*
 * Lazily created singleton whose methods do no work. Its getters return null or an empty string
 * and never reach native code, so MoreGameManagerScript gets these defaults on every platform.
 */
using UnityEngine;
using System.Collections.Generic;

public class PelriLorMoreGamesAdapter
{
  static PelriLorMoreGamesAdapter _instance;

  /// <summary>
  /// The constructor is public, so callers can also create instances outside getInstance.
  /// </summary>
  public PelriLorMoreGamesAdapter() { }

  public static PelriLorMoreGamesAdapter getInstance() {
    if (_instance == null) {
      _instance = new PelriLorMoreGamesAdapter();
    }

    return _instance;
  }

  public void setGameObjectName(string name) {}

  public List<string> getIconsPath() { return null; }

  public string getButtonImagePath() { return ""; }

	public string getDefaultAppIconPath() { return ""; }

	public string getFirstAppIconPath() { return ""; }

	public string getSmallButtonImagePath() { return ""; }

  public void refresh() {}

  /// <summary>
  /// The animation value is accepted and then ignored.
  /// </summary>
  public void show(int animation = 2) {}


}
