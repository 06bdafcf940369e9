/*
 * Runs the popup shown after a purchase SMS is sent. It shows the user's phone number, locks the
 * resend button for a countdown, and on confirmation checks whether the payment took effect.
 * OnPopShow reads the CashierData, records the user's VIP state and VR VIP deadline, and starts
 * the countdown. OnCounterRunning updates the countdown text each tick and calls StopTimer once
 * the wait has passed, which unlocks resending. A resend reply restarts the countdown only if its
 * token matches. Confirming payment checks the result through the video buy status or a user info
 * refresh, then reports a step through closeCall and calls TriggerNextPop.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Passport;
using ValleTra.YKUI;

namespace ValleTra.YKUI
{
    public class CashierSendSMSPop : YKBasePopView
    {
        /// <summary>
        /// Seconds the resend button stays locked after each send. It is also the starting number
        /// in the countdown text, and it is static, so every instance of the popup shares it.
        /// </summary>
        private static float _waitSeconds = 60f;

        #region noncommon
        private CashierSendSMSDialog _popView;
        /// <summary>
        /// Created on the first StartTimer call and reused after that. It is registered with the
        /// timer service only while a countdown is running.
        /// </summary>
        private TimerInterval _sendCounter;

        private static Color m_BuyColorNormal = new Color(1, 1, 1, 1);
        /// <summary>
        /// OnCreate replaces this static value with a parsed color, so the alpha set here only
        /// holds until the first popup is created.
        /// </summary>
        private static Color m_BuyColorFocus = new Color(1, 1, 1, 1 * 0.502f);
        /// <summary>
        /// Dims the resend box while the countdown runs. StopTimer swaps it back to the focus
        /// color.
        /// </summary>
        private static Color m_BuyColorDisabled = new Color(1, 1, 1, 1 * 0.275f);

        /// <summary>
        /// Uses realtimeSinceStartup, so the countdown measures wall time and ignores
        /// Time.timeScale.
        /// </summary>
        private float _lastSendTime;

        private CashierData _cashierData;

        /// <summary>
        /// Token of the latest resend request. Replies that carry an older token are ignored, so a
        /// late answer to an earlier send cannot restart the countdown.
        /// </summary>
        private uint m_SendSMSToken;

        /// <summary>
        /// These four fields are recorded in OnPopShow, before the user pays.
        /// RequestUserInfoSuccess compares the refreshed user against them.
        /// </summary>
        private bool _isVRVip;
        private bool _isSportVip;
        private DateTime _oldDateTime;
        private PassportUser _pu;

        /// <summary>
        /// Chosen in OnPopShow: VR_VIP for video and VIP cashiers, SPORT_VIP for every other type.
        /// RefreshGradient reads it to pick the frame colors.
        /// </summary>
        private CashierCtrl.VipType _vipType;

        // 构造函数
        public CashierSendSMSPop()
        {
        }

        public override string AbName
        {
            get { return "yk_myVip"; }
        }

        public override string AssetName
        {
            get { return "cashierSendSMSDialog"; }
        }

        /// <summary>
        /// Binds the three buttons to their handlers once. The focus color is overwritten here,
        /// which changes it for every instance of the popup.
        /// </summary>
        protected override void OnCreate()
        {
            _popView = popViewGameobject.GetComponent<CashierSendSMSDialog>();

            _popView._payFinishBtn.SetOnSelected(null, OnPayFinish);
            _popView._resendSMSBtn.SetOnSelected(null, OnReSend);
            _popView._cancelBtn.SetOnSelected(null, OnCancel);

            m_BuyColorFocus = YKViewHelper.TryParseHtmlString("#464260FF");
        }

        // 支付完成
        private void OnPayFinish(object obj)
        {
            // The click is recorded even when closeCall is missing. In that case the button does
            // nothing else.
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "ok");

            if (_cashierData != null && _cashierData.closeCall != null)
            {
                CashierAgent.instance.Log("发送短信弹窗-> 已支付" + ECashierStep.VIDEO_LOGIN);
                // VIP and sport VIP purchases are checked by refreshing user info. Every other
                // cashier type checks the buy status of the content id.
                if (this._cashierData.tp == CashierType.VIP_CASHIER || this._cashierData.tp == CashierType.SPORT_VIP_CASHIER)
                {
                    CashierAgent.instance.Log("发送短信弹窗-> 检查 OnVipPaidStatus");
                    OnVipPaidStatus();
                }
                else
                {
                    CashierAgent.instance.Log("发送短信弹窗-> 检查 CheckBuyStatus");
                    CheckBuyStatus();
                }
            }
        }

        /// <summary>
        /// Asks the video play page data whether the content id was bought. A ret of 0 counts as
        /// bought: it reports VIDEO_PAID and moves to the next popup. Any other value keeps the
        /// popup open and shows a toast.
        /// </summary>
        private void CheckBuyStatus()
        {
            YKVideoPlayPageData data = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            data.CheckBuyStatus((ret) =>
            {
                if (ret == 0)
                {
                    if (_cashierData != null && _cashierData.closeCall != null)
                    {
                        _cashierData.closeCall(ECashierStep.VIDEO_PAID);
                        TriggerNextPop();
                    }
                }
                else
                {
                    new Toast(YKPageType.None).Show("未购买，请检查支付是否成功");
                }
            }, _cashierData.aid);
        }

        /// <summary>
        /// Refreshes the user info with the current auth cookie. The answer arrives in exactly one
        /// of the three callbacks that follow.
        /// </summary>
        private void OnVipPaidStatus()
        {
            VRServiceManager.GetLoginService().UpdateUserInfo(
                VRServiceManager.GetLoginService().GetAuthCookie(),
                new RequestUserInfoCallback(RequestUserInfoSuccess,
                        RequestUserInfoFailed,
                        RequestUserInfoNetworkError));
        }

        /// <summary>
        /// Decides the outcome by comparing the refreshed user with the values recorded when the
        /// popup was shown. On the VIP cashier, a user who was already a VR VIP counts as renewed
        /// only if the deadline moved later. For example, a deadline recorded as D that comes back
        /// as D plus 30 days succeeds, while an unchanged D shows the no-order toast. A user who
        /// was not a VIP succeeds as soon as IsVRVip returns true.
        /// </summary>
        private void RequestUserInfoSuccess(object param)
        {
            CashierAgent.instance.Log("购买成功 " + _isVRVip);
            if (this._cashierData.tp == CashierType.VIP_CASHIER)
            {
                if (_isVRVip)
                {
                    if (this._pu.IsVRVip())
                    {
                        DateTime newDateTime = this._pu.GetVRVipDeadline();
                        if (newDateTime > _oldDateTime)
                        {
                            new Toast(YKPageType.None).Show("已续费成功");
                            if (_cashierData != null && _cashierData.closeCall != null)
                            {
                                _cashierData.closeCall(ECashierStep.VIP_PAID_WITH_SPORT);
                            }
                            TriggerNextPop();
                        }
                        else
                        {
                            new Toast(YKPageType.None).Show("未检测到续费订单，请检查支付是否成功");
                        }
                    }
                    else
                    {
                        new Toast(YKPageType.None).Show("未检测到续费订单，请检查支付是否成功");
                    }
                }
                else
                {
                    if (this._pu.IsVRVip())
                    {
                        new Toast(YKPageType.None).Show("已开通成功");
                        if (_cashierData != null && _cashierData.closeCall != null)
                        {
                            _cashierData.closeCall(ECashierStep.VIP_PAID_WITH_SPORT);
                        }
                        TriggerNextPop();
                    }
                    else
                    {
                        new Toast(YKPageType.None).Show("未检测到开通订单，请检查支付是否成功");
                    }
                }
            }
            else if (this._cashierData.tp == CashierType.SPORT_VIP_CASHIER)
            {
                // 续费
                if (_isSportVip)
                {
                    if (_cashierData != null && _cashierData.closeCall != null)
                    {
                        _cashierData.closeCall(ECashierStep.VIP_PAID);
                    }
                    TriggerNextPop();
                }
                else if (this._pu.IsSportNormalVip() || this._pu.IsSportSuperVip())
                {
                    new Toast(YKPageType.None).Show("已开通成功");
                    if (_cashierData != null && _cashierData.closeCall != null)
                    {
                        _cashierData.closeCall(ECashierStep.VIP_PAID);
                    }
                    TriggerNextPop();
                }
                else
                {
                    new Toast(YKPageType.None).Show("未检测到开通订单，请检查支付是否成功");
                }
            }
            else
            {

                new Toast(YKPageType.None).Show("未检测到开通订单，请检查支付是否成功");
            }
        }

        /// <summary>
        /// Shows the server's message exactly as it arrives.
        /// </summary>
        private void RequestUserInfoFailed(int ret, string msg)
        {
            new Toast(YKPageType.None).Show(msg);
        }

        private void RequestUserInfoNetworkError()
        {
            new Toast(YKPageType.None).Show("请检查网络连接后重试");
        }

        /// <summary>
        /// Checks reachability first, so no request goes out while offline. Each branch takes a
        /// fresh token before sending, which invalidates replies to earlier sends. The countdown is
        /// not restarted here; only a successful reply restarts it. A cashier type that matches
        /// none of the four branches sends nothing.
        /// </summary>
        private void OnReSend(object obj)
        {
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "reSend");

            CashierAgent.instance.Log("发送短信弹窗-> 重新发送");
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                new Toast(YKPageType.None).Show("短信发送失败，请检查网络后重试");
                return;
            }
            if (_cashierData.tp == CashierType.VIDEO_CASHIER)
            {
                m_SendSMSToken = ProxyServer.Inst.GetToken();
                CashierAgent.instance.PrepareSendSmsForPayVideo(m_SendSMSToken, CashierSMSPara.GetFC(_cashierData.fc), _cashierData.aid, _cashierData.title, _cashierData.pid, OnSingleBuySMSSSendSuccess);
            }
            else if (_cashierData.tp == CashierType.SPORT_VIDEO_CASHIER)
            {
                m_SendSMSToken = ProxyServer.Inst.GetToken();
                CashierAgent.instance.PrepareSendSmsForPaySportVideo(m_SendSMSToken, _cashierData.aid, _cashierData.isLive, OnSingleBuySMSSSendSuccess);
            }
            else if (_cashierData.tp == CashierType.VIP_CASHIER)
            {
                m_SendSMSToken = ProxyServer.Inst.GetToken();
                if (_cashierData.selectedTab == 0)
                {
                    // On tab 0, a non-empty customFC takes priority over the fc mapped through
                    // CashierSMSPara.
                    CashierAgent.instance.PrepareSendSmsForOpenVrVip(m_SendSMSToken, string.IsNullOrEmpty(_cashierData.customFC) ? CashierSMSPara.GetFC(_cashierData.fc) : _cashierData.customFC, OnSingleBuySMSSSendSuccess);
                }
                else
                {
                    CashierAgent.instance.PrepareSendSmsForDiamondVip(m_SendSMSToken, CashierSMSPara.GetFC(_cashierData.fc), OnSingleBuySMSSSendSuccess);
                }
            }
            else if (_cashierData.tp == CashierType.SPORT_VIP_CASHIER)
            {
                m_SendSMSToken = ProxyServer.Inst.GetToken();
                if (_cashierData.selectedTab == 0)
                {
                    CashierAgent.instance.PrepareSendSmsForOpenSportVip(m_SendSMSToken, OnSingleBuySMSSSendSuccess);
                }
                else
                {
                    CashierAgent.instance.PrepareSendSmsForDiamondVip(m_SendSMSToken, CashierSMSPara.GetFC(_cashierData.fc), OnSingleBuySMSSSendSuccess);
                }
            }
        }

        /// <summary>
        /// Handles the reply to a resend. A matching token with ret 0 restarts the countdown. A
        /// non-zero ret shows a failure toast and leaves the resend button usable.
        /// </summary>
        private void OnSingleBuySMSSSendSuccess(uint token, int ret)
        {
            if (token == m_SendSMSToken)
            {
                if (ret != 0)
                {
                    new Toast(YKPageType.None).Show("短信发送失败，请检查网络后重试");
                    return;
                }
                StartTimer();
            }
        }

        // 取消
        private void OnCancel(object obj)
        {
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "cancelPay");

            if (_cashierData != null && _cashierData.closeCall != null)
            {
                CashierAgent.instance.Log("发送短信弹窗-> 关闭");
                if (_cashierData.tp == CashierType.VIP_CASHIER || _cashierData.tp == CashierType.SPORT_VIP_CASHIER)
                {
                    _cashierData.closeCall(ECashierStep.SMS_CANCEL);
                }
                else
                {

                    _cashierData.closeCall(ECashierStep.SMS_CANCEL);
                }
            }
            TriggerNextPop();
        }

        /// <summary>
        /// Does the same as OnCancel, but records the joystick statistic tag instead.
        /// </summary>
        protected override void OnJoystickClick()
        {
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "control_cancelPay");

            if (_cashierData != null && _cashierData.closeCall != null)
            {
                CashierAgent.instance.Log("发送短信弹窗-> 关闭");
                if (_cashierData.tp == CashierType.VIP_CASHIER || _cashierData.tp == CashierType.SPORT_VIP_CASHIER)
                {
                    _cashierData.closeCall(ECashierStep.SMS_CANCEL);
                }
                else
                {
                    _cashierData.closeCall(ECashierStep.SMS_CANCEL);
                }
            }
            TriggerNextPop();
        }

        /// <summary>
        /// The data passed in must be a CashierData, because its tp is read right after the cast.
        /// _vipType must be set before RefreshGradient runs, since the gradient colors depend on
        /// it.
        /// </summary>
        protected override void OnPopShow(PopViewData data)
        {
            _cashierData = data as CashierData;

            if (_cashierData.tp == CashierType.VIDEO_CASHIER || _cashierData.tp == CashierType.VIP_CASHIER)
            {
                _vipType = CashierCtrl.VipType.VR_VIP;
            }
            else
            {
                _vipType = CashierCtrl.VipType.SPORT_VIP;
            }
            RefreshGradient(_popView._gradient);

            PassportUser pu = VRServiceManager.GetLoginService().GetPassportUser();
            string contentStr = string.Format("购买短信已发送到手机号{0}请点击Home键返回主界面，使用手机投屏查收短信完成支付", pu.GetUserPhone());

            popViewGameobject.SetActive(true);
            _popView._contentText.text = contentStr;
            // Fills in the full wait time before the first timer tick, so the box never shows
            // stale text.
            _popView._resendSMSBoxText.text = string.Format("{0}秒后可重发", _waitSeconds);

            _pu = VRServiceManager.GetLoginService().GetPassportUser();
            _isVRVip = _pu.IsVRVip();
            _isSportVip = _pu.IsSportNormalVip() || _pu.IsSportSuperVip();
            // Records the deadline before payment so a renewal can be detected by a later date.
            _oldDateTime = _pu.GetVRVipDeadline();

            // Locks resending as soon as the popup appears, because the first SMS has just been
            // sent.
            StartTimer();
        }

        /// <summary>
        /// Unregisters the countdown so it cannot keep updating the text of a hidden view.
        /// </summary>
        protected override void OnPopHide()
        {
            StopTimer();
            popViewGameobject.SetActive(false);
        }

        /// <summary>
        /// 启动计时器
        /// </summary>
        public void StartTimer()
        {
            // Called both on show and after each successful resend. Resetting _lastSendTime makes
            // each call count the full wait from the moment of the call. The button, its collider
            // and its image are all changed together, so the box cannot be selected and also looks
            // disabled.
            if (_sendCounter == null)
            {
                _sendCounter = new TimerInterval(new Action(OnCounterRunning), 1000);
            }
            _lastSendTime = Time.realtimeSinceStartup;

            VRServiceManager.GetTimerService().RegisterTimer(_sendCounter);
            _popView._resendSMSBtn.enabled = false;
            _popView._resendSMSBoxCollider.enabled = false;
            _popView._resendSMSBoxImage.color = m_BuyColorDisabled;
        }

        /// <summary>
        /// Builds the statistics block name from the cashier type and the selected tab. Where an fc
        /// suffix is used, a non-empty customFC takes priority. The sport VIP tab 0 name and the
        /// fallback name have no suffix. Any type other than VIP, VIDEO or SPORT_VIP, including
        /// sport video, falls through to the last name.
        /// </summary>
        private string GetViewBlock
        {
            get
            {
                if (_cashierData.tp == CashierType.VIP_CASHIER)
                {
                    if (_cashierData.selectedTab == 0)
                    {
                        return string.Format("VRvipCashier_{0}", string.IsNullOrEmpty(_cashierData.customFC) ? CashierSMSPara.GetFC(_cashierData.fc) : _cashierData.customFC);
                    }
                    else
                    {
                        return string.Format("DiamvipCashier_{0}", string.IsNullOrEmpty(_cashierData.customFC) ? CashierSMSPara.GetFC(_cashierData.fc) : _cashierData.customFC);
                    }
                }
                else if (_cashierData.tp == CashierType.VIDEO_CASHIER)
                {
                    return string.Format("VRvippayCashier_{0}", CashierSMSPara.GetFC(_cashierData.fc));
                }
                else if (_cashierData.tp == CashierType.SPORT_VIP_CASHIER)
                {
                    if (_cashierData.selectedTab == 0)
                    {
                        return "SportvipCashier";
                    }
                    else
                    {
                        return string.Format("DiamvipCashier_{0}", string.IsNullOrEmpty(_cashierData.customFC) ? CashierSMSPara.GetFC(_cashierData.fc) : _cashierData.customFC);
                    }
                }
                else
                {
                    return "SportvippayCashier";
                }
            }
        }
        /// <summary>
        /// 停止计时器,并恢复重发按钮能用状态
        /// </summary>
        public void StopTimer()
        {
            // Unregisters the timer and gives the resend box back its collider and focus color. It
            // is safe to reach this from both the countdown ending and OnPopHide.
            VRServiceManager.GetTimerService().UnregisterTimer(_sendCounter);
            _popView._resendSMSBtn.enabled = true;
            _popView._resendSMSBoxCollider.enabled = true;
            _popView._resendSMSBoxImage.color = m_BuyColorFocus;
        }

        /// <summary>
        /// 计时器回调
        /// </summary>
        private void OnCounterRunning()
        {
            // Elapsed time is cut to whole seconds. For example, 12.7 seconds becomes 12, and the
            // text shows 48 seconds left.
            int _span = (int)(Time.realtimeSinceStartup - _lastSendTime);

            //时间差设为控制可再次发送按钮时间
            string str = string.Empty;
            // The comparison is strict, so at a span of 60 the text shows 0. Resending unlocks on
            // the first tick after the span passes 60, which is at 61.
            if (_span > _waitSeconds)
            {
                str = "重发购买短信";
                StopTimer();
            }
            else
            {
                str = string.Format("{0}秒后可重发", _waitSeconds - _span);
            }
            _popView._resendSMSBoxText.text = str;
        }

        #endregion

        /// <summary>
        /// Colors the popup frame for the current VIP type. It writes the start and end colors into
        /// the first two color keys and keeps the existing alpha keys, so the gradient must have at
        /// least two color keys. Gradient.colorKeys returns a copied array, which is why SetKeys
        /// and the assignment back are needed.
        /// </summary>
        private void RefreshGradient(UIEffectTools_QY.UIGradientAdvantance uiGradientAdvantance)
        {
            Gradient gra = uiGradientAdvantance._gradient;
            GradientColorKey[] colorKeys = gra.colorKeys;
            GradientAlphaKey[] alphaKeys = gra.alphaKeys;

            colorKeys[0].color = DORDATOR.UI.launcherTipsVipPayFrame.GetGradientColor(true, _vipType);
            colorKeys[1].color = DORDATOR.UI.launcherTipsVipPayFrame.GetGradientColor(false, _vipType);
            gra.SetKeys(colorKeys, alphaKeys);
            uiGradientAdvantance._gradient = gra;

            // Turns the component off and on again so it redraws with the changed gradient.
            uiGradientAdvantance.enabled = false;
            uiGradientAdvantance.enabled = true;
        }
    }
}
