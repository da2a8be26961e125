/*
 * Turns a draggable sprite into a held tool whose trigger colliders react only while it is
 * carried. Start hooks this component into the SpriteDrag on the same GameObject. Begin-drag
 * enables the colliders in cols, swaps the sprite and starts effects and sounds, and end-drag or
 * disable undoes all of it. While the tool is held, a hover on one of cols records that collider
 * and raises onHover, so listeners should read hoverCollider2D there. The hover handler and the
 * tween-back handler share m_isSendedHover, which limits hovers to one per drag-and-return cycle
 * when sendHoverOnce is set.
 */
using UnityEngine;
using UnityEngine.Events;

// 该脚本用于需要小孩拿住一个物体，然后和另一个物体接触，产生反应
// 通过设置collider的碰撞相应层级，来和相应物体碰撞，设置触发事件
public class SpriteCollisionTriggerTool : MonoBehaviour {
    public Sprite usedSprite;
    public GameObject shadow;
    /// <summary>
    /// These colliders only collide while the tool is being dragged: Start disables them and the
    /// drag callbacks turn them on and off.
    /// </summary>
    public Collider2D[] cols;
    protected SpriteDrag m_drag = null;

    // 是否发送过hover
    protected bool m_isSendedHover = false;

    private Collider2D m_hoverCollider2D = null;
    /// <summary>
    /// When true, only the first matching hover in each drag-and-return cycle is handled, and its
    /// sound plays as a one-shot effect. When false, every matching hover raises onHover and the
    /// sound goes through PlayMusic, so the hover-out and end-drag code can stop it by path.
    /// </summary>
    public bool sendHoverOnce = false;
    protected SpriteRenderer m_render = null;
    protected Sprite m_default = null;
    public string beginDragSoundPath;
    public string draggingSoundPath;
    public string hoverSoundPath;
    public string startDragSoundTipPath;

    [SerializeField]
    protected UnityEvent m_onHover = new UnityEvent();

    [SerializeField]
    protected UnityEvent m_onBeginDrag = new UnityEvent();

    [SerializeField]
    protected UnityEvent m_onEndDrag = new UnityEvent();

    public ParticleSystem dragingParticle;
    public Transform tips;
    public Transform draggingTips;

    public UnityEvent onHover {
        get {
            return m_onHover;
        }
    }

    public UnityEvent onBeginDrag {
        get {
            return m_onBeginDrag;
        }
    }

    public UnityEvent onEndDrag {
        get {
            return m_onEndDrag;
        }
    }

    public Collider2D hoverCollider2D {
        get {
            return m_hoverCollider2D;
        }
    }

    public Sprite defaultSprite {
        get {
            return m_default;
        }
    }

    /// <summary>
    /// Subscriptions are made here, so drag events raised before Start are not handled. The default
    /// sprite is read only once, so a sprite assigned to the renderer later is overwritten by this
    /// one on each end-drag.
    /// </summary>
    protected virtual void Start() {
        foreach (var col in cols) {
            col.enabled = false;
        }

        m_drag = GetComponent<SpriteDrag>();

        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_drag.sendHoverEvent = true;
        // These strings match the names of the two OnToolHover methods of this class; renaming
        // either method means changing its string too.
        m_drag.onHoverMethodName = "OnToolHover";
        m_drag.onHoverOutMethodName = "OnToolHoverOut";
        m_drag.OnTweenBackAction += OnTweenBackAction;

        // With no dragTarget assigned, the SpriteDrag's own transform is used, and the renderer
        // whose sprite is swapped comes from it.
        if (m_drag.dragTarget == null) {
            m_drag.dragTarget = m_drag.transform;
        }

        m_render = m_drag.dragTarget.GetComponent<SpriteRenderer>();

        if (m_render) {
            m_default = m_render.sprite;
        }
    }

    protected virtual void OnTweenBackAction(SpriteDrag drag) {
        if (draggingTips) {
            draggingTips.gameObject.SetActive(false);
        }

        if (shadow) {
            shadow.SetActive(true);
        }

        // The flag is reset here rather than at end-drag, so a tool with sendHoverOnce reports a
        // hover again only after it has tweened back.
        m_isSendedHover = false;
    }

    protected virtual void OnToolHover(GameObject target) {
    }

    protected virtual void OnToolHover(Collider2D[] hoverObjs) {
        if (sendHoverOnce && m_isSendedHover) {
            return;
        }

        // Only the first collider in the array is compared with cols.
        Collider2D hoverObj = hoverObjs[0];

        foreach (var col in cols) {
            if (col && col.gameObject == hoverObj.gameObject) {
                if (!string.IsNullOrEmpty(hoverSoundPath)) {
                    if (sendHoverOnce) {
                        AudioManager.Instance.PlaySoundEffect(hoverSoundPath);
                    }
                    else {
                        AudioManager.Instance.PlayMusic(hoverSoundPath, 1f, true, false);
                    }
                }

                m_hoverCollider2D = hoverObj;
                m_onHover.Invoke();


                // The flag is set even when sendHoverOnce is false; it has no effect then until
                // sendHoverOnce is turned on.
                m_isSendedHover = true;
                break;
            }
        }
    }

    protected virtual void OnToolHoverOut() {
        if (!string.IsNullOrEmpty(hoverSoundPath)) {
            AudioManager.Instance.StopMusicByPath(hoverSoundPath);
        }

        m_hoverCollider2D = null;
    }

    protected virtual void OnBeginDragAction(SpriteDrag drag) {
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


        // Colliders become active only at this point, so nothing is hit while the tool rests in
        // place.
        foreach (var col in cols) {
            if (col) {
                col.enabled = true;
            }
        }

        if (shadow) {
            shadow.SetActive(false);
        }

        if (m_render && usedSprite) {
            m_render.sprite = usedSprite;
        }

        m_onBeginDrag.Invoke();
    }

    protected virtual void OnEndDragAction(SpriteDrag drag) {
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

        foreach (var col in cols) {
            if (col) {
                col.enabled = false;
            }
        }

        OnToolHoverOut();

        if (m_render) {
            m_render.sprite = m_default;
        }

        // This is cleared before onEndDrag is invoked, so end-drag listeners always see
        // hoverCollider2D as null and must capture the target in onHover.
        m_hoverCollider2D = null;
        m_onEndDrag.Invoke();
    }

    /// <summary>
    /// Runs the full end-drag cleanup, including onEndDrag, whenever the component is disabled,
    /// whether or not a drag was in progress; the drag argument is unused, so null is accepted.
    /// </summary>
    private void OnDisable() {
        m_isSendedHover = false;
        OnEndDragAction(null);
    }
}
