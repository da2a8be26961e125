/*
 * Controls a secondary panel's close button and dimming mask. Start hooks the button's
 * UITouchScale click, finds the child Mask image and hides the button, so Show and Hide only
 * affect the mask after Start has found it. CloseBtnAnimation pops the button in and then leaves
 * it pulsing forever. OnCloseClick stops that pulse, animates the button away and tells the game
 * UI controller to hide the second bars, passing on its auto-show flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SecondScrollView : MonoBehaviour {

    public RectTransform content;
    public RectTransform closeBtn;
    Image _maskImage;

    void Start()
    {
        var closeBtnScale = closeBtn.GetComponent<UITouchScale>();
        if (closeBtnScale)
        {
            closeBtnScale.onTouchClick.AddListener(OnCloseClick);
        }
        var maskTransf = transform.Find("Mask");
        if (maskTransf)
        {
            _maskImage = maskTransf.GetComponent<Image>();
        }
        closeBtn.gameObject.SetActive(false);
    }

    public void CloseBtnAnimation()
    {
        // Returning when already visible keeps a second endless pulse from starting.
        if (closeBtn.gameObject.activeSelf)
            return;
        // The raycast is turned back on here because OnCloseClick turns it off to block repeated
        // clicks.
        closeBtn.GetComponent<Image>().raycastTarget = true;
        closeBtn.gameObject.SetActive(true);
        closeBtn.DOScale(1.2f, 0.5f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            closeBtn.DOScale(Vector3.one, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        });
    }

    void OnCloseClick()
    {
        // This kills the endless yoyo loop, which would otherwise keep scaling alongside the exit
        // tween.
        closeBtn.DOKill();
        closeBtn.GetComponent<Image>().raycastTarget = false;
        // Timeline: wait 0.3 s, grow to 1.2 in 0.2 s, shrink to 0 in 0.5 s, then deactivate. The
        // bars below are hidden at once, without waiting.
        closeBtn.DOScale(1.2f, 0.2f).SetEase(Ease.InOutSine).
            OnComplete(() =>
            {
                closeBtn.DOScale(0f, 0.5f).
                    OnComplete(() =>
                    {
                        closeBtn.gameObject.SetActive(false);
                    });

            }).SetDelay(0.3f);
        var autoShowFirstBar=GamePageManager.gamePageInstance.baseGameUIController.hideSecondBarAutoShowFirstBar;
        GamePageManager.gamePageInstance.baseGameUIController.HideSecondBar(autoShowFirstBar);
        GamePageManager.gamePageInstance.baseGameUIController.HideBottomSecondBar(autoShowFirstBar);
    }

    public void Show(float delay){
        if (_maskImage != null){
            // Starts fully transparent black, so the fade goes from alpha 0 to 0.4.
            // Stops a running fade-out, so its end does not put away the mask shown here.
            _maskImage.DOKill();
            _maskImage.color = new Color(0, 0, 0, 0);
            _maskImage.gameObject.SetActive(true);
            _maskImage.DOFade(0.4f,0.3f).SetDelay(delay);
        }
    }

    public void Hide(){
        if (_maskImage != null){
            // The button fades out over 0.5 s and is then deactivated.
            _maskImage.DOFade(0f,0.5f).OnComplete(()=>{
                _maskImage.gameObject.SetActive(false);
            });
        }
    }
}
