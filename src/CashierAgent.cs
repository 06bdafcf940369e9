/*
 * Runs the purchase ("cashier") flow for VIP memberships and single-video purchases. Entry points
 * record the current page, build or adopt a CashierData and chain asynchronous checks: the diamond
 * switch and VIP config, then VIP rights for membership flows. Only after those do they show a pop
 * view on the current page. Pop views report back through OnCashierClose with an ECashierStep.
 * That step is either forwarded to the caller's stored callback or branches into login, phone
 * binding, SMS, an exit confirmation or reopening the cashier a frame later. All flow state lives
 * in the shared instance's fields, so starting a new flow overwrites the previous one's data,
 * callback and start page. The PrepareSendSms wrappers add a per-user cooldown check to passport
 * SMS requests.
 */
using System.Collections;

/// <summary>
/// Implements IYKLogin so that OnCashierClose can pass this agent to YKLoginManage; login results
/// then come back through LoginFailed and LoginSuccessfulExit, which resume the flow from the last
/// recorded step.
/// </summary>
public class CashierAgent : ValleTra.YKUI.YKLoginManage.IYKLogin
{

    /// <summary>
    /// Of the public text constants, only REPEAT_SEND is read inside this class; the ones
    /// containing {0} are templates meant for string.Format.
    /// </summary>
    public const string BINDEDPHONEHINT = "已登录账号 {0}";

    public const string SENDBINDFAILEDHINT = "短信发送失败，请检查网络后重试";

    public const string SENDBINDSUCCESSHINT = "购买短信已发送到手机号{0}请点击Home键返回主界面，使用手机投屏查收短信完成支付";

    public const string BUYTEXT = "获取购买短信";

    public const string REBUYTEXT = "重发购买短信";

    public const string COUNTERDOWNHINT = "{0}秒后可重发";

    public const string NOBUYVIDEOHINT = "未购买，请检查支付是否成功";

    public const string NOBUYVIPHINT = "未检测到开通订单，请检查支付是否成功";

    public const string NOREBUYVIPHINT = "未检测到续费订单，请检查支付是否成功";

    public const string BUYSUCCESS = "已开通成功";

    public const string RENEWSUCCESS = "已续费成功";

    //收银台退出对话框文本

    private const string COMMON_ALERT_CONTENT = "优惠不等人，真的要走吗？";

    /// <summary>
    /// OpenCommonAlertNextFrame passes the content, OK and cancel texts to
    /// YKViewHelper.ShowCommonAlert in that order; the alert's answer arrives in OnCommonAlertCall.
    /// </summary>
    private const string COMMON_ALERT_OK = "我再看看";

    private const string COMMON_ALERT_CANCEL = "放弃优惠";

    public const string VR_TITLE = "购买影片";

    public const string SPROT_TITLE = "体育内容购买";

    public const string CASHIER_TITLE_VR = "VR会员";

    public const string CASHIER_TITLE_SPORT = "体育会员";

    public const string CASHIER_TITLE_DIAMON = "钻石会员";

    /// <summary>
    /// Shown as a toast by every PrepareSendSms wrapper when the cooldown guard rejects a request
    /// that the server already accepted.
    /// </summary>
    public const string REPEAT_SEND = "获取短信操作太频繁，请稍候再试";

    /// <summary>
    /// Backing field for the lazily created shared agent returned by instance.
    /// </summary>
    private static CashierAgent _agent;

    /// <summary>
    /// The colour fields are filled in the constructor by parsing HTML colour strings and are
    /// public for other code; nothing in this class reads them.
    /// </summary>
    public UnityEngine.Color selectVrColor;

    public UnityEngine.Color normalVrColor;

    public UnityEngine.Color selectSportColor;

    public UnityEngine.Color normalSportColor;

    public UnityEngine.Color selectDiamondColor;

    public UnityEngine.Color normalDiamondColor;

    public UnityEngine.Color tabSelectColor;

    public UnityEngine.Color tabNormalColor;

    public UnityEngine.Color vrGradientColor1;

    public UnityEngine.Color vrGradientColor2;

    public UnityEngine.Color sportGradientColor1;

    public UnityEngine.Color sportGradientColor2;

    public UnityEngine.Color diamondGradientColor1;

    public UnityEngine.Color diamondGradientColor2;

    /// <summary>
    /// Cooldown guard consulted by each PrepareSendSms wrapper after a successful send, with the
    /// user uid, a business type and either a qpid or string.Empty.
    /// </summary>
    private CashierCDProtect _cashierCdProtect;

    /// <summary>
    /// The caller's callback, which receives the final ECashierStep. Every use is null-checked, so
    /// a null callback only means the caller hears nothing. Failure paths in the config and rights
    /// checks call it directly, bypassing OnCashierClose.
    /// </summary>
    private ObjectVoidCallBack _onCashierClose;

    /// <summary>
    /// Data for the current flow that is handed to every pop view. Its closeCall normally points at
    /// OnCashierClose, so views report steps to the agent rather than to the caller.
    /// </summary>
    private CashierData _cashierData;

    /// <summary>
    /// Last step seen by OnCashierClose; the login callbacks use it to tell a VIP login from a
    /// video login, and ignore any other step.
    /// </summary>
    private ECashierStep _cashierECashierStep;

    /// <summary>
    /// Token of the latest request made by CheckCashierConfig or CheckVIPRight. The field is shared
    /// by both methods, so a response is accepted only if no newer token was issued by either one
    /// in the meantime.
    /// </summary>
    private uint cashierToken;

    /// <summary>
    /// Page type recorded when a flow starts. The flow gives up when the current page differs once
    /// the asynchronous checks finish, so a cashier never opens on a page the user has already
    /// left.
    /// </summary>
    private ValleTra.YKUI.YKPageType _startPageType;

    /// <summary>
    /// Parses the fixed colours and creates the cooldown guard; no network or UI work happens here.
    /// </summary>
    public CashierAgent()
    {
        this.selectVrColor = YKViewHelper.TryParseHtmlString("#DEB97FFF");
        this.normalVrColor = YKViewHelper.TryParseHtmlString("#FFFFFF66");
        this.selectSportColor = YKViewHelper.TryParseHtmlString("#B1F299FF");
        this.normalSportColor = YKViewHelper.TryParseHtmlString("#FFFFFF66");
        this.tabSelectColor = YKViewHelper.TryParseHtmlString("#2B2938FF");
        this.tabNormalColor = YKViewHelper.TryParseHtmlString("#353545FF");
        this.vrGradientColor1 = YKViewHelper.TryParseHtmlString("#DAB071");
        this.vrGradientColor2 = YKViewHelper.TryParseHtmlString("#E5CA98");
        this.sportGradientColor1 = YKViewHelper.TryParseHtmlString("#E5F9B7");
        this.sportGradientColor2 = YKViewHelper.TryParseHtmlString("#7EE585");
        this.diamondGradientColor1 = YKViewHelper.TryParseHtmlString("#FFEBDD");
        this.diamondGradientColor2 = YKViewHelper.TryParseHtmlString("#E2B59C");
        this.selectDiamondColor = YKViewHelper.TryParseHtmlString("#FFEBDD");
        this.normalDiamondColor = YKViewHelper.TryParseHtmlString("#FFFFFF66");
        this._cashierCdProtect = new CashierCDProtect();
    }

