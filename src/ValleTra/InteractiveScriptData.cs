/*
 * Holds a url, a data object and an EunZipError code together.
 */
namespace ValleTra
{
	public class InteractiveScriptData
	{
		public string url;
		public object data;
		public EunZipError errorCode;
	}
}
