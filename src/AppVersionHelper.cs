/*
 * Decides at startup whether the app was upgraded by comparing the version name stored in
 * PlayerPrefs with the one reported by the system info service. Init loads the saved record,
 * builds the current one and compares the numeric parts of the two names. It stores the current
 * record and calls OnUpgrade only when the saved version is strictly lower. Otherwise it calls
 * NoChange, and writes the current record only when nothing was stored yet. Subclasses supply both
 * callbacks, and AppVersionService is a singleton whose callbacks do nothing.
 */
using System;
using UnityEngine;
using ValleTra;

/// <summary>
/// 版本更新。
/// 对比保存的版本号和应用当前版本号，当变化时触发 OnUpgrade 回调。
/// </summary>
public abstract class AppVersionHelper
{
    private const string TAG = "AppVersionHelper";

    // key 不能更改、或添加前缀，因为已上传应用市场
    private const string PREFS_KEY = "AppVersion";

    protected abstract void OnUpgrade(AppVersionInfo before, AppVersionInfo now);
    protected abstract void NoChange(AppVersionInfo current);

    protected AppVersionHelper()
    {
    }

    /// <summary>
    /// Any exception from loading, comparing or the callbacks is logged and swallowed, so a failure
    /// never reaches the caller and may mean neither callback runs.
    /// </summary>
    public void Init()
    {
        try
        {
            AppVersionInfo saved = LoadSavedVersionInfo();
            AppVersionInfo current = GetCurrentVersionInfo();

            if (CheckUpgrade(saved, current))
            {
                DordatorLog.LogDebug(TAG, "AppVersionHelper#Init: OnUpgrade, saved=" + saved + "; current=" + current);
                // Saving before OnUpgrade records the upgrade even if the callback throws, so
                // OnUpgrade fires at most once per version change.
                SaveVersionInfo(current);
                OnUpgrade(saved, current);
            }
            else
            {
                DordatorLog.LogDebug(TAG, "AppVersionHelper#Init: NoChange, current=" + current);
                // On first launch saved is null, CheckUpgrade returns false and the current
                // version is stored here. A downgrade also lands in this branch but keeps the
                // higher saved version.
                if (saved == null)
                {
                    DordatorLog.LogDebug(TAG, "AppVersionHelper#Init: saved is null, SaveVersionInfo");
                    SaveVersionInfo(current);
                }
                NoChange(current);
            }
        }
        catch (Exception ex)
        {
            DordatorLog.LogError(TAG, ex.ToString());
        }
    }

    /// <summary>
    /// True only when both records exist and saved is strictly lower. For example, numeric parts
    /// "1.2" against "1.10" compare 2 with 10 and return true; an equal or lower current version
    /// returns false.
    /// </summary>
    private bool CheckUpgrade(AppVersionInfo saved, AppVersionInfo current)
    {
        if (saved == null || current == null)
        {
            return false;
        }
        string numSaved = GetNumVersion(saved.VersionName);
        string numCurrent = GetNumVersion(current.VersionName);
        // This compares each '.'-separated part as a number when both parts are numeric.
        int cmp = CompareNumVersion(numSaved, numCurrent);
        return cmp < 0;
    }

    /// <summary>
    /// Missing trailing parts count as "0", so "1.2" equals "1.2.0", and "1.2" against "1.2.1"
    /// returns a negative value at the third part. The first part that differs decides the sign.
    /// </summary>
    private static int CompareNumVersion(string a, string b)
    {
        string[] pa = a.Split('.'), pb = b.Split('.');
        for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
        {
            string sa = i < pa.Length ? pa[i] : "0";
            string sb = i < pb.Length ? pb[i] : "0";
            int na, nb, c;
            if (int.TryParse(sa, out na) && int.TryParse(sb, out nb))
            {
                c = na.CompareTo(nb);
            }
            else
            {
                c = string.CompareOrdinal(sa, sb);
            }
            if (c != 0)
            {
                return c;
            }
        }
        return 0;
    }

    /// <summary>
    /// Keeps the text after the first '.' and before the first '(', so "X.8.5.0(ch)" gives "8.5.0".
    /// With no '.' the text starts at index 0, and with no '(' it runs to the end.
    /// </summary>
    private string GetNumVersion(string name)
    {
        int begin = name.IndexOf('.') + 1, end = name.IndexOf('(');
        if (end != -1)
        {
            return name.Substring(begin, end - begin);
        }
        return name.Substring(begin);
    }

    private AppVersionInfo GetCurrentVersionInfo()
    {
        return new AppVersionInfo
        {
            VersionName = VRServiceManager.GetSystemInfoService().AppVersionNameWithChannel,
        };
    }

    private void SaveVersionInfo(AppVersionInfo version)
    {
        string json = JsonUtility.ToJson(version);
        PlayerPrefs.SetString(PREFS_KEY, json);
    }

    /// <summary>
    /// Returns null when JsonUtil.IsValid rejects the stored string or deserialization throws, and
    /// Init treats that null as a first launch.
    /// </summary>
    private AppVersionInfo LoadSavedVersionInfo()
    {
        string json = PlayerPrefs.GetString(PREFS_KEY);
        if (JsonUtil.IsValid(json))
        {
            try
            {
                return JsonUtility.FromJson<AppVersionInfo>(json);
            }
            catch (Exception ex)
            {
                DordatorLog.LogError(TAG, ex.ToString());
            }
        }
        return null;
    }
}

[Serializable]
public class AppVersionInfo
{
    public string VersionName;

    public override string ToString()
    {
        return string.Format("[VersionInfo: VersionName={0}]", VersionName);
    }
}

/// <summary>
/// 版本更新。
/// 对比保存的版本号和应用当前版本号，当变化时触发 OnUpgrade 回调。
/// </summary>
public class AppVersionService : AppVersionHelper
{
    /// <summary>
    /// Created by the static initializer, so every caller of Instance shares one object. Its empty
    /// overrides leave Init to only store the version.
    /// </summary>
    private static AppVersionService _instance = new AppVersionService();

    public static AppVersionService Instance
    {
        get
        {
            return _instance;
        }
    }

    protected override void OnUpgrade(AppVersionInfo before, AppVersionInfo now)
    {
    }

    protected override void NoChange(AppVersionInfo current)
    {
    }
}
