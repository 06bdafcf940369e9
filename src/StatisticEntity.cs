/*
 * Builds one statistics record as an ordered list of string key/value pairs. The parameterless
 * constructor stamps the current time and calls the virtual InitEntity, which appends the common
 * fields: app version, a random number, the statistics device id, the timestamp, the member type
 * string from the login service and the network type code. Subclasses for errors and performance
 * append their own fields after base() returns, so those always follow the common ones. The other
 * constructor wraps an existing list, and Timestamp then reads the time back lazily from its
 * "stime" pair. Records sort by timestamp, and static helpers turn StatisticDict ids into numeric
 * codes and read system info that LogUpload also reuses.
 */
using System;
using System.Collections.Generic;
using Passport;

/// <summary>
/// 该类表示单条埋点信息
/// </summary>
public class StatisticEntity : IComparable<StatisticEntity>
{
    /// <summary>
    /// Keeps insertion order and allows duplicate keys; nothing here merges or removes pairs.
    /// </summary>
    protected List<KeyValuePair<string, string>> mPropertyList;
    /// <summary>
    /// -1 means "not known yet"; the list-wrapping constructor leaves it at -1 so Timestamp parses
    /// it on first read.
    /// </summary>
    protected long mTimestamp = -1;

    public const string StatisticKeyTimestamp = "stime";

    public StatisticEntity()
    {
        mPropertyList = new List<KeyValuePair<string, string>>();
        // Must be set before InitEntity, which writes this value as the "stime" property.
        mTimestamp = ValleTra.TimerService.GetTimeStamp();
        // Virtual call from the constructor: an override runs before the derived constructor's
        // body, so it cannot use anything that constructor sets.
        InitEntity();
    }

    public StatisticEntity(List<KeyValuePair<string, string>> propertyList)
    {
        // Stores the given list itself, not a copy, and skips InitEntity, so no common fields or
        // timestamp are added.
        mPropertyList = propertyList;
    }

    public KeyValuePair<string, string>[] Properties
    {
        get
        {
            // Builds a new array on each read, so callers cannot change the stored list through
            // it.
            return mPropertyList.ToArray();
        }
    }

    public long Timestamp
    {
        get
        {
            // Only while unset: finds the first "stime" pair, parses it and caches the value. With
            // no such pair the value stays -1 and the scan repeats on every read; a non-numeric
            // value makes long.Parse throw.
            if (mTimestamp < 0)
            {
                foreach (var item in mPropertyList)
                {
                    if (item.Key == StatisticEntity.StatisticKeyTimestamp)
                    {
                        mTimestamp = long.Parse(item.Value);
                        break;
                    }
                }
            }
            return mTimestamp;
        }
    }

    protected virtual void InitEntity()
    {
        AddProperties("v", GetAppVersion());
        // A random integer, sent as text, under the key "rn".
        AddProperties("rn", UnityEngine.Util.GetRandomInt(int.MaxValue).ToString());
        AddProperties("de", ValleTra.VRServiceManager.GetSystemInfoService().StatisticGUID);
        AddProperties(StatisticEntity.StatisticKeyTimestamp, mTimestamp.ToString());
        // "hu" takes the member type list from GetHu; "net_work" takes the numeric network code
        // from GetNetworkInfoProperty, as text.
        AddProperties("hu", GetHu());
        AddProperties("net_work", GetNetworkInfoProperty().ToString());
    }

