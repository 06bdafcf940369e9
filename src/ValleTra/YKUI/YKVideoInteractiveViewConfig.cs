/*
 * Bundle, asset and log-tag names for the interactive popup panel, loaded from the same bundle as
 * the branch panel.
 */
namespace ValleTra.YKUI
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class YKVideoInteractiveViewConfig
    {
        public static string AbName = "yk_InteractiveVideo";
        public static string AssetName = "YKVideoInteractivePopupPanel";
        public static string logTag = "view-interactive->";
    }
}
