using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Taps on world sprites of layerMask, polled from the mouse: onTouchDown and onTouchUp with the
/// top object under the pointer (null when none), onClick when press and release land on the
/// same object, onClickNone when a tap hits nothing. Presses over UI are ignored.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pointerOnObject;
    }

    [Serializable]
    public class TouchUnityEvent : UnityEvent<TouchEvent> {}

    public LayerMask layerMask = -1;

    public TouchUnityEvent onTouchDown = new TouchUnityEvent();
    public TouchUnityEvent onTouchUp = new TouchUnityEvent();
    public TouchUnityEvent onClick = new TouchUnityEvent();
    public TouchUnityEvent onClickNone = new TouchUnityEvent();

    private bool m_isDown = false;
    private GameObject m_downObject;

    void Update()
    {
        if (Camera.main == null)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI())
        {
            TouchEvent evt = Pick();
            m_isDown = true;
            m_downObject = evt.pointerOnObject;
            onTouchDown.Invoke(evt);
        }
        if (m_isDown && Input.GetMouseButtonUp(0))
        {
            m_isDown = false;
            TouchEvent evt = Pick();
            onTouchUp.Invoke(evt);
            if (evt.pointerOnObject == null && m_downObject == null)
            {
                onClickNone.Invoke(evt);
            }
            else if (evt.pointerOnObject != null && evt.pointerOnObject == m_downObject)
            {
                onClick.Invoke(evt);
            }
        }
    }

    private TouchEvent Pick()
    {
        TouchEvent evt = new TouchEvent();
        Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Collider2D[] hits = Physics2D.OverlapPointAll(point, layerMask);
        if (hits != null && hits.Length > 0)
        {
            evt.pointerOnObject = hits[0].gameObject;
        }
        return evt;
    }
}
