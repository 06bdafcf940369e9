/*
 * Bundle, asset and log-tag names for the sports live chat panel, loaded from the yk_sport bundle.
 */
namespace ValleTra.YKUI
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class YKVideoSprotLiveChatViewConfig
    {
        public static string AbName = "yk_sport";
        public static string AssetName = "SportsLiveChatPanel";
        public static string logTag = "view-SportsLiveChat->";
    }
}
