/*
 * Connects the abstract system-info service to Android through Java objects. The constructor
 * fetches the activity and the Java SystemInfo singleton and registers a callback proxy. It then
 * pulls channel, version, hardware, fingerprint and store-navigation data, in that order. Most
 * overrides are thin calls on the stored Java objects. Cached fields such as the IQID, IMEI and
 * operator code are fetched once and read again from Java only on demand. Java-side events come
 * back through the nested proxy classes, which either queue work on the game object service's
 * Update event or post keys to the message service. OnApplicationQuit detaches the Java callbacks
 * set during construction.
 */
using System;
using System.IO;
using ValleTra;
using UnityEngine;

public class AndroidSystemInfoService : SystemInfoService
{
    /// <summary>
    /// API level numbers keyed by release name, for example P is 28 and KitKat is 19.
    /// </summary>
    public class AndroidVersionCodes
    {
        public static int P = 28;
        public static int OMr1 = 27;
        public static int O = 26;
        public static int NMr1 = 25;
        public static int N = 24;
        public static int M = 23;
        public static int LollipopMr1 = 22;
        public static int Lollipop = 21;
        public static int KitKatWatch = 20;
        public static int KitKat = 19;
    }


    /// <summary>
    /// Receives calls from the Java SystemInfoCallback interface. The proxy matches Java calls to
    /// these methods by their exact lower-camel names, so renaming a method stops its events from
    /// arriving.
    /// </summary>
    private class AndroiSystemInfoServiceCallback : AndroidJavaProxy
    {
        private static Action<object> adr;
        private string _logTag = "AndroiSystemInfoServiceCallback";

        public AndroiSystemInfoServiceCallback() : base("com.dordator.vr.service.systeminfo.SystemInfoCallback")
        {
        }

        public void onNetworkChanged()
        {
            DordatorLog.LogDebug(_logTag, "AndroiSystemInfoServiceCallback.onNetworkChanged");

            // The work is registered on the Update event instead of running inside the Java call,
            // so the refresh and the message run from the game object service.
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update,
                _pp =>
                {
                    var systemInfoService = VRServiceManager.GetSystemInfoService();
                    // The refresh comes before the message so that receivers of MessageKeyNetwork
                    // already see the new reachability.
                    systemInfoService.RefreshNetworkInfo();
                    VRServiceManager.GetMessageService()
                        .SendMessage(SystemInfoService.MessageKeyNetwork, string.Empty);
                });
        }

