/*
 * Static UI helpers: finding child components by path, adding colliders, buttons and VR
 * interaction components only when missing, and showing or hiding hierarchies by switching between
 * the UI and UnVisibleLayer layers. They also move view transforms between the follow-camera UI
 * root and the widget layer, measure string width in a Text's font, and open common or auth alerts
 * on the current base page. TryShowGetSport checks login and membership deadlines before
 * requesting the sport benefit, and EpisodeCornerValues lists the episode badge states.
 */
using System;
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using ValleTra.GALDELOR;

public static class YKViewHelper
{
    /// <summary>
    /// 　如果有在游戏中可能要呼出Alert的地方，都要用当前的这个状态来记录当前是哪个
    /// 另外一般使用VIPAlert/LoginAlertView，都会在Authcallback回调中重置为LoginAlert
    /// </summary>
    public static AuthDialogBoxStyleEnum CurrentAuthDialogBoxStyleEnum;

    public static T GetElementComponent< T >(this Transform transform, String childname) where T:Component
    {
        // The childname is a path relative to transform. A missing child or a missing T is logged
        // and returns null, so callers must null-check.
        Transform tm = transform.Find(childname);
        if (tm == null)
        {
            DordatorLog.LogError("UNITY", "can't find child  " + childname);
            return null;
        }
        T component = tm.GetComponent< T >();
        if (component == null)
        {
            DordatorLog.LogError("UNITY", "child has no component" + typeof(T).Name);
            return null;
        }
        return component;
    }


    public static T[] GetElementComponentsInChild<T>(Transform transform, string childname) where T:Component
    {
        // GetComponentsInChildren includes the found child itself and skips inactive objects. When
        // nothing matches, it returns an empty array.
        Transform tm = transform.Find(childname);

        if (tm == null)
        {
            DordatorLog.LogError("UNITY", "can't find child  " + childname);
            return null;
        }
		
        T[] components = tm.GetComponentsInChildren<T>();
        if (components == null)
        {
            DordatorLog.LogError("UNITY", "child has no component" + typeof(T).Name);
            return null;
        }
        return components;


    }

    public  static T AddElementComponent< T >(this Transform transform, string path) where T:Component
    {
        // Returns the existing T or adds one. The result is null only when the path is not found.
        Transform tm = transform.Find(path);
        if (tm == null)
        {
            DordatorLog.LogError("UNITY", "can't find child" + path);
            return null;
        }
        T t = tm.GetComponent< T >();
        if (t != null)
        {
            return t;
        }
        else
        {
            t = tm.gameObject.AddComponent< T >();
        }
        return t;
    }

    public static BoxCollider AddCollider(this GameObject gameObject)
    {
        // The size comes from sizeDelta only when a new collider is created; an existing collider
        // is returned unchanged. sizeDelta is 2D, so z becomes 0. For example, a 200x50 rect gives
        // a 200x50x0 box.
        BoxCollider coll = gameObject.GetComponent<BoxCollider>();
        if (coll == null)
        {
            coll = gameObject.AddComponent<BoxCollider>();

            RectTransform rectTrans = gameObject.GetComponent<RectTransform>();
            if (rectTrans != null)
                coll.size = rectTrans.sizeDelta;
        }

        return coll;
    }


    /// <summary>
    /// 带有偏移的collider,这种方式默认center是text在原点的中心(局限性：需要Vector3.zero;作为最佳的中心锚点), 可用完整的方法替代
    /// </summary>
    public static BoxCollider AddColliderByZ(GameObject gameObject, float z)
    {
        // Unlike the one-argument AddCollider, this reapplies size and center even when the
        // collider already exists. With z = -5, center becomes (0, 0, -5). Without a
        // RectTransform, size and center are left as they were.
        BoxCollider coll = gameObject.GetComponent<BoxCollider>();
        if (coll == null)
        {
            coll = gameObject.AddComponent<BoxCollider>();
        }
        RectTransform rectTrans = gameObject.GetComponent<RectTransform>();
        if (rectTrans != null)
        {
            coll.size = rectTrans.sizeDelta;
            coll.center = Vector3.forward * z;
        }
        return coll;
    }

