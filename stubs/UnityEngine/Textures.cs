// Stand-in for the Unity engine's textures (Texture, Texture2D, Texture3D, RenderTexture, Sprite, GUITexture) and
// their enums: sizes, formats and pixels are kept in plain arrays; nothing reaches a GPU.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        protected int m_Width, m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public int anisoLevel = 1;

        /// <summary>There is no GPU, so no texture has a native handle.</summary>
        public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        public TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
            m_Pixels = new Color[width * height];
        }

        static Texture2D s_White;

        /// <summary>A 4x4 white texture, as in the engine.</summary>
        public static Texture2D whiteTexture
        {
            get
            {
                if (s_White == null)
                {
                    s_White = new Texture2D(4, 4, TextureFormat.RGBA32, false);
                    for (int i = 0; i < s_White.m_Pixels.Length; i++)
                        s_White.m_Pixels[i] = Color.white;
                }
                return s_White;
            }
        }

        /// <summary>
        /// The nativeTex argument is ignored: this stub makes a new, blank texture of that size,
        /// where Unity wraps the native texture that the handle names.
        /// </summary>
        public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipmap, bool linear, IntPtr nativeTex)
        {
            return new Texture2D(width, height, format, mipmap, linear);
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge here, whatever wrapMode is set,
        /// where Unity clamps or repeats them by the wrap mode; for example, x = -1 on a 4-wide
        /// texture reads column 0 even with Repeat, where Unity would read column 3.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0)
                return new Color(0f, 0f, 0f, 0f);
            x = Math.Max(0, Math.Min(m_Width - 1, x));
            y = Math.Max(0, Math.Min(m_Height - 1, y));
            return m_Pixels[y * m_Width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
                m_Pixels[y * m_Width + x] = color;
        }

        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length)
                throw new ArgumentException("Array size must match the texture's size.");
            Array.Copy(colors, m_Pixels, colors.Length);
        }

        /// <summary>Nothing to upload: there is no GPU.</summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        /// <summary>Copies from the active render target, which holds no pixels here: the area is left as it was.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
            return true;
        }

        /// <summary>Reads the size of a PNG or JPEG image and resizes the texture to it; the pixels are not
        /// decoded (left clear). False when the data is neither.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h))
                return false;
            Resize(w, h);
            return true;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null)
                return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    int marker = d[i + 1];
                    int length = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }

        /// <summary>The texture's pixels as a PNG file (8-bit RGBA).</summary>
        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[m_Height * (m_Width * 4 + 1)];
            int o = 0;
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < m_Width; x++)
                {
                    Color c = m_Pixels[y * m_Width + x];
                    raw[o++] = ToByte(c.r);
                    raw[o++] = ToByte(c.g);
                    raw[o++] = ToByte(c.b);
                    raw[o++] = ToByte(c.a);
                }
            }
            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true))
                    z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }
            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                byte[] header = new byte[13];
                WriteInt(header, 0, m_Width);
                WriteInt(header, 4, m_Height);
                header[8] = 8;
                header[9] = 6;
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        /// <summary>The texture's pixels as a JPEG file of that quality (1-100); alpha is dropped.</summary>
        public byte[] EncodeToJPG(int quality)
        {
            var rows = new BitMiracle.LibJpeg.SampleRow[m_Height];
            for (int y = 0; y < m_Height; y++)
            {
                byte[] row = new byte[m_Width * 3];
                for (int x = 0; x < m_Width; x++)
                {
                    Color c = m_Pixels[(m_Height - 1 - y) * m_Width + x];
                    row[x * 3] = ToByte(c.r);
                    row[x * 3 + 1] = ToByte(c.g);
                    row[x * 3 + 2] = ToByte(c.b);
                }
                rows[y] = new BitMiracle.LibJpeg.SampleRow(row, m_Width, 8, 3);
            }
            using (var ms = new MemoryStream())
            {
                var image = new BitMiracle.LibJpeg.JpegImage(rows, BitMiracle.LibJpeg.Colorspace.RGB);
                image.WriteJpeg(ms, new BitMiracle.LibJpeg.CompressionParameters { Quality = Math.Max(1, Math.Min(100, quality)) });
                return ms.ToArray();
            }
        }

        static byte ToByte(float v) { return (byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f); }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
                head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte b in data) crc = Crc(crc, b);
            crc ^= 0xFFFFFFFF;
            byte[] tail = new byte[4];
            WriteInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }
    }

    public class Texture3D : Texture
    {
        Color[] m_Pixels;
        public readonly int depth;

        public Texture3D(int width, int height, int depth, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            m_Pixels = new Color[width * height * depth];
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length)
                throw new ArgumentException("Array size must match the texture's size.");
            Array.Copy(colors, m_Pixels, colors.Length);
        }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            this.format = format;
        }

        /// <summary>The render target that reads and draws go to; null is the screen.</summary>
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }
        /// <summary>
        /// Unity hands out temporary render textures from a pool that it reuses; this stub makes a
        /// new one on every call, and ReleaseTemporary does nothing.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp) { }

        /// <summary>Frees the texture's memory on the graphics card: there is none.</summary>
        public void Release() { }

        /// <summary>Makes the texture's storage: plain memory here, so there is nothing that can fail.</summary>
        public bool Create() { return true; }

        /// <summary>The engine's hint that a restore is expected; nothing to do here.</summary>
        public void MarkRestoreExpected() { }
    }

    /// <summary>
    /// Nothing in this stub ever sets texture or rect, so a Sprite here has a null texture and an
    /// empty rect, unlike a Unity sprite, which has both.
    /// </summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }
}
