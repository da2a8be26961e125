/*
 * Tracks whether a toolbar tool is done and gates interaction with it. If a UGUIDrag sits on the
 * same object, each drag is vetted through DragValidCheck. Otherwise UITouchScale's touch-down is
 * hooked to shake the tool when it can't be used. SetComplete marks the tool done, blocks touch
 * and pops in doneImage.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIToolCompleteCheck : MonoBehaviour
{
    public Image doneImage;
	public bool touchEnable = true;
	[HideInInspector]
	public bool touchEnableAnimation = true;	

	public bool clickTool = false;

	//工具栏的UI图标点击回调函数
	public UnityEvent OnClickToolClick = new UnityEvent();

	private bool _isComplete = false;
	private float _clickDeltaTime = 0.2f;

    UGUIDrag _drag;
    Vector3 _baseScale;

	/// <summary>
	/// Gets a value indicating whether this <see cref="UIToolCompleteCheck"/> is complete.
	/// </summary>
	/// <value><c>true</c> if complete; otherwise, <c>false</c>.</value>
	public bool Complete
	{
		get{ return _isComplete; }
	}

	void Start ()
	{
        _drag = GetComponent<UGUIDrag>();
        // Only one path is hooked: a UITouchScale is ignored when a UGUIDrag exists.
        if (_drag != null)
        {
			_drag.DragValidCheckEvent += DragValidCheck;
        }
        else
        {
            UITouchScale touchScale = GetComponent<UITouchScale>();
            if (touchScale != null)
            {
				touchScale.onTouchDown.AddListener(OnTouch);
            }
        }
        if (doneImage)
        {
            doneImage.gameObject.SetActive(false);
            // Scale zero lets the OutBack tween in OnComplete grow the image from nothing.
            doneImage.GetComponent<RectTransform>().localScale = Vector3.zero;
        }
        _baseScale = transform.localScale;
	}

    /// <summary>
    /// The return value decides whether the drag may go on. A disabled tool shakes and refuses. An
    /// enabled click tool fires its click and refuses the drag. Otherwise the drag proceeds. With
    /// touchEnableAnimation off, it only returns touchEnable, with no shake or click.
    /// </summary>
    private bool DragValidCheck(PointerEventData data)
    {
		if (touchEnableAnimation) {
			if (!touchEnable) {
				ShakeAnimation ();
			} else if (clickTool) {
				OnClick ();
				return false;
			}
		}
        return touchEnable;
    }

    private void ShakeAnimation()
    {
        transform.GetComponent<RectTransform>().DOShakeAnchorPos(0.5f, 10f, 20, 40f, false, true);
    }

	private void OnClick(){
		_clickDeltaTime += Time.deltaTime;
		if (_clickDeltaTime > 0.01f) {
			OnClickToolClick.Invoke ();
			_clickDeltaTime = 0;
			TouchScale ();
		}
	}

	private void TouchScale ()
	{
		float during = 0.4f;
		float changeScale = 0.2f;
		Sequence bounce = DOTween.Sequence ();
		// Grows to 1.2 times the scale captured in Start over 0.2s, then returns over 0.2s. Both
		// steps target that stored scale rather than the current one.
		bounce.Append (transform.DOScale (_baseScale * (1 + changeScale), during / 2));
		bounce.Append (transform.DOScale (_baseScale, during / 2));
		bounce.Play ();
	}

	/// <summary>
	/// Sets the touch enable.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void SetTouchEnable(bool enable)
	{
		touchEnable = enable;
	}

    public void SetComplete()
    {
		OnComplete ();
    }

	/// <summary>
	/// Raises the complete event.
	/// </summary>
	private void OnComplete ()
    {
		_isComplete = true;
		touchEnable = false;

        if (doneImage)
        {
            doneImage.gameObject.SetActive(true);
            doneImage.GetComponent<RectTransform>().DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.5f);
        }
	}

    public void OnTouch()
    {
        // Complete or disabled tools shake; a usable tool does nothing here.
        if (_isComplete || !touchEnable)
        {
            ShakeAnimation();
        }
    }
}
