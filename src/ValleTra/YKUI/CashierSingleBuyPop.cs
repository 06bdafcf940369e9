/*
 * Shows a popup for buying one video or sport video with an SMS code, and the prices and account
 * state that go with it. OnCreate binds the buttons once and stores the avatar image's first
 * texture. OnPopShow takes the CashierData, picks the VIP type and calls ShowCashier. ShowCashier
 * first sets _viewStatus through RefreshViewStatus, then fills the steps, avatar, names and
 * prices. The buttons use _viewStatus either to close toward login or phone binding, or to request
 * an SMS. The SMS callback is matched by m_SendSMSToken before it closes the popup, and OnPopHide
 * restores the avatar and releases the held image.
 */
using DORDATOR.UI;
using System;
using UnityEngine;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class CashierSingleBuyPop : YKBasePopView
    {
        /// <summary>
        /// Set once in OnCreate from the popup's GameObject; every UI change in this class goes
        /// through it.
        /// </summary>
        private SingleBuyPop _singleBuyView;
        /// <summary>
        /// Replaced on each show; it becomes null when the data passed in is not CashierData, and
        /// then the click handlers skip closeCall.
        /// </summary>
        private CashierData _cashierData;
        /// <summary>
        /// Starts as unknown and is set only by RefreshViewStatus; the send, login and SMS paths
        /// branch on it.
        /// </summary>
        private ViewStatus _viewStatus = ViewStatus.unknown;
        /// <summary>
        /// Chosen on each show; it picks the statistics block name and is passed to RefreshView.
        /// </summary>
        private CashierCtrl.VipType _vipType;
        /// <summary>
        /// The avatar image currently held; the old one is released before a new one is kept and
        /// again on hide, so at most one is held here.
        /// </summary>
        private ImageRef m_ImageRef;
        /// <summary>
        /// The raw image's texture at creation, put back whenever there is no user avatar to show.
        /// </summary>
        private Texture _defaultTexture;
        /// <summary>
        /// Token of the newest SMS request; callbacks carrying any other token are ignored, so only
        /// the latest request can close the popup.
        /// </summary>
        private uint m_SendSMSToken;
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
                return "singleBuyPop";
            }
        }

        /// <summary>
        /// Runs the one-time setup: each button gets its handler, and the raw image's starting
        /// texture is saved as the fallback avatar.
        /// </summary>
        protected override void OnCreate()
        {
            _singleBuyView = popViewGameobject.GetComponent<SingleBuyPop>();
            _singleBuyView.cancelButton.SetOnSelected(null, OnCancelClick);//取消
            _singleBuyView.sendButton.SetOnSelected(null, OnSendClick); //获取验证码
            _singleBuyView.loginButton.SetOnSelected(null, OnLoginClick);//登录
            _singleBuyView.bindButton.SetOnSelected(null, OnBindClick);//绑定手机
            _defaultTexture = _singleBuyView.launcherTipsMyVipPayBgPhotoRawImage.texture;
        }
        protected override void OnPopShow(PopViewData data)
        {
            popViewGameobject.SetActive(true);
            _cashierData = data as CashierData;
            if (_cashierData == null)
            {
                // Returns before rendering or statistics, so the popup stays active with whatever
                // it showed before.
                CashierAgent.instance.Log("cashiler data is null");
                return;
            }
            // Both sport types map to SPORT_VIP; every other type, including VIDEO_CASHIER and
            // VIP_CASHIER, maps to VR_VIP.
            if (_cashierData.tp == CashierType.SPORT_VIDEO_CASHIER || _cashierData.tp == CashierType.SPORT_VIP_CASHIER)
            {
                _vipType = CashierCtrl.VipType.SPORT_VIP;
            }
            else
            {
                _vipType = CashierCtrl.VipType.VR_VIP;
            }
            ShowCashier();
            // Sends the show statistic only after the view has been filled.
            YKStatisticMgr.GetInstance().GetPopStatistic().ShowPopBlock(GetViewBlock, string.Empty, string.Empty);
        }

        /// <summary>
        /// VR_VIP reads _cashierData.fc to build the block name, while SPORT_VIP uses a fixed name;
        /// every click statistic goes through this property.
        /// </summary>
        string GetViewBlock
        {
            get
            {
                return _vipType == CashierCtrl.VipType.VR_VIP ? $"VRvippayCashier_{CashierSMSPara.GetFC(_cashierData.fc)}" : "SportvippayCashier";
            }
        }

        protected override void OnPopHide()
        {
            popViewGameobject.SetActive(false);
            // Undoes any avatar set during the show, so the next show starts from the default
            // texture.
            _singleBuyView.launcherTipsMyVipPayBgPhotoRawImage.texture = _defaultTexture;//恢复成默认状态
            if (m_ImageRef != null)
            {
                // Releases the avatar held since the last successful load; clearing the field
                // keeps a later hide or load from releasing it twice.
                m_ImageRef.UnRef();
                m_ImageRef = null;
            }
        }
        /// <summary>
        /// 收银台显示
        /// </summary>
        private void ShowCashier()
        {
            if (_cashierData == null)
            {
                return;
            }
            // The status must be set before the step toggles below, since each toggle reads it.
            RefreshViewStatus();
            // Only the two video cashier types are rendered; for any other type the view keeps
            // what it showed before.
            if (_cashierData.tp == CashierType.VIDEO_CASHIER || _cashierData.tp == CashierType.SPORT_VIDEO_CASHIER)
            {
                // After RefreshViewStatus exactly one of the three statuses holds, so exactly one
                // object in each trio is active.
                _singleBuyView.unloginTextureStepGameObject.SetActive(_viewStatus == ViewStatus.unLogin);
                _singleBuyView.unbindStepTextureGameObject.SetActive(_viewStatus == ViewStatus.unBind);
                _singleBuyView.normalStepTextureGameObject.SetActive(_viewStatus == ViewStatus.normal);

                _singleBuyView.unloginTextStepGameObject.SetActive(_viewStatus == ViewStatus.unLogin);
                _singleBuyView.unbindStepTextGameObject.SetActive(_viewStatus == ViewStatus.unBind);
                _singleBuyView.normalStepTextGameObject.SetActive(_viewStatus == ViewStatus.normal);
                // The user is read even when logged out, because the nickname below is written in
                // every status.
                var user = VRServiceManager.GetLoginService().GetPassportUser();
                if (_viewStatus== ViewStatus.unLogin)
                {
                    _singleBuyView.launcherTipsMyVipPayBgPhotoRawImage.material.mainTexture = null;
                    _singleBuyView.launcherTipsMyVipPayBgPhotoRawImage.texture = _defaultTexture;
                }
                else
                {
                    var userUrl = user.GetUserIcon();
                    if (!string.IsNullOrEmpty(userUrl))
                    {
                        var tex_name = ImageUtils.GetImageUrlName(userUrl);
                        // Loads the avatar by URL-derived name; the callback may run later, and it
                        // writes straight into the raw image.
                        ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), tex_name, userUrl, (uint token, ImageRef imageRef, PosterImageFlag flag, object obj) =>
                        {
                            // A loading state, the default flag value or a missing ImageRef all
                            // fall back to the default texture.
                            if (flag == PosterImageFlag.LoadingTexutre || flag == default(PosterImageFlag) || imageRef == null)
                            {
                                _singleBuyView.launcherTipsMyVipPayBgPhotoRawImage.material.mainTexture = null;
                                _singleBuyView.launcherTipsMyVipPayBgPhotoRawImage.texture = _defaultTexture;//恢复成默认状态
                            }
                            else
                            {
                                // Releases the image held before taking the new one, so a reload
                                // does not leave the old image referenced.
                                if (m_ImageRef != null)
                                    m_ImageRef.UnRef();
                                // The new image is kept in m_ImageRef even when Ref returns no
                                // texture, so OnPopHide still releases it.
                                Texture tex = imageRef.Ref();
                                m_ImageRef = imageRef;
                                if (tex != null)
                                {
                                    _singleBuyView.launcherTipsMyVipPayBgPhotoRawImage.texture = tex;
                                }
                            }
                        }, null);
                    }
                    else
                    {
                        _singleBuyView.launcherTipsMyVipPayBgPhotoRawImage.material.mainTexture = null;
                        _singleBuyView.launcherTipsMyVipPayBgPhotoRawImage.texture = _defaultTexture;//恢复成默认状态
                    }
                }

                _singleBuyView.launcherTipsMyVipPayNameTextText.text = user.GetUserNickname();//用户昵称
                _singleBuyView.launcherTipsMyVipPayNameTextText1.text = user.GetUserNickname();//用户昵称
                // The phone line is only written when the user is logged in with a bound phone.
                if (_viewStatus == ViewStatus.normal)
                {
                    _singleBuyView.launcherTipsMyVipPayNameText2Text.text = string.Format("已登录账号 {0}", user.GetUserPhone());//已登录账号
                }
               
                // The badges are only changed in the normal status; in other statuses they keep
                // their previous active state.
                if (_viewStatus == ViewStatus.normal)
                {
                    _singleBuyView.launcherTipsMyVipPayBgPhotoVip1Image.SetActive(user.IsVRVip());
                    _singleBuyView.launcherTipsMyVipPayBgPhotoVip2Image.SetActive(user.IsSportNormalVip());
                    _singleBuyView.launcherTipsMyVipPayBgPhotoVip3Image.SetActive(user.IsSportSuperVip());
                }
                _singleBuyView.launcherTipsMyVipPayNameText3Text.text = _cashierData.videoname;//标题
                var isVip = false;
                if (_cashierData.tp == CashierType.VIDEO_CASHIER)
                {
                    // The literal "9999天" gets a fixed permanent label in place of the
                    // validity-period text.
                    if (_cashierData.validTime.Equals("9999天"))
                    {
                        _singleBuyView.launcherTipsMyVipPayNameText4Text.text = "永久有效";
                    }
                    else
                    {
                        _singleBuyView.launcherTipsMyVipPayNameText4Text.text = _cashierData.validTime + "观影有效期";//时效
                    }
                    // Prices are in hundredths and split into a whole part and a remainder. For
                    // example, 1990 gives Floor(19.9) = "19" and 1990 % 100 = 90, which shows as
                    // ".90". A logged-out user sees commonPrice, and a user without a bound phone
                    // sees userPrice.
                    if (_viewStatus == ViewStatus.unLogin)
                    {
                        _singleBuyView.launcherTipsMyVipUnloginPriceText.text = Mathf.FloorToInt(_cashierData.commonPrice * 0.01f).ToString();//独立价格
                        _singleBuyView.launcherTipsMyVipUnloginPricePointText.text = String.Format(".{0}", (_cashierData.commonPrice % 100).ToString("N0"));
                    }
                    else if (_viewStatus == ViewStatus.unBind)
                    {
                        _singleBuyView.launcherTipsMyVipUnbindPriceText.text = Mathf.FloorToInt(_cashierData.userPrice * 0.01f).ToString();//独立价格
                        _singleBuyView.launcherTipsMyVipUnbindPricePointText.text = String.Format(".{0}", (_cashierData.userPrice % 100).ToString("N0"));
                    }
                    else
                    {
                        // A logged-in user with a bound phone gets different price layouts
                        // depending on whether they are a VR VIP.
                        isVip = user.IsVRVip();
                        if (!isVip)
                        {
                            // A non-VIP sees userPrice in every price slot, with the strike line,
                            // original price and discount background hidden.
                            _singleBuyView.launcherTipsMyVipUnloginPriceText.text = Mathf.FloorToInt(_cashierData.userPrice * 0.01f).ToString();//独立价格
                            _singleBuyView.launcherTipsMyVipUnloginPricePointText.text = String.Format(".{0}", (_cashierData.userPrice % 100).ToString("N0"));//独立价格 不用划线显示

                            _singleBuyView.launcherTipsMyVipUnbindPriceText.text = Mathf.FloorToInt(_cashierData.userPrice * 0.01f).ToString();//独立价格
                            _singleBuyView.launcherTipsMyVipUnbindPricePointText.text = String.Format(".{0}", (_cashierData.userPrice % 100).ToString("N0"));//独立价格 不用划线显示

                            _singleBuyView.launcherTipsNowPriceText.text = Mathf.FloorToInt(_cashierData.userPrice * 0.01f).ToString();//现价
                            _singleBuyView.launcherTipsPointPriceText.text = String.Format(".{0}", (_cashierData.userPrice % 100).ToString("N0"));
                            _singleBuyView.launcherTipsCommonPirceText.enabled = false;//普通 按照VIP价格来显示 颜色和格式区分一下即可
                            _singleBuyView.launcherTipsMyVipPayTextLineImage.enabled = false;//普通价格划线
                            _singleBuyView.launcherTipsMyVipPayDiscountBgImage.enabled = false;//折扣背景
                            _singleBuyView.ShowDiscountPrice = false;//不开通VIP的时候 普通价格和VIP价格一样，是按照VIP价格来显示的 
                        }
                        else
                        {
                            // For a VIP the original commonPrice shows with one decimal (1990
                            // shows as "19.9"), and the current price is vipPrice. The discount
                            // label compares commonPrice with vipPrice, while the strike line,
                            // original price and discount background compare userPrice with
                            // vipPrice.
                            _singleBuyView.launcherTipsCommonPirceText.text = (_cashierData.commonPrice * 0.01f).ToString("N1");//独立价格
                            _singleBuyView.launcherTipsDiscountText.enabled = _cashierData.commonPrice != _cashierData.vipPrice;//折扣显示
                            _singleBuyView.launcherTipsNowPriceText.text = Mathf.FloorToInt(_cashierData.vipPrice * 0.01f).ToString();//现价
                            _singleBuyView.launcherTipsPointPriceText.text = String.Format(".{0}", (_cashierData.vipPrice % 100).ToString("N0"));
                            _singleBuyView.launcherTipsCommonPirceText.enabled = _cashierData.userPrice != _cashierData.vipPrice;//独立价格划线显示  但如果开通VIP了，就显示VIP价格
                            _singleBuyView.launcherTipsMyVipPayTextLineImage.enabled = _cashierData.userPrice != _cashierData.vipPrice;
                            _singleBuyView.launcherTipsMyVipPayDiscountBgImage.enabled = _cashierData.userPrice != _cashierData.vipPrice;
                            _singleBuyView.ShowDiscountPrice = _cashierData.userPrice != _cashierData.vipPrice;
                        }
                       
                    }
                }
                else if (_cashierData.tp == CashierType.SPORT_VIDEO_CASHIER)
                {
                    // Sport videos take their validity text and price from the dynamic cashier
                    // config, choosing the live or the normal entry by isLive.
                    _singleBuyView.launcherTipsMyVipPayNameText4Text.text = _cashierData.isLive ? ProxyServer.Inst.GetDynamicCashier().sportPay.liveContent : ProxyServer.Inst.GetDynamicCashier().sportPay.normalContent;//时效
                    var price = _cashierData.isLive ? ProxyServer.Inst.GetDynamicCashier().sportPay.livePrice : ProxyServer.Inst.GetDynamicCashier().sportPay.normalPrice;
                    // The same sport price fills every slot, and the discount parts are hidden,
                    // since the price does not depend on VIP or status.
                    _singleBuyView.launcherTipsMyVipUnloginPriceText.text = Mathf.FloorToInt(price * 0.01f).ToString();//独立价格
                    _singleBuyView.launcherTipsMyVipUnloginPricePointText.text = String.Format(".{0}", (price % 100).ToString("N0"));
                    _singleBuyView.launcherTipsMyVipUnbindPriceText.text = Mathf.FloorToInt(price * 0.01f).ToString();//独立价格
                    _singleBuyView.launcherTipsMyVipUnbindPricePointText.text = String.Format(".{0}", (price % 100).ToString("N0"));
                    _singleBuyView.launcherTipsCommonPirceText.text = (price * 0.01f).ToString("N1");
                    _singleBuyView.launcherTipsPointPriceText.text = String.Format(".{0}", (price % 100).ToString("N0"));

                    _singleBuyView.launcherTipsNowPriceText.text = Mathf.FloorToInt(price * 0.01f).ToString();//现价
                    _singleBuyView.launcherTipsCommonPirceText.enabled = false;//普通
                    _singleBuyView.launcherTipsMyVipPayTextLineImage.enabled = false;//普通价格划线
                    _singleBuyView.launcherTipsMyVipPayDiscountBgImage.enabled = false;//折扣背景
                    _singleBuyView.ShowDiscountPrice = false;
                }
                // RefreshView runs after all fields are set, then the loading indicator is hidden.
                _singleBuyView.RefreshView(_vipType);
                _singleBuyView.recommendLoadingGameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 刷新VIEW状态
        /// </summary>
        private void RefreshViewStatus()
        {
            // Checks are ordered: not logged in wins over a missing phone, and only a logged-in
            // user with a non-empty phone is normal.
            if(!VRServiceManager.GetLoginService().IsLogin())
            {
                _viewStatus = ViewStatus.unLogin;
            }
            else if(string.IsNullOrEmpty(VRServiceManager.GetLoginService().GetPassportUser().GetUserPhone()))
            {
                _viewStatus = ViewStatus.unBind;
            }
            else
            {
                _viewStatus = ViewStatus.normal;
            }
            CashierAgent.instance.Log("_viewStatus =" + _viewStatus);
        }
        /// <summary>
        /// 取消按钮点击
        /// </summary>
        /// <param name="param"></param>
        private void OnCancelClick(object param)
        {
            CashierAgent.instance.Log("单点收银台按钮点击 OnCancelClick");
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "cancel");
            // Hides the loading indicator, tells the caller the user cancelled, then hands over to
            // the next popup even when there is no closeCall.
            _singleBuyView.recommendLoadingGameObject.SetActive(false);
            if(_cashierData !=null && _cashierData.closeCall !=null)
            {
                _cashierData.closeCall(ECashierStep.CANCEL_WITH_CONFIRM);
            }
            TriggerNextPop();
        }
        /// <summary>
        /// 处理摇杆键
        /// </summary>
        protected override void OnJoystickClick()
        {
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "control_cancel");
            _singleBuyView.recommendLoadingGameObject.SetActive(false);
            if (_cashierData != null && _cashierData.closeCall != null)
            {
                _cashierData.closeCall(ECashierStep.CANCEL_WITH_CONFIRM);
            }
            TriggerNextPop();
        }

        /// <summary>
        /// 发送短信按钮点击
        /// </summary>
        private void OnSendClick(object param)
        {
            CashierAgent.instance.Log("单点收银台按钮点击 OnSendClick");
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "getSMS");
            // The send button changes role with the status: it closes toward login, closes toward
            // phone binding, or requests the SMS in place.
            if(_viewStatus == ViewStatus.unLogin)
            {
                if(_cashierData !=null && _cashierData.closeCall !=null)
                {
                    CashierAgent.instance.Log("单点收银台->登录 " + ECashierStep.VIDEO_LOGIN);
                    _cashierData.closeCall(ECashierStep.VIDEO_LOGIN);
                }
                TriggerNextPop();
            }
            else if(_viewStatus == ViewStatus.unBind)
            {
                if (_cashierData != null && _cashierData.closeCall != null)
                {
                    CashierAgent.instance.Log("单点收银台->绑定手机 " + ECashierStep.VIDEO_LOGIN);
                    _cashierData.closeCall(ECashierStep.VIDEO_BINDPHONE);
                }
                TriggerNextPop();
            }
            else
            {
                // Only the normal status requests an SMS; the popup stays open until the SMS
                // callback closes it.
                OnGetSMSSClick();
            }
        }
        /// <summary>
        /// VIP登录按钮点击
        /// </summary>
        private void OnLoginClick(object param)
        {
            CashierAgent.instance.Log("单点收银台按钮点击 OnLoginClick");
            // Acts only when logged out; in other statuses the click records nothing and does
            // nothing.
            if (_viewStatus == ViewStatus.unLogin)
            {
                YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "login");
                if (_cashierData != null && _cashierData.closeCall != null)
                {
                    CashierAgent.instance.Log("单点收银台->登录 " + ECashierStep.VIDEO_LOGIN);
                    _cashierData.closeCall(ECashierStep.VIDEO_LOGIN);
                }
                TriggerNextPop();
            }
        }
        /// <summary>
        /// Unlike OnLoginClick, this acts in every status and always closes toward phone binding.
        /// </summary>
        private void OnBindClick(object param)
        {
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick(GetViewBlock, "bind");
            if (_cashierData != null && _cashierData.closeCall != null)
            {
                CashierAgent.instance.Log("单点收银台->绑定手机 " + ECashierStep.VIDEO_LOGIN);
                _cashierData.closeCall(ECashierStep.VIDEO_BINDPHONE);
            }
            TriggerNextPop();
        }
        private void OnGetSMSSClick()
        {
            CashierAgent.instance.Log("单点收银台按钮点击 OnGetSMSSClick");
            // With no network a toast is shown and no token is issued, so no callback can arrive.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                new Toast(YKPageType.None).Show("短信发送失败，请检查网络后重试", false, ToastStyleEnum.Normal);
                return;
            }
            // Each request takes a new token, so the callback of an earlier request is ignored.
            // Video requests send fc, aid, title and pid, sport requests send aid and isLive, and
            // other types send nothing.
            if(_cashierData.tp == CashierType.VIDEO_CASHIER)
            {
                CashierAgent.instance.Log("单点购买 aid =" + _cashierData.aid + "# pid = " + _cashierData.pid + "#fc = " + CashierSMSPara.GetFC(_cashierData.fc));
                m_SendSMSToken = ProxyServer.Inst.GetToken();
                CashierAgent.instance.PrepareSendSmsForPayVideo(m_SendSMSToken, CashierSMSPara.GetFC(_cashierData.fc), _cashierData.aid, _cashierData.title, _cashierData.pid, OnSingleBuySMSSSendSuccess);
            }
            else if(_cashierData.tp == CashierType.SPORT_VIDEO_CASHIER)//体育单点
            {
                m_SendSMSToken = ProxyServer.Inst.GetToken();
                CashierAgent.instance.PrepareSendSmsForPaySportVideo(m_SendSMSToken, _cashierData.aid, _cashierData.isLive, OnSingleBuySMSSSendSuccess);
            }
           
        }
        private void OnSingleBuySMSSSendSuccess(uint token, int ret)
        {
            // A callback from an older request is dropped, so repeated clicks act on the latest
            // reply only.
            if (token != m_SendSMSToken)
            {
                return;
            }
            // A non-zero result counts as failure; the popup stays open so the user can press send
            // again.
            if (ret != 0)
            {
                CashierAgent.instance.Log("单点收银台->发送短信失败 ");
                new Toast(YKPageType.None).Show("短信发送失败，请检查网络后重试", false, ToastStyleEnum.Normal);
                return;
            }
            else
            {
                if (_cashierData != null && _cashierData.closeCall != null)
                {
                    // The VIP cashier types report VIP_GETSMS, and every other type reports
                    // VIDEO_GETSMS.
                    if(_cashierData.tp == CashierType.SPORT_VIP_CASHIER || _cashierData.tp == CashierType.VIP_CASHIER)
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
                TriggerNextPop();
            }
        }

        /// <summary>
        /// 刷新状态
        /// </summary>
        private enum ViewStatus
        {
            normal,//显示手机号获取验证码界面
            unLogin,//未登录
            unBind,// 未绑定手机号
            /// <summary>
            /// Marks the state before the first RefreshViewStatus; the explicit -1 leaves the other
            /// members at 0, 1 and 2.
            /// </summary>
            unknown = -1
        }

    }
}
