/*
 * Android Java proxy that implements the IPingbackContext interface named in the constructor, so
 * Java code can ask Unity for pingback context values through these methods. Most getters forward
 * to the system info service, and getPlatformId asks PlatformManager.
 */
using UnityEngine;
using ValleTra;

namespace Pingback
{
    public class PingbackContext : AndroidJavaProxy
    {
        /// <summary>
        /// The interface name must match the Java interface exactly, because the proxy is bound to
        /// it by this string.
        /// </summary>
        public PingbackContext()
            : base("com.dordator.vr.pingback.common.IPingbackContext")
        {
        }

        /// <summary>
        /// getSid, getMode, getLang, getGpsString and getAndroidId all return the empty string.
        /// </summary>
        public string getSid()
        {
            return string.Empty;
        }

        public string getDordatorId()
        {
            return VRServiceManager.GetSystemInfoService().Qyid;
        }

        public string getMode()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns null, not an empty string, unlike the other fixed getters.
        /// </summary>
        public string getUid()
        {
            return null;
        }

        /// <summary>
        /// Fixed "-1", the same value BabelUtils.HU uses for a logged-out user.
        /// </summary>
        public string getHu()
        {
            return "-1";
        }

        public string getDfp()
        {
            return VRServiceManager.GetSystemInfoService().FingerPrint;
        }

        public string getParamKeyPhone()
        {
            return VRServiceManager.GetSystemInfoService().ChannelName;
        }

        public string getQyIdV2()
        {
            return VRServiceManager.GetSystemInfoService().Qyidv2;
        }

        public string getMacAddress()
        {
            return VRServiceManager.GetSystemInfoService().MacAddress;
        }

        public string getClientVersion()
        {
            return VRServiceManager.GetSystemInfoService().AppVersionName;
        }

        public string getLang()
        {
            return string.Empty;
        }

        public string getGpsString()
        {
            return string.Empty;
        }

        public string getPlatformId()
        {
            return PlatformManager.GetPTID();
        }

        public string getImei()
        {
            return VRServiceManager.GetSystemInfoService().GetIMEI(false);
        }

        public string getAndroidId()
        {
            return string.Empty;
        }
    }
}
