// Stand-in for the LZMA SDK's coders (SevenZip.Compression.LZMA.Encoder/Decoder), handing on to the SharpCompress package's LZMA coder.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
    public class Encoder
    {
        readonly LzmaEncoderProperties _properties = new LzmaEncoderProperties();

        /// <summary>Writes the 5 property bytes (lc/lp/pb and dictionary size) that the decoder needs.</summary>
        public void WriteCoderProperties(Stream outStream)
        {
            byte[] props = new LzmaStream(_properties, false, Stream.Null).Properties;
            outStream.Write(props, 0, props.Length);
        }

        /// <summary>Compresses inSize bytes of inStream (all of it for -1) to outStream as raw LZMA data.</summary>
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            using (var lzma = new LzmaStream(_properties, false, outStream))
            {
                byte[] buffer = new byte[1 << 16];
                long left = inSize < 0 ? long.MaxValue : inSize;
                long done = 0;
                while (left > 0)
                {
                    int n = inStream.Read(buffer, 0, (int)System.Math.Min(buffer.Length, left));
                    if (n <= 0)
                        break;
                    lzma.Write(buffer, 0, n);
                    left -= n;
                    done += n;
                    progress?.SetProgress(done, -1);
                }
            }
        }
    }

    /// <summary>Raw LZMA decoder: SetDecoderProperties with the 5 property bytes, then Code.</summary>
    public class Decoder
    {
        readonly SharpCompress.Compressors.LZMA.Decoder _decoder = new SharpCompress.Compressors.LZMA.Decoder();

        public void SetDecoderProperties(byte[] properties)
        {
            _decoder.SetDecoderProperties(properties);
        }

        /// <summary>Decodes outSize bytes (up to the end marker for -1) from inStream to outStream.</summary>
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            // SharpCompress's coder reports a data error for an empty stream; there is nothing to write.
            if (outSize == 0)
                return;
            _decoder.Code(inStream, outStream, inSize, outSize, progress);
        }
    }
}
