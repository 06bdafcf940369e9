/*
 * Bundle, asset and log-tag names for the branch choice panel, which shares its bundle with the
 * interactive popup.
 */
namespace ValleTra.YKUI
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class YKVideoBranchViewConfig
    {
        public static string AbName = "yk_InteractiveVideo";
        public static string AssetName = "YKVideoBranchChoicePanel";
        public static string logTag = "view-branch->";
    }
}