    /// <summary>
    /// Creates the agent on first access with a plain null test. Internal callbacks also log
    /// through this property, so they always reach the same object that holds the flow state.
    /// </summary>
    public static CashierAgent instance
    {
        get
        {
            if (CashierAgent._agent == null)
            {
                CashierAgent._agent = new CashierAgent();
            }
            return CashierAgent._agent;
        }
    }

    /// <summary>
    /// Entry point for membership cashiers. It fills a fresh CashierData and then runs
    /// CheckCashierConfigVersion2, OnStep1, CheckVIPRight and OnStep2, which opens the YKCashier
    /// pop view. Any failing step sends a cancel step to call instead of opening anything.
    /// </summary>
    public void OpenVipCashier(CashierType cashierType, CashierSMSPara.FC_Type fcType, ObjectVoidCallBack call, string qpid = "", CashierAction action = CashierAction.OpenVip, string fcValue = "", UnityEngine.Quaternion qua = default(UnityEngine.Quaternion))
    {
        this.Log(string.Format("收银台流程begin ->cashierType = {0} FCType = {1} qpid = {2} action = {3}", new object[] { cashierType, fcType, qpid, action }));
        // Recorded before any request is sent, so that OnStep2 can detect a page change that
        // happened while the requests were pending.
        this._startPageType = ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentPageType();
        // Single-video types must use OpenVideoCashier. This return happens before call is stored,
        // so the caller gets no step back.
        if (cashierType.Equals(CashierType.VIDEO_CASHIER) || cashierType.Equals(CashierType.SPORT_VIDEO_CASHIER))
        {
            this.LogError("单点的请求使用中转收银台的接口 " + cashierType);
            return;
        }
        this._onCashierClose = call;
        // Pop views report through closeCall to OnCashierClose, which then decides what, if
        // anything, reaches the caller.
        this._cashierData = new CashierData(new ObjectVoidCallBack(this.OnCashierClose), null);
        this._cashierData.tp = cashierType;
        this._cashierData.fc = fcType;
        this._cashierData.aid = qpid;
        this._cashierData.cashierAction = action;
        this._cashierData.customFC = fcValue;
        this._cashierData.initRotation = qua;
        var videoData = ValleTra.YKUI.YkDataManager.GetInstance().GetPageData(ValleTra.YKUI.YKPageType.YKVideoPlayPage) as ValleTra.YKUI.YKVideoPlayPageData;
        if (videoData != null)
        {
            // default(Quaternion) has all four components zero, so an omitted qua matches and is
            // replaced by the video page's CurPopUIRotation. The identity rotation (0,0,0,1) does
            // not match and is kept. Without video page data, the zero value stays.
            if (qua.Equals(new UnityEngine.Quaternion(0f, 0f, 0f, 0f)))
            {
                this._cashierData.initRotation = videoData.CurPopUIRotation;
            }
        }
        // OnStep1 runs only when the config check succeeds; every other outcome ends in a cancel
        // step or in a response that is ignored.
        this.CheckCashierConfigVersion2(new VoidCallBack(this.OnStep1));
    }

    /// <summary>
    /// Diamond variant of OpenVipCashier. It opens the VIP cashier with selectedTab 1, which
    /// CheckCashierConfigVersion2 treats as the diamond tab and rejects when the diamond switch is
    /// off. It does not reject any type and does not set aid or cashierAction.
    /// </summary>
    public void OpenDiamondCashier(CashierSMSPara.FC_Type fcType, ObjectVoidCallBack call, string fcValue = "", UnityEngine.Quaternion qua = default(UnityEngine.Quaternion))
    {
        this._startPageType = ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentPageType();
        this._onCashierClose = call;
        this._cashierData = new CashierData(new ObjectVoidCallBack(this.OnCashierClose), null);
        this._cashierData.tp = CashierType.VIP_CASHIER;
        this._cashierData.fc = fcType;
        this._cashierData.selectedTab = 1;
        this._cashierData.customFC = fcValue;
        this._cashierData.initRotation = qua;
        var videoData = ValleTra.YKUI.YkDataManager.GetInstance().GetPageData(ValleTra.YKUI.YKPageType.YKVideoPlayPage) as ValleTra.YKUI.YKVideoPlayPageData;
        if (videoData != null)
        {
            if (qua.Equals(new UnityEngine.Quaternion(0f, 0f, 0f, 0f)))
            {
                this._cashierData.initRotation = videoData.CurPopUIRotation;
            }
        }
        this.CheckCashierConfigVersion2(new VoidCallBack(this.OnStep1));
    }

    /// <summary>
    /// Second link of the membership chain: runs after the config check and hands off to the VIP
    /// rights check.
    /// </summary>
    private void OnStep1()
    {
        CashierAgent.instance.Log("收银台流程 ->Step1 end");
        this.CheckVIPRight(new VoidCallBack(this.OnStep2));
    }

    /// <summary>
    /// Last link of the membership chain. It opens the single-buy pop view for the video types and
    /// YKCashier for the VIP types; any other type opens nothing.
    /// </summary>
    private void OnStep2()
    {
        CashierAgent.instance.Log("收银台流程 ->Step2 end");
        // When the page changed during the requests, the flow stops with only an error log;
        // neither the pop view nor _onCashierClose is called.
        if (this._startPageType != ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentPageType())
        {
            this.LogError(string.Format("记录page为 ({0}),当前数据请求完毕page为({1}),打开失败", this._startPageType, ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentPageType()));
            return;
        }
        if (this._cashierData.tp == CashierType.VIDEO_CASHIER || this._cashierData.tp == CashierType.SPORT_VIDEO_CASHIER)
        {
            ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(ValleTra.YKUI.YKPopViewType.YKSingleBuyPop, this._cashierData);
        }
        else if (this._cashierData.tp == CashierType.VIP_CASHIER || this._cashierData.tp == CashierType.SPORT_VIP_CASHIER)
        {
            ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(ValleTra.YKUI.YKPopViewType.YKCashier, this._cashierData);
        }
    }

