// Stand-in for Unity's uGUI ScrollRect: content dragged inside the viewport, normalized positions (no inertia or elasticity).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }

        Vector2 m_PointerStart;
        Vector3 m_ContentStart;

        RectTransform View => m_Viewport != null ? m_Viewport : GetComponent<RectTransform>();

        // World-space min corner and size of a rect along one axis.
        static void Span(RectTransform rt, int axis, out float min, out float size)
        {
            Rect r = rt.rect;
            float scale = axis == 0 ? rt.lossyScale.x : rt.lossyScale.y;
            min = (axis == 0 ? rt.position.x + r.xMin * scale : rt.position.y + r.yMin * scale);
            size = (axis == 0 ? r.width : r.height) * scale;
        }

        float GetNormalized(int axis)
        {
            if (m_Content == null) return 0f;
            Span(m_Content, axis, out float cMin, out float cSize);
            Span(View, axis, out float vMin, out float vSize);
            if (cSize <= vSize) return vMin > cMin ? 1f : 0f;
            return (vMin - cMin) / (cSize - vSize);
        }

        void SetNormalized(float value, int axis)
        {
            if (m_Content == null) return;
            Span(m_Content, axis, out float cMin, out float cSize);
            Span(View, axis, out float vMin, out float vSize);
            float newMin = vMin - value * (cSize - vSize);
            Vector3 p = m_Content.position;
            if (axis == 0) p.x += newMin - cMin; else p.y += newMin - cMin;
            m_Content.position = p;
        }

        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // Any pointer button starts a drag here; Unity's ScrollRect reacts only to the left
            // button.
            if (!IsActive() || m_Content == null) return;
            m_PointerStart = eventData.position;
            m_ContentStart = m_Content.position;
        }

        // The content follows the pointer along the enabled axes, kept within the viewport.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null) return;
            // The screen-space delta moves the world position one to one; Unity first converts
            // pointer positions into the viewport's local space.
            Vector2 d = eventData.position - m_PointerStart;
            Vector3 p = m_ContentStart;
            if (m_Horizontal) p.x += d.x;
            if (m_Vertical) p.y += d.y;
            m_Content.position = p;
            // Acts like Unity's Clamped movement type; Unity's default, Elastic, lets content
            // overshoot and spring back.
            if (m_Horizontal) SetNormalized(Mathf.Clamp01(GetNormalized(0)), 0);
            if (m_Vertical) SetNormalized(Mathf.Clamp01(GetNormalized(1)), 1);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
