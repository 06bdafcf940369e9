/*
 * Runs a personal "my page" screen that shows the user's account and two membership cards (VR and
 * sport), and routes their buttons to login, logout, phone binding, the cashier, activation-code
 * SMS and free sport membership claims. On show it starts up to two loads in parallel, a user-info
 * refresh (only when logged in) and a VIP-rights fetch, and tracks each in keyValuePairs under
 * keys 0 and 1. InitData waits until every tracked entry reports back, then either fills the view
 * and calls base.OnShow, or opens an error view whose retry re-requests only the failed entries.
 * Asynchronous replies check ViewStatus and, where a token is returned, compare it with the shared
 * token field before acting. is_ConmmonCode lets only one SMS or benefit request run at a time,
 * and is_CodeRedemption resumes code redemption after a login or phone verification finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Passport;
using DORDATOR.LanlaRio;
using ValleTra.GALDELOR;
namespace ValleTra.YKUI
{
	public class MyPageCtrl : YKBaseView, YKLoginManage.IYKLogin, IMyPageBaseCard, VerifyAccountManner.IVerifyAccountManner
	{
		/// <summary>
		/// InitData is only ever run while holding this lock, from the ReFreshUI, Exitlogin and
		/// OnPrepareVipRights callbacks.
		/// </summary>
		private object lockObject = new object();
		/// <summary>
		/// Tag for the error logs written when a tracked load fails or the VIP rights are missing.
		/// </summary>
		private const string myPageLog = "MyPageCtrl_log";
		/// <summary>
		/// Load tracker: key 0 is the user-info refresh (present only when logged in at show time),
		/// key 1 is the VIP-rights fetch; InitData does nothing until every present entry is
		/// loaded.
		/// </summary>
		Dictionary<int, CommonLoad> keyValuePairs = new Dictionary<int, DORDATOR.LanlaRio.CommonLoad>();

		private MyPageView pageView;

		private ViewData data;

		/// <summary>
		/// True when the page is left through the exit button, which already logged its own click;
		/// OnShow resets it to false.
		/// </summary>
		bool is_AutoBtn = false;
		// 打开收银台的类型
		private enum OpenCashierType{
			openVrVip,
			renewVrVip,
			openSportVip,
			renewSportVip,
		}

		public MyPageCtrl() { }

		public override string AbName
		{
			get { return "yk_myVip"; }
		}

		public override string AssetName
		{
			get { return "launcherMyVip"; }
		}

		/// <summary>
		/// Always allows going back; the control_shutdown click is logged only when the exit button
		/// did not start the switch.
		/// </summary>
		public override bool CanSwitchToPreviousPage (bool usedJoystick)
        {
            if (!is_AutoBtn)
            {
				YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "function", "control_shutdown");
			}
			return true;
        }

		/// <summary>
		/// Registers the sport-VIP pop receiver again, because OnHide removed it. It then redraws
		/// from the current login state without re-fetching anything.
		/// </summary>
		public override void OnBack ()
		{
			base.OnBack ();
			VRServiceManager.GetMessageService ().RegisterMessageReceiver ("OnYKGetSportVipPop", OnYKGetSportVipPopData);
			InitView ();
			MyStatistics ();
		}

		/// <summary>
		/// pageView must be taken from the instantiated object before BindEvent, which wires
		/// handlers onto its buttons and scroll views.
		/// </summary>
		public override void OnCreate ()
		{
			OnCreateWithUIAlign();
			pageView = viewGameobject.GetComponent<MyPageView> ();
			BindEvent ();
        }

		private void OnSignOut (object param)
		{
			// Offline: shows a toast and stops here, so no logout dialog appears.
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				new Toast(YKPageType.MyPage).Show ("网络异常，请检查网络连接", false, ToastStyleEnum.Normal);
				return;
			}
			LoginService Instance = VRServiceManager.GetLoginService ();
			// When nobody is logged in, the button does nothing; otherwise a confirm popup gets
			// the head texture, and OnSignOutCall receives its answer.
			if (Instance.IsLogin ()) {
				ShowPopView (YKPopViewType.YKLoginOut, new PopViewData (OnSignOutCall, pageView.UserHeadRawImage.texture));
				YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick("mine_pg", "mine", "logOut");
				YKStatisticMgr.GetInstance ().GetStatisticBase ().OnShowBlock("logoutDialog");
			}
		}

		private void OnSignOutCall(object param) {
			// Any parameter that is not a bool counts as "not logged out", so only a true answer
			// shows the toast and redraws.
			bool isOut = false;
			if (param is bool) {
				isOut = (bool)param;
			}
			if(isOut){
				DordatorLog.LogInfo("UNITY", "### real log out user data ###");
				new Toast(YKPageType.MyPage).Show ("成功登出", false, ToastStyleEnum.Normal);
				InitView ();
			}
		}

		/// <summary>
		/// Passed to the cashier as its return callback. When logged in it refreshes user info
		/// behind a loading animation, which RequestCheckCallback stops; when logged out it just
		/// redraws.
		/// </summary>
		private void OnCheckCallback(object obj) {
			if(VRServiceManager.GetLoginService().IsLogin()) {
				VRServiceManager.GetLoginService().UpdateUserInfo(VRServiceManager.GetLoginService().GetAuthCookie(), new CommonCallback(RequestCheckCallback));
				ScriptManager.GetInstance ().OpeningController.StartLoadingAnimation (false);
			} else {
				InitView ();
			}
		}

		private void RequestCheckCallback(int ret, System.Object param)
		{
			// The animation is stopped before the ViewStatus check, so a reply that arrives after
			// the page hid does not leave it spinning.
			ScriptManager.GetInstance ().OpeningController.StopLoadingAnimation ();
			if (this.ViewStatus != ViewStatus.Show) {
				return;
			}
			if (ret == 0) {
				InitView ();
            } else {
				// ret 41 triggers a logout whose ReExitlogin callback redraws the page; every
				// other nonzero ret only shows a retry toast.
				if (ret == 41) {
					VRServiceManager.GetLoginService ().Logout (new CommonCallback (ReExitlogin));
					return;
				}
				new Toast(YKPageType.MyPage).Show ("请检查网络重试", false, ToastStyleEnum.Normal);
			}
		}
		/**
         * 关闭Launcher程序
         */ 
        private void OnDropOut(object param) {
			YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick ("mine_pg", "function", "shutdown");
			// Set before switching so CanSwitchToPreviousPage skips its control_shutdown click.
			is_AutoBtn = true;
			SwitchToPreviousPage ();
        }

        /**
         * 去登录页面
         */ 

        private void GoLogin(object param) {
			YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick ("mine_pg", "mine", "login");
			// The page passes itself as the login listener; results come back through NotLogin,
			// HasLogin, LoginFailed, LoginSuccessful and LoginSuccessfulExit.
			YKLoginManage yKLoginManage = new YKLoginManage (null,this);
			yKLoginManage.StarAction (false);
        }

		/**
		 * 去绑定手机页面
		 */
		private void BindPhone(object param){
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "mine", "bind");
			// The page passes itself as the verify listener; results come back through
			// VerifySuccessful and VerifyFailed.
			VerifyAccountManner verifyAccountManner = new VerifyAccountManner (this);
			verifyAccountManner.StartAction (false);
		}

        /**
		 * 打开收银台界面
		 */ 
        private void OpenCashier(OpenCashierType type) {
            // A current or overdue member takes the renew branch, and the cashier opens only if
            // VIPStatusNormal passes; blocked accounts get an alert instead. A non-member opens it
            // with no block check.
            PassportUser user = VRServiceManager.GetLoginService().GetPassportUser();
			if (type == OpenCashierType.openVrVip || type == OpenCashierType.renewVrVip) {
				bool isOverdueVRvipTime = user.GetVRVipStatus () == EnumVipStatus.Overdue;
				if (user.IsVRVip () || isOverdueVRvipTime) {
					YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick ("mine_pg", "vip", "VRvipRenew");
					if (VIPStatusNormal (user.GetVRVipStatus ())) {
						// Only openVrVip maps to CashierAction.OpenVip, so a renewVrVip request
						// always passes RenewVip, even in the non-member branch.
						CashierAgent.instance.OpenVipCashier (CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_PERSONAL_INFO, OnCheckCallback, string.Empty, type == OpenCashierType.openVrVip ? CashierAction.OpenVip : CashierAction.RenewVip);
					}
				} else {
					YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick ("mine_pg", "vip", "VRvipNew");
					CashierAgent.instance.OpenVipCashier (CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_PERSONAL_INFO, OnCheckCallback, string.Empty, type == OpenCashierType.openVrVip ? CashierAction.OpenVip : CashierAction.RenewVip);
				}
			} else {
				bool isSportSuperVipStatusOver = user.GetSportSuperVipStatus () == EnumVipStatus.Overdue;
				bool isSportNormalVipStatusOver = user.GetSportNormalVipStatus () == EnumVipStatus.Overdue;
				// Normal sport membership is checked before super, and the block check uses the
				// status of whichever tier matched. Example: an overdue normal tier takes this
				// branch even if the super tier is current.
				if (user.IsSportNormalVip () || isSportNormalVipStatusOver) {
					YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick ("mine_pg", "vip", "SportvipRenew");
					if (VIPStatusNormal (user.GetSportNormalVipStatus ())) {
						CashierAgent.instance.OpenVipCashier (CashierType.SPORT_VIP_CASHIER, CashierSMSPara.FC_Type.VIP_PERSONAL_INFO, OnCheckCallback, string.Empty, type == OpenCashierType.openSportVip ? CashierAction.OpenVip : CashierAction.RenewVip);
					}
				} else if (user.IsSportSuperVip () || isSportSuperVipStatusOver) {
					YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick ("mine_pg", "vip", "SportvipRenew");
					if (VIPStatusNormal (user.GetSportSuperVipStatus ())) {
						CashierAgent.instance.OpenVipCashier (CashierType.SPORT_VIP_CASHIER, CashierSMSPara.FC_Type.VIP_PERSONAL_INFO, OnCheckCallback, string.Empty, type == OpenCashierType.openSportVip ? CashierAction.OpenVip : CashierAction.RenewVip);
					}
				} else {
					YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick ("mine_pg", "vip", "SportvipNew");
					CashierAgent.instance.OpenVipCashier (CashierType.SPORT_VIP_CASHIER, CashierSMSPara.FC_Type.VIP_PERSONAL_INFO, OnCheckCallback, string.Empty, type == OpenCashierType.openSportVip ? CashierAction.OpenVip : CashierAction.RenewVip);
				}
			}
        }

		/// <summary>
		/// Returns false only for BlockTemporary and BlockForever, after showing an alert on the
		/// current page. Every other status returns true, including Overdue.
		/// </summary>
		public bool VIPStatusNormal(EnumVipStatus enumVipStatus) {
			bool flag = false;
			switch (enumVipStatus) {
			case EnumVipStatus.BlockTemporary:
				// Confirming this alert only shows a toast pointing to the app's password change;
				// cancelling does nothing.
				CommonAlertPopData data = new CommonAlertPopData ((obj) => {
					bool isok = (bool)(obj);
					if (isok) {
						new Toast(YKPageType.MyPage).Show ("请前往星云视频App修改密码", false, ToastStyleEnum.Normal);
					}
					return;
				}, null, "您的账号正在被多人共享，会员服务已暂停，修改密码后可正常使用", "修改密码", "取消", true, true);
				YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, data);
				flag = false;
				break;
			case EnumVipStatus.BlockForever:
				CommonAlertPopData blockForever = new CommonAlertPopData (null, null, "您的账号被严重分享，多次警告无效，根据《星云视频会员服务协议》该账号已被永久封禁\t", "知道了", string.Empty, true, true);
				YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, blockForever);
				flag = false;
				break;
			default:
				flag = true;
				break;
			}
			return flag;
		}


		/// <summary>
		/// The type argument is not read; this always opens the VR cashier with OpenVip and skips
		/// the block check.
		/// </summary>
		private void VrCashier(OpenCashierType type) {
            CashierAgent.instance.OpenVipCashier(CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_PERSONAL_INFO, OnCheckCallback, string.Empty, CashierAction.OpenVip);
        }

        /// <summary>
        /// Opens the sport cashier with OpenVip and no block check.
        /// </summary>
        private void SportCashier() {
            CashierAgent.instance.OpenVipCashier(CashierType.SPORT_VIP_CASHIER, CashierSMSPara.FC_Type.VIP_PERSONAL_INFO, OnCheckCallback, string.Empty, CashierAction.OpenVip);
        }

		/**
		 * VR会员激活 
		 	激活码短信兑换
		 */
		bool is_ConmmonCode = true;
		/// <summary>
		/// Set when redemption is paused for login or phone binding, so LoginSuccessfulExit or
		/// VerifySuccessful can resume it; the failure callbacks clear it.
		/// </summary>
		bool is_CodeRedemption = false;
		private void CodeRedemption(bool is_ClickButton = true){
			// A button press logs the click and, when logged in, first refreshes user info so the
			// phone number and VIP status checked next are current. A resume (false) skips both
			// steps.
			if (is_ClickButton)
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "vip", "VRvipCode");
				if (VRServiceManager.GetLoginService().IsLogin())
				{
					VRServiceManager.GetLoginService().UpdateUserInfo(VRServiceManager.GetLoginService().GetAuthCookie(), new CommonCallback(RequestUserInfo));
					ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
				}
				else
				{
					InvokeCodeRedemption();
				}
			}
			else
			{
				InvokeCodeRedemption();
			}

		}

		/// <summary>
		/// Same outcome handling as RequestCheckCallback, except that success continues into
		/// InvokeCodeRedemption and the failure toast is about the redemption SMS.
		/// </summary>
		private void RequestUserInfo(int ret, System.Object param)
		{
			ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
			if (this.ViewStatus != ViewStatus.Show)
			{
				return;
			}
			if (ret == 0)
			{
				InvokeCodeRedemption();
			}
			else
			{
				if (ret == 41)
				{
					VRServiceManager.GetLoginService().Logout(new CommonCallback(ReExitlogin));
					return;
				}
				new Toast(YKPageType.MyPage).Show("激活码兑换短信发送失败，请检查网络后重试", false, ToastStyleEnum.Normal);
			}
		}


		private void InvokeCodeRedemption(){
			// Three checks run in order: logged out leads to a login prompt, a blocked VIP status
			// leads to VIPStatusNormal's alert, and a missing phone leads to a bind prompt. Only a
			// logged-in, unblocked user with a phone gets the SMS request.
			if (!VRServiceManager.GetLoginService().IsLogin()) {
				CommonAlertPopData commonAlertPopData =new CommonAlertPopData (
					delegate(object obj) {
						bool is_next = (bool)(obj);
                        if (is_next){
							// The prompt is closed before login starts; is_CodeRedemption makes a
							// successful login come back into redemption.
							YKPageManager.GetInstance ().GetCurrentBasePage ().CloseCurrentAndShowNext (false);
							is_CodeRedemption = true;
							YKLoginManage yKLoginManage = new YKLoginManage (null, this);
							yKLoginManage.StarAction (false, true);
						} else {
							YKPageManager.GetInstance ().GetCurrentBasePage ().CloseCurrentAndShowNext (false);
						}
					},
					delegate(){
						return;
					},
					null,
					"登录后获取激活码兑换短信",
					"立即登录",
					"取消",
					false,
					true
				);
				YKPageManager.GetInstance ().GetCurrentBasePage ().ShowPopView (YKPopViewType.CommonAlert, commonAlertPopData);
			} else {
				PassportUser user = VRServiceManager.GetLoginService().GetPassportUser();
				if (VIPStatusNormal (user.GetVRVipStatus ())) {
                    if (string.IsNullOrEmpty (user.GetUserPhone ())) {
						CommonAlertPopData commonAlertPopData =new CommonAlertPopData (
							delegate(object obj) {
								bool is_next = (bool)(obj);
								if (is_next){
									// Marks redemption as pending so VerifySuccessful retries it
									// once the phone is bound.
									is_CodeRedemption = true;
									VerifyAccountManner verifyAccountManner = new VerifyAccountManner (this);
									verifyAccountManner.StartAction (false);
								} else {
									YKPageManager.GetInstance ().GetCurrentBasePage ().CloseCurrentAndShowNext (false);
								}
							},
							delegate(){
								return;
							},
							null,
							"绑定手机号后获取激活码兑换短信",
							"立即绑定",
							"取消",
							false,
							true
						);
						YKPageManager.GetInstance ().GetCurrentBasePage ().ShowPopView (YKPopViewType.CommonAlert, commonAlertPopData);
					} else {
						// A second tap while a request is pending is ignored until a reply
						// restores the flag.
						if (is_ConmmonCode) {
							is_ConmmonCode = false;
							token = ProxyServer.Inst.GetToken ();
							// The extra callback also restores is_ConmmonCode, so the gate reopens
							// on that path as well as through PrepareSendSmsForActivationCode.
							CashierAgent.instance.PrepareSendSmsForActivationCode (token, PrepareSendSmsForActivationCode, () => {
								is_ConmmonCode = true;
							});
						}
					}
				}
			}
		}

		private void PrepareSendSmsForActivationCode(uint token, int errorCode){
			// The gate reopens before the ViewStatus check, so a reply that arrives after the page
			// hid still frees it.
			is_ConmmonCode = true;
			if (this.ViewStatus != ViewStatus.Show)
			{
				return;
			}
			// this.token is the shared field and token is the reply's value. Any request started
			// later (VIP rights, benefit, auto-renew) replaces the field, and this reply then
			// counts as a failure.
			if (errorCode == 0 && this.token == token)
			{
				ShowPopView(YKPopViewType.YKRedemption, new PopViewData(new ObjectVoidCallBack(RegisteredCallBack), null));
            }else {
				new Toast(YKPageType.MyPage).Show("激活码兑换短信发送失败，请检查网络后重试", false, ToastStyleEnum.Normal);

			}
		}

		private void RegisteredCallBack(object obj){
			// obj must be an int; 1 redraws the page and then claims the sport membership without
			// logging the getFree click.
			int isOut = (int)obj;
			if (isOut == 1) {
				InitView ();
				SendVip (false);
			}
		}


		/*
		 * 领取VR会员
		 * 体育会员领取
		 */
		private uint token = 0;
		private void SendVip(bool is_Rseat = true)
		{
			if (is_Rseat)
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "vip", "getFree");
			}
			// Repeated taps while a request is pending still log the click but send nothing.
			if (is_ConmmonCode)
			{
				is_ConmmonCode = false;
				token = ProxyServer.Inst.GetToken();
				VRServiceManager.GetLoginService().GetPassportUser().PrepareBenefitAfterOpenVrVip(token, PrepareBenefitAfterOpenVrVip);
            }
        }

		private void PrepareBenefitAfterOpenVrVip(uint token, int errorCode, int param)
        {
			// Reopens the request gate before any check, as in PrepareSendSmsForActivationCode.
			is_ConmmonCode = true;
            if (this.ViewStatus != ViewStatus.Show)
            {
                return;
            }
            if (errorCode == 0 && this.token == token)
            {
				// param from the reply is handed as-is to the sport-VIP pop.
				PopViewData pop = new PopViewData(null, param);
				YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.YKGetSportPop, pop);
			}
			else if (errorCode == 11)
            {
				new Toast(YKPageType.MyPage).Show("当前网络繁忙，请稍候检查体育会员状态", false, ToastStyleEnum.Normal);
			}
			else
			{
				new Toast(YKPageType.MyPage).Show("当前没有可供领取的体育会员，请先购买VR会员后再试", false, ToastStyleEnum.Normal);
			}
		}

		public override void OnHide()
		{
			base.OnHide();

			// Stops the loading animation in case a load is still pending, and removes the
			// receiver added in OnShow or OnBack.
			ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
			VRServiceManager.GetMessageService().UnregisterMessageReceiver("OnYKGetSportVipPop", OnYKGetSportVipPopData);
		}

		public override void OnShow(ViewData data)
		{
			// Starts a fresh load cycle; entries left from an earlier show would otherwise count
			// as already loaded.
			keyValuePairs.Clear ();
			ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
			if (VRServiceManager.GetLoginService().IsLogin()) {
				// Entry 0 is added before its request starts, so ReFreshUI finds it. Logged-out
				// users get no entry 0, and InitData then waits only on the VIP rights.
				keyValuePairs.Add (0, CreatCommonLoad(false, 1));
				VRServiceManager.GetLoginService().UpdateUserInfo(VRServiceManager.GetLoginService().GetAuthCookie(), new CommonCallback(ReFreshUI));
			}
			// Entry 1 starts as not loaded with ret 1 and stays a failure until OnPrepareVipRights
			// records a result.
			keyValuePairs.Add (1, CreatCommonLoad (false, 1));
			GetVipRights ();
			// Stored for InitData, which calls base.OnShow(data) only after every load succeeds.
			this.data = data;
			is_AutoBtn = false;
			is_ConmmonCode = true;
			VRServiceManager.GetMessageService().RegisterMessageReceiver("OnYKGetSportVipPop", OnYKGetSportVipPopData);
        }

        private void OnCBLoginBack(object progress)
        {
            // An empty or non-string cookie logs the user out instead of fetching user info.
            string authCookie = progress as string;
            if (string.IsNullOrEmpty(authCookie))
            {
                VRServiceManager.GetLoginService().Logout(new CommonCallback(ReExitlogin));
                return;
            }

            SystemInfoService sysInfoService = VRServiceManager.GetSystemInfoService();
            string agentType = PlatformManager.GetAgentType();
            string deviceId = sysInfoService.DeviceId;
            string ptid = PlatformManager.GetPTID();
            DordatorLog.LogInfo("MyPageCtrl", string.Format("agentType:{0}，device_id{1}, ptid:{2}", agentType, deviceId, ptid));
            // Device id and ptid come from the platform; the reply goes to
            // RequestBenefitAfterOpenVrVip.
            VRServiceManager.GetLoginService().GetPassportUser().PrepareUserInfo(authCookie, deviceId, ptid, new CommonCallback(RequestBenefitAfterOpenVrVip));
        }

		/// <summary>
		/// Message handler for OnYKGetSportVipPop: refreshes user info when logged in, otherwise
		/// just redraws.
		/// </summary>
		private void OnYKGetSportVipPopData(object data) {
			DordatorLog.LogInfo ("OnYKGetSportVipPopData");
			if (VRServiceManager.GetLoginService().IsLogin()) {
				ScriptManager.GetInstance ().OpeningController.StartLoadingAnimation (false);
				VRServiceManager.GetLoginService().UpdateUserInfo(VRServiceManager.GetLoginService().GetAuthCookie(), new CommonCallback(RequestCheckCallback));
			} else {
				InitView ();
			}
		}


		/// <summary>
		/// Same outcome handling as RequestCheckCallback: ret 0 redraws, ret 41 logs out, and
		/// anything else shows a retry toast.
		/// </summary>
		private void RequestBenefitAfterOpenVrVip(int ret, System.Object param)
        {
        	ScriptManager.GetInstance ().OpeningController.StopLoadingAnimation ();
        	DordatorLog.LogDebug ("RequestBenefitAfterOpenVrVip" + ret);
            if (this.ViewStatus != ViewStatus.Show)
            {
                return;
            }
            if (ret == 0)
            {
                InitView();
            }
            else
            {
                if (ret == 41)
                {
                    VRServiceManager.GetLoginService().Logout(new CommonCallback(ReExitlogin));
                    return;
                }
                new Toast(YKPageType.MyPage).Show("请检查网络重试", false, ToastStyleEnum.Normal);
            }
        }

	    /// <summary>
	    /// Entries always start not loaded; ret defaults to 1, so an entry counts as failed until a
	    /// reply overwrites it.
	    /// </summary>
	    private CommonLoad CreatCommonLoad(bool is_Load = false, int ret = 1) {
	    	CommonLoad commonLoad = new CommonLoad () {
	    		is_Load = false,
	    		ret = ret,
	    	};
	    	return commonLoad;
	    }

		/// <summary>
		/// True only when the entry exists and its ret is 0. A missing entry, such as key 0 for a
		/// user who was logged out at show time, returns false.
		/// </summary>
		private bool GetCommonLoadRet(int goal){
		    CommonLoad commonLoad;
	    	if (keyValuePairs.TryGetValue (goal, out commonLoad)) {
	    		if (commonLoad.ret == 0) {
					return true;
	    		} else {
					return false;
				}
	    	}
			return false;
	    }
		//重新退出登录
		private void ReExitlogin(int ret, System.Object param){
			if (ret == 0) {
				InitView ();
            }
        }
		/**
         * ui刷新回调
         */
		private void Exitlogin(int ret, System.Object param){
			CommonLoad commonLoad;
			// Runs after ReFreshUI saw ret 41. The logout's ret is recorded as entry 0's result,
			// so with ret 41 and then a logout returning 0, entry 0 ends up loaded with 0 and the
			// page can show in the logged-out state.
			if (keyValuePairs.TryGetValue (0, out commonLoad)) {
				commonLoad.is_Load = true;
				commonLoad.ret = ret;
				keyValuePairs [0] = commonLoad;
			}
			lock (lockObject) {
				InitData ();
			}
		}
		/**
         * ui刷新回调
         */
		private void ReFreshUI(int ret, System.Object param){
			// ret 41 does not mark entry 0 as loaded here; Exitlogin does that once the logout
			// completes.
			if (ret == 41){
				VRServiceManager.GetLoginService().Logout(new CommonCallback(Exitlogin));
				return;
			}
			CommonLoad commonLoad;
			if (keyValuePairs.TryGetValue (0, out commonLoad)) {
				commonLoad.is_Load = true;
				commonLoad.ret = ret;
				keyValuePairs [0] = commonLoad;
			}
			lock (lockObject) {
				InitData ();
			}
		}

		/// <summary>
		/// Logs the page view and its three blocks; called after a successful load and on OnBack.
		/// </summary>
		void MyStatistics()
		{
			YKStatisticMgr.GetInstance().GetStatisticBase().OnShowPage("mine_pg");
			YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("mine");
			YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("function");
			YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("vip");
			ScriptManager.GetInstance().PanoramaFilterlMgr.TriggerShowUFOBlock();
		}

		//item页面显示
		private void InitView(){
			// Does nothing before OnCreate has set pageView.
			if (pageView == null)
			{
				return;
			}
			bool isLogin = VRServiceManager.GetLoginService().IsLogin();
			pageView.StartCoroutine(pageView.SetLoginState(isLogin));
			// The head icon is cleared first; InitLoginView sets it again when the user is logged
			// in.
			pageView.UserHeadIcon = null;

			if (isLogin) {
				InitLoginView ();
			} else {
				pageView.UnDisplayPhone ();
				// Logged-out users always see the two non-member cards.
				this.SetCardType (false, false);
			}
		}

		//绑定事件
        private void BindEvent()
        {
			pageView.loginOutButton.SetOnSelected(null, OnSignOut);
			pageView.exitButton.SetOnSelected(null, OnDropOut);
            pageView.loginButton.SetOnSelected(null, GoLogin);
			pageView.bindButton.SetOnSelected(null, BindPhone);

            // The same handlers are attached to both scroll-end and swipe events, so each swipe
            // and each settled scroll logs a rights click.
            pageView.vrpageScroll.scrollView.onScrollEndEvent += VrScrollEnd;
            pageView.sportpageScroll.scrollView.onScrollEndEvent += SportScrollEnd;

			pageView.vrpageScroll.scrollView.onSwiperingEvent += VrScrollEnd;
			pageView.sportpageScroll.scrollView.onSwiperingEvent += SportScrollEnd;
		}

		/// <summary>
		/// Both directions log the same VRvipRights click; neither direction argument changes what
		/// is logged.
		/// </summary>
		void VrScrollEnd(bool moveRight, bool moveDown){
			if (moveRight)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "vip", "VRvipRights");
			}
            else
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "vip", "VRvipRights");
            }
		}

		/// <summary>
		/// Both directions log the same SportvipRights click.
		/// </summary>
		void SportScrollEnd(bool moveRight, bool moveDown){
			if (moveRight)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "vip", "SportvipRights");
            }
            else
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "vip", "SportvipRights");
            }
		}

		//生产视图
		private void InitLoginView() {
			PassportUser user = VRServiceManager.GetLoginService().GetPassportUser();
			pageView.UserName = user.GetUserNickname();
			pageView.UserUID = string.Format("UID：{0}", user.GetUserUid());
			pageView.UserHeadIcon = user.GetUserIcon();
            pageView.UserPhone = user.GetUserPhone();
            pageView.SetVipIcon(user.IsVRVip(), user.IsSportNormalVip(), user.IsSportSuperVip());

			// Overdue members still get the member cards. Example: an overdue super tier with no
			// normal tier makes the sport card the member version.
			bool isOverdueVRvipTime = user.GetVRVipStatus() == EnumVipStatus.Overdue;
			bool isSportSuperVipStatusOver = user.GetSportSuperVipStatus() == EnumVipStatus.Overdue;
			bool isSportNormalVipStatusOver = user.GetSportNormalVipStatus() == EnumVipStatus.Overdue;
			this.SetCardType(user.IsVRVip() || isOverdueVRvipTime, user.IsSportNormalVip() || isSportNormalVipStatusOver || user.IsSportSuperVip() || isSportSuperVipStatusOver);
        }

		/// <summary>
		/// Reads each current card's NodeType and hands it to the replacement card of the same
		/// family before clearing the list, so that state carries over when a card switches between
		/// member and non-member. On the first call the list is empty and nothing carries over.
		/// </summary>
		private void SetCardType(bool is_VrVip, bool is_SportVip) {
			for (int i = 0; i < this.mPageBaseCard.Count; i++) {
				this.mPageBaseCard [i].Uninitialize ();
				if(this.mPageBaseCard [i]._CardType == BaseCardType.VrType || this.mPageBaseCard [i]._CardType == BaseCardType.VrVipType){
					if (is_VrVip) {
						pageView.mVrVipBaseCard.InitializeNodeType (this.mPageBaseCard [i].NodeType);
					} else {
						pageView.mVrBaseCard.InitializeNodeType (this.mPageBaseCard [i].NodeType);
					}
				}else{
					if (is_SportVip) {
						pageView.mSportVipBaseCard.InitializeNodeType (this.mPageBaseCard [i].NodeType);
					} else {
						pageView.mSportBaseCard.InitializeNodeType (this.mPageBaseCard [i].NodeType);
					}
				}
			}

			// The list is rebuilt with the VR card first and the sport card second, and the slide
			// order follows it.
			this.mPageBaseCard.Clear ();
			if (is_VrVip) {
				this.mPageBaseCard.Add (pageView.mVrVipBaseCard);
			} else {
				this.mPageBaseCard.Add (pageView.mVrBaseCard);
			}
			if (is_SportVip) {
				this.mPageBaseCard.Add (pageView.mSportVipBaseCard);
			} else {
				this.mPageBaseCard.Add (pageView.mSportBaseCard);
			}

			myChildSlides.Clear ();
			for (int i = 0; i < this.mPageBaseCard.Count; i++) {
				this.myChildSlides.Add (this.mPageBaseCard[i]);
				// Each card is initialized with this page as its IMyPageBaseCard, which is how
				// SetCurrentType, FirstEvent, SeconEvent and CbPayEvent get called.
				this.mPageBaseCard [i].Initialize (this);
			}
			pageView.slideAnimation.ResetView (myChildSlides);

			return;
		}

		/// <summary>
		/// The two cards currently shown; SetCardType replaces the whole list on every redraw.
		/// </summary>
		private List<MyPageBaseCard> mPageBaseCard = new List<MyPageBaseCard>();

		/// <summary>
		/// The same cards as slides for slideAnimation, kept in the same order.
		/// </summary>
		private List<MyChildSlide> myChildSlides = new List<MyChildSlide>();

		//请求服务器数据
		private void GetVipRights(){
			// Replacing the shared token makes any pending SMS or benefit reply fail its token
			// match.
			token = ProxyServer.Inst.GetToken ();
			//监听ProxyCallback，然后判断结果
			ProxyServer.Inst.PrepareVipRights(token, OnPrepareVipRights);
		}

		private void OnPrepareVipRights(uint token, int errorCode)
		{
			CommonLoad commonLoad;
			// The result is recorded in entry 1 whether or not the token matches, so a stale reply
			// with errorCode 0 counts as success while info stays unchanged.
			if (keyValuePairs.TryGetValue (1, out commonLoad)) {
				commonLoad.is_Load = true;
				commonLoad.ret = errorCode;
				keyValuePairs [1] = commonLoad;
			}
			if(errorCode == 0 && this.token == token)
			{
				// info is replaced only on a matching success; otherwise the previous value,
				// possibly null, is kept.
				info = ProxyServer.Inst.GetVipRights ();
			}
			lock(lockObject){
				InitData ();
			}
		}


		/// <summary>
		/// Null until the first matching successful fetch; InitData treats null as a load error.
		/// </summary>
		DordatorVideo.DynamicqVipRights info;
		private void InitData()
		{
			//防止 异常关闭场景还能回调信息
			if (this.ViewStatus != ViewStatus.Show) {
				return;
			}
			// Any entry not yet loaded ends the call early; the last reply to arrive does the
			// work. Only the first failing entry is logged.
			bool allSucceeded = true;
			foreach (KeyValuePair<int, CommonLoad> commonLoad in keyValuePairs) {
				if (!commonLoad.Value.is_Load) {
					return;
				}
				if (allSucceeded) {
					if (commonLoad.Value.ret != 0) {
						DordatorLog.LogError (myPageLog, String.Format("{1} Error = ({0})",commonLoad.Value.ret, commonLoad.Key));
						allSucceeded = false;
					}
				}
			}
			// Example: logged in, entry 0 ret 0, entry 1 ret 0 with info set: the error view is
			// hidden, both scrolls get their rights, base.OnShow runs and the page draws. A
			// nonzero ret in either entry opens the error view instead.
			ScriptManager.GetInstance ().OpeningController.StopLoadingAnimation ();
			if(allSucceeded){
				if (info != null && pageView != null) {
					HideView (YKViewType.CommonErrorView);
					pageView.vrpageScroll.AddAreaCode (info.vrvip, null);
					pageView.sportpageScroll.AddAreaCode (info.sportvip, null);
					base.OnShow (data);
					InitView ();
					MyStatistics ();
				} else {
					DordatorLog.LogError (myPageLog, "VipRights is null");
					OnTopicNetDataError ();
				}
			}else {
				OnTopicNetDataError ();
            }
        }

		/// <summary>
		/// Hides this view, which stops the loading animation and removes the message receiver,
		/// then opens the common error view with ReloadData as its retry.
		/// </summary>
		private void OnTopicNetDataError()
        {
			//防止 异常关闭场景还能回调信息
			if (this.ViewStatus == ViewStatus.Hide || this.ViewStatus == ViewStatus.Destroy) {
				return;
			}
            OnHide();
            ErrorInfo errorInfo = new ErrorInfo (11, new VoidCallBack (ReloadData));
            ViewData data = new ViewData (errorInfo, YKPageType.None, YKViewType.None);
            OpenView (YKViewType.CommonErrorView, data);
        }

		private void ReloadData()
        {
            HideView(YKViewType.CommonErrorView);
			// Only failed loads are re-requested; entries that succeeded keep ret 0, and InitData
			// reuses them.
			if (!GetCommonLoadRet (1)) {
				keyValuePairs [1] = CreatCommonLoad (false, 1);
				GetVipRights ();
			}
			// A missing entry 0 also lands here. A logged-out user only gets a redraw, and
			// InitData then depends on the VIP-rights reload.
			if(!GetCommonLoadRet (0)){
				DordatorLog.LogInfo ("OnYKGetSportVipPopData");
				if (VRServiceManager.GetLoginService ().IsLogin ()) {
					keyValuePairs [0] = CreatCommonLoad (false, 1);
					ScriptManager.GetInstance ().OpeningController.StartLoadingAnimation (false);
					VRServiceManager.GetLoginService().UpdateUserInfo(VRServiceManager.GetLoginService().GetAuthCookie(), new CommonCallback(ReFreshUI));
				} else {
					InitView ();
				}
			}
        }

		// 登录协议 不能直接删除
		public void NotLogin(){
			
		}

		/// <summary>
		/// Empty; kept to satisfy the IYKLogin interface.
		/// </summary>
		public void HasLogin(){
			
		}

		/// <summary>
		/// Dropping the pending flag stops a later successful login from resuming redemption.
		/// </summary>
		public void LoginFailed(System.Object param){
			is_CodeRedemption = false;
		}

		/// <summary>
		/// Empty; the redraw and any resume happen in LoginSuccessfulExit.
		/// </summary>
		public void LoginSuccessful(System.Object param){
			
		}

		public void LoginSuccessfulExit(System.Object param){
			// Redraws for the new user, then resumes a paused redemption without logging a click
			// or refreshing again.
			InitView ();
			if (is_CodeRedemption) {
				CodeRedemption (false);
				is_CodeRedemption = false;
			}
		}
		// 登录协议 不能直接删除 end

		public void SetCurrentType(BaseCardType baseCardType){
			if (pageView == null) {
				return;
			}
			// Only the focused family's scroll takes collider input and is visible; other card
			// types leave the state unchanged.
			switch (baseCardType)
			{
				case BaseCardType.VrType:
				case BaseCardType.VrVipType:
					{
						pageView.vrpageScroll.mBoxCollider.enabled = true;
						pageView.sportpageScroll.mBoxCollider.enabled = false;
						pageView.sportsVipCanvasGroup.alpha = 0;
						pageView.vrVipCanvasGroup.alpha = 1;
						break;
					}
				case BaseCardType.SportType:
				case BaseCardType.SportVipType:
					{
						pageView.vrpageScroll.mBoxCollider.enabled = false;
						pageView.sportpageScroll.mBoxCollider.enabled = true;
						pageView.sportsVipCanvasGroup.alpha = 1;
						pageView.vrVipCanvasGroup.alpha = 0;
						break;
					}
			}
		}

		/// <summary>
		/// The first button on a card starts activation-code redemption on VR cards and the free
		/// sport-membership claim on sport cards.
		/// </summary>
		public void FirstEvent(BaseCardType baseCardType){
			if (pageView == null) {
				return;
			}
			switch (baseCardType)
			{
				case BaseCardType.VrType:
				case BaseCardType.VrVipType:
					{
						CodeRedemption();
						break;
					}
				case BaseCardType.SportType:
				case BaseCardType.SportVipType:
					{
						SendVip();
						break;
					}
			}
		}

		/// <summary>
		/// The second button opens the cashier. Non-member card types map to the open variants and
		/// member card types to the renew variants.
		/// </summary>
		public void SeconEvent(BaseCardType baseCardType){
			if (pageView == null) {
				return;
			}
			switch (baseCardType)
			{
				case BaseCardType.VrType:
                    {
                        OpenCashier(OpenCashierType.openVrVip);
						break;
					}
				case BaseCardType.VrVipType:
                    {
                        OpenCashier(OpenCashierType.renewVrVip);
						break;
					}
				case BaseCardType.SportType:
                    {
                        OpenCashier(OpenCashierType.openSportVip);
						break;
					}
				case BaseCardType.SportVipType:
                    {
                        OpenCashier(OpenCashierType.renewSportVip);
						break;
					}
			}
		}

		/// <summary>
		/// baseCardType is not read; this always checks the VR membership status. It replaces the
		/// shared token and is not gated by is_ConmmonCode.
		/// </summary>
		public void CbPayEvent(BaseCardType baseCardType){
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "vip", "VRARManage");
			token = ProxyServer.Inst.GetToken ();
			PassportUser user = VRServiceManager.GetLoginService().GetPassportUser();
			if (VIPStatusNormal (user.GetVRVipStatus ())) {
				CashierAgent.instance.PrepareSendSmsForAutoRenew (token, (uint pToken, int ret) => {
					// The reply is used only if no newer token was issued and the page is still
					// shown; otherwise it is dropped with no toast.
					if(pToken == token && this.ViewStatus == ViewStatus.Show){
						if (ret == 0)
						{
							ShowPopView(YKPopViewType.YKCommonRedemption, new PopViewData((object param) =>
							{
							// Once the redemption popup reports back, a logged-in user's info is
							// refreshed so the renewal state shown is current.
							if (VRServiceManager.GetLoginService().IsLogin())
							{
								ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
								VRServiceManager.GetLoginService().UpdateUserInfo(VRServiceManager.GetLoginService().GetAuthCookie(), new CommonCallback(RequestCheckCallback));
							}
							}, null));
						}
						else {
							new Toast(YKPageType.MyPage).Show("管理自动续费短信发送失败，请检查网络后重试", false, ToastStyleEnum.Normal);
						}
					}
				});
			}
		}

		public void VerifySuccessful(object param){
			// Redraws with the bound phone and resumes a redemption that was paused for binding.
			InitView ();
			if (is_CodeRedemption) {
				CodeRedemption (false);
				is_CodeRedemption = false;
			}
		}

		/// <summary>
		/// Dropping the pending flag means a later verification will not resume redemption.
		/// </summary>
		public void VerifyFailed(object param){
			is_CodeRedemption = false;
		}

		public void DataFinish(bool is_OnError){
			// Closes the current popup whatever is_OnError says.
			YKPageManager.GetInstance().GetCurrentBasePage().CloseCurrentAndShowNext(false);
		}

		public override void OnKill ()
		{
			// The head icon is cleared before base.OnKill, and the scroll-end handlers added in
			// BindEvent are removed afterwards.
			pageView.UserHeadIcon = null;
			base.OnKill ();
			pageView.vrpageScroll.scrollView.onScrollEndEvent -= VrScrollEnd;
			pageView.sportpageScroll.scrollView.onScrollEndEvent -= SportScrollEnd;
			mPageBaseCard.Clear ();
			myChildSlides.Clear ();
		}
	}
}