    /// <summary>
    /// Checks the diamond-VIP switch and then makes sure the VIP cashier config is valid, fetching
    /// it when needed; nextStep runs only when both succeed. Status 11 or 13 shows a network toast
    /// and sends a cancel step. Other failures go to TriggerConfigError, which sends a cancel step
    /// without a toast.
    /// </summary>
    private void CheckCashierConfigVersion2(VoidCallBack nextStep)
    {
        CashierAgent.instance.Log("收银台流程 ->CheckCashierConfigVersion2 start nexStep=" + nextStep);
        // The token is a local captured by the callback, so each call only accepts the response to
        // its own request and ignores any other token.
        uint diamondToken = ProxyServer.Inst.GetToken();
        ProxyServer.Inst.PrepareOnDiamondViP(diamondToken, delegate (uint outputoken, int status)
        {
            if (outputoken == diamondToken)
            {
                if (status == 0)
                {
                    ValleTra.DordatorVideo.OnDiamondVipData diamondConfigData = ProxyServer.Inst.GetOnDiamondVip();
                    // The diamond tab counts as disabled unless data came back and its enable
                    // field is nonzero. Example: null data gives true, enable 0 gives true and
                    // enable 1 gives false.
                    this._cashierData.mDiamondDisabled = (diamondConfigData != null && diamondConfigData.enable != 0) ? false : true;
                    // When the debug key exists, it overrides the server switch: exactly "true"
                    // (case-sensitive) disables the diamond tab, and any other value enables it.
                    if (ValleTra.YKDebugerConfig.GetInstance().GetDebugKey("debug_cashier_diamondDisable"))
                    {
                        string value = ValleTra.YKDebugerConfig.GetInstance().GetDebugValue("debug_cashier_diamondDisable");
                        if (value.Equals("true"))
                        {
                            this._cashierData.mDiamondDisabled = true;
                        }
                        else
                        {
                            this._cashierData.mDiamondDisabled = false;
                        }
                        CashierAgent.instance.Log("收银台流程 ->开启调试开关 value = " + value);
                    }
                    CashierAgent.instance.Log("收银台流程 ->CheckCashierConfigVersion2 DiamondVip Switch=" + this._cashierData.mDiamondDisabled);
                    // A config that is already valid lets the flow continue without another
                    // request; only the diamond-tab conflict can still stop it.
                    if (ProxyServer.Inst.IsValidVipsConfig())
                    {
                        // selectedTab 1 is the diamond tab set by OpenDiamondCashier. Asking for a
                        // tab that the switch hides ends the flow as a config error.
                        if (this._cashierData.mDiamondDisabled && this._cashierData.selectedTab == 1)
                        {
                            CashierAgent.instance.Log("收银台流程 ->当前配置跳转是钻石会员 但是配置tab 是隐藏钻石会员");
                            this.TriggerConfigError();
                        }
                        else
                        {
                            CashierAgent.instance.Log("收银台流程 ->CheckCashierConfigVersion2 success nexStep=" + nextStep);
                            if (nextStep != null)
                            {
                                nextStep();
                            }
                        }
                    }
                    else
                    {
                        // The loading animation covers the config fetch and is stopped first in
                        // the callback, whatever the result.
                        ValleTra.ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
                        ProxyServer.Inst.PrepareAllVipCashierConfig(delegate (int ret)
                        {
                            ValleTra.ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
                            if (ret == 0)
                            {
                                CashierAgent.instance.Log("收银台流程 ->CheckCashierConfigVersion2 request success nexStep=" + nextStep);
                                // Even with ret 0, the fetched config has to pass
                                // IsValidVipsConfig, or the flow ends as a config error.
                                if (ProxyServer.Inst.IsValidVipsConfig())
                                {
                                    if (nextStep != null)
                                    {
                                        nextStep();
                                    }
                                }
                                else
                                {
                                    this.TriggerConfigError();
                                }
                            }
                            else if (ret == 11 || ret == 13)
                            {
                                // Codes 11 and 13 are handled as network failures here and in the
                                // other checks: a toast is shown and the cancel step is chosen by
                                // cashier type.
                                new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show("网络异常，请检查网络后重试", false, ValleTra.ToastStyleEnum.Normal);
                                if ((object)this._onCashierClose != null)
                                {
                                    CashierAgent.instance.Log("收银台流程 ->网络错误!!");
                                    // The VIP and sport VIP types map to VIP_CANCEL and every
                                    // other type maps to VIDEO_CANCEL. The other failure paths use
                                    // the same mapping.
                                    if (this._cashierData.tp.Equals(CashierType.VIP_CASHIER) || this._cashierData.tp.Equals(CashierType.SPORT_VIP_CASHIER))
                                    {
                                        this._onCashierClose(ECashierStep.VIP_CANCEL);
                                    }
                                    else
                                    {
                                        this._onCashierClose(ECashierStep.VIDEO_CANCEL);
                                    }
                                }
                            }
                            else
                            {
                                this.TriggerConfigError();
                            }
                            return;
                        });
                    }
                }
                else if (status == 11 || status == 13)
                {
                    // Same network handling as for the config fetch, applied when the diamond
                    // switch request itself fails with 11 or 13.
                    new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show("网络异常，请检查网络后重试", false, ValleTra.ToastStyleEnum.Normal);
                    if ((object)this._onCashierClose != null)
                    {
                        CashierAgent.instance.Log("收银台流程 ->网络错误!!");
                        if (this._cashierData.tp.Equals(CashierType.VIP_CASHIER) || this._cashierData.tp.Equals(CashierType.SPORT_VIP_CASHIER))
                        {
                            this._onCashierClose(ECashierStep.VIP_CANCEL);
                        }
                        else
                        {
                            this._onCashierClose(ECashierStep.VIDEO_CANCEL);
                        }
                    }
                }
                else
                {
                    // Any other nonzero status from the switch request ends the flow as a config
                    // error, without a toast.
                    CashierAgent.instance.Log("收银台流程 ->CheckCashierConfigVersion2 Get DiamondVip Switch Error");
                    this.TriggerConfigError();
                }
            }
        });
    }

    /// <summary>
    /// Ends the flow with a cancel step sent straight to the caller. Because OnCashierClose is
    /// bypassed, no user-info refresh happens.
    /// </summary>
    private void TriggerConfigError()
    {
        CashierAgent.instance.Log("收银台流程 ->CheckCashierConfigVersion2 Fail");
        if ((object)this._onCashierClose != null)
        {
            CashierAgent.instance.Log("收银台流程 ->收银台配置错误!!");
            if (this._cashierData.tp.Equals(CashierType.VIP_CASHIER) || this._cashierData.tp.Equals(CashierType.SPORT_VIP_CASHIER))
            {
                this._onCashierClose(ECashierStep.VIP_CANCEL);
            }
            else
            {
                this._onCashierClose(ECashierStep.VIDEO_CANCEL);
            }
        }
    }

    /// <summary>
    /// Older check of the dynamic cashier config. With a cached config, nextStep runs
    /// synchronously. Otherwise it fetches under cashierToken and requires both sportVIP and vrVIP
    /// to be present.
    /// </summary>
    private void CheckCashierConfig(VoidCallBack nextStep)
    {
        if (null == ProxyServer.Inst.GetDynamicCashier())
        {
            ValleTra.ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
            this.cashierToken = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareDynamicCashier(this.cashierToken, delegate (uint tToken, int tStatus)
            {
                // The loading animation is stopped inside this check, so it stays running when a
                // newer token causes the response to be dropped.
                if (this.cashierToken == tToken)
                {
                    ValleTra.ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
                    if (tStatus == 0)
                    {
                        // Status 0 alone is not enough: a missing config or a missing vrVIP or
                        // sportVIP section is reported as a config error.
                        if (null == ProxyServer.Inst.GetDynamicCashier() || null == ProxyServer.Inst.GetDynamicCashier().sportVIP || null == ProxyServer.Inst.GetDynamicCashier().vrVIP)
                        {
                            new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show("收银台配置错误!!请联系客服", false, ValleTra.ToastStyleEnum.Normal);
                            if ((object)this._onCashierClose != null)
                            {
                                CashierAgent.instance.Log("收银台流程 ->收银台配置错误!!");
                                if (this._cashierData.tp.Equals(CashierType.VIP_CASHIER) || this._cashierData.tp.Equals(CashierType.SPORT_VIP_CASHIER))
                                {
                                    this._onCashierClose(ECashierStep.VIP_CANCEL);
                                }
                                else
                                {
                                    this._onCashierClose(ECashierStep.VIDEO_CANCEL);
                                }
                            }
                        }
                        else if (nextStep != null)
                        {
                            nextStep();
                        }
                    }
                    else if (tStatus == 13 || tStatus == 11)
                    {
                        new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show("网络异常，请检查网络后重试", false, ValleTra.ToastStyleEnum.Normal);
                        if ((object)this._onCashierClose != null)
                        {
                            CashierAgent.instance.Log("收银台流程 ->网络错误!!");
                            if (this._cashierData.tp.Equals(CashierType.VIP_CASHIER) || this._cashierData.tp.Equals(CashierType.SPORT_VIP_CASHIER))
                            {
                                this._onCashierClose(ECashierStep.VIP_CANCEL);
                            }
                            else
                            {
                                this._onCashierClose(ECashierStep.VIDEO_CANCEL);
                            }
                        }
                    }
                    else
                    {
                        // For unclassified status codes, the code itself is shown in the toast
                        // before the flow is cancelled.
                        new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show(string.Format("收银台配置错误!!code[{0}]", tStatus), false, ValleTra.ToastStyleEnum.Normal);
                        if ((object)this._onCashierClose != null)
                        {
                            CashierAgent.instance.Log("收银台流程 ->接口返回错误!!");
                            if (this._cashierData.tp.Equals(CashierType.VIP_CASHIER) || this._cashierData.tp.Equals(CashierType.SPORT_VIP_CASHIER))
                            {
                                this._onCashierClose(ECashierStep.VIP_CANCEL);
                            }
                            else
                            {
                                this._onCashierClose(ECashierStep.VIDEO_CANCEL);
                            }
                        }
                    }
                }
            });
        }
        else if (nextStep != null)
        {
            // A cached config skips the request, and nextStep then runs within this call.
            nextStep();
        }
    }

