/*
 * Drives the account-and-password login form, including an image verification code that appears
 * only after the server asks for one. Typing enables the login button once the account and
 * password are filled, plus the code while its panel is visible. OnLoginIn then calls
 * LoginByPassword with this object as the callback. A failure with code 38 reaches ShowVerifyCode,
 * which reveals the code panel, sets bNeedVerifycode and requests the image through UpdateVCode;
 * the returned bytes go to the view's GIF component. OnShow hides the panel and clears the flag,
 * and OnHide empties all three fields.
 */
using ValleTra.Utils;
using ValleTra.YKUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class YK_LoginSub : LoginService.IRequestCallback
    {
        public YK_LoginSub(YK_signView yK_SignView, ILogin login)
        {
            mViewer = yK_SignView;
            mLogin = login;
            Init();
        }

        void Init()
        {
            // The handler's param is the field given here; RefreshVerficationCode gets
            // VerificationInput so OnRefreshVerifyCode can clear it.
            mViewer.LoginInBtn.SetOnSelected(null, OnLoginIn);
            mViewer.ClearNameBtn.SetOnSelected(mViewer.AccountInput, OnClearText);
            mViewer.ClearPSWDBtn.SetOnSelected(mViewer.PSWDInput, OnClearText);
            mViewer.RefreshVerficationCode.SetOnSelected(mViewer.VerificationInput, OnRefreshVerifyCode);

            mViewer.AccountBtn.SetOnSelected(mViewer.AccountInput, SelectOnInputSelect);
            mViewer.PSWDBtn.SetOnSelected(mViewer.PSWDInput, SelectOnInputSelect);
            mViewer.VerificationBtn.SetOnSelected(mViewer.VerificationInput, SelectOnInputSelect);
            mViewer.ClearVerCode.SetOnSelected(mViewer.VerificationInput, OnClearText);

            // All three fields share OnInputValueChanged, which re-reads every field on each edit.
            mViewer.AccountInput.onValueChange.AddListener(OnInputValueChanged);
            mViewer.PSWDInput.onValueChange.AddListener(OnInputValueChanged);
            mViewer.VerificationInput.onValueChange.AddListener(OnInputValueChanged);

            mViewer.AccountInput.onEndEdit.AddListener(mLogin.OnEndEdit);
            mViewer.PSWDInput.onEndEdit.AddListener(mLogin.OnEndEdit);
            mViewer.VerificationInput.onEndEdit.AddListener(mLogin.OnEndEdit);
        }

        public void OnShow()
        {
            mViewer.ClearNameBtn.gameObject.SetActive(false);
            mViewer.ClearPSWDBtn.gameObject.SetActive(false);
            SetVerifyCode(false);
            mViewer.LoginInImage.color = YKViewHelper.TryParseHtmlString("#403E4FFF");
            mViewer.SignInBtn_Text.color = YKViewHelper.TryParseHtmlString("#6b687a");
            LoginInAcccount(false);

            // Both throttles start at the moment the form is shown, so login and refresh clicks in
            // the first second are refused.
            refreshTime = loginBtnTime = Time.realtimeSinceStartup;
            // Only ShowVerifyCode sets the flag to true; resetting it here means each showing
            // starts without a code requirement.
            bNeedVerifycode = false;
        }
        public void OnHide()
        {
            mViewer.AccountInput.text = string.Empty;
            mViewer.PSWDInput.text = string.Empty;
            mViewer.VerificationInput.text = string.Empty;
        }

        public bool NeedVerifycode { get { return bNeedVerifycode; } }

        /// <summary>
        /// param is the field registered in Init: AccountInput, PSWDInput or VerificationInput.
        /// </summary>
        void OnClearText(object param)
        {
            InputFieldThreeD input = (InputFieldThreeD)param;
            input.text = string.Empty;
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "loginForm", "clear");
        }

        void SelectOnInputSelect(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "loginForm", "inputBox");
            mLogin.OnInputSelect(param);
        }

        /// <summary>
        /// Login needs a non-empty account and password, plus a non-empty code while the panel is
        /// active. Example: account and password typed, panel visible and no code gives false.
        /// </summary>
        void OnInputValueChanged(string str)
        {
            mViewer.ClearNameBtn.gameObject.SetActive(mViewer.AccountInput.text.Length > 0);
            mViewer.ClearPSWDBtn.gameObject.SetActive(mViewer.PSWDInput.text.Length > 0);
            bool is_Login = mViewer.ClearNameBtn.gameObject.activeSelf && mViewer.ClearPSWDBtn.gameObject.activeSelf;
            if (mViewer.VerificationPanel.activeSelf && mViewer.VerificationInput.text.Length == 0)
            {
                is_Login = false;
            }
            LoginInAcccount(is_Login);

        }
        /// <summary>
        /// The UI component, collider and Interactable are switched together; the mViewer guard
        /// makes the call do nothing when there is no view.
        /// </summary>
        void LoginInAcccount(bool enable)
        {
            if (mViewer == null) return;

            mViewer.LoginInUI.enabled = enable;
            if (enable)
            {
                Util.EnableCollider(mViewer.LoginInBtn.gameObject);
                mViewer.LoginInBtn.Interactable = true;

            }
            else
            {
                Util.DisableCollider(mViewer.LoginInBtn.gameObject);
                mViewer.LoginInBtn.Interactable = false;
            }
        }

        public void OnLoginIn(object param)
        {
            // loginBtnTime only moves when a click passes, so rapid clicking keeps being refused
            // until a full second has passed since the last accepted one.
            if (Time.realtimeSinceStartup - loginBtnTime < 1)
            {
                new Toast(YKPageType.LoginPage).Show("点击太快，休息一下", false);
                return;
            }
            loginBtnTime = Time.realtimeSinceStartup;

            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "loginForm", "logIn");
            mLogin.SetErrorTips(string.Empty);
            // The length is counted after Trim, so leading and trailing spaces don't count toward
            // the limit; a 21-character password stops here with no request.
            if (mViewer.PSWDInput.text.Trim().Length > 20)
            {
                mLogin.SetErrorTips("密码不能超过20位");
                return;
            }

            // Without a required code an empty code string is sent. With one, a request goes out
            // only for a non-empty code, and an empty code returns with no message.
            if (!bNeedVerifycode)
            {
                VRServiceManager.GetLoginService().LoginByPassword(mViewer.AccountInput.text, mViewer.PSWDInput.text, string.Empty, this);
            }
            else
            {
                if (mViewer.VerificationInput.text != string.Empty)
                {
                    VRServiceManager.GetLoginService().LoginByPassword(mViewer.AccountInput.text, mViewer.PSWDInput.text, mViewer.VerificationInput.text, this);
                }
            }
        }
        void SetVerifyCode(bool is_SetShow)
        {
            mViewer.VerificationPanel.SetActive(is_SetShow);
            mViewer.AccountNumberVerificationText.SetActive(is_SetShow);
            SetSignTitleBg(is_SetShow);
        }

        /// <summary>
        /// Only the height changes, 91 collapsed and 129 expanded; the width is kept from the
        /// current sizeDelta.
        /// </summary>
        void SetSignTitleBg(bool expand)
        {
            Vector2 vector = mViewer.SignRectTransform.sizeDelta;
            if (!expand)
            {
                vector = new Vector2(vector.x, 91);

            }
            else
            {
                vector = new Vector2(vector.x, 129);

            }
            mViewer.SignRectTransform.sizeDelta = vector;
        }
        /// <summary>
        /// Shows the server message, requests the first code image, then resets refreshTime so the
        /// refresh button is throttled for a second after this automatic request, and focuses the
        /// code field.
        /// </summary>
        public void ShowVerifyCode(string ErrorTisps)
        {
            if (mViewer == null) return;

            DordatorLog.LogInfo("UNITY", "YK_LoginSub.ShowVerifyCode ======== " + ErrorTisps);
            mLogin.ReSetDORDATORTips(false);
            SetVerifyCode(true);
            mLogin.SetErrorTips(ErrorTisps);
            bNeedVerifycode = true;
            VRServiceManager.GetLoginService().UpdateVCode(new YK_LoginWork.YK_VerifyRequestImp(OnSuccessVerify, OnFailedVerify, OnNetworkVerifyError));

            refreshTime = Time.realtimeSinceStartup;
            mLogin.OnInputSelect(mViewer.VerificationInput);

        }
        void OnRefreshVerifyCode(object param)
        {
            // A separate throttle on refreshTime, independent of loginBtnTime. The stale code is
            // cleared before a new image is requested.
            if (Time.realtimeSinceStartup - refreshTime < 1)
            {
                new Toast(YKPageType.LoginPage).Show("点击太快，休息一下", false);
                return;
            }
            InputFieldThreeD input = (InputFieldThreeD)param;
            input.text = string.Empty;
            DordatorLog.LogInfo("UNITY", "YK_LoginSub.OnRefreshVerifyCode clicked");
            VRServiceManager.GetLoginService().UpdateVCode(new YK_LoginWork.YK_VerifyRequestImp(OnSuccessVerify, OnFailedVerify, OnNetworkVerifyError));
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "loginForm", "refresh");
            refreshTime = Time.realtimeSinceStartup;
        }
        public void OnSuccess(object param)
        {
            LoginInAcccount(true);
            mLogin.SetErrorTips(string.Empty);
            mLogin.LoginSuccess();
            DordatorLog.LogInfo("UNITY", "YK_LoginSub.Login Success");

        }

        public void OnFailed(int ret, string msg)
        {
            DordatorLog.LogInfo("UNITY", "YK_LoginSub.LoginCallbackImp:OnFailed:" + ret + ":" + msg);

            // Code 39 shows the message and re-enables login, code 38 switches to code entry, and
            // any other code re-enables login with the server message.
            if (ret == 39)
            {
                OnInsecure(msg);
                return;
            }

            if (ret == 38)
            {
                OnNeedVcode(msg);
                return;
            }
            LoginInAcccount(true);
            mLogin.SetErrorTips(msg);

        }

        public void OnNetworkError()
        {
            DordatorLog.LogInfo("UNITY", "LoginWidget.LoginCallbackImp: OnNetworkError");

            new Toast(YKPageType.LoginPage).Show("网络异常，请检查网络连接", true);
            LoginInAcccount(true);
        }

        void OnInsecure(string msg)
        {
            mLogin.SetErrorTips(msg);
            LoginInAcccount(true);
            DordatorLog.LogInfo("UNITY", "LoginWidgetOnInsecure");

        }

        /// <summary>
        /// Login stays disabled after the code field appears; OnInputValueChanged enables it again
        /// once a code is typed.
        /// </summary>
        void OnNeedVcode(string msg)
        {
            DordatorLog.LogInfo("UNITY", "YK_LoginSub.LoginCallbackImp : OnNeedVcode " + msg);
            ShowVerifyCode(msg);
            LoginInAcccount(false);
        }

        /// <summary>
        /// The as cast yields null for anything that is not a byte[], and that null is still passed
        /// to OnSetVerifyCode.
        /// </summary>
        public void OnSuccessVerify(object param)
        {
            OnSetVerifyCode(param as byte[]);
        }
        /// <summary>
        /// YK_VerifyRequestImp passes only the message here; it is ignored and a fixed toast is
        /// shown.
        /// </summary>
        public void OnFailedVerify(object param)
        {
            new Toast(YKPageType.LoginPage).Show("验证码点击太快，休息一下", false);
            DordatorLog.LogDebug("UNITY", "## GetVertifyCode OnFailed ##");
        }
        public void OnNetworkVerifyError()
        {
            new Toast(YKPageType.LoginPage).Show("验证码返回错误，请检查网络", false);
        }
        /// <summary>
        /// The mViewer guard skips the image update when there is no view.
        /// </summary>
        public void OnSetVerifyCode(byte[] bytes)
        {
            if (mViewer == null) return;

            mViewer.GifImageComponent.SetSourceBytes(bytes, true);
        }

        YK_signView mViewer;
        ILogin mLogin;

        float refreshTime;
        float loginBtnTime;
        bool bNeedVerifycode;
    }
}
