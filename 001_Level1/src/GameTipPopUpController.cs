/*
 * Runs a modal tip popup with a single close button. It is loaded from the GameTipAlertPop prefab
 * and placed under the object tagged "Canvas". Show pauses the game, sets the tip text, and
 * animates the popup in. Close animates it out, then sends resume, runs the callback, and destroys
 * the object. The static instance refers to the latest popup until it is destroyed.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class GameTipPopUpController : MonoBehaviour {

    public static GameTipPopUpController instance;

    public Image mask;
    public RectTransform container;
    public Text word;

    public event Action OnCallBack;

    void Awake()
    {
        GameTipPopUpController.instance = this;
        var origColor = mask.color;
        origColor.a = 0f;
        mask.color = origColor;

        container.localScale = Vector3.zero;
    }

    /// <summary>
    /// Unlike the confirm popup, the text is always replaced, even by an empty tip. The container
    /// appears with a 0.2 s delay and a 0.3 s OutBack scale.
    /// </summary>
    public void Show(string tip,Action callBack)
    {
        Messenger.DispatchEvent(Director.EVENT_PAUSE);
        Messenger.DispatchEvent("event_popup");

        this.word.text = tip;

        this.mask.DOFade(0.5f,0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");

        this.container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);

        this.OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        // The enabled flag is cleared in Close, so only the first click starts closing.
        if(this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
			Close();
        }
    }

    /// <summary>
    /// The mask fade (0.25 s) and the scale-out (0.3 s) start together. Resume and the callback
    /// wait for the scale-out to complete.
    /// </summary>
    private void Close()
    {
        this.enabled = false;

        this.mask.DOFade(0, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        container.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Messenger.DispatchEvent(Director.EVENT_RESUME);
            if (OnCallBack != null)
            {
                OnCallBack();
            }
            Destroy(this.gameObject);
        });
    }

    /// <summary>
    /// Returns null when the prefab isn't found. The parent comes from the "Canvas" tag, not the
    /// "/Canvas" path that the other popups use.
    /// </summary>
    public static GameTipPopUpController CreateAlert()
    {
        var res = Resources.Load<RectTransform>("GameTipAlertPop");
        if (res)
        {
            var content = GameObject.Instantiate<RectTransform>(res);
            content.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            content.localScale = Vector3.one;
            content.localPosition = Vector3.zero;
            return content.GetComponent<GameTipPopUpController>();
        }

        return null;
    }

    void OnDestroy()
    {
        GameTipPopUpController.instance = null;
    }
}
