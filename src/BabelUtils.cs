/*
 * Static helpers that each return one key and value for the Babel statistics payload. They read
 * device data from the system info service, login state from the login service, time from
 * TimerService, and screen size or language from Unity. BabelBaseStatisticWorker writes P1, P2, U,
 * PU and Qyidv2 as its default properties through StatisticWorker.WriteBabelProperties. Only P2
 * and RE cache their results in static fields. Every other helper reads its source again on each
 * call, so login state, timestamps and random numbers can differ between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ValleTra;

public class BabelUtils
{
    /// <summary>
    /// Screen size text cached by RE, built on the first call that finds it null or empty.
    /// </summary>
    private static string _re;

    /// <summary>
    /// The value comes from PlatformManager.GetLongYuan_p1 on each call.
    /// </summary>
    public static KeyValuePair<string, string> P1()
    {
        return new KeyValuePair<string, string>("p1", PlatformManager.GetLongYuan_p1());
    }

    /// <summary>
    /// Cached p2 code, where null means not yet computed. An unmatched prefix caches the empty
    /// string, which is not null, so the lookup runs only once for the life of the static field.
    /// </summary>
    private static string mP2 = null;

    public static KeyValuePair<string, string> P2()
    {
        if (mP2 == null)
        {
            string client_ver = VRServiceManager.GetSystemInfoService().AppVersionNameWithChannel;
            // Takes the first two characters of AppVersionNameWithChannel, so that string must
            // have at least two characters or Substring throws. Example: a version starting with
            // "CK" yields p2 "3402"; any prefix other than CB, CK, CJ or YK yields an empty value.
            string versionHead = client_ver.Substring(0, 2);

            if ("CB".Equals(versionHead))
            {
                mP2 = "3401";
            }
            else if ("CK".Equals(versionHead))
            {
                mP2 = "3402";
            }
            else if ("CJ".Equals(versionHead))
            {
                mP2 = "3403";
            }
            else if ("YK".Equals(versionHead))
            {
                mP2 = "3404";
            }
            else
            {
                mP2 = string.Empty;
            }
        }
        return new KeyValuePair<string, string>("p2", mP2);
    }

    public static KeyValuePair<string, string> U()
    {
        return new KeyValuePair<string, string>("u", VRServiceManager.GetSystemInfoService().DeviceId);
    }

    /// <summary>
    /// A logged-in user gives the passport user's uid; otherwise the value is the literal "0".
    /// </summary>
    public static KeyValuePair<string, string> PU()
    {
        bool isLogin = VRServiceManager.GetLoginService().IsLogin();
        if (isLogin)
        {
            string pu = VRServiceManager.GetLoginService().GetPassportUser().GetUserUid();
            return new KeyValuePair<string, string>("pu", pu);
        }
        else
        {
            return new KeyValuePair<string, string>("pu", "0");
        }
    }

    /// <summary>
    /// A fresh number from Util.GetRandomInt(int.MaxValue) on each call, sent as decimal text.
    /// </summary>
    public static KeyValuePair<string, string> RN()
    {
        return new KeyValuePair<string, string>("rn", Util.GetRandomInt(int.MaxValue).ToString());
    }

    public static KeyValuePair<string, string> TM()
    {
        // Always the constant "0", not a real time.
        return new KeyValuePair<string, string>("tm", "0");
    }

    public static KeyValuePair<string, string> RID()
    {
        return new KeyValuePair<string, string>("rid", VRServiceManager.GetSystemInfoService().GetRID());
    }

    public static KeyValuePair<string, string> IQID()
    {
        return new KeyValuePair<string, string>("iqid", VRServiceManager.GetSystemInfoService().GetIQID());
    }

    public static KeyValuePair<string, string> MKEY()
    {
        return new KeyValuePair<string, string>("mkey", VRServiceManager.GetSystemInfoService().ChannelName);
    }

    public static KeyValuePair<string, string> BIQID()
    {
        return new KeyValuePair<string, string>("biqid", VRServiceManager.GetSystemInfoService().GetBIQID());
    }

    /// <summary>
    /// A null or empty WifiMac becomes the empty string; otherwise every colon is replaced by Z, so
    /// aa:bb:cc becomes aaZbbZcc.
    /// </summary>
    public static KeyValuePair<string, string> WifiMac()
    {
        string wifiMac = string.Empty;
        if (string.IsNullOrEmpty(VRServiceManager.GetSystemInfoService().WifiMac))
        {
            wifiMac = string.Empty;
        }
        else
        {
            wifiMac = VRServiceManager.GetSystemInfoService().WifiMac;
        }

        return new KeyValuePair<string, string>("wifimac", wifiMac.Replace(':', 'Z'));
    }

    public static KeyValuePair<string, string> V()
    {
        return new KeyValuePair<string, string>("v", VRServiceManager.GetSystemInfoService().AppVersionName);
    }

    public static KeyValuePair<string, string> DE()
    {
        return new KeyValuePair<string, string>("de", VRServiceManager.GetSystemInfoService().StatisticGUID);
    }

    /// <summary>
    /// For a logged-in user, builds a comma-separated list of membership codes in a fixed order: VR
    /// VIP (50), sport normal (14), sport super (18), then the integer value of the base VIP type.
    /// Each of the first three counts only while its status is Valid. Example: a valid VR VIP who
    /// also holds a valid sport super membership gives "50,18". A logged-out user, or one who
    /// matches nothing, gives "-1".
    /// </summary>
    public static KeyValuePair<string, string> HU()
    {
        Passport.PassportUser user = VRServiceManager.GetLoginService().GetPassportUser();
        string hu;
        if (VRServiceManager.GetLoginService().IsLogin())
        {
            var sb = new StringBuilder();
            if (user.IsVRVip() && user.GetVRVipStatus() == EnumVipStatus.Valid)
            {
                sb.Append(50);
            }

            //体育会员/泛体育会影
            if (user.IsSportNormalVip() && user.GetSportNormalVipStatus() == EnumVipStatus.Valid)
            {
                // The comma is added only when a code is already present, so the list never starts
                // with a separator.
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }

                sb.Append(14);
            }
            
            if (user.IsSportSuperVip() && user.GetSportSuperVipStatus() == EnumVipStatus.Valid)
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }

                sb.Append(18);
            }
            
            //VIP会员
            if (user.IsBaseVip())
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }

                sb.Append((int) user.GetBaseVipType());
            }
            
            if (sb.Length == 0)
            {
                sb.Append("-1");
            }

            hu = sb.ToString();
        }
        else
        {
            hu = "-1";
        }

        return new KeyValuePair<string, string>("hu", hu);
    }

    public static KeyValuePair<string, string> OS()
    {
        return new KeyValuePair<string, string>("os", VRServiceManager.GetSystemInfoService().GetOsSummary());
    }

    /// <summary>
    /// Joins Unity's Screen width and height with an asterisk, for example 1920*1080. The value is
    /// computed once and reused even if the screen size changes later.
    /// </summary>
    public static KeyValuePair<string, string> RE()
    {
        if (string.IsNullOrEmpty(_re))
        {
            _re = string.Format("{0}*{1}", Screen.width, Screen.height);
        }

        return new KeyValuePair<string, string>("re", _re);
    }

    public static KeyValuePair<string, string> DFP()
    {
        String dfp = VRServiceManager.GetSystemInfoService().FingerPrint;
        return new KeyValuePair<string, string>("dfp", dfp);
    }

    public static KeyValuePair<string, string> OSV()
    {
        return new KeyValuePair<string, string>("osv", VRServiceManager.GetSystemInfoService().GetOsRelease());
    }

    public static KeyValuePair<string, string> PBV()
    {
        // Fixed value "2.0" on every call.
        return new KeyValuePair<string, string>("pbv", "2.0");
    }

    public static KeyValuePair<string, string> SID()
    {
        return new KeyValuePair<string, string>("sid", VRServiceManager.GetSystemInfoService().GetSid());
    }

    /// <summary>
    /// Maps the NetworkInfo text to a NetWorkType and sends the enum's integer value as text. A
    /// null string, "Unknown", or any text not listed stays unknow. "IOS 3G" and "UMTS" both map to
    /// UMTS, and "EDGE" maps to the DEGE member.
    /// </summary>
    public static KeyValuePair<string, string> NTWK()
    {
        string netWorkInfo = VRServiceManager.GetSystemInfoService().NetworkInfo;
        NetWorkType netWorkType = NetWorkType.unknow;
        if (netWorkInfo != null)
        {
            netWorkType = NetWorkType.unknow;
            switch (netWorkInfo)
            {
                case "WIFI":
                    netWorkType = NetWorkType.WIFI;
                    break;
                case "GPRS":
                    netWorkType = NetWorkType.GPRS;
                    break;
                case "EDGE":
                    netWorkType = NetWorkType.DEGE;
                    break;
                case "IOS 3G":
                    netWorkType = NetWorkType.UMTS;
                    break;
                case "UMTS":
                    netWorkType = NetWorkType.UMTS;
                    break;
                case "HSDPA":
                    netWorkType = NetWorkType.HSDPA;
                    break;
                case "HSUPA":
                    netWorkType = NetWorkType.HSUPA;
                    break;
                case "HSPA":
                    netWorkType = NetWorkType.HSPA;
                    break;
                case "CDMA":
                    netWorkType = NetWorkType.CDMA;
                    break;
                case "EVDO_0":
                    netWorkType = NetWorkType.EVDO_0;
                    break;
                case "EVDO_A":
                    netWorkType = NetWorkType.EVDO_A;
                    break;
                case "1xRTT":
                    netWorkType = NetWorkType.NET_1xRTT;
                    break;
                case "HSPAP":
                    netWorkType = NetWorkType.HSPAP;
                    break;
                case "Ethernet":
                    netWorkType = NetWorkType.Ethernet;
                    break;
                case "LTE":
                    netWorkType = NetWorkType.LTE;
                    break;
                case "Unknown":
                    netWorkType = NetWorkType.unknow;
                    break;
            }
        }

        return new KeyValuePair<string, string>("ntwk", ((int) netWorkType).ToString());
    }

    /// <summary>
    /// Fixed empty value. FKEY, PushId and Inistype below are empty too, and Rswitch is fixed at
    /// "0".
    /// </summary>
    public static KeyValuePair<string, string> TERM()
    {
        return new KeyValuePair<string, string>("term", string.Empty);
    }

    public static KeyValuePair<string, string> MODEL()
    {
        return new KeyValuePair<string, string>("model", VRServiceManager.GetSystemInfoService().GetDeviceUaModel());
    }

    public static KeyValuePair<string, string> STIME()
    {
        return new KeyValuePair<string, string>("stime", TimerService.GetTimeStamp().ToString());
    }

    /// <summary>
    /// Sends the same FingerPrint value that DFP sends under the dfp key.
    /// </summary>
    public static KeyValuePair<string, string> UNICO()
    {
        return new KeyValuePair<string, string>("unico", VRServiceManager.GetSystemInfoService().FingerPrint);
    }

    public static KeyValuePair<string, string> MOD()
    {
        // Always the cn_s constant from Mod.
        return new KeyValuePair<string, string>("mod", Mod.cn_s);
    }

    public static KeyValuePair<string, string> FKEY()
    {
        return new KeyValuePair<string, string>("fkey", string.Empty);
    }

    public static KeyValuePair<string, string> IMEI()
    {
        return new KeyValuePair<string, string>("imei", VRServiceManager.GetSystemInfoService().GetIMEI(false));
    }

    /// <summary>
    /// "0" when logged in, "-1" otherwise.
    /// </summary>
    public static KeyValuePair<string, string> UTYPE()
    {
        bool isLogin = VRServiceManager.GetLoginService().IsLogin();
        if (isLogin)
        {
            return new KeyValuePair<string, string>("utype", 0.ToString());
        }
        else
        {
            return new KeyValuePair<string, string>("utype", (-1).ToString());
        }
    }

    public static KeyValuePair<string, string> PushId()
    {
        return new KeyValuePair<string, string>("pushid", string.Empty);
    }

    public static KeyValuePair<string, string> Inistype()
    {
        return new KeyValuePair<string, string>("inistype", string.Empty);
    }

    public static KeyValuePair<string, string> Rswitch()
    {
        return new KeyValuePair<string, string>("r_switch", "0");
    }

    public static KeyValuePair<string, string> AndroidId()
    {
        return new KeyValuePair<string, string>("android_id", VRServiceManager.GetSystemInfoService().GetAndroidId);
    }

    public static KeyValuePair<string, string> MacAddress()
    {
        return new KeyValuePair<string, string>("mac_address", VRServiceManager.GetSystemInfoService().MacAddress);
    }

    public static KeyValuePair<string, string> Qyidv2()
    {
        return new KeyValuePair<string, string>("qyidv2", VRServiceManager.GetSystemInfoService().Qyidv2);
    }

    /// <summary>
    /// A per-call identifier: "u" plus the timestamp plus a random number, hashed with MD5 and
    /// lower-cased. Example: timestamp 1000 and random 42 hash the text u100042.
    /// </summary>
    public static KeyValuePair<string, string> CE()
    {
        string time = "u" + TimerService.GetTimeStamp() + Util.GetRandomInt(int.MaxValue);
        return new KeyValuePair<string, string>("ce", StringUtil.GetMd5Str(time).ToLower());
    }

    /// <summary>
    /// A null or empty MacAddress gives an empty value; otherwise colons become dashes, so aa:bb:cc
    /// gives aa-bb-cc.
    /// </summary>
    public static KeyValuePair<string, string> WSC_SM()
    {
        String macAddress = VRServiceManager.GetSystemInfoService().MacAddress;
        if (string.IsNullOrEmpty(macAddress))
        {
            return new KeyValuePair<string, string>("wsc_sm", string.Empty);
        }

        return new KeyValuePair<string, string>("wsc_sm", macAddress.Replace(':', '-'));
    }

    public static KeyValuePair<string, string> WSC_IIP()
    {
        String ip = VRServiceManager.GetSystemInfoService().GetIP();
        return new KeyValuePair<string, string>("wsc_iip", ip);
    }

    /// <summary>
    /// Any of Unity's three Chinese system languages gives "cn"; every other language gives "en".
    /// </summary>
    public static KeyValuePair<string, string> WSC_OSL()
    {
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified ||
            Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            return new KeyValuePair<string, string>("wsc_osl", "cn");
        }

        return new KeyValuePair<string, string>("wsc_osl", "en");
    }
}