    /// <summary>
    /// Makes sure the VIP rights data is loaded before the cashier opens. Cached data continues
    /// synchronously; a fetch uses cashierToken and has the same 11/13 and other-code handling as
    /// the config checks.
    /// </summary>
    private void CheckVIPRight(VoidCallBack nextStep)
    {
        if (null == ProxyServer.Inst.GetVipRights())
        {
            this.cashierToken = ProxyServer.Inst.GetToken();
            ValleTra.ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
            ProxyServer.Inst.PrepareVipRights(this.cashierToken, delegate (uint tToken, int tStatus)
            {
                if (this.cashierToken == tToken)
                {
                    ValleTra.ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
                    if (tStatus == 0)
                    {
                        // A successful status that still leaves no rights data is reported with
                        // its own toast and cancels the flow.
                        if (null == ProxyServer.Inst.GetVipRights())
                        {
                            new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show("会员权益配置错误!!请联系客服", false, ValleTra.ToastStyleEnum.Normal);
                            if ((object)this._onCashierClose != null)
                            {
                                CashierAgent.instance.Log("收银台流程 ->会员权益配置错误!!");
                                if (this._cashierData.tp.Equals(CashierType.VIP_CASHIER) || this._cashierData.tp.Equals(CashierType.SPORT_VIP_CASHIER))
                                {
                                    this._onCashierClose(ECashierStep.VIP_CANCEL);
                                }
                                else
                                {
                                    this._onCashierClose(ECashierStep.VIDEO_CANCEL);
                                }
                            }
                        }
                        else if (nextStep != null)
                        {
                            nextStep();
                        }
                    }
                    else if (tStatus == 13 || tStatus == 11)
                    {
                        new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show("网络异常，请检查网络后重试", false, ValleTra.ToastStyleEnum.Normal);
                        if ((object)this._onCashierClose != null)
                        {
                            CashierAgent.instance.Log("收银台流程 ->网络错误!!");
                            if (this._cashierData.tp.Equals(CashierType.VIP_CASHIER) || this._cashierData.tp.Equals(CashierType.SPORT_VIP_CASHIER))
                            {
                                this._onCashierClose(ECashierStep.VIP_CANCEL);
                            }
                            else
                            {
                                this._onCashierClose(ECashierStep.VIDEO_CANCEL);
                            }
                        }
                    }
                    else
                    {
                        new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show(string.Format("收银台配置错误!!code[{0}]", tStatus), false, ValleTra.ToastStyleEnum.Normal);
                        if ((object)this._onCashierClose != null)
                        {
                            CashierAgent.instance.Log("收银台流程 ->收银台配置错误!!");
                            if (this._cashierData.tp.Equals(CashierType.VIP_CASHIER) || this._cashierData.tp.Equals(CashierType.SPORT_VIP_CASHIER))
                            {
                                this._onCashierClose(ECashierStep.VIP_CANCEL);
                            }
                            else
                            {
                                this._onCashierClose(ECashierStep.VIDEO_CANCEL);
                            }
                        }
                    }
                }
            });
        }
        else if (nextStep != null)
        {
            // With rights already cached, OnStep2 runs within this call.
            nextStep();
        }
    }

    /// <summary>
    /// Entry point for single-video purchases. It adjusts the user price, adopts cd as the flow
    /// data and runs only the config check, skipping the VIP rights check. If the page did not
    /// change, it opens the pop view through OpenCashierWithData.
    /// </summary>
    public void OpenVideoCashier(CashierData cd)
    {
        // VIP types must use OpenVipCashier; this return happens before cd.closeCall is stored, so
        // it is not called.
        if (cd.tp == CashierType.VIP_CASHIER || cd.tp == CashierType.SPORT_VIP_CASHIER)
        {
            this.LogError("中转收银台的请求使用单点的接口 " + cd.tp);
            return;
        }
        CashierAgent.instance.Log(string.Format("打开单点收银台(aid = {0} , pid = {1} , commonPrice = {2} , userPrice = {3} ,vipPrice = {4})", new object[] { cd.aid, cd.pid, cd.commonPrice, cd.userPrice, cd.vipPrice }));
        // The user price is kept only when it is above the VIP price and the user is logged in.
        // Example: userPrice 30 and vipPrice 20 keeps 30; userPrice 20 and vipPrice 20, or any
        // logged-out user, gets commonPrice.
        if (cd.userPrice <= cd.vipPrice || !ValleTra.VRServiceManager.GetLoginService().IsLogin())
        {
            cd.userPrice = cd.commonPrice;
        }
        this._startPageType = ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentPageType();
        this._cashierData = cd;
        // Stored here so that config failures can reach the caller before OpenCashierWithData
        // replaces cd.closeCall.
        this._onCashierClose = cd.closeCall;
        this.CheckCashierConfigVersion2(delegate
        {
            if (this._startPageType != ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentPageType())
            {
                this.LogError(string.Format("记录page为 ({0}),当前数据请求完毕page为({1}),打开失败", this._startPageType, ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentPageType()));
            }
            else
            {
                this.OpenCashierWithData(cd);
            }
            return;
        });
    }

