/*
 * Moves a target transform between an off-position and an on-screen resting position as a
 * show/hide effect. Start computes the resting position from targetType plus targetOffset, derives
 * the appear point from appearDirection and appearOffset, and snaps the target there before any
 * show. show tweens to the resting position, optionally overshooting and settling back, and
 * disAppear tweens to a point chosen by disAppearType. Both end through the base class end hooks,
 * which Start routes to the UnityEvents in callBack.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIEffect : Effect {
	public bool disappearActive = false;
	public enum AppearDirection{
		None,
		Left,
		Right,
		Center,
		Up
	}

	public enum DisAppearType{
		None,
		AppearPoint,
		OppositeAppearPoint
	}

	public enum TargetType{
		None,
		CURRENT,
		CENTER,
		TOP,
		BOTTOM,
		LEFT,
		RIGHT,
		TOP_LEFT,
		TOP_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_RIGHT
	}

	[System.Serializable]
	public class UIEffectCallBack{
		public UnityEvent onDidShow = new UnityEvent();
		public UnityEvent onDidDisappear = new UnityEvent();
	}
	public UIEffectCallBack callBack = new UIEffectCallBack();

	public AudioClip showSound; 
	public AudioClip disappearSound; 

	public AppearDirection appearDirection = AppearDirection.None;
	public TargetType targetType = TargetType.None;
	public DisAppearType disAppearType = DisAppearType.AppearPoint;
	public Vector2	targetOffset = Vector2.zero;	//set by TargetType
	public float	appearOffset = 1f;		//set the top Offset
	public DG.Tweening.Ease	easeShow = DG.Tweening.Ease.InBack;		
	public DG.Tweening.Ease	easeDisappear = DG.Tweening.Ease.Unset;
	public float tweenTime = 0.5f;
	public float tweenTimeDisappear = 0.5f;
	public bool showMoveBackEffect = false;
	public bool disAppearAffterEffect = true;
	private Vector3	m_targetPos;
	private Vector3 m_appearPos;

	protected Vector3	targetPos{
		get{
			return m_targetPos;
		}
	}

	protected Vector3 appearPos{
		get{
			return m_appearPos;
		}
	}

	protected override void Start () {
		if (effectTarget == null){
			effectTarget = transform;
		}
		// The resting position must be computed first, because the appear point is an offset from
		// it.
		m_targetPos = getTargetPosition ();
		m_appearPos = getAppearPosition (m_targetPos);

		// Placing the object at the appear point here means show always starts from there, even
		// when autoShow is off.
		effectTarget.position = m_appearPos;
		if (autoShow) {
			delayShow (delay);
		}
		OnShowEnd += onDidShow;
		OnDisAppearEnd += onDidDisappear;
	}

	private Vector3 getAppearPosition(Vector3 targetPos){
		Vector3 appearPos = targetPos;
		switch (appearDirection) {
		case AppearDirection.Left:
			appearPos.x = targetPos.x - appearOffset;
			break;
		case AppearDirection.Right:
			appearPos.x = targetPos.x + appearOffset;
			break;
		case AppearDirection.Center:
			// Center ignores the target and uses world x and y of zero, keeping the target's z.
			appearPos.x = 0;
			appearPos.y = 0;
			break;
		case AppearDirection.Up:
			appearPos.y = targetPos.y + appearOffset;
            break;
		}
		return appearPos;
	}

	private Vector3 getTargetPosition(){
		Vector3 targetPos = effectTarget.position;
		switch (targetType) {
		case TargetType.CURRENT:
			targetPos = effectTarget.position;
			break;
		case TargetType.CENTER:
			targetPos = Native2dScreenUtil.GetScreenCenter ();
			break;
		case TargetType.TOP:
			targetPos = Native2dScreenUtil.GetScreenTopCenter ();
			break;
		case TargetType.BOTTOM:
			targetPos = Native2dScreenUtil.GetScreenBottomCenter ();
			break;
		case TargetType.LEFT:
			targetPos = Native2dScreenUtil.GetScreenMiddleLeft ();
			break;
		case TargetType.RIGHT:
			targetPos = Native2dScreenUtil.GetScreenMiddleRight ();
			break;
		case TargetType.TOP_LEFT:
			targetPos = Native2dScreenUtil.GetScreenTopLeft();
			break;
		case TargetType.TOP_RIGHT:
			targetPos = Native2dScreenUtil.GetScreenTopRight();
			break;
		case TargetType.BOTTOM_LEFT:
			targetPos = Native2dScreenUtil.GetScreenBottomLeft();
			break;
		case TargetType.BOTTOM_RIGHT:
			targetPos = Native2dScreenUtil.GetScreenBottomRight();
			break;
		}
		// Only the parent's X scale is used, for both axes. With a parent scale of (0.5, 1) and
		// targetOffset (100, 40), the target shifts by (50, 20).
		float factor = 1f;
		if (transform.parent != null) {
			factor = transform.parent.localScale.x;
		}
		targetPos.x += targetOffset.x * factor;
		targetPos.y += targetOffset.y * factor;
		// z is reset to the object's own depth, so screen anchors never change its z.
		targetPos.z = effectTarget.position.z;
		return targetPos;
	}

    public override void show(){

        AudioManager.Instance.PlaySoundEffect(showSound);
        //使用动画效果，已确定到达targetPos的移动动画固定。如果需要自由效果另行添加代码。
        if (showMoveBackEffect) {
            Vector3 bakTarget = m_targetPos;
            // Overshoot worked through: appear (0,-10) and target (0,0) give offset (0,10). The
            // object passes to (0,1) over 0.2s, then returns to (0,0) over 0.1s.
            Vector3 offset = m_targetPos - m_appearPos;
            bakTarget = m_targetPos + new Vector3(offset.x * 0.1f, offset.y * 0.1f,0);
            //动画创建。
            Sequence seq = DOTween.Sequence ();
            seq.Append (effectTarget.DOMove (m_targetPos, tweenTime).SetEase(easeShow));
            seq.Append (effectTarget.DOMove (bakTarget, 0.2f));
            seq.Append (effectTarget.DOMove (m_targetPos, 0.1f));
            seq.Play ().OnComplete (delegate() {
                showEnd ();
            });
        } else {
            // This branch does not apply easeShow, so the tween keeps DOTween's default ease.
            effectTarget.DOMove (m_targetPos, tweenTime).OnComplete (delegate() {
                showEnd ();
            });
        }
    }

	public override void disAppear(){
        AudioManager.Instance.PlaySoundEffect(disappearSound);
        Vector3 target = getDisAppearPosition (m_appearPos, m_targetPos);
		effectTarget.DOMove (target, tweenTimeDisappear).SetEase(easeDisappear).OnComplete (delegate() {
			// With disAppearAffterEffect set, the object's active state becomes disappearActive,
			// which defaults to false and so hides it.
			if(disAppearAffterEffect){
				effectTarget.gameObject.SetActive(disappearActive);
			}
            disAppearEnd();
		});
	}

	/// <summary>
	/// Gets the dis appear position.
	/// </summary>
	/// <returns>The dis appear position.</returns>
	/// <param name="appearPos">Appear position.</param>
	/// <param name="targetPos">Target position.</param>
	private Vector3 getDisAppearPosition(Vector3 appearPos,Vector3 targetPos){
		Vector3 target = effectTarget.position;
		switch (disAppearType) {
		case DisAppearType.AppearPoint:
			target = appearPos;
			break;
		case DisAppearType.OppositeAppearPoint:
			// Mirror case: appear (-1,0) and target (0,0) give an exit at (1,0), so the object
			// leaves on the far side. With AppearDirection.None the offset is zero and the object
			// stays put.
			Vector3 offset = targetPos - appearPos;
			target = targetPos + offset;
			break;
		}
		return target;
	}

	private void onDidShow(){
		callBack.onDidShow.Invoke ();
	}

	private void onDidDisappear(){
		callBack.onDidDisappear.Invoke ();
	}
}
