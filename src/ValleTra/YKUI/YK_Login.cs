/*
 * Login screen with two modes, account/password and phone/code, driven by a shared YK_signView and
 * the helpers YK_LoginSub and YK_LoginPhone. OnCreate loads the parent and wires the tab toggles.
 * Each OnShow reopens the on-screen keyboard, whose key callbacks edit whichever InputFieldThreeD
 * is currently active, and then selects the phone tab. Switching tabs swaps the visible form and
 * the Passport session for that mode. After a successful login, an account user with no phone is
 * led to phone binding, either through a popup or directly, while other users leave via OnExit;
 * OnHide resets state for the next show.
 */
using Passport;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using ValleTra.GALDELOR;

namespace ValleTra.YKUI
{
	public class YK_Login : YKBaseView, ILogin, VerifyAccountManner.IVerifyAccountManner, ILoginEnd
	{
		private Transform parentTranform;

		private YK_signView mViewer;

		private LoginModuleCtrl loginModuleCtrl;

		private InputFieldThreeD mCurrentActivedInputField;

		private IncomingEvent incomingEvent;

		private YK_LoginSub mLoginSub;

		private YK_LoginPhone mLoginPhone;

		/// <summary>
		/// Cleared by OnExit and restored by ClearInfo; CanSwitchToPreviousPage records the
		/// shutdown statistic only while it is still true.
		/// </summary>
		private bool is_AutoClose = true;

		/// <summary>
		/// True for the account/password form and false for phone; it decides key filtering, Enter
		/// handling, session choice and which success statistic is sent.
		/// </summary>
		private bool is_Account = true;

		/// <summary>
		/// Set from LoginCommonInfo.param in OnShow. When true, a phoneless account goes straight
		/// to binding, and DataFinish leaves the page open.
		/// </summary>
		private bool is_DirectBind;

		/// <summary>
		/// Popup texts for the bind prompt; OnMessage may replace them, and ClearInfo restores
		/// these defaults on hide.
		/// </summary>
		private string showContent = "检测到您还未绑定手机号，为了您的账号安全请绑定手机号";

		private string showconfirm = "立即绑定";

		private string showCancel = "下次再说";

		/// <summary>
		/// Session ids per mode: index 0 for account and index 1 for phone, each created once and
		/// reused on every later switch.
		/// </summary>
		private string[] userAuthentication = new string[2];

		public override string AbName
		{
			get
			{
				return "yk_login";
			}
		}

		public override string AssetName
		{
			get
			{
				return "yk_signIn";
			}
		}

		public override void OnActive()
		{
			viewGameobject.SetActive(value: true);
		}

		public override void OnBack()
		{
			base.OnBack();
		}

		public override void OnCreate()
		{
			parentTranform = LoginHelp.LoadParentObject(ref loginModuleCtrl);
			viewTransform.SetParent(parentTranform.transform, worldPositionStays: true);
			YKViewHelper.SetObjectSelfInit(viewTransform);
			viewTransform.SetAsLastSibling();
			// Reuses a YK_signView already on the prefab and adds one only when it is missing.
			mViewer = viewGameobject.GetComponent<YK_signView>();
			if (mViewer == null)
			{
				mViewer = viewGameobject.AddComponent<YK_signView>();
			}
			AttachEvent();
			mLoginSub = new YK_LoginSub(mViewer, this);
			mLoginPhone = new YK_LoginPhone(mViewer, this);
		}

		public override void OnHide()
		{
			ClearInfo();
			mLoginPhone.OnHide();
			mLoginSub.OnHide();
			viewGameobject.SetActive(value: false);
		}

		private void ClearInfo()
		{
			showContent = "检测到您还未绑定手机号，为了您的账号安全请绑定手机号";
			showconfirm = "立即绑定";
			showCancel = "下次再说";
			if (mCurrentActivedInputField != null)
			{
				SelectInput(mCurrentActivedInputField, bSelected: false);
				mCurrentActivedInputField = null;
			}
			// With every tab toggle off, the next OnShow's InitVariable changes the phone toggle
			// and so fires its listener.
			mViewer.SignInTabGroup.SetAllTogglesOff();
			is_Account = true;
			is_AutoClose = true;
		}

