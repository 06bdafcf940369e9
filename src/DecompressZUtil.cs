/*
 * The whole input is inflated in memory by copying SharpZipLib's InflaterInputStream into a
 * MemoryStream; both streams are disposed whether the copy returns or throws.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

/// <summary>
/// Inflates the zlib-compressed barrage files (.z).
/// </summary>
public static class DecompressZUtil
{
    public static byte[] deCompressBytes(byte[] data)
    {
        using (InflaterInputStream input = new InflaterInputStream(new MemoryStream(data)))
        using (MemoryStream output = new MemoryStream())
        {
            input.CopyTo(output);
            return output.ToArray();
        }
    }
}
