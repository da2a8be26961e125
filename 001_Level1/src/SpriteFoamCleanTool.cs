/*
 * Drives a cleaning tool that removes foam created by a SpriteFoamTool. Each drag step clamps the
 * tool's height, asks foamTool to remove foam around the trigger point, and calls Over when
 * foamTool reports no foam left. Over locks the tool and sends it back. onComplete fires only
 * after the return tween, through OnTweenBackAction, which also restores the default sprite. Start
 * must run first, since it wires up the drag callbacks and reads the renderer.
 */
using DG.Tweening;
using System;
using UnityEngine;

/// <summary>
/// SpriteFoamTool的反操作，减少泡沫
/// 与SpriteFoamTool一起配套工作
/// </summary>
public class SpriteFoamCleanTool : MonoBehaviour
{

    protected SpriteDrag m_drag = null;

    public Sprite used = null;
    /// <summary>
    /// Radius passed to foamTool.RemoveFoam, measured in the foam container's local space.
    /// </summary>
    public float triggerRadius = 0.5f; // 触发距离
    /// <summary>
    /// Upper limit for the drag target's local y: a move to y 0.3 with maxY 0 is pulled back to 0.
    /// </summary>
    public float maxY = 0;


    public ParticleSystem dragParticle = null;

    public SpriteFoamTool foamTool = null;

    public Action onComplete;
    [Header("Sound Effect")]
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    public string startDragSoundTipPath;

    public GameObject tip = null;
    public GameObject draggingTip = null;
    private int m_count = 0;

    /// <summary>
    /// Set by Over, so that OnTweenBackAction can tell a finished return from an ordinary release.
    /// </summary>
    private bool m_isOver = false;
    private Sprite m_default = null;
    private SpriteRenderer m_render = null;

    private void Start()
    {
        m_drag = GetComponent<SpriteDrag>();

        m_drag.OnTweenBackAction += OnTweenBackAction;
        m_drag.OnDragAction += OnDragAction;
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;

        if (m_drag.dragTarget)
        {
            m_render = m_drag.dragTarget.GetComponent<SpriteRenderer>();
        }
        else
        {
            // Without a dragTarget, the renderer is taken from this GameObject, and its current
            // sprite becomes the default.
            m_render = transform.GetComponent<SpriteRenderer>();
        }

        m_default = m_render.sprite;
    }

   

    private void OnTweenBackAction(SpriteDrag drag)
    {
        // 防止运动时改变
        if (m_isOver)
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }

        // The default sprite is restored only here, so the used sprite stays visible through the
        // return tween.
        m_render.sprite = m_default;
    }

    protected virtual void OnDragAction(SpriteDrag drag)
    {
		Vector3 pos = drag.dragTarget.localPosition;
		if (pos.y > maxY) {
			pos.y = maxY;
		}
		drag.dragTarget.localPosition = pos;

		// A separate triggerPos lets the cleaning spot differ from the dragged object's pivot.
		Transform triggerPos = (drag.triggerPos ? drag.triggerPos : drag.dragTarget);
        foamTool.RemoveFoam(triggerPos.position, triggerRadius);


        // IsCleanOver only checks that no foam remains, so if no foam was ever added, the first
        // drag step ends the task.
        if (foamTool.IsCleanOver())
        {
            Over();
        }
    }

    protected void Over()
    {
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);

        }

        // Further drags are blocked before the tool is sent back, so the finished tool cannot be
        // picked up again.
        m_drag.canDrag = false;
        m_isOver = true;

        m_drag.EndDragAndBackPosition();

        // Removing the collider also stops the tool from receiving further pointer hits.
        Destroy(GetComponent<Collider2D>());

        if (dragParticle)
        {
            dragParticle.Stop();
        }

        if (tip) {
            tip.SetActive(false);

        }

        if (draggingTip)
        {
            draggingTip.SetActive(false);

        }
    }

    protected virtual void OnBeginDragAction(SpriteDrag drag)
    {
        if (used)
        {
            m_render.sprite = used;
        }

        if (tip)
        {
            tip.SetActive(false);
        }

        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }

        if (dragParticle)
        {
            dragParticle.Play();
        }

        if (!string.IsNullOrEmpty(startDragSoundPath)) {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath)) {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1f, true, false);
        }

        if (!string.IsNullOrEmpty(startDragSoundTipPath)) {
            AudioManager.Instance.PlayMusic(startDragSoundTipPath, 1, false, false);
        }
    }

    /// <summary>
    /// The used sprite is left in place here; OnTweenBackAction restores the default.
    /// </summary>
    protected virtual void OnEndDragAction(SpriteDrag drag)
    {
        if (!string.IsNullOrEmpty(dragingToolSoundPath)) {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);

        }

        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }

        if (dragParticle)
        {
            dragParticle.Stop();
        }
    }
}
