// Stand-in for Unity's WWW: file:// urls read the real file at once; any other url fails with "no network".
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_bytes;

        public WWW(string url)
        {
            this.url = url;
            if (url != null && url.StartsWith("file://"))
            {
                string path = Uri.UnescapeDataString(url.Substring("file://".Length));
                if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
                else error = "Couldn't open file " + path;
            }
            else error = "Cannot connect to destination host: no network";
        }

        public string url { get; }
        public string error { get; }
        /// <summary>
        /// isDone and progress are fixed at finished, unlike Unity's WWW, where they track a
        /// download that completes over later frames.
        /// </summary>
        public bool isDone => true;
        public float progress => 1f;
        public override bool keepWaiting => false;
        public byte[] bytes => m_bytes ?? new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                if (m_bytes != null) t.LoadImage(m_bytes);
                return t;
            }
        }
        public Texture2D textureNonReadable => texture;
        public void Dispose() { }
    }
}
