// Stand-in for Unity's player loop: the public frame driver (Engine) used by the host and the tests.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<string> TraceLog = new List<string>();
        public static bool TraceToConsole = true;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        internal static bool s_inFrame;
        internal static int s_assetDepth;
        static int s_deferDepth;
        static readonly List<GameObject> s_deferred = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        static GameObject s_mouseDownTarget;

        public static void Trace(string line)
        {
            TraceLog.Add(line);
            if (TraceToConsole) Console.WriteLine(line);
        }

        // The project's user layers (Unity's TagManager): LayerMask.NameToLayer(name) returns index.
        public static void DefineLayer(string name, int index) => LayerMask.Define(name, index);

        public static void Reset(string persistentDataPath = null)
        {
            // Repeated: an OnDestroy may create an object (a lazy singleton's Instance), which goes too.
            for (int pass = 0; pass < 10 && s_objects.Exists(go => !go.m_destroyed); pass++)
                foreach (GameObject go in s_objects.ToArray())
                    if (!go.m_destroyed && ReferenceEquals(go.transform.m_parent, null)) Lifecycle.DestroyNow(go);
            s_objects.Clear();
            s_behaviours.Clear();
            s_destroys.Clear();
            s_deferred.Clear();
            s_deferDepth = 0;
            s_assetDepth = 0;
            s_mouseDownTarget = null;
            Coroutines.Clear();
            Invokes.Clear();
            Input.Clear();
            Time.Clear();
            SceneManager.Clear();
            Resources.ClearCache();
            Application.Clear(persistentDataPath);
            Screen.SetResolution(1024, 768, false);
            PlayerPrefs.Reload();
            AudioListener.volume = 1f;
            AudioListener.pause = false;
            TraceLog.Clear();
        }

        public static void Step(float seconds = 1f / 60f)
        {
            s_inFrame = true;
            try
            {
                Time.Advance(seconds);
                // FixedUpdate runs exactly once per step whatever its length, unlike Unity, which
                // runs it zero or more times a frame to keep a fixed timestep.
                CallAll("FixedUpdate");
                Physics2D.UpdateTriggers();
                MouseEvents();
                foreach (Behaviour b in s_behaviours.ToArray())
                    if (!b.m_started && !b.m_destroyed && b.isActiveAndEnabled)
                    {
                        b.m_started = true;
                        Messages.CallLifecycle(b, "Start");
                    }
                CallAll("Update");
                Coroutines.Resume(Coroutines.Phase.Update);
                Invokes.Run();
                CallAll("LateUpdate");
                ProcessDestroys();
                Coroutines.Resume(Coroutines.Phase.EndOfFrame);
                ProcessDestroys();
                SceneManager.ProcessPendingLoad();
            }
            finally
            {
                Input.EndFrame();
                s_inFrame = false;
            }
        }

        public static void RunFor(float seconds)
        {
            float end = Time.unscaledTime + seconds - 1e-4f;
            while (Time.unscaledTime < end) Step(1f / 60f);
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end) return false;
                Step(1f / 60f);
            }
            return true;
        }

        static void CallAll(string message)
        {
            foreach (Behaviour b in s_behaviours.ToArray())
                if (b.m_started && !b.m_destroyed && b.isActiveAndEnabled) Messages.CallLifecycle(b, message);
        }

        /// <summary>
        /// Only OnMouseDown and OnMouseUp for the left button are sent here, while Unity also sends
        /// OnMouseDrag, OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton.
        /// </summary>
        static void MouseEvents()
        {
            if (Input.GetMouseButtonDown(0))
            {
                s_mouseDownTarget = null;
                Camera cam = Camera.main;
                if (cam != null)
                {
                    Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D best = null;
                    foreach (Collider2D c in Physics2D.OverlapPointAll(p))
                        if (c.gameObject.layer != 2 && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
                    if (best != null)
                    {
                        s_mouseDownTarget = best.gameObject;
                        Messages.Send(s_mouseDownTarget, "OnMouseDown", null);
                    }
                }
            }
            if (Input.GetMouseButtonUp(0) && s_mouseDownTarget != null)
            {
                GameObject target = s_mouseDownTarget;
                s_mouseDownTarget = null;
                Messages.Send(target, "OnMouseUp", null);
            }
        }

        // ---- object registry ----
        internal static List<GameObject> SceneObjects() => s_objects;

        internal static void Register(GameObject go)
        {
            if (s_assetDepth > 0) { go.m_isAsset = true; return; }
            s_objects.Add(go);
            if (s_deferDepth > 0) { go.m_pendingWake = true; s_deferred.Add(go); }
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.m_go;
            if (go.m_isAsset) return;
            if (c is Behaviour b) s_behaviours.Add(b);
            if (go.m_pendingWake) return;
            if (s_deferDepth > 0) { go.m_pendingWake = true; s_deferred.Add(go); return; }
            if (go.activeInHierarchy) Lifecycle.Wake(c);
        }

        internal static void BeginDefer() => s_deferDepth++;
        internal static void EndDefer()
        {
            if (--s_deferDepth > 0) return;
            GameObject[] batch = s_deferred.ToArray();
            s_deferred.Clear();
            foreach (GameObject go in batch) go.m_pendingWake = false;
            foreach (GameObject go in batch)
                if (!go.m_destroyed && go.activeInHierarchy) Lifecycle.Activate(go);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        internal static void ProcessDestroys()
        {
            if (s_destroys.Count == 0) return;
            var due = new List<Object>();
            for (int i = 0; i < s_destroys.Count; i++)
                if (s_destroys[i].Value <= Time.time) { due.Add(s_destroys[i].Key); s_destroys.RemoveAt(i); i--; }
            foreach (Object o in due) Lifecycle.DestroyNow(o);
        }

        internal static void Unregister(GameObject go)
        {
            s_objects.Remove(go);
            if (ReferenceEquals(s_mouseDownTarget, go)) s_mouseDownTarget = null;
        }
    }
}
