using UnityEngine;

/// <summary>
/// Singleton wrapper over the native permission helper object.
/// </summary>
public class PelriLorPermissionAdapter {
  private static PelriLorPermissionAdapter _instance;

  private static string _methodSetGameObjName       = "setGameObjName";
  private static string _methodRequestPermissions   = "requestRuntimePermissions";

  PelriLorPermissionAdapter()
  {
  }

  public static PelriLorPermissionAdapter getInstance()
  {
    if (_instance == null)
    {
      _instance = new PelriLorPermissionAdapter();
    }
    return _instance;
  }

  public void setGameObjectName(string name)
  {
    AndroidHelper.getPermissionManagerAndroidObject().Call(_methodSetGameObjName, name);
  }

  /// <summary>
  /// The answer comes back as onPermissionGranted or onPermissionDenied on the named object.
  /// </summary>
  public void requestRuntimePermissions(int requestCode, long permission)
  {
    AndroidHelper.getPermissionManagerAndroidObject().Call(_methodRequestPermissions, requestCode, permission);
  }
}
