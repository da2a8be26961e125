// Stand-in for Unity's object lifecycle: Awake/OnEnable/OnDisable/OnDestroy, activation, destruction.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        // Pre-order walk of a GameObject tree.
        internal static List<GameObject> Tree(GameObject root, bool includeInactive)
        {
            var r = new List<GameObject>();
            Walk(root.transform, includeInactive, r);
            return r;
        }
        static void Walk(Transform t, bool includeInactive, List<GameObject> r)
        {
            if (!includeInactive && !t.m_go.activeInHierarchy) return;
            r.Add(t.m_go);
            foreach (Transform c in t.m_children.ToArray()) Walk(c, includeInactive, r);
        }

        internal static List<KeyValuePair<GameObject, bool>> Snapshot(GameObject go)
        {
            var r = new List<KeyValuePair<GameObject, bool>>();
            foreach (GameObject g in Tree(go, true)) r.Add(new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy));
            return r;
        }

        internal static void ApplyActivation(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var kv in before)
            {
                GameObject go = kv.Key;
                if (go.m_destroyed) continue;
                bool now = go.activeInHierarchy;
                if (now == kv.Value) continue;
                if (now) Activate(go); else Deactivate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (go.m_isAsset || go.m_pendingWake) return;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Wake(c);
            }
        }

        internal static void Wake(Component c)
        {
            GameObject go = c.m_go;
            if (c.m_destroyed || go.m_isAsset || go.m_pendingWake) return;
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                if (c is Behaviour) Messages.CallLifecycle(c, "Awake");
            }
            if (c is Behaviour b && !b.m_destroyed && b.m_enabled && !b.m_onEnableCalled && go.activeInHierarchy)
            {
                b.m_onEnableCalled = true;
                Messages.CallLifecycle(b, "OnEnable");
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Behaviour b && b.m_onEnableCalled)
                {
                    b.m_onEnableCalled = false;
                    Messages.CallLifecycle(b, "OnDisable");
                }
                if (c is MonoBehaviour mb) Coroutines.StopAllOf(mb);
            }
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (b.m_destroyed || ReferenceEquals(b.m_go, null)) return;
            if (b.m_enabled) Wake(b);
            else if (b.m_onEnableCalled)
            {
                b.m_onEnableCalled = false;
                Messages.CallLifecycle(b, "OnDisable");
            }
        }

        internal static void MakeRect(GameObject go)
        {
            Transform old = go.transform;
            var rt = new RectTransform();
            rt.m_go = go;
            rt.m_localPosition = old.m_localPosition;
            rt.m_localRotation = old.m_localRotation;
            rt.m_localScale = old.m_localScale;
            rt.m_parent = old.m_parent;
            if (!ReferenceEquals(old.m_parent, null)) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            foreach (Transform c in old.m_children) { c.m_parent = rt; rt.m_children.Add(c); }
            go.m_components[0] = rt;
            old.m_destroyed = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            // Destroying a Transform here destroys its whole GameObject tree, whereas Unity
            // refuses to destroy a Transform component, logs an error and leaves the object in
            // place.
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform t) DestroyGameObject(t.m_go);
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = Tree(go, true);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_components.ToArray())
                    if (c is Behaviour b && b.m_onEnableCalled)
                    {
                        b.m_onEnableCalled = false;
                        Messages.CallLifecycle(b, "OnDisable");
                    }
            foreach (GameObject g in tree)
                foreach (Component c in g.m_components.ToArray())
                    if (c is Behaviour && c.m_awoken && !c.m_destroyed) Messages.CallLifecycle(c, "OnDestroy");
            Transform tr = go.transform;
            if (!ReferenceEquals(tr.m_parent, null)) tr.m_parent.m_children.Remove(tr);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_components) Forget(c);
                g.m_destroyed = true;
                g.m_activeSelf = false;
                Engine.Unregister(g);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.m_onEnableCalled)
            {
                b.m_onEnableCalled = false;
                Messages.CallLifecycle(b, "OnDisable");
            }
            if (c is Behaviour && c.m_awoken && !c.m_destroyed) Messages.CallLifecycle(c, "OnDestroy");
            Forget(c);
            c.m_go.m_components.Remove(c);
        }

        static void Forget(Component c)
        {
            c.m_destroyed = true;
            if (c is Behaviour b) Engine.s_behaviours.Remove(b);
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAllOf(mb);
                Invokes.Cancel(mb, null);
            }
        }
    }
}
