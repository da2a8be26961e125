// Stand-in for Unity's Resources and TextAsset: prefabs from host builders, text files from the Resources folder, blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_bytes);
        public byte[] bytes => m_bytes;
        public override string ToString() => text;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset => m_asset;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Action<GameObject>> s_prefabs = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly string[] s_textExtensions = { ".csv", ".txt", ".json", ".bytes" };

        public static void RegisterPrefab(string path, Action<GameObject> build) => s_prefabs[path] = build;

        internal static void ClearCache() => s_cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type))
                return LoadPrefab(path)?.GetComponent(type);
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                GameObject go = LoadPrefab(path);
                if (go != null) return go;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                Object t = LoadText(path);
                if (t != null || type == typeof(TextAsset)) return t;
            }
            // For a concrete engine type with no prefab or text, this stub makes a blank instance
            // and caches it per type and path, where Unity returns null for a missing asset.
            if (type == typeof(Object) || type == typeof(GameObject) || type.IsAbstract || type.Assembly != typeof(Object).Assembly)
                return null;
            string key = type.FullName + ":" + path;
            if (!s_cache.TryGetValue(key, out Object o))
            {
                o = (Object)Activator.CreateInstance(type, true);
                o.name = path;
                s_cache[key] = o;
            }
            return o;
        }

        /// <summary>
        /// Returns at most the one asset at the exact path, not every asset under a folder as Unity
        /// does.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            T one = Load<T>(path);
            return one != null ? new[] { one } : new T[0];
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded synchronously before LoadAsync returns, unlike Unity, which
            // loads it in the background.
            var r = new ResourceRequest { m_asset = Load(path, type) };
            r.Complete();
            return r;
        }


        static GameObject LoadPrefab(string path)
        {
            string key = "prefab:" + path;
            if (s_cache.TryGetValue(key, out Object cached)) return (GameObject)cached;
            if (!s_prefabs.TryGetValue(path, out Action<GameObject> build)) return null;
            Engine.s_assetDepth++;
            GameObject go;
            try
            {
                int slash = path.LastIndexOf('/');
                go = new GameObject(slash >= 0 ? path.Substring(slash + 1) : path);
                build(go);
            }
            finally { Engine.s_assetDepth--; }
            s_cache[key] = go;
            return go;
        }

        static TextAsset LoadText(string path)
        {
            string key = "text:" + path;
            if (s_cache.TryGetValue(key, out Object cached)) return (TextAsset)cached;
            foreach (string ext in s_textExtensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (!File.Exists(file)) continue;
                var t = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                s_cache[key] = t;
                return t;
            }
            return null;
        }
    }
}
