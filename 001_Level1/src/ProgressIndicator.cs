/*
 * Shows a keyed progress popup controlled through Messenger events. progressDic holds the target
 * percent per active key, and completedProgressDic holds keys that have filled, which showProgress
 * ignores until resetProgress(key) clears them. Only the key in m_currentProgressKey is displayed.
 * setProgress on that key stores the gap to the new value as pending, and Update walks the fill
 * toward it each frame. A full bar fires OnProgressFillDone, marks the key completed, hides the
 * popup and resets it. progressFromTo is a separate keyless animation that ends the same way.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class ProgressIndicator : MonoBehaviour {

    /// <summary>
    /// use for show and hide progress indicator.
    /// </summary>
    public const string EVENT_SHOW_PROGRESS = "event_show_progress_indicator";
    public const string EVENT_HIDE_PROGRESS = "event_hide_progress_indicator";
    public const string EVENT_SET_PROGRESS = "event_set_progress_indicator_progress";
    public const string EVENT_RESET_PROGRESS = "event_reset_progress_indicator_progress";
    public const string EVENT_ANIMATION_PROGRESS = "event_animation_progress";

    public UnityEngine.UI.Image background;
    public UnityEngine.UI.Image progress;
    public GameObject mark;
    public Text text;

    public event System.Action OnProgressFillDone;

    private Vector2 markStartPos;
    private float barWidth;
    private RectTransform markRectTransform;

    /// <summary>
    /// Fill still owed to the current key; Update drains it by m_speed, 0.015 of the bar, per
    /// frame.
    /// </summary>
    private float m_pendingAddPercent = 0;
    private float m_speed = 0.015f;
    /// <summary>
    /// Empty string means no key is displayed, which also pauses Update.
    /// </summary>
    private string m_currentProgressKey = "";
    Dictionary<string, float> progressDic = new Dictionary<string, float>();
    Dictionary<string, float> completedProgressDic = new Dictionary<string, float>();

    void Start()
    {
        if( mark != null)
        {
            mark.gameObject.SetActive(false);
            markRectTransform = mark.GetComponent<RectTransform>();
            markStartPos = mark.GetComponent<RectTransform>().anchoredPosition;
        }
        // The mark moves barWidth per full bar, keeping it over the fill edge.
        barWidth = progress.preferredWidth;
    }

    /// <summary>
    /// Keyless reset to 0%, used after a hide; it also forgets the current key.
    /// </summary>
    void resetProgress()
    {
        progress.fillAmount = 0;
        text.text = ((int)(progress.fillAmount * 100)) + "%";
        m_pendingAddPercent = 0;
        m_currentProgressKey = "";
        if (markRectTransform != null)
            markRectTransform.anchoredPosition = markStartPos;
    }

    public void resetProgress(string key)
    {
        // removeProgressKey adds the key to completedProgressDic, so the Remove after it is what
        // lets the key be shown again.
        removeProgressKey(key);
        completedProgressDic.Remove(key);
        resetProgress();
    }

    public void showProgress(string key)
    {
        // Completed keys stay hidden, and showing the key already on screen returns early, so the
        // pop-in plays only when the displayed key changes.
        if (completedProgressDic.ContainsKey(key))
            return ;
        if (!progressDic.ContainsKey(key))
        {
            addProgressKey(key);
        }
        float percent = progressDic[key];
        if (m_currentProgressKey != key)
        {
            swithProgress(key, percent);
        }
        else return;
        background.gameObject.SetActive(true);
        background.transform.DOKill();
        background.transform.localScale = Vector3.zero;
        background.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnComplete(()=> { 
            if (mark != null)
                mark.gameObject.SetActive(true);
        });
    }

    void swithProgress(string key, float percent)
    {
        m_currentProgressKey = key;
        progress.fillAmount = percent;
        text.text = ((int)(progress.fillAmount * 100)) + "%";
        m_pendingAddPercent = 0;
        if (mark != null)
        {
            markRectTransform.anchoredPosition = markStartPos;
            // A zero-duration relative move places the mark percent*barWidth right of its start
            // position.
            markRectTransform.DOAnchorPosX(percent * barWidth, 0).SetRelative();
        }
    }

    void addProgressKey(string key)
    {
        if(key == "")
        {
            return;
        }
        progressDic.Add(key, 0);
    }

    void removeProgressKey(string key)
    {
        if(key == "")
        {
            Debug.Log("this was something wrong with the key: " + key);
            return;
        }
        m_currentProgressKey = "";
        if (!completedProgressDic.ContainsKey (key)) {
            completedProgressDic.Add (key, 0);
        }
        progressDic.Remove(key);
    }

    public void hideProgress()
    {
        hideProgress(null);
    }

    public void hideProgress(Action callback)
    {
        m_currentProgressKey = "";
        background.transform.DOKill();
        background.transform.localScale = Vector3.one;
        background.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(()=> {
            if (mark != null)
                mark.gameObject.SetActive(false);
            background.gameObject.SetActive(false);
            if(callback != null)
                callback();
        });
    }

    public void setProgress(string key, float percent)
    {
        float tempPercent = 0;
        // A first call for an unknown key only registers it at 0; the given percent is not
        // applied.
        if (!progressDic.ContainsKey(key))
        {
            addProgressKey(key);
        }
        else
        {
            tempPercent = progressDic[key];
            // Switching to a different key jumps the bar straight to percent without animating it.
            if (m_currentProgressKey != key)
            {
                swithProgress(key, percent);
            }
            else if(percent > progress.fillAmount)
            {
                // Only increases animate: e.g. fill 0.30 set to 0.60 leaves 0.30 pending, which
                // Update drains in about 20 frames; lower values are ignored.
                m_pendingAddPercent = percent - progress.fillAmount;
                progressDic[key] = percent;
            }
        }
    }

    /// <summary>
    /// f_from : 从哪里开始,  f_to：到哪里结束，dt：过渡时间
    /// </summary>
    public void progressFromTo(float f_from, float f_to, float dt)
    {
        // Clearing the key stops Update from stepping the bar while this tween drives the fill.
        m_currentProgressKey = "";
        progress.fillAmount = f_from;
        DOTween.To(() => { return progress.fillAmount; }, (float fill) => {progress.fillAmount = fill; }, f_to, dt).OnUpdate(() => {
            text.text = ((int)(progress.fillAmount * 100)) + "%";
        }).OnComplete(()=> {
            hideProgress(()=> { resetProgress();});
        });
    }
    /// <summary>
    /// Handlers are registered while enabled and the same ones removed in OnDisable.
    /// EVENT_HIDE_PROGRESS binds the no-argument hideProgress.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<string>(EVENT_SHOW_PROGRESS, showProgress);
        Messenger.AddListener(EVENT_HIDE_PROGRESS, hideProgress);
        Messenger.AddListener<string, float>(EVENT_SET_PROGRESS, setProgress);
        Messenger.AddListener<string>(EVENT_RESET_PROGRESS, resetProgress);

        Messenger.AddListener<float, float, float>(EVENT_ANIMATION_PROGRESS, progressFromTo);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<string>(EVENT_SHOW_PROGRESS, showProgress);
        Messenger.RemoveListener(EVENT_HIDE_PROGRESS, hideProgress);
        Messenger.RemoveListener<string, float>(EVENT_SET_PROGRESS, setProgress);
        Messenger.RemoveListener<string>(EVENT_RESET_PROGRESS, resetProgress);

        Messenger.RemoveListener<float, float, float>(EVENT_ANIMATION_PROGRESS, progressFromTo);
    }

    void Update () {
        if (m_currentProgressKey == "")
            return ;
        // A step happens only while at least m_speed is pending, so a remainder smaller than 0.015
        // is not shown.
        float pendingAfterStep = m_pendingAddPercent - m_speed;
        if (pendingAfterStep >= 0)
        {
            m_pendingAddPercent = pendingAfterStep;
            progress.fillAmount += m_speed;
            text.text = ((int)(progress.fillAmount * 100)) + "%";
            if (markRectTransform != null)
            {
                Vector2 pos = markRectTransform.anchoredPosition;
                pos.x += barWidth * m_speed;
                markRectTransform.anchoredPosition = pos;
            }
            
            // Fill within 0.02 of 1 counts as full, because steps of 0.015 need not land exactly
            // on 1.
            if (Math.Abs(progress.fillAmount - 1) < 0.02f)
            {
                if (OnProgressFillDone != null)
                    OnProgressFillDone();
                removeProgressKey(m_currentProgressKey);
                hideProgress(delegate () {
                    resetProgress();
                });
            }
        }
    }

    /// <summary>
    /// Returns the stored target, not the displayed fill; unknown or completed keys give 0.
    /// </summary>
    public float GetProgress(string key)
    {
        if (!progressDic.ContainsKey(key))
            return 0;
        else
        {
            return progressDic[key];
        }
    }
}
