/*
 * Drives the phone-binding form. `OnCreate` parents the view under the login object and wires its
 * buttons and inputs. `OnShow` optionally activates the login mask, opens the on-screen keyboard
 * (whose `IncomingEvent` routes key presses back here) and resets the form. The user requests a
 * code, which starts the shared `CommonCountdown` that reports back through `UpdateAction` and
 * `EndAction`. The user then binds: the code is verified, the phone is bound, and user info is
 * refreshed with this object as callback. Each network result is handled inside an Update event
 * action registered with `GameObjectService`.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using ValleTra.YKUI;

namespace ValleTra.GALDELOR
{
    /// <summary>
    /// 控  制   器
    /// </summary>
    public class YK_BindingPhoneCtrl : YKBaseView, ValleTra.YKUI.ICommonCountdown, LoginService.IRequestCallback
    {
        /// <summary>
        /// OnExit sets this false before switching pages, so the control_shutdown statistic in
        /// CanSwitchToPreviousPage is recorded only when the flag is still true. OnHide sets it
        /// back to true.
        /// </summary>
        private bool is_AutoClose = true;
        /// <summary>
        /// Stops the area-code popup from opening again until its callback,
        /// SetTelephoneAreaBtnText, sets this back to true.
        /// </summary>
        private bool is_CanClick = true;

        private Transform parentTranform;
        private LoginModuleCtrl loginModuleCtrl;
        private IncomingEvent incomingEvent;

        private YK_BindingPhoneView mViewer;
        private InputFieldThreeD mCurrentActivedInputField;
        private float definiteTime;

        #region 对外访问接口
        public override string AbName { get { return "yk_login"; } }
        public override string AssetName { get { return "bind"; } }
        #endregion

        /// <summary>
        /// Passed to the area popup. It is true only for the first popup opened after each show.
        /// </summary>
        bool is_First = true;
        /// <summary>
        /// Always allows going back. It first sends the exit message and hides the mask through
        /// OnBeforeExit.
        /// </summary>
        public override bool CanSwitchToPreviousPage(bool usedJoystick)
        {
            if (is_AutoClose)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                    "login_pg",
                    "function",
                    "control_shutdown",
                    string.Empty);
            }
            OnBeforeExit();
            return true;
        }

        public override void OnCreate()
        {
            // LoadParentObject returns the parent transform and also fills loginModuleCtrl through
            // the ref argument, which later calls rely on for the mask.
            parentTranform = LoginHelp.LoadParentObject(ref loginModuleCtrl);
            viewTransform.SetParent(parentTranform.transform, true);

            YKViewHelper.SetObjectSelfInit(viewTransform);
            viewTransform.SetAsLastSibling();

            mViewer = viewGameobject.GetComponent<YK_BindingPhoneView>();

            // InitEvent reads mViewer, so it must run after the view component has been fetched.
            InitEvent();
        }

        #region 控件事件

        private void InitEvent()
        {
            mViewer.telephoneAreaBtnBg.SetOnSelected(null, DisplayPhoneArea);
            // The first argument of SetOnSelected comes back to the handler as its param. The
            // handlers cast it to InputFieldThreeD, so these arguments must be the input fields.
            mViewer.telephoneNumberTelephoneBgInput.SetOnSelected(mViewer.telephoneInput, SelectOnInputSelect);
            mViewer.telephoneVerificationBgInput.SetOnSelected(mViewer.telephoneVerification, SelectOnInputSelect);

            mViewer.telephoneDeleteIcon.SetOnSelected(mViewer.telephoneInput, OnClearText);
            mViewer.telephoneVerificationDeleteIcon.SetOnSelected(mViewer.telephoneVerification, OnClearText);
            // Both fields share one value handler, which recomputes all button states from the
            // current text of both fields.
            mViewer.telephoneInput.onValueChange.AddListener(OnInputValueChanged);
            mViewer.telephoneInput.onEndEdit.AddListener(OnEndEdit);
            mViewer.telephoneVerification.onValueChange.AddListener(OnInputValueChanged);
            mViewer.telephoneVerification.onEndEdit.AddListener(OnEndEdit);

            mViewer.telephoneVerificationBtnBg.SetOnSelected(null, LoginPhoneAred);
            mViewer.telephoneVerificationBtnBg.SetOnOut(null, OnLoginHoverOut);
            mViewer.telephoneVerificationBtnBg.SetOnOver(null, OnLoginHover);

            //绑定
            mViewer.telephoneBindInBtnBg.SetOnSelected(null, OnPhoneLoginIn);
        }

        /// <summary>
        /// 显示区号的显示页面
        /// </summary>
        void DisplayPhoneArea(object param)
        {
            if (is_CanClick)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                    "login_pg",
                    "loginForm_bind",
                    "region",
                    string.Empty);

                YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock(
                    "region",
                    string.Empty, string.Empty);

                // The popup reports the chosen area code back to SetTelephoneAreaBtnText.
                YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.YKPhoneArea, new PopViewData(SetTelephoneAreaBtnText, is_First));
                //关闭键盘
                OnEndInput();

                is_First = false;

                is_CanClick = false;
            }
        }

        /// <summary>
        /// 设置区号的显示
        /// </summary>
        void SetTelephoneAreaBtnText(object param)
        {
            is_CanClick = true;

            // Only an int result changes the label; any other result just re-enables clicks. For
            // example, 86 becomes "+86".
            if (param is int)
            {
                int areaCode = (int)param;
                mViewer.telephoneNumberTelephoneAreaBtnText.text = string.Format("+{0}", areaCode.ToString());
            }
        }

        void OnLoginHoverOut(object param)
        {
            Color color = mViewer.telephoneVerificationImage.color;
            color.a = 1;
            mViewer.telephoneVerificationImage.color = color;
        }

        void OnLoginHover(object param)
        {
            Color color = mViewer.telephoneVerificationImage.color;
            // Hovering dims the send-code image to 70 percent alpha, and hover-out restores full
            // alpha.
            color.a = 0.7f;
            mViewer.telephoneVerificationImage.color = color;
        }

        void OnClearText(object param)
        {
            InputFieldThreeD input_text = (InputFieldThreeD)param;
            input_text.text = string.Empty;

            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                    "login_pg",
                    "loginForm_bind",
                    "clear",
                    string.Empty);
        }

        string GetTelephoneAreaText()
        {
            string strAreaCode = mViewer.telephoneNumberTelephoneAreaBtnText.text;
            //乱用substring(1)能清除+号
            strAreaCode = strAreaCode.Substring(1);
            return strAreaCode;
        }

        private void SelectOnInputSelect(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                    "login_pg",
                    "loginForm_bind",
                    "inputBox",
                    string.Empty);
            OnInputSelect(param);
        }

        private void OnInputValueChanged(string str)
        {
            // The send-code button follows whether a phone number is typed, subject to
            // PhoneCodeEnale's countdown guard.
            PhoneCodeEnale(mViewer.telephoneInput.text.Length > 0);
            mViewer.telephoneDeleteIcon.gameObject.SetActive(mViewer.telephoneInput.text.Length > 0);
            mViewer.telephoneVerificationDeleteIcon.gameObject.SetActive(mViewer.telephoneVerification.text.Length > 0);

            // The bind button is enabled only when both fields have text. This is read back from
            // the delete icons, so they must be updated on the lines above first.
            bool enable = mViewer.telephoneDeleteIcon.gameObject.activeSelf && mViewer.telephoneVerificationDeleteIcon.gameObject.activeSelf;

            LoginInPhone(enable);
        }

        void LoginInPhone(bool enable)
        {
            mViewer.mTelephoneInUI.enabled = enable;
            if (enable)
            {
                // The collider and the Interactable flag are switched together, so a disabled bind
                // button can neither be hit nor used.
                Util.EnableCollider(mViewer.telephoneBindInBtnBg.gameObject);
                mViewer.telephoneBindInBtnBg.Interactable = true;
            }
            else
            {
                Util.DisableCollider(mViewer.telephoneBindInBtnBg.gameObject);
                mViewer.telephoneBindInBtnBg.Interactable = false;
            }

        }

        private void OnInputSelect(object param)
        {
            InputFieldThreeD input = (InputFieldThreeD)param;
            // Selecting the field that is already active does nothing, so the caret and the
            // highlights stay as they are.
            if (mCurrentActivedInputField == input)
            {
                return;
            }
            input.ActivateInputField();
            input.MoveTextEnd(false);
            //取消上一个激活状态
            if (mCurrentActivedInputField != null)
            {
                // Restores the previous field's collider and removes its highlight before the new
                // field is marked.
                SelectInput(mCurrentActivedInputField, false);
            }
            mCurrentActivedInputField = input;
            // Puts the selection focus after the last character, so keyboard input is appended.
            input.selectionFocusPosition = input.text.Length;
            //激活新的输入框
            SelectInput(mCurrentActivedInputField, true);
        }

        public void OnEndInput()
        {
            if (mCurrentActivedInputField != null)
            {
                //取消键盘激活
                mCurrentActivedInputField.DeactivateInputField();
            }
        }
        /// <summary>
        /// 设置输入框选中
        /// </summary>
        private void SelectInput(InputFieldThreeD input, bool bSelected)
        {
            if (bSelected)
            {
                // The active field has its collider off and its parent Image on as a highlight; an
                // inactive field gets its collider back and loses the highlight.
                Util.DisableCollider(input.gameObject);
            }
            else
            {
                Util.EnableCollider(input.gameObject);
            }
            input.transform.parent.GetComponent<Image>().enabled = bSelected;
        }

        /// <summary>
        /// 设置表单错误提示
        /// </summary>
        private void SetErrorTips(string errorStr)
        {
            mViewer.mErrorTips.enabled = true;
            // An empty message still enables the label but shows nothing, which clears an earlier
            // tip. A non-empty message is shown as "*message".
            if (errorStr != string.Empty)
            {
                mViewer.mErrorTips.text = string.Format("*{0}", errorStr);
            }
            else
            {
                mViewer.mErrorTips.text = errorStr;
            }
        }

        void OnEndEdit(string str)
        {
            // Re-activates the current field when editing ends, so on-screen keyboard input keeps
            // going to it.
            if (mCurrentActivedInputField)
            {
                mCurrentActivedInputField.ActivateInputField();
                mCurrentActivedInputField.MoveTextEnd(false);
            }
        }
        #endregion

        /// <summary>
        /// 显示
        /// </summary>
        public override void OnShow(ViewData data)
        {
            // The mask is activated only when the content is LoginCommonInfo with is_Mask set.
            if (data.content is YKLoginPage.LoginCommonInfo)
            {
                if (((YKLoginPage.LoginCommonInfo)data.content).is_Mask)
                {
                    loginModuleCtrl.MaskEffective();
                }
            }
            //初始化键盘事件对象
            if (this.incomingEvent == null)
            {
                this.incomingEvent =
                    new IncomingEvent(OnExit, KeyboardPressed, KeyboardLongPressed);
                this.incomingEvent.parentTransform = parentTranform;

                OpenView(YKViewType.YKkeyboard, new ViewData(incomingEvent, YKPageType.None, YKViewType.None));
            }
            else
            {
                OpenView(YKViewType.YKkeyboard, new ViewData(incomingEvent, YKPageType.None, YKViewType.None));
            }
            viewGameobject.SetActive(true);

            InitShow();
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock(
                "function", string.Empty, string.Empty);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock(
                "loginForm_bind", string.Empty, string.Empty);
        }

        private void InitShow()
        {
            is_First = true;
            mViewer.mErrorTips.enabled = false;
            mViewer.telephoneDeleteIcon.gameObject.SetActive(false);
            mViewer.telephoneVerificationDeleteIcon.gameObject.SetActive(false);
            LoginInPhone(false);

            PhoneCodeEnale(false);
            mViewer.telephoneBoxCollider.enabled = false;

            // Stamping loginBtnTime here means a bind press within one second of the form
            // appearing is rejected as too fast.
            definiteTime = loginBtnTime = Time.realtimeSinceStartup;

            // Focuses the phone field. OnHide has already cleared the active field, so this is not
            // skipped as a reselect.
            OnInputSelect(mViewer.telephoneInput);
            is_CanClick = true;
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public override void OnHide()
        {
            // Clears both fields and the active-field reference, so the next show starts from an
            // empty form.
            mViewer.telephoneInput.text = string.Empty;
            mViewer.telephoneVerification.text = string.Empty;
            mCurrentActivedInputField = null;
            viewGameobject.SetActive(false);
            is_AutoClose = true;
        }

        /// <summary>
        /// 释放
        /// </summary>
        public override void OnKill()
        {
            // The mask is destroyed before the base class kills the view.
            if (loginModuleCtrl)
            {
                loginModuleCtrl.DestoryMask();
            }
            base.OnKill();
            parentTranform = null;
        }

        private void OnExit(object param)
        {
            OnBeforeExit();
            is_AutoClose = false;
            SwitchToPreviousPage();
        }

        void OnBeforeExit()
        {
            // The exit message is sent from an Update event action rather than directly from this
            // call.
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (paramt) =>
            {
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitLoginPanel, null);
            });
        
            if (loginModuleCtrl)
            {
                loginModuleCtrl.HideMask();
            }
        }

        #region 键盘事件
        /// <summary>
        /// Delete removes the last character. A character key is appended only if it fits
        /// characterLimit and its first character is a digit. Enter moves through the form. With a
        /// limit of 11 and 10 characters typed, "1" passes (11−1=10 is not less than 10); with 11
        /// typed it is rejected.
        /// </summary>
        public void KeyboardPressed(KeyType type, string value)
        {
            if (!mCurrentActivedInputField)
            {
                return;
            }
            if (type == KeyType.Delete && mCurrentActivedInputField.text.Length > 0)
            {
                mCurrentActivedInputField.text = mCurrentActivedInputField.text.Substring(0, mCurrentActivedInputField.text.Length - 1);
            }
            else if (type == KeyType.Charactor)
            {
                if (mCurrentActivedInputField.characterLimit -
                    value.Length < mCurrentActivedInputField.text.Length)
                    return;

                if (Is_Numbers(value))
                {
                    mCurrentActivedInputField.text += value;
                    mCurrentActivedInputField.MoveTextEnd(false);
                }
            }
            else if (type == KeyType.Enter)
            {
                OnClickEnter();
            }
        }

        /// <summary>
        /// Long presses act the same as single presses, so holding Delete keeps removing
        /// characters.
        /// </summary>
        public void KeyboardLongPressed(KeyType type, string value)
        {
            if (!mCurrentActivedInputField)
            {
                return;
            }
            if (type == KeyType.Delete && mCurrentActivedInputField.text.Length > 0)
            {
                mCurrentActivedInputField.text = mCurrentActivedInputField.text.Substring(0, mCurrentActivedInputField.text.Length - 1);
            }
            else if (type == KeyType.Charactor)
            {
                if (mCurrentActivedInputField.characterLimit -
                    value.Length < mCurrentActivedInputField.text.Length)
                    return;

                if (Is_Numbers(value))
                {
                    mCurrentActivedInputField.text += value;
                    mCurrentActivedInputField.MoveTextEnd(false);
                }
            }
            else if (type == KeyType.Enter)
            {
                OnClickEnter();
            }
        }

        private void OnClickEnter()
        {
            // Enter moves focus to the phone field, then to the code field if telephoneBoxCollider
            // is enabled, and finally triggers binding if the bind collider is enabled.
            if (mCurrentActivedInputField == null)
            {
                OnInputSelect(mViewer.telephoneInput);
            }
            else if (mCurrentActivedInputField == mViewer.telephoneInput)
            {
                if (mViewer.telephoneBoxCollider.enabled)
                {
                    OnInputSelect(mViewer.telephoneVerification);
                }
            }
            else if (mCurrentActivedInputField == mViewer.telephoneVerification)
            {
                //绑定手机
                if (mViewer.telephoneBindInEnable.enabled)
                {
                    OnPhoneLoginIn(null);
                }
            }
        }

        /// <summary>
        /// Matches only the first character of the value against a digit. rx1 does not affect the
        /// result.
        /// </summary>
        bool Is_Numbers(string temp)
        {
            System.Text.RegularExpressions.Regex rx1 = new System.Text.RegularExpressions.Regex("^[^\x00-\xff]");
            System.Text.RegularExpressions.Regex rx2 = new System.Text.RegularExpressions.Regex("^[0-9]");
            return rx2.IsMatch(temp);
        }
        #endregion

        #region 用户登录（手机号登录）
        /// <summary>
        /// Time of the last accepted bind press, or of the last show. It throttles presses to one
        /// per second.
        /// </summary>
        float loginBtnTime;
        /// <summary>
        /// 短信登录
        /// </summary>
        public void OnPhoneLoginIn(object param)
        {
            //点击过快
            if (Time.realtimeSinceStartup - loginBtnTime < 1)
            {
                new Toast(YKPageType.LoginPage).Show("点击太快，休息一下");
                return;
            }
            loginBtnTime = Time.realtimeSinceStartup;

            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                "login_pg",
                "loginForm_bind",
                "bind",
                string.Empty);
            SetErrorTips(string.Empty);
            // Starts the chain: verify the code, then bind the phone on success, then refresh user
            // info.
            TestLogin.Instance.OnVerifyPhoneCodeSen(mViewer.telephoneVerification.text, OnVerifBindPhoneCode);
        }

        /// <summary>
        /// btoast true means a network toast is shown. Otherwise msg becomes the inline error and
        /// the code field is cleared.
        /// </summary>
        void OnVerifBindPhoneCode(bool result, string msg ,bool btoast)
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (param) =>
            {
                if (result)
                {
                    TestLogin.Instance.OnBindPhone(OnBindPhoneCall);
                }
                else
                {
                    if (btoast)
                    {
                        new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("网络异常，请检查网络连接");
                    }
                    else
                    {
                        SetErrorTips(msg);
                        BindingFailed();
                    }
                }
            });
        }

        private void OnBindPhoneCall(bool result, string msg,bool btoast)
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (param) =>
            {
                if (result)
                {
                    // Passes this object as the request callback, so the result arrives at
                    // OnSuccess, OnFailed or OnNetworkError.
                    VRServiceManager.GetLoginService().UpdateUserInfo(VRServiceManager.GetLoginService().GetAuthCookie(), this);
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                        "login_pg",
                        "loginForm_bind",
                        "bindSuccess",
                        string.Empty);
                }
                else
                {
                    if (btoast)
                    {
                        new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("网络异常，请检查网络连接");
                    }
                    else
                    {
                        SetErrorTips(msg);
                        BindingFailed();
                    }
                }
            });
        }

        /// <summary>
        /// 绑定失败
        /// </summary>
        void BindingFailed()
        {
            mViewer.telephoneVerification.text = string.Empty;
        }
        #endregion

        #region 发送手机验证码
        /// <summary>
        /// Sends the number and area code, then starts the resend countdown without waiting for the
        /// reply. PhoneCodeEnale(false) must come before StartCountdown, because once the
        /// countdown's name is registered PhoneCodeEnale returns without changing anything.
        /// </summary>
        void LoginPhoneAred(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                "login_pg",
                "loginForm_bind",
                "vcode",
                string.Empty);
            TestLogin.Instance.OnGetBindPhone(mViewer.telephoneInput.text, GetTelephoneAreaText(), OnGetBindPhoneCode);

            PhoneCodeEnale(false);
            mViewer.mCommonCountdown.StartCountdown(this);
        }

        private void OnGetBindPhoneCode(bool result, string msg, bool btoast)
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (param) =>
            {
                // Guards against the view having been released before this deferred action runs.
                if (mViewer != null)
                {
                    if (result)
                    {
                        SetErrorTips("请查看手机上的短信验证码");
                        OnInputSelect(mViewer.telephoneVerification);
                    }
                    else
                    {
                        if (btoast)
                        {
                            new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("网络异常，请检查网络连接");
                        }
                        else
                        {
                            SetErrorTips(msg);
                        }
                        // On failure the countdown is ended at once. Its EndAction restores the
                        // label and re-enables the button if a number is present.
                        mViewer.mCommonCountdown.EndCountdown();
                    }
                }
            });
        }
        #endregion

        #region 验证码倒计时管理
        /// <summary>
        /// param is the number of whole seconds left, shown on the send-code button.
        /// </summary>
        public void UpdateAction(object param)
        {
            //秒数倒计时
            int seconds = (int)param;
            mViewer.telephoneNumberVerificationBtnText.text = string.Format("{0}秒后可重发", seconds);
        }

        /// <summary>
        /// Runs after the countdown's registry entry has been removed, so PhoneCodeEnale is no
        /// longer blocked and can re-enable the button when a number is typed.
        /// </summary>
        public void EndAction(object param)
        {
            if (mViewer == null)
            {
                return;
            }
            mViewer.telephoneNumberVerificationBtnText.text = string.Format("获取验证码");

            PhoneCodeEnale(true && mViewer.telephoneInput.text.Length > 0);
        }
        #endregion

        /// <summary>
        /// 验证码按钮可用状态
        /// </summary>
        /// <param name="is_enable"></param>
        void PhoneCodeEnale(bool is_enable)
        {
            // While the countdown's name is registered, every call leaves the button as it is.
            // This keeps it disabled during the resend wait even as the phone text changes.
            if (mViewer.mCommonCountdown.TaskStatus)
            {
                return;
            }
            if (is_enable)
            {
                mViewer.telephoneVerificationImage.color = YKViewHelper.TryParseHtmlString("#FFFFFFFF");
                mViewer.telephoneNumberVerificationBtnText.color = YKViewHelper.TryParseHtmlString("#FFFFFFFF");
            }
            else
            {
                mViewer.telephoneVerificationImage.color = YKViewHelper.TryParseHtmlString("#7573828D");
                mViewer.telephoneNumberVerificationBtnText.color = YKViewHelper.TryParseHtmlString("#DDDDE7FF");
            }

            // The gradient effect and the collider follow the same flag, so a disabled button
            // can't be clicked.
            mViewer.telephoneVerificationUI.enabled = is_enable;

            mViewer.telephoneVerificationBoxCollider.enabled = is_enable;
        }

        /// <summary>
        /// 更新用户信息请求成功
        /// </summary>
        /// <param name="param"></param>
        public void OnSuccess(object param)
        {
            new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("绑定成功");
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.LoginBindSucceeded, null);
            OnExit(null);
        }

        /// <summary>
        /// 更新用户信息请求失败
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="msg"></param>
        public void OnFailed(int ret, string msg)
        {
            new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("用户更新失败");
        }

        /// <summary>
        /// 更新用户信息网络异常
        /// </summary>
        public void OnNetworkError()
        {
            new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("网络异常，请检查网络连接");
        }
    }
}