    /// <summary>
    /// Adopts cd as the flow data. It moves the caller's closeCall into _onCashierClose and points
    /// cd.closeCall at OnCashierClose. It must run once per CashierData: a second call would store
    /// OnCashierClose itself as the caller's callback.
    /// </summary>
    private void OpenCashierWithData(CashierData cd)
    {
        if (cd != null)
        {
            this._onCashierClose = cd.closeCall;
            cd.closeCall = new ObjectVoidCallBack(this.OnCashierClose);
            this._cashierData = cd;
            if (this._cashierData.tp == CashierType.VIDEO_CASHIER || this._cashierData.tp == CashierType.SPORT_VIDEO_CASHIER)
            {
                ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(ValleTra.YKUI.YKPopViewType.YKSingleBuyPop, this._cashierData);
            }
            else if (this._cashierData.tp == CashierType.VIP_CASHIER || this._cashierData.tp == CashierType.SPORT_VIP_CASHIER)
            {
                ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(ValleTra.YKUI.YKPopViewType.YKCashier, this._cashierData);
            }
        }
        else
        {
            // A null cd is only logged; the caller receives no step.
            ValleTra.DordatorLog.LogError("UNITY", "OpenVodCashier() CashierData is NULL", false);
        }
    }

    /// <summary>
    /// Central dispatcher for the steps that pop views report. obj must be a boxed ECashierStep, or
    /// the cast throws. Every step is recorded for the login callbacks. Steps not handled below are
    /// only recorded and logged.
    /// </summary>
    private void OnCashierClose(object obj)
    {
        ECashierStep cashierStep = (ECashierStep)obj;
        this._cashierECashierStep = cashierStep;
        CashierAgent.instance.Log(string.Format("当前收银台步骤({0})", this._cashierECashierStep));
        // Final outcomes in this list, including both cancel steps, are passed on to the caller
        // from here.
        if (cashierStep == ECashierStep.VIDEO_PAID || cashierStep == ECashierStep.VIP_PAID || cashierStep == ECashierStep.VIDEO_CANCEL || cashierStep == ECashierStep.VIP_CANCEL || cashierStep == ECashierStep.VIDEO_CANCEL_HANDLE || cashierStep == ECashierStep.VIP_CANCEL_HANDLE || cashierStep == ECashierStep.VIP_PAID_RENEW)
        {
            // Final outcomes ask the login service to refresh user info with the current auth
            // cookie and are then forwarded unchanged. When no caller callback is stored, the
            // refresh is skipped too.
            if ((object)this._onCashierClose != null)
            {
                ValleTra.VRServiceManager.GetLoginService().UpdateUserInfo(ValleTra.VRServiceManager.GetLoginService().GetAuthCookie(), null);
                CashierAgent.instance.Log("收银台流程结束 " + cashierStep);
                this._onCashierClose(cashierStep);
            }
        }
        else if (cashierStep == ECashierStep.VIP_LOGIN)
        {
            CashierAgent.instance.Log("收银台流程 ->调用登录");
            // Passing this agent as the IYKLogin listener makes the login result come back through
            // LoginFailed or LoginSuccessfulExit. StarAction's first argument is true only on the
            // video play page.
            ValleTra.YKUI.YKLoginManage ykLoginMana = new ValleTra.YKUI.YKLoginManage(null, this);
            ykLoginMana.StarAction(ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentPageType() == ValleTra.YKUI.YKPageType.YKVideoPlayPage, true);
            // The login UI is oriented with the rotation captured when the flow started, so it
            // appears where the cashier was.
            ValleTra.YKUI.LoginHelp.ChangeParentRotation(UnityEngine.Vector3.zero, this._cashierData.initRotation);
            // Tells the login button view which prompt to show; the wording is the membership
            // version of the bind-phone prompt.
            ValleTra.YKUI.YKViewManager.GetInstance().SendMessageToView(ValleTra.YKUI.YKViewType.YKLoginBtn, new ValleTra.YKUI.UIMessageData(ValleTra.YKUI.MessageKey.OnLoginPopupContent, new ValleTra.YKUI.YK_LoginWork.PopupContentString("您还未绑定手机号，为了您的账号安全请绑定后开通会员", "立即绑定", "取消")));
        }
        else if (cashierStep == ECashierStep.VIDEO_LOGIN)
        {
            CashierAgent.instance.Log("收银台流程 ->调用登录");
            ValleTra.YKUI.YKLoginManage ykLoginVid = new ValleTra.YKUI.YKLoginManage(null, this);
            ykLoginVid.StarAction(ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentPageType() == ValleTra.YKUI.YKPageType.YKVideoPlayPage, true);
            ValleTra.YKUI.LoginHelp.ChangeParentRotation(UnityEngine.Vector3.zero, this._cashierData.initRotation);
            // Same as the VIP login branch, except the prompt is the video-purchase wording.
            ValleTra.YKUI.YKViewManager.GetInstance().SendMessageToView(ValleTra.YKUI.YKViewType.YKLoginBtn, new ValleTra.YKUI.UIMessageData(ValleTra.YKUI.MessageKey.OnLoginPopupContent, new ValleTra.YKUI.YK_LoginWork.PopupContentString("您还未绑定手机号，为了您的账号安全请绑定后购买影片", "立即绑定", "取消")));
        }
        else if (cashierStep == ECashierStep.VIP_BINDPHONE)
        {
            CashierAgent.instance.Log("收银台流程 ->调用绑定");
            // Both action slots of the bind callback go to AfterLogin, so the outcome of binding
            // is judged by checking VIP and purchase state afterwards.
            BindPhoneCallback callback = new BindPhoneCallback(new System.Action<object>(this.AfterLogin), new System.Action<object>(this.AfterLogin), new System.Action<bool>(this.OnBindPhonePrepared));
            ValleTra.YKUI.VerifyAccountManner mannerBind = new ValleTra.YKUI.VerifyAccountManner(callback);
            ValleTra.YKUI.LoginHelp.ChangeParentRotation(UnityEngine.Vector3.zero, this._cashierData.initRotation);
            mannerBind.StartAction(false);
        }
        else if (cashierStep == ECashierStep.VIDEO_BINDPHONE)
        {
            CashierAgent.instance.Log("收银台流程 ->调用绑定");
            // The video variant routes both action slots to AfterLoginVideo, which checks the
            // purchase state of aid.
            BindPhoneCallback callback = new BindPhoneCallback(new System.Action<object>(this.AfterLoginVideo), new System.Action<object>(this.AfterLoginVideo), new System.Action<bool>(this.OnBindPhonePrepared));
            ValleTra.YKUI.VerifyAccountManner mannerBind = new ValleTra.YKUI.VerifyAccountManner(callback);
            ValleTra.YKUI.LoginHelp.ChangeParentRotation(UnityEngine.Vector3.zero, this._cashierData.initRotation);
            mannerBind.StartAction(false);
        }
        else if (cashierStep == ECashierStep.VIDEO_GETSMS || cashierStep == ECashierStep.VIP_GETSMS)
        {
            // CashierAgent is created with new, not as a component, so its coroutines run on
            // YKRootReference.Ins. The SMS pop opens one frame later.
            ValleTra.YKRootReference.Ins.StartCoroutine(this.OpenSendSMSNextFrame());
        }
        else if (cashierStep == ECashierStep.VIP_PAID_WITH_SPORT)
        {
            CashierAgent.instance.Log("收银台流程 ->调用买赠接口");
            // The benefit request is made under its own token, and only a matching token with
            // errorCode 0 opens the sport-gift pop. VIP_PAID is forwarded right away without
            // waiting for that response, and without the refresh of the final-outcome branch;
            // OpenGetSportVipNextFrame does its own refresh.
            uint _token = ProxyServer.Inst.GetToken();
            ValleTra.VRServiceManager.GetLoginService().GetPassportUser().PrepareBenefitAfterOpenVrVip(_token, delegate (uint token, int errorCode, int param)
            {
                if (_token != token)
                {
                    return;
                }
                if (errorCode == 0)
                {
                    ValleTra.YKRootReference.Ins.StartCoroutine(this.OpenGetSportVipNextFrame(param));
                }
            });
            if ((object)this._onCashierClose != null)
            {
                CashierAgent.instance.Log("收银台流程结束 " + cashierStep);
                this._onCashierClose(ECashierStep.VIP_PAID);
            }
        }
        else if (cashierStep == ECashierStep.CANCEL_WITH_CONFIRM)
        {
            // The exit confirmation opens a frame later; its answer arrives in OnCommonAlertCall.
            ValleTra.YKRootReference.Ins.StartCoroutine(this.OpenCommonAlertNextFrame());
        }
        else if (cashierStep == ECashierStep.SMS_CANCEL || cashierStep == ECashierStep.CANCEL_ROAD_TO_H5)
        {
            // Both steps reopen the cashier for the same _cashierData a frame later, so the flow
            // continues instead of ending.
            ValleTra.YKRootReference.Ins.StartCoroutine(this.OpenCashierNextFrame());
        }
    }

