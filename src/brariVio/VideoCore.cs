/*
 * Holds static playback configuration and debug account fields. It builds the URL-style parameter
 * string that is logged as the player service parameters, and it names the tag strings the video
 * code logs under. Apart from the system info and platform lookups, the work here is plain string
 * handling.
 */
using System;
using System.Collections.Generic;
using ValleTra;
using UnityEngine;


namespace  brariVio
{
	public static class VideoPlayConfig
	{
		public static string apiKey = "YOUR_API_KEY";

		public static string debugUid = "YOUR_DEBUG_UID";

		public static string debugAuthcookieKey = "YOUR_DEBUG_AUTHCOOKIE";

		public static int debugUserVipType;

		public static int debugUserStatus = 1;
        #region Convert param



        /// <summary>
        /// Returns the text after the last underscore, or an empty string when there is none.
        /// Examples: "a_b_c" gives "c", "abc" gives "", and "abc_" gives "" because the substring
        /// length works out to zero. p1 must not be null.
        /// </summary>
        public static string ConvertP1(string p1)
        {
            int index = p1.LastIndexOf('_');
            if (index < 0 || index >= p1.Length)
            {
                return string.Empty;
            }
            return p1.Substring(index + 1, p1.Length - index - 1);
        }

        /// <summary>
        /// Joins key=value pairs with "&amp;". Each value is URL-escaped and keys go in as written.
        /// Pairs with an empty key or a null value are dropped, but an empty value still yields
        /// "key=". Example: pairs pf=4 then p=42 give "pf=4&amp;p=42".
        /// </summary>
        public static string GEtInitParamStatistic()
        {

            Dictionary<string, string> paramPairs = new Dictionary<string, string>();
            paramPairs.Add("v", "IXDENIA.04.03.01");
            paramPairs.Add("u", VRServiceManager.GetSystemInfoService().DeviceId);
            paramPairs.Add("pf", "4");
            paramPairs.Add("p", "42");
            paramPairs.Add("p1", ConvertP1(PlatformManager.GetLongYuan_p1()));
            paramPairs.Add("p2", "3404");
            paramPairs.Add("os", VRServiceManager.GetSystemInfoService().GetOsSummary());
            paramPairs.Add("dt", "Talririx");
            paramPairs.Add("hwver", VRServiceManager.GetSystemInfoService().GetDeviceUaModel());

            paramPairs.Add("nu", VRServiceManager.GetSystemInfoService().IsFirstLaunch ? "1" : "0");
            paramPairs.Add("qyid", VRServiceManager.GetSystemInfoService().Qyid);
            paramPairs.Add("qyidv2", VRServiceManager.GetSystemInfoService().Qyidv2);


            string initParams = string.Empty;
            foreach (KeyValuePair<string, string> keyValuePair in paramPairs)
            {
                if (ValleTra.StringUtil.IsEmpty(keyValuePair.Key) || keyValuePair.Value == null)
                {
                    continue;
                }
                // The separator is written before every kept pair except the first, so the result
                // never starts or ends with "&".
                if (initParams.Length > 0)
                {
                    initParams += "&";
                }
                initParams += keyValuePair.Key;
                initParams += "=";
                initParams += WWW.EscapeURL(keyValuePair.Value);
            }
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle +" player service param:" + initParams);
            return initParams;
        }
        #endregion
    }

    /// <summary>
    /// These are tag strings passed to log calls to mark which video area a line comes from.
    /// </summary>
    public static class DebugPrefix
    {
        public static string s_videoMoudle = "YK_DORDATORVideoCore";
        public static string s_videodebugMoreLog = "YK_DORDATORVideo_Core";
        public static string s_video8K = "8KCore";
        public static string s_videoModuleCppVideo = "YK_DORDATORVideoNativeCore";
        public static string s_videoService = "YK_DORDATORVideoService";
        public static string s_videoPlaneHandler = "YK_DORDATORVideoRenderHandler";
        public static string s_videoRender = "YK_Render";
        public static string s_videoStream = "YK_BitStream";
    }
}