		public override void OnKill()
		{
			base.OnKill();
			loginModuleCtrl.DestoryMask();
			parentTranform = null;
			// Dropping incomingEvent makes the next OnShow build a fresh keyboard event set
			// instead of reopening the keyboard without data.
			incomingEvent = null;
			mLoginSub = null;
			mLoginPhone = null;
		}

		public override void OnShow(ViewData data)
		{
			YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("function", string.Empty, string.Empty);
			EventMgr.TriggerEvent(EventMgr.ShowSportLiveBlock);
			// The first show passes the key callbacks to the keyboard view; later shows reopen it
			// without data and reuse the earlier IncomingEvent.
			if (incomingEvent == null)
			{
				incomingEvent = new IncomingEvent(OnExit, KeyboardPressed, KeyboardLongPressed, Vector3.zero, Vector3.zero);
				incomingEvent.parentTransform = parentTranform;
				OpenView(YKViewType.YKkeyboard, new ViewData(incomingEvent));
			}
			else
			{
				OpenView(YKViewType.YKkeyboard);
			}
			// When content is not LoginCommonInfo, is_DirectBind keeps the value from the previous
			// show and no mask is applied.
			if (data.content is YKLoginPage.LoginCommonInfo)
			{
				YKLoginPage.LoginCommonInfo loginCommonInfo = (YKLoginPage.LoginCommonInfo)data.content;
				if (loginCommonInfo.is_Mask)
				{
					loginModuleCtrl.MaskEffective();
				}
				if (loginCommonInfo.param is bool)
				{
					is_DirectBind = (bool)loginCommonInfo.param;
				}
				else
				{
					is_DirectBind = false;
				}
			}
			InitVariable();
			mLoginPhone.OnShow();
			mLoginSub.OnShow();
			DordatorLog.LogInfo("###Login display###");
		}

		private void InitVariable()
		{
			// Turning on the phone tab fires its onValueChanged listener, which switches to phone
			// mode if the view was in account mode.
			mViewer.SignPhone.GetComponent<Toggle>().isOn = true;
		}

		private void AttachEvent()
		{
			Toggle accountToggle = mViewer.SignAccount.GetComponent<Toggle>();
			mViewer.SignAccount.SetOnSelected(accountToggle, OnTabSelected);
			Toggle phoneToggle = mViewer.SignPhone.GetComponent<Toggle>();
			mViewer.SignPhone.SetOnSelected(phoneToggle, OnTabSelected);
			// Only the true transition matters; the false event raised when a tab is turned off is
			// ignored.
			phoneToggle.onValueChanged.AddListener(delegate(bool selected)
			{
				if (selected)
				{
					OnSwitchLogin(temp: false);
				}
			});
			accountToggle.onValueChanged.AddListener(delegate(bool selected)
			{
				if (selected)
				{
					OnSwitchLogin(temp: true);
				}
			});
		}

