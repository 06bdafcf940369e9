/*
 * Drives a popup that tells the user an SMS was sent to the logged-in phone number, with a
 * countdown before it can be resent. OnCreate wires each menu button to OnSelected with its list
 * index. Index 0 asks CashierAgent to send the auto-renew SMS again. Any other index goes to the
 * close callback, and then the popup yields to the next one. Showing the popup fills in the phone
 * text, dims and disables the resend button, and starts the countdown. The countdown then calls
 * UpdateAction on each tick and EndAction when it finishes, which re-enables the button.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class CommonRedemptionCtr : YKBasePopView, ICommonCountdown
    {
        private RedemptionView mViewer;

        /// <summary>
        /// Sent with each resend request and compared with the token in the reply; a mismatched
        /// reply is handled like a failed send.
        /// </summary>
        private uint _token = 0;

        private ObjectVoidCallBack loginouCallBack;
        /// <summary>
        /// Alpha for the resend image and label while resend is disabled; enabling restores full
        /// opacity (1).
        /// </summary>
        private float percen = 0.4f;

        protected override void OnCreate()
        {
            mViewer = popViewGameobject.GetComponent<RedemptionView>();
            if (mViewer.menuButtons != null && mViewer.menuButtons.Count > 0)
            {
                for (int i = 0; i < mViewer.menuButtons.Count; i++)
                {
                    // The button's list index is its select parameter, so OnSelected's cases
                    // follow the prefab's button order.
                    mViewer.menuButtons[i].SetOnSelected(i, OnSelected);
                }
            }
        }

        protected void OnSelected(object param)
        {
            int selectType = (int)param;
            switch (selectType)
            {
                case 0://重发
                    CashierAgent.instance.PrepareSendSmsForAutoRenew(_token, PrepareSendSmsForActivationCode);

                    break;
                default:
                    loginouCallBack(selectType);
                    TriggerNextPop();
                    break;
            }
        }

        void PrepareSendSmsForActivationCode(uint token, int errorCode)
        {
            // Only a zero error code with a matching token dims the button again and restarts the
            // countdown; anything else shows a failure toast and leaves the button as it is.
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
                new Toast(YKPageType.MyPage).Show("管理自动续费短信发送失败，请检查网络后重试");
            }

        }

        protected override void OnPopShow(PopViewData data)
        {
            // Kept so that buttons other than resend can report their index to whoever opened the
            // popup.
            loginouCallBack = data.closeCall;
            popViewGameobject.SetActive(true);

            if (mViewer != null)
            {
                mViewer.ShowText = VRServiceManager.GetLoginService().GetPassportUser().GetUserPhone();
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
                int number = (int)param;

                // param is the remaining seconds, e.g. 42 is written into the label as 42.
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
        /// Toggles the collider and the menu button together so the resend button cannot be gazed
        /// at or clicked while disabled; only the alpha of the image and text colors changes.
        /// </summary>
        void PhoneCodeEnale(bool v)
        {
            mViewer.mCommonCountBoxCollider.enabled = v;
            mViewer.mCommonCountYKMenuButton.Enabled = v;

            if (v)
            {
                mViewer.mCommonCountImage.color = ColorUtil.ColorTransparent(mViewer.mCommonCountImage.color, 1);
                mViewer.mCommonCountText.color = ColorUtil.ColorTransparent(mViewer.mCommonCountText.color, 1);
            }
            else
            {
                mViewer.mCommonCountImage.color = ColorUtil.ColorTransparent(mViewer.mCommonCountImage.color, percen);
                mViewer.mCommonCountText.color = ColorUtil.ColorTransparent(mViewer.mCommonCountText.color, percen);
            }

        }

        public override string AbName
        {
            get
            {
                //backButton.backHome prefab 共用的
                return DialogBoxConfig.AssetBundleName;
            }
        }

        public override string AssetName
        {
            get
            {
                return "NewTimeAlertDialog";
            }
        }
    }
}
