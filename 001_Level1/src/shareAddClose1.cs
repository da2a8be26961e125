/*
 * Runs a photo popup: on start it pauses the game, hides a child of eatPic, grabs either the whole
 * screen or the CameraZone area while the popup is shrunk away, flashes a fading overlay, then
 * shows the grab and keeps it as JPG bytes plus a file on disk. The save and share buttons pass
 * those bytes or that file path to PluginManager.sharePlugin, so they have nothing to send until
 * Start finishes. Plugin result events are subscribed only on iPhone and Android. Closing restores
 * the hidden child, animates out, resumes the game and destroys the popup.
 */
using System;
using System.Collections;
using System.IO;
using DG.Tweening;
using Level2;
using UnityEngine;
using UnityEngine.UI;
using Level1;

public class shareAddClose1 : MonoBehaviour
{
	public Image mask;

	public Transform container;

	public RawImage pic;

	public RectTransform photoIn;

	private byte[] m_bytes;

	private string m_tempPath;

	private Rect m_rect;

	private GameObject m_camereZone;

	public string albumName = "DefaultAlbum";

	public string emailTitle = "email title";

	public string emailContent = "email content!";

	public string facebookContent = "facebook content";

	public string insContent = "ins content";

	public string saveSuccessContent = "Saved succesfully.";
	
	/// <summary>
	/// Lets OnClickClose restore the eatPic child just once, however often it is clicked.
	/// </summary>
	private bool _once = true;

	private bool _once1 = true;

