/*
 * Runs the email verification step of login. OnShow takes the email address from LoginCommonInfo
 * and opens the number keyboard view with an IncomingEvent that routes key presses here. It then
 * resets the form, asks TestLogin to send a code at once and starts the resend countdown. Keyboard
 * input fills the active InputFieldThreeD, and the confirm button or Enter sends the typed code.
 * On success the page opens the phone binding view with the same info. Service replies are applied
 * in callbacks registered for Update, and each one checks mViewer before touching the UI.
 */
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;
using LitJson;
using VRStandardAssets.Menu;
using static ValleTra.YKUI.YK_LoginWork;
using DG.Tweening;
using System.Text.RegularExpressions;
using ValleTra.GALDELOR;
namespace ValleTra.YKUI{
    public class Yk_EmailCtrl : YKBaseView, ICommonCountdown
    {
        public override string AbName {
            get {
                return "yk_login";
            }
        }

        public override string AssetName {
            get {
                return "email";
            }
        }
        
        private Transform parentTranform;
        private LoginModuleCtrl loginModuleCtrl;
        private string eMail = string.Empty;
        /// <summary>
        /// Info received in OnShow. Its is_Mask flag decides whether the mask is applied, and it is
        /// forwarded to the phone binding view after verification.
        /// </summary>
        private YKLoginPage.LoginCommonInfo tuple;
        /// <summary>
        /// True unless OnExit left the page, and only then does CanSwitchToPreviousPage record the
        /// shutdown click. OnHide sets it back to true.
        /// </summary>
        private bool is_AutoClose = true;
        private IncomingEvent incomingEvent;
        private Yk_EmailView mViewer;
        /// <summary>
        /// Field currently receiving keyboard input. It is null while hidden, so OnInputSelect does
        /// not skip the field on the next show.
        /// </summary>
        private InputFieldThreeD mCurrentActivedInputField;
        private float definiteTime;
        /// <summary>
        /// Realtime seconds of the last accepted confirm press. OnEmaiBind requires at least one
        /// second between presses.
        /// </summary>
        private float loginBtnTime;