    /// <summary>
    /// Resumes a VIP flow after login or binding. A user who is already a VIP for the cashier type
    /// ends the flow as VIP_PAID. A logged-in user with an aid has that purchase checked. In every
    /// other case the cashier reopens.
    /// </summary>
    private void AfterLogin(object obj)
    {
        if (!this.IsVip())
        {
            ValleTra.LoginService lService = ValleTra.VRServiceManager.GetLoginService();
            if (lService.IsLogin() && !string.IsNullOrEmpty(this._cashierData.aid))
            {
                object obj2 = ValleTra.YKUI.YkDataManager.GetInstance().GetPageData(ValleTra.YKUI.YKPageType.YKVideoPlayPage);
                var videoData = obj2 as ValleTra.YKUI.YKVideoPlayPageData;
                // Status 0 reports VIP_PAID through closeCall (normally OnCashierClose, which
                // refreshes and forwards it) and then closes the current view. Any other status
                // shows YKCashier again at once, not a frame later.
                videoData.CheckBuyStatus(delegate (int ret)
                {
                    if (ret == 0)
                    {
                        CashierAgent.instance.Log("登录后检查成功 收银台流程结束 " + ECashierStep.VIP_PAID);
                        if ((object)this._cashierData.closeCall != null)
                        {
                            this._cashierData.closeCall(ECashierStep.VIP_PAID);
                        }

                        ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentBasePage().CloseCurrentAndShowNext(false);
                    }
                    else
                    {
                        ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(ValleTra.YKUI.YKPopViewType.YKCashier, this._cashierData);
                    }
                }, this._cashierData.aid);
            }
            else
            {
                // Reached when the user is not logged in or aid is null or empty; the same cashier
                // data reopens a frame later.
                ValleTra.YKRootReference.Ins.StartCoroutine(this.OpenCashierNextFrame());
            }
        }
        else
        {
            ValleTra.DordatorLog.LogInfo(ValleTra.YKDebugLogPrefix.s_Cashier, "Vip Cashier AfterLogin() User Is Vip Close Cashier");
            if ((object)this._onCashierClose != null)
            {
                CashierAgent.instance.Log("登录VR会员,收银台流程结束 " + ECashierStep.VIP_PAID);
                // Goes straight to the caller without the user-info refresh done in
                // OnCashierClose.
                this._onCashierClose(ECashierStep.VIP_PAID);
            }
        }
    }

    /// <summary>
    /// Yielding null in a Unity coroutine resumes on the next frame; the cashier then reopens with
    /// the existing _cashierData, so earlier selections are kept. Types other than the four known
    /// ones open nothing.
    /// </summary>
    private IEnumerator OpenCashierNextFrame()
    {
        yield return null;
        if (this._cashierData.tp == CashierType.VIDEO_CASHIER || this._cashierData.tp == CashierType.SPORT_VIDEO_CASHIER)
        {
            ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(ValleTra.YKUI.YKPopViewType.YKSingleBuyPop, this._cashierData);
        }
        else if (this._cashierData.tp == CashierType.VIP_CASHIER || this._cashierData.tp == CashierType.SPORT_VIP_CASHIER)
        {
            ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(ValleTra.YKUI.YKPopViewType.YKCashier, this._cashierData);
        }
        yield break;
    }

    /// <summary>
    /// The flow data is passed to the SMS pop view, which opens a frame after this coroutine
    /// starts.
    /// </summary>
    private IEnumerator OpenSendSMSNextFrame()
    {
        CashierAgent.instance.Log("收银台流程 ->调用发送短信窗");
        yield return null;
        ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(ValleTra.YKUI.YKPopViewType.YKSendSMSPop, this._cashierData);
        yield break;
    }

    private IEnumerator OpenCommonAlertNextFrame()
    {
        CashierAgent.instance.Log("收银台流程 ->调用退出确认框");
        yield return null;
        YKViewHelper.ShowCommonAlert(new ObjectVoidCallBack(this.OnCommonAlertCall), CashierAgent.COMMON_ALERT_CONTENT, CashierAgent.COMMON_ALERT_OK, CashierAgent.COMMON_ALERT_CANCEL, null);
        yield break;
    }

    /// <summary>
    /// Public coroutine that starts a user-info refresh, waits a frame and then shows the
    /// sport-gift pop with resp as its data.
    /// </summary>
    public IEnumerator OpenGetSportVipNextFrame(int resp)
    {
        CashierAgent.instance.Log("收银台流程 ->调用买赠窗");
        ValleTra.VRServiceManager.GetLoginService().UpdateUserInfo(ValleTra.VRServiceManager.GetLoginService().GetAuthCookie(), null);
        yield return null;
        ValleTra.YKUI.PopViewData pData = new ValleTra.YKUI.PopViewData(null, resp);
        ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(ValleTra.YKUI.YKPopViewType.YKGetSportPop, pData);
        yield break;
    }

    /// <summary>
    /// Handles the exit confirmation. true records "stay" and reopens the cashier. false records
    /// "quit", refreshes user info and sends the cancel step for the cashier type. With no caller
    /// callback, the quit answer does nothing at all, not even the statistic.
    /// </summary>
    private void OnCommonAlertCall(object obj)
    {
        bool isStay = (bool)obj;
        if (isStay)
        {
            CashierAgent.instance.Log("收银台流程 ->我再想想");
            ValleTra.YKUI.YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClickWithPreviousBLOCK("stay");
            ValleTra.YKRootReference.Ins.StartCoroutine(this.OpenCashierNextFrame());
        }
        else
        {
            if ((object)this._onCashierClose != null)
            {
                CashierAgent.instance.Log("收银台流程 ->放弃并刷新用户信息");
                ValleTra.YKUI.YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClickWithPreviousBLOCK("quit");
                ValleTra.VRServiceManager.GetLoginService().UpdateUserInfo(ValleTra.VRServiceManager.GetLoginService().GetAuthCookie(), null);
                if (this._cashierData.tp.Equals(CashierType.VIP_CASHIER) || this._cashierData.tp.Equals(CashierType.SPORT_VIP_CASHIER))
                {
                    this._onCashierClose(ECashierStep.VIP_CANCEL);
                }
                else
                {
                    this._onCashierClose(ECashierStep.VIDEO_CANCEL);
                }
            }
        }
    }

