/*
 * Slides the map page's home, sound and store buttons into place with sounds, then links the sound
 * toggle to a saved mute setting in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MapUIController3016 : MonoBehaviour
{
    public Toggle btnSound;
    public RectTransform btnHome, btnMoregame, btnStore;
    DG.Tweening.Sequence m_HandTipQue;

    public void Init()
    {
    }

    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(0.1f);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        (btnSound.transform as RectTransform).DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.2f);
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.4f);

        //加载音效
        int audio = PlayerPrefs.GetInt("audio", 1);
        // The stored value 1 means sound on and is the default, while the toggle's isOn means
        // muted, so it is on only when the value is 0.
        btnSound.isOn = audio == 0;
        btnSound.onValueChanged.AddListener(OnAudioChange);

    }

    private void OnAudioChange( bool muted)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        btnSound.isOn = muted;
        // The setting is written and saved at once, and the global listener volume is set to
        // match, so the mute takes effect right away and persists.
        PlayerPrefs.SetInt("audio", muted ? 0 : 1);
        AudioListener.volume = muted ? 0 : 1;
        PlayerPrefs.Save();
    }

}
