/*
 * Platform and release-mode enums, plus the service contracts ValleTra uses for device lens
 * parameters, UI rotation and placement, guidance roots, progress-bar control and permission
 * results. No logic lives here; implementers supply every value.
 */
using UnityEngine;

namespace ValleTra
{
    /// <summary>
    /// Starts at 1, so default(PlatformType) is 0, which names no member.
    /// </summary>
    public enum PlatformType
    {
        TypeCBAndroid = 1,
        TypeCBiOS = 2,
        TypeCBPlugin = 3,
        TypeGear = 4, // "GD883"
        TypeAllInOne = 5, // 一体机
        TypeCBSpetialAllInOne = 6 // "CB801Q" (即GVR 4K)
    };

    /// <summary>
    /// default(ReleaseMode) is Release (0).
    /// </summary>
    public enum ReleaseMode
    {
        Release = 0,        // 强制正常profile
        Debug = 1,          // 强制debugprofile
        PerformaceDebug = 2 // 强制性能debug
    }
    public interface IDeviceAdaptService
    {
        float GetFovOuter();
        float GetFovUpper();
        float GetFovInner();
        float GetFovLower();
        float GetSeparation();
        float GetOffset();
        float GetScreenDistance();
        int GetAlignment();
        float GetCof1();
        float GetCof2();
    }
    
    //返回界面整PannelController的rotation
    public interface IGetRotation
    {
        Quaternion GetUIRotation();
    }

    //两个滑动条的位置比较特殊，需要计算他们的信息
    public interface IGetSwiperAndTopTransform
    {
        Quaternion GetTopBarNavRotation();
        Vector3 GetTopBarNavPosition();
        Quaternion GetSwiperRotation();
        Vector3 GetSwiperPosition();
    }

    public interface IPlatformGuidance
    {
        Transform GetGuideParentRoot();
        Transform GetStickParentRoot();
        GameObject GetPadModelRoot();
        GameObject GetPadModelUIRoot();
        void RefreshGuideRoot();
        Transform GetStickRoot();
    }

    /// <summary>
    /// Duration and position are int while header and tail times are long, so comparing them widens
    /// the ints to long.
    /// </summary>
    public interface IProgressSource : VideoModule.IFunctionSource
    {
        int GetVideoDuration();
        int GetCurrentPosition();
        float GetAvailableProgress();
        long GetHeaderTime();
        long GetTailerTime();
        bool IsPaused();

        void OnSelectProgress(float progress);

        void OnSwipeProgress(VRStandardAssets.Utils.VRInput.SwipeDirection dir);
        brariVio.VideoLiveType GetProgressType();

        bool IfEnableProgressBarControl();
    }

    /// <summary>
    /// Permission results arrive through three separate methods rather than a return value.
    /// </summary>
    public interface PermissionCallback
    {
        void onGranted();
        void onDenied();
        void onNeverAskAgain();
    }
}
