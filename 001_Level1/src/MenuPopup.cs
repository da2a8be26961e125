/*
 * Shows a pause popup whose background sprite is loaded from bgUrl, and lets the player save or
 * share a picture of that background. Start adds the background to the base class's preload list,
 * OnStart applies the loaded sprite, and OnShow starts the popup's music. The download button runs
 * ScreenShot, which captures the background, encodes it as JPEG, writes it to a local file and
 * then asks for permission to save it to the photo library. The share buttons reuse the file path
 * that ScreenShot stores. The native save and share results arrive through plugin events, which
 * are subscribed only on iOS and Android.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;
using static BasePageManager;

public class MenuPopup : BasePopUp
{
    public GameObject bg;
    [HideInInspector]
    public string bgUrl;
    [HideInInspector]
    public string sound;

    public ScreenCaptureRect screenCaptureRect;
    public UnityEvent OnClickDownloadEvent;

    private byte[] m_bytes;
    private string m_tempPath;

    protected override IEnumerator Start()
    {
        // Copies the existing preload entries into a list so the background asset can be appended.
        // The result is then turned back into the array that the base loader reads.
        List<Asset> loadAssets = new List<Asset>(preLoadTextures);

        Asset bgAsset = new Asset();
        bgAsset.path = bgUrl;
        bgAsset.folder = AssetPath.Resources;
        bgAsset.type = AssetType.Sprite;
        loadAssets.Add(bgAsset);
        preLoadTextures = loadAssets.ToArray();

        // Both events are sent before base.Start, so the game is paused while the assets load.
        // OnClickClose sends the matching resume event.
        Messenger.DispatchEvent("event_popup");
        Messenger.DispatchEvent(Director.EVENT_PAUSE);

        return base.Start();
    }

    protected override void OnStart()
    {
        // If bgUrl was not loaded, the bg keeps its prefab sprite and nothing is thrown.
        if (loadedSprite.ContainsKey(bgUrl))
        {
            bg.GetComponent<SpriteRenderer>().sprite = loadedSprite[bgUrl];
        }

        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();
        AudioManager.Instance.PlayMusic(sound);
    }

    /// <summary>
    /// Start reads bgUrl to build the preload list, so it has to be set before Start runs.
    /// </summary>
    public static MenuPopup ShowMenu(string bgurl)
    {
        MenuPopup popup = Show<MenuPopup>("MenuPopup");
        popup.bgUrl = bgurl;

        return popup;
    }

    public override void Close()
    {
        // Cancels any pending Invoke of Close so that it cannot run a second time after this call.
        CancelInvoke("Close");
        base.Close();
        AudioManager.Instance.StopMusicByPath(sound);
    }

    void OnEnable()
    {
        // OnDisable uses the same platform check, so subscriptions and unsubscriptions stay
        // paired.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed += OnShareDidFailed;
            PluginManager.Instance.OnShareDidSuccessed += OnShareDidSuccessed;
            PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;

        }
    }
    void OnDisable()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed -= OnShareDidFailed;
            PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
            PluginManager.Instance.OnShareDidSuccessed -= OnShareDidSuccessed;
        }
    }

    void OnShareDidSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Successefully shared.");
    }
    void OnShareDidFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to share. Please check your setting.");
    }
    void OnImageSaveFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
    }
    void OnImageSaveSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Saved succesfully.");
    }

    private Rect m_rect;

    /// <summary>
    /// Reads the area in m_rect from the active render target into an RGB24 texture with no
    /// mipmaps. m_rect must be set first; ScreenShot sets it to the full screen.
    /// </summary>
    private Texture2D Capture()
    {
        Texture2D texture = new Texture2D((int)m_rect.width, (int)m_rect.height, TextureFormat.RGB24, false);

        texture.ReadPixels(m_rect, 0, 0, false);
        texture.Apply();

        return texture;
    }

    private GameObject m_camereZone;

    public void OnClickClose()
    {
        // enabled doubles as a closing flag. Setting it false stops repeated close taps and makes
        // the share handlers return early.
        if (!enabled) return;
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        enabled = false;
        // The container shrinks over 0.5s while the mask fades from 0.4s to 0.65s. The game
        // resumes and the popup is destroyed only when the fade completes.
        container.DOScale(0, 0.5f).SetEase(Ease.InBack);
        mask.DOFade(0f, 0.25f).SetDelay(0.4f).OnComplete(delegate ()
        {
            Messenger.DispatchEvent(Director.EVENT_RESUME);
            Destroy(gameObject);
        });
    }

    IEnumerator ScreenShot()
    {
        m_rect = new Rect(0, 0, Screen.width, Screen.height);

        // Clears earlier capture targets so that only the background is in the shot.
        screenCaptureRect.ClearAllCaptureTarget();
        screenCaptureRect.AddCaptureTarget(this.bg.transform);
        var shot = screenCaptureRect.Capture();

        // Waits until the current frame has finished rendering before going on.
        yield return new WaitForEndOfFrame();

        transform.localScale = Vector3.one;

        // Builds a temporary 2048x2048 Image under the object tagged "Canvas" as a flash overlay.
        // It fades out over 0.75s after a 0.25s delay and then destroys itself.
        GameObject go = new GameObject("__temp");
        var img = go.AddComponent<Image>();
        img.rectTransform.sizeDelta = new Vector2(2048, 2048);
        go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        img.DOFade(0, .75f).SetDelay(.25f).OnComplete(() =>
        {
            Destroy(go);
        });

        // The short waits spread encoding, file writing and the permission request over separate
        // frames.
        yield return new WaitForSeconds(.1f);
        // Encodes at JPEG quality 90. The same bytes are used for the local file and for the
        // gallery save.
        m_bytes = shot.EncodeToJPG(90);
        yield return new WaitForSeconds(.1f);
        m_tempPath = SaveToLocal();


        yield return new WaitForSeconds(.1f);
        // The callback is set before RequestPermission so that the result always has a handler. If
        // permission is granted, the encoded bytes are saved; if not, the failure dialog is shown.
        PluginManager.Instance.OnPermissionAction = value =>
        {
            Debug.Log("=====> OnPermissionAction");
            if (value)
            {
                PluginManager.Instance.sharePlugin.SaveImage("Ice Lolly Shop", m_bytes, m_bytes.Length);
            }
            else
            {
                if (Application.platform == RuntimePlatform.Android)
                    OnImageSaveFailed();
                else
                    OnImageSaveFailed();
            }
        };
        PluginManager.Instance.RequestPermission();
        Debug.Log("=====> RequestPermission");
    }

    public void OnClickDown()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_camera");
        OnClickDownloadEvent.Invoke();
        StartCoroutine(ScreenShot());
    }

    public void OnClickFB()
    {
        if (!enabled) return;

        // Share buttons do nothing until ScreenShot has written a file, because m_tempPath stays
        // null until then.
        if (!string.IsNullOrEmpty(m_tempPath))
        {
            PluginManager.Instance.sharePlugin.ShareToFacebook("", m_tempPath);
        }
    }

    public void OnClickTwitter()
    {
        if (!enabled) return;
        if (!string.IsNullOrEmpty(m_tempPath))
        {
            var desc = "";
            // Adds the download link to the shared text only when one is set.
            if (!string.IsNullOrEmpty(UnlockManager.downloadLink))
            {
                desc += UnlockManager.downloadLink;
            }
            PluginManager.Instance.sharePlugin.ShareToTwitter("content " + desc, m_tempPath);
        }
    }

    public void OnClickEmail()
    {
        if (!enabled) return;

        if (!string.IsNullOrEmpty(m_tempPath))
        {
            var desc = "";
            if (!string.IsNullOrEmpty(UnlockManager.downloadLink))
            {
                desc += UnlockManager.downloadLink;
            }

            PluginManager.Instance.sharePlugin.ShareToEmail("title", " content " + desc, m_tempPath);
        }
    }

    /// <summary>
    /// Returns null when there are no encoded bytes. In the editor, dataPath ends in "Assets" (6
    /// characters), so "/proj/Assets" becomes "/proj/screenshot.png". On other platforms the file
    /// goes under persistentDataPath. Each call overwrites the same file.
    /// </summary>
    string SaveToLocal()
    {
        if (m_bytes != null && m_bytes.Length > 0)
        {
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                string filePath = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "/screenshot.png";
                File.WriteAllBytes(filePath, m_bytes);
                return filePath;
            }
            else
            {
                string filePath = UnityEngine.Application.persistentDataPath + "/screenshot.png";
                File.WriteAllBytes(filePath, m_bytes);
                return filePath;
            }
        }

        return null;
    }

    protected override void OnDestroy()
    {
        // Drops the encoded image buffer so it can be collected.
        m_bytes = null;
        base.OnDestroy();
    }
}