    protected string GetHu()
    {
        // Builds a comma-separated list of member type numbers in a fixed order: VR, sport normal,
        // sport super, then the base type. Each of the first three counts only when its status is
        // Valid, while the base type counts whenever IsBaseVip is true. A logged-in user with none
        // of them, or any logged-out user, gets the NotVip number alone.
        PassportUser pu = ValleTra.VRServiceManager.GetLoginService().GetPassportUser();
        string hu;
        bool bLogin = ValleTra.VRServiceManager.GetLoginService().IsLogin();
        if (bLogin)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (pu.IsVRVip() && pu.GetVRVipStatus() == EnumVipStatus.Valid)
            {
                sb.Append((int)EnumVipType.VRVip);
            }
            if (pu.IsSportNormalVip() && pu.GetSportNormalVipStatus() == EnumVipStatus.Valid)
            {
                // The comma goes only between entries, so the list never starts with one.
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                sb.Append((int)EnumVipType.SportNormalVip);
            }
            if (pu.IsSportSuperVip() && pu.GetSportSuperVipStatus() == EnumVipStatus.Valid)
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                sb.Append((int)EnumVipType.SportSuperVip);
            }
            if (pu.IsBaseVip())
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                sb.Append((int)pu.GetBaseVipType());
            }
            if (sb.Length == 0)
            {
                sb.Append((int)EnumVipType.NotVip);
            }
            hu = sb.ToString();
        }
        else
        {
            hu = ((int)EnumVipType.NotVip).ToString();
        }
        return hu;
    }

    protected string GetUtype()
    {
        // "0" when logged in, "-1" otherwise.
        bool bLogin = ValleTra.VRServiceManager.GetLoginService().IsLogin();
        if (bLogin)
        {
            return "0";
        }
        else
        {
            return "-1";
        }
    }

    public int CompareTo(StatisticEntity other)
    {
        if (other != null)
        {
            // Orders by timestamp, older first, via the difference cast to int; a null other ranks
            // below this record.
            return (int)(Timestamp - other.Timestamp);
        }
        else
        {
            return 1;
        }
    }

    protected void AddProperties(string propertyName, string propertyValue)
    {
        // Null and empty values both become the empty string, so no pair added here holds a null
        // value.
        if (string.IsNullOrEmpty(propertyValue))
        {
            propertyValue = string.Empty;
        }
        mPropertyList.Add(new KeyValuePair<string, string>(propertyName, propertyValue));
    }
    /// <summary>
    /// Adds the pair exactly as given, without the null handling AddProperties applies.
    /// </summary>
    protected void AddBabelProperties(KeyValuePair<string, string> item)
    {
        mPropertyList.Add(item);
    }

    /// <summary>
    /// Numeric pingback types keyed by StatisticDict event ids; read only through GetPingbackType.
    /// </summary>
    private static Dictionary<string, int> m_PingbackType = new Dictionary<string, int>()
    {
        { StatisticDict.EventAppStartupBegin, 3 }, // 启动开始
        { StatisticDict.EventAppStartupEnd, 4 }, // 启动结束
        { StatisticDict.EventAppDuration, 17 }, // 应用时长
        { StatisticDict.VideoPlayDuration, 13 }, // 视频播放完成时长
    };

    private static Dictionary<string, long> m_ErrorCode = new Dictionary<string, long>()
    {
        { StatisticDict.ErrorCrashCSharp, 10100 }, // C#未处理异常
        { StatisticDict.ErrorRegister, 20101 }, // 注册失败
        { StatisticDict.ErrorRecommend2D, 20102 }, // 获取冷启动推荐列表失败  
        { StatisticDict.TechDuration, 40000 },
    };

    /// <summary>
    /// Known event ids map through m_PingbackType, e.g. EventAppDuration gives 17; any other id,
    /// null included, returns -1.
    /// </summary>
    public static int GetPingbackType(string eventId)
    {
        int pingbackType = -1;
        switch (eventId)
        {
            // 启动开始
            case StatisticDict.EventAppStartupBegin:
                pingbackType = m_PingbackType[StatisticDict.EventAppStartupBegin];
                break;
            // 启动结束
            case StatisticDict.EventAppStartupEnd:
                pingbackType = m_PingbackType[StatisticDict.EventAppStartupEnd];
                break;
            // 应用时长
            case StatisticDict.EventAppDuration:
                pingbackType = m_PingbackType[StatisticDict.EventAppDuration];
                break;
            // 视频播放完成时长
            case StatisticDict.VideoPlayDuration:
                pingbackType = m_PingbackType[StatisticDict.VideoPlayDuration];
                break;
        }
        return pingbackType;
    }

    /// <summary>
    /// Known ids map through m_ErrorCode, e.g. ErrorRegister gives 20101; any other id returns 0.
    /// </summary>
    public static long GetErrorCode(string errorId)
    {
        long errorCode = 0;
        switch (errorId)
        {
            // C#未处理异常
            case StatisticDict.ErrorCrashCSharp:
                errorCode = m_ErrorCode[StatisticDict.ErrorCrashCSharp];
                break;
            // 注册失败
            case StatisticDict.ErrorRegister:
                errorCode = m_ErrorCode[StatisticDict.ErrorRegister];
                break;
            // 获取冷启动推荐列表失败  
            case StatisticDict.ErrorRecommend2D:
                errorCode = m_ErrorCode[StatisticDict.ErrorRecommend2D];
                break;
            case StatisticDict.TechDuration:
                errorCode = m_ErrorCode[StatisticDict.TechDuration];
                break;
        }
        return errorCode;
    }

    /// <summary>
    /// Turns the network name from the system info service into a code by exact, case-sensitive
    /// match: "WIFI" gives 1, "LTE" gives 14, and "IOS 3G" and "UMTS" both give 4. "Unknown" and
    /// any unmatched name give -1.
    /// </summary>
    public static int GetNetworkInfoProperty()
    {
        string networkInfo = ValleTra.VRServiceManager.GetSystemInfoService().NetworkInfo;

        int networkType = -1;
        switch (networkInfo)
        {
            case "WIFI":
                networkType = 1;
                break;
            case "GPRS":
                networkType = 2;
                break;
            case "EDGE":
                networkType = 3;
                break;
            case "IOS 3G":
            case "UMTS":
                networkType = 4;
                break;
            case "HSDPA":
                networkType = 5;
                break;
            case "HSUPA":
                networkType = 6;
                break;
            case "HSPA":
                networkType = 7;
                break;
            case "CDMA":
                networkType = 8;
                break;
            case "EVDO_0":
                networkType = 9;
                break;
            case "EVDO_A":
                networkType = 10;
                break;
            case "1xRTT":
                networkType = 11;
                break;
            case "HSPAP":
                networkType = 12;
                break;
            case "Ethernet":
                networkType = 13;
                break;
            case "LTE":
                networkType = 14;
                break;
            case "Unknown":
                networkType = -1;
                break;
            default:
                networkType = -1;
                break;
        }
        return networkType;
    }

    public static string GetAppVersion()
    {
        return ValleTra.VRServiceManager.GetSystemInfoService().AppVersionName;
    }

    /// <summary>
    /// "1" on the app's first launch, otherwise "0".
    /// </summary>
    public static string GetNu()
    {
        return ValleTra.VRServiceManager.GetSystemInfoService().IsFirstLaunch ? "1" : "0";
    }

    public static string GetAdPlt()
    {
        return ValleTra.VRServiceManager.GetSystemInfoService().GetAdPlt();
    }

    public static string GetAdCrid()
    {
        return ValleTra.VRServiceManager.GetSystemInfoService().GetAdCrid();
    }
}

