// Stand-in for Unity's textures: Texture, Texture2D (a real pixel buffer) and RenderTexture (a pixel buffer as render target).
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;

        // Blank placeholder (Resources asks for art that is not here): 100x100, one world unit as a sprite.
        internal Texture2D() : this(100, 100) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored, so no mip levels exist here.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        // Pixels start clear; the buffer is allocated on first use.
        Color[] Pixels => m_pixels ??= new Color[Math.Max(0, width * height)];

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped here, whatever wrapMode says; Unity
            // repeats them when the wrap mode is Repeat.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return Pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            Pixels[y * width + x] = color;
        }

        public Color[] GetPixels() => (Color[])Pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }

        public Color32[] GetPixels32()
        {
            Color[] p = Pixels;
            var r = new Color32[p.Length];
            for (int i = 0; i < p.Length; i++) r[i] = p[i];
            return r;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != width * height) throw new ArgumentException("Array size must be at least width*height");
            m_pixels = (Color[])colors.Clone();
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != width * height) throw new ArgumentException("Array size must be at least width*height");
            var p = new Color[colors.Length];
            for (int i = 0; i < p.Length; i++) p[i] = colors[i];
            m_pixels = p;
        }

        /// <summary>Copies the source rect of the active render texture (or the blank black screen) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture rt = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                {
                    int px = sx + i, py = sy + j;
                    Color c;
                    if (rt != null)
                        c = px >= 0 && py >= 0 && px < rt.width && py < rt.height ? rt.Pixels[py * rt.width + px] : Color.clear;
                    else
                        c = Color.black;
                    SetPixel(destX + i, destY + j, c);
                }
        }

        /// <summary>
        /// Does nothing, as no pixels go to a GPU here; makeNoLongerReadable is ignored too,
        /// whereas in Unity it drops the readable copy so later GetPixel calls fail.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        /// <summary>Keeps the pixels (compression quality is not modelled).</summary>
        public void Compress(bool highQuality) { }

        // Encoded images: an own container ("UTEX", width, height, RGBA bytes) that LoadImage reads back.
        public byte[] EncodeToJPG(int quality = 75) => Encode();

        /// <summary>
        /// Neither the quality nor the texture format changes the output, since every pixel takes
        /// four bytes: a 100x100 texture gives 4 + 4 + 4 + 40000 = 40012 bytes, which no image tool
        /// other than LoadImage here can read.
        /// </summary>
        byte[] Encode()
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(Magic);
            w.Write(width);
            w.Write(height);
            foreach (Color32 c in GetPixels32()) { w.Write(c.r); w.Write(c.g); w.Write(c.b); w.Write(c.a); }
            return ms.ToArray();
        }

        static readonly byte[] Magic = { (byte)'U', (byte)'T', (byte)'E', (byte)'X' };

        /// <summary>Reads what EncodeTo* wrote; of a real PNG only the size is read (pixels blank); anything else fails.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 8) return false;
            if (data[0] == Magic[0] && data[1] == Magic[1] && data[2] == Magic[2] && data[3] == Magic[3] && data.Length >= 12)
            {
                var r = new BinaryReader(new MemoryStream(data, 4, data.Length - 4));
                int w = r.ReadInt32(), h = r.ReadInt32();
                if (data.Length < 12 + w * h * 4) return false;
                var p = new Color32[w * h];
                for (int i = 0; i < p.Length; i++) p[i] = new Color32(r.ReadByte(), r.ReadByte(), r.ReadByte(), r.ReadByte());
                width = w; height = h;
                SetPixels32(p);
                return true;
            }
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                m_pixels = null;
                return true;
            }
            return false;
        }
    }

    public class RenderTexture : Texture
    {
        Color[] m_pixels;

        public static RenderTexture active { get; set; }

        internal RenderTexture() : this(256, 256, 0) { }
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }

        internal Color[] Pixels => m_pixels ??= new Color[Math.Max(0, width * height)];

        public bool Create() { m_pixels = null; return true; }
        public void Release() { m_pixels = null; }

    }
}
