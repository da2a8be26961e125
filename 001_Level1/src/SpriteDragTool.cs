/*
 * Adds feedback and movement limits to a SpriteDrag on the same GameObject. Begin-drag swaps the
 * sprite, shows the dragging tip and starts particles and sounds. Each drag step clamps the target
 * inside dragZone and raises onDragMove when the target moved far enough since the previous step.
 * End-drag or disable restores the sprite and stops the effects.
 */
using UnityEngine;
using UnityEngine.Events;

//sprite拖拽的逻辑，负责物理感的部分
public class SpriteDragTool : MonoBehaviour {
	protected SpriteDrag m_drag;

	public Sprite usedSprite;
	public string beginDragSoundPath;
	public string draggingSoundPath;
	public string hoverSoundPath;
	public string startDragSoundTipPath;
	public ParticleSystem dragingParticle;
	public Transform tips;
	public Transform draggingTips;

	// 拖放目标
	[Header("Drager Settting")]
	public Collider2D dragZone = null;

	private Vector2 m_dragPos;

	private Sprite m_defaultSprite = null;
	private SpriteRenderer m_sr = null;

	/// <summary>
	/// Minimum distance, in world units, between two successive drag steps for onDragMove to fire.
	/// </summary>
	public float moveDistance = 0.02f;

	[SerializeField]
	protected UnityEvent m_onDragMove = new UnityEvent();

	public UnityEvent onDragMove{
		get{ return m_onDragMove;}
	}

	protected virtual void Start(){
		m_drag = GetComponent<SpriteDrag>();

		m_drag.OnBeginDragAction += OnBeginDragAction;
		m_drag.OnEndDragAction += OnEndDragAction;
		m_drag.OnDragAction += OnDragAction;
   }

	protected virtual void OnDragAction(SpriteDrag drag){
		// Clamping uses the zone's axis-aligned bounds, so with a circle or a slanted collider the
		// target can reach corners outside the actual shape.
		if (dragZone) {
			Vector3 pos = m_drag.dragTarget.position;
			Bounds bounds = dragZone.bounds;
			pos.x = Mathf.Clamp (pos.x, bounds.min.x, bounds.max.x);
			pos.y = Mathf.Clamp (pos.y, bounds.min.y, bounds.max.y);
			m_drag.dragTarget.position = pos;
		}

		Vector2 currentPos = m_drag.dragTarget.position;
		// The distance is measured from the previous step, not from the drag start: with
		// moveDistance 0.02, steps of 0.015 never fire, however long the drag.
		if (Vector2.Distance (currentPos, m_dragPos) > moveDistance) {
			m_onDragMove.Invoke ();
		}

		m_dragPos = currentPos;
	}

	protected virtual void OnBeginDragAction(SpriteDrag drag){
		// 获得设置
		m_sr = m_drag.dragTarget.GetComponent<SpriteRenderer>();
		if (m_sr) {
			m_defaultSprite = m_sr.sprite;
		}

		if (usedSprite && m_sr) {
			m_sr.sprite = usedSprite;
		}

		if (dragingParticle) {
			dragingParticle.Play();
		}

		if (draggingTips) {
			draggingTips.gameObject.SetActive(true);
		}

		if (tips) {
			tips.gameObject.SetActive(false);
		}

		if (!string.IsNullOrEmpty(beginDragSoundPath)) {
			AudioManager.Instance.PlaySoundEffect(beginDragSoundPath);
		}

		if (!string.IsNullOrEmpty(draggingSoundPath)) {
			AudioManager.Instance.PlayMusic(draggingSoundPath, 1f, true, false);

		}

		if (!string.IsNullOrEmpty(startDragSoundTipPath)) {
			AudioManager.Instance.PlayMusic(startDragSoundTipPath, 1, false, false);
		}

		// Seeds the step comparison so the first drag step measures from the pick-up point.
		m_dragPos = m_drag.dragTarget.position;

	}

	protected virtual void OnEndDragAction(SpriteDrag drag){
		if (usedSprite && m_sr) {
			m_sr.sprite = m_defaultSprite;
		}

		if (dragingParticle) {
			dragingParticle.Stop();
		}

		if (draggingTips) {
			draggingTips.gameObject.SetActive(false);
		}

		if (!string.IsNullOrEmpty(hoverSoundPath)) {
			AudioManager.Instance.StopMusicByPath(hoverSoundPath);
		}

		if (!string.IsNullOrEmpty(draggingSoundPath)) {
			AudioManager.Instance.StopMusicByPath(draggingSoundPath);

		}         
	}

	private void OnDisable(){
		OnEndDragAction (null);
	}
}