/// <summary>
/// 错误类型的自定义属性
/// </summary>
class ErrorStatisticEntity : StatisticEntity
{
    /// <summary>
    /// Error fields come after the common fields added by base(); a null or empty title or content
    /// is stored as an empty string.
    /// </summary>
    public ErrorStatisticEntity(long errorCode, string errorTitle, string errorContent) :
        base()
    {
        AddProperties("ec", errorCode.ToString());
        AddProperties("excptnnm", errorTitle);
        AddProperties("errers", errorContent);
    }
}

/// <summary>
/// 性能类型的自定义属性
/// </summary>
class PerformanceStatisticEntity : StatisticEntity
{
    /// <summary>
    /// Carries the same three error fields as ErrorStatisticEntity, followed by the two performance
    /// values.
    /// </summary>
    public PerformanceStatisticEntity(long errorCode, string performance, string tm_performance, string errorTitle, string errorCodeContent) :
        base()
    {
        AddProperties("ec", errorCode.ToString());
        AddProperties("excptnnm", errorTitle);
        AddProperties("errers", errorCodeContent);
        AddProperties("perfor", performance);
        AddProperties("tm_perfor", tm_performance);
    }
}

/// <summary>
/// 性能2类型的自定义属性
/// </summary>
class Performance2StatisticEntity : StatisticEntity
{
    /// <summary>
    /// perf_type is fixed at "1". The float values use float.ToString, which formats with the
    /// current culture.
    /// </summary>
    public Performance2StatisticEntity(string context, float fps, float memUnityReserved, float memUnityAlloc, float memMonoHeap, float memMonoUsed) :
        base()
    {
        AddProperties("perf_type", "1");
        AddProperties("nu", GetNu());
        AddProperties("dfp", ValleTra.VRServiceManager.GetSystemInfoService().FingerPrint);
        AddProperties("context", context);
        AddProperties("fps", fps.ToString());
        AddProperties("mem_u_alloc", memUnityReserved.ToString());
        AddProperties("mem_u_used", memUnityAlloc.ToString());
        AddProperties("mem_m_alloc", memMonoHeap.ToString());
        AddProperties("mem_m_used", memMonoUsed.ToString());
    }
}