    /// <summary>
    /// Adapter that lets AfterLoginVideo fill the Action&lt;object&gt; slots of BindPhoneCallback;
    /// the argument is ignored.
    /// </summary>
    private void AfterLoginVideo(object obj)
    {
        this.AfterLoginVideo();
    }

    /// <summary>
    /// Resumes a purchase after login or binding. If the user is still not logged in, the cashier
    /// reopens. Otherwise the purchase state of aid is checked on the video play page data.
    /// </summary>
    private void AfterLoginVideo()
    {
        ValleTra.DordatorLog.LogInfo(ValleTra.YKDebugLogPrefix.s_Cashier, "Video Buy Cashier AfterLoginVideo() isCheckBuyStatusOver=true");
        ValleTra.LoginService lService = ValleTra.VRServiceManager.GetLoginService();
        if (!lService.IsLogin())
        {
            CashierAgent.instance.Log("单点收银台->登录后失败 " + this._cashierData.tp);
            ValleTra.YKRootReference.Ins.StartCoroutine(this.OpenCashierNextFrame());
        }
        else
        {
            if (this._cashierData.tp == CashierType.VIP_CASHIER || this._cashierData.tp == CashierType.SPORT_VIP_CASHIER)
            {
                object obj = ValleTra.YKUI.YkDataManager.GetInstance().GetPageData(ValleTra.YKUI.YKPageType.YKVideoPlayPage);
                var videoData = obj as ValleTra.YKUI.YKVideoPlayPageData;
                // For VIP types, status 0 reports VIP_CANCEL through closeCall and closes the
                // current view; any other status reopens the cashier a frame later.
                videoData.CheckBuyStatus(delegate (int ret)
                {
                    if (ret == 0)
                    {
                        if ((object)this._cashierData.closeCall != null)
                        {
                            this._cashierData.closeCall(ECashierStep.VIP_CANCEL);
                        }

                        ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentBasePage().CloseCurrentAndShowNext(false);
                    }
                    else
                    {
                        ValleTra.YKRootReference.Ins.StartCoroutine(this.OpenCashierNextFrame());
                    }
                }, this._cashierData.aid);
            }
            else
            {
                CashierAgent.instance.Log("单点收银台->登录后检测购买状态 " + this._cashierData.tp);
                object obj = ValleTra.YKUI.YkDataManager.GetInstance().GetPageData(ValleTra.YKUI.YKPageType.YKVideoPlayPage);
                var videoData = obj as ValleTra.YKUI.YKVideoPlayPageData;
                // For video types, status 0 means the video counts as bought. Even so, the step
                // reported through closeCall is VIDEO_CANCEL, after which the current view closes;
                // any other status reopens the cashier.
                videoData.CheckBuyStatus(delegate (int ret)
                {
                    if (ret == 0)
                    {
                        CashierAgent.instance.Log("单点收银台->登录后购买状态为已购买 " + this._cashierData.tp);
                        if ((object)this._cashierData.closeCall != null)
                        {
                            this._cashierData.closeCall(ECashierStep.VIDEO_CANCEL);
                        }

                        ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentBasePage().CloseCurrentAndShowNext(false);
                    }
                    else
                    {
                        CashierAgent.instance.Log("单点收银台->登录后购买状态为未购买,打开收银台 " + this._cashierData.tp);
                        ValleTra.YKRootReference.Ins.StartCoroutine(this.OpenCashierNextFrame());
                    }
                }, this._cashierData.aid);
            }
        }
    }

    private void OnBindPhonePrepared(bool prepared)
    {
    }

    public void NotLogin()
    {
    }

    public void HasLogin()
    {
    }

    /// <summary>
    /// A failed login resumes the flow exactly as a completed one does. Which resume method runs
    /// depends only on the last recorded step, so login during any other step has no effect here.
    /// </summary>
    public void LoginFailed(object param)
    {
        if (this._cashierECashierStep == ECashierStep.VIP_LOGIN)
        {
            this.AfterLogin(null);
        }
        else if (this._cashierECashierStep == ECashierStep.VIDEO_LOGIN)
        {
            CashierAgent.instance.Log("登录->登录失败 " + ECashierStep.VIDEO_LOGIN);
            this.AfterLoginVideo();
        }
    }

    public void LoginSuccessful(object param)
    {
    }

    /// <summary>
    /// Same dispatch as LoginFailed, so both outcomes recheck the user's state instead of trusting
    /// the login result.
    /// </summary>
    public void LoginSuccessfulExit(object param)
    {
        if (this._cashierECashierStep == ECashierStep.VIP_LOGIN)
        {
            this.AfterLogin(null);
        }
        else if (this._cashierECashierStep == ECashierStep.VIDEO_LOGIN)
        {
            CashierAgent.instance.Log("登录->登录失败 " + ECashierStep.VIDEO_LOGIN);
            this.AfterLoginVideo();
        }
    }

    /// <summary>
    /// Without flow data this is false. VIDEO_CASHIER and VIP_CASHIER check VR VIP; every other
    /// type, such as SPORT_VIP_CASHIER, passes with either the super or the normal sport VIP.
    /// </summary>
    private bool IsVip()
    {
        return null != this._cashierData && ((this._cashierData.tp == CashierType.VIDEO_CASHIER || this._cashierData.tp == CashierType.VIP_CASHIER) ? ValleTra.VRServiceManager.GetLoginService().GetPassportUser().IsVRVip() : (ValleTra.VRServiceManager.GetLoginService().GetPassportUser().IsSportSuperVip() || ValleTra.VRServiceManager.GetLoginService().GetPassportUser().IsSportNormalVip()));
    }

    /// <summary>
    /// Forwards the VR VIP SMS request. A response with a matching token and ret 0 must also pass
    /// the cooldown guard; on rejection, only a toast is shown and callback is not called. Any
    /// other response, including one with a mismatched token, is passed through, so the callback
    /// has to check the token itself.
    /// </summary>
    public void PrepareSendSmsForOpenVrVip(uint token, string fc, System.Action<uint, int> callback)
    {
        ValleTra.VRServiceManager.GetLoginService().GetPassportUser().PrepareSendSmsForOpenVrVip(token, fc, delegate (uint pToken, int pRet)
        {
            if (pToken == token && pRet == 0)
            {
                if (this._cashierCdProtect.IsValidRequest(ValleTra.VRServiceManager.GetLoginService().GetPassportUser().GetUserUid(), SendPayMsgParam.EnumBizType.OpenVrVip, string.Empty))
                {
                    if (callback != null)
                    {
                        callback(pToken, pRet);
                    }
                }
                else
                {
                    this.Log("VR收银台->发送短信频繁 ");
                    new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show(CashierAgent.REPEAT_SEND, false, ValleTra.ToastStyleEnum.Normal);
                }
            }
            else if (callback != null)
            {
                callback(pToken, pRet);
            }
        });
    }

