using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a UI element with the pointer. A drag starts only while enabled and canDrag, and when
/// every DragValidCheckEvent handler accepts it; on release the element tweens back to where the
/// drag began. Setting canDrag to false mid-drag ends the drag where the element is.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool canDrag = true;

    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnDragAction;
    public event Action<UGUIDrag, PointerEventData> OnEndDragAction;
    public event Action<UGUIDrag> OnTweenStartAction;
    public event Action<UGUIDrag> OnTweenOverAction;
    public event Func<PointerEventData, bool> DragValidCheckEvent;

    private const float BackTime = 0.3f;

    private bool m_isDragging = false;
    private bool m_isTweening = false;
    private Vector3 m_offset;
    private Transform m_originParent;
    private Vector3 m_originLocalPos;
    private bool m_hasOrigin = false;

    public bool isDragging
    {
        get { return m_isDragging; }
    }

    void Start()
    {
        if (!m_hasOrigin)
        {
            SaveOrigin();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (m_isDragging || m_isTweening || !canDrag || !enabled)
        {
            return;
        }
        if (DragValidCheckEvent != null)
        {
            foreach (Func<PointerEventData, bool> check in DragValidCheckEvent.GetInvocationList())
            {
                if (!check(eventData))
                {
                    return;
                }
            }
        }
        SaveOrigin();
        m_offset = transform.position - ToWorld(eventData.position);
        m_isDragging = true;
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
        {
            return;
        }
        if (!canDrag)
        {
            StopDrag(eventData, false);
            return;
        }
        transform.position = ToWorld(eventData.position) + m_offset;
        if (OnDragAction != null)
        {
            OnDragAction(this, eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
        {
            return;
        }
        StopDrag(eventData, canDrag);
    }

    /// <summary>
    /// Tweens the element back to where its last drag began (the place it started at if it was
    /// never dragged), relative to the parent it had then.
    /// </summary>
    public void BackPosition()
    {
        if (!m_hasOrigin)
        {
            SaveOrigin();
        }
        Vector3 target = m_originParent ? m_originParent.TransformPoint(m_originLocalPos) : m_originLocalPos;
        m_isTweening = true;
        if (OnTweenStartAction != null)
        {
            OnTweenStartAction(this);
        }
        transform.DOKill(false);
        transform.DOMove(target, BackTime).OnComplete(() =>
        {
            m_isTweening = false;
            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
        });
    }

    private void StopDrag(PointerEventData eventData, bool back)
    {
        m_isDragging = false;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this, eventData);
        }
        if (back && this)
        {
            BackPosition();
        }
    }

    private void SaveOrigin()
    {
        m_originParent = transform.parent;
        m_originLocalPos = transform.localPosition;
        m_hasOrigin = true;
    }

    // A UI element's world position is its screen position; any other object goes through the
    // main camera.
    private Vector3 ToWorld(Vector2 screenPos)
    {
        if (transform is RectTransform || Camera.main == null)
        {
            return new Vector3(screenPos.x, screenPos.y, transform.position.z);
        }
        Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
        p.z = transform.position.z;
        return p;
    }
}
