/*
 * Shows a popup with a screenshot of the game view and keeps it as JPEG bytes and as a file for
 * native save and share calls. Start runs as a coroutine: it pauses the game, hides the popup,
 * grabs the screen or the tagged camera zone, flashes, shows the picture, then encodes and writes
 * it. The save button reads the bytes and the share buttons read the file path, so both wait on
 * Start. Closing clears enabled, which blocks further clicks and unsubscribes the plugin events,
 * then resumes the game and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System.IO;
using System.Collections;

public class SharePopUp : MonoBehaviour {

    public Image mask;
    public Transform container;
    public RawImage pic;
    public RectTransform photoIn;

	IEnumerator Start ()
    {
        ///LIntroduce
        Messenger.DispatchEvent(Director.EVENT_PAUSE);
        Messenger.DispatchEvent("event_popup");
        ///End

        m_rect = new Rect(0, 0, Screen.width, Screen.height);

        m_camereZone = GameObject.FindGameObjectWithTag("CameraZone");
        // The zone's first child marks the top-left corner and its second the bottom-right; screen
        // y grows upward, so (100, 900) and (700, 300) give x 100, y 300, width 600, height 600.
        if (m_camereZone && m_camereZone.activeSelf)
        {
            Vector3 pos1 = m_camereZone.transform.GetChild(0).position;
            Vector3 pos2 = m_camereZone.transform.GetChild(1).position;

            pos1 = Camera.main.WorldToScreenPoint(pos1);
            pos2 = Camera.main.WorldToScreenPoint(pos2);

            m_rect.x = pos1.x;
            m_rect.y = pos2.y;
            m_rect.width = pos2.x - pos1.x;
            m_rect.height = pos1.y - pos2.y;
        }

        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        RectTransform rectTransform = canvas.GetComponent<RectTransform>();

        // Gives the shown picture the region's proportions, e.g. a 600 by 900 region gives about
        // 0.67.
        pic.GetComponent<AspectRatioFitter>().aspectRatio = m_rect.width / m_rect.height;

        //LManualGC.xxx, Visual effect optimize
        transform.localScale = Vector3.zero;
        // The popup sits at zero scale so it is not drawn into the capture; the picture starts at
        // the canvas's full size.
        pic.rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);

        // The plane distance is kept so it can be restored once the capture is taken;
        // OnCameraStart here pairs with OnCameraOver below.
        float planeDis = canvas.planeDistance;
        canvas.planeDistance = 10000;
        canvas.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);

        // ReadPixels copies the rendered frame, so the capture waits for frame ends after the
        // popup was hidden and the canvas moved.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Texture2D texture = Capture();

        yield return new WaitForEndOfFrame();

        //LManualGC.xxx, Visual effect optimize
        transform.localScale = Vector3.one;

        canvas.planeDistance = planeDis;
        canvas.SendMessage("OnCameraOver", SendMessageOptions.DontRequireReceiver);

        // A 2048-square image added last to the canvas draws over the UI and fades out from 0.25 s
        // to 1 s before destroying itself, flashing as the popup reappears.
        GameObject go = new GameObject("__temp");
        Image image = go.AddComponent<Image>();
        image.rectTransform.sizeDelta = new Vector2(2048, 2048);
        go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        image.DOFade(0, 0.75f).SetDelay(0.25f).OnComplete(() => { Destroy(go); });

        yield return new WaitForSeconds(0.1f);

        pic.texture = texture;
        // photoIn grows by the picture's size, e.g. by 1080 by 1920 for a canvas of that size.
        photoIn.sizeDelta += (pic.transform as RectTransform).sizeDelta;

        yield return new WaitForSeconds(0.1f);

        // The save and share buttons have data only after these two steps; 90 is the JPEG quality
        // on a 0 to 100 scale.
        m_bytes = texture.EncodeToJPG(90);
        m_tempPath = SaveToLocal();
    }

    public string albumName = "DefaultAlbum";
    public string emailTitle = "email title";
    public string emailContent = "email content!";
    public string facebookContent = "facebook content";
    public string insContent = "ins content";
    public string saveSuccessContent = "Saved succesfully.";

    /// <summary>
    /// Set at the end of Start and cleared in OnDestroy.
    /// </summary>
    private byte[] m_bytes;
    /// <summary>
    /// Null until Start has written the file; the share buttons do nothing while it is empty.
    /// </summary>
    private string m_tempPath; 

    /// <summary>
    /// Hooked only on iOS and Android; OnDisable removes the same four, so the plugin singleton
    /// drops them once the popup is disabled or destroyed.
    /// </summary>
    private void OnEnable()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed += OnShareDidFailed;
            PluginManager.Instance.OnShareDidSuccessed += OnShareDidSuccessed;
            PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
        }
    }

    private void OnDisable()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed -= OnShareDidFailed;
            PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
            PluginManager.Instance.OnShareDidSuccessed -= OnShareDidSuccessed;
        }
    }

    private void OnShareDidSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Successefully shared.");
    }

    private void OnShareDidFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to share. Please check your setting.");
    }

    private void OnImageSaveFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
    }

    private void OnImageSaveSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog(saveSuccessContent);
    }

    private Rect m_rect;

    private GameObject m_camereZone;

    /// <summary>
    /// Reads m_rect from the current render target, which must hold a finished frame, into a new
    /// RGB texture; sizes truncate, so 600.7 pixels becomes 600.
    /// </summary>
    private Texture2D Capture()
    {
        Texture2D texture = new Texture2D((int)m_rect.width, (int)m_rect.height, TextureFormat.RGB24, false);
        texture.ReadPixels(m_rect , 0, 0, false);
        texture.Apply();

        return texture;
    }

    /// <summary>
    /// The first click clears enabled, so repeated clicks and the share buttons are ignored while
    /// closing. The mask fade ends at 0.65 s, when the resume event matching Start's pause is sent.
    /// </summary>
    public void OnClickClose()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0);
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1, 0);

            enabled = false;
            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0, 0.25f).SetDelay(0.4f).OnComplete(() =>
            {
                ///LIntroduce
                Messenger.DispatchEvent(Director.EVENT_RESUME);
                Destroy(gameObject);
            });
        }
    }

    /// <summary>
    /// The permission callback is replaced on each click, not added; if permission is denied, only
    /// Android shows the save-failed alert.
    /// </summary>
    public void OnClickDown()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0);

        PluginManager.Instance.OnPermissionAction = delegate (bool value) {
            if (value)
            {
                // m_bytes is null until Start has finished, so a save during the capture does
                // nothing.
                if (m_bytes != null)
                {
                    PluginManager.Instance.sharePlugin.SaveImage(albumName, m_bytes, m_bytes.Length);
                }
            }
            else
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    OnImageSaveFailed();
                }
            }
        };
        PluginManager.Instance.RequestPermission();
    }

    /// <summary>
    /// Ignored once closing starts or while no screenshot file exists.
    /// </summary>
    public void OnClickFB()
    {
        if (enabled)
        {
            Debug.Log("m_tempPath: " + m_tempPath);
            if (!string.IsNullOrEmpty(m_tempPath))
            {
                PluginManager.Instance.sharePlugin.ShareToFacebook(facebookContent, m_tempPath);
            }
        }
    }

    public void OnClickTwitter()
    {
        if (enabled)
        {
            if (!string.IsNullOrEmpty(m_tempPath))
            {
                string downloadLinkContent = string.Empty;
                // The download link is appended to the message only when one is set.
                if (!string.IsNullOrEmpty(UnlockManager.downloadLink))
                {
                    downloadLinkContent = "" + UnlockManager.downloadLink;
                }

                //Set title in native code.
                PluginManager.Instance.sharePlugin.ShareToTwitter("The 1920s Face Paint Party is soooo cool~~~ " + downloadLinkContent, m_tempPath);
            }
        }
    }

    public void OnClickEmail()
    {
        if (enabled)
        {
            if (!string.IsNullOrEmpty(m_tempPath))
            {
                string downloadLinkContent = string.Empty;
                if(!string.IsNullOrEmpty(UnlockManager.downloadLink))
                {
                    downloadLinkContent = "" + UnlockManager.downloadLink;
                }
                //Set title in native code.
                PluginManager.Instance.sharePlugin.ShareToEmail(emailTitle, emailContent + downloadLinkContent, m_tempPath);
            }
        }
    }

    public void OnClickIns()
    {
        if (enabled)
        {
            if (!string.IsNullOrEmpty(m_tempPath))
            {
                string downloadLinkContent = string.Empty;
                if (!string.IsNullOrEmpty(UnlockManager.downloadLink))
                {
                    downloadLinkContent = "" + UnlockManager.downloadLink;
                }

                PluginManager.Instance.sharePlugin.ShareToInstagram(insContent, m_tempPath);
            }
        }
    }

    /// <summary>
    /// Returns null when nothing is encoded. In the editor the six-letter Assets folder name is cut
    /// from dataPath so the file lands in the project folder; devices use the persistent data
    /// folder. Each capture overwrites the same file.
    /// </summary>
    private string SaveToLocal()
    {
        if(m_bytes != null && m_bytes.Length > 0)
        {
            string path;
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                path = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "/screenshot.png";
                File.WriteAllBytes(path, m_bytes);
            }
            else
            {
                path = Application.persistentDataPath + "/screenshot.png";
                File.WriteAllBytes(path, m_bytes);
            }

            return path;
        }

        return null;
    }

    /// <summary>
    /// The captured texture is made in code, so it is destroyed here to free its memory.
    /// </summary>
    private void OnDestroy()
    {
        //LManualGC.xxx, Memory optimize
        Destroy(pic.texture);
        m_bytes = null;
    }
}
