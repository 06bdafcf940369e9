// Stand-in for the Unity engine's Texture and Texture2D: sized textures holding their pixels in memory (art is blank).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;
        Color32[] m_Pixels;

        public virtual int width { get => m_Width; set { m_Width = value; m_Pixels = null; } }
        public virtual int height { get => m_Height; set { m_Height = value; m_Pixels = null; } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;

        // An opaque handle naming this texture to native code.
        public IntPtr GetNativeTexturePtr() => new IntPtr(GetInstanceID());

        // The pixels, row by row from the bottom row up, made transparent black on first use.
        internal Color32[] Pixels => m_Pixels ??= new Color32[Math.Max(0, m_Width * m_Height)];

        internal void Resize(int w, int h)
        {
            m_Width = w;
            m_Height = h;
            m_Pixels = null;
        }

        internal int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            }
            else
            {
                x = Mathf.Clamp(x, 0, m_Width - 1);
                y = Mathf.Clamp(y, 0, m_Height - 1);
            }
            return y * m_Width + x;
        }

        // Nearest pixel at normalized coordinates (0..1 over the texture).
        internal Color32 Sample(float u, float v)
        {
            if (m_Width <= 0 || m_Height <= 0) return new Color32();
            return Pixels[Index(Mathf.FloorToInt(u * m_Width), Mathf.FloorToInt(v * m_Height))];
        }

        // Draws src scaled into the pixel rectangle (x, y, w, h) of this texture.
        internal void DrawScaled(Texture src, int x, int y, int w, int h)
        {
            if (src == null || w <= 0 || h <= 0) return;
            Color32[] dst = Pixels;
            for (int j = Math.Max(0, y); j < Math.Min(m_Height, y + h); j++)
                for (int i = Math.Max(0, x); i < Math.Min(m_Width, x + w); i++)
                    dst[j * m_Width + i] = src.Sample((i - x + 0.5f) / w, (j - y + 0.5f) / h);
        }
    }

    public class Texture2D : Texture
    {
        static Texture2D s_Black, s_White;

        public TextureFormat format { get; private set; }
        public bool isReadable { get; private set; } = true;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            // mipChain and linear are ignored and no mip levels are kept, unlike Unity.
            Resize(width, height);
            format = textureFormat;
        }

        public static Texture2D blackTexture => s_Black == null ? s_Black = Filled("BlackTexture", new Color32(0, 0, 0, 255)) : s_Black;
        public static Texture2D whiteTexture => s_White == null ? s_White = Filled("WhiteTexture", new Color32(255, 255, 255, 255)) : s_White;

        static Texture2D Filled(string name, Color32 c)
        {
            var t = new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = name };
            Array.Fill(t.Pixels, c);
            return t;
        }

        public Color GetPixel(int x, int y) => m_Width > 0 && m_Height > 0 ? Pixels[Index(x, y)] : new Color();

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) Pixels[y * m_Width + x] = color;
        }

        public Color[] GetPixels() => GetPixels(0, 0, m_Width, m_Height);

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
                throw new ArgumentException($"Texture '{name}': the block ({x}, {y}, {blockWidth}, {blockHeight}) is outside its {m_Width}x{m_Height} pixels");
            var result = new Color[blockWidth * blockHeight];
            Color32[] p = Pixels;
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = p[(y + j) * m_Width + x + i];
            return result;
        }

        public void SetPixels(Color[] colors) => SetPixels(0, 0, m_Width, m_Height, colors);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException($"Texture '{name}': SetPixels needs {blockWidth * blockHeight} colors");
            Color32[] p = Pixels;
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    if (x + i >= 0 && y + j >= 0 && x + i < m_Width && y + j < m_Height)
                        p[(y + j) * m_Width + x + i] = colors[j * blockWidth + i];
        }

        public void Apply() => Apply(true, false);

        /// <summary>
        /// Only the readable flag changes here, and the pixel methods never check it; Unity rejects
        /// pixel reads and writes on a texture that is not readable.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false)
        {
            if (makeNoLongerReadable) isReadable = false;
        }

        // Copies pixels of the active render texture into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture src = RenderTexture.active;
            // With no active render texture nothing is copied; Unity reads from the screen then.
            if (src == null) return;
            Color32[] from = src.Pixels, to = Pixels;
            int sx = (int)source.x, sy = (int)source.y;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int fx = sx + i, fy = sy + j, tx = destX + i, ty = destY + j;
                    if (fx < 0 || fy < 0 || fx >= src.m_Width || fy >= src.m_Height) continue;
                    if (tx < 0 || ty < 0 || tx >= m_Width || ty >= m_Height) continue;
                    to[ty * m_Width + tx] = from[fy * src.m_Width + fx];
                }
        }

        // Reads the size from a PNG or JPEG header; the image itself is blank art, so the pixels stay blank.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (!ImageHeader.TryReadSize(data, out int w, out int h, out bool png)) return false;
            Resize(w, h);
            format = png ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            isReadable = !markNonReadable;
            return true;
        }

        // Encodes the pixels as an 8-bit RGBA PNG.
        public byte[] EncodeToPNG()
        {
            // An alpha channel is always written; Unity leaves it out for RGB24 textures.
            var raw = new MemoryStream();
            Color32[] p = Pixels;
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = p[y * m_Width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)m_Width);
            BigEndian(ihdr, 4, (uint)m_Height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte b in data) crc = Crc(crc, b);
            var tail = new byte[4];
            BigEndian(tail, 0, crc ^ 0xFFFFFFFF);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }

        // Packs the textures into this one, rows of pieces with padding between them, shrinking
        // them all when they do not fit in maximumAtlasSize; returns each piece's rect in UV space.
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
        {
            var rects = new Rect[textures.Length];
            for (float scale = 1f; scale > 1e-3f; scale *= 0.5f)
            {
                for (int size = 1; size <= maximumAtlasSize; size *= 2)
                {
                    var places = Shelve(textures, padding, size, scale);
                    if (places == null) continue;
                    Resize(size, size);
                    for (int i = 0; i < textures.Length; i++)
                    {
                        RectInt r = places[i];
                        DrawScaled(textures[i], r.x, r.y, r.w, r.h);
                        rects[i] = new Rect((float)r.x / size, (float)r.y / size, (float)r.w / size, (float)r.h / size);
                    }
                    if (makeNoLongerReadable) isReadable = false;
                    return rects;
                }
            }
            return rects;
        }

        struct RectInt { public int x, y, w, h; }

        static List<RectInt> Shelve(Texture2D[] textures, int padding, int size, float scale)
        {
            var places = new List<RectInt>();
            int x = 0, y = 0, rowHeight = 0;
            foreach (Texture2D t in textures)
            {
                int w = t == null ? 0 : Math.Max(1, (int)(t.width * scale)), h = t == null ? 0 : Math.Max(1, (int)(t.height * scale));
                if (x > 0 && x + w > size) { x = 0; y += rowHeight + padding; rowHeight = 0; }
                if (x + w > size || y + h > size) return null;
                places.Add(new RectInt { x = x, y = y, w = w, h = h });
                x += w + padding;
                rowHeight = Math.Max(rowHeight, h);
            }
            return places;
        }
    }

    // Reads the pixel size from the header of a PNG or JPEG file.
    static class ImageHeader
    {
        public static bool TryReadSize(byte[] d, out int width, out int height, out bool png)
        {
            width = height = 0;
            png = false;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47)
            {
                png = true;
                width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return width > 0 && height > 0;
            }
            if (d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF) { i++; continue; }
                byte marker = d[i + 1];
                if (marker == 0xFF) { i++; continue; }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                int length = (d[i + 2] << 8) | d[i + 3];
                bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (sof)
                {
                    height = (d[i + 5] << 8) | d[i + 6];
                    width = (d[i + 7] << 8) | d[i + 8];
                    return width > 0 && height > 0;
                }
                i += 2 + length;
            }
            return false;
        }
    }
}
