/*
 * Adds press feedback to a UI element. On pointer down it fires onTouchDown, plays a squash or
 * scale bounce on target, and can play a sound; pointer up and click fire their own events. Every
 * handler first checks CheckEnable, so a disabled component, or a non-interactable or disabled
 * Button or Toggle on target, gets no events, animation or sound. The click sound plays on down
 * when downPlaySound is set and otherwise on click, never on both.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[DisallowMultipleComponent]
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	public Transform target;

	private Button m_btn;
    private Toggle m_Toggle;

    public UnityEvent onTouchDown;
	public UnityEvent onTouchUp;
	public UnityEvent onTouchClick;

	public float changeScale = 0.14f;
	public float during = 0.5f;
	public bool animable = true;
	public bool onlyScale = false;
	public Vector3 baseScale = Vector3.one;
	public string clickSound = "UI/button_common";
	public bool downPlaySound = false;

	void Start ()
	{
        if (!target)
        {
            target = transform;
        }
		// Button and Toggle are looked up on target, not on this object, so the interactable check
		// follows whatever target points at.
		m_btn = target.GetComponent<Button> ();
        m_Toggle = target.GetComponent<Toggle> ();
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        if (CheckEnable())
        {
            onTouchDown.Invoke();
            if (animable)
            {
                Anim();
            }
            if (downPlaySound && !string.IsNullOrEmpty(clickSound))
            {
                AudioManager.Instance.PlaySoundEffect(clickSound);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (CheckEnable())
        {
            onTouchUp.Invoke();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (CheckEnable())
        {
            if (!downPlaySound && !string.IsNullOrEmpty(clickSound))
            {
                AudioManager.Instance.PlaySoundEffect(clickSound);
            }
            onTouchClick.Invoke();
        }
    }

    private bool CheckEnable()
    {
        if (!enabled)
        {
            return false;
        }
        if (m_Toggle != null)
        {
            if (!m_Toggle.IsInteractable() || !m_Toggle.enabled)
            {
                return false;
            }
        }
        if (m_btn != null)
        {
            if (!m_btn.IsInteractable() || !m_btn.enabled)
            {
                return false;
            }
        }
        return true;
    }

	public void Anim()
	{
		if (onlyScale)
		{
			Sequence seq = DOTween.Sequence();
			seq.Append(target.DOScale(baseScale * (1f+changeScale), during / 2f));
			seq.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, baseScale.z), during / 2f));
			seq.Play();
		}
		else
		{
			Sequence seq = DOTween.Sequence();
			// The product's sign tells whether one axis is mirrored. For example, baseScale (-1,1)
			// goes to (-1.14, 0.86), whose magnitudes match the (1.14, 0.86) that a normal (1,1)
			// gets, so the squash looks alike either way.
			if (baseScale.x * baseScale.y > 0)
			{
				seq.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y - changeScale, baseScale.z), during / 4f));
				seq.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y + changeScale, baseScale.z), during / 4f));
			}
			else
			{
				seq.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y - changeScale, baseScale.z), during / 4f));
				seq.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y + changeScale, baseScale.z), during / 4f));
			}

			// With during at 0.5, the two squash steps take 0.125s each and the settle takes about
			// 0.167s, about 0.42s in total rather than during.
			seq.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, baseScale.z), during / 3f));
			seq.Play();
		}
	}
}
