/*
 * Gives game code one entry point for native device features such as dialogs, toasts, network and
 * tablet checks, storage paths, saving images, email, rating and sessions. Each method checks the
 * player platform and passes the call to the PelriLorInternalAdapter singleton only when running
 * as an Android or iPhone player. Anywhere else, void methods do nothing and getters return a
 * fixed default. The class holds no state, so instances are interchangeable and each call fetches
 * the singleton again.
 */
using UnityEngine;

public class InternalSDKManagerScript {

  public InternalSDKManagerScript() {}

  public void setGameObjectNameForInternal(string gameObjectName) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().setGameObjName(gameObjectName);
    }
  }

  public void popAlertDialog(string message) {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().popAlertDialog(message);
    }
  }

  public bool checkNetworkAvailable()
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return PelriLorInternalAdapter.getInstance().checkNetworkAvailable();
    }
    // Off device this reports no network, so a false result cannot tell a missing connection from
    // a run in the editor or on desktop.
    return false;
  }

  public bool isTablet()
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return PelriLorInternalAdapter.getInstance().isTablet();
    }
    // Off device every device is treated as a phone, never a tablet.
    return false;
  }

  public void showMoreGames()
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().showMoreGames();
    }
  }

  public void doNewsBlast()
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().doNewsBlast();
    }
  }

  public void refreshDCIM(string sFileDir)
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().refreshDCIM(sFileDir);
    }
  }

  public string getSDCardPath()
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return PelriLorInternalAdapter.getInstance().getSdcardPath();
    }
    // Off device the result is an empty string, not null, so callers that test only for null will
    // go on to build paths from "".
    return "";
  }

  public void makeToast(string message)
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().makeToast(message);
    }
  }

  public int listAssetFiles(string path)
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return PelriLorInternalAdapter.getInstance().listAssetFiles(path);
    }
    // Off device this reports zero files, the same result as an empty asset folder.
    return 0;
  }

  public void saveToAlbum(byte[] imageBytes, int dataLength, string dir)
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      // The adapter takes the directory first and the bytes second, writes the file under the
      // storage path it reports, and returns the new file's path.
      PelriLorInternalAdapter.getInstance().saveImageToAlbum(dir, imageBytes);
    }
  }

  public float densityScale()
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      return PelriLorInternalAdapter.getInstance().densityScale();
    }

    // Off device the scale is 0f, so any size multiplied by it collapses to zero.
    return 0f;
  }

  public void rateUs() {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().rateUs();
    }
  }

  public void sendEmail(string subject, string body)
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().sendEmail(subject, body);
    }
  }

  public void sendEmailAndFilePic(string subject, string message, string fileName)
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PelriLorInternalAdapter.getInstance().sendEmailAndFilePic(subject, message, fileName);
    }
  }

  public void endSession()
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      // On device this goes to the internal native object, not to the analytics adapter's own
      // endSession.
      PelriLorInternalAdapter.getInstance().endSession();
    }
  }
}
