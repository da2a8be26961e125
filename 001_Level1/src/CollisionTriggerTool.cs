using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A dragged tool with target colliders. On every drag step while the tool's position is over one
/// of its active, enabled colliders, currentCollider is set to it and onHoverCollisionsEvt is
/// raised. Colliders under a Canvas are tested at the tool's screen position, others at the
/// matching world point of the main camera.
/// </summary>
public class CollisionTriggerTool : BaseTool
{
    public Collider2D[] colliders;

    public UnityEvent onHoverCollisionsEvt = new UnityEvent();

    private Collider2D m_currentCollider;

    public Collider2D currentCollider
    {
        get { return m_currentCollider; }
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        if (!drag.canDrag)
        {
            return;
        }
        Collider2D hit = FindHoverCollider();
        if (hit)
        {
            m_currentCollider = hit;
            onHoverCollisionsEvt.Invoke();
        }
    }

    private Collider2D FindHoverCollider()
    {
        if (colliders == null)
        {
            return null;
        }
        Vector3 screenPos = transform.position;
        foreach (Collider2D col in colliders)
        {
            if (!col || !col.enabled || !col.gameObject.activeInHierarchy)
            {
                continue;
            }
            Vector2 point = screenPos;
            if (col.GetComponentInParent<Canvas>() == null && Camera.main != null)
            {
                point = Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
            }
            if (col.OverlapPoint(point))
            {
                return col;
            }
        }
        return null;
    }
}
