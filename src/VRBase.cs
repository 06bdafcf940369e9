/*
 * Abstract singleton base for a VR platform. Each subclass T gets one instance, and it supplies
 * the platform and device type, the camera setup and the actual controller and guide show/hide
 * hooks. ShowController and ShowGuide do not change visibility directly. They register
 * DoShowController or DoShowGuide with the game object service under its Update event type,
 * passing the requested bool as the parameter. Those callbacks cache the last applied state and
 * call the subclass only when it changes.
 */
using System.Collections;
using UnityEngine;
using ValleTra;

/// <summary>
/// The self-referencing constraint plus new() lets the base construct the concrete subclass itself,
/// so T must have a public parameterless constructor.
/// </summary>
public abstract class VRBase<T> where T : VRBase<T>, new()
{
    /// <summary>
    /// Created when the closed generic type is initialised, so each concrete platform class has its
    /// own single instance behind Inst.
    /// </summary>
    private static readonly T instance = new T();

    public static T Inst {
        get
        {
            return instance;
        }
    }
    //三种类型平台，具体定义在平台类型文件里
    public abstract PlatformType CurrentPlatformType { get; }
    public abstract bool IsAllInOne { get; }
    public abstract PlatformManager.DeviceType CurrentDeviceType { get; }
    public abstract int DeviceIndex { get; }
    //摄像机的根节点，目前未用到
    public abstract GameObject CameraRoot { get; }
    //独立实现的摄相机设置接口，由派生类实现，
    public abstract IEnumerator SetupCamera();

    virtual public void HideReticleRelative() {}

    //unity统一的设备参数，获取各种平台差异参数，
    virtual public BaseVPlatformProperty GetPlatformProperty() {

        // Built on the first call from the current CurrentPlatformType and reused afterwards, so a
        // later change of platform type is not reflected in the returned property.
        if (m_VPlatformProperty == null) {
            m_VPlatformProperty = new CommonPlatformProptery(string.Empty, CurrentPlatformType);
        }
        return m_VPlatformProperty;
    }

    //获取摄像机的遮罩层mask
    virtual public void OnVRCameraCullingMaskReady(int mask) { }

    //不同器件下的控制器操作。
    protected abstract void SetControllerVisible(bool isVisible);
    /// <summary>
    /// -1 means nothing has been applied yet, and both 0 and 1 differ from it. For example,
    /// ShowController(false) gives 0 != -1, so SetControllerVisible(false) runs once and a repeated
    /// false request does nothing.
    /// </summary>
    private int m_IsCtrlVisible = -1;
    private void DoShowController(object param) {
        // param is the boxed bool passed to RegisterEventAction, and Convert.ToInt32 maps true to
        // 1 and false to 0 for comparison with the cache.
        if (System.Convert.ToInt32(param) != m_IsCtrlVisible) {
            m_IsCtrlVisible = System.Convert.ToInt32(param);
            SetControllerVisible((bool)param);
        }
    }

    public void ShowController(bool bshow) {
        VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, DoShowController, bshow, false);
    }

    //不同器件下的控制器引导指示器器操作
    protected abstract void SetGuideVisible(bool isVisible);
    private int m_IsGuideVisible = -1;
    private void DoShowGuide(object param) {
        // The guide is turned on only while the controller is cached as visible. Hiding the
        // controller later does not re-run this, so the guide keeps its state until ShowGuide is
        // called again.
        bool isVisible = (bool)param && m_IsCtrlVisible == 1;
        if (System.Convert.ToInt32(isVisible) != m_IsGuideVisible) {
            m_IsGuideVisible = System.Convert.ToInt32(isVisible);
            SetGuideVisible(isVisible);
        }
    }

    public void ShowGuide(bool bshow) {
        VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, DoShowGuide, bshow, false);
    }

    //摄像机控制类
    public abstract AbstractCameraController GetCameraController();

    //休眠远程
    public abstract void ResetHeadTracker();

    /// <summary>
    /// Reports false both when the controller was hidden and when no visibility has been applied
    /// yet (-1).
    /// </summary>
    public bool IsControllerVisible() {
        return m_IsCtrlVisible == 1;
    }

    public bool IsGuideVisible() {
        return m_IsGuideVisible == 1;
    }

    private CommonPlatformProptery m_VPlatformProperty;
}
