/*
 * A share popup. Start pauses the game, hides the eater's first child, and grabs the screen (or
 * the CameraZone area) into a texture. It shows that texture in pic with a fading flash, then
 * encodes it to JPEG in m_bytes and writes it to a local file whose path goes in m_tempPath. The
 * save button writes m_bytes to an album after a permission request, and the share buttons pass
 * m_tempPath to the share plugin, so both do nothing until Start has finished. The enabled flag
 * gates the buttons; OnClickClose clears it, which also unsubscribes the plugin callbacks, and the
 * popup is destroyed after its closing animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Level2;

public class shareAddClose : MonoBehaviour
{
    public Image mask;
    public Transform container;
    public RawImage pic;
    public RectTransform photoIn;

    public string albumName = "DefaultAlbum";
    public string emailTitle = "email title";
    public string emailContent = "email content!";
    public string facebookContent = "facebook content";
    public string insContent = "ins content";
    public string saveSuccessContent = "Saved succesfully.";

    private byte[] m_bytes;
    private string m_tempPath;
    private Rect m_rect;
    private GameObject m_camereZone;
    private bool m_eaterShown;

    IEnumerator Start()
    {
        Messenger.DispatchEvent(Director.EVENT_PAUSE);
        Messenger.DispatchEvent("event_popup");

        // The Level1 and Level3 scenes use Level1's manager, and every other scene uses Level2's.
        // The child of eatPic stays hidden from here until OnClickClose, which puts back what was found here.
        if (Application.loadedLevelName == "Level1" || Application.loadedLevelName == "Level3")
        {
            m_eaterShown = Level1.LevelPageManager.Instance.gameViewController.eatPic.transform.GetChild(0).gameObject.activeSelf;
            Level1.LevelPageManager.Instance.gameViewController.eatPic.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            m_eaterShown = Level2.LevelPageManager.Instance.gameController.eatPic.transform.GetChild(0).gameObject.activeSelf;
            Level2.LevelPageManager.Instance.gameController.eatPic.transform.GetChild(0).gameObject.SetActive(false);
        }

        // Defaults to the whole screen in pixels; a visible CameraZone narrows it below.
        m_rect = new Rect(0, 0, Screen.width, Screen.height);
        m_camereZone = GameObject.FindGameObjectWithTag("CameraZone");
        if (m_camereZone && m_camereZone.activeSelf)
        {
            // Child 0 marks the top-left and child 1 the bottom-right corner; screen y grows
            // upward, so e.g. top (100,900) and bottom (700,200) give x 100, y 200, width 600,
            // height 700.
            Vector3 topPos = m_camereZone.transform.GetChild(0).position;
            Vector3 bottomPos = m_camereZone.transform.GetChild(1).position;
            topPos = Camera.main.WorldToScreenPoint(topPos);
            bottomPos = Camera.main.WorldToScreenPoint(bottomPos);
            m_rect.x = topPos.x;
            m_rect.y = bottomPos.y;
            m_rect.width = bottomPos.x - topPos.x;
            m_rect.height = topPos.y - bottomPos.y;
        }

        var canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();
        // The preview keeps the captured area's shape, e.g. 600/700 ≈ 0.86.
        pic.GetComponent<AspectRatioFitter>().aspectRatio = m_rect.width / m_rect.height;

        // Scaling the popup to zero keeps it out of the captured pixels; it is shown again after
        // the shot.
        transform.localScale = Vector3.zero;
        pic.rectTransform.sizeDelta = new Vector2(canvasRect.sizeDelta.x, canvasRect.sizeDelta.y);

        float plane = canvas.planeDistance;
        canvas.planeDistance = 10000;
        canvas.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);

        // Two end-of-frame waits make the read happen after a frame has been rendered with the
        // hidden popup and moved canvas.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();


        Texture2D shot = Capture();
        yield return new WaitForEndOfFrame();

        transform.localScale = Vector3.one;
        canvas.planeDistance = plane;
        canvas.SendMessage("OnCameraOver", SendMessageOptions.DontRequireReceiver);


        // A 2048x2048 Image in the default white colour is centred on the canvas, fades out over
        // 0.75 s after a 0.25 s delay and then destroys itself, giving a flash after the shot.
        GameObject go = new GameObject("__temp");
        Image img = go.AddComponent<Image>();
        img.rectTransform.sizeDelta = new Vector2(2048, 2048);
        go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        img.DOFade(0, 0.75f).SetDelay(0.25f).OnComplete(() =>
        {
            Destroy(go);
        });


        yield return new WaitForSeconds(.1f);

        pic.texture = shot;

        // photoIn grows by the preview's size, which was set to the canvas size above.
        photoIn.sizeDelta += (pic.transform as RectTransform).sizeDelta;
        yield return new WaitForSeconds(.1f);

        // Quality 90 JPEG; these bytes feed both the album save and the local file whose path the
        // share buttons use.
        m_bytes = shot.EncodeToJPG(90);
        m_tempPath = SaveToLocal();
    }

    private bool _once = true;
    private bool _once1 = true;

    /// <summary>
    /// Plugin callbacks are hooked only on Android and iOS, and OnDisable removes the same four, so
    /// a disabled or closed popup receives no alerts.
    /// </summary>
    private void OnEnable()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed += OnShareDidFailed;
            PluginManager.Instance.OnShareDidSuccessed += OnShareDidSuccessed;
            PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
        }
    }

    private void OnDisable()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed -= OnShareDidFailed;
            PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
            PluginManager.Instance.OnShareDidSuccessed -= OnShareDidSuccessed;
        }
    }

    #region 处理分享和保存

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

    #endregion

    private Texture2D Capture()
    {
        // Reads from the current render target, the screen here, into a 24-bit texture without
        // alpha; the float rect is truncated to whole pixels for the texture size.
        Texture2D capture = new Texture2D((int)m_rect.width, (int)m_rect.height, TextureFormat.RGB24, false);
        capture.ReadPixels(m_rect, 0, 0, false);
        capture.Apply();
        return capture;
    }

    #region Button事件设置

    /// <summary>
    /// The eater is restored on every call, but the sounds, animation and resume run only once,
    /// because enabled is cleared at the first call.
    /// </summary>
    public void OnClickClose()
    {
        if (Application.loadedLevelName == "Level1" || Application.loadedLevelName == "Level3")
        {
            Level1.LevelPageManager.Instance.gameViewController.eatPic.transform.GetChild(0).gameObject.SetActive(m_eaterShown);
        }
        else
        {
            Level2.LevelPageManager.Instance.gameController.eatPic.transform.GetChild(0).gameObject.SetActive(m_eaterShown);
        }

        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1f, 0f);
            enabled = false;
            // The container shrinks over 0.5 s while the mask fades from 0.4 s to 0.65 s; only
            // then is the game resumed and the popup destroyed.
            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0, 0.25f).SetDelay(0.4f).OnComplete(() =>
            {
                Messenger.DispatchEvent(Director.EVENT_RESUME);
                Destroy(gameObject);
            });
        }
    }

    public void OnClickDown()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);

        // Assigning replaces any earlier permission callback, and it is set before
        // RequestPermission so it is in place for the answer.
        PluginManager.Instance.OnPermissionAction = value =>
        {
            if (value)
            {
                // m_bytes is set only at the end of Start, so a save before then does nothing.
                if (m_bytes != null)
                {
                    PluginManager.Instance.sharePlugin.SaveImage(albumName, m_bytes, m_bytes.Length);
                }
            }
            else
            {
                // A refused permission shows the failure alert only on iOS; on Android nothing is
                // shown.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    OnImageSaveFailed();
                }
            }
        };
        PluginManager.Instance.RequestPermission();
    }

    public void OnClickFB()
    {
        // Share buttons are ignored once closing has begun or before Start has stored a file path.
        if (enabled)
        {
            Debug.Log("m_tempPath: " + m_tempPath);
            if (!string.IsNullOrEmpty(m_tempPath))
                PluginManager.Instance.sharePlugin.ShareToFacebook(facebookContent, m_tempPath);
        }
    }

    public void OnClickTwitter()
    {
        if (enabled)
        {
            if (!string.IsNullOrEmpty(m_tempPath))
            {
                // The download link is appended only when UnlockManager has one; otherwise the
                // text ends after the space.
                string downLoadLink = "";
                if (!string.IsNullOrEmpty(UnlockManager.downloadLink))
                {
                    downLoadLink += UnlockManager.downloadLink;
                }
                PluginManager.Instance.sharePlugin.ShareToTwitter("The 1920s Face Paint Party is soooo cool~~~ " + downLoadLink, m_tempPath);
            }
        }
    }

    public void OnClickEmail()
    {
        if (enabled)
        {
            if (!string.IsNullOrEmpty(m_tempPath))
            {
                string downLoadLink = "";
                if (!string.IsNullOrEmpty(UnlockManager.downloadLink))
                {
                    downLoadLink += UnlockManager.downloadLink;
                }
                PluginManager.Instance.sharePlugin.ShareToEmail(emailTitle, emailContent + downLoadLink, m_tempPath);
            }
        }
    }

    public void OnClickIns()
    {
        if (enabled)
        {
            if (!string.IsNullOrEmpty(m_tempPath))
                PluginManager.Instance.sharePlugin.ShareToInstagram(insContent, m_tempPath);
        }
    }

    #endregion

    string SaveToLocal()
    {
        if (m_bytes != null && m_bytes.Length > 0)
        {
            if (Application.platform == RuntimePlatform.OSXEditor
                || Application.platform == RuntimePlatform.WindowsEditor)
            {
                // Removing the last six characters drops the trailing "Assets" folder, so in the
                // editor the file is written to the project root.
                var path = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "/screenshot.png";
                System.IO.File.WriteAllBytes(path, m_bytes);
                return path;
            }
            else
            {
                var path = Application.persistentDataPath + "/screenshot.png";
                System.IO.File.WriteAllBytes(path, m_bytes);
                return path;
            }
        }
        // Without bytes no file is written and null leaves the share buttons inert.
        return null;
    }

    void OnDestroy()
    {
        // The shot is a Unity object created in Capture and is destroyed here explicitly.
        Destroy(pic.texture);
        m_bytes = null;
    }
}