    /// <summary>
    /// Same wrapper for the sport VIP SMS, which takes no fc argument and uses the OpenSportVip
    /// business type for the cooldown check.
    /// </summary>
    public void PrepareSendSmsForOpenSportVip(uint token, System.Action<uint, int> callback)
    {
        ValleTra.VRServiceManager.GetLoginService().GetPassportUser().PrepareSendSmsForOpenSportVip(token, delegate (uint pToken, int pRet)
        {
            if (pToken == token && pRet == 0)
            {
                if (this._cashierCdProtect.IsValidRequest(ValleTra.VRServiceManager.GetLoginService().GetPassportUser().GetUserUid(), SendPayMsgParam.EnumBizType.OpenSportVip, string.Empty))
                {
                    if (callback != null)
                    {
                        callback(pToken, pRet);
                    }
                }
                else
                {
                    this.Log("体育收银台->发送短信频繁 ");
                    new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show(CashierAgent.REPEAT_SEND, false, ValleTra.ToastStyleEnum.Normal);
                }
            }
            else if (callback != null)
            {
                callback(pToken, pRet);
            }
        });
    }

    /// <summary>
    /// Same wrapper for the diamond VIP SMS, with the OpenDiamondVip business type.
    /// </summary>
    public void PrepareSendSmsForDiamondVip(uint token, string fc, System.Action<uint, int> callback)
    {
        ValleTra.VRServiceManager.GetLoginService().GetPassportUser().PrepareSendSmsForDiamondVip(token, fc, delegate (uint pToken, int pRet)
        {
            if (pToken == token && pRet == 0)
            {
                if (this._cashierCdProtect.IsValidRequest(ValleTra.VRServiceManager.GetLoginService().GetPassportUser().GetUserUid(), SendPayMsgParam.EnumBizType.OpenDiamondVip, string.Empty))
                {
                    if (callback != null)
                    {
                        callback(pToken, pRet);
                    }
                }
                else
                {
                    this.Log("钻石收银台->发送短信频繁 ");
                    new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show(CashierAgent.REPEAT_SEND, false, ValleTra.ToastStyleEnum.Normal);
                }
            }
            else if (callback != null)
            {
                callback(pToken, pRet);
            }
        });
    }

    /// <summary>
    /// Single-video SMS. Unlike the VIP wrappers, the cooldown check receives qpid instead of
    /// string.Empty.
    /// </summary>
    public void PrepareSendSmsForPayVideo(uint token, string fc, string qpid, string title, string productCode, System.Action<uint, int> callback)
    {
        ValleTra.VRServiceManager.GetLoginService().GetPassportUser().PrepareSendSmsForPayVideo(token, fc, qpid, title, productCode, delegate (uint pToken, int pRet)
        {
            if (pToken == token && pRet == 0)
            {
                if (this._cashierCdProtect.IsValidRequest(ValleTra.VRServiceManager.GetLoginService().GetPassportUser().GetUserUid(), SendPayMsgParam.EnumBizType.PayVideo, qpid))
                {
                    if (callback != null)
                    {
                        callback(pToken, pRet);
                    }
                }
                else
                {
                    this.Log("单点收银台->发送短信频繁 ");
                    new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show(CashierAgent.REPEAT_SEND, false, ValleTra.ToastStyleEnum.Normal);
                }
            }
            else if (callback != null)
            {
                callback(pToken, pRet);
            }
        });
    }

    /// <summary>
    /// Sport single-video SMS. isLive is only passed on to the request, and the cooldown check also
    /// receives qpid.
    /// </summary>
    public void PrepareSendSmsForPaySportVideo(uint token, string qpid, bool isLive, System.Action<uint, int> callback)
    {
        ValleTra.VRServiceManager.GetLoginService().GetPassportUser().PrepareSendSmsForPaySportVideo(token, qpid, isLive, delegate (uint pToken, int pRet)
        {
            if (pToken == token && pRet == 0)
            {
                if (this._cashierCdProtect.IsValidRequest(ValleTra.VRServiceManager.GetLoginService().GetPassportUser().GetUserUid(), SendPayMsgParam.EnumBizType.PaySportVideo, qpid))
                {
                    if (callback != null)
                    {
                        callback(pToken, pRet);
                    }
                }
                else
                {
                    this.Log("体育单点收银台->发送短信频繁 ");
                    new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show(CashierAgent.REPEAT_SEND, false, ValleTra.ToastStyleEnum.Normal);
                }
            }
            else if (callback != null)
            {
                callback(pToken, pRet);
            }
        });
    }

    /// <summary>
    /// Auto-renew SMS, checked with the AutoRenew business type and string.Empty.
    /// </summary>
    public void PrepareSendSmsForAutoRenew(uint token, System.Action<uint, int> callback)
    {
        ValleTra.VRServiceManager.GetLoginService().GetPassportUser().PrepareSendSmsForAutoRenew(token, delegate (uint pToken, int pRet)
        {
            if (pToken == token && pRet == 0)
            {
                if (this._cashierCdProtect.IsValidRequest(ValleTra.VRServiceManager.GetLoginService().GetPassportUser().GetUserUid(), SendPayMsgParam.EnumBizType.AutoRenew, string.Empty))
                {
                    if (callback != null)
                    {
                        callback(pToken, pRet);
                    }
                }
                else
                {
                    this.Log("自动续费->发送短信频繁 ");
                    new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show(CashierAgent.REPEAT_SEND, false, ValleTra.ToastStyleEnum.Normal);
                }
            }
            else if (callback != null)
            {
                callback(pToken, pRet);
            }
        });
    }

    /// <summary>
    /// Activation code SMS. When the cooldown check rejects a successful send, secondCallback (if
    /// given) runs after the toast so the caller can react; callback is still not called.
    /// </summary>
    public void PrepareSendSmsForActivationCode(uint token, System.Action<uint, int> callback, System.Action secondCallback = null)
    {
        ValleTra.VRServiceManager.GetLoginService().GetPassportUser().PrepareSendSmsForActivationCode(token, delegate (uint pToken, int pRet)
        {
            if (pToken == token && pRet == 0)
            {
                if (this._cashierCdProtect.IsValidRequest(ValleTra.VRServiceManager.GetLoginService().GetPassportUser().GetUserUid(), SendPayMsgParam.EnumBizType.ActivationCode, string.Empty))
                {
                    if (callback != null)
                    {
                        callback(pToken, pRet);
                    }
                }
                else
                {
                    this.Log("激活码->发送短信频繁 ");
                    new ValleTra.Toast(ValleTra.YKUI.YKPageType.None).Show(CashierAgent.REPEAT_SEND, false, ValleTra.ToastStyleEnum.Normal);
                    if (secondCallback != null)
                    {
                        secondCallback();
                    }
                }
            }
            else if (callback != null)
            {
                callback(pToken, pRet);
            }
        });
    }

    /// <summary>
    /// With the debug_cashier key present, flow messages go out at info level; otherwise they go
    /// out at debug level under the same cashier prefix.
    /// </summary>
    public void Log(string log)
    {
        if (ValleTra.YKDebugerConfig.GetInstance().GetDebugKey("debug_cashier"))
        {
            ValleTra.DordatorLog.LogInfo(ValleTra.YKDebugLogPrefix.s_Cashier, log);
        }
        else
        {
            ValleTra.DordatorLog.LogDebug(ValleTra.YKDebugLogPrefix.s_Cashier, log);
        }
    }

    /// <summary>
    /// Errors always go out at error level, whatever the debug keys say.
    /// </summary>
    public void LogError(string log)
    {
        ValleTra.DordatorLog.LogError(ValleTra.YKDebugLogPrefix.s_Cashier, log, false);
    }
}
