using UnityEngine;
using Advertisements;

/// <summary>
/// Purchases go to the native IAP helper object, which answers through the PluginManager
/// callbacks by object name. Off device nothing is sent and no answer ever comes.
/// </summary>
public class IAPScript {

  public IAPScript() {}

  public void SetGameObjectNameForIAP(string gameObjectName) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      AndroidHelper.getIapManagerAndroidObject().Call("setGameObjName", gameObjectName);
    }
  }

  /// <summary>
  /// skuType goes across as the store's lower-case name ("inapp").
  /// </summary>
  public void PurchaseById(string productId, SkuType skuType) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      AndroidHelper.getIapManagerAndroidObject().Call("purchase", productId, skuType.ToString().ToLowerInvariant());
    }
  }

  public void RestoreAllPurchases() {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      AndroidHelper.getIapManagerAndroidObject().Call("restore");
    }
  }
}
