using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Tap on this object's collider, polled from the mouse each frame: onDown when a press lands on
/// it (the top collider under the pointer on layerMask), onClick when the release within 0.5 s
/// lands on it too. Presses over UI count only with checkOnUGUI off.
/// </summary>
public class SpriteTouch : MonoBehaviour
{
    public LayerMask layerMask;
    public bool checkOnUGUI = true;

    [SerializeField]
    protected UnityEvent m_onClick = new UnityEvent();

    public UnityEvent onClick
    {
        get { return m_onClick; }
    }

    [SerializeField]
    protected UnityEvent m_onDown = new UnityEvent();

    public UnityEvent onDown
    {
        get { return m_onDown; }
    }

    private float m_touchTime;
    private bool m_isDown = false;

    void Update()
    {
        Collider2D col = GetComponent<Collider2D>();
        if (col == null || !col.enabled || Camera.main == null)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0) && (!checkOnUGUI || !InputUtil.CheckMouseOnUI()))
        {
            if (IsTopHit(col))
            {
                m_isDown = true;
                m_touchTime = Time.realtimeSinceStartup;
                m_onDown.Invoke();
            }
        }

        if (m_isDown && Input.GetMouseButtonUp(0))
        {
            m_isDown = false;
            if (Time.realtimeSinceStartup - m_touchTime < 0.5f && IsTopHit(col))
            {
                m_onClick.Invoke();
            }
        }
    }

    private bool IsTopHit(Collider2D col)
    {
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Collider2D[] result = Physics2D.OverlapPointAll(mousePosition, layerMask);
        return result != null && result.Length > 0 && result[0] == col;
    }
}
