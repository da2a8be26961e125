/*
 * Intro summary panel: it fades in a backdrop, then for each entry of displayStrings plays a
 * numbered voice clip, slides the picture strip and types the text while the clip plays. Skipping
 * raises OnSkiped and clears both events; because the text loop checks OnFinished before each
 * entry, the loop then stops. When all entries are shown, OnFinished is raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;
using UnityEngine.UI;

public class SummaryDisplayUI : MonoBehaviour
{
    public List<string> displayStrings = new List<string>();

    [HideInInspector]
    public Transform _maskImage;
    [HideInInspector]
    public Image _BGImage;
    [HideInInspector]
    public Image _nextBgImage;
    [HideInInspector]
    public Image _textBgImage;
    [HideInInspector]
    public Text _nextText;
    [HideInInspector]
    public Image _btnSkip;
    [HideInInspector]
    public RectTransform _displayParent;
	public string startSoundPath;
	public string soundPath;
	public string typeSoundPath;
	int soundIndex = 0;
    public event Action OnFinished;
    public event Action OnSkiped;

    void Awake()
    {
        _maskImage = transform.Find("Mask");
        _BGImage = transform.Find("BG").GetComponent<Image>();
        _nextBgImage = transform.Find("FrontBG").GetComponent<Image>();
        _nextText = _BGImage.GetComponentInChildren<Text>();
        _btnSkip = transform.Find("SkipNextBtn").GetComponent<Image>();
        _textBgImage = transform.Find("BG/TextBG").GetComponent<Image>();
        // Zero duration applies the size at once, collapsing the text backdrop until StartDisplay
        // grows it.
        _textBgImage.rectTransform.DOSizeDelta(Vector2.zero, 0);
        _displayParent = transform.Find("BG/DisplayMask/Display").GetComponent<RectTransform>();
        _nextBgImage.color = Color.clear;
        _BGImage.color = Color.clear;
        // BG starts transparent, doubled in scale and lowered to y -137, so StartDisplay can
        // slide, fade and shrink it into place.
        _BGImage.transform.localScale = Vector3.one * 2;
        _BGImage.rectTransform.DOAnchorPosY(-137, 0f);
        _btnSkip.rectTransform.localScale = Vector3.zero;

        UITouchScale uiScaler = _btnSkip.GetComponent<UITouchScale>();
        // Existing listeners are removed first so the button calls Skip only once per click.
        uiScaler.onTouchClick.RemoveAllListeners();
        uiScaler.onTouchClick.AddListener(()=> {
            Skip();
        });
    }

    public void Show()
    {
        StartCoroutine(StartDisplay());
    }

    /// <summary>
    /// Timeline: wait 0.5 s, play the start sound, fade in the front backdrop (0.5 s), wait 0.5 s,
    /// then move, fade and scale BG together over up to 1.2 s before the text starts; the skip
    /// button pops in 0.5 s later.
    /// </summary>
    IEnumerator StartDisplay()
    {
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect(startSoundPath);
        yield return _nextBgImage.DOColor(Color.white, 0.5f).WaitForCompletion();
        yield return new WaitForSeconds(0.5f);
        _BGImage.rectTransform.DOAnchorPosY(0, 0.8f);
        _BGImage.DOColor(Color.white, 0.5f);
        _textBgImage.rectTransform.DOSizeDelta(new Vector2(598, 191), 1.2f);
        yield return _BGImage.rectTransform.DOScale(Vector3.one, 1.2f).WaitForCompletion();
        StartCoroutine(StartText());
        yield return new WaitForSeconds(0.5f);
        _btnSkip.rectTransform.DOScale(Vector3.one, 1).SetEase(Ease.OutBack);
    }

    public void Skip(){
        StopCoroutine("StartDisplay");
        StopCoroutine("StartText");
        AudioManager.Instance.StopMusicByPath(typeSoundPath);
        AudioManager.Instance.StopSoundEffect(_currentSoundName);
        // OnSkiped is raised before the events are cleared, so subscribers hear it once and
        // OnFinished never fires afterwards.
        if (OnSkiped != null)
        {
            OnSkiped();
        }
        OnFinished = null;
        OnSkiped = null;
    }

    /// <summary>
    /// Another way in: it fades the front backdrop out and starts the text directly, bypassing
    /// StartDisplay.
    /// </summary>
    public void ShowText()
    {
        _nextBgImage.DOFade(0, 0.5f);
        StartCoroutine(StartText());
    }

    void ShowNextDisplayImage()
    {
        // Relative move left by the first child's width, so each entry shifts the strip by one
        // picture width.
        _displayParent.DOAnchorPosX(-_displayParent.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 0.5f).SetRelative();
    }
    string _currentSoundName;
    IEnumerator StartText()
    {
        yield return new WaitForSeconds(0.5f);
        // soundIndex is a field that is never reset, so a second run resumes after the last entry
        // shown.
        while (soundIndex < displayStrings.Count)
        {
            // Clip names are soundPath plus a 1-based index: with soundPath "v", entry 0 plays
            // "v1".
            _currentSoundName = soundPath + (soundIndex + 1);
            if (OnFinished != null)
            {
                ShowNextDisplayImage();
                float length = AudioHelper.Instance.PlaySoundEffect(_currentSoundName);
                
                if (soundIndex == 0)
                {
                    _BGImage.gameObject.SetActive(true);
                    AudioManager.Instance.PlayMusic(typeSoundPath);
                }
                
                if (soundIndex >= 0)
                {
                    _nextText.text = "";
                    // The text is typed over the clip length minus 0.2 s and the next entry waits
                    // length + 0.8 s; a 3 s clip types in 2.8 s and moves on after 3.8 s.
                    _nextText.DOText(displayStrings[soundIndex], length-0.2f).SetEase(Ease.Linear);
                }

                soundIndex++;
                yield return new WaitForSeconds(length+0.8f);
            }
            else
            {
                break;
            }
        }
         // The typing music is stopped whether the loop ended normally or broke because OnFinished
         // had been cleared.
         AudioManager.Instance.StopMusicByPath(typeSoundPath);
        if (OnFinished != null)
        {
            OnFinished();
        }
    }

    /// <summary>
    /// 延迟调用
    /// </summary>
    IEnumerator DelayCall(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }
}
