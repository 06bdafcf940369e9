/*
 * Bundle, asset and log-tag names for the detail selection view; its log tag matches the download
 * view's.
 */
namespace ValleTra.YKUI
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class YKVideoDetailConfig
    {
        public static string AbName = "yk_detailedSelection";
        public static string AssetName = "detailedSelection";
        public static string logTag = "view-videodetail->";
    }
}
