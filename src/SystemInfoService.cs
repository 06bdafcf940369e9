/*
 * Tracks device, channel, session and launch state for the app and reports app lifecycle timing to
 * the statistics service. Create picks the editor or Android subclass. The constructor reads the
 * channel name and uuid. Initialize fetches network and device data, registers pause, resume and
 * quit handlers, and creates the local storage folders. OnApplicationStart must run before resume
 * does any work and before quit reports durations, because it creates the session timer they
 * check. Session ids join a per-start GUID with a counter that rises after long pauses, and the
 * platform actions are abstract or virtual methods whose base versions return defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.IO;
using LitJson;
using ValleTra;

using System.Security.Cryptography;

/// 系统相关的功能，平台相关的部分封装成抽象方法
public abstract class SystemInfoService : VRService
{
    /// <summary>
    /// Tag passed to every DordatorLog call in this class.
    /// </summary>
    protected string _logTag = "SystemInfoService";
    /// <summary>
    /// True from OnApplicationStart or a resume until the next pause or quit; read through
    /// applicationPlaying.
    /// </summary>
    private bool _applicationPlaying = false;
    /// <summary>
    /// Nothing in this class assigns mFingerPrint or mEnvInfo, so the virtual properties below
    /// return empty strings unless they are set elsewhere.
    /// </summary>
    protected string mFingerPrint = string.Empty;
    protected string mEnvInfo = string.Empty;

    /// <summary>
    /// Returns the editor implementation when running inside the editor and the Android one
    /// otherwise, typed as the base class.
    /// </summary>
    public static SystemInfoService Create()
    {
        return Application.isEditor ? (SystemInfoService)new EditorSystemInfoService() : new AndroidSystemInfoService();
    }

    /// <summary>
    /// Reads the channel name and decodes the channel uuid once, at construction. The uuid call is
    /// given the key from DordatorVideo.GetDecryKeyForChannelUuid, and ChannelUuid can still
    /// replace the result with debug values.
    /// </summary>
    protected SystemInfoService()
    {
        mChannelName = UnityEngine.Util.GetChannelName();
        mChannelUuid = UnityEngine.Util.GetChannelUuid(DordatorVideo.GetDecryKeyForChannelUuid());
    }

    /// <summary>
    /// Network info and the IQID step run before the device ids are fetched, and the storage
    /// folders are created before mIsInitialized is set. GetIMEI and GetPhoneOperator get forceJni
    /// = true, which the base versions ignore. Always returns 0.
    /// </summary>
    public override int Initialize(object param)
    {
        RefreshNetworkInfo();
        InitIQIDSDK();

        GetIMEI(true);
        GetPhoneOperator(true);

        // register events
        VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.AppResume, OnApplicationResume, null, true);
        VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.AppPause, OnApplicationPause, null, true);
        VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.AppQuit, OnApplicationQuit, null, true);

        CreateLocalStorageFolderIfNeeded();

        mIsInitialized = true;
        return 0;
    }

    /// <summary>
    /// Only clears the flag; the event registrations made in Initialize stay in place.
    /// </summary>
    public override int Uninitialize()
    {
        mIsInitialized = false;
        return 0;
    }

    public bool applicationPlaying
    {
        get { return _applicationPlaying; }
    }

    /// <summary>
    /// Starts a session in this order: a new statistic GUID, the first-launch check, the
    /// consecutive-day count, the startup events when isMirrorEnable or isBableEnable is set, and
    /// then the session timer. OnApplicationResume, OnApplicationQuit and GetSid depend on the
    /// mStatisticTimer created here.
    /// </summary>
    public void OnApplicationStart()
    {
        RefreshStatisticGUID();

        RefreshYKFirstLaunch();

        VRServiceManager.GetStatisticService().OnAppLaunch();
        // Kept in the static mContinueDays so that resume can send the same count with the
        // end-of-startup event.
        mContinueDays = RefreshContinueStartupDays();
        if (VRServiceManager.GetStatisticService().isMirrorEnable)
        {
            VRServiceManager.GetStatisticService().OnEventStartup("Internal_EventAppStartupBegin", mContinueDays);
        }
        // Times the session from this start; resume replaces it, so quit reports the duration
        // since the latest start or resume.
        mStatisticTimer = new StatisticService.StatisticTimer();
        if(VRServiceManager.GetStatisticService().isBableEnable)
        {
            VRServiceManager.GetStatisticService().OnBabelEventStartup(StartType.coolStart);
        }
        _applicationPlaying = true;
    }

    public void OnApplicationResume(object param)
    {
        // A resume before OnApplicationStart has run is ignored entirely, and _applicationPlaying
        // is left unchanged.
        if (mStatisticTimer == null)
        {
            return;
        }
        _applicationPlaying = true;
        if(VRServiceManager.GetStatisticService().isMirrorEnable)
        {
            VRServiceManager.GetStatisticService().OnEventStartup("Internal_EventAppStartupEnd", mContinueDays);
        }
        if(VRServiceManager.GetStatisticService().isBableEnable)
        {
            VRServiceManager.GetStatisticService().OnBabelEventStartup(StartType.hotStart);
        }

        //  超过10分钟距上次退出，
        if (mPauseTimer != null && mPauseTimer.GetDuration() > 10 * 60 * 1000)
        {
            // The threshold is 10*60*1000 = 600,000 timer units. mPauseTimer is null until the
            // first pause, so a resume with no earlier pause never starts a new session number.
            RefreshSid();
        }
        // Restarting the timer makes both the 12-hour check in GetSid and the quit duration count
        // from this resume.
        mStatisticTimer = new StatisticService.StatisticTimer();
    }

    /// <summary>
    /// Static, so every instance shares it; it stays 1 until RefreshContinueStartupDays runs.
    /// </summary>
    static private int mContinueDays = 1;

    /// <summary>
    /// Marks the app as not playing and starts the pause timer that the next resume measures.
    /// </summary>
    public void OnApplicationPause(object param)
    {
        _applicationPlaying = false;
        mPauseTimer = new StatisticService.StatisticTimer();
    }


    /// <summary>
    /// Reports the session duration only when a timer exists, which means OnApplicationStart has
    /// run. UniqueString is cleared either way.
    /// </summary>
    public virtual void OnApplicationQuit(object param)
    {
        _applicationPlaying = false;
        if (mStatisticTimer != null)
        {
            if (VRServiceManager.GetStatisticService().isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnEventQuit("Internal_EventAppDuration", mStatisticTimer.GetDuration());
            }
            if (VRServiceManager.GetStatisticService().isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelEventQuit(mStatisticTimer.GetDuration());
            }
        }
        UniqueString.Clear();
    }

    public abstract void CopyToClipboard(string text);

#region Device
    public virtual string FingerPrint
    {
        get { return mFingerPrint; }
    }

    public virtual string EnvInfo
    {
        get { return mEnvInfo; }
    }

    protected string mChannelName = "not_set";
    public string ChannelName
    {
        get { return mChannelName; }
    }

    protected string mChannelUuid = "notset";
    public string ChannelUuid
    {
        get
        {
            // Checked on every read, in priority order. Server index 1 or the debugmode key
            // returns the sandbox value, then debug_test_live returns the test-live value, and
            // only otherwise does it return the uuid read at construction.
            if (BackDoorUtil.GetServerIndex() == 1
                || YKDebugerConfig.GetInstance().GetDebugKey("debugmode"))
            {
                return "YOUR_SANDBOX_CHANNEL_UUID";
            }
            if (YKDebugerConfig.GetInstance().GetDebugKey("debug_test_live"))
            {
                return "YOUR_TEST_LIVE_CHANNEL_UUID";
            }
            return mChannelUuid;
        }
    }


    public bool IsSmallMemory()
    {
        // systemMemorySize is in megabytes, so 1536 counts as small and 2048 does not.
        return SystemInfo.systemMemorySize < 1800;
    }

    /// <summary>
    /// Values start at 1 and serve as the keys of mLocalStorageSubFolderDict, which maps each one
    /// to a subfolder name spelled the same way.
    /// </summary>
    public enum LocalStorageType
    {
        Resources = 1,
        Data,
        Log,
        Others
    }

    private Dictionary<int, string> mLocalStorageSubFolderDict = new Dictionary<int, string>()
    {
        {(int)LocalStorageType.Resources, "Resources"},
        {(int)LocalStorageType.Data, "Data"},
        {(int)LocalStorageType.Log, "Log"},
        {(int)LocalStorageType.Others, "Others"}
    };

    /// <summary>
    /// Walks every dictionary entry, so each of the four subfolders under the storage root is
    /// created if it is missing. Directory.CreateDirectory also creates the root itself when that
    /// is absent.
    /// </summary>
    protected virtual void CreateLocalStorageFolderIfNeeded()
    {
        foreach (KeyValuePair<int, string> item in mLocalStorageSubFolderDict)
        {
            LocalStorageType type = (LocalStorageType)item.Key;
            string path = GetLocalStoragePathByModuleType(type);
            path += Path.DirectorySeparatorChar;
            if (!Directory.Exists(path))
            {
                DordatorLog.LogDebug(_logTag, "Sys::createLocalStorageFolderIfNeeded create - " + path);
                Directory.CreateDirectory(path);
            }
        }
    }

    public virtual string GetLocalStoragePath()
    {
        return ScriptManager.GetInstance().EntryController.CachePath;
    }


    /// <summary>
    /// Joins the storage root and the type's folder name; for example, Log gives root + separator +
    /// "Log" with no trailing separator. A cast value that is not in the dictionary throws
    /// KeyNotFoundException.
    /// </summary>
    public virtual string GetLocalStoragePathByModuleType(LocalStorageType type)
    {
        string folder = mLocalStorageSubFolderDict[(int)type];
        string path = GetLocalStoragePath();
        path += Path.DirectorySeparatorChar;
        path += folder;
        return path;
    }

    protected string mAppVersionName = "NotSet";
    public string AppVersionName
    {
        get { return mAppVersionName; }
    }

    protected string mAppVersionNameWithChannel = "NotSet";
    public string AppVersionNameWithChannel
    {
        get { return mAppVersionNameWithChannel; }
    }

    protected string mLiteAppVersionName = "NotSet";
    public string LiteAppVersionName
    {
        get { return mLiteAppVersionName; }
    }

    /// <summary>
    /// Each hardware getter below falls back to 0, false or an empty string while _hardwareInfo is
    /// null.
    /// </summary>
    protected HardwareInfoProto _hardwareInfo;
    public float GetScreenInch()
    {
        return null != _hardwareInfo ? _hardwareInfo.screenInch : 0;
    }

    public int GetScreenWidth()
    {
        return null != _hardwareInfo ? _hardwareInfo.widthPixels : 0;
    }

    public int GetScreenHeight()
    {
        return null != _hardwareInfo ? _hardwareInfo.heightPixels : 0;
    }

    public float GetScreenDpi()
    {
        return null != _hardwareInfo ? _hardwareInfo.dpi : 0;
    }

    public bool GetSupportHevcDecoder()
    {
        return  null != _hardwareInfo ? _hardwareInfo.hevc : false;
    }

    public string GetDeviceUaModel()
    {
        return null != _hardwareInfo ? _hardwareInfo.ua : string.Empty;
    }

    public string GetDeviceBrand()
    {
        return null != _hardwareInfo ? _hardwareInfo.brand : string.Empty;
    }

    public string GetDeviceModel()
    {
        return null != _hardwareInfo ? _hardwareInfo.model : string.Empty;
    }

    public string GetOsSummary()
    {
        return null != _hardwareInfo ? _hardwareInfo.os_sum : string.Empty;
    }

    public string GetOsRelease()
    {
        return null != _hardwareInfo ? _hardwareInfo.os_rel : string.Empty;
    }

    public string MacAddress
    {
        get { return null != _hardwareInfo ? _hardwareInfo.mac : string.Empty; }
    }

    public string WifiMac
    {
        get { return null != _hardwareInfo ? _hardwareInfo.wifi : string.Empty; }
    }

    public string GetAndroidId
    {
        get { return null != _hardwareInfo ? _hardwareInfo.androidId : string.Empty; }
    }

    public string DeviceId
    {
        get { return null != _hardwareInfo ? _hardwareInfo.deviceId : string.Empty; }
    }

    public string GetCpuName()
    {
        return null != _hardwareInfo ? _hardwareInfo.cpuName : string.Empty;
    }

    protected string _imei = string.Empty;
    /// <summary>
    /// The base version ignores forceJni and returns the cached _imei.
    /// </summary>
    public virtual string GetIMEI(bool forceJni = false)
    {
        return _imei;
    }

    /// <summary>
    /// The base GetPhoneOperator ignores forceJni and returns this field, which defaults to 0.
    /// </summary>
    protected int mPhoneOpeartor = 0;
    public virtual int GetPhoneOperator(bool forceJni = false)
    {
        return mPhoneOpeartor;
    }

    protected string mNetworkInfo = string.Empty;
    public string NetworkInfo
    {
        get { return mNetworkInfo; }
    }
    /// <summary>
    /// The base version always reports "WIFI".
    /// </summary>
    public virtual void RefreshNetworkInfo()
    {
        mNetworkInfo = "WIFI";
    }

    /// <summary>
    /// Not assigned in this class. Its default is NotReachable, so HasNetworkConnect returns false
    /// until it is set.
    /// </summary>
    protected NetworkReachability _netReach;
    public NetworkReachability networkReachability
    {
        get { return _netReach; }
    }
    
    public const string MessageKeyNetwork = "SystemInfoService_MessageKeyNetwork";
    public const string MessageKeyPhoneCall = "SystemInfoService_MessageKeyPhoneCall";
    public bool HasNetworkConnect()
    {
        return _netReach != NetworkReachability.NotReachable;
    }

    public string GetIP()
    {
        return Network.player.ipAddress;
    }

    public string GetAdPlt()
    {
        return string.Empty;
    }

    public string GetAdCrid()
    {
        return string.Empty;
    }
#endregion

#region IQIDSDK
    protected string mIQID = string.Empty;
    protected string mBIQID = string.Empty;
    protected string mRID = string.Empty;
    protected string mQyid = string.Empty;
    protected string mQyidv2 = string.Empty;
    protected string mMobileDeviceId = string.Empty;

    protected string mLongitude = string.Empty;
    protected string mLatitude = string.Empty;

    /// <summary>
    /// The base version is a no-op, so the IQID, BIQID, RID, Qyid and location fields keep their
    /// empty defaults unless other code fills them.
    /// </summary>
    public virtual void InitIQIDSDK()
    {
        //do nothing
    }

    public string GetBIQID()
    {
        return mBIQID;
    }

    public string GetRID()
    {
        return mRID;
    }

    public virtual string GetIQID()
    {
        return mIQID;
    }

    public string Qyid
    {
        get { return mQyid; }
    }

    public string Qyidv2
    {
        get { return mQyidv2; }
    }

    public string MobileDeviceId
    {
        get { return mMobileDeviceId; }
    }

    public string GetLongitude()
    {
        return mLongitude;
    }

    public string GetLatitude()
    {
        return mLatitude;
    }
#endregion

#region Pico special Fun
    
    /// <summary>
    /// The base versions of the app, store, Wi-Fi and Bluetooth helpers in this region do nothing,
    /// or return false or 0.
    /// </summary>
    public virtual void GotoPicoStore()
    {
    }

    public virtual void InstallAppLocal(string uri)
    {
    }

    public virtual bool IsAppInstalled(string uri)
    {
        return false;
    }

    public virtual void DownloadApp(string uri)
    {
    }

    public virtual void OpenApp(string uri)
    {
    }

    public virtual int GetAppVersion(string uri)
    {
        return 0;
    }

    public virtual void UninstallApp(string uri)
    {
    }

    public virtual void OpenWifiSettings()
    {
    }

    public virtual bool CheckIfBluetoothEnabled()
    {
        return false;
    }

    public virtual void OpenBluetoothSettings()
    {
    }
#endregion

    public virtual void OpenAppSettings()
    {
    }

    /// <summary>
    /// The base version returns Application.identifier, the package id from the player settings.
    /// </summary>
    public virtual string GetPackageName()
    {
        return Application.identifier;
    }

    /// <summary>
    /// The base versions report 0 for both free and total space.
    /// </summary>
    public virtual long GetFreeSpace()
    {
        return 0;
    }

    public virtual long GetTotalSpace()
    {
        return 0;
    }

#region   Volume
    public const string MessageKeyVolume = "SystemInfoService_MessageKeyVolume";
    /// <summary>
    /// msg must be a boxed float; a boxed int or double makes the unboxing cast throw
    /// InvalidCastException. The value is logged and then rebroadcast under MessageKeyVolume.
    /// </summary>
    public void   OnVolumeChanged(System.Object msg)
    {
        float volume = (float)msg;
        DordatorLog.LogInfo(_logTag, "OnVolumeChanged:" + volume);
        VRServiceManager.GetMessageService().SendMessage(MessageKeyVolume, volume);
    }
    	
    public abstract void   SetVolume(float volume);
    	
    public abstract float   GetVolume();

#endregion

    /// <summary>
    /// Set at construction and replaced on each OnApplicationStart; it forms the part of GetSid
    /// before the dot.
    /// </summary>
    protected string mStatisticGUID = Guid.NewGuid().ToString();
    public string StatisticGUID
    {
        get
        {
            return mStatisticGUID;
        }
    }

    protected virtual void RefreshStatisticGUID()
    {
        mStatisticGUID = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// mStatisticTimer times the session since the last start or resume, mPauseTimer times the
    /// current pause, and _sessionId is the counter after the dot in GetSid.
    /// </summary>
    StatisticService.StatisticTimer mStatisticTimer;
    StatisticService.StatisticTimer mPauseTimer;
    int _sessionId = 0;

    /// <summary>
    /// Builds "&lt;GUID&gt;.&lt;counter&gt;"; after two long pauses, for example, the result ends
    /// in ".2". Call it only after OnApplicationStart, because it reads mStatisticTimer directly.
    /// </summary>
    public string GetSid()
    {

        // 超过 12H 距上次退出，
        if (mStatisticTimer.GetDuration() > 12 * 60 * 60 * 1000)
        {
            // After 12*60*60*1000 = 43,200,000 timer units the counter moves on, and listeners of
            // UpdateSDKPingbackSidInistype are notified with a null payload.
            RefreshSid();
            VRServiceManager.GetMessageService().SendMessage("UpdateSDKPingbackSidInistype", null);
        }

        return string.Format("{0}.{1}", StatisticGUID, _sessionId);
    }

    /// <summary>
    /// Only the counter changes; the GUID part stays the same until the next OnApplicationStart.
    /// </summary>
    private void RefreshSid()
    {
        _sessionId++;
    }

    protected bool mIsFirstLaunch = false;
    public bool IsFirstLaunch
    {
        get
        {
            return mIsFirstLaunch;
        }
    }

    private long _firstLaunchTime = 0;
    /// <summary>
    /// If GetHasLaunched returns 0, this is the first launch, and the launched flag and the current
    /// timestamp are saved. Otherwise the saved timestamp is loaded, so IsNewPlayer counts from the
    /// very first launch.
    /// </summary>
    public virtual void RefreshYKFirstLaunch()
    {
        int isLaunchedBefore = PrefsManager.GetInstance.GetHasLaunched();
        mIsFirstLaunch = isLaunchedBefore == 0;
        if (IsFirstLaunch)
        {
            PrefsManager.GetInstance.SetLaunched();
            _firstLaunchTime = TimerService.GetTimeStamp();
            PrefsManager.GetInstance.SetFirstLaunchTime(_firstLaunchTime);
        }
        else
        {
            _firstLaunchTime = PrefsManager.GetInstance.GetFirstLaunchTime();
        }
    }

    /// <summary>
    /// 3*24*60*60*1000 = 259,200,000 and 5*60*1000 = 300,000; both are computed in int range and
    /// then widened to long.
    /// </summary>
    private long _newPlayerDurationTime = 3 * 24 * 60 * 60 * 1000;  // 3 days
    private long _newPlayerDurationTimeTest = 5 * 60 * 1000;  // 5 mins
    /// <summary>
    /// The debug_firstlaunch key swaps the 3-day window for the 5-minute one, and it is checked on
    /// each read.
    /// </summary>
    private long newPlayerDurationTime
    {
        get
        {
            if (YKDebugerConfig.GetInstance().GetDebugKey("debug_firstlaunch"))
            {
                return _newPlayerDurationTimeTest;
            }
            return _newPlayerDurationTime;
        }
    }

    /// <summary>
    /// True while the time since the first launch is under the window; with the 300,000 window, a
    /// launch stamped 100,000 units ago still counts as new. Before RefreshYKFirstLaunch runs,
    /// _firstLaunchTime is 0, so the difference is the raw timestamp.
    /// </summary>
    public bool IsNewPlayer()
    {

        return (TimerService.GetTimeStamp() - _firstLaunchTime) < newPlayerDurationTime;
    }

    const string PrefKeyContinueStartupDays = "PrefKeyContinueStartupDays";
    const string PrefKeyLastStartupDate = "PrefKeyLastStartupDate"; //kyear,kmonth,kdate
    /// <summary>
    /// Parses the stored "year,month,day" and compares it with today. A date before yesterday
    /// resets the count to 1, exactly yesterday adds one (3 becomes 4), and today or any later date
    /// keeps it. The far-past default makes the first run start at 1, and a malformed stored string
    /// makes int.Parse or the DateTime constructor throw.
    /// </summary>
    protected virtual int RefreshContinueStartupDays()
    {
        int days = UnityEngine.PlayerPrefs.GetInt(PrefKeyContinueStartupDays, 1);
        string lastDate = UnityEngine.PlayerPrefs.GetString(PrefKeyLastStartupDate, "1970,1,1");
        string[] lastDateCompos = lastDate.Split(',');
        int lastYear = int.Parse(lastDateCompos[0]);
        int lastMonth = int.Parse(lastDateCompos[1]);
        int lastDay = int.Parse(lastDateCompos[2]);
        DateTime lastDateTime = new DateTime(lastYear, lastMonth, lastDay);
        
        // Only the local calendar date is kept, so the comparisons below are between midnights.
        DateTime now = System.TimeZone.CurrentTimeZone.ToLocalTime(DateTime.UtcNow);
        DateTime todayDateTime = new DateTime(now.Year, now.Month, now.Day);
        DordatorLog.LogDebug(_logTag, "SystemInfoService.UpdateContinueStartupDays : " + lastDateTime + ", " + todayDateTime);
        if (lastDateTime < todayDateTime.AddDays(-1))
        {
            days = 1;
        }
        else if (lastDateTime == todayDateTime.AddDays(-1))
        {
            days ++;
        }
        // Today is written back after counting, so several launches on the same day count once.
        UnityEngine.PlayerPrefs.SetInt(PrefKeyContinueStartupDays, days);

        // Stored without zero padding, which matches how the Split and int.Parse above read it
        // back.
        UnityEngine.PlayerPrefs.SetString(PrefKeyLastStartupDate, string.Empty + now.Year + "," + now.Month + "," + now.Day);
        return days;
    }

    private DordatorVideo.ResponseMobileConfigProto _mobileConfigProto;
    /// <summary>
    /// Logs only whether proto and its origin are present; null is accepted and clears the stored
    /// value.
    /// </summary>
    public void SetMobileConfigProto(DordatorVideo.ResponseMobileConfigProto proto)
    {
        DordatorLog.LogInfo(_logTag, string.Format("SetMobileConfigProto:proto=[{0}],origin=[{1}]]",
            proto != null, proto != null && proto.origin != null));
        _mobileConfigProto = proto;
    }
    /// <summary>
    /// The out value is always the stored proto, even when the method returns false. It returns
    /// true only when both proto and proto.origin are non-null.
    /// </summary>
    public bool GetMobileConfigProto(out DordatorVideo.ResponseMobileConfigProto proto)
    {
        proto = _mobileConfigProto;
        return (proto != null && proto.origin != null);
    }
}
