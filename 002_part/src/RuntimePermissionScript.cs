/// <summary>
/// Lazily created singleton that remembers the game object name and passes it, along with
/// permission requests, to PelriLorPermissionAdapter on Android or iPhone players. On other
/// platforms only the name is stored and requests are dropped.
/// </summary>
public class RuntimePermissionScript
{
  private string _gameObjectName = null;

  private static RuntimePermissionScript instance;

  public RuntimePermissionScript()
  {
  }

  public static RuntimePermissionScript getInstance()
  {
    if (instance == null)
    {
        instance = new RuntimePermissionScript();
    }

    return instance;
  }

  public void setGameObjectName(string name)
  {
    // The name is saved before the platform check, so it is kept even where the adapter is never
    // called.
    _gameObjectName = name;
    if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
    {
      PelriLorPermissionAdapter.getInstance().setGameObjectName(name);
    }
  }

    public void requestRuntimePermissions(int requestCode, long permission)
    {
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
        {
            // The request code and the permission value are passed through unchanged.
            PelriLorPermissionAdapter.getInstance().requestRuntimePermissions(requestCode, permission);
        }
  }
}
