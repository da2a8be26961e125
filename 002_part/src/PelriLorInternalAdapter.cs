/*
 * Lazily created singleton that forwards device features to the Android internal object, naming
 * each Java method by string. Most methods are a single Call or Call<T>. saveImageToAlbum instead
 * writes the PNG bytes itself with System.IO under the storage path it gets from Java, then passes
 * the new file to refreshDCIM. getTexture2D works in Unity alone and copies the screen into a new
 * texture.
 */
using UnityEngine;

public class PelriLorInternalAdapter {

  /// <summary>
  /// These names are looked up by reflection on the Java side, so their spelling must stay exactly
  /// as the Java methods are spelled, including "dissmissRateUs" and "isRate".
  /// </summary>
  private static string _methodDoNewsBlast          = "doNewsBlast";
  private static string _methodSetGameObjName       = "setGameObjectName";
  private static string _methodRateUs               = "rateUs";
  private static string _methodDissmissRateUs       = "dissmissRateUs";
  private static string _methodIsRated              = "isRate";
  private static string _methodOpenWithUrl          = "openUrl";
  private static string _methodRefreshDCIM          = "refreshDCIM";
  private static string _methodGetSdPath            = "getSdCardPath";
  private static string _methodPopAlertDialog       = "popAlertDialog";
  private static string _methodSendEmail            = "sendMailByIntent";
  private static string _methodSendEmailAndPic      = "sendEmailAndFilePic";
  private static string _methodShareToFacebook      = "shareToFacebook";
  private static string _methodShareToTwitter       = "shareToTwitter";
  private static string _methodShareToInstagram     = "shareToInstagram";
  private static string _methodShowMoreGames        = "showMoreGame";
  private static string _methodMakeToast            = "makeToast";
  private static string _methodCheckNetworkAvailable = "checkNetworkAvailable";
  private static string _methodIsTablet             = "isTablet";
  private static string _methodDensityScale         = "densityScale";

  private static string _methodEndSession           = "endSession";

  private static string _methodListAssetFiles       = "listAssetFiles";

  private static PelriLorInternalAdapter _instance;

  private string _gameObjName;

  PelriLorInternalAdapter()
  {
  }

  public static PelriLorInternalAdapter getInstance()
  {
    if (_instance == null)
    {
      _instance = new PelriLorInternalAdapter();
    }
    return _instance;
  }

  public void setGameObjName(string name)
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodSetGameObjName, name);
  }

  public void doNewsBlast()
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodDoNewsBlast);
  }

  public void cancelShowNewsBlast()
  {
  }

  public void rateUs()
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodRateUs);
  }

  public void dissmissRateUs()
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodDissmissRateUs);
  }

  public bool isRated()
  {
    return AndroidHelper.getInternalAndroidObject().Call<bool>(_methodIsRated);
  }

  public void openUrl(string url)
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodOpenWithUrl, url);
  }

  public string getSdcardPath()
  {
    return AndroidHelper.getInternalAndroidObject().Call<string>(_methodGetSdPath);
  }

  // return image file path.
  public string saveImageToAlbum(string dir, byte[] data)
  {
    // This stays null when the storage path or the data is null, or when an IOException occurs, so
    // callers treat null as "not saved".
    string outputFile = null;
    try
    {
      // This is a Java call, so it can fail before any file work starts.
      string sdcardPath = getSdcardPath();
      if (null != sdcardPath && null != data)
      {
        // For example, a storage path "/storage/emulated/0" and dir "DCIM/Game" give
        // "/storage/emulated/0/DCIM/Game".
        string dcimDirPath = sdcardPath + "/" + dir;
        if (!System.IO.Directory.Exists(dcimDirPath))
        {
          // CreateDirectory also creates every missing parent folder in the path.
          System.IO.Directory.CreateDirectory(dcimDirPath);
        }
        // A 17-digit local timestamp to the millisecond, then ".png", so saves in the same second
        // keep apart. The bytes are written as given, with no re-encoding.
        string outputFilename = System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png";
        outputFile = dcimDirPath + "/" + outputFilename;
        System.IO.File.WriteAllBytes(outputFile, data);
        // The scan runs only after the file is fully written, and it receives the full file path,
        // not the folder.
        refreshDCIM(outputFile);
      }
    }
    catch (System.IO.IOException)
    {
      outputFile = null;
    }
    return outputFile;
  }

  public void sendEmail(string subject, string message)
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodSendEmail, subject, message);
  }

  public void sendEmailAndFilePic(string subject, string message, string imageFilePath)
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodSendEmailAndPic, subject, message, imageFilePath);
  }

  public void shareToFacebook(string message, string imageFilePath)
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodShareToFacebook, message, imageFilePath);
  }

  public void shareToTwitter(string message, string imageFilePath)
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodShareToTwitter, message, imageFilePath);
  }

  public void shareToInstagram(string message, string imageFilePath)
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodShareToInstagram, message, imageFilePath);
  }

  public void showMoreGames()
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodShowMoreGames);
  }

  public void refreshDCIM(string filePath)
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodRefreshDCIM, filePath);
  }

  public void makeToast(string message)
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodMakeToast, message);
  }

  public bool checkNetworkAvailable()
  {
    return AndroidHelper.getInternalAndroidObject().Call<bool>(_methodCheckNetworkAvailable);
  }

  public bool isTablet()
  {
    return AndroidHelper.getInternalAndroidObject().Call<bool>(_methodIsTablet);
  }

  public float densityScale()
  {
    return AndroidHelper.getInternalAndroidObject().Call<float>(_methodDensityScale);
  }

  public int listAssetFiles(string path)
  {
    // The count comes straight from the Java method for the given asset path.
    int count = AndroidHelper.getInternalAndroidObject().Call<int>(_methodListAssetFiles, path);
    return count;
  }

  public void endSession()
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodEndSession);
  }

  public void popAlertDialog(string message)
  {
    AndroidHelper.getInternalAndroidObject().Call(_methodPopAlertDialog, message);
  }

  /// <summary>
  /// ReadPixels copies from the active render target, so this must run after the frame has
  /// rendered. Each call allocates a new texture, and the caller owns it.
  /// </summary>
  public Texture2D getTexture2D()
  {
    // Create a texture the size of the screen, RGB24 format
    int width = Screen.width;
    int height = Screen.height;
    Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

    // Read screen contents into the texture
    tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
    // Compress(false) converts the RGB24 data to a compressed format at normal quality before
    // Apply uploads it.
    tex.Compress(false);
    // Apply changes
    tex.Apply();

    return tex;
  }
}