    /// <summary>
    ///     带有偏移的collider,通过范围计算出这个collider的中心点作为update的中心
    /// </summary>
    /// <param name="gameObject"></param>
    /// <param name="center"></param>
    /// <param name="size"></param>
    /// <returns></returns>
    public static BoxCollider AddCollider(GameObject gameObject, Vector3 center, Vector3 size)
    {
        // Overwrites center and size on every call, whether the collider is new or existing.
        BoxCollider coll = gameObject.GetComponent<BoxCollider>();
        if (coll == null)
        {
            coll = gameObject.AddComponent<BoxCollider>();
        }
        coll.center = center;
        coll.size = size;
        return coll;
    }

    public static MenuButton AddMenuButton(this GameObject gameObject)
    {
        // Also makes sure a sized BoxCollider and a VRInteractiveItem exist. The VRInteractiveItem
        // uses the default BlockRay true.
        MenuButton button = gameObject.GetComponent<MenuButton>();
        if (button == null)
        {
            button = gameObject.AddComponent<MenuButton>();
        }
        AddCollider(gameObject);
        AddVRInteractiveItem(gameObject);
        return button;
    }

    public static VRInteractiveItem AddVRInteractiveItem(GameObject gameObject, bool isBlockRay = true)
    {
        VRInteractiveItem interactiveItem = gameObject.GetComponent<VRInteractiveItem>();
        if (interactiveItem == null)
        {
            interactiveItem = gameObject.AddComponent<VRInteractiveItem>();
        }
        // BlockRay is reassigned on every call, including when the item already existed.
        interactiveItem.BlockRay = isBlockRay;
        return interactiveItem;
    }

    public static YKButtonPopUpEffect AddYKButtonPopUpEffect(this GameObject gameObject)
    {
        // Unlike the other Add helpers, this adds a new component on every call, even when one is
        // already present.
        return gameObject.AddComponent<YKButtonPopUpEffect>();
    }

    public static YKButtonAlphaEffect AddYKButtonAlphaEffect(GameObject gameObject)
    {
        YKButtonAlphaEffect alphaEffect = gameObject.GetComponent<YKButtonAlphaEffect>();
        if (alphaEffect == null)
        {
            alphaEffect = gameObject.AddComponent<YKButtonAlphaEffect>();
        }

        return alphaEffect;
    }

    /// <summary>
    /// The width is the sum of each character's advance at the Text's font size in Normal style.
    /// For example, advances 10, 12 and 10 give 32. RequestCharactersInTexture must run first so
    /// that GetCharacterInfo has glyph data for the characters. Bold and line wrapping are not
    /// considered.
    /// </summary>
    public static float GetStringWidthOnText(string content, Text targetText)
    {
        // get font
        Font font = targetText.font;
        // find out the width of the string of the text
        font.RequestCharactersInTexture(content, targetText.fontSize, FontStyle.Normal);
        CharacterInfo characterInfo;
        float width = 0f;

        for (int i = 0; i < content.Length; i++)
        {
            font.GetCharacterInfo(content[i], out characterInfo, targetText.fontSize);
            width += characterInfo.advance;
        }

        return width;
    }

