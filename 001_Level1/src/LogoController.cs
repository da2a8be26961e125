using UnityEngine;
using UnityEngine.EventSystems; // this library is needed to use our events
using DG.Tweening;

public class LogoController : MonoBehaviour, IPointerClickHandler
{
    float m_baseScale;
	// Use this for initialization
	void Start ()
    {
        m_baseScale = 1;
	}

    /// <summary>
    /// The bounce squashes, stretches, then returns to m_baseScale over 0.5s. Disabling the component
    /// stops further clicks until it finishes, so tweens never stack.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        enabled = false;
        var s = DOTween.Sequence();
        s.Append(transform.DOScale(new Vector3(m_baseScale + 0.05f, m_baseScale - 0.05f, 1), 0.15f));
        s.Append(transform.DOScale(new Vector3(m_baseScale - 0.05f, m_baseScale + 0.05f, 1), 0.2f));
        s.Append(transform.DOScale(new Vector3(m_baseScale, m_baseScale, 1), 0.15f));
        s.Play();
        s.OnComplete(() => {
            enabled = true;
        });
        AudioManager.Instance.PlaySoundEffect("button");
    }
}
