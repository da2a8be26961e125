// Stand-in for Unity's Physics2D queries (points and rays against the colliders' shapes) and trigger messages.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static List<Collider2D> Colliders(int layerMask)
        {
            var r = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                if (c.Active && (layerMask & (1 << c.gameObject.layer)) != 0) r.Add(c);
            return r;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] all = OverlapPointAll(point, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            var r = new List<Collider2D>();
            foreach (Collider2D c in Colliders(layerMask))
                if (c.OverlapPoint(point)) r.Add(c);
            // As Unity: sorted by increasing Z (nearest the camera first); stable for equal Z.
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(r, c => c.transform.position.z));
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : default;
        }

        /// <summary>Hits sorted by distance. A zero direction or distance tests the origin point only.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var r = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            bool pointOnly = dir == Vector2.zero || distance <= 0f;
            foreach (Collider2D c in Colliders(layerMask))
            {
                if (c.OverlapPoint(origin)) { r.Add(new RaycastHit2D { collider = c, point = origin, distance = 0f }); continue; }
                if (pointOnly) continue;
                // Boxes are cast against unrotated, whereas Unity casts against the collider's
                // rotated shape.
                float t = c is CircleCollider2D cc ? RayCircle(origin, dir, cc.WorldCenter, cc.WorldRadius) : RayBox(origin, dir, c.WorldCenter, c.WorldSize * 0.5f);
                if (t >= 0f && t <= distance) r.Add(new RaycastHit2D { collider = c, point = origin + dir * t, distance = t });
            }
            r.Sort((a, b) => a.distance.CompareTo(b.distance));
            return r.ToArray();
        }

        // Entry distance of a ray into an axis-aligned box, or -1.
        static float RayBox(Vector2 o, Vector2 d, Vector2 c, Vector2 h)
        {
            float tMin = 0f, tMax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, lo = (i == 0 ? c.x - h.x : c.y - h.y), hi = (i == 0 ? c.x + h.x : c.y + h.y);
                if (Mathf.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return -1f; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tMin = Mathf.Max(tMin, t1); tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return -1f;
            }
            return tMin;
        }

        static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            Vector2 m = o - c;
            float b = Vector2.Dot(m, d), q = m.sqrMagnitude - r * r;
            float disc = b * b - q;
            if (disc < 0f) return -1f;
            float t = -b - Mathf.Sqrt(disc);
            return t >= 0f ? t : -1f;
        }

        // ---- triggers ----
        // Pairs compared by reference: destroyed colliders must stay distinct.
        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y) =>
                ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
            public int GetHashCode((Collider2D, Collider2D) p) =>
                System.HashCode.Combine(RuntimeHelpers.GetHashCode(p.Item1), RuntimeHelpers.GetHashCode(p.Item2));
        }
        static readonly PairComparer s_cmp = new PairComparer();
        static readonly HashSet<(Collider2D, Collider2D)> s_contacts = new HashSet<(Collider2D, Collider2D)>(s_cmp);

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                float r = ca.WorldRadius + cb.WorldRadius;
                return (ca.WorldCenter - cb.WorldCenter).sqrMagnitude <= r * r;
            }
            if (b is CircleCollider2D) { Collider2D t = a; a = b; b = t; }
            if (a is CircleCollider2D c)
            {
                Vector2 bc = b.WorldCenter, h = b.WorldSize * 0.5f, p = c.WorldCenter;
                Vector2 nearest = new Vector2(Mathf.Clamp(p.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(p.y, bc.y - h.y, bc.y + h.y));
                return (nearest - p).sqrMagnitude <= c.WorldRadius * c.WorldRadius;
            }
            Vector2 ac = a.WorldCenter, ah = a.WorldSize * 0.5f, bc2 = b.WorldCenter, bh = b.WorldSize * 0.5f;
            return Mathf.Abs(ac.x - bc2.x) <= ah.x + bh.x && Mathf.Abs(ac.y - bc2.y) <= ah.y + bh.y;
        }

        /// <summary>Called by the frame loop: Enter/Stay/Exit between overlapping pairs where one side is a trigger.</summary>
        internal static void UpdateTriggers()
        {
            // Every layer is paired here, where Unity skips layer pairs turned off in the 2D layer
            // collision matrix; the check also runs once per call from the frame loop rather than
            // once per fixed physics step.
            var all = Colliders(~0);
            var now = new HashSet<(Collider2D, Collider2D)>(s_cmp);
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // No Rigidbody2D is needed and only colliders on one GameObject are kept
                    // apart, whereas Unity reports trigger contacts only when at least one side
                    // has a Rigidbody2D and never between colliders attached to the same
                    // Rigidbody2D.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider2D t = a; a = b; b = t; }
                    if (Overlap(a, b)) now.Add((a, b));
                }
            var calls = new List<(string, Collider2D, Collider2D)>();
            foreach (var p in s_contacts)
                if (!now.Contains(p)) calls.Add(("OnTriggerExit2D", p.Item1, p.Item2));
            foreach (var p in now)
                calls.Add((s_contacts.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D", p.Item1, p.Item2));
            s_contacts.Clear();
            s_contacts.UnionWith(now);
            foreach (var (msg, a, b) in calls)
            {
                Send(a, msg, b);
                Send(b, msg, a);
            }
        }

        // To the collider's object and, if different, its rigidbody's object; only while that object lives and is active.
        static void Send(Collider2D self, string msg, Collider2D other)
        {
            if (self == null || !self.gameObject.activeInHierarchy) return;
            GameObject go = self.gameObject;
            go.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
