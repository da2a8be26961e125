/*
 * Animates a SpriteTextureRectMask's maskSize toward targetRect with DOTween, reading and writing
 * it through getMaskRect and setMaskRect, then invokes OnComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class SpriteTextureRectMaskTweener : MonoBehaviour
{
    public Rect targetRect;
    public SpriteTextureRectMask mask;
    public float tweenTime = 1;
    public float tweenDelay = 0;

    public UnityEvent OnComplete = new UnityEvent();

    void Start () {
		// Falls back to a mask on the same GameObject when none is assigned.
		if (mask == null) {
            mask = GetComponent<SpriteTextureRectMask>();
        }
	}
	
    public void play()
    {
        // Each play starts from the mask's current rect, so a repeat continues from wherever the
        // rect is.
        DOTween.To(()=>getMaskRect(), (Rect rect)=>setMaskRect(rect), targetRect, tweenTime)
	    .SetDelay (tweenDelay)
	    .SetEase (Ease.Linear)
	    .OnComplete(()=>{
            OnComplete.Invoke();
	    });
    }

    /// <summary>
    /// Duration and ease come from the caller; tweenDelay still applies.
    /// </summary>
    public void play(float time, Ease e = Ease.Linear)
    {
        DOTween.To(()=>getMaskRect(), (Rect rect)=>setMaskRect(rect), targetRect, time)
	    .SetDelay (tweenDelay)
	    .SetEase (e)
	    .OnComplete(()=>{
            OnComplete.Invoke();
	    });
    }

    private Rect getMaskRect()
    {
        return mask.maskSize;
    }

    private void setMaskRect(Rect rect)
    {
        mask.maskSize = rect;
    }
}
