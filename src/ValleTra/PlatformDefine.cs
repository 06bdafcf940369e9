/*
 * Collects platform identifier strings as public static fields for comparing or passing platform
 * names; PlatformInputType declares no members.
 */
using UnityEngine;

namespace ValleTra
{
    /// <summary>
    /// Each value is a static string field rather than a const, so it is read at run time from this
    /// class.
    /// </summary>
    public class PlatformName {
        public static string PlatformFiresVR = "FiresVR";
        public static string PlatformGearVR = "GearVR";
        public static string PlatformGoogleVR = "GoogleVR";
        public static string PlatformGoogleiOSVR = "GoogleiOSVR";
        public static string PlatformGoogleVRPlugin = "PluginAndroid";
        public static string PlatformGoogleVRSpecialAllInOne = "SpecialAllInOneAndroid";
        public static string PlatformHuaweiVR = "HuaweiVR";
        public static string PlatformIdealensVR = "IdealensVR";
        public static string PlatformXiaoMiVR = "MiVR";
        public static string PlatformNibiruVR = "NibiruVR";
        public static string PlatformPicoVR = "PicoVR";
        public static string PlatformVivoVR = "VivoVR";
        public static string PlatformStormVR = "StormVR";
        public static string PlatformHTCVive = "HTCVive";
        public static string PlatformValleTra = "ValleTra";
        public static string PlatformPSVR = "PSVR";
    }

    /// <summary>
    /// Has no members and carries no data.
    /// </summary>
    public class PlatformInputType
    {}
}
