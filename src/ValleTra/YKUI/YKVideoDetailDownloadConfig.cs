/*
 * Bundle, asset and log-tag names for the detail download view, reusing the detail view's log tag.
 */
namespace ValleTra.YKUI
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class YKVideoDetailDownloadConfig
    {
        public static string AbName = "yk_detailedSelectionDownload";
        public static string AssetName = "detailedDownload";
        public static string logTag = "view-videodetail->";
    }
}
