// Stand-in for Unity's GameObject: components, activation, tags, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal bool m_dontDestroy;
        internal bool m_pendingWake;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            m_nameField = name;
            Engine.Register(this);
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Component t = rect ? new RectTransform() : new Transform();
            t.m_go = this;
            m_components.Add(t);
            if (components != null)
                foreach (Type c in components)
                    if (c != typeof(Transform) && c != typeof(RectTransform)) AddComponent(c);
        }

        public Transform transform => (Transform)m_components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws for a tag not defined in the
        /// project.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
        /// <summary>
        /// Any int is stored here, while Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Compares plainly, while Unity logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_tag == tag;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed && !m_activeSelf) return false;
                Transform p = transform.m_parent;
                return m_activeSelf && (ReferenceEquals(p, null) || p.m_go.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            var before = Lifecycle.Snapshot(this);
            m_activeSelf = value;
            Lifecycle.ApplyActivation(before);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) Lifecycle.MakeRect(this);
                return transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            // DisallowMultipleComponent is not checked here, so a second copy is added where Unity
            // refuses it.
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_go = this;
            m_components.Add(c);
            Serializer.FillEmpty(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components) if (c is T t && !c.m_destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_components) if (c.GetType().Name == type && !c.m_destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { var r = new List<T>(); GetComponents(r); return r.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_components) if (c is T t && !c.m_destroyed) results.Add(t);
        }
        public Component[] GetComponents(Type type)
        {
            var r = new List<Component>();
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) r.Add(c);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            // As Unity: the object itself is always searched, its children only while active (or includeInactive).
            T self = GetComponent<T>();
            if (self != null) return self;
            foreach (GameObject g in Lifecycle.Tree(this, includeInactive))
            {
                T t = g.GetComponent<T>();
                if (t != null) return t;
            }
            return default;
        }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            Component self = GetComponent(type);
            if (self != null) return self;
            foreach (GameObject g in Lifecycle.Tree(this, includeInactive))
            {
                Component t = g.GetComponent(type);
                if (t != null) return t;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var r = new List<T>();
            foreach (GameObject g in Lifecycle.Tree(this, includeInactive)) r.AddRange(g.GetComponents<T>());
            return r.ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var r = new List<Component>();
            foreach (GameObject g in Lifecycle.Tree(this, includeInactive)) r.AddRange(g.GetComponents(type));
            return r.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.m_parent)
            {
                if (!t.m_go.activeInHierarchy) continue;
                T c = t.m_go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.m_parent)
            {
                if (!t.m_go.activeInHierarchy) continue;
                Component c = t.m_go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.m_parent)
                if (includeInactive || t.m_go.activeInHierarchy) r.AddRange(t.m_go.GetComponents<T>());
            return r.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            string rest = string.Join("/", parts, 1, parts.Length - 1);
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                if (rooted && !ReferenceEquals(go.transform.m_parent, null)) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(rest);
                if (t != null && t.m_go.activeInHierarchy) return t.m_go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined just gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.SceneObjects()) if (go.m_tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }
}
