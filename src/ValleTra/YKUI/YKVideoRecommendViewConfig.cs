/*
 * Bundle, asset and log-tag names for the video recommendation view, each held as a static string.
 */
namespace ValleTra.YKUI
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class YKVideoRecommendViewConfig
    {
        public static string AbName = "yk_recommend";
        public static string AssetName = "recommend";
        public static string logTag = "view-videorecommend->";
    }
}
