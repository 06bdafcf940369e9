/*
 * Fills version, hardware, identifier and network fields with fixed values in the constructor, so
 * the service runs without Android Java calls. Screen size, dpi and OS text are read from Unity at
 * creation. Volume is kept in a field, clipboard copying does nothing, and the space getters
 * return constants.
 */
using UnityEngine;

public class EditorSystemInfoService : SystemInfoService
{
    /// <summary>
    /// Starting volume, which GetVolume returns until SetVolume changes it.
    /// </summary>
    private float mVolume = 0.5f;

    public EditorSystemInfoService() : base()
    {
        mAppVersionName = "YK.05.02.02";
        mAppVersionNameWithChannel = "YK.05.02.02";
        mLiteAppVersionName = "05.02.02";

        _hardwareInfo = new HardwareInfoProto();

        // Screen values are read once at construction, so later resolution changes are not
        // reflected.
        _hardwareInfo.widthPixels = Screen.width;
        _hardwareInfo.heightPixels = Screen.height;
        _hardwareInfo.dpi = Screen.dpi;
        _hardwareInfo.screenInch = 5.0f;
        _hardwareInfo.hevc = true;
        _hardwareInfo.ua = "Microsoft 10";
        _hardwareInfo.brand = "Microsoft";
        _hardwareInfo.model = "10";
        _hardwareInfo.os_sum = SystemInfo.operatingSystem;
        _hardwareInfo.os_rel = "10";
        _hardwareInfo.mac = "UU-00-00-00-00-00";
        _hardwareInfo.wifi = "UU-11-00-00-00-00";
        _hardwareInfo.androidId = "000000";
        _hardwareInfo.deviceId = "57397c82c6b3782b23e9cca0772275b26b3782b23e9c82c6b";
        _hardwareInfo.cpuName = "qualcomm technologies, inc apq8098";

        mQyid = string.Empty;
        mQyidv2 = string.Empty;
        mMobileDeviceId = "57397c82c6b3782b23e9cca";
        mFingerPrint = "1569d2535145ba460297be7f87f014487eb6aae215718c8bc3354cc3937fb5a29e";
        mNetworkInfo = "WIFI";
        // The reachability matches the "WIFI" network text, the same pairing that
        // RefreshNetworkInfo produces on Android.
        _netReach = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public override void SetVolume(float volume)
    {
        mVolume = volume;
    }

    public override float GetVolume()
    {
        return mVolume;
    }

    public override void CopyToClipboard(string text)
    {
    }

    public override long GetFreeSpace()
    {
        // Free space is half of the total returned by GetTotalSpace.
        return 1000000000;
    }

    public override long GetTotalSpace()
    {
        return 2000000000;
    }
}