        public void onVolumeChanged(float volume)
        {
            // The lambda captures volume, so the value Java reported is the one applied when the
            // action runs.
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update,
                _pp => VRServiceManager.GetSystemInfoService().OnVolumeChanged(volume));
        }

        public void onPlayerSDKDownloaded(int sdkType)
        {
            DordatorLog.LogDebug(_logTag, "AndroiSystemInfoServiceCallback.onPlayerSDKDownloaded : " + sdkType);
            // The key is the SDK-downloaded prefix with the type number appended; sdkType 2, for
            // example, gives a key ending in "2", so receivers listen per SDK type.
            VRServiceManager.GetMessageService()
                .SendMessage(brariVio.CppPlayerService.MessageKeySDKDownloaded + sdkType, null);
        }

        public void onPhoneCall()
        {
            DordatorLog.LogDebug(_logTag, "AndroiSystemInfoServiceCallback.onPhoneCall");
            VRServiceManager.GetMessageService()
                .SendMessage(SystemInfoService.MessageKeyPhoneCall, string.Empty);
        }

        public void onSaveImage(bool saveStatus)
        {
            DordatorLog.LogDebug(_logTag, "vr.qy: AndroiSystemInfoServiceCallback.onSaveImage saveStatus=" + saveStatus);
            // saveStatus is boxed into the message, and OnSavePhoto unboxes it again.
            VRServiceManager.GetMessageService()
                .SendMessage(AndroidSystemInfoService.MessageKeySaveImage, saveStatus);
        }
    }

    /// <summary>
    /// Java SystemInfo singleton that nearly every override calls through, so it must be set before
    /// any of them run.
    /// </summary>
    private AndroidJavaObject mSystemInfo = null;
    private AndroidJavaObject mActivity = null;
    /// <summary>
    /// Kept so that OnApplicationQuit can clear its callback.
    /// </summary>
    private AndroidJavaObject mFingerPrintWraper = null;
    /// <summary>
    /// Store-navigation singleton that GotoPicoStore calls.
    /// </summary>
    private AndroidJavaObject _appstoreAppStoreNavigationInfo = null;

    public const string MessageKeySaveImage = "SystemInfoService_MessageKeySaveImage";

    private Action<bool> mSavePhotoCallback;

    public AndroidSystemInfoService()
    {
        _logTag = "AndroidSystemInfoService";

        // The activity is fetched first because HardwareInfo.get, the store call and the
        // app-management calls all pass it to Java.
        mActivity = JNICallUtili.ConnectToActivity();

        var sysClass = JNICallUtili.GetClass("com.sylevo.vr.systemservice.SystemInfo");

        // The getInstance result lands in mSystemInfo through the ref, and every later call in
        // this constructor depends on it.
        JNICallUtili.CallStaticMethod(ref mSystemInfo, sysClass, "getInstance");

        // The callback is attached before the remaining setup calls, so it is already in place
        // while they run.
        var value = JNICallUtili.CallObjectMethod(mSystemInfo, "setCallback",
            new AndroiSystemInfoServiceCallback());
        DordatorLog.LogInfo(_logTag, "System service init:" + value);

        JNICallUtili.CallObjectMethod(mSystemInfo, "InitializeChannelInfo", mChannelName, mChannelUuid);
        DordatorLog.LogInfo(_logTag,
            $"InitializeChannelInfo Over:[{mChannelName}][{mChannelUuid}]");

        JNICallUtili.CallObjectMethod(ref mAppVersionName, mSystemInfo, "getVersionName");
        JNICallUtili.CallObjectMethod(ref mAppVersionNameWithChannel, mSystemInfo, "getVersionNameWithChannel");
        JNICallUtili.CallObjectMethod(ref mLiteAppVersionName, mSystemInfo, "getLiteVersionName");
        DordatorLog.LogInfo(_logTag,
            $"InitializeVersionInfo Over:[{mAppVersionNameWithChannel}][{mAppVersionName}][{mLiteAppVersionName}]");

        //硬件信息
        string hardwareInfoStr = null;
        sysClass = JNICallUtili.GetClass("com.dordator.vr.service.systeminfo.HardwareInfo");
        var hardwaredValue = JNICallUtili.CallStaticMethod(ref hardwareInfoStr, sysClass, "get", mActivity);
        // The parsed result is kept only when the static call reported success and returned text;
        // otherwise _hardwareInfo keeps whatever it held before.
        if (hardwaredValue && !string.IsNullOrEmpty(hardwareInfoStr))
        {
            _hardwareInfo = JsonUtility.FromJson<HardwareInfoProto>(hardwareInfoStr);
        }

        DordatorLog.LogInfo(_logTag, $"InitializeHardwareInfo Over:[{hardwareInfoStr}]");

        // The fingerprint itself arrives later through JCallback, so mFingerPrint may still be
        // unset when the constructor returns.
        InitFingerPrint();
        DordatorLog.LogInfo(_logTag, "InitFingerPrint Over, waiting callback");

        JNICallUtili.CallObjectMethod(mSystemInfo, "loadPlayerLibrary");

        // Gives Java the local storage path as the destination for the CA file copy.
        JNICallUtili.CallObjectMethod(mSystemInfo, "copyCAFile", GetLocalStoragePath());

        sysClass = JNICallUtili.GetClass("com.dordator.vr.service.appstore.AppStoreNavigation");

        JNICallUtili.CallStaticMethod(ref _appstoreAppStoreNavigationInfo, sysClass, "getInstance");
    }

    public override void OnApplicationQuit(object param)
    {
        base.OnApplicationQuit(param);
        // Passing null detaches the proxy registered in the constructor, so Java no longer holds
        // it after quit.
        JNICallUtili.CallObjectMethod(mSystemInfo, "setCallback", null);

        VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageKeySaveImage,
            OnSavePhoto);

        // The null check covers the case where InitFingerPrint did not assign the wrapper.
        if (mFingerPrintWraper != null)
        {
            mFingerPrintWraper.Call("setCallback", null);
        }
    }


    protected override void RefreshStatisticGUID()
    {
        // refreshGuid runs before getGuid so that the field receives the newly generated value
        // rather than the old one.
        JNICallUtili.CallObjectMethod(mSystemInfo, "refreshGuid");
        JNICallUtili.CallObjectMethod(ref mStatisticGUID, mSystemInfo, "getGuid");
    }

    public override void SetVolume(float volume)
    {
        JNICallUtili.CallObjectMethod(mSystemInfo, "setVolume", volume);
    }

    public override float GetVolume()
    {
        float volumeValue = 0.0f;

        // The Java float is written into volumeValue through the ref.
        JNICallUtili.CallObjectMethod(ref volumeValue, mSystemInfo, "getVolume");

        return volumeValue;
    }

    public override void CopyToClipboard(string text)
    {
        // Empty text is dropped here without any Java call.
        if (!StringUtil.IsEmpty(text))
            JNICallUtili.CallObjectMethod(mSystemInfo, "copyToClipboard", text);
    }


    public void OnSavePhoto(object param)
    {
        DordatorLog.LogInfo(_logTag, "vr.qy: OnSavePhoto param=" + param);
        if (mSavePhotoCallback != null)
        {
            // The unboxing cast throws if param is null or not a bool, so senders of
            // MessageKeySaveImage must post a bool.
            mSavePhotoCallback((bool) param);
        }
    }

    /// <summary>
    /// Adapts the Java FpCallback interface to a single delegate: success passes (true,
    /// fingerprint) and failure passes (false, message).
    /// </summary>
    private class JCallback : AndroidJavaProxy
    {
        System.Action<bool, string> cb;

        public JCallback(Action<bool, string> cb) : base("com.sylevo.ivrcinema.fingerprintwraper.FpCallback")
        {
            this.cb = cb;
        }

        public void onFpSuccess(string fp)
        {
            cb(true, fp);
        }

        public void onFpFailed(string msg)
        {
            cb(false, msg);
        }
    }


    private void InitFingerPrint()
    {
        var javaFingerPrintWraper = new AndroidJavaClass("com.sylevo.ivrcinema.fingerprintwraper.FingerPrintWraper");
        mFingerPrintWraper = javaFingerPrintWraper.CallStatic<AndroidJavaObject>("getInstance");

        // The callback is set before getFingerPrint is called, so a result delivered during that
        // call is not lost.
        mFingerPrintWraper.Call("setCallback", new JCallback((bool isSucceed, string fp) =>
        {
            if (isSucceed)
            {
                mFingerPrint = fp;
                DordatorLog.LogInfo(_logTag, "getFingerPrint callback succ");
            }
            else
            {
                // A failure leaves an empty fingerprint rather than the previous value.
                mFingerPrint = string.Empty;
                DordatorLog.LogError(_logTag, "getFingerPrint callback fail");
            }
        }));

        // The returned string is not used; the fingerprint is taken from the callback instead.
        mFingerPrintWraper.Call<string>("getFingerPrint");
        // The environment info, by contrast, is read synchronously from the return value.
        mEnvInfo = mFingerPrintWraper.Call<string>("getEnvInfo");
    }

    public override void InitIQIDSDK()
    {
        // These three identifiers are read before initIQIDSDK runs, while the base IQID and the
        // RID are read after it.
        JNICallUtili.CallObjectMethod(ref mQyid, mSystemInfo, "getQyid");
        JNICallUtili.CallObjectMethod(ref mQyidv2, mSystemInfo, "getQyidv2");
        JNICallUtili.CallObjectMethod(ref mMobileDeviceId, mSystemInfo, "getMobileDeviceId");

        DordatorLog.LogInfo(_logTag, $"InitIQIDSDK:qyid=[{mQyid}],qyidv2=[{mQyidv2}],mobileDeviceId=[{mMobileDeviceId}]");

        JNICallUtili.CallObjectMethod(mSystemInfo, "initIQIDSDK");
        JNICallUtili.CallObjectMethod(ref mBIQID, mSystemInfo, "getBaseIQID");
        JNICallUtili.CallObjectMethod(ref mRID, mSystemInfo, "getRID");

        ///延迟拿IQID
        GetIQID();

        // The logged mIQID is whatever GetIQID cached, which may still be empty if Java had no
        // value yet.
        DordatorLog.LogInfo(_logTag, $"InitIQIDSDK:IQID=[{mIQID}],baseIQID=[{mBIQID}],RID=[{mRID}]");
    }

    public override string GetIQID()
    {
        // A null or empty cached value triggers a Java read on every call until one returns a
        // non-empty IQID; from then on the field is returned directly.
        if (string.IsNullOrEmpty(mIQID))
        {
            JNICallUtili.CallObjectMethod(ref mIQID, mSystemInfo, "getIQID");
            DordatorLog.LogInfo(_logTag, "reget mIQID=" + mIQID);
        }

        return mIQID;
    }

    public override string GetIMEI(bool forceJni = false)
    {
        // Without forceJni the cached _imei is returned as it is, even if it was never filled.
        if (forceJni)
        {
            JNICallUtili.CallObjectMethod(ref _imei, mSystemInfo, "getImei");
            DordatorLog.LogInfo(_logTag, "reget _imei=" + _imei);
        }

        return _imei;
    }

    public override int GetPhoneOperator(bool forceJni = false)
    {
        if (forceJni)
        {
            // Only forceJni refreshes the operator code; otherwise the last stored number is
            // returned.
            JNICallUtili.CallObjectMethod(ref mPhoneOpeartor, mSystemInfo, "getCellularOperatorType");
        }

        return mPhoneOpeartor;
    }

    public override void RefreshNetworkInfo()
    {
        JNICallUtili.CallObjectMethod(ref mNetworkInfo, mSystemInfo, "getNetworkInfo");
        DordatorLog.LogInfo(_logTag, $"mNetworkInfo=" + mNetworkInfo);

        // "WIFI" or "Ethernet" maps to the local area network and an empty string maps to not
        // reachable. Any other text, such as a cellular type name, maps to carrier data, and a
        // null string matches neither test and also lands in the carrier branch.
        if (mNetworkInfo == "WIFI" || mNetworkInfo == "Ethernet")
        {
            _netReach = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
        else if (mNetworkInfo == string.Empty)
        {
            _netReach = NetworkReachability.NotReachable;
        }
        else
        {
            _netReach = NetworkReachability.ReachableViaCarrierDataNetwork;
        }
    }

    public override void GotoPicoStore()
    {
        var packageName = GetPackageName();
        string momoInfo = "319";
                                                        
        DordatorLog.LogDebug("startPicoStore", "packageName: " + packageName);

        // Passes the activity, this app's package name and the fixed info string to the
        // store-navigation singleton.
        JNICallUtili.CallObjectMethod(_appstoreAppStoreNavigationInfo, "startPicoStore", mActivity,
                                                               packageName, momoInfo);
    }
    
    public override void InstallAppLocal(string uri)
    {
        DordatorLog.LogInfo(_logTag, "InstallAppLocal : " + uri);
        // The file is checked on the managed side; if it is missing, no install call is made and
        // no error is raised.
        if (File.Exists(uri))
        {
            JNICallUtili.CallObjectMethod(mSystemInfo, "installApp", mActivity, uri);
        }
    }

    public override bool IsAppInstalled(string uri)
    {
        DordatorLog.LogInfo(_logTag, "IsAppInstalled : " + uri);
        // A null or empty uri returns false without calling Java.
        if (!string.IsNullOrEmpty(uri))
        {
            var value = false;
            JNICallUtili.CallObjectMethod(ref value, mSystemInfo, "isAppInstalled", mActivity, uri);
            return value;
        }

        return false;
    }

    public override void DownloadApp(string uri)
    {
        DordatorLog.LogInfo(_logTag, "DownloadApp : " + uri);
        if (!string.IsNullOrEmpty(uri))
        {
            JNICallUtili.CallObjectMethod(mSystemInfo, "downloadApp", mActivity, uri);
        }
    }

    public override void OpenApp(string uri)
    {
        DordatorLog.LogInfo(_logTag, "OpenApp : " + uri);
        if (!string.IsNullOrEmpty(uri))
        {
            JNICallUtili.CallObjectMethod(mSystemInfo, "openApp", mActivity, uri);
        }
    }

    public override int GetAppVersion(string uri)
    {
        if (!string.IsNullOrEmpty(uri))
        {
            var value = 0;
            JNICallUtili.CallObjectMethod(ref value, mSystemInfo, "getAppVersion", mActivity, uri);
            return value;
        }

        // An empty uri falls back to the base class result instead of asking Java.
        return base.GetAppVersion(uri);
    }

    public override void UninstallApp(string uri)
    {
        // An empty uri is ignored silently, as in DownloadApp and OpenApp.
        if (!string.IsNullOrEmpty(uri))
        {
            JNICallUtili.CallObjectMethod(mSystemInfo, "uninstallApp", mActivity, uri);
        }
    }

    public override void OpenWifiSettings()
    {
        DordatorLog.LogInfo(_logTag, "OpenWifiSettings");
        // The Wi-Fi entry point calls the Java openNetworkSettings method.
        JNICallUtili.CallObjectMethod(mSystemInfo, "openNetworkSettings", mActivity);
    }

    public override bool CheckIfBluetoothEnabled()
    {
        DordatorLog.LogInfo(_logTag, "CheckIfBluetoothEnabled");

        bool value = false;
        JNICallUtili.CallObjectMethod(ref value, mSystemInfo, "checkIfBluetoothEnabled");

        return value;
    }

    public override void OpenBluetoothSettings()
    {
        DordatorLog.LogInfo(_logTag, "OpenBluetoothSettings");
        JNICallUtili.CallObjectMethod(mSystemInfo, "openBluetoothSettings", mActivity);
    }

    public override void OpenAppSettings()
    {
        DordatorLog.LogInfo(_logTag, "openAppSettings");
        JNICallUtili.CallObjectMethod(mSystemInfo, "openAppSettings", mActivity);
    }

    public override long GetFreeSpace()
    {
        long free_size = 0;
        // The Java long is written into free_size through the ref, and GetTotalSpace follows the
        // same pattern.
        JNICallUtili.CallObjectMethod(ref free_size, mSystemInfo, "getFreeSpace");

        return free_size;
    }

    public override long GetTotalSpace()
    {
        long total_size = 0;
        JNICallUtili.CallObjectMethod(ref total_size, mSystemInfo, "getTotalSpace");

        return total_size;
    }
}
