/*
 * Animates a mask's maskSize linearly from its current value to targetRect with DOTween and raises
 * OnComplete when the tween ends. Each play call starts a separate tween that begins from the
 * value at that moment.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class SpriteMaskTweener : MonoBehaviour {
	public Rect targetRect;
	public SpriteMask mask;
	public float tweenTime = 1f;
	public float tweenDelay = 0f;
	public UnityEvent OnComplete = new UnityEvent();
	void Start () {
	if (mask == null) {
			// Falls back to a SpriteMask on the same object; play needs mask to be set by this
			// point.
			mask = GetComponent<SpriteMask>();
	}
	}
	
	public void play(){

		DOTween.To(getMaskRect, setMaskRect , targetRect, tweenTime).SetDelay (tweenDelay).SetEase (Ease.Linear).OnComplete (()=>{
			OnComplete.Invoke();
		});
	}
	public void play(float time,Ease e = Ease.Linear){
		
		DOTween.To(getMaskRect, setMaskRect , targetRect, time).SetDelay (tweenDelay).SetEase (e).OnComplete (()=>{
			OnComplete.Invoke();
		});
	}
	Rect getMaskRect(){
		return mask.maskSize;
	}
	void setMaskRect(Rect rect){
		mask.maskSize = rect;
	}
}
