using UnityEngine;

//眼睛跟随鼠标
public class EyeFollowMouse : MonoBehaviour
{
    public float radiusX = 1;
    public float radiusY = 1;
    public float followDamp = 2;
    public float backDamp = 10;

    private Vector3 m_Pos;
    private float m_MinX;
    private float m_MinY;
    private float m_MaxX;
    private float m_MaxY;
    private void Start()
    {
        // The start position is the rest point and the centre of the allowed box.
        m_Pos = transform.localPosition;
        UpdateData();
    }

    private void UpdateData()
    {
        // Recomputed every frame so radius changes in the inspector apply at once; the centre
        // stays at the start position.
        m_MaxX = m_Pos.x + radiusX;
        m_MaxY = m_Pos.y + radiusY;
        m_MinX = m_Pos.x - radiusX;
        m_MinY = m_Pos.y - radiusY;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateData();
        if (Input.GetMouseButton(0))
        {
            // Moves one unit toward the touch in the screen plane, then the box clamp limits it, e.g.
            // a radius of 0.2 caps the offset at 0.2.
            Vector3 direction = ((Vector2)(Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position)).normalized;
            Vector3 target = transform.localPosition + direction;
            target.x = Mathf.Clamp(target.x, m_MinX, m_MaxX);
            target.y = Mathf.Clamp(target.y, m_MinY, m_MaxY);
            target.z = transform.localPosition.z;
            // Frame-rate dependent easing; a damp times deltaTime above 1 overshoots the target.
            transform.localPosition = Vector3.Lerp(transform.localPosition, target, followDamp * Time.deltaTime);
        }
        else
        {
            // Eases back to the rest point once the button is released.
            transform.localPosition = Vector3.Lerp(transform.localPosition, m_Pos, backDamp * Time.deltaTime);
        }
    }
}