    public static void SetLayerRecursively(this GameObject go, int newlayer)
    {
        // Passing true includes inactive children. go itself is included too, because
        // GetComponentsInChildren returns the object's own Transform.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = newlayer;
        }
    }

    public static void SetLayerRecursively(this GameObject go, string layerName)
    {
        // The layer name is converted to a layer index on every call.
        int layer = LayerMask.NameToLayer(layerName);
        SetLayerRecursively(go, layer);
    }

    public static void SetGraphicActive(MaskableGraphic mg, bool show)
    {
        if (null != mg)
            mg.enabled = show;
    }

    public static void SetActiveUseChangeLayer(this GameObject target, bool active)
    {
        // Shows or hides by layer instead of SetActive, so the objects and their scripts stay
        // active. A null target is ignored.
        if (null == target)
        {
            return;
        }
        var layer = active ? "UI" : "UnVisibleLayer";
        SetLayerRecursively(target, layer);
    }

    public static Color TryParseHtmlString(string color)
    {
        var src = Color.white;
        ColorUtility.TryParseHtmlString(color, out src);
        return src;
    }

    //Menu相关
    public static void AddMenuItemPopoutComponent(GameObject go, float scale = 0.1f)
    {
        // Reuses an existing MenuItemPopout or adds one. Only the scale varies per call; speed 40,
        // no collider resize and no position change are fixed.
        MenuItemPopout popout = YK_VideoMoudleTools.GetNullAddComponent<MenuItemPopout>(go);
        popout.Scale = scale;
        popout.ScaleSpeed = 40;
        popout.ResizeCollider = false;
        popout.ChangePosition = false;
        popout.PopoutDistence = Vector3.zero;
    }

    /// <summary>
    /// 将TempRoot下的某个Pop放到FollowCameraUILayerRoot下面
    /// </summary>
    public static void SetViewToFollowCameraUIRootAsLastIndex(bool lastIndex, IYKView ykview)
    {

        // SetToParent keeps world position, and only local rotation is reset afterwards. The view
        // therefore stays where it was in world space under the follow-camera root.
        if (ykview == null || ykview.viewTransform == null)
        {
            return;
        }

        var newRoot = YKRootReference.Ins.FollowCameraUILayerRoot;
        SetToParent(newRoot, ykview.viewTransform, lastIndex);
        ykview.viewTransform.localRotation = Quaternion.identity;
    }

    public static void SetViewToFollowCameraUIRootAsLastIndex(bool lastIndex, Transform target)
    {

        if (target == null)
        {
            return;
        }

        var newRoot = YKRootReference.Ins.FollowCameraUILayerRoot;
        SetToParent(newRoot, target, lastIndex);
        target.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Keeps world position when reparenting. A given index sets the sibling position; with no
    /// index, lastIndex moves the target to the last sibling.
    /// </summary>
    private static void SetToParent(Transform newRoot, Transform target, bool lastIndex, int index = -1)
    {
        // A null root or target leaves the hierarchy unchanged.
        if (newRoot == null || target == null)
        {
            return;
        }

        // An index other than -1 is used as the sibling position.
        target.SetParent(newRoot, true);
        if (index != -1)
        {
            target.SetSiblingIndex(index);
        }
        else if (lastIndex)
        {
            target.SetAsLastSibling();
        }
    }


    /// <summary>
    /// SetViewToOriginParentAsLastIndex
    /// </summary>
    /// <param name="lastIndex">是否放在最高层级</param>
    /// <param name="ykview">IYKView</param>
    /// <param name="indexBeforeView">把Toast、CommonAlert等放在有页面也有菜单的View的上面</param>
    public static void SetViewToOriginParentAsLastIndex(bool lastIndex, IYKView ykview, YKViewType indexBeforeView = YKViewType.None)
    {
        if (ykview == null || ykview.viewTransform == null)
        {
            return;
        }

        // Unlike the follow-camera variant, this also resets local position, so the view lands at
        // the widget layer's origin.
        var newRoot = YKRootReference.Ins.mUIWidgetLayer;
        SetToParent(newRoot, ykview.viewTransform, lastIndex);
        ykview.viewTransform.localRotation = Quaternion.identity;
        ykview.viewTransform.localPosition = Vector3.zero;
    }

    public static void SetViewToOriginParentAsLastIndex(bool lastIndex, Transform target, int index = -1)
    {
        if (target == null)
        {
            return;
        }

        var newRoot = YKRootReference.Ins.mUIWidgetLayer;
        // The index is passed through, so index 0 makes the target the first sibling regardless of
        // lastIndex.
        SetToParent(newRoot, target, lastIndex, index);
        target.localRotation = Quaternion.identity;
        target.localPosition = Vector3.zero;
    }

    public static void ShowCommonAlert(ObjectVoidCallBack closeCall, string content, string okText, string cancelText = "", object data = null)
    {
        // The alert is shown as a CommonAlert pop on whatever base page is current when this runs.
        var alertData = new CommonAlertPopData(closeCall, data, content, okText, cancelText);
        YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, alertData);
    }

    public static void ShowCommonAlertWithJoystick(ObjectVoidCallBack closeCall, VoidCallBack joystickCall, string content, string okText,
        string cancelText, object data = null)
    {
        var alertData = new CommonAlertPopData(closeCall, joystickCall, data, content, okText, cancelText);
        YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, alertData);
    }

    public static void ShowAuthAlertWithJoyStick(AuthDialogBoxStyleEnum style, string content, VoidCallBack joystickCall,
        string btn1Text = "", Action btn1Action = null, string btn2Text = "", Action btn2Action = null, string btn3Text = "", Action btn3Action = null)
    {
        CurrentAuthDialogBoxStyleEnum = style; //对于需要在游戏中特殊处理的，可以标记
        // Up to three buttons are passed through as text and action pairs. Unused buttons get
        // empty text and null actions by default.
        var alertData = new AuthAlertPopData(null, null, content, joystickCall, btn1Text, btn1Action, btn2Text, btn2Action, btn3Text, btn3Action);
        YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.AuthDialogBox, alertData);
    }

    public static void SetObjectSelfInit(Transform mTransform)
    {
        // Resets local position, rotation and scale to zero, identity and one.
        mTransform.localPosition = Vector3.zero;
        mTransform.localRotation = Quaternion.identity;
        mTransform.localScale = Vector3.one;
    }

    public static void TryShowGetSport()
    {
        // 领取体育会员首赠，打开体育会员页面
        if (!VRServiceManager.GetLoginService().IsLogin())
        {
            CashierAgent.instance.Log("未登录 ,不执行买赠.");
            return;
        }
        if (!VRServiceManager.GetLoginService().GetPassportUser().IsVRVip())
        {
            CashierAgent.instance.Log("非VR会员 ,不执行买赠.");
            return;
        }

        DateTime vrDeadline = VRServiceManager.GetLoginService().GetPassportUser().GetVRVipDeadline();
        DateTime normalSportDeadline = VRServiceManager.GetLoginService().GetPassportUser().GetSportNormalVipDeadline();
        DateTime superSportDeadline = VRServiceManager.GetLoginService().GetPassportUser().GetSportSuperVipDeadline();

        if (vrDeadline > normalSportDeadline && vrDeadline > superSportDeadline) // 根据体育会员赠送规则，只有体育会员过期时间小于VR会员的时候才可以走买赠流程
        {
            // The token captured here is compared in the callback, so a response carrying a
            // different token is dropped.
            var _token = ProxyServer.Inst.GetToken();
            VRServiceManager.GetLoginService().GetPassportUser().PrepareBenefitAfterOpenVrVip(_token, delegate(uint token, int errorCode, int param)
            {
                if (_token != token)
                    return;

                // Only errorCode 0 opens the sport VIP page, and it passes param along. Code 11
                // and all other codes only log different messages.
                if(errorCode == 0)
                {
                    // The class is static, so the coroutine runs on the YKRootReference instance.
                    YKRootReference.Ins.StartCoroutine(CashierAgent.instance.OpenGetSportVipNextFrame(param));
                }
                else if (errorCode == 11)
                {
                    CashierAgent.instance.Log("当前网络繁忙，请稍候检查体育会员状态");
                }
                else
                {
                    CashierAgent.instance.Log("当前没有可供领取的体育会员，请先购买VR会员后再试");
                }
            });
        }
        else
        {
            CashierAgent.instance.Log("VR会员到期时间不足");
        }
    }


    /// <summary>
    /// DownloadFinish is fixed at 0, and the rest count up in order, so Downloading is 1, Prevue is
    /// 7 and NONE is 8.
    /// </summary>
    public enum EpisodeCornerValues
    {
        /// <summary>
        /// 下载完成
        /// </summary>
        DownloadFinish = 0,

        /// <summary>
        /// 下载中
        /// </summary>
        Downloading,

        /// <summary>
        /// 不可下载
        /// </summary>
        DownloadNot,

        /// <summary>
        /// 可点击下载
        /// </summary>
        DownloadClickable,

        /// <summary>
        /// VIP角标
        /// </summary>
        VIP,

        /// <summary>
        /// 付费角标
        /// </summary>
        Pay,

        /// <summary>
        /// 非会员的付费角标
        /// </summary>
        NotVipPay,

        /// <summary>
        /// 预告角标
        /// </summary>
        Prevue,
        NONE
    }
}
