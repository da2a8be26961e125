/*
 * Slides the map page's top buttons into place, keeps the sound toggle in step with the saved
 * audio setting, and unlocks tool buttons. ShowUI, started by the page manager, tweens the home,
 * sound and store buttons down to y -60 with rope sounds, then reads the audio key and wires the
 * toggle. The unlock-horse event clears the lock type on every CollisionTriggerTool found on the
 * btn entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using DG.Tweening;

public class MapUIController : MonoBehaviour {

	public static MapUIController Instance;

	public Toggle btnSound;
	public RectTransform btnHome;
	public RectTransform btnMoregame;
	public RectTransform btnStore;

	Sequence m_HandTipQue;
    public Transform[] btn;
    public const string EVENT_UNLOCK_HORSE = "event_unlock_horse";
	public void Init()
	{
        
    }

	void Awake()
	{
        Instance = this;
        // Subscribed in Awake and removed in OnDestroy, so no listener outlives this object.
        Messenger.AddListener(EVENT_UNLOCK_HORSE, UnlockToolsAndDecoras3013);
    }

	void OnDestroy()
	{
		Messenger.RemoveListener(EVENT_UNLOCK_HORSE, UnlockToolsAndDecoras3013);
	}
	public IEnumerator ShowUI()
	{
		
		yield return new WaitForSeconds(0.1f);

     
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f);

		(btnSound.transform as RectTransform).DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);

		// Only the sound button's tween has SetDelay, so the home and store buttons slide at the
		// same moment.
		btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);

		// An audio value of 1, the default, means sound on and 0 means muted, so the toggle shows
		// on when muted. On the first call, isOn is set before the listener is attached, so
		// setting it does not trigger OnAudioChange.
		int audio = PlayerPrefs.GetInt("audio", 1);
		btnSound.isOn = audio == 0;
		btnSound.onValueChanged.AddListener(OnAudioChange);

	}

	//解锁功能
	void UnlockAllLevel()
	{
		// The unlock is saved once and announced through event_unlock_level. Once
		// GetUnlockAllLevel is true, later calls do nothing.
		if (!UnlockManager.instance.GetUnlockAllLevel())
		{
			UnlockManager.instance.SaveUnlockAllLevel();

			Messenger.DispatchEvent("event_unlock_level");
		}
	}
    public void UnlockToolsAndDecoras3013()
    {
        for (int i = 0; i < btn.Length; i++)
        {
            UnlockToolIcons3013(btn[i]);
        }
    }
    public void UnlockToolsAndDecoras()
    {
        for (int i = 0; i < btn.Length; i++)
        {
            UnlockToolIcons(btn[i]);
        }
    }
    void UnlockToolIcons(Transform icons)
    {
        // Empty slots in btn are skipped.
        if (icons)
        {
            icons.GetComponent<ToolIconButton>().Unlock(false);
        }
    }

    void UnlockToolIcons3013(Transform icons)
    {
        if (icons)
        {
            icons.GetComponent<CollisionTriggerTool>().lockType = BaseTool.LockType.None;
        }
    }

    /// <summary>
    /// muted is the toggle's isOn value. True stores 0 and sets the listener volume to 0, while
    /// false stores 1 and restores volume 1. Save writes PlayerPrefs at once.
    /// </summary>
    void OnAudioChange(bool muted)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSound.isOn = muted;
        PlayerPrefs.SetInt("audio", muted ? 0 : 1);
        AudioListener.volume = muted ? 0 : 1;
        PlayerPrefs.Save();
    }
}
