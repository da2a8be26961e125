using UnityEngine;

/// <summary>
/// Saving, e-mail and the Facebook, Twitter and Instagram shares go through the internal adapter on
/// device; off device nothing is sent.
/// </summary>
public class ShareControllerScript {

  public ShareControllerScript() {}

  public void SetGameObjectNameForShare(string gameObjectName) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().setGameObjName(gameObjectName);
    }
  }

  /// <summary>
  /// albumName is the folder under the sd card path. dataLength is not needed by the adapter.
  /// </summary>
  public void SaveImage(string albumName, byte[] imageBytes, int dataLength) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().saveImageToAlbum(albumName, imageBytes);
    }
  }

  public void ShareToFacebook(string content, string imagePath) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().shareToFacebook(content, imagePath);
    }
  }

  public void ShareToTwitter(string content, string imagePath) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().shareToTwitter(content, imagePath);
    }
  }

  public void ShareToInstagram(string content, string imagePath) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().shareToInstagram(content, imagePath);
    }
  }

  public void ShareToEmail(string subject, string content, string imagePath) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().sendEmailAndFilePic(subject, content, imagePath);
    }
  }
}
