// Stand-in for the Gif2Textures library's GifFrames: decodes an animated GIF off the main thread and hands its frames out of atlas textures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Gif2Textures
{
    public class GifFrames : IDisposable
    {
        public class Config
        {
            /// <summary>Packs the frames into shared textures instead of one texture a frame.</summary>
            public bool EnableAtlas;
            /// <summary>Frames are never shrunk here: a GIF whose frames don't fit fails to load.</summary>
            public bool ShrinkFrameToFitTexture;
            public int MaxTextureCount = 1;
            public int MaxTextureSize = 2048;
        }

        public enum LoadingState
        {
            IDLE,
            SUCCEED,
            FAILED
        }

        volatile LoadingState m_state = LoadingState.IDLE;
        Config m_config;
        int m_width;
        int m_height;
        List<Color32[]> m_pixels = new List<Color32[]>();
        List<float> m_delays = new List<float>();
        List<Texture2D> m_textures;
        int m_perTexture;
        int m_next;

        /// <summary>Decodes the GIF on a worker thread; getCurrentLoadingState tells when it is done.</summary>
        public void LoadAsync(Stream stream, Config config)
        {
            m_config = config ?? new Config();
            m_state = LoadingState.IDLE;
            Task.Run(() =>
            {
                try
                {
                    Decode(stream);
                    int cols = Math.Max(0, m_config.MaxTextureSize / Math.Max(1, m_width));
                    int rows = Math.Max(0, m_config.MaxTextureSize / Math.Max(1, m_height));
                    m_perTexture = m_config.EnableAtlas ? cols * rows : 1;
                    bool fits = m_pixels.Count > 0 && m_perTexture > 0 && (!m_config.EnableAtlas || (m_pixels.Count + m_perTexture - 1) / m_perTexture <= Math.Max(1, m_config.MaxTextureCount));
                    m_state = fits ? LoadingState.SUCCEED : LoadingState.FAILED;
                }
                catch (Exception e)
                {
                    Debug.LogWarning("GifFrames: " + e.Message);
                    m_state = LoadingState.FAILED;
                }
            });
        }

        public LoadingState getCurrentLoadingState()
        {
            return m_state;
        }

        public int GetFrameCount()
        {
            return m_state == LoadingState.SUCCEED ? m_pixels.Count : 0;
        }

        /// <summary>The next frame (looping): its texture, its pixel rect there and its delay in seconds.</summary>
        public void GetNextFrame(out Texture2D texture, out int x, out int y, out int width, out int height, out float delay)
        {
            if (m_textures == null)
                BuildTextures();
            int frame = m_next;
            m_next = (m_next + 1) % m_pixels.Count;
            texture = m_textures[frame / m_perTexture];
            int slot = frame % m_perTexture;
            int cols = Math.Max(1, texture.width / m_width);
            x = (slot % cols) * m_width;
            y = (slot / cols) * m_height;
            width = m_width;
            height = m_height;
            delay = m_delays[frame];
        }

        void BuildTextures()
        {
            m_textures = new List<Texture2D>();
            int count = m_pixels.Count;
            for (int first = 0; first < count; first += m_perTexture)
            {
                int frames = Math.Min(m_perTexture, count - first);
                int cols = Math.Max(1, Math.Min(frames, m_config.MaxTextureSize / m_width));
                int rows = (frames + cols - 1) / cols;
                var tex = new Texture2D(cols * m_width, rows * m_height, TextureFormat.RGBA32, false);
                for (int f = 0; f < frames; f++)
                {
                    Color32[] px = m_pixels[first + f];
                    var block = new Color[px.Length];
                    // GIF rows run top down, texture rows bottom up.
                    for (int row = 0; row < m_height; row++)
                        for (int col = 0; col < m_width; col++)
                            block[(m_height - 1 - row) * m_width + col] = px[row * m_width + col];
                    tex.SetPixels((f % cols) * m_width, (f / cols) * m_height, m_width, m_height, block);
                }
                tex.Apply();
                m_textures.Add(tex);
            }
        }

        public void Dispose()
        {
            if (m_textures != null)
                foreach (Texture2D tex in m_textures)
                    UnityEngine.Object.Destroy(tex);
            m_textures = null;
            m_pixels = new List<Color32[]>();
        }

        // GIF87a/89a: logical screen, global/local colour tables, graphic control extension
        // (delay, transparency, disposal), LZW image data, interlacing. Frames are composed onto
        // the full canvas, top row first.
        void Decode(Stream stream)
        {
            var r = new BinaryReader(stream);
            string sig = new string(r.ReadChars(6));
            if (sig != "GIF87a" && sig != "GIF89a")
                throw new InvalidDataException("Not a GIF");
            m_width = r.ReadUInt16();
            m_height = r.ReadUInt16();
            byte flags = r.ReadByte();
            int background = r.ReadByte();
            r.ReadByte();
            Color32[] globalTable = (flags & 0x80) != 0 ? ReadTable(r, 2 << (flags & 7)) : null;

            var canvas = new Color32[m_width * m_height];
            int delayCs = 0, transparent = -1, disposal = 0;
            while (true)
            {
                int block = stream.ReadByte();
                if (block == 0x3B || block < 0)
                    break;
                if (block == 0x21)
                {
                    int label = r.ReadByte();
                    if (label == 0xF9)
                    {
                        r.ReadByte();
                        byte gce = r.ReadByte();
                        delayCs = r.ReadUInt16();
                        int index = r.ReadByte();
                        transparent = (gce & 1) != 0 ? index : -1;
                        disposal = (gce >> 2) & 7;
                        r.ReadByte();
                    }
                    else
                    {
                        SkipSubBlocks(r);
                    }
                    continue;
                }
                if (block != 0x2C)
                    throw new InvalidDataException("Bad GIF block");

                int fx = r.ReadUInt16(), fy = r.ReadUInt16(), fw = r.ReadUInt16(), fh = r.ReadUInt16();
                byte imageFlags = r.ReadByte();
                Color32[] table = (imageFlags & 0x80) != 0 ? ReadTable(r, 2 << (imageFlags & 7)) : globalTable;
                bool interlaced = (imageFlags & 0x40) != 0;
                byte[] indices = DecodeLzw(r, fw * fh);

                Color32[] before = disposal == 3 ? (Color32[])canvas.Clone() : null;
                for (int i = 0; i < fw * fh; i++)
                {
                    int index = indices[i];
                    if (index == transparent || table == null || index >= table.Length)
                        continue;
                    int row = interlaced ? InterlacedRow(i / fw, fh) : i / fw;
                    int cx = fx + i % fw, cy = fy + row;
                    if (cx < m_width && cy < m_height)
                        canvas[cy * m_width + cx] = table[index];
                }
                m_pixels.Add((Color32[])canvas.Clone());
                m_delays.Add(delayCs / 100f);

                if (disposal == 2)
                {
                    for (int y = fy; y < Math.Min(m_height, fy + fh); y++)
                        for (int x = fx; x < Math.Min(m_width, fx + fw); x++)
                            canvas[y * m_width + x] = new Color32(0, 0, 0, 0);
                }
                else if (disposal == 3)
                {
                    canvas = before;
                }
                delayCs = 0;
                transparent = -1;
                disposal = 0;
            }
        }

        static Color32[] ReadTable(BinaryReader r, int size)
        {
            var table = new Color32[size];
            for (int i = 0; i < size; i++)
                table[i] = new Color32(r.ReadByte(), r.ReadByte(), r.ReadByte(), 255);
            return table;
        }

        static void SkipSubBlocks(BinaryReader r)
        {
            int size;
            while ((size = r.ReadByte()) > 0)
                r.ReadBytes(size);
        }

        static int InterlacedRow(int pass, int height)
        {
            int[] starts = { 0, 4, 2, 1 };
            int[] steps = { 8, 8, 4, 2 };
            for (int p = 0; p < 4; p++)
            {
                int rowsInPass = (height - starts[p] + steps[p] - 1) / steps[p];
                if (pass < rowsInPass)
                    return starts[p] + pass * steps[p];
                pass -= rowsInPass;
            }
            return 0;
        }

        static byte[] DecodeLzw(BinaryReader r, int pixelCount)
        {
            int minCodeSize = r.ReadByte();
            var data = new MemoryStream();
            int size;
            while ((size = r.ReadByte()) > 0)
                data.Write(r.ReadBytes(size), 0, size);
            byte[] bytes = data.ToArray();

            var output = new byte[pixelCount];
            int clear = 1 << minCodeSize, end = clear + 1;
            var prefix = new int[4096];
            var suffix = new byte[4096];
            var stack = new byte[4097];
            int codeSize = minCodeSize + 1, next = clear + 2, old = -1;
            byte first = 0;
            int bitPos = 0, outPos = 0;
            while (outPos < pixelCount && bitPos + codeSize <= bytes.Length * 8)
            {
                int code = 0;
                for (int b = 0; b < codeSize; b++, bitPos++)
                    code |= ((bytes[bitPos >> 3] >> (bitPos & 7)) & 1) << b;
                if (code == clear)
                {
                    codeSize = minCodeSize + 1;
                    next = clear + 2;
                    old = -1;
                    continue;
                }
                if (code == end)
                    break;
                int top = 0, c = code;
                if (old >= 0 && code >= next)
                {
                    stack[top++] = first;
                    c = old;
                }
                while (c > clear)
                {
                    stack[top++] = suffix[c];
                    c = prefix[c];
                }
                first = (byte)c;
                stack[top++] = first;
                while (top > 0 && outPos < pixelCount)
                    output[outPos++] = stack[--top];
                if (old >= 0 && next < 4096)
                {
                    prefix[next] = old;
                    suffix[next] = first;
                    next++;
                    if (next == (1 << codeSize) && codeSize < 12)
                        codeSize++;
                }
                old = code;
            }
            return output;
        }
    }
}
