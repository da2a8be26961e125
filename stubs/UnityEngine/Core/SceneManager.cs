// Stand-in for Unity's SceneManager: scenes are builders registered by the host, loaded at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
        static Scene s_active = new Scene(null, -1);
        static int s_pending = -1;

        /// <summary>
        /// Scenes here are builders registered by the host, not scene files from the build
        /// settings.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            int i = s_scenes.FindIndex(kv => kv.Key == name);
            if (i >= 0) s_scenes[i] = new KeyValuePair<string, Action>(name, build);
            else s_scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene() => s_active;

        public static void LoadScene(string sceneName) => Request(IndexOf(sceneName), sceneName);
        public static void LoadScene(int sceneBuildIndex) => Request(sceneBuildIndex, "#" + sceneBuildIndex);

        static int IndexOf(string name) => s_scenes.FindIndex(kv => kv.Key == name);

        static void Request(int index, string label)
        {
            if (index < 0 || index >= s_scenes.Count)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            // Outside a frame this stub loads the scene at once, while Unity always finishes
            // LoadScene on the next frame.
            if (Engine.s_inFrame) s_pending = index;
            else Load(index);
        }

        internal static void ProcessPendingLoad()
        {
            if (s_pending < 0) return;
            int index = s_pending;
            s_pending = -1;
            Load(index);
        }

        static void Load(int index)
        {
            foreach (GameObject go in Engine.s_objects.ToArray())
                if (!go.m_destroyed && ReferenceEquals(go.transform.m_parent, null) && !go.m_dontDestroy)
                    Lifecycle.DestroyNow(go);
            s_active = new Scene(s_scenes[index].Key, index);
            Time.timeSinceLevelLoad = 0f;
            Engine.Trace("scene: " + s_active.name);
            Engine.BeginDefer();
            try { s_scenes[index].Value(); }
            finally { Engine.EndDefer(); }
        }

        internal static void Clear()
        {
            s_active = new Scene(null, -1);
            s_pending = -1;
        }
    }
}
