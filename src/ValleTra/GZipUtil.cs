/*
 * Wraps SharpZipLib's GZip streams to compress a UTF-8 string into gzip bytes and to expand gzip
 * bytes back into a string, all in memory. LogUpload uses the string compressor to build its gzip
 * request bodies.
 */
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using System.Text;

namespace ValleTra {
	public class GZipUtil {
		public static byte[] GZipCompressString(string rawString) {

			// Null or empty input returns null, not an empty gzip stream, so callers must handle
			// null.
			if (string.IsNullOrEmpty(rawString) || rawString.Length == 0)
			{
				return null;
			}
			else
			{
			    byte[] rawData = System.Text.Encoding.UTF8.GetBytes((rawString).ToString());
			    byte[] zippedData = Compress(rawData);
				return (zippedData);
			}
		}

		// 对字节数组进行压缩  
		public static byte[] Compress(byte[] rawData) {
			MemoryStream ms = new MemoryStream();
			GZipOutputStream compressedzipStream = new GZipOutputStream(ms);
			compressedzipStream.Write(rawData, 0, rawData.Length);
			// Close writes the gzip trailer before ms.ToArray reads the bytes;
			// MemoryStream.ToArray still works after the stream is closed.
			compressedzipStream.Close();
			return ms.ToArray();
		}

		//下面的都是zip解压方法



		/// <summary>  
		/// ZIP解压  
		/// </summary>  
		public static string GZipDecompressString(byte[] zippedData) {
			// Null input gives an empty string instead of reaching Decompress.
			if (zippedData == null)
			{
				return string.Empty;
			}
		    return System.Text.Encoding.UTF8.GetString(Decompress(zippedData));
		}


		/// <summary>  
		/// ZIP解压  
		/// </summary>  
		public static byte[] Decompress(byte[] zippedData) {
			MemoryStream ms = new MemoryStream(zippedData);
			GZipInputStream compressedzipStream = new GZipInputStream(ms);
			MemoryStream outBuffer = new MemoryStream();
			// Reads 1024-byte blocks until Read returns 0 at end of stream, appending each to
			// outBuffer.
			byte[] block = new byte[1024];
			while (true)
			{
				int bytesRead = compressedzipStream.Read(block, 0, block.Length);
				if (bytesRead > 0)
					outBuffer.Write(block, 0, bytesRead);
				else
					break;
			}
			compressedzipStream.Close();
			return outBuffer.ToArray();
		}
	}
}
