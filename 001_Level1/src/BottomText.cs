/*
 * Shows a bottom-of-screen dialogue panel that types text in, with an optional speaker icon that
 * slides in from either side and a next button that pops up when typing ends. Start hides
 * everything. ShowText, called directly or through the show message, fades the background in,
 * brings the panel in by moving or scaling it, and types the text; text over 130 characters also
 * caches its tail for a follow-up call. HideText or HideTextDelay, also reachable by messages,
 * reverses these animations. A next-button click hides the panel, dispatches the skip message and
 * raises OnNextClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BottomText: MonoBehaviour {
    public enum AppearAniamtion {
        MOVE,
        SCALE
    }

    public Text bottomText;

    public Image bgImage;

    public bool autoShowNext = false;

    public UITouchScale btnNext;

    public Image headIcon;

    public RectTransform content;

    public AppearAniamtion appearAnimation = AppearAniamtion.MOVE;
    /// <summary>
    /// Image of the next button. It stays null when btnNext is unset, and its raycastTarget decides
    /// whether taps on the button register.
    /// </summary>
    private Image _btnNextImage;

    /// <summary>
    /// Only assigned in MOVE mode, so it may only be used in MOVE branches.
    /// </summary>
    private RectTransform _curRectTransform;

    /// <summary>
    /// True puts the speaker on the left with the background unflipped, and false mirrors both.
    /// Only the three-argument ShowText sets it.
    /// </summary>
    private bool _defaultDirection = true;

    public static string EVENT_SKIP_TEXT = "EVENT_SKIP_TEXT";
    public static string EVENT_SHOW_TIMELINE_TEXT = "EVENT_SHOW_TIMELINE_TEXT";
    public static string EVENT_HIDE_TIMELINE_TEXT = "EVENT_HIDE_TIMELINE_TEXT";

    public static string EVENT_HIDE_TIMELINE_TEXT_DELAY = "EVENT_HIDE_TIMELINE_TEXT_DELAY";

    /// <summary>
    /// Characters past the first 130 still waiting for a chained ShowText call; empty means nothing
    /// is pending.
    /// </summary>
    private string _cacheText = "";

    public event Action OnNextClick;
    void Start () {
        if (appearAnimation == AppearAniamtion.MOVE) {
            _curRectTransform = gameObject.GetComponent<RectTransform> ();
            // Zero duration jumps the panel off-screen at once; ShowText later raises it to 50.
            _curRectTransform.DOAnchorPosY (-250f, 0f);
        } else if (appearAnimation == AppearAniamtion.SCALE) {
            content.localScale = Vector3.zero;
        }
        if (btnNext != null) {
            btnNext.animable = false;
            btnNext.onTouchClick.AddListener (this.NextClick);
            _btnNextImage = btnNext.GetComponent<Image> ();
            _btnNextImage.rectTransform.localScale = Vector3.zero;
        }
        if (headIcon != null) {
            var pos = headIcon.rectTransform.anchoredPosition;
            // Parks the icon off-screen left, the same start point ShowText uses for the default
            // direction.
            pos.x = -470;
            headIcon.rectTransform.anchoredPosition = pos;
            bottomText.color = new Color32 (181, 102, 37, 255);
        }
    }

    private void NextClick () {
        // Turning off raycasts stops further taps on the button until it is shown again.
        _btnNextImage.raycastTarget = false;
        HideText ();
        Messenger.DispatchEvent (EVENT_SKIP_TEXT);
        OnNextClick ();
    }
    public void ShowText (string text, float time) {
        float animationTime = 0;

        int limit = 130;

        if (text.Length > limit) {
            _cacheText = text.Substring (limit, text.Length - limit);

            // This is the time share for the first 130 characters: 260 characters over 10 s gives
            // 10 / 260 * 130 = 5 s, and the remaining 5 s go to the cached tail in the chained
            // call.
            animationTime = time / text.Length * limit;

        } else {
            animationTime = time;
        }

        // A negative X scale mirrors the background for a right-side speaker.
        float scaleX = _defaultDirection ? 1 : -1;

        bgImage.rectTransform.DOScaleX (scaleX, 0f);
        float posX = _defaultDirection ? -470 : 470;

        // With SetRelative below, the icon ends at -470 + 230 = -240 on the left or 470 - 230 =
        // 240 on the right, after a 0.5 s delay.
        float posXTo = _defaultDirection ? 230 : -230;

        if (headIcon != null) {
            // Killing running tweens first keeps an unfinished hide slide from fighting the new
            // entry.
            headIcon.rectTransform.DOKill ();
            headIcon.rectTransform.DOAnchorPosX (posX, 0f);
            headIcon.rectTransform.DOAnchorPosX (posXTo, 0.5f).SetEase (Ease.OutBack).SetRelative ().SetDelay (0.5f);
        }

        bottomText.text = "";
        bgImage.DOFade (1f, 0.3f);
        if (appearAnimation == AppearAniamtion.MOVE) {
            _curRectTransform.DOAnchorPosY (50f, 0.3f);
        } else if (appearAnimation == AppearAniamtion.SCALE) {
            // DOKill(true) completes any running scale tween before the new one starts.
            content.DOKill (true);
            content.DOScale (Vector3.one, 0.3f);
        }
        bottomText.DOKill ();
        // The label was cleared above, so each call types from empty at a constant rate after a
        // 0.2 s delay.
        bottomText.DOText (text, animationTime).SetRelative ().SetEase (Ease.Linear).SetDelay (0.2f)
            .OnComplete (() => {
                if (_cacheText.Length != 0) {
                    string rest = _cacheText;
                    // The cache must be cleared before recursing: a tail of 130 characters or
                    // fewer doesn't reset it, so without this the same tail would be typed again
                    // and again.
                    _cacheText = "";
                    ShowText (rest, time - animationTime);
                } else {
                    //显示 "NEXT" 按钮
                    if (autoShowNext) {
                        // Unlike ShowNext, the button pops in after an extra 0.5 s, and it accepts
                        // taps only once its scale tween completes.
                        if (_btnNextImage != null) {
                            _btnNextImage.rectTransform.DOKill ();
                            _btnNextImage.rectTransform.localScale = Vector3.zero;
                            _btnNextImage.rectTransform.DOScale (Vector3.one, 0.7f).SetEase (Ease.OutBack).OnComplete (() => {
                                _btnNextImage.raycastTarget = true;
                            }).SetDelay (0.5f);
                        }
                    }
                }
            });

    }

    /// <summary>
    /// Pops the next button in at once; taps count only after the 0.7 s scale tween finishes.
    /// </summary>
    public void ShowNext () {
        if (_btnNextImage != null) {
            _btnNextImage.rectTransform.DOKill ();
            _btnNextImage.rectTransform.localScale = Vector3.zero;
            _btnNextImage.rectTransform.DOScale (Vector3.one, 0.7f).SetEase (Ease.OutBack).OnComplete (() => {
                _btnNextImage.raycastTarget = true;
            });
        }
    }
    /// <summary>
    /// Hides the next button instantly and disables its taps, without touching the text panel.
    /// </summary>
    public void HideNext () {
        if (_btnNextImage != null) {
            _btnNextImage.raycastTarget = false;
            _btnNextImage.rectTransform.DOKill ();
            _btnNextImage.rectTransform.localScale = Vector3.zero;
        }
    }
    /// <summary>
    /// Clearing the cache drops any pending tail from an earlier long text. Two-argument calls,
    /// including the show message, bind to the other overload and keep the last direction.
    /// </summary>
    public void ShowText (string text, float animationTime, bool right = true) {
        _defaultDirection = right;
        _cacheText = "";
        ShowText (text, animationTime);
    }

    public void HideText () {
        HideTextDelay (0f);
    }
    /// <summary>
    /// The icon slides out and the button hides at once. Only the background fade and, in MOVE
    /// mode, the panel slide wait for delay; the SCALE shrink ignores it.
    /// </summary>
    public void HideTextDelay (float delay) {
        if (_btnNextImage != null) {
            _btnNextImage.raycastTarget = false;
        }

        float posX = _defaultDirection ? -470 : 470;

        if (headIcon != null) {
            headIcon.rectTransform.DOKill ();
            headIcon.rectTransform.DOAnchorPosX (posX, 0.2f).SetEase (Ease.InBack);
        }
        // Killing the typing tween without completing it also skips its OnComplete, so no chained
        // tail or next button follows a hide.
        bottomText.DOKill ();
        bgImage.DOKill ();
        bgImage.DOFade (0f, 0.1f).SetDelay (delay);
        if (appearAnimation == AppearAniamtion.MOVE) {
            _curRectTransform.DOAnchorPosY (-250f, 0.2f).OnComplete (() => {
                // The text is cleared only after the panel is off-screen, so it doesn't vanish
                // while still visible.
                bottomText.text = "";
            }).SetDelay (delay);
        } else if (appearAnimation == AppearAniamtion.SCALE) {
            content.DOKill (true);
            content.DOScale (Vector3.zero, 0.2f);
        }
        if (_btnNextImage != null) {
            _btnNextImage.rectTransform.DOKill ();
            _btnNextImage.rectTransform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Listens only while enabled; OnDisable removes the same method groups.
    /// </summary>
    void OnEnable () {
        Messenger.AddListener<string, float> (EVENT_SHOW_TIMELINE_TEXT, this.ShowText);
        Messenger.AddListener (EVENT_HIDE_TIMELINE_TEXT, this.HideText);
        Messenger.AddListener<float> (EVENT_HIDE_TIMELINE_TEXT_DELAY, this.HideTextDelay);
    }

    void OnDisable () {
        Messenger.RemoveListener<string, float> (EVENT_SHOW_TIMELINE_TEXT, this.ShowText);
        Messenger.RemoveListener (EVENT_HIDE_TIMELINE_TEXT, this.HideText);
        Messenger.RemoveListener<float> (EVENT_HIDE_TIMELINE_TEXT_DELAY, this.HideTextDelay);
    }
}
