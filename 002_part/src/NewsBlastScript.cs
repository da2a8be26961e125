using UnityEngine;

/// <summary>
/// The news blast is shown by the internal native object, which reports back to this name.
/// </summary>
public class NewsBlastScript {

  public NewsBlastScript() {}

  public void SetGameObjectNameForNB(string gameObjectName) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().setGameObjName(gameObjectName);
    }
  }
}
