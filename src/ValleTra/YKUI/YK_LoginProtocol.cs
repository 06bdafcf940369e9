/*
 * Shows the login agreement popup and reports the user's choice. OnCreate wires the confirm,
 * cancel and retry buttons. OnPopShow stores the close callback, blocks keyboard clicks, starts
 * loading and requests the agreement through RegisterProtocol. The success callback fills in the
 * text and shows the agree/disagree layout, while both failure callbacks show the retry layout.
 * Confirm and cancel pass true or false to the stored callback, and OnPopHide clears that callback
 * and allows keyboard clicks again.
 */
using System;
using System.Collections.Generic;
using Passport;
using static ValleTra.DordatorVideo;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class YK_LoginProtocol : YKBasePopView
    {
        private YK_LoginProtocolView mView;
        /// <summary>
        /// Set from PopViewData.closeCall on each show and cleared on hide; it receives true for
        /// agree and false for disagree.
        /// </summary>
        private ObjectVoidCallBack loginProtocolCallBack;

        public override string AbName
        {
            get { return "yk_login"; }
        }

        public override string AssetName
        {
            get { return "launcherTipsAgreement"; }
        }

        protected override void OnJoystickClick()
        {
            // A joystick click is recorded under the same disagree statistics key family as the
            // cancel button, with a control-specific name.
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "signUp", "control_disagree",string.Empty);
        }

        protected override void OnCreate()
        {
            // The view component must be on the popup object, because every later handler reads
            // its fields through mView.
            mView = popViewGameobject.GetComponent<YK_LoginProtocolView>();
            popViewTransform.localPosition = Vector3.zero;
            mView.confirmBtn.SetOnSelected(null, ConfirmBtnEvent);
            // The image given here comes back as the handler's argument, which is why the hover
            // handlers cast param to Image.
            mView.confirmBtn.SetOnOver(mView.confirmBtnImage, ConfirmBtnOver);
            mView.confirmBtn.SetOnOut(mView.confirmBtnImage, ConfirmBtnOut);

            mView.cancelBtn.SetOnSelected(null, CancelBtnBtnEvent);
            mView.cancelBtn.SetOnOver(mView.cancelBtnImage, CommonBtnOver);
            mView.cancelBtn.SetOnOut(mView.cancelBtnImage, CommonBtnOut);

            mView.retryBtn.SetOnSelected(null, RetryBtnBtnEvent);
            mView.retryBtn.SetOnOver(mView.retryImage, CommonBtnOver);
            mView.retryBtn.SetOnOut(mView.retryImage, CommonBtnOut);
        }

        protected override void OnPopHide()
        {
            popViewGameobject.SetActive(false);
            loginProtocolCallBack = null;
            // Undoes the BlockKeyboardClick calls made in OnPopShow, so every registered keyboard
            // accepts clicks again.
            List<KeyboardManager.IKeyboard> keyboards = KeyboardManager.GetKeyboards();
            for (int i = 0; i < keyboards.Count; i++)
            {
                keyboards[i].AllowKeyboardClick();
            }
        }

        protected override void OnPopShow(PopViewData data)
        {
            popViewGameobject.SetActive(true);
            loginProtocolCallBack = data.closeCall;
            List<KeyboardManager.IKeyboard> keyboards = KeyboardManager.GetKeyboards();
            for (int i = 0; i < keyboards.Count; i++)
            {
                keyboards[i].BlockKeyboardClick();
            }
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("signUp", string.Empty,string.Empty);
            mView.loadingAnimation.StartLoading();
            // Each show starts a new agreement request. Exactly one of the three callbacks is
            // expected to end the loading animation and pick the layout.
            VRServiceManager.GetLoginService().RegisterProtocol(new YK_LoginWork.YK_PhoneGetArea(OnSuccessProtocol, OnFailedProtocol, OnNetworkProtocol));
        }

        private void ConfirmBtnEvent(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "signUp", "agree", string.Empty);
            // The choice is reported before TriggerNextPop runs.
            loginProtocolCallBack.Invoke(true);
            TriggerNextPop();
        }

        private void CancelBtnBtnEvent(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "signUp", "disagree", string.Empty);
            loginProtocolCallBack.Invoke(false);
            TriggerNextPop();
        }
        
        private void RetryBtnBtnEvent(object param)
        {
            mView.loadingAnimation.StartLoading();
            // Repeats the request made in OnPopShow; the layout switches again only when a
            // callback arrives.
            VRServiceManager.GetLoginService().RegisterProtocol(new YK_LoginWork.YK_PhoneGetArea(OnSuccessProtocol, OnFailedProtocol, OnNetworkProtocol));
        }

        private void ConfirmBtnOver(object param)
        {
            Image tempImage = (Image)param;
            ConfirmButton(tempImage);
        }

        private void ConfirmBtnOut(object param)
        {
            Image tempImage = (Image)param;
            ConfirmButton(tempImage, false);
        }

        private void CommonBtnOver(object param)
        {
            Image tempImage = (Image)param;
            // The cancel and retry buttons share these handlers, so both use the CancelBtnButton
            // colors.
            CancelBtnButton(tempImage);
        }

        private void CommonBtnOut(object param)
        {
            Image tempImage = (Image)param;
            CancelBtnButton(tempImage, false);
        }
		
        void ConfirmButton(Image tempImage, bool isCustom = true)
        {
            // Hover passes isCustom as true and leave passes false, so each state gets its own
            // color.
            if (isCustom)
            {
                tempImage.color = ColorUtil.ParseColor("#FFFFFF99");
            }
            else
            {
                tempImage.color = ColorUtil.ParseColor("#FFFFFFFF");
            }
        }

        void CancelBtnButton(Image tempImage, bool isCustom = true)
        {
            if (isCustom)
            {
                tempImage.color = ColorUtil.ParseColor("#46426099");
            }
            else
            {
                tempImage.color = ColorUtil.ParseColor("#464260FF");
            }
        }

        public void OnSuccessProtocol(System.Object param)
        {
            DateFinish();
            // The text is replaced only when the result is a DynamicqAgreement; otherwise the
            // success layout shows whatever text was already there.
            if (param is DynamicqAgreement)
            {
                DynamicqAgreement tempResult = (DynamicqAgreement)param;
                ViewUtil.SetLableText(mView.agreementText, tempResult.data.content);
            }
            OnNetSucess();
        }

        public void OnFailedProtocol(System.Object param)
        {
            // Failure and network errors end the same way, with loading stopped and the retry
            // layout shown.
            DateFinish();
            OnNetError();
        }

        public void OnNetworkProtocol()
        {
            DateFinish();
            OnNetError();
        }
		
        private void OnNetSucess()
        {
            // OnNetSucess and OnNetError set the same eleven elements to opposite states, so
            // either one fully replaces the other's layout.
            mView.launcherTipsIllustrationsNoNetwork.enabled = false;
            mView.retryImage.enabled = false;
            mView.retryGame.SetActive(false);
            mView.confirmGame.SetActive(true);
            mView.cancelGame.SetActive(true);
            mView.scrollViewPanel.SetActive(true);
            mView.launcherTipsIllustrationsNoNetworkText.enabled = false;
            mView.launcherTipsAgreementBtnText3.enabled = false;
            mView.launcherTipsAgreementTitleText.enabled = true;
            mView.launcherTipsAgreementBtnText1.enabled = true;
            mView.launcherTipsAgreementBtnText2.enabled = true;
        }

        private void OnNetError()
        {
            mView.launcherTipsIllustrationsNoNetwork.enabled = true;
            mView.retryImage.enabled = true;
            mView.retryGame.SetActive(true);
            mView.confirmGame.SetActive(false);
            mView.cancelGame.SetActive(false);
            mView.scrollViewPanel.SetActive(false);
            mView.launcherTipsIllustrationsNoNetworkText.enabled = true;
            mView.launcherTipsAgreementBtnText3.enabled = true;
            mView.launcherTipsAgreementTitleText.enabled = false;
            mView.launcherTipsAgreementBtnText1.enabled = false;
            mView.launcherTipsAgreementBtnText2.enabled = false;
        }

        private void DateFinish()
        {
            mView.loadingAnimation.EndLoading();
        }
    }

    /// <summary>
    /// Holds the scene references for the popup; OnCreate fetches it from the popup object and the
    /// controller drives everything through these fields.
    /// </summary>
    public class YK_LoginProtocolView : MonoBehaviour
    {
        public Text agreementText;
        public Text launcherTipsIllustrationsNoNetworkText;
        public Text launcherTipsAgreementTitleText;
        public Text launcherTipsAgreementBtnText1;
        public Text launcherTipsAgreementBtnText2;
        public Text launcherTipsAgreementBtnText3;
        public Image confirmBtnImage;
        public Image cancelBtnImage;
        public Image retryImage;
        public Image launcherTipsIllustrationsNoNetwork;
        public MenuButton confirmBtn;
        public MenuButton cancelBtn;
        public MenuButton retryBtn;
        public YK_LoadingAnimation loadingAnimation;
        public GameObject confirmGame;
        public GameObject cancelGame;
        public GameObject retryGame;
        public GameObject scrollViewPanel;
    }
}