        #region 通用逻辑
        // 返回逻辑
        public override bool CanSwitchToPreviousPage(bool usedJoystick)
        {
            // The shutdown click is recorded only when is_AutoClose is true. OnBeforeExit always
            // runs and true is returned, so this method never blocks back navigation.
            if (is_AutoClose)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "function", "control_shutdown", string.Empty);
            }
            OnBeforeExit();
            return true;
        }

        public override void OnCreate()
        {
            // Loads the shared parent and fills loginModuleCtrl by ref for the mask calls in
            // OnShow, OnBeforeExit and OnKill. The view then goes under that parent as its last
            // child.
            parentTranform = LoginHelp.LoadParentObject(ref loginModuleCtrl);
            viewTransform.SetParent(parentTranform.transform, true);
            YKViewHelper.SetObjectSelfInit(viewTransform);
            viewTransform.SetAsLastSibling();
            mViewer = viewGameobject.GetComponent<Yk_EmailView>();
            InitEvent();
        }

        void InitEvent()
        {
            // The input and delete buttons get the input field as their param; the code button and
            // confirm button need none.
            mViewer.mEmailVerificationBgInput.SetOnSelected(mViewer.mEmailVerification, SelectOnInputSelect);
            mViewer.mEmailVerificationDeleteIcon.SetOnSelected(mViewer.mEmailVerification, OnClearText);
            mViewer.mEmailVerification.onValueChange.AddListener(OnInputValueChanged);
            mViewer.mEmailVerification.onEndEdit.AddListener(OnEndEdit);
            mViewer.mEmailVerificationBtnBg.SetOnSelected(null, EmailAred);
            mViewer.mEmailVerificationBtnBg.SetOnOut(null, OnEmaiHoverOut);
            mViewer.mEmailVerificationBtnBg.SetOnOver(null, OnEmailHover);
            mViewer.mEmailBindInBtnBg.SetOnSelected(null, OnEmaiBind);
        }

        /// <summary>
        /// The delete icon and confirm button are available only while the field holds text, so an
        /// empty code cannot be submitted by button or Enter.
        /// </summary>
        void OnInputValueChanged(string str)
        {
            bool enable = mViewer.mEmailVerification.text.Length > 0;
            mViewer.mEmailVerificationDeleteIcon.gameObject.SetActive(enable);
            EmaiLBindUI(enable);
        }

        /// <summary>
        /// Switches the confirm button's gradient, collider and interactable state together.
        /// KeyboardPressed checks that collider's enabled flag before handling Enter.
        /// </summary>
        void EmaiLBindUI(bool enable)
        {
            mViewer.mEmailInUI.enabled = enable;
            if (enable)
            {
                mViewer.mEmailBindInEnable.enabled = true;
                mViewer.mEmailBindInBtnBg.Interactable = true;
            }
            else
            {
                mViewer.mEmailBindInEnable.enabled = false;
                mViewer.mEmailBindInBtnBg.Interactable = false;
            }
        }

        void SelectOnInputSelect(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "mail_verify", "inputBox", string.Empty);
            OnInputSelect(param);
        }

        /// <summary>
        /// Reselecting the active field returns at once. Otherwise the new field is activated with
        /// the caret at the end, the previous field is deselected, and the new one is marked
        /// selected.
        /// </summary>
        void OnInputSelect(object param)
        {
            InputFieldThreeD recipient = (InputFieldThreeD)param;
            if (mCurrentActivedInputField == recipient)
            {
                return;
            }
            recipient.ActivateInputField();
            recipient.MoveTextEnd(false);
            if (mCurrentActivedInputField != null)
            {
                SelectInput(mCurrentActivedInputField, false);
            }
            mCurrentActivedInputField = recipient;
            mCurrentActivedInputField.selectionFocusPosition = mCurrentActivedInputField.text.Length;
            SelectInput(mCurrentActivedInputField, true);
        }

        /// <summary>
        /// Selecting calls Util.DisableCollider on the field and deselecting calls
        /// Util.EnableCollider. The parent's Image serves as the highlight frame.
        /// </summary>
        private void SelectInput(InputFieldThreeD input, bool bSelected)
        {
            if (bSelected)
            {
                Util.DisableCollider(input.gameObject, false);
            }
            else
            {
                Util.EnableCollider(input.gameObject, false);
            }
            input.transform.parent.GetComponent<Image>().enabled = bSelected;
        }

        /// <summary>
        /// Shows the tip label in every case. A non-empty message gets a leading asterisk, so "x"
        /// shows "*x", and an empty one blanks the label.
        /// </summary>
        void SetErrorTips(string errorStr)
        {
            mViewer.mErrorTips.enabled = true;
            if (errorStr != string.Empty)
            {
                mViewer.mErrorTips.text = string.Format("*{0}", errorStr);
            }
            else
            {
                mViewer.mErrorTips.text = errorStr;
            }
        }

        /// <summary>
        /// Reactivates the active field when editing ends, so keyboard input keeps going to it with
        /// the caret at the end.
        /// </summary>
        void OnEndEdit(string str)
        {
            if (mCurrentActivedInputField)
            {
                mCurrentActivedInputField.ActivateInputField();
                mCurrentActivedInputField.MoveTextEnd(false);
            }
        }

        // 清空文字
        void OnClearText(object param)
        {
            InputFieldThreeD active = (InputFieldThreeD)param;
            active.text = string.Empty;
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "mail_verify", "clear", string.Empty);
        }

        /// <summary>
        /// 隐藏页面
        /// </summary>
        public override void OnHide()
        {
            // Clearing the text and mCurrentActivedInputField lets InitShow select the field fresh
            // on the next show.
            viewGameobject.SetActive(false);
            mViewer.mEmailVerification.text = string.Empty;
            mCurrentActivedInputField = null;
            is_AutoClose = true;
        }
        /// <summary>
        /// 关闭页面
        /// </summary>
        public override void OnKill()
        {
            base.OnKill();
            // The mask is destroyed only when loginModuleCtrl was found in OnCreate.
            if (loginModuleCtrl)
            {
                loginModuleCtrl.DestoryMask();
            }
            parentTranform = null;
        }
        /// <summary>
        /// 展示页面
        /// </summary>
        public override void OnShow(ViewData data)
        {
            // Without a LoginCommonInfo, the error is logged, eMail keeps its earlier value, and
            // showing continues.
            if (data.content is YKLoginPage.LoginCommonInfo)
            {
                tuple = (YKLoginPage.LoginCommonInfo)data.content;
                // tuple.param must hold a string, which is the address to display.
                eMail = (string)tuple.param;
                if (tuple.is_Mask)
                {
                    //逻辑包遮罩赋值
                    loginModuleCtrl.MaskEffective();
                }
            }
            else
            {
                DordatorLog.LogError("必须传EmailEvent事件");
            }
            // 打开数字键盘
            if (incomingEvent == null)
            {
                // The IncomingEvent is created once and reused on later shows. It routes exit, key
                // press and long press from the keyboard view to this page.
                incomingEvent = new IncomingEvent(OnExit, KeyboardPressed, KeyboardLongPressed);
                incomingEvent.parentTransform = parentTranform;
                OpenView(YKViewType.YKkeyboard, new ViewData(incomingEvent));
            }
            else
            {
                OpenView(YKViewType.YKkeyboard, new ViewData(incomingEvent));
            }
            viewGameobject.SetActive(true);
            InitShow();

            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("function", string.Empty, string.Empty);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("mail_verify", string.Empty, string.Empty);
        }

        void InitShow()
        {
            mViewer.mErrorTips.enabled = false;
            mViewer.mEmailText.text = eMail;
            mViewer.mEmailVerificationDeleteIcon.gameObject.SetActive(false);
            EmaiLBindUI(false);
            // Both times start at show time, so a confirm press within one second of showing is
            // refused as too fast.
            definiteTime = loginBtnTime = Time.realtimeSinceStartup;
            // Selecting the code field here gives keyboard input a target right away.
            OnInputSelect(mViewer.mEmailVerification);
            // A code is requested every time the page shows, not only when the button is pressed.
            StartClickEmailcode();
        }
        void StartClickEmailcode()
        {
            // The code button is dimmed and its collider disabled before the request. EndAction
            // enables it again when the countdown finishes or a failed request ends it early.
            EmailCodeEnale(false);
            mViewer.mCommonCountdown.StartCountdown(this);
            TestLogin.Instance.GetEmail(OnGetVerifyCode);
        }
        void EmailAred(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "mail_verify", "vcode", string.Empty);
            StartClickEmailcode();
        }
        public void OnGetVerifyCode(bool result, string msg, bool btoast)
        {
            // On failure, btoast chooses a network toast over showing msg. Ending the countdown
            // re-enables the code button through EndAction.
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, delegate (object param)
            {
                if (mViewer != null)
                {
                    if (result)
                    {
                        SetErrorTips("请查看邮箱里的短信验证码");
                    }
                    else
                    {
                        if (btoast)
                        {
                            new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("网络异常，请检查网络连接", false, ToastStyleEnum.Normal);
                        }
                        else
                        {
                            SetErrorTips(msg);
                        }
                        mViewer.mCommonCountdown.EndCountdown();
                    }                    
                }
            });
        }

        /// <summary>
        /// Sets the enabled or dimmed look of the code button; colors, collider and gradient switch
        /// together.
        /// </summary>
        void EmailCodeEnale(bool is_enable)
        {
            if (is_enable)
            {
                mViewer.mEmailVerificationImage.color = YKViewHelper.TryParseHtmlString("#FFFFFFFF");
                mViewer.mEmailVerificationBtnText.color = YKViewHelper.TryParseHtmlString("#FFFFFFFF");
            }
            else
            {
                mViewer.mEmailVerificationImage.color = YKViewHelper.TryParseHtmlString("#7573828D");
                mViewer.mEmailVerificationBtnText.color = YKViewHelper.TryParseHtmlString("#DDDDE7FF");
            }
            mViewer.mEmailVerificationEnable.enabled = is_enable;
            mViewer.mEmailVerificationUI.enabled = is_enable;
        }



        /// <summary>
        /// Countdown tick from CommonCountdown. param is the remaining whole seconds shown on the
        /// button, so 42 shows "42秒后可重发".
        /// </summary>
        public void UpdateAction(object param)
        {
            int time = (int)param;
            mViewer.mEmailVerificationBtnText.text = string.Format("{0}秒后可重发", time);
        }

        /// <summary>
        /// Called when the countdown finishes. It may run after the view is gone, so mViewer is
        /// checked first.
        /// </summary>
        public void EndAction(object param)
        {
            if (mViewer == null)
            {
                return;
            }
            mViewer.mEmailVerificationBtnText.text = string.Format("获取验证码");
            EmailCodeEnale(true);
        }

        /// <summary>
        /// Keyboard exit. It clears is_AutoClose before going back, so the shutdown click is not
        /// recorded for this exit.
        /// </summary>
        void OnExit(object param)
        {
            OnBeforeExit();
            is_AutoClose = false;
            SwitchToPreviousPage();
        }

        /// <summary>
        /// Posts OnExitLoginPanel from an Update callback, while the mask is hidden immediately.
        /// </summary>
        void OnBeforeExit()
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, delegate (object paramt)
            {
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitLoginPanel, null);
            });
            loginModuleCtrl.HideMask();
        }
        #endregion


        #region 校验
        public void OnEmaiBind(object param)
        {
            // Throttle example: with loginBtnTime at 10.0, a press at 10.6 gives 0.6, which is
            // under 1, so it is refused and loginBtnTime stays 10.0. A press at 11.2 passes and
            // sets loginBtnTime to 11.2.
            if (Time.realtimeSinceStartup - loginBtnTime < 1)
            {
                new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("点击太快，休息一下", false, ToastStyleEnum.Normal);
                return;
            }
            loginBtnTime = Time.realtimeSinceStartup;
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "mail_verify", "ok", string.Empty);
            // Clears any previous tip before sending the typed code.
            SetErrorTips(string.Empty);
            TestLogin.Instance.OnVerifyEmailCodeSent(mViewer.mEmailVerification.text, OnVerifyCode);
        }

        public void OnVerifyCode(bool result, string msg, bool btoast)
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, delegate (object param)
            {
                if (mViewer != null)
                {
                    if (result)
                    {
                        new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("验证成功", false, ToastStyleEnum.Normal);
                        // is_Mask is cleared on the shared info, so the phone binding view
                        // receives it with the mask flag off. The email risk view is then hidden.
                        tuple.is_Mask = false;
                        OpenView(YKViewType.YKBindPhone, new ViewData(tuple));
                        HideView(YKViewType.YKEmailRisk);
                        YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "mail_verify", "verifySuccess", string.Empty);
                    }
                    else
                    {
                        if (btoast)
                        {
                            new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("网络异常，请检查网络连接", false, ToastStyleEnum.Normal);
                        }
                        else
                        {
                            SetErrorTips(msg);
                        }
                    }
                    
                }
            });
        }

        void OnEmaiHoverOut(object param)
        {
            // Leaving the button restores alpha 1 and hovering lowers it to 0.7, keeping the RGB,
            // so this works on both the enabled and dimmed colors.
            Color backColor = mViewer.mEmailVerificationImage.color;
            backColor.a = 1f;
            mViewer.mEmailVerificationImage.color = backColor;
        }

        void OnEmailHover(object param)
        {
            Color backColor = mViewer.mEmailVerificationImage.color;
            backColor.a = 0.7f;
            mViewer.mEmailVerificationImage.color = backColor;
        }
        #endregion

        #region 数字键盘
        /// <summary>
        /// 键盘回调函数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public void KeyboardPressed(KeyType type, string value)
        {
            // With no active field there is no input target, so every key is ignored.
            if (!mCurrentActivedInputField)
            {
                return;
            }

            // Delete drops the last character; on empty text it does nothing.
            if (type == KeyType.Delete && mCurrentActivedInputField.text.Length > 0)
            {
                mCurrentActivedInputField.text = mCurrentActivedInputField.text.Substring(0, mCurrentActivedInputField.text.Length - 1);
            }
            else if (type == KeyType.Charactor)
            {
                // Rejects input that would exceed characterLimit. With a limit of 6 and text
                // length 6, adding "1" gives 6 - 1 = 5 < 6, so it is refused. At length 5, 5 < 5
                // is false, so it is appended.
                if (mCurrentActivedInputField.characterLimit - value.Length < mCurrentActivedInputField.text.Length)
                {
                    return;
                }
                // Only values whose first character is a digit 0 to 9 are appended.
                if (Is_Numbers(value))
                {
                    mCurrentActivedInputField.text = mCurrentActivedInputField.text + value;
                    mCurrentActivedInputField.MoveTextEnd(false);
                }
            }
            else if (type == KeyType.Enter && mViewer.mEmailBindInEnable.enabled)
            {
                OnClickEnter();
            }
        }

        /// <summary>
        /// A long press handles keys exactly as a normal press does.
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
                if (mCurrentActivedInputField.characterLimit - value.Length < mCurrentActivedInputField.text.Length)
                {
                    return;
                }
                if (Is_Numbers(value))
                {
                    mCurrentActivedInputField.text = mCurrentActivedInputField.text + value;
                    mCurrentActivedInputField.MoveTextEnd(false);
                }
            }
            else if (type == KeyType.Enter && mViewer.mEmailBindInEnable.enabled)
            {
                OnClickEnter();
            }
        }


        private void OnClickEnter()
        {
            OnEmaiBind(null);
        }

        /// <summary>
        /// True when temp starts with a character 0 to 9, so "7" gives true and "a" gives false.
        /// </summary>
        bool Is_Numbers(string temp)
        {
            Regex regex = new Regex(@"^[^\x00-\xff]");
            Regex regex2 = new Regex(@"^[0-9]");
            return regex2.IsMatch(temp);
        }
        #endregion
    }
}
