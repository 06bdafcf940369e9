/*
 * Bundle, asset and log-tag names for the video play view, read by YKVideoPlayView's AbName and
 * AssetName.
 */
namespace ValleTra.YKUI
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class YKVideoPlayViewConfig
    {
        public static string AbName = "yk_videoplay";
        public static string AssetName = "YKVideoPlay";
        public static string logTag = "view-videoplay";
    }
}