		/// <summary>
		/// Records which tab was clicked, then forces it on, leaving the toggle listeners to
		/// perform the actual switch.
		/// </summary>
		private void OnTabSelected(object obj)
		{
			Toggle toggle = obj as Toggle;
			if (toggle.Equals(mViewer.SignPhone.GetComponent<Toggle>()))
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "function", "text", string.Empty);
			}
			else
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "function", "account", string.Empty);
			}
			toggle.isOn = true;
		}

		/// <summary>
		/// Skips the switch when the requested mode is already active, so repeated selections
		/// neither resend statistics nor move focus.
		/// </summary>
		private void OnSwitchLogin(bool temp)
		{
			if (temp != is_Account)
			{
				SwitchLogin(temp);
			}
		}

		/// <summary>
		/// Example: the first switch to phone finds userAuthentication[1] empty, creates a session
		/// and sets it; switching back to account later restores the account session instead of
		/// starting a new one.
		/// </summary>
		private void SwitchLogin(bool is_Temp)
		{
			is_Account = is_Temp;
			mViewer.SignAccount.IsSelect = is_Temp;
			mViewer.SignPhone.IsSelect = !is_Temp;
			if (is_Account)
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("loginForm", string.Empty, string.Empty);
				mViewer.AccountNumber.SetActive(value: true);
				mViewer.PhoneTransform.gameObject.SetActive(value: false);
				if (string.IsNullOrEmpty(userAuthentication[0]))
				{
					userAuthentication[0] = PassportUtil.NewSession();
				}
				PassportUtil.SetSession(userAuthentication[0]);
			}
			else
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("loginForm_text", string.Empty, string.Empty);
				mViewer.AccountNumber.SetActive(value: false);
				mViewer.PhoneTransform.gameObject.SetActive(value: true);
				if (string.IsNullOrEmpty(userAuthentication[1]))
				{
					userAuthentication[1] = PassportUtil.NewSession();
				}
				PassportUtil.SetSession(userAuthentication[1]);
			}
			ReSetStatus();
		}

		private void ReSetStatus()
		{
			mViewer.ErrorTips.gameObject.SetActive(value: false);
			if (is_Account)
			{
				ReSetAccountStatus();
			}
			else
			{
				ReSetTelephoneStatus();
			}
		}

		private void ReSetAccountStatus()
		{
			// When a verification code is required, the tips element is left as it was; otherwise
			// it is shown.
			if (!mLoginSub.NeedVerifycode)
			{
				ReSetDORDATORTips(temp: true);
			}
			OnInputSelect(mViewer.AccountInput);
		}

		private void ReSetTelephoneStatus()
		{
			ReSetDORDATORTips(temp: false);
			OnInputSelect(mViewer.TelephoneInput);
		}

		public void ReSetDORDATORTips(bool temp)
		{
			if (temp)
			{
				mViewer.DORDATORTips.enabled = true;
			}
			else
			{
				mViewer.DORDATORTips.enabled = false;
			}
		}

		/// <summary>
		/// Used as the keyboard's IncomingEvent callback and by the post-login paths; clearing
		/// is_AutoClose keeps CanSwitchToPreviousPage from recording a control shutdown.
		/// </summary>
		private void OnExit(object param)
		{
			is_AutoClose = false;
			SwitchToPreviousPage();
		}

		private void OnBeforeExit()
		{
			// The exit message is queued through RegisterEventAction, while the mask is hidden
			// immediately.
			VRServiceManager.GetGameObjectService().RegisterEventAction(0, delegate
			{
				VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitLoginPanel, null);
			});
			loginModuleCtrl.HideMask();
		}

		public void VerifySuccessful(object param)
		{
		}

		public void VerifyFailed(object param)
		{
		}

		/// <summary>
		/// Only an error-free call acts: it hides the login button view and, unless binding
		/// directly, closes the current page and shows the next one.
		/// </summary>
		public void DataFinish(bool is_OnError)
		{
			if (!is_OnError)
			{
				HideView(YKViewType.YKLoginBtn);
				if (!is_DirectBind)
				{
					YKPageManager.GetInstance().GetCurrentBasePage().CloseCurrentAndShowNext(false);
				}
			}
		}

		public void LoginSuccess()
		{
			if (is_Account)
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "loginForm", "loginSuccess", string.Empty);
			}
			else
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "loginForm_text", "loginSuccess", string.Empty);
			}
			DordatorLog.LogDebug("UNITY", "LoginInSuccess" + VRServiceManager.GetLoginService().IsLogin());
			VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.LoginSucceeded, null);
			new Toast(YKPageType.LoginPage).Show("登录成功", force: false, ToastStyleEnum.Normal);
			// A successful account login whose passport user has no phone number goes to binding;
			// phone logins and accounts that have a phone just exit.
			if (is_Account && string.IsNullOrEmpty(VRServiceManager.GetLoginService().GetPassportUser().GetUserPhone()))
			{
				if (!is_DirectBind)
				{
					CommonAlertPopData param = new CommonAlertPopData(delegate(object obj)
					{
						// The popup result is cast to bool: true starts verification, while false
						// closes the page and exits.
						bool bindNow = (bool)obj;
						if (bindNow)
						{
							VerifyAccountManner verifyAccountManner = new VerifyAccountManner(this);
							verifyAccountManner.StartAction(is_Temp: true);
						}
						else
						{
							YKPageManager.GetInstance().GetCurrentBasePage().CloseCurrentAndShowNext(false);
							OnExit(null);
						}
					}, null, showContent, showconfirm, showCancel, false);
					YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, param);
				}
				else
				{
					VerifyAccountManner verifyAccountManner = new VerifyAccountManner(this);
					verifyAccountManner.StartAction(is_Temp: true);
				}
			}
			else
			{
				OnExit(null);
			}
		}

		/// <summary>
		/// Choosing the already active field does nothing. Otherwise the previous field gets its
		/// collider back and its parent Image hidden, and the new field is activated with the caret
		/// and selection focus at the end of its text, its collider disabled and its parent Image
		/// shown.
		/// </summary>
		public void OnInputSelect(object param)
		{
			InputFieldThreeD inputFieldThreeD = (InputFieldThreeD)param;
			if (!(mCurrentActivedInputField == inputFieldThreeD))
			{
				inputFieldThreeD.ActivateInputField();
				inputFieldThreeD.MoveTextEnd(shift: false);
				if (mCurrentActivedInputField != null)
				{
					SelectInput(mCurrentActivedInputField, bSelected: false);
				}
				mCurrentActivedInputField = inputFieldThreeD;
				inputFieldThreeD.selectionFocusPosition = inputFieldThreeD.text.Length;
				SelectInput(mCurrentActivedInputField, bSelected: true);
			}
		}

		public void OnEndInput()
		{
			if ((bool)mCurrentActivedInputField)
			{
				mCurrentActivedInputField.DeactivateInputField();
			}
		}

		private void SelectInput(InputFieldThreeD input, bool bSelected)
		{
			if (bSelected)
			{
				Util.DisableCollider(input.gameObject);
			}
			else
			{
				Util.EnableCollider(input.gameObject);
			}
			input.transform.parent.GetComponent<Image>().enabled = bSelected;
		}

		/// <summary>
		/// Immediately reactivates the current field after an edit ends, so keyboard input keeps
		/// going to it.
		/// </summary>
		public void OnEndEdit(string str)
		{
			if ((bool)mCurrentActivedInputField)
			{
				mCurrentActivedInputField.ActivateInputField();
				mCurrentActivedInputField.MoveTextEnd(shift: false);
			}
		}

		/// <summary>
		/// A non-empty message gets a leading '*'; an empty one still shows the tip object, with
		/// blank text.
		/// </summary>
		public void SetErrorTips(string errorStr)
		{
			mViewer.ErrorTips.gameObject.SetActive(value: true);
			if (errorStr != string.Empty)
			{
				mViewer.ErrorTips.text = $"*{errorStr}";
			}
			else
			{
				mViewer.ErrorTips.text = errorStr;
			}
		}

		public void OpenRegistered()
		{
			OnEndInput();
			ShowPopView(YKPopViewType.YKPhoneProtocol, new PopViewData(RegisteredCallBack));
		}

		/// <summary>
		/// Anything other than a true bool result is treated as declined.
		/// </summary>
		private void RegisteredCallBack(object obj)
		{
			bool registered = false;
			if (obj is bool)
			{
				registered = (bool)obj;
			}
			if (registered)
			{
				mLoginPhone.GetPhoneAred();
			}
		}

		/// <summary>
		/// Checks only the first character: "5a" matches, "a5" does not.
		/// </summary>
		private bool Is_Numbers(string temp)
		{
			Regex regex = new Regex("^[0-9]");
			return regex.IsMatch(temp);
		}

		/// <summary>
		/// Whole-string check for one or more ASCII letters or digits, case-insensitive.
		/// </summary>
		private bool IsDigitOrNumber(string str)
		{
			return Regex.IsMatch(str, "(?i)^[0-9a-z]+$");
		}

		/// <summary>
		/// Keys are ignored while no field is active. Delete trims the last character, whatever the
		/// caret position.
		/// </summary>
		public void KeyboardPressed(KeyType type, string value)
		{
			if ((bool)mCurrentActivedInputField)
			{
				DordatorLog.LogDebug("UNITY", "Key pressed: type:" + type + " value:" + value + "|");
				if (type == KeyType.Delete && mCurrentActivedInputField.text.Length > 0)
				{
					mCurrentActivedInputField.text = mCurrentActivedInputField.text.Substring(0, mCurrentActivedInputField.text.Length - 1);
				}
				else if (type == KeyType.Charactor)
				{
					// Length guard: with characterLimit 11 and 10 characters typed, a
					// one-character value passes (10 < 10 is false) and fills the field; at 11
					// characters it is refused.
					if (mCurrentActivedInputField.characterLimit - value.Length < mCurrentActivedInputField.text.Length)
					{
						return;
					}
					// Account mode appends anything, except non-alphanumeric input to the
					// verification field; phone mode appends only values that pass Is_Numbers.
					if (is_Account)
					{
						if (mCurrentActivedInputField == mViewer.VerificationInput && !IsDigitOrNumber(value))
						{
							return;
						}
						mCurrentActivedInputField.text += value;
						mCurrentActivedInputField.MoveTextEnd(shift: false);
					}
					else if (Is_Numbers(value))
					{
						mCurrentActivedInputField.text += value;
						mCurrentActivedInputField.MoveTextEnd(shift: false);
					}
				}
				else if (type == KeyType.Enter)
				{
					OnClickEnter();
				}
			}
		}

		/// <summary>
		/// Same as KeyboardPressed, except that account mode appends to every field without the
		/// alphanumeric check on the verification field.
		/// </summary>
		public void KeyboardLongPressed(KeyType type, string value)
		{
			if ((bool)mCurrentActivedInputField)
			{
				DordatorLog.LogDebug("UNITY", "Key pressed: type:" + type + " value:" + value + "|");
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
					if (is_Account)
					{
						mCurrentActivedInputField.text += value;
						mCurrentActivedInputField.MoveTextEnd(shift: false);
					}
					else if (Is_Numbers(value))
					{
						mCurrentActivedInputField.text += value;
						mCurrentActivedInputField.MoveTextEnd(shift: false);
					}
				}
				else if (type == KeyType.Enter)
				{
					OnClickEnter();
				}
			}
		}

		/// <summary>
		/// Enter walks the form. In account mode it moves from account to password, then to
		/// verification only if a code is needed, and it submits from password or verification when
		/// LoginInEnable is on. In phone mode it moves from telephone to code only while
		/// TelephoneBoxCollider is enabled, and it submits from the code field when
		/// TelephoneSignInEnable is on.
		/// </summary>
		private void OnClickEnter()
		{
			if (is_Account)
			{
				if (mCurrentActivedInputField == null)
				{
					OnInputSelect(mViewer.AccountInput);
				}
				else if (mCurrentActivedInputField == mViewer.AccountInput)
				{
					OnInputSelect(mViewer.PSWDInput);
				}
				else if (mCurrentActivedInputField == mViewer.PSWDInput)
				{
					if (mLoginSub.NeedVerifycode)
					{
						OnInputSelect(mViewer.VerificationInput);
					}
					else if (mViewer.LoginInEnable.enabled)
					{
						mLoginSub.OnLoginIn(null);
						DordatorLog.LogInfo("UNITY", "-----> enter to login...");
					}
				}
				else if (mCurrentActivedInputField == mViewer.VerificationInput && mViewer.LoginInEnable.enabled)
				{
					mLoginSub.OnLoginIn(null);
					DordatorLog.LogInfo("UNITY", "-----> enter to login...");
				}
			}
			else if (mCurrentActivedInputField == null)
			{
				OnInputSelect(mViewer.TelephoneInput);
			}
			else if (mCurrentActivedInputField == mViewer.TelephoneInput)
			{
				if (mViewer.TelephoneBoxCollider.enabled)
				{
					OnInputSelect(mViewer.TelephoneVerificationt);
				}
			}
			else if (mCurrentActivedInputField == mViewer.TelephoneVerificationt && mViewer.TelephoneSignInEnable.enabled)
			{
				mLoginPhone.OnPhoneLoginIn(null);
			}
		}

		/// <summary>
		/// Always permits leaving, and OnBeforeExit runs on every call.
		/// </summary>
		public override bool CanSwitchToPreviousPage(bool usedJoystick)
		{
			OnBeforeExit();
			if (is_AutoClose)
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "function", "control_shutdown", string.Empty);
			}
			return true;
		}

		/// <summary>
		/// Takes the texts only when the key matches and the payload has the expected type; other
		/// messages are ignored.
		/// </summary>
		public override void OnMessage(UIMessageData msg)
		{
			if (msg.messageKey == MessageKey.OnLoginPopupContent && msg.messageContent is YK_LoginWork.PopupContentString)
			{
				YK_LoginWork.PopupContentString popupContentString = (YK_LoginWork.PopupContentString)msg.messageContent;
				showContent = popupContentString.showContent;
				showconfirm = popupContentString.showconfirm;
				showCancel = popupContentString.showCancel;
			}
		}
	}
}
