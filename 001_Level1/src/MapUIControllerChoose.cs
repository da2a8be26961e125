/*
 * Animates the map's top buttons into view and keeps the sound toggle in step with a saved audio
 * setting.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class MapUIControllerChoose: MonoBehaviour {

    public Toggle btnSound;

    public RectTransform btnHome;
    public RectTransform btnMoregame;
    public RectTransform btnStore;

    private Sequence m_HandTipQue;

    public void Init () {

    }

    public IEnumerator ShowUI () {
        yield return new WaitForSeconds (0.1f);
        // Home and sound drop to y -60 with rope sounds 0.2 s apart; the store button moves at
        // once while its sound waits 0.4 s.
        btnHome.DOAnchorPosY (-60, 0.2f).SetEase (Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");

        (btnSound.transform as RectTransform).DOAnchorPosY (-60, 0.2f).SetEase (Ease.OutBack).SetDelay (0.2f);
        AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1, 0.2f);

        btnStore.DOAnchorPosY (-60, 0.2f).SetEase (Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1, 0.4f);

        int audio = PlayerPrefs.GetInt ("audio", 1);
        // Toggle on means muted. Setting isOn before adding the listener keeps loading the value
        // from running OnAudioChange.
        btnSound.isOn = audio == 0;
        btnSound.onValueChanged.AddListener (this.OnAudioChange);

    }

    void OnAudioChange (bool muted) {
        AudioManager.Instance.PlaySoundEffect ("UI/button_common");
        btnSound.isOn = muted;
        // Saves 0 for muted and 1 otherwise, the same encoding ShowUI reads.
        PlayerPrefs.SetInt ("audio", muted ? 0 : 1);
        AudioListener.volume = muted ? 0 : 1;
        PlayerPrefs.Save ();
    }
}
