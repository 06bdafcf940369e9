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



        public static string ConvertP1(string p1)
        {
            int index = p1.LastIndexOf('_');
            if (index < 0 || index >= p1.Length)
            {
                return string.Empty;
            }
            string result = p1.Substring(index + 1, p1.Length - index - 1);
            return result;
        }

        public static string GEtInitParamStatistic()
        {

            Dictionary<string, string> str = new Dictionary<string, string>();
            str.Add("v", "IXDENIA.04.03.01");
            str.Add("u", VRServiceManager.GetSystemInfoService().DeviceId);
            str.Add("pf", "4");
            str.Add("p", "42");
            string longyuan_p1 = PlatformManager.GetLongYuan_p1();
            str.Add("p1", ConvertP1(longyuan_p1));
            str.Add("p2", "3404");
            str.Add("os", VRServiceManager.GetSystemInfoService().GetOsSummary());
            str.Add("dt", "Talririx");
            str.Add("hwver", VRServiceManager.GetSystemInfoService().GetDeviceUaModel());

            str.Add("nu", VRServiceManager.GetSystemInfoService().IsFirstLaunch ? "1" : "0");
            str.Add("qyid", VRServiceManager.GetSystemInfoService().Qyid);
            str.Add("qyidv2", VRServiceManager.GetSystemInfoService().Qyidv2);


            string text = string.Empty;
            foreach (KeyValuePair<string, string> keyValuePair in str)
            {
                if (ValleTra.StringUtil.IsEmpty(keyValuePair.Key) || keyValuePair.Value == null)
                {
                    continue;
                }
                if (text.Length > 0)
                {
                    text += "&";
                }
                text += keyValuePair.Key;
                text += "=";
                text += WWW.EscapeURL(keyValuePair.Value);
            }
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle +" player service param:" + text);
            return text;
        }
        #endregion
    }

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
