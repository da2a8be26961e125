/*
 * Slides a sprite horizontally in from the left or right screen edge and back out with DOTween,
 * playing a sound and raising UnityEvents at the start and end of each move. Start computes the
 * on-screen and off-screen X positions from the sprite's bounds, so it must run before show. The
 * showing flag blocks repeat calls: show only runs while hidden, hide only while shown, and the
 * flag clears only when the slide-out finishes. A looping scale pulse can optionally follow the
 * slide-in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class AppearInOutScreen : MonoBehaviour {
	//出现方法的枚举 (有左边或有边)
	public enum AppearType
	{
		Left,
		Right
	}
	//出现时的音效
	public AudioClip showSound;
	public AudioClip disappearSound;

	private float hideX;								//消失时的坐标点
	public bool autoShow = false;						//自动开始出现
	public float autoShowDelay = 0f;					//自动出现时的延迟
	public bool disappearActive = true;					//消失后物体是否保持激活
	public float appearOffsetX = 0f;					//出现时的坐标偏移值
	private float desinationX;							//出现时的坐标点
	private float spriteWidth;							//图片的大小
	public EventCallBack eventCallBack = new EventCallBack();

	public Ease appearEase = Ease.OutBack;				//出现方法
	public Ease disappearEase = Ease.InBack;			//消失方法

	public float showTime = .5f;						//出现耗时
	public float hideTime = .5f;						//消失耗时

	private bool m_isShowing = false;					//处于出现状态
	private bool m_isShowEnd = false;					//出现完毕
	private Sequence showSeq;
	public bool isShowing
	{
		get
		{
			return m_isShowing;
		}
	}

	public bool isShowEnd
	{
		get
		{
			return m_isShowEnd;
		}
	}

	public bool appearIndicate = false;
	public AppearType appearType = AppearType.Left;		//出现方向




	void Start () {
		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		spriteWidth = sr.bounds.size.x;
		if (appearType == AppearType.Left) {
			// Example: a left edge at -5 and a sprite width of 2 give a resting X of -4 plus the
			// offset, and a hidden X of about -6.33, fully off screen.
			desinationX = Native2dScreenUtil.GetScreenBottomLeft ().x + spriteWidth / 2 + appearOffsetX;
			hideX = Native2dScreenUtil.GetScreenBottomLeft ().x - spriteWidth / 1.5f;
		} else {
			desinationX = Native2dScreenUtil.GetScreenBottomRight().x - spriteWidth / 2 + appearOffsetX;
			hideX = Native2dScreenUtil.GetScreenBottomRight().x + spriteWidth / 1.5f;
		}


		if (autoShow) {
			StartCoroutine(showWithDelay(autoShowDelay));
		}
	}

	IEnumerator showWithDelay(float time)
	{
		yield return new WaitForSeconds(time);
		show();
	}

	public void show(){
		if (this.m_isShowing)
			return;
		//出现时播放音效
		AudioManager.Instance.PlaySoundEffect(showSound);
		this.m_isShowing = true;
		this.m_isShowEnd = false;

        // Kills every tween on this transform, including a running pulse, so the slide-in is the
        // only motion.
        transform.DOKill();
		//出现动画效果
		showSeq = DOTween.Sequence ();
		showSeq.Append (transform.DOMoveX (desinationX, showTime).SetEase (appearEase));
		showSeq.Play ().OnComplete (() => {
			eventCallBack.OnShowEnd.Invoke ();
			m_isShowEnd = true;
			if (appearIndicate) {
				indicateAnimation ();
			}
		});

		eventCallBack.OnShowBegin.Invoke ();
	}

	public void hide(){
		if (!this.m_isShowing)
			return;
		//消失时播放音效
		AudioManager.Instance.PlaySoundEffect(disappearSound);
		// Stops a running slide-in, so its end does not start the pulse over the slide-out.
		showSeq.Kill ();
		transform.DOMoveX (hideX, hideTime).OnComplete(()=>{
			// The flag is cleared only here, so show calls made during the slide-out return early.
			this.m_isShowing = false;
			eventCallBack.OnHideEnd.Invoke();
			transform.gameObject.SetActive(disappearActive);
		}).SetEase(disappearEase);
		eventCallBack.OnHideBegin.Invoke ();
	}

	public void hide(bool active){
		// The choice is stored, so it also applies to later plain hide calls.
		disappearActive = active;
		this.hide ();
	}

	void indicateAnimation(){
        transform.DOKill();
		// Grows the scale by 0.1 over half a second and back, looping with no end of its own; the
		// DOKill in show stops it.
		transform.DOScale (new Vector2 (0.1f, 0.1f), 0.5f).SetRelative().SetLoops (-1, LoopType.Yoyo);
	}


	[System.Serializable]
	public class EventCallBack{
		[SerializeField]
		public UnityEvent OnShowBegin =new UnityEvent();
		public UnityEvent OnShowEnd = new UnityEvent();
		[SerializeField]
		public UnityEvent OnHideBegin = new UnityEvent();
		public UnityEvent OnHideEnd = new UnityEvent();
	}
}
