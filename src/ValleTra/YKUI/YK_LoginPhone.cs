/*
 * Drives the phone-number login form. The constructor wires the view's buttons and input fields,
 * and what the fields hold decides whether the verification-code and sign-in buttons are enabled.
 * Getting a code takes two requests in a row: CheckPhoneRegisted, then GetPhoneVerifyCodei if the
 * first returns true. A successful second request starts the view's countdown, and this object
 * receives its UpdateAction and EndAction calls. Sign-in goes through LoginByPhone with this
 * object as the request callback, and OnSuccess, OnFailed and OnNetworkError each re-enable the
 * sign-in button. OnShow resets the form state, OnHide clears both fields, and one loginBtnTime
 * throttles both request buttons.
 */
using ValleTra.YKUI;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class YK_LoginPhone : LoginService.IRequestCallback, ICommonCountdown
    {
        /// <summary>
        /// Init subscribes handlers that read mViewer and mLogin, so both are assigned before it
        /// runs.
        /// </summary>
        public YK_LoginPhone(YK_signView yK_SignView, ILogin login)
        {
            mViewer = yK_SignView;
            mLogin = login;
            Init();
        }

        void Init()
        {
            // The first argument of SetOnSelected comes back to the handler as its param: the area
            // and request buttons pass null, while the select and delete handlers get the
            // InputFieldThreeD they act on.
            mViewer.TelephoneAreaBtnBg.SetOnSelected(null, DisplayPhoneArea);
            mViewer.TelephoneAreaBtnBg.SetOnOver(null, DisplayPhoneAreaHover);
            mViewer.TelephoneAreaBtnBg.SetOnOut(null, DisplayPhoneAreaOut);
            mViewer.TelephoneNumberTelephoneBgInput.SetOnSelected(mViewer.TelephoneInput, SelectOnInputSelect);
            mViewer.TelephoneVerificationBgInput.SetOnSelected(mViewer.TelephoneVerificationt, SelectOnInputSelect);
            mViewer.TelephoneDeleteIcon.SetOnSelected(mViewer.TelephoneInput, OnClearText);
            mViewer.TelephoneVerificationDeleteIcon.SetOnSelected(mViewer.TelephoneVerificationt, OnClearText);

            // Both fields share OnInputValueChanged, which re-reads both texts, so an edit in
            // either field recomputes the state of both buttons.
            mViewer.TelephoneInput.onValueChange.AddListener(OnInputValueChanged);
            mViewer.TelephoneInput.onEndEdit.AddListener(mLogin.OnEndEdit);

            mViewer.TelephoneVerificationt.onValueChange.AddListener(OnInputValueChanged);
            mViewer.TelephoneVerificationt.onEndEdit.AddListener(mLogin.OnEndEdit);

            mViewer.TelephoneVerificationBtnBg.SetOnSelected(null, LoginPhoneAred);
            mViewer.TelephoneVerificationBtnBg.SetOnOut(null, OnLoginHoverOut);
            mViewer.TelephoneVerificationBtnBg.SetOnOver(null, OnLoginHover);
            mViewer.TelephoneSignInBtnBg.SetOnSelected(null, OnPhoneLoginIn);
        }

        public void OnShow()
        {
            // While is_First is true, the next area popup is the first since the form was shown;
            // DisplayPhoneArea hands it to PopViewData and then clears it.
            is_First =true;

            mViewer.TelephoneDeleteIcon.gameObject.SetActive(false);
            mViewer.TelephoneVerificationDeleteIcon.gameObject.SetActive(false);
            mViewer.TelephoneSignInImage.color = YKViewHelper.TryParseHtmlString("#403E4FFF");
            mViewer.TelephoneSignInBtnText.color = YKViewHelper.TryParseHtmlString("#6b687a");
            // Both request buttons start disabled and are enabled again only by typing
            // (OnInputValueChanged), by the countdown ending, or by a login callback.
            LoginInPhone(false);
            PhoneCodeEnale(false);
            mViewer.TelephoneBoxCollider.enabled = false;
            // Setting loginBtnTime to now means a click on either request button within one second
            // of showing the form gets the throttle toast.
            definiteTime = loginBtnTime = Time.realtimeSinceStartup;
            // Only SetTelephoneAreaBtnText and this line set is_CanClick back to true, so showing
            // the form again reopens the area button even if an earlier popup never called back.
            is_CanClick = true;
        }

        public void OnHide()
        {
            mViewer.TelephoneInput.text = string.Empty;
            mViewer.TelephoneVerificationt.text = string.Empty;
        }

        void DisplayPhoneArea(object param)
        {
            // is_CanClick stays false from opening the popup until the popup calls
            // SetTelephoneAreaBtnText, so repeated selects cannot stack popups.
            if (is_CanClick)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "loginForm_text", "region", string.Empty);
                YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("region",string.Empty,string.Empty);
                YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.YKPhoneArea, new PopViewData(SetTelephoneAreaBtnText, is_First));
                mLogin.OnEndInput();
                is_First = false;
                is_CanClick =false;
            }
        }

        /// <summary>
        /// Callback handed to the area popup through PopViewData. It re-allows the area button
        /// whatever it receives, but changes the text only for an int: 86 becomes "+86", the form
        /// GetTelephoneAreaText later strips.
        /// </summary>
        void SetTelephoneAreaBtnText(object param)
        {
            is_CanClick=true;
            if (param is int)
            {
                int area = (int)param;
                mViewer.TelephoneNumberTelephoneAreaBtnText.text = $"+{area.ToString()}";
            }
        }

        /// <summary>
        /// Only the alpha of the tips image changes and its RGB is kept: 0.553 when the pointer
        /// leaves, 0.276 on hover.
        /// </summary>
        void DisplayPhoneAreaOut(object param)
        {
            Color tempColor = mViewer.TelephoneNumberTelephoneAreaTipsImage.color;
            tempColor.a =0.553f;
            mViewer.TelephoneNumberTelephoneAreaTipsImage.color = tempColor;
        }
        void DisplayPhoneAreaHover(object param)
        {
            Color tempColor = mViewer.TelephoneNumberTelephoneAreaTipsImage.color;
            tempColor.a =0.276f;
            mViewer.TelephoneNumberTelephoneAreaTipsImage.color = tempColor;
        }

        /// <summary>
        /// Same alpha-only change for the verification button image (0.7 on leave, 1.0 on hover);
        /// PhoneCodeEnale overwrites the whole color, alpha included, until the next hover event.
        /// </summary>
        void OnLoginHoverOut(object param)
        {
            Color tempColor = mViewer.TelephoneVerificationImage.color;
            tempColor.a =0.7f;
            mViewer.TelephoneVerificationImage.color = tempColor;
        }
        void OnLoginHover(object param)
        {
            Color tempColor = mViewer.TelephoneVerificationImage.color;
            tempColor.a =1.0f;
            mViewer.TelephoneVerificationImage.color = tempColor;
        }

        /// <summary>
        /// param is the field registered in Init, so the cast holds for both delete icons.
        /// </summary>
        void OnClearText(object param)
        {
            InputFieldThreeD input = (InputFieldThreeD)param;
            input.text = string.Empty;
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "loginForm_text", "clear");

        }

        void OnInputValueChanged(string str)
        {
            // The code button follows only the phone field, while sign-in needs both fields; each
            // delete icon's visibility serves as that field's non-empty flag. Example: phone "138"
            // and an empty code turn the code button on and leave sign-in off.
            PhoneCodeEnale(mViewer.TelephoneInput.text.Length > 0);
            mViewer.TelephoneDeleteIcon.gameObject.SetActive(mViewer.TelephoneInput.text.Length > 0);
            mViewer.TelephoneVerificationDeleteIcon.gameObject.SetActive(mViewer.TelephoneVerificationt.text.Length > 0);
            bool is_loginin = mViewer.TelephoneDeleteIcon.gameObject.activeSelf && mViewer.TelephoneVerificationDeleteIcon.gameObject.activeSelf;
            LoginInPhone(is_loginin);
        }
        /// <summary>
        /// The UI component, the collider and Interactable are switched together so the three never
        /// disagree.
        /// </summary>
        void LoginInPhone(bool enable)
        {
            mViewer.TelephoneInUI.enabled = enable;
            if (enable)
            {
                Util.EnableCollider(mViewer.TelephoneSignInBtnBg.gameObject);
                mViewer.TelephoneSignInBtnBg.Interactable = true;
            }
            else
            {
                Util.DisableCollider(mViewer.TelephoneSignInBtnBg.gameObject);
                mViewer.TelephoneSignInBtnBg.Interactable = false;
            }
        }

        /// <summary>
        /// Drops the first character, which SetTelephoneAreaBtnText writes as '+', so "+86" gives
        /// "86". Substring(1) throws ArgumentOutOfRangeException on an empty string, so the area
        /// text must hold at least one character.
        /// </summary>
        string GetTelephoneAreaText()
        {
            string phoneArea = mViewer.TelephoneNumberTelephoneAreaBtnText.text;
            phoneArea = phoneArea.Substring(1);
            return phoneArea;
        }
        void LoginPhoneAred(object param)
        {
            // Shares loginBtnTime with OnPhoneLoginIn. With the last accepted click at 10.0 s, a
            // click at 10.6 s gets the toast and leaves the timestamp at 10.0. A click at 11.2 s
            // proceeds and stores 11.2.
            if (Time.realtimeSinceStartup - loginBtnTime < 1)
            {
                new Toast(YKPageType.LoginPage).Show("点击太快，休息一下", false);
                return;
            }
            loginBtnTime = Time.realtimeSinceStartup;

            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "loginForm_text", "vcode");

            // Step one of the code request; YK_CheckPhone routes the outcome to PhoneCheckSucess,
            // PhoneCheckFail or PhoneCheckNet.
            YK_LoginWork.YK_CheckPhone checkCallback = new YK_LoginWork.YK_CheckPhone(PhoneCheckSucess, PhoneCheckFail, PhoneCheckNet);
            VRServiceManager.GetLoginService().CheckPhoneRegisted(GetTelephoneAreaText(), mViewer.TelephoneInput.text, checkCallback);
        }
        /// <summary>
        /// Only a boxed true moves on to GetPhoneAred; false, or any param that is not a bool,
        /// opens registration through mLogin instead.
        /// </summary>
        void PhoneCheckSucess(object param)
        {
            DordatorLog.LogInfo("Login PhoneCheckSucess", "param:{0}", param);
            bool result = false;
            if (param is bool)
            {
                result = (bool)param;

            }
            if (result)
            {
                GetPhoneAred();
            }
            else
            {
                mLogin.OpenRegistered();
            }
        }
        /// <summary>
        /// Step two reads the area and number from the view again at this moment. YK_PhoneGet hands
        /// null to PhoneGetSucess, so success carries no server data.
        /// </summary>
        public void GetPhoneAred()
        {
            YK_LoginWork.YK_PhoneGet callback = new YK_LoginWork.YK_PhoneGet(PhoneGetSucess, PhoneGetFail, PhoneGetNet);

            VRServiceManager.GetLoginService().GetPhoneVerifyCodei(GetTelephoneAreaText(), mViewer.TelephoneInput.text, callback);
        }

        void PhoneCheckFail(int ret, string msg)
        {
            // Code 42 shows the same toast as the local one-second throttle; every other code puts
            // the server message in the error tips.
            if (ret == 42)
            {
                new Toast(YKPageType.LoginPage).Show("点击太快，休息一下", false);
                return;
            }
            mLogin.SetErrorTips(msg);

        }
        void PhoneCheckNet()
        {
            new Toast(YKPageType.LoginPage).Show("网络异常，请检查网络连接", false);
        }
        /// <summary>
        /// Moves focus to the code field, then disables the code button before StartCountdown,
        /// because PhoneCodeEnale does nothing while MCommonCountdown.TaskStatus is true.
        /// </summary>
        void PhoneGetSucess(object param)
        {
            mLogin.SetErrorTips("请查看手机上的短信验证码");
            mLogin.OnInputSelect(mViewer.TelephoneVerificationt);
            PhoneCodeEnale(false);

            mViewer.MCommonCountdown.StartCountdown(this);
        }
        void PhoneGetFail(int ret, string msg)
        {
            // Code 38 replaces the server message with a fixed text; other codes show msg
            // unchanged.
            if (ret == 38)
            {
                mLogin.SetErrorTips("您的账号状态异常，请前往示例视频移动端APP查看");
            }
            else
            {
                mLogin.SetErrorTips(msg);
            }
        }

        void PhoneGetNet()
        {
            new Toast(YKPageType.LoginPage).Show("无网络，请检查后重试", false);
        }
        /// <summary>
        /// Countdown tick, reached through ICommonCountdown since this object is passed to
        /// StartCountdown. param must be a boxed int or the cast throws InvalidCastException; 45
        /// shows "45秒后可重发".
        /// </summary>
        public void UpdateAction(object param)
        {
            int second = (int)param;
            mViewer.TelephoneNumberVerificationBtnText.text = string.Format("{0}秒后可重发", second);

        }

        /// <summary>
        /// Restores the button text and re-enables the code button only if a phone number is still
        /// entered; an empty field leaves it disabled.
        /// </summary>
        public void EndAction(object param)
        {
            if (mViewer == null) return;

            mViewer.TelephoneNumberVerificationBtnText.text = string.Format("获取验证码");
            PhoneCodeEnale(true && mViewer.TelephoneInput.text.Length > 0);
        }

        /// <summary>
        /// Returns at once while the countdown runs, so typing cannot re-enable the button
        /// mid-countdown. Otherwise it sets the image color, text color, collider and UI component
        /// together: light colors when enabled, greyed ones when disabled.
        /// </summary>
        void PhoneCodeEnale(bool is_enable)
        {
            if (mViewer.MCommonCountdown.TaskStatus) return;
            Color ImageColor;
            if (is_enable)
            {
                ColorUtility.TryParseHtmlString("#FFFFFFB2", out ImageColor);

                mViewer.TelephoneNumberVerificationBtnText.color = YKViewHelper.TryParseHtmlString("#FFFFFFFF");
                Util.EnableCollider(mViewer.TelephoneVerificationBtnBg.gameObject);

            }
            else
            {
                ColorUtility.TryParseHtmlString("#7573828D", out ImageColor);
                mViewer.TelephoneNumberVerificationBtnText.color = YKViewHelper.TryParseHtmlString("#DDDDE7FF");
                Util.DisableCollider(mViewer.TelephoneVerificationBtnBg.gameObject);

            }
            mViewer.TelephoneVerificationImage.color = ImageColor;
            mViewer.TelephoneVerificationUI.enabled = is_enable;
        }

        /// <summary>
        /// Records the statistics click, then passes the field given in Init to
        /// mLogin.OnInputSelect.
        /// </summary>
        void SelectOnInputSelect(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "loginForm_text", "inputBox");
            mLogin.OnInputSelect(param);
        }

        #region 手机登录
        public void OnPhoneLoginIn(object param)
        {
            // Same one-second throttle and shared timestamp as LoginPhoneAred, so a sign-in right
            // after a code request is refused too.
            if (Time.realtimeSinceStartup - loginBtnTime < 1)
            {
                new Toast(YKPageType.LoginPage).Show("点击太快，休息一下", false);
                return;
            }
            loginBtnTime = Time.realtimeSinceStartup;

            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "loginForm_text", "logIn");

            // Earlier error text is cleared before sending; OnFailed sets new text if the request
            // fails.
            mLogin.SetErrorTips(string.Empty);
            DordatorLog.LogInfo("UNITY", "Login: OnLoginClick");
            VRServiceManager.GetLoginService().LoginByPhone(GetTelephoneAreaText(), mViewer.TelephoneInput.text, mViewer.TelephoneVerificationt.text,this);
        }

        /// <summary>
        /// LoginByPhone callback: mLogin.LoginSuccess runs first, then the sign-in button is
        /// re-enabled and the tips cleared.
        /// </summary>
        public void OnSuccess(object param)
        {
            mLogin.LoginSuccess();
            LoginInPhone(true);
            mLogin.SetErrorTips(string.Empty);

            DordatorLog.LogInfo("UNITY", "LoginWidget.Login Success");
        }

        public void OnFailed(int ret, string msg)
        {
            DordatorLog.LogInfo("UNITY", "LoginWidget.LoginCallbackImp:OnFailed:" + ret + ":" + msg);
            if (ret == 38)
            {
                mLogin.SetErrorTips("您的账号状态异常，请前往示例视频移动端APP查看");
            }
            else
            {
                mLogin.SetErrorTips(msg);
            }
            // Every failure path re-enables sign-in so the user can retry.
            LoginInPhone(true);
        }

        public void OnNetworkError()
        {
            DordatorLog.LogInfo("UNITY", "LoginWidget.LoginCallbackImp: OnNetworkError");

            new Toast(YKPageType.LoginPage).Show("网络异常，请检查网络连接", false);
            LoginInPhone(true);

        }
        #endregion
        /// <summary>
        /// Assigned once in the constructor; every handler reaches the view and the login host
        /// through these.
        /// </summary>
        YK_signView mViewer;
        ILogin mLogin;

        float definiteTime;
        /// <summary>
        /// Time.realtimeSinceStartup of the last accepted request click, or of OnShow; it ignores
        /// Time.timeScale, so the one-second throttle holds even when game time is paused.
        /// </summary>
        float loginBtnTime;
        bool is_First = true;

        /// <summary>
        /// 防止事件触发事物
        /// </summary>
        bool is_CanClick = true;
    }
}