	private IEnumerator Start()
	{
		Messenger.DispatchEvent(Director.EVENT_PAUSE);
		Messenger.DispatchEvent("event_popup");
		// Level1 and Level3 use the Level1 page manager; every other scene uses the Level2 one.
		if (Application.loadedLevelName == "Level1" || Application.loadedLevelName == "Level3")
		{
			Level1.LevelPageManager.Instance.gameViewController.eatPic.transform.GetChild(0).gameObject.SetActive(false);
		}
		else
		{
			Level2.LevelPageManager.Instance.gameController.eatPic.transform.GetChild(0).gameObject.SetActive(false);
		}
		// By default the whole screen is captured; an active CameraZone narrows this below.
		m_rect = new Rect(0f, 0f, Screen.width, Screen.height);
		m_camereZone = GameObject.FindGameObjectWithTag("CameraZone");
		if (m_camereZone && m_camereZone.activeSelf)
		{
			// Child 0 marks the top-left corner and child 1 the bottom-right; screen y grows
			// upward, so the rect starts at the bottom corner's y. Example: top-left (100, 900)
			// and bottom-right (500, 300) give x 100, y 300, width 400, height 600.
			Vector3 topLeft = m_camereZone.transform.GetChild(0).position;
			Vector3 bottomRight = m_camereZone.transform.GetChild(1).position;
			topLeft = Camera.main.WorldToScreenPoint(topLeft);
			bottomRight = Camera.main.WorldToScreenPoint(bottomRight);
			m_rect.x = topLeft.x;
			m_rect.y = bottomRight.y;
			m_rect.width = bottomRight.x - topLeft.x;
			m_rect.height = topLeft.y - bottomRight.y;
		}
		Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
		RectTransform canvasRect = canvas.GetComponent<RectTransform>();
		// Matches the preview's aspect ratio to the captured area.
		pic.GetComponent<AspectRatioFitter>().aspectRatio = m_rect.width / m_rect.height;
		// A zero scale keeps the popup out of the grab; it returns to full size right after.
		base.transform.localScale = Vector3.zero;
		pic.rectTransform.sizeDelta = new Vector2(canvasRect.sizeDelta.x, canvasRect.sizeDelta.y);
		float preDist = canvas.planeDistance;
		// Moving the canvas far back and sending OnCameraStart takes the UI out of the captured
		// frame; both are undone after the capture.
		canvas.planeDistance = 10000f;
		canvas.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);
		// ReadPixels needs the finished frame, so the capture waits for end of frame, giving the
		// scale and canvas changes time to render first.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Texture2D capture = Capture();
		yield return new WaitForEndOfFrame();
		base.transform.localScale = Vector3.one;
		canvas.planeDistance = preDist;
		canvas.SendMessage("OnCameraOver", SendMessageOptions.DontRequireReceiver);
		// A 2048-unit square Image under the canvas acts as a flash that fades out over 0.75 s
		// after a 0.25 s delay and then destroys itself.
		GameObject go = new GameObject("__temp");
		Image img = go.AddComponent<Image>();
		img.rectTransform.sizeDelta = new Vector2(2048f, 2048f);
		go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		img.DOFade(0f, 0.75f).SetDelay(0.25f).OnComplete(delegate
		{
			UnityEngine.Object.Destroy(go);
		});
		yield return new WaitForSeconds(0.1f);
		pic.texture = capture;
		// Grows the photo frame by the picture's size.
		photoIn.sizeDelta += (pic.transform as RectTransform).sizeDelta;
		yield return new WaitForSeconds(0.1f);
		// Only from here on are m_bytes and m_tempPath set, so the save and share buttons do
		// nothing before this point.
		m_bytes = capture.EncodeToJPG(90);
		m_tempPath = SaveToLocal();
		if (Application.loadedLevelName != "Level1" && Application.loadedLevelName != "Level3")
		{
			// Outside Level1 and Level3, the horse is put back at a fixed local position.
			Level2.LevelPageManager.Instance.gameController.horse.localPosition = new Vector3(-0.67f, 0.29f, 0f);
		}
	}

	/// <summary>
	/// The subscriptions here are removed in OnDisable under the same platform check, so handlers
	/// do not pile up.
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

	/// <summary>
	/// Copies m_rect from the current screen buffer into an RGB texture at its origin; it only
	/// gives a full image after end of frame.
	/// </summary>
	private Texture2D Capture()
	{
		Texture2D texture2D = new Texture2D((int)m_rect.width, (int)m_rect.height, TextureFormat.RGB24, false);
		texture2D.ReadPixels(m_rect, 0, 0, false);
		texture2D.Apply();
		return texture2D;
	}

	public void OnClickClose()
	{
		if (_once)
		{
			_once = false;
			if (Application.loadedLevelName == "Level1" || Application.loadedLevelName == "Level3")
			{
				Level1.LevelPageManager.Instance.gameViewController.eatPic.transform.GetChild(0).gameObject.SetActive(true);
			}
			else
			{
				Level2.LevelPageManager.Instance.gameController.eatPic.transform.GetChild(0).gameObject.SetActive(true);
			}
		}
		// enabled works as a "not closing yet" flag: it is cleared here, and the share buttons
		// check it, so clicks during the close animation are ignored.
		if (base.enabled)
		{
			if (Application.loadedLevelName != "Level1" && Application.loadedLevelName != "Level3")
			{
				Level2.LevelPageManager.Instance.gameController.EatScence();
			}
			AudioManager.Instance.PlaySoundEffect("UI/button_common");
			AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
			base.enabled = false;
			container.DOScale(0f, 0.5f).SetEase(Ease.InBack);
			// The mask fade starts at 0.4 s, near the end of the 0.5 s shrink; the game resumes
			// and the popup is destroyed only in its callback.
			mask.DOFade(0f, 0.25f).SetDelay(0.4f).OnComplete(delegate
			{
				Messenger.DispatchEvent(Director.EVENT_RESUME);
				UnityEngine.Object.Destroy(base.gameObject);
			});
		}
	}

	/// <summary>
	/// Waits the given seconds, then calls callBack unless it is null.
	/// </summary>
	private IEnumerator DelayCallBack(float delay, Action callBack)
	{
		yield return new WaitForSeconds(delay);
		if (callBack != null)
		{
			callBack();
		}
	}

	public void OnClickDown()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		// Saving waits for the permission result from PluginManager; a refusal is reported only on
		// Android.
		PluginManager.Instance.OnPermissionAction = delegate(bool value)
		{
			if (value)
			{
				// m_bytes is set only at the end of Start, so a save before then does nothing.
				if (m_bytes != null)
				{
					PluginManager.Instance.sharePlugin.SaveImage(albumName, m_bytes, m_bytes.Length);
				}
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				OnImageSaveFailed();
			}
		};
		PluginManager.Instance.RequestPermission();
	}

	public void OnClickFB()
	{
		if (base.enabled)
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
		if (base.enabled && !string.IsNullOrEmpty(m_tempPath))
		{
			string linkText = "";
			// The download link is appended only when UnlockManager has one.
			if (!string.IsNullOrEmpty(UnlockManager.downloadLink))
			{
				linkText = string.Empty + UnlockManager.downloadLink;
			}
			PluginManager.Instance.sharePlugin.ShareToTwitter("The 1920s Face Paint Party is soooo cool~~~ " + linkText, m_tempPath);
		}
	}

	public void OnClickEmail()
	{
		if (base.enabled && !string.IsNullOrEmpty(m_tempPath))
		{
			string linkText = "";
			if (!string.IsNullOrEmpty(UnlockManager.downloadLink))
			{
				linkText = string.Empty + UnlockManager.downloadLink;
			}
			PluginManager.Instance.sharePlugin.ShareToEmail(emailTitle, emailContent + linkText, m_tempPath);
		}
	}

	public void OnClickIns()
	{
		if (base.enabled && !string.IsNullOrEmpty(m_tempPath))
		{
			PluginManager.Instance.sharePlugin.ShareToInstagram(insContent, m_tempPath);
		}
	}

	/// <summary>
	/// In the editor the file goes to the project root, since dataPath minus its last six
	/// characters drops "Assets"; elsewhere it goes to the persistent data folder. With no bytes it
	/// returns null, which keeps the share buttons inactive.
	/// </summary>
	private string SaveToLocal()
	{
		if (m_bytes != null && m_bytes.Length > 0)
		{
			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			{
				string path = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "/screenshot.png";
				File.WriteAllBytes(path, m_bytes);
				return path;
			}
			string persistentPath = Application.persistentDataPath + "/screenshot.png";
			File.WriteAllBytes(persistentPath, m_bytes);
			return persistentPath;
		}
		return null;
	}

	private void OnDestroy()
	{
		// The captured texture was created at runtime and is destroyed here along with the popup.
		UnityEngine.Object.Destroy(pic.texture);
		m_bytes = null;
	}
}
