/*
 * PrefsKey names the PlayerPrefs keys, and PrefsManager is a lazily created singleton whose
 * methods each read or write one of them through PlayerPrefs on every call. Flags are stored as
 * ints, and long timestamps are stored as strings because PlayerPrefs has no long type.
 */
using UnityEngine;

class PrefsKey {
    public const string TalriRix_First_Enter_SelectFilm = "TalriRix_First_Enter_SelectFilm";
    public const string HAS_BI_DISLIKE_GUIDE_SHOWN = "has_Bi_dislike_guide_shown";

    public const string First_Launch_Time = "First_Launch_Time";//控制免责声明
    public const string HasLaunched = "HasLaunched";
    public const string GetCBPermission = "GetCBPermission";
    public const string FIRST_INTO_YK = "first_into_yk";
    public const string GetStartPermission = "GetStartPermission";
    public const string GetBoolPermission = "GetBoolPermission";
    public const string HAS_HistoryPageGuideMethod = "HAS_HistoryPageGuideMethod";

}

/// <summary>
/// 保存一些每次运行都会被读取的数据，避免一直重头访问PlayerPrefs
/// </summary>
public class PrefsManager
{
    private static PrefsManager _mgr;
    public PrefsManager()
    {
    }

    /// <summary>
    /// Created on first access and then reused; the public constructor still allows separate
    /// instances.
    /// </summary>
    public static PrefsManager GetInstance
    {
        get
        {
            if (_mgr == null)
            {
                _mgr = new PrefsManager();
            }
            return _mgr;
        }
    }



    public bool GetIsFirstEnterSelectFilm() {
        // A missing key counts as a first entry, and so does a stored 0; only the 1 written by
        // TriggerFirstEnterSelectFilm makes this false.
        if (PlayerPrefs.HasKey(PrefsKey.TalriRix_First_Enter_SelectFilm)) {
            return PlayerPrefs.GetInt(PrefsKey.TalriRix_First_Enter_SelectFilm) == 0;
        }
        return true;
    }

    public void TriggerFirstEnterSelectFilm() {
        PlayerPrefs.SetInt(PrefsKey.TalriRix_First_Enter_SelectFilm, 1);
    }

    public bool HasBiDislikeGuideShown() {
        // GetInt returns 0 for a missing key, so this is false until SetBiDislikeGuideShown stores
        // 1.
        var value = PlayerPrefs.GetInt(PrefsKey.HAS_BI_DISLIKE_GUIDE_SHOWN);
        return value == 1;
    }

    public void SetBiDislikeGuideShown() {
        PlayerPrefs.SetInt(PrefsKey.HAS_BI_DISLIKE_GUIDE_SHOWN, 1);
    }

    //存储免责声明的存储时间
    public void SetFirstLaunchTime(long launchTime)
    {
        // The long is written as its decimal string and read back with long.Parse.
        PlayerPrefs.SetString(PrefsKey.First_Launch_Time, launchTime.ToString());
    }

    /// <summary>
    /// 获取免责声明时间
    /// </summary>
    /// <returns></returns>
    public long GetFirstLaunchTime()
    {
        // A missing key falls back to "0" and yields 0; a stored string that is not an integer
        // makes long.Parse throw a FormatException.
        return long.Parse(PlayerPrefs.GetString(PrefsKey.First_Launch_Time, "0"));
    }


    //控制免责声明
    public int GetHasLaunched() {
        // Returns 0 until SetLaunched stores 1.
        return PlayerPrefs.GetInt(PrefsKey.HasLaunched, 0);
    }

    public void SetLaunched()
    {
        PlayerPrefs.SetInt(PrefsKey.HasLaunched, 1);
    }

    //这是预防获取记录权限时间超过半个小时，强制执行回调的不做存储
    public void SetGetCBPermissionTime(long launchTime)
    {
        PlayerPrefs.SetString(PrefsKey.GetCBPermission, launchTime.ToString());
    }

    public long GetGetCBPermissionTime() {
        // Same string-to-long round trip as GetFirstLaunchTime, with 0 when nothing has been
        // stored.
        return long.Parse(PlayerPrefs.GetString(PrefsKey.GetCBPermission, "0"));
    }

    public void SetFirstIntoYK()
    {
        PlayerPrefs.SetInt(PrefsKey.FIRST_INTO_YK, 1);
    }

    public bool IsFirstIntoYK()
    {
        // True until SetFirstIntoYK stores 1.
        return 0 == PlayerPrefs.GetInt(PrefsKey.FIRST_INTO_YK, 0);
    }

    //这是存储申请权限开始时间的时间的
    public void SetStartCBPermissionTime(long launchTime)
    {
        PlayerPrefs.SetString(PrefsKey.GetStartPermission, launchTime.ToString());
    }
    public long GetStartCBPermissionTime() {
        return long.Parse(PlayerPrefs.GetString(PrefsKey.GetStartPermission, "0"));
    }

    /// <summary>
    /// Only tests that the start-time key exists, not what it holds.
    /// </summary>
    public bool HasCBPermissionTime(){
        return PlayerPrefs.HasKey(PrefsKey.GetStartPermission);
    }

    public void SetCBPermission(int hasPermission)
    {
        PlayerPrefs.SetInt(PrefsKey.GetBoolPermission, hasPermission);
    }
    public int GetCBPermission()
    {
        // Returns 0 when SetCBPermission has never been called.
        return PlayerPrefs.GetInt(PrefsKey.GetBoolPermission, 0);
    }

	/// <summary>
	/// HasKey separates a stored 0 from a missing key, which GetHistoryPageGuideMethod cannot do
	/// because both read as 0.
	/// </summary>
	public bool HasHistoryPageGuideMethod() {
		return PlayerPrefs.HasKey(PrefsKey.HAS_HistoryPageGuideMethod);
	}

	public void SetHistoryPageGuideMethod(int method) {
		PlayerPrefs.SetInt(PrefsKey.HAS_HistoryPageGuideMethod, method);
	}

	public int GetHistoryPageGuideMethod() {
		return PlayerPrefs.GetInt(PrefsKey.HAS_HistoryPageGuideMethod);
	}

}
