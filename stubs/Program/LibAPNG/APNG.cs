// Stand-in for the LibAPNG library's reader (LibAPNG.APNG, Frame, fcTLChunk): splits an APNG file into frames, each readable as a standalone PNG; built beside LibAPNG's BlendOps/DisposeOps already in src/LibAPNG/ApngOps.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LibAPNG
{
    /// <summary>Frame control chunk: the frame's region in the canvas, its delay (DelayNum/DelayDen seconds) and ops.</summary>
    public class fcTLChunk
    {
        public uint Width;
        public uint Height;
        public uint XOffset;
        public uint YOffset;
        public ushort DelayNum;
        public ushort DelayDen;
        public DisposeOps DisposeOp;
        public BlendOps BlendOp;
    }

    public class Frame
    {
        public fcTLChunk fcTLChunk;
        internal byte[] IHDR;
        internal readonly List<byte[]> OtherChunks = new List<byte[]>();
        internal readonly List<byte[]> ImageData = new List<byte[]>();

        /// <summary>The frame as a PNG file of its own: the canvas's header chunks with the frame's size, then its image data.</summary>
        public MemoryStream GetStream()
        {
            var ms = new MemoryStream();
            ms.Write(APNG.Signature, 0, APNG.Signature.Length);
            byte[] ihdr = (byte[])IHDR.Clone();
            APNG.WriteUInt(ihdr, 0, fcTLChunk.Width);
            APNG.WriteUInt(ihdr, 4, fcTLChunk.Height);
            APNG.WriteChunk(ms, "IHDR", ihdr);
            foreach (byte[] chunk in OtherChunks)
                ms.Write(chunk, 0, chunk.Length);
            foreach (byte[] data in ImageData)
                APNG.WriteChunk(ms, "IDAT", data);
            APNG.WriteChunk(ms, "IEND", new byte[0]);
            ms.Position = 0;
            return ms;
        }
    }

    public class APNG
    {
        internal static readonly byte[] Signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        /// <summary>The image a plain PNG reader shows (the IDAT data); its fcTL is the canvas when it is not an animation frame.</summary>
        public Frame DefaultImage { get; private set; }
        /// <summary>The animation frames in order.</summary>
        public Frame[] Frames { get; private set; }

        public APNG(byte[] data)
        {
            for (int i = 0; i < Signature.Length; i++)
                if (data.Length <= i || data[i] != Signature[i])
                    throw new InvalidDataException("Not a PNG file");

            byte[] ihdr = null;
            var frames = new List<Frame>();
            var others = new List<byte[]>();
            Frame current = null;
            DefaultImage = new Frame();
            int pos = Signature.Length;
            while (pos + 12 <= data.Length)
            {
                int length = (int)ReadUInt(data, pos);
                string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                if (length < 0 || pos + 12 + length > data.Length)
                    throw new InvalidDataException("Truncated chunk " + type);
                byte[] body = new byte[length];
                Array.Copy(data, pos + 8, body, 0, length);
                byte[] whole = new byte[length + 12];
                Array.Copy(data, pos, whole, 0, whole.Length);
                pos += 12 + length;

                switch (type)
                {
                    case "IHDR":
                        ihdr = body;
                        break;
                    case "acTL":
                        break;
                    case "fcTL":
                        current = new Frame { fcTLChunk = ReadFcTL(body) };
                        frames.Add(current);
                        break;
                    case "IDAT":
                        DefaultImage.ImageData.Add(body);
                        if (current != null)
                            current.ImageData.Add(body);
                        break;
                    case "fdAT":
                        if (current != null)
                        {
                            byte[] frameData = new byte[length - 4];
                            Array.Copy(body, 4, frameData, 0, frameData.Length);
                            current.ImageData.Add(frameData);
                        }
                        break;
                    case "IEND":
                        pos = data.Length;
                        break;
                    default:
                        if (DefaultImage.ImageData.Count == 0)
                            others.Add(whole);
                        break;
                }
            }
            if (ihdr == null)
                throw new InvalidDataException("No IHDR chunk");

            var canvas = new fcTLChunk { Width = ReadUInt(ihdr, 0), Height = ReadUInt(ihdr, 4) };
            if (frames.Count > 0 && frames[0].ImageData.Count > 0 && ReferenceEquals(frames[0].ImageData[0], DefaultImage.ImageData[0]))
                DefaultImage.fcTLChunk = frames[0].fcTLChunk;
            else
                DefaultImage.fcTLChunk = canvas;
            if (frames.Count == 0)
                frames.Add(DefaultImage);
            foreach (Frame frame in frames)
            {
                frame.IHDR = ihdr;
                frame.OtherChunks.AddRange(others);
            }
            DefaultImage.IHDR = ihdr;
            DefaultImage.OtherChunks.AddRange(others);
            Frames = frames.ToArray();
        }

        static fcTLChunk ReadFcTL(byte[] b)
        {
            return new fcTLChunk
            {
                Width = ReadUInt(b, 4),
                Height = ReadUInt(b, 8),
                XOffset = ReadUInt(b, 12),
                YOffset = ReadUInt(b, 16),
                DelayNum = (ushort)((b[20] << 8) | b[21]),
                DelayDen = (ushort)((b[22] << 8) | b[23]),
                DisposeOp = (DisposeOps)b[24],
                BlendOp = (BlendOps)b[25]
            };
        }

        internal static uint ReadUInt(byte[] b, int at)
        {
            return (uint)((b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]);
        }

        internal static void WriteUInt(byte[] b, int at, uint value)
        {
            b[at] = (byte)(value >> 24);
            b[at + 1] = (byte)(value >> 16);
            b[at + 2] = (byte)(value >> 8);
            b[at + 3] = (byte)value;
        }

        internal static void WriteChunk(Stream s, string type, byte[] body)
        {
            byte[] head = new byte[8];
            WriteUInt(head, 0, (uint)body.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc32(head, 4, 4, 0xFFFFFFFF);
            crc = Crc32(body, 0, body.Length, crc) ^ 0xFFFFFFFF;
            byte[] tail = new byte[4];
            WriteUInt(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        static uint[] s_crcTable;

        static uint Crc32(byte[] b, int offset, int count, uint crc)
        {
            if (s_crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_crcTable = table;
            }
            for (int i = offset; i < offset + count; i++)
                crc = s_crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }
}
