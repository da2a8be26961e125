using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Drags a world sprite with the mouse through the main camera. A press on this object's
/// collider starts a drag of dragTarget; it follows the pointer keeping the grab offset, or with
/// isDragOriginPoint its origin sits at the pointer plus dragOffset. While dragging, and when
/// sendHoverEvent is set, this object gets onHoverMethodName with the colliders under the trigger
/// point (triggerPos, else dragTarget), or onHoverOutMethodName when there are none, and "OnDrop"
/// with those colliders on release. With backOnEndDrag the target tweens back on release.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    public Transform dragTarget;
    public Transform triggerPos;

    public bool canDrag = true;
    public bool touchEnable = true;
    public bool dragCheckUGUI = true;
    public bool isDragOriginPoint = false;
    public Vector2 dragOffset = Vector2.zero;
    public float dragOffsetZ = 0f;
    public bool backOnEndDrag = false;

    public bool sendHoverEvent = true;
    public string onHoverMethodName = "OnHover";
    public string onHoverOutMethodName = "OnHoverOut";
    private const string DropMethodName = "OnDrop";
    private const float BackTime = 0.3f;

    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;
    public event Action<SpriteDrag> OnTweenBackAction;

    private bool m_isDragging = false;
    private bool m_isTweening = false;
    private Vector3 m_grabOffset;
    private Vector3 m_originLocalPos;

    public SpriteRenderer spriteRender
    {
        get { return dragTarget.GetComponent<SpriteRenderer>(); }
    }

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
        m_originLocalPos = dragTarget.localPosition;
    }

    void Update()
    {
        if (Camera.main == null)
        {
            return;
        }
        Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (!m_isDragging)
        {
            if (Input.GetMouseButtonDown(0) && canDrag && touchEnable && !m_isTweening && IsPressOnMe(mouse))
            {
                BeginDrag(mouse);
            }
            return;
        }
        if (!canDrag)
        {
            EndDrag(false);
            return;
        }
        if (Input.GetMouseButton(0))
        {
            Follow(mouse);
            if (OnDragAction != null)
            {
                OnDragAction(this);
            }
            if (m_isDragging && sendHoverEvent)
            {
                Collider2D[] hovers = HoverColliders();
                if (hovers.Length > 0)
                {
                    gameObject.SendMessage(onHoverMethodName, hovers, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    gameObject.SendMessage(onHoverOutMethodName, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        if (m_isDragging && !Input.GetMouseButton(0))
        {
            EndDrag(backOnEndDrag);
        }
    }

    /// <summary>
    /// Ends the drag at once and tweens the target back to where the drag began.
    /// </summary>
    public void EndDragAndBackPosition()
    {
        if (m_isDragging)
        {
            EndDrag(false);
        }
        BackPosition();
    }

    /// <summary>
    /// Stops following the pointer without any end, drop or tween-back; a new press starts a new
    /// drag.
    /// </summary>
    public void PauseDragState()
    {
        m_isDragging = false;
    }

    private bool IsPressOnMe(Vector3 mouse)
    {
        if (dragCheckUGUI && InputUtil.CheckMouseOnUI())
        {
            return false;
        }
        Collider2D col = GetComponent<Collider2D>();
        if (col == null || !col.enabled)
        {
            return false;
        }
        return Array.IndexOf(Physics2D.OverlapPointAll(mouse), col) >= 0;
    }

    private void BeginDrag(Vector3 mouse)
    {
        m_isDragging = true;
        m_originLocalPos = dragTarget.localPosition;
        m_grabOffset = dragTarget.position - mouse;
        Follow(mouse);
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
    }

    private void Follow(Vector3 mouse)
    {
        Vector3 pos = isDragOriginPoint ? mouse + (Vector3)dragOffset : mouse + m_grabOffset;
        pos.z = dragTarget.parent ? dragTarget.parent.TransformPoint(m_originLocalPos).z : m_originLocalPos.z;
        pos.z += dragOffsetZ;
        dragTarget.position = pos;
    }

    private void EndDrag(bool back)
    {
        m_isDragging = false;
        if (sendHoverEvent)
        {
            gameObject.SendMessage(DropMethodName, HoverColliders(), SendMessageOptions.DontRequireReceiver);
        }
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
        if (back && this)
        {
            BackPosition();
        }
    }

    private void BackPosition()
    {
        if (!dragTarget)
        {
            return;
        }
        m_isTweening = true;
        dragTarget.DOKill(false);
        dragTarget.DOLocalMove(m_originLocalPos, BackTime).OnComplete(() =>
        {
            m_isTweening = false;
            if (OnTweenBackAction != null)
            {
                OnTweenBackAction(this);
            }
        });
    }

    // Colliders under the trigger point, leaving out those of this object and of the target.
    private Collider2D[] HoverColliders()
    {
        Transform point = triggerPos ? triggerPos : dragTarget;
        List<Collider2D> result = new List<Collider2D>();
        foreach (Collider2D col in Physics2D.OverlapPointAll(point.position))
        {
            if (col.gameObject != gameObject && col.transform != dragTarget)
            {
                result.Add(col);
            }
        }
        return result.ToArray();
    }
}
