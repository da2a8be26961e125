using UnityEngine;

/// <summary>
/// Where files under StreamingAssets are read from with WWW.
/// </summary>
public class ResManager
{
    /// <summary>
    /// A WWW url prefix ending in "/", so a relative path can be appended. On Android the
    /// streaming assets path is already a url (inside the apk); elsewhere it is a folder.
    /// </summary>
    public static string streamingAssetPath
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return Application.streamingAssetsPath + "/";
            }
            return "file://" + Application.streamingAssetsPath + "/";
        }
    }
}
