// Stand-in for Unity's 2D colliders and Rigidbody2D: axis-aligned shapes from position, offset, size/radius and lossyScale.
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal Vector2 WorldCenter
        {
            get
            {
                Vector3 p = transform.position, s = transform.lossyScale;
                return new Vector2(p.x + m_Offset.x * s.x, p.y + m_Offset.y * s.y);
            }
        }

        internal virtual Vector2 WorldSize => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                Vector2 c = WorldCenter, s = WorldSize;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(s.x, s.y, 0f));
            }
        }

        public virtual bool OverlapPoint(Vector2 point)
        {
            Vector2 c = WorldCenter, h = WorldSize * 0.5f;
            return point.x >= c.x - h.x && point.x <= c.x + h.x && point.y >= c.y - h.y && point.y <= c.y + h.y;
        }

        internal bool Active => this != null && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override Vector2 WorldSize
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(m_Size.x * s.x), Mathf.Abs(m_Size.y * s.y)); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }

        internal override Vector2 WorldSize => Vector2.one * (2f * WorldRadius);

        public override bool OverlapPoint(Vector2 point) => (point - WorldCenter).sqrMagnitude <= WorldRadius * WorldRadius;
    }

    /// <summary>
    /// These settings are only stored and nothing here moves bodies, whereas Unity simulates a
    /// Dynamic Rigidbody2D under gravity scaled by gravityScale on each physics step.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
    }
}
