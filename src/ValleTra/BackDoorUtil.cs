/*
 * Keeps two debug settings in PlayerPrefs: a pingback mode from 1 to 6 and a server index. The
 * mode values match PingBackType and the PingbackTips entries in order. The getters read the
 * stored value on every call, so a change made by a setter shows up on the next read.
 */
using UnityEngine;


namespace ValleTra
{
    class BackDoorUtil
    {
        public static string TAG = "BackDoorUtil";
        private static string[] PingbackTips = {
            "正式后台，缓存发送",
            "测试后台，缓存发送",
            "正式后台，即时发送",
            "测试后台，即时发送",
            "QA工具，缓存发送",
            "QA工具，及时发送"
        };

        public enum PingBackType
        {
            Release_Cache = 1,
            Debug_Cache = 2,
            Release_NoCache = 3,
            Debug_NoCache = 4,
            QA_Tools_Cache = 5,
            QA_Tools_NoCache = 6
        }

        public static bool IsPingbackDebug()
        {
            // An unset value defaults to 1, Release_Cache; 2 and 4 are the two Debug members.
            int pingbackMode = PlayerPrefs.GetInt("pref_backdoor_pingback", 1);
            return (pingbackMode == 2 || pingbackMode == 4);
        }

        public static bool IsPingbackUseCache()
        {
            int pingbackMode = PlayerPrefs.GetInt("pref_backdoor_pingback", 1);
            // True for the three *_Cache members: 1, 2 and 5.
            return (pingbackMode == 2 || pingbackMode == 1 || pingbackMode == 5);
        }

        public static bool IsPingbackQATools()
        {
            int pingbackMode = PlayerPrefs.GetInt("pref_backdoor_pingback", 1);
            return (pingbackMode == 5 || pingbackMode == 6);
        }

        public static string GetPingBackTips()
        {
            int pingbackMode = PlayerPrefs.GetInt("pref_backdoor_pingback", 1);
            // Mode n maps to entry n-1; a stored value outside 1 to 6 throws
            // IndexOutOfRangeException.
            return PingbackTips[pingbackMode - 1];
        }

        public static void SetPingbackMode(PingBackType mode)
        {
            PlayerPrefs.SetInt("pref_backdoor_pingback", (int)mode);
            UnityEngine.Util.Toast(string.Format("【 当前统计模式为 】" + PingbackTips[(int)mode - 1]));
        }

        public static void SwitchServer(uint newServerIndex)
        {
            uint oldServerIndex = (uint)GetServerIndex();
            // The comparison uses GetServerIndex, so with nothing stored and debugmode on, asking
            // for index 1 reports that it is already set and stores nothing.
            if (oldServerIndex == newServerIndex)
            {
                string tips = "当前ServerIndex已经为" + newServerIndex;
                new Toast(YKUI.YKPageType.None).Show(tips, false, ToastStyleEnum.Normal);
            }
            else
            {
                SetServerIndex((int)newServerIndex);

                string strTips = "切换成功，请重启App";
                new Toast(YKUI.YKPageType.None).Show(strTips, false, ToastStyleEnum.Normal);
            }
        }

        public static int GetServerIndex()
        {
            int v = PlayerPrefs.GetInt("pref_backdoor_server", 0);
            // A stored 0 is read as 1 when the debug key debugmode is on; other stored values are
            // returned unchanged.
            if(v == 0 && YKDebugerConfig.GetInstance().GetDebugKey("debugmode"))
            {
                v = 1;
            }
            return v;
        }

        public static void SetServerIndex(int serverIdx)
        {
            PlayerPrefs.SetInt("pref_backdoor_server", serverIdx);
        }
    }
}
