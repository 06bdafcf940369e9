/*
 * Routes interactive-video UI requests to one of four panels chosen by IVGUIStyle. The static
 * methods forward to the instance stored in Ins during Awake, so that object must have awoken
 * before they are called. OnShow swaps the current panel when the style changes, shows it, orients
 * the UI, and turns toasts off. The hide methods disable the layer mask and turn toasts back on.
 * Only one panel is tracked as current at a time.
 */
using System.Collections.Generic;
using IVG;
using IVG.Protocol;
using ValleTra;
using UnityEngine;

/// <summary>
/// YK8.0交互视频统一整合类
/// </summary>
public class YkVideoInteractiveVideo : MonoBehaviour
{
    //main display container
    public ValleTra.YKUI.YKVideoBranchChoicePanel VideoBranchChoicePanel;//单按钮剧情视频
    public ValleTra.YKUI.YKVideoInteractivePopupPanel VideoInteractivePopupPanel;//单按钮探索视频
    public ValleTra.YKUI.YKVideoBranchChoicePanel VideoBranchChoiceU13Panel;//四按钮剧情视频
    public YKVideoMultiViewPanel VideoMultiViewPanel;//多视角视频

    //static ins
    public static YkVideoInteractiveVideo Ins;

    private IYkVideoInteractiveCtrl _currnetCtrl;
    private IVGUIStyle _style;
    private InterBaseData _data;

    void Awake () {
	    Ins = this;
    }

    void Start () {
        YkVideoInteractiveEvent.ShowInteractive += ShowInteractive;
    }

    void ShowInteractive(IVGInteractExecuter executer, List<IXVAFENInteractButton> buttons,
        List<IXVAFENProtocolBaseInteractCtrl> ctrls) {
    }

    void OnDestroy()
    {
        YkVideoInteractiveEvent.ShowInteractive -= ShowInteractive;
    }
    #region 静态接口
    /// <summary>
    /// 获取盘古热区是否展示
    /// </summary>
    /// <returns>展示状态</returns>
    public static bool IsShow()
    {
        // Returns false rather than failing when no instance exists yet.
        return Ins == null ? false : Ins.IsShowInteractiveVideo();
    }

    /// <summary>
    /// 弃用：展示盘古热区
    /// </summary>
    /// <param name="style">盘古样式</param>
    /// <param name="data">待展示的数据</param>
    public static void Show(IVGUIStyle style,InterBaseData data) {
        // The style argument is not read; the style comes from data.Style.
        Ins.OnShow(data.Style, data);
    }

    /// <summary>
    /// 展示盘古热区
    /// </summary>
    /// <param name="data">待展示的数据</param>
    public static void Show(InterBaseData data)
    {
        Ins.OnShow(data.Style, data);
    }

    /// <summary>
    /// 隐藏盘古热区
    /// </summary>
    public static void Hide() {
        Ins.OnHide();
    }

    /// <summary>
    /// 弃用：隐藏盘古热区
    /// </summary>
    /// <param name="style">盘古风格</param>
    public static void Hide(IVGUIStyle style) {
        Ins.OnHide(style);
    }

    /// <summary>
    /// 隐藏盘古热区
    /// </summary>
    /// <param name="data">待隐藏的数据</param>
    public static void Hide(InterBaseData data)
    {
        Ins.OnHide(data.Style);
    }

    /// <summary>
    /// 获取当前交互视频Block
    /// </summary>
    /// <returns>当前交互视频Block</returns>
    public static IXVAFENIndexInteractBlock GetCurrentInteractBlock() {
        return Ins.GetInteractUICurrentBlock();
    }
    #endregion

    public bool IsShowInteractiveVideo() {
        if (_currnetCtrl == null)
            return false;
        return _currnetCtrl.IsShow();
    }

    public IXVAFENIndexInteractBlock GetInteractUICurrentBlock() {
        if (_currnetCtrl == null)
            return null;
        return _currnetCtrl.GetCurInteractBlock();
    }

    public void OnShow(IVGUIStyle style, InterBaseData data)
    {
        _style = style;
        _data = data;
        // For an unmapped style this is null, and the method returns after storing _style and
        // _data, without showing anything.
        var ctrl = ChooseCurrentCtrl(style);
        DordatorLog.LogInfo("InteractiveUI YkVideoInteractiveVideo OnShow data:"+_data);

        if (ctrl == null)
            return;
        // Switching styles hides the old panel before the new one is shown; for the multi-view
        // panel, Hide also clears its data.
        if (ctrl != _currnetCtrl) {
            if (_currnetCtrl != null)
                _currnetCtrl.Hide();
            _currnetCtrl = ctrl;
        }
        _currnetCtrl.Show(_data);
        // Panorama videos make the UI follow the camera; otherwise it takes the current screen
        // rotation.
        if (ValleTra.YKUI.ViewUtil.PageData.IsPanorama)
            YKRelactiveToCameraTools.SetRotationFollowCamera(transform);
        else
            transform.rotation = ValleTra.YKUI.ViewUtil.PageData.CurVideoScreenRotation;
        ToastManager.GetInstance().ToastEnable = false;

        // Every style except ExploreNormal enables the layer mask here; ExploreNormal leaves the
        // mask as it was.
        switch (style)
        {
            //探索产品形态下，激光层需常开
            case IVGUIStyle.ExploreNormal:
                break;
            default:
                YKRootReference.Ins.layerMask.enabled = true;
                break;
        }

    }

    public void OnHide()
    {
        YKRootReference.Ins.layerMask.enabled = false;
        ToastManager.GetInstance().ToastEnable = true;
        if (_currnetCtrl != null)
            _currnetCtrl.Hide();
    }

    public void OnHide(IVGUIStyle style)
    {
        YKRootReference.Ins.layerMask.enabled = false;
        ToastManager.GetInstance().ToastEnable = true;
        // The mask and toasts are reset before the style is checked, so that happens even for an
        // unmapped style.
        var ctrl = ChooseCurrentCtrl(style);
        if (ctrl == null)
            return;
        // Here the outgoing panel is only cleared, not hidden. The panel for the given style then
        // becomes current and is hidden.
        if (ctrl != _currnetCtrl)
        {
            if (_currnetCtrl != null)
                _currnetCtrl.Clear();
            _currnetCtrl = ctrl;
        }
        _currnetCtrl.Hide();
    }

    private IYkVideoInteractiveCtrl ChooseCurrentCtrl(IVGUIStyle style) {
        switch (style)
        {
            case IVGUIStyle.ExploreNormal:
                return VideoInteractivePopupPanel;
            case IVGUIStyle.MultiViewPort:
                return VideoMultiViewPanel;
            case IVGUIStyle.PlotNormal:
                return VideoBranchChoicePanel;
            case IVGUIStyle.PlotFourButton:
                return VideoBranchChoiceU13Panel;
            default:
                return null;
        }
    }

    public void OnClear()
    {

    }
}
