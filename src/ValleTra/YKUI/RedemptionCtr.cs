/*
 * Drives the activation-code redemption popup. It shows the logged-in phone number, runs a resend
 * countdown, and lets the user refresh account info to check whether the redemption went through.
 * Menu buttons are wired by list index: 0 refreshes, 1 requests another activation SMS, and any
 * other index is reported to the close callback before the popup yields. A refresh saves the
 * current VR VIP state and deadline, then asks the login service to update user info with this
 * object as callback. OnSuccess compares the updated state with the saved one to decide whether to
 * report success.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using VRStandardAssets.Menu;
using Passport;

namespace ValleTra.YKUI
{
    public class RedemptionCtr : YKBasePopView, ICommonCountdown, LoginService.IRequestCallback
    {
        private RedemptionView mViewer;
        /// <summary>
        /// Color of the enabled resend button; ColorDisabled replaces it while the countdown runs.
        /// </summary>
        Color ColorFocus = YKViewHelper.TryParseHtmlString("#464260FF");

        /// <summary>
        /// White at 0.275 alpha, used for the resend button while it is disabled.
        /// </summary>
        Color ColorDisabled = new Color(1f, 1f, 1f, 0.275f);

        /// <summary>
        /// Snapshot taken in OnReFresh before the update request; OnSuccess compares the refreshed
        /// state against it.
        /// </summary>
        private bool saveVRVip;

        private DateTime savedateTime;

        /// <summary>
        /// Fetched once in OnCreate; OnPopShow, OnReFresh and OnSuccess all read from this same
        /// instance.
        /// </summary>
        private PassportUser _passportUser;

        /// <summary>
        /// Sent with each resend request; a reply whose token does not match counts as a failed
        /// send.
        /// </summary>
        private uint _token = 0;

        private ObjectVoidCallBack loginouCallBack;

        protected override void OnCreate()
        {
            mViewer = popViewGameobject.GetComponent<RedemptionView>();
            if (mViewer.menuButtons != null && mViewer.menuButtons.Count > 0)
            {
                for (int i = 0; i < mViewer.menuButtons.Count; i++)
                {
                    // The list index becomes the select parameter, so the prefab's button order
                    // decides which case in OnSelected each button hits.
                    mViewer.menuButtons[i].SetOnSelected(i, OnSelected);
                }
            }
            _passportUser = VRServiceManager.GetLoginService().GetPassportUser();
        }

        protected void OnSelected(object param)
        {
            int selectType = (int)param;
            switch (selectType)
            {
                case 0://刷新
                    OnReFresh();
                    break;
                case 1://重发
                    CashierAgent.instance.PrepareSendSmsForActivationCode(_token, PrepareSendSmsForActivationCode);
                    break;
                default:
                    loginouCallBack(selectType);
                    TriggerNextPop();
                    break;
            }
        }

        void PrepareSendSmsForActivationCode(uint token, int errorCode)
        {
            // Only a zero error code with a matching token disables the button and restarts the
            // countdown; otherwise a failure toast is shown.
            if (errorCode == 0 && _token == token)
            {
                if (mViewer != null)
                {
                    PhoneCodeEnale(false);
                }

                mViewer.mCommonCountdown.StartCountdown(this);
            }
            else
            {
                new Toast(YKPageType.MyPage).Show("激活码兑换短信发送失败，请检查网络后重试");
            }

        }

        protected void OnReFresh()
        {
            saveVRVip = _passportUser.IsVRVip();
            // The deadline is saved only for a user who is already a VR VIP, and OnSuccess reads
            // it only in that case.
            if (saveVRVip)
            {
                savedateTime = _passportUser.GetVRVipDeadline();
            }
            
            //刷新
            VRServiceManager.GetLoginService().UpdateUserInfo(VRServiceManager.GetLoginService().GetAuthCookie(), this);
        }

        protected override void OnPopShow(PopViewData data)
        {
            // Kept so that success, or any button beyond the first two, can report back to the
            // opener.
            loginouCallBack = data.closeCall;
            popViewGameobject.SetActive(true);
            if (mViewer != null)
            {
                string uPhone = _passportUser.GetUserPhone();
                mViewer.ShowText = uPhone;
                PhoneCodeEnale(false);
            }
            //计时开始
            mViewer.mCommonCountdown.StartCountdown(this);

        }
        protected override void OnPopHide()
        {
            popViewGameobject.SetActive(false);
        }


        public void UpdateAction(object param)
        {
            if (mViewer != null)
            {
                // param is the remaining seconds and is written straight into the label.
                int number = (int)param;

                mViewer.mCommonCountText.text = string.Format("{0}秒后可重发", number);
            }
        }
        public void EndAction(object param)
        {
            if (mViewer != null)
            {
                mViewer.mCommonCountText.text = string.Format("重发短信");

                //渐变显示
                PhoneCodeEnale(true);
            }
        }

        /// <summary>
        /// Switches the collider and the menu button together so that resend cannot be triggered
        /// while disabled; only the image color changes, the text keeps its color.
        /// </summary>
        void PhoneCodeEnale(bool v)
        {
            mViewer.mCommonCountBoxCollider.enabled = v;
            mViewer.mCommonCountYKMenuButton.Enabled = v;

            if (v)
            {
                mViewer.mCommonCountImage.color = ColorFocus;
            }
            else
            {
                mViewer.mCommonCountImage.color = ColorDisabled;
            }
            
        }

        /// <summary>
        /// A user who was already a VIP counts as redeemed only if the new deadline is later than
        /// the saved one; an equal deadline fails. A user who was not a VIP counts as redeemed once
        /// they are one. Success shows a toast, reports 1 to the close callback, and moves on;
        /// failure only shows a toast and keeps the popup open.
        /// </summary>
        public void OnSuccess(object param)
        {
            bool IsVrt = _passportUser.IsVRVip();

            YKPageType currentType = YKPageManager.GetInstance().GetCurrentPageType();
            if (saveVRVip)
            {
                DateTime dateTime = _passportUser.GetVRVipDeadline();
                int num = DateTime.Compare(savedateTime, dateTime);
                if (DateTime.Compare(dateTime, savedateTime) > 0)
                {
                    new Toast(currentType).Show("已激活成功");

                    loginouCallBack(1);
                    TriggerNextPop();
                }
                else
                {
                    new Toast(currentType).Show("未检测到兑换订单，请检查激活是否成功");
                }
            }
            else
            {
                if (IsVrt)
                {
                    new Toast(currentType).Show("已激活成功");

                    loginouCallBack(1);
                    TriggerNextPop();
                }
                else
                {
                    new Toast(currentType).Show("未检测到兑换订单，请检查激活是否成功");
                }
            }
        }

        /// <summary>
        /// Request failure and network error show the same network toast and leave the popup open
        /// so that refresh can be retried.
        /// </summary>
        public void OnFailed(int ret, string msg)
        {
            new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("请检查网络");
        }

        public void OnNetworkError()
        {
            new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("请检查网络");
        }

        public override YKPopViewType popViewType
        {
            get
            {
                return YKPopViewType.YKRedemption;
            }
        }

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
                return "redemptionCodeDialog";
            }
        }
    }
}
