/*
 * Drives the VIP cashier popup. OnCreate binds the tab, cancel, pay, scroll, login and bind
 * handlers. OnPopShow reads CashierData and picks the starting tab and VIP type from its tp and
 * selectedTab. ShowCashier then redraws all panels for the current _vipType and login state. Tab
 * clicks and links go through OnChangeViewIndex, which rewrites _vipType and parts of _cashierData
 * before redrawing. Each exit reports a step through closeCall and then calls TriggerNextPop, and
 * statistics are logged under a block name built from the VIP type and fc.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using System;

namespace ValleTra.YKUI
{
    public class CashierCtrl : YKBasePopView
    {

        /// <summary>
        /// Replaced on each OnPopShow, and its tp and selectedTab are written back when tabs or
        /// links change. ShowCashier does nothing while it is null.
        /// </summary>
        private CashierData _cashierData;
        /// <summary>
        /// Sent with every SMS request and compared in OnVipTokenSendComplete. Nothing in this
        /// class changes it from 0.
        /// </summary>
        private uint m_SendSMSToken = 0;

        private TimerInterval m_CoVipCounter;
        private TimerInterval m_CoVideoCounter;

        private DORDATOR.UI.launcherTipsVip_new _cashierView;

        /// <summary>
        /// Set by RefreshViewStatus, which ShowCashier runs only for the VIP and sport cashier
        /// types. For other types it keeps its last value.
        /// </summary>
        private ViewStatus _viewStatus = ViewStatus.normal;    

        /// <summary>
        /// Decides the loading colour, the statistic block name, the template and which SMS request
        /// the pay button sends.
        /// </summary>
        private VipType _vipType = VipType.VR_VIP;

        /// <summary>
        /// True when the popup opened as the VR cashier and false for sport. It decides whether tab
        /// 0 means VR or sport VIP.
        /// </summary>
        private bool _enterForVRVIP = true;

        /// <summary>
        /// 0 is the VR-or-sport tab and 1 is the diamond tab. The tab buttons pass these same
        /// values as boxed ints.
        /// </summary>
        private int _selectIndex = 0;

        private bool _diamondVipDisabled = false;

        private enum ViewStatus
        {
            normal = 0,
            unLogin,
            unBind
        };

        public enum VipType
        {
            VR_VIP = 0,
            SPORT_VIP,
            DIAMOND_VIP   
        };

        /// <summary>
        /// Label colours for an idle tab and a hovered tab, parsed in OnCreate.
        /// </summary>
        private Color _normalTextColor ;
        private Color _focusTextColor ;

        public override string AbName
        {
            get
            {
                return "yk_myVip";
            }
        }

        public override string AssetName
        {
            get
            {
                return "launcherTipsVip_new";
            }
        }

        /// <summary>
        /// Each button is bound together with the object it passes back: 0 or 1 for the tabs and
        /// null for the others. That is why the tab handlers cast their argument to int.
        /// </summary>
        protected override void OnCreate()
        {
            // Both colours are white and differ only in alpha, so hovering brightens the label.
            _normalTextColor = YKViewHelper.TryParseHtmlString("#FFFFFF66");
            _focusTextColor = YKViewHelper.TryParseHtmlString("#FFFFFFCC");

            _cashierView = popViewGameobject.GetComponent<DORDATOR.UI.launcherTipsVip_new>();

            // 选择vip会员
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.launcherTipsVipPayFrameTabBg1MenuButton.SetOnSelected(0, OnSelectTab);
            // 选择钻石会员
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.launcherTipsVipPayFrameTabBg2MenuButton.SetOnSelected(1, OnSelectTab);
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.launcherTipsVipPayFrameTabBg1MenuButton.SetOnOver(0, OnOverTab);
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.launcherTipsVipPayFrameTabBg2MenuButton.SetOnOver(1, OnOverTab);
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.launcherTipsVipPayFrameTabBg1MenuButton.SetOnOut(0, OnOutTab);
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.launcherTipsVipPayFrameTabBg2MenuButton.SetOnOut(1, OnOutTab);

            // 取消开通会员
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.launcherTipsVipPayFramePayBtnBg1MenuButton.SetOnSelected(null, OnVipCancelSelected);

            //支付
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.launcherTipsVipPayFramePayBtnBg2MenuButton.SetOnSelected(null, OnSendSMSClick);

            // A finished scroll and a scroll in progress both go to OnScroll.
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.cashierScrollYKControl_ScrollView.onScrollEndEvent = OnScroll;
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.cashierScrollYKControl_ScrollView.onSwiperingEvent = OnScroll;

            // 未登录样式
            _cashierView.launcherTipsVipPayUserlauncherTipsVipPayUser.launcherTipsVipPayUserName1MenuButton.SetOnSelected(null, OnVipLoginSelected);

            // 未绑定样式
            _cashierView.launcherTipsVipPayUserlauncherTipsVipPayUser.launcherTipsVipPayUserName2Text3MenuButton.SetOnSelected(null, OnVipBindPhoneSelected);
        }

        /// <summary>
        /// Both branches send the same "scroll" click, so the direction does not change what is
        /// logged.
        /// </summary>
        public void OnScroll(bool toRight, bool toDown)
        {
            if (toDown)
            {
                YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "scroll");
            }
            else
            {
                YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "scroll");
            }
        }

        /// <summary>
        /// Hovering over a tab that is not selected brightens its label, and the selected tab is
        /// left alone. Any index other than 0 is treated as the second tab.
        /// </summary>
        private void OnOverTab(object index)
        {
            if (_selectIndex == (int)index)
                return;
            var currentIndex = (int)index;
            if (currentIndex == 0)
            {
                _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.auncherTipsVipPayFrameTabText1Text.color = _focusTextColor;
            }
            else
            {
                _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.auncherTipsVipPayFrameTabText2Text.color = _focusTextColor;
            }
        }

        /// <summary>
        /// Puts the dim colour back when the pointer leaves a tab that is not selected.
        /// </summary>
        private void OnOutTab(object index)
        {
            if (_selectIndex == (int)index)
                return;
            var currentIndex = (int)index;
            if (currentIndex == 0)
            {
                _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.auncherTipsVipPayFrameTabText1Text.color = _normalTextColor;
            }
            else
            {
                _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.auncherTipsVipPayFrameTabText2Text.color = _normalTextColor;
            }
        }

        /// <summary>
        /// A click on the tab already shown is ignored. The statistic names the tab being clicked,
        /// judged from the current type: while diamond is shown the click is on the VR or sport
        /// tab, otherwise it is on the diamond tab.
        /// </summary>
        private void OnSelectTab(object index)
        {
            if (_selectIndex == (int)index)
                return;
            if (_vipType == VipType.DIAMOND_VIP)
            {
                if(_enterForVRVIP){
                    YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "VRvipTab");
                }else{
                    YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "SportvipTab");
                }
            }else{
                YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "DiamvipTab");
            }
            OnChangeViewIndex(index);
        }

        /// <summary>
        /// Reads _cashierData without a null check. VR and diamond append customFC when it is set,
        /// and CashierSMSPara.GetFC(fc) otherwise. Sport gets a fixed name with no suffix.
        /// </summary>
        private string GetViewBlock
        {
            get
            {
                if(_vipType == VipType.VR_VIP){
                    return string.Format("VRvipCashier_{0}", string.IsNullOrEmpty(_cashierData.customFC)?
                        CashierSMSPara.GetFC(_cashierData.fc):_cashierData.customFC);
                }else if(_vipType == VipType.DIAMOND_VIP){
                    return string.Format("DiamvipCashier_{0}", string.IsNullOrEmpty(_cashierData.customFC) ?
                        CashierSMSPara.GetFC(_cashierData.fc) : _cashierData.customFC);
                }else{
                    return string.Format("SportvipCashier");
                }         
            }
        }

        /// <summary>
        /// Template prefix passed with ShowPopBlock, and empty for sport.
        /// </summary>
        private string GetTmplt
        {
            get
            {
                if(_vipType == VipType.VR_VIP){
                    return "bt_VRvipCashier_";
                }else if(_vipType == VipType.DIAMOND_VIP){
                    return "bt_DiamvipCashier_";
                }else{
                    return string.Empty;
                }
            }
        }

        //点击tab切换视图
        private void OnChangeViewIndex(object index)
        {
            // Tab 0 maps to VR or sport depending on how the popup was entered, and tab 1 maps to
            // diamond. Example: opened as sport, clicking tab 0 sets SPORT_VIP and tp
            // SPORT_VIP_CASHIER.
            _selectIndex = (int)index;
            if ((int)index == 0)
                _vipType = _enterForVRVIP ? VipType.VR_VIP : VipType.SPORT_VIP;
            else
                _vipType = VipType.DIAMOND_VIP;

            _cashierData.selectedTab = _selectIndex;

            // Diamond keeps tp as the entry cashier, so ShowCashier still runs RefreshViewStatus
            // and the SMS callback still reports VIP_GETSMS.
            if (_vipType == VipType.VR_VIP)
            {
                _cashierData.tp = CashierType.VIP_CASHIER;
            }
            else if(_vipType == VipType.SPORT_VIP)
            {
                _cashierData.tp = CashierType.SPORT_VIP_CASHIER;
            }
            else if(_vipType == VipType.DIAMOND_VIP)
            {
                //tp 已经取值0和1
            }

            CashierAgent.instance.Log(string.Format("OnPopShow _cashierData.tp{2} enterforvr={0}, viptype={1}", _enterForVRVIP, _vipType, _cashierData.tp));
            CashierAgent.instance.Log("中转收银台tab切换 为" + _vipType);
            ShowCashier();

            // Each switch counts as a new block exposure under the new type's name.
            YKStatisticMgr.GetInstance().GetPopStatistic().ShowPopBlock(GetViewBlock, string.Empty, GetTmplt);
        }

        //增加判断,点击re资样式获取短信，短信会延迟返回，未登录，未绑定时应该，不允许跳出...
        private void OnSendSMSClick(System.Object obj)
        {
            CashierAgent.instance.Log("中转收银台-> OnSendSMS");
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "getSMS");
            // Uses the _viewStatus from the last ShowCashier. When the user is not logged in or
            // has no phone, the pay button passes control to login or binding through closeCall
            // instead of sending an SMS.
            if (_viewStatus == ViewStatus.unLogin)
            {
                _cashierData.closeCall(ECashierStep.VIP_LOGIN);
                TriggerNextPop();
            }
            else if (_viewStatus == ViewStatus.unBind)
            {
                _cashierData.closeCall(ECashierStep.VIP_BINDPHONE);
                TriggerNextPop();
            }
            else
            {
                OnVipGetSMSSelected(obj);
            }
        }


        protected override void OnPopShow(PopViewData data)
        {
            // 适配PC版显示器旋转
            ScriptManager.GetInstance().DialogBoxController.RefreshRotation();

            // Kept hidden while state is rebuilt; ShowCashier activates it again.
            popViewGameobject.SetActive(false);   

            // Expects a CashierData. Any other PopViewData gives null here, and the tp reads below
            // then fail.
            _cashierData = data as CashierData;
            _selectIndex = 0;
            _diamondVipDisabled = _cashierData.mDiamondDisabled;
            // A selectedTab of 1 opens on diamond, and any other value opens on the entry tab. For
            // any other tp, _selectIndex becomes 0 but _vipType and _enterForVRVIP keep what the
            // previous show left.
            if (_cashierData.tp == CashierType.VIP_CASHIER)
            {
                if (_cashierData.selectedTab == 1)
                {
                    _selectIndex = 1;
                    _vipType = VipType.DIAMOND_VIP;
                }
                else
                {
                    _selectIndex = 0;
                    _vipType = VipType.VR_VIP;
                }
                _enterForVRVIP = true;
            }
            else if(_cashierData.tp == CashierType.SPORT_VIP_CASHIER)
            {
                if (_cashierData.selectedTab == 1)
                {
                    _selectIndex = 1;
                    _vipType = VipType.DIAMOND_VIP;
                }
                else
                {
                    _selectIndex = 0;
                    _vipType = VipType.SPORT_VIP;
                }
                _enterForVRVIP = false;
            }

            CashierAgent.instance.Log(string.Format("OnPopShow _cashierData.tp{2} enterforvr={0}, viptype={1}", _enterForVRVIP, _vipType, _cashierData.tp));

            ShowCashier();

            // On the main page the exposure is reported at once if isShowRapge is set. Otherwise
            // it waits for onSelectFilm, which calls OnShowBlock.
            if(YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.MainPage){
                if(YKStatisticMgr.GetInstance().GetSelectFilmStatistic().isShowRapge){
                    YKStatisticMgr.GetInstance().GetPopStatistic().ShowPopBlock(GetViewBlock, string.Empty, GetTmplt);
                }else{
                    YKStatisticMgr.GetInstance().GetSelectFilmStatistic().onSelectFilm = OnShowBlock;
                }
            }else{
                YKStatisticMgr.GetInstance().GetPopStatistic().ShowPopBlock(GetViewBlock, string.Empty, GetTmplt);
            }            
        }

        /// <summary>
        /// Reports the delayed exposure once and clears the callback, so later selections do not
        /// report it again.
        /// </summary>
        void OnShowBlock()
        {
            YKStatisticMgr.GetInstance().GetPopStatistic().ShowPopBlock(GetViewBlock, string.Empty, GetTmplt);
            YKStatisticMgr.GetInstance().GetSelectFilmStatistic().onSelectFilm = null;
        }

        /// <summary>
        /// Being logged out takes priority over being unbound. A null or empty phone counts as
        /// unbound.
        /// </summary>
        private void RefreshViewStatus()
        {
            // 检测用户登录状态
            if (!VRServiceManager.GetLoginService().IsLogin())
            {
                _viewStatus = ViewStatus.unLogin;
            }
            // 有登录但没有绑定
            else if (string.IsNullOrEmpty(VRServiceManager.GetLoginService().GetPassportUser().GetUserPhone()))
            {
                _viewStatus = ViewStatus.unBind;
            }
            // 已登录且已绑定
            else
            {
                _viewStatus = ViewStatus.normal;
            }
            CashierAgent.instance.Log("_viewStatus =" + _viewStatus);
        }

        /// <summary>
        /// The colour follows the field _vipType: diamond and VR each have a pair, and sport or any
        /// other type uses the sport pair. selected picks the select variant.
        /// </summary>
        private Color GetLoadingColor(VipType vipType, bool selected)
        {
            Color color = CashierAgent.instance.selectVrColor;
            if(_vipType == VipType.DIAMOND_VIP){
                color= selected ? CashierAgent.instance.selectDiamondColor : CashierAgent.instance.normalDiamondColor;
            }
            else if(_vipType == VipType.VR_VIP) {
                color= selected ? CashierAgent.instance.selectVrColor : CashierAgent.instance.normalVrColor;
            }
            else {
                color= selected ? CashierAgent.instance.selectSportColor : CashierAgent.instance.normalSportColor;
            }
            return color;
        }

        /// <summary>
        /// RefreshViewStatus runs before the user and step panels are filled. Each of those panels
        /// has three children toggled so that only the one matching _viewStatus is active.
        /// </summary>
        private void ShowCashier()
        {
            if (_cashierData == null) return;            

            // The loading overlay stays up until ShowViewNextFrame finishes.
            _cashierView._loadingImage.color = GetLoadingColor(_vipType, true);
            _cashierView._loadingGameobject.SetActive(true);

            if (_cashierData.tp == CashierType.VIP_CASHIER || _cashierData.tp == CashierType.SPORT_VIP_CASHIER)
            {
                RefreshViewStatus();
            }

            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.SetVipType(_vipType, _enterForVRVIP, _diamondVipDisabled);
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.cashierScrollYKControl_ScrollView.ResetScrollView();

            _cashierView.launcherTipsVipPayUserlauncherTipsVipPayUser.launcherTipsVipPayUserName1GameObject.SetActive(_viewStatus == ViewStatus.unLogin);
            _cashierView.launcherTipsVipPayUserlauncherTipsVipPayUser.launcherTipsVipPayUserName2GameObject.SetActive(_viewStatus == ViewStatus.unBind);
            _cashierView.launcherTipsVipPayUserlauncherTipsVipPayUser.launcherTipsVipPayUserName3GameObject.SetActive(_viewStatus == ViewStatus.normal);
            _cashierView.launcherTipsVipPayUserlauncherTipsVipPayUser.SetViewData(_cashierData, _vipType, OnLink);

            _cashierView.launcherTipsVipPaySteplauncherTipsVipPayStep.launcherTipsVipPayStep1GameObject.SetActive(_viewStatus == ViewStatus.unLogin);
            _cashierView.launcherTipsVipPaySteplauncherTipsVipPayStep.launcherTipsVipPayStep2GameObject.SetActive(_viewStatus == ViewStatus.unBind);
            _cashierView.launcherTipsVipPaySteplauncherTipsVipPayStep.launcherTipsVipPayStep3GameObject.SetActive(_viewStatus == ViewStatus.normal);
            _cashierView.launcherTipsVipPaySteplauncherTipsVipPayStep.SetVipType(_vipType);
            _cashierView.launcherTipsVipPayPowerlauncherTipsVipPayPower.SetVipType(_vipType);
            popViewGameobject.SetActive(true);

            // The title stays hidden until the layout has settled; ShowViewNextFrame shows it
            // again.
            _cashierView.launcherTipsVipPayPowerlauncherTipsVipPayPower.TitleVisiable = false;
            // The coroutine runs on YKRootReference and not on this view's own object.
            YKRootReference.Ins.StartCoroutine(ShowViewNextFrame());
        }

        /// <summary>
        /// Does nothing when diamond is disabled. If the link leads to the current cashier type, it
        /// only switches tab: 1 for Diamond and 0 otherwise. This is always the case for Diamond,
        /// because GetLinkType returns the current tp. Otherwise it moves the entry to VR or sport
        /// and opens tab 0. Example: in the VR cashier, the Sport link sets tp to SPORT_VIP_CASHIER
        /// and _enterForVRVIP to false, then shows SPORT_VIP.
        /// </summary>
        private void OnLink(int index)
        {
            if (_diamondVipDisabled)
            {
                return;
            }
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "OPTips");
            CashierLink type = (CashierLink)index;
            if (_cashierData.tp == GetLinkType(type))
            {
                OnChangeViewIndex((CashierLink.Diamond == type) ? 1 : 0);
            }
            else
            {
                _cashierData.tp = GetLinkType(type);
                _vipType = GetLinkVipType(type);
                _enterForVRVIP = _cashierData.tp == CashierType.VIP_CASHIER;
                OnChangeViewIndex(0);
            }
        }

        /// <summary>
        /// Diamond and unknown links keep the current tp, so OnLink treats them as the same
        /// cashier.
        /// </summary>
        private CashierType GetLinkType(CashierLink link)
        {
            switch (link)
            {
                case CashierLink.Vr:
                    return CashierType.VIP_CASHIER;
                case CashierLink.Sport:
                    return CashierType.SPORT_VIP_CASHIER;
                case CashierLink.Diamond:
                    return _cashierData.tp;
                default:
                    return _cashierData.tp;
            }
        }

        /// <summary>
        /// Diamond and unknown links keep the current _vipType.
        /// </summary>
        private VipType GetLinkVipType(CashierLink link)
        {
            switch (link)
            {
                case CashierLink.Vr:
                    return VipType.VR_VIP;
                case CashierLink.Sport:
                    return VipType.SPORT_VIP;
                case CashierLink.Diamond:
                    return _vipType;
                default:
                    return _vipType;
            }
        }

        /// <summary>
        /// Turns verticalLayoutGroup off and on twice, one step per frame, so the group lays out
        /// again after the content has changed. Only after the fourth frame are the overlay hidden
        /// and the title shown.
        /// </summary>
        IEnumerator ShowViewNextFrame()
        {
            yield return null;
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.verticalLayoutGroup.enabled = false;
            yield return null;
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.verticalLayoutGroup.enabled = true;
            yield return null;
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.verticalLayoutGroup.enabled = false;
            yield return null;
            _cashierView.launcherTipsVipPayFramelauncherTipsVipPayFrame.verticalLayoutGroup.enabled = true;
            _cashierView._loadingGameobject.SetActive(false);
            _cashierView.launcherTipsVipPayPowerlauncherTipsVipPayPower.TitleVisiable = true;
        }

        /// <summary>
        /// Clears the user panel's data before hiding, so the next show starts from SetViewData.
        /// </summary>
        protected override void OnPopHide()
        {
            _cashierView.launcherTipsVipPayUserlauncherTipsVipPayUser.CleanViewData();
            popViewGameobject.SetActive(false);
        }

        // 取消开通会员
        private void OnVipCancelSelected(System.Object param)
        {
            CashierAgent.instance.Log("中转收银台-> OnVipCancelSelected");
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "cancel");
            // Cancel copes with missing data or a missing callback, and TriggerNextPop runs either
            // way.
            if (null != _cashierData)
            {
                if(_cashierData.closeCall != null)
                    _cashierData.closeCall(ECashierStep.CANCEL_WITH_CONFIRM);
            }

            TriggerNextPop();
        }

        // 到登录页面
        private void OnVipLoginSelected(System.Object param)
        {
            CashierAgent.instance.Log("中转收银台-> OnVipLoginSelected");
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "login");
            // VIP_LOGIN tells the caller to continue with login, and then TriggerNextPop runs.
            _cashierData.closeCall(ECashierStep.VIP_LOGIN);

            TriggerNextPop();
        }

        // 绑定手机号
        private void OnVipBindPhoneSelected(System.Object param)
        {
            CashierAgent.instance.Log("中转收银台-> OnVipCancelSelected");
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "bind");
            // VIP_BINDPHONE tells the caller to continue with phone binding.
            _cashierData.closeCall(ECashierStep.VIP_BINDPHONE);

            TriggerNextPop();
        }

        /// <summary>
        /// Callbacks with any other token are ignored. A non-zero ret shows a toast and leaves the
        /// popup open. A ret of 0 reports VIP_GETSMS for the VIP and sport cashiers and
        /// VIDEO_GETSMS for any other tp, then moves on.
        /// </summary>
        private void OnVipTokenSendComplete(uint token, int ret)
        {
            if (token == m_SendSMSToken)
            {
                if (ret != 0)
                {
                    CashierAgent.instance.Log("中转收银台->发送短信失败 ");
                    new Toast(YKPageType.None).Show("短信发送失败，请检查网络后重试", false, ToastStyleEnum.Normal);
                }
                else
                {                    
                    //发送验证短信，等待验证
                    if (_cashierData != null)
                    {
                        if (null != _cashierData.closeCall)
                        {
                            if (_cashierData.tp == CashierType.SPORT_VIP_CASHIER || _cashierData.tp == CashierType.VIP_CASHIER)
                            {
                                CashierAgent.instance.Log("中转收银台->发送短信成功 " + ECashierStep.VIP_GETSMS);
                                _cashierData.closeCall(ECashierStep.VIP_GETSMS);
                            }
                            else
                            {
                               CashierAgent.instance.Log("单点收银台->发送短信成功 " + ECashierStep.VIDEO_GETSMS);
                                _cashierData.closeCall(ECashierStep.VIDEO_GETSMS);
                            }
                        }
                    }

                    // Runs on success even when the data or callback is missing.
                    TriggerNextPop();
                }
            }
        }

        /// <summary>
        /// Checks for no network before any request and shows the same toast as a failed send.
        /// </summary>
        private void OnVipGetSMSSelected(System.Object param)
        {
            CashierAgent.instance.Log("中转收银台-> OnVipGetSMSSelected");
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                new Toast(YKPageType.None).Show("短信发送失败，请检查网络后重试", false, ToastStyleEnum.Normal);
                return;
            }

            // Each type sends its own request. VR and diamond pass the code from GetFC, and sport
            // passes none. A type matching none of these sends nothing.
            if (_vipType == VipType.VR_VIP)
            {
                CashierAgent.instance.PrepareSendSmsForOpenVrVip(m_SendSMSToken, CashierSMSPara.GetFC(_cashierData.fc), OnVipTokenSendComplete);
            }
            else if (_vipType == VipType.SPORT_VIP)
            {
                CashierAgent.instance.PrepareSendSmsForOpenSportVip(m_SendSMSToken, OnVipTokenSendComplete);
            }
            else if (_vipType == VipType.DIAMOND_VIP)
            {
                CashierAgent.instance.PrepareSendSmsForDiamondVip(m_SendSMSToken, CashierSMSPara.GetFC(_cashierData.fc), OnVipTokenSendComplete);
            }
        }

        /// <summary>
        /// Acts like the cancel button, but moves on to the next pop only when the data and
        /// closeCall both exist.
        /// </summary>
        protected override void OnJoystickClick()
        {
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "control_cancel");
            if (_cashierData != null && _cashierData.closeCall != null)
            {
                _cashierData.closeCall(ECashierStep.CANCEL_WITH_CONFIRM);
                TriggerNextPop();
            }
        }
    }
}
