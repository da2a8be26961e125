// Stand-in for the input module of Unity's EventSystem: a simulated pointer that host and tests drive.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>Delivers pointer events to a named target as Unity's StandaloneInputModule would after its raycast
    /// hit that target: each event goes to the first object on the target or its parents with an enabled handler.</summary>
    public static class Pointer
    {
        static PointerEventData s_data;

        static bool s_overUI;

        internal static bool IsOverUI => s_overUI;

        /// <summary>True when an active raycast-target graphic that a press would hit is at the screen point.</summary>
        internal static bool OverUI(Vector2 p) => SceneOrder().Exists(t => GraphicAt(t, p));

        /// <summary>Down, up and click on the target at its own screen position.</summary>
        public static bool Click(GameObject target)
        {
            Vector2 p = ScreenPos(target);
            bool hit = Down(target, p);
            Up(target, p);
            return hit;
        }

        public static bool Down(GameObject target, Vector2 screenPos)
        {
            Move(screenPos);
            s_data = new PointerEventData(EventSystem.current)
            {
                position = screenPos, pressPosition = screenPos, delta = Vector2.zero,
                eligibleForClick = true, clickCount = 1,
            };
            s_overUI = false;
            if (!Hittable(target, screenPos) || (target.transform is RectTransform && Covered(target, screenPos))) return false;
            s_overUI = target.GetComponent<RectTransform>() != null;
            var hit = new RaycastResult { gameObject = target, worldPosition = target.transform.position, screenPosition = screenPos };
            s_data.pointerCurrentRaycast = hit;
            s_data.pointerPressRaycast = hit;
            s_data.pointerEnter = target;
            GameObject press = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(s_data));
            s_data.pointerPress = press ?? GetEventHandler<IPointerClickHandler>(target);
            s_data.rawPointerPress = target;
            s_data.pointerDrag = GetEventHandler<IDragHandler>(target);
            return true;
        }

        /// <summary>Release over the target: pointer-up to the pressed object, click if released over the same
        /// click handler, end of drag if a drag is underway.</summary>
        public static void Up(GameObject target, Vector2 screenPos)
        {
            Move(screenPos);
            PointerEventData d = s_data;
            if (d == null) return;
            d.delta = screenPos - d.position;
            d.position = screenPos;
            GameObject over = target != null && Hittable(target, screenPos) ? target : null;
            d.pointerCurrentRaycast = new RaycastResult { gameObject = over, screenPosition = screenPos,
                worldPosition = over != null ? over.transform.position : Vector3.zero };
            Execute<IPointerUpHandler>(d.pointerPress, h => h.OnPointerUp(d));
            GameObject clickHandler = over != null ? GetEventHandler<IPointerClickHandler>(over) : null;
            if (d.pointerPress != null && d.pointerPress == clickHandler && d.eligibleForClick)
                Execute<IPointerClickHandler>(d.pointerPress, h => h.OnPointerClick(d));
            if (d.pointerDrag != null && d.dragging)
                Execute<IEndDragHandler>(d.pointerDrag, h => h.OnEndDrag(d));
            d.dragging = false;
            d.pointerDrag = null;
            d.pointerPress = null;
            d.rawPointerPress = null;
            s_data = null;
            s_overUI = false;
        }

        /// <summary>Starts a drag on the target (pressing it first at screenPos if no press is underway).</summary>
        public static void BeginDrag(GameObject target, Vector2 screenPos)
        {
            if (s_data == null && !Down(target, screenPos)) { s_data = null; return; }
            PointerEventData d = s_data;
            d.delta = screenPos - d.position;
            d.position = screenPos;
            Move(screenPos);
            if (d.pointerDrag == null) return;
            Execute<IBeginDragHandler>(d.pointerDrag, h => h.OnBeginDrag(d));
            d.dragging = true;
            if (d.pointerPress != d.pointerDrag)
            {
                Execute<IPointerUpHandler>(d.pointerPress, h => h.OnPointerUp(d));
                d.eligibleForClick = false;
                d.pointerPress = null;
                d.rawPointerPress = null;
            }
            d.eligibleForClick = false;
        }

        public static void Drag(GameObject target, Vector2 screenPos)
        {
            Move(screenPos);
            PointerEventData d = s_data;
            if (d == null || !d.dragging) return;
            d.delta = screenPos - d.position;
            d.position = screenPos;
            d.pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = screenPos,
                worldPosition = target != null ? target.transform.position : Vector3.zero };
            Execute<IDragHandler>(d.pointerDrag, h => h.OnDrag(d));
        }

        /// <summary>Release at screenPos: ends the drag (same as Up).</summary>
        public static void EndDrag(GameObject target, Vector2 screenPos) => Up(target, screenPos);

        /// <summary>Begin at from, steps drag moves towards to with one frame between, then release at to.</summary>
        public static void DragTo(GameObject target, Vector2 from, Vector2 to, int steps = 5)
        {
            BeginDrag(target, from);
            for (int i = 1; i <= steps; i++)
            {
                Engine.Step();
                Drag(target, Vector2.Lerp(from, to, (float)i / steps));
            }
            Engine.Step();
            EndDrag(target, to);
        }

        static void Move(Vector2 p) => Input.SetMousePosition(new Vector3(p.x, p.y, 0f));

        /// <summary>Where the object is on screen: an object on an overlay canvas is in screen pixels already;
        /// any other goes through the main camera.</summary>
        public static Vector2 ScreenPos(GameObject go) => ToScreen(go, go.transform.position);

        static Vector2 ToScreen(GameObject go, Vector3 w)
        {
            Canvas c = RootCanvas(go);
            if ((go.transform is RectTransform && (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay)) || Camera.main == null)
                return new Vector2(w.x, w.y);
            Vector3 s = Camera.main.WorldToScreenPoint(w);
            return new Vector2(s.x, s.y);
        }

        static Canvas RootCanvas(GameObject go)
        {
            Canvas root = null;
            for (Transform t = go.transform; t != null; t = t.parent)
                root = t.GetComponent<Canvas>() ?? root;
            return root;
        }

        // As the EventSystem sorts its raycast: overlay canvases over camera canvases, then sortingOrder, then
        // hierarchy order. A UI target is covered when a raycast-target graphic outside it is drawn above it there.
        static bool Covered(GameObject target, Vector2 p)
        {
            List<Transform> order = SceneOrder();
            var targetKey = SortKey(target.transform, order.IndexOf(target.transform));
            for (int i = 0; i < order.Count; i++)
            {
                if (Inside(order[i], target.transform)) continue;
                if (SortKey(order[i], i).CompareTo(targetKey) > 0 && GraphicAt(order[i], p)) return true;
            }
            return false;
        }

        // Every scene object in hierarchy order.
        static List<Transform> SceneOrder()
        {
            var order = new List<Transform>();
            foreach (GameObject go in Engine.SceneObjects())
                if (go.transform.parent == null) Walk(go.transform, order);
            return order;
        }

        // A raycast-target graphic that a press at p would hit.
        static bool GraphicAt(Transform t, Vector2 p) =>
            t.GetComponent<Graphic>() != null && Hittable(t.gameObject, p) && Contains(t.gameObject, p);

        static bool Inside(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }

        static void Walk(Transform t, List<Transform> order)
        {
            order.Add(t);
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), order);
        }

        // Greater draws above: overlay canvases, then sortingOrder, then hierarchy order.
        static (int overlay, int sortingOrder, int index) SortKey(Transform t, int index)
        {
            Canvas c = RootCanvas(t.gameObject);
            return (c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? 1 : 0, c != null ? c.sortingOrder : 0, index);
        }

        static bool Contains(GameObject go, Vector2 p)
        {
            if (!(go.transform is RectTransform rt)) return false;
            Rect r = rt.rect;
            Vector3 s = rt.lossyScale, w = rt.position;
            Vector2 a = ToScreen(go, w + new Vector3(r.xMin * s.x, r.yMin * s.y, 0f));
            Vector2 b = ToScreen(go, w + new Vector3(r.xMax * s.x, r.yMax * s.y, 0f));
            return p.x >= Mathf.Min(a.x, b.x) && p.x <= Mathf.Max(a.x, b.x) && p.y >= Mathf.Min(a.y, b.y) && p.y <= Mathf.Max(a.y, b.y);
        }

        // A raycast reaches the target unless it is inactive, a UI object scaled to zero, its Graphic is off or not a raycast target,
        // a CanvasGroup above blocks raycasts, or an ICanvasRaycastFilter on it or above rejects the point.
        static bool Hittable(GameObject target, Vector2 screenPos)
        {
            if (target == null || !target.activeInHierarchy) return false;
            Vector3 scale = target.transform.lossyScale;
            if (target.transform is RectTransform && (scale.x == 0f || scale.y == 0f)) return false;
            Graphic g = target.GetComponent<Graphic>();
            if (g != null && (!g.raycastTarget || !g.isActiveAndEnabled)) return false;
            Camera cam = Camera.main;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                foreach (Component c in t.GetComponents<Component>())
                {
                    if (c is Behaviour b && !b.enabled) continue;
                    if (c is CanvasGroup cg && !cg.blocksRaycasts) return false;
                    if (c is ICanvasRaycastFilter f && !(c is CanvasGroup) && !f.IsRaycastLocationValid(screenPos, cam)) return false;
                }
            }
            return true;
        }

        static bool ShouldSend<T>(Component c) => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled);

        static bool Execute<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null || !go.activeInHierarchy) return false;
            var list = new List<T>();
            foreach (Component c in go.GetComponents<Component>())
                if (ShouldSend<T>(c)) list.Add(c as T);
            foreach (T h in list) call(h);
            return list.Count > 0;
        }

        static GameObject GetEventHandler<T>(GameObject go)
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (ShouldSend<T>(c) && t.gameObject.activeInHierarchy) return t.gameObject;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (Execute(t.gameObject, call)) return t.gameObject;
            return null;
        }
    }
}
