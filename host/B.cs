using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Small helpers for the scene and prefab builders: they stand in for what Unity's editor would have
    /// saved (objects, components, serialized fields, inspector-wired buttons). No behaviour of their own.
    /// </summary>
    public static class B
    {
        /// <summary>A GameObject under parent (or at the root) with the given components.</summary>
        public static GameObject Go(string name, GameObject parent = null, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>A UI object (RectTransform) at a screen position and size, under parent.</summary>
        public static GameObject Ui(string name, GameObject parent, float x = 0, float y = 0, float w = 100, float h = 100, params Type[] components)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent.transform, false);
            RectTransform rt = (RectTransform)go.transform;
            rt.sizeDelta = new Vector2(w, h);
            rt.anchoredPosition = new Vector2(x, y);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>A UI button wired, as the inspector would, to target.method (method may be null).</summary>
        public static Button Button(string name, GameObject parent, UnityEngine.Object target, string method, float x = 0, float y = 0)
        {
            GameObject go = Ui(name, parent, x, y, 100, 100, typeof(Image), typeof(Button));
            Button b = go.GetComponent<Button>();
            if (method != null) b.onClick.AddPersistentCall(target, method);
            return b;
        }

        /// <summary>The "Main Camera": orthographic, size 5, at z -10.</summary>
        public static Camera Camera()
        {
            GameObject go = Go("Main Camera", null, typeof(Camera));
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 0, -10);
            Camera c = go.GetComponent<Camera>();
            c.orthographic = true;
            c.orthographicSize = 5;
            return c;
        }

        /// <summary>A screen-space canvas named name, and the scene's EventSystem beside it.</summary>
        public static GameObject Canvas(string name = "Canvas", params Type[] components)
        {
            Go("EventSystem", null, typeof(UnityEngine.EventSystems.EventSystem));
            GameObject go = Ui(name, null, 512, 384, 1024, 768, typeof(Canvas));
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>A world sprite with a box collider of the given size (world units).</summary>
        public static GameObject Sprite(string name, GameObject parent, float x, float y, float w = 1, float h = 1, bool collider = true)
        {
            GameObject go = Go(name, parent, typeof(SpriteRenderer));
            go.transform.localPosition = new Vector3(x, y, 0);
            go.GetComponent<SpriteRenderer>().sprite = Blank(name);
            if (collider) go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
            return go;
        }

        /// <summary>Missing art: a blank sprite named after it.</summary>
        public static Sprite Blank(string name)
        {
            Sprite s = Resources.Load<Sprite>(name);
            return s;
        }

        /// <summary>A particle system object named name.</summary>
        public static ParticleSystem Particle(string name, GameObject parent = null)
        {
            return Go(name, parent, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        }
    }
}
