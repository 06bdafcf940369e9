/*
 * Keeps the signed-in passport user's auth cookie and cached profile, and runs each account, VIP
 * and payment request as a thread-pool job. Most Prepare methods build a request, queue a UserTask
 * that calls Request() and packs the result code with the response into an EppyTuple, and hand
 * over an afterRequest delegate that unpacks that tuple and reports to an IRequestCallback or a
 * token-tagged Action. The password, SMS-code and cookie-renewal logins all end in
 * PrepareUserInfo, which alone stores a new non-empty cookie and profile, while PrepareLogout
 * clears both. The cookie also persists in PlayerPrefs between runs. The getters read only the
 * cached profile, and AuthorStr folds cookie and VIP state into one string that is used to spot
 * profile changes and to key the price cache.
 */
using UnityEngine;
using DordatorNet;
using static ValleTra.LoginService;
using static ValleTra.DordatorVideo;
using ValleTra;
using VRThreadPool;
using System.Collections.Generic;
using Eppy;
using UserTaskInfo = VRThreadPool.ClientHandle;

namespace Passport
{
	public class PassportUser
    {
		/// <summary>
		/// Empty means no stored login. It is set by LoadAuthCookie at construction and otherwise
		/// only through SetAndSaveAuthCookie, so memory and PlayerPrefs stay in step.
		/// </summary>
		private string _authcookie = string.Empty;
		/// <summary>
		/// The last profile fetched by PrepareUserInfo. It is null before the first successful
		/// fetch and after PrepareLogout, and every getter below treats null as logged out,
		/// returning an empty or default value.
		/// </summary>
		private UserFullInfo _userFullInfo;
        /// <summary>
        /// Video price cache, created lazily in PrepareVideoPrice and keyed by AuthorStr() plus "_"
        /// plus qpid. Because the key embeds the cookie and VIP flags, a login, logout or VIP
        /// change makes older entries unreachable instead of removing them.
        /// </summary>
        private Dictionary<string, VideoPurchaseProto> _dictCachedVideoPrices;

		public PassportUser()
		{
			// Restores the cookie saved by an earlier run, so GetAuthCookie returns it before any
			// login request completes. The profile stays null until PrepareUserInfo succeeds.
			LoadAuthCookie();
		}

		/// <summary>
		/// 【Function】PrepareEnvCheck
		/// 上线/注册/登陆/进退VIP页调用
		/// </summary>
		public void PrepareEnvCheck()
		{
			// Uses whatever cookie is held right now, which is empty when nobody is logged in.
			string authCookie = GetAuthCookie();
			string soft_type = "3"; //固定传3
			string agent_type = AgentType();
			string ptId = PlatformManager.GetPTID();
			string deviceID = VRServiceManager.GetSystemInfoService().DeviceId;
			// The TimerService value is divided by 1000 before it is sent as text.
			string timestamp = (TimerService.GetTimeStamp() / 1000).ToString();
			string vn = VRServiceManager.GetSystemInfoService().AppVersionName;

			// Both env-check requests call Request() directly on the caller's thread instead of
			// going through the thread pool, and their return codes are discarded.
			RequestEnvCheckNew requestEnvCheckNew1 = new RequestEnvCheckNew(authCookie, soft_type, agent_type, ptId, deviceID, timestamp, vn);
			requestEnvCheckNew1.Request();
			RequestEnvCheckEx requestEnvCheckNew2 = new RequestEnvCheckEx();
			// Sent with null arguments, so unlike the first request it takes no cookie or device
			// values from this method.
			requestEnvCheckNew2.Request(null, null);

		}

        /// <summary>
        /// 【Function】Prepare Rigster Protocal
		/// 进入注册前，获取动态协议
        /// </summary>
        /// <param name="callback"></param>
        public void PrepareRigsterProtocal(IRequestCallback callback)
        {
            LOG("PrepareRigsterProtocal");

            // Built on the calling thread. The task below only issues it, and the same object goes
            // to afterRequest so that its Response() is read after the call returns.
            RequestDynamicqAgreement request = new RequestDynamicqAgreement();
            // The task returns the result code paired with the request itself. afterRequest gets
            // this tuple as threadReturn and casts it back to the same generic type.
            UserTask userTask = (param) =>
            {
                // Request in ThreadPool
                int ret = request.Request();
                LOG(string.Format("PrepareRigsterProtocal:ret[{0}]", ret));
                return new EppyTuple<int, RequestDynamicqAgreement>(ret, request);
            };

            // The cast must use the exact tuple type the task built; a different type would give
            // null and fail on the Item1 read.
            System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
            {
                // Without a callback the result is dropped, and nothing else here depends on it.
                if (callback != null)
                {
                    EppyTuple<int, RequestDynamicqAgreement> ret = threadReturn as EppyTuple<int, RequestDynamicqAgreement>;
                    int resCode = ret.Item1;
                    RequestDynamicqAgreement requestProto = ret.Item2;

                    // Most IRequestCallback handlers in this class route the code this way: 0
                    // reports success with the parsed response, 11 or 13 go to OnNetworkError, and
                    // any other code goes to OnFailed with that code.
                    if (resCode == 0)
                    {
                        callback.OnSuccess(requestProto.Response());
                    }
                    else if (resCode == 11 || 
                             resCode == 13)
                    {
                        callback.OnNetworkError();
                    }
                    else
                    {
                        // 获取protocal 失败,不能返回NULL
                        callback.OnFailed(resCode, string.Empty);
                    }
                }
            };

            // NOTE:use TVAPI thread priority for now, request can be stalced
            UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                                            ThreadPoolType.TVAPI, userTask, afterRequest,
                                            "PassportUser.PrepareRigsterProtocal");
        }


        /// <summary>
        /// 【Function】Prepare Phone AreaCode
		/// 主要是用于注册国外号码，有请求失败的情况：500、504、585、其他。。
        /// </summary>
        /// <param name="callback"></param>
        public void PreparePhoneAreaCode(IRequestCallback callback)
        {
            LOG("PreparePhoneAreaCode");

			// The parsed proto is read from request._proto inside the task so it travels with the
			// code. It can still be null when the code is 0, and afterRequest passes it to
			// OnSuccess as is.
			RequestSupportAreaCode request = new RequestSupportAreaCode();
			UserTask userTask = (param) =>
			{
                // Request in ThreadPool
				int ret = request.Request();
				SupportAreaCode proto = request._proto;
				LOG(string.Format("PreparePhoneAreaCode:ret[{0}][{1}]", ret, proto != null));
				return new EppyTuple<int, SupportAreaCode>(ret, proto);
			};

			// Same routing as the protocol request, but on failure the server's msg is forwarded
			// when a proto was parsed.
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
				if (callback != null)
				{
					EppyTuple<int, SupportAreaCode> ret = threadReturn as EppyTuple<int, SupportAreaCode>;
					int resCode = ret.Item1;
					SupportAreaCode proto = ret.Item2;

					if (resCode == 0)
					{
						callback.OnSuccess(proto);
					}
					else if (resCode == 11 || 
                             resCode == 13)
					{
						callback.OnNetworkError();
					}
					else
					{
						// If no proto was parsed, the failure carries an empty message.
						callback.OnFailed(resCode, proto != null ? proto.msg : string.Empty);
					}
				}
			};

            // NOTE:use TVAPI thread priority for now, request can be stalced
            UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                                            ThreadPoolType.TVAPI, userTask, afterRequest,
                                            "PassportUser.PreparePhoneAreaCode");
        }


        /// <summary>
        /// 【Function】PrepareCheckRegistered
		/// 注册前调用，确保该手机号没有注册过
        /// </summary>
        /// <param name="area_code"></param>
        /// <param name="phoneNumber"></param>
        /// <param name="callback"></param>
        public void PrepareCheckRegistered(string area_code, string phoneNumber, IRequestCallback callback)
        {
            LOG("PrepareCheckRegistered");

			// API：检测手机是否已经注册过
			RequestPhoneNumUsedOrNot request = new RequestPhoneNumUsedOrNot(
												   phoneNumber, area_code,
												   PlatformManager.GetAgentType(),
												   PlatformManager.GetPTID(),
												   VRServiceManager.GetSystemInfoService().DeviceId,
												   VRServiceManager.GetSystemInfoService().FingerPrint);
			// Phone, area code and device identity were collected on the calling thread when the
			// request was built. Only the network call happens in the pool.
			UserTask userTask = (param) =>
			{
				// Request in ThreadPool
				int ret = request.Request();
				ResponsePhoneNumUsedOrNotProto proto = request.Response();
				LOG(string.Format("PrepareCheckRegistered:ret[{0}][{1}]", ret, proto != null));
				return new EppyTuple<int, ResponsePhoneNumUsedOrNotProto>(ret, proto);
			};

			// This handler reports a single field of the proto instead of the whole object.
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
				if (callback != null)
				{
					EppyTuple<int, ResponsePhoneNumUsedOrNotProto> ret = threadReturn as EppyTuple<int, ResponsePhoneNumUsedOrNotProto>;
					int resCode = ret.Item1;
					ResponsePhoneNumUsedOrNotProto proto = ret.Item2;

					if (resCode == 0)
					{
						// Success carries only the proto's used flag, and the caller decides what
						// to do if the number is already taken.
						callback.OnSuccess(proto.used);
					}
					else if (resCode == 11 || 
                             resCode == 13)
					{
						callback.OnNetworkError();
					}
					else
					{
						callback.OnFailed(resCode, proto != null ? proto.msg : string.Empty);
					}
				}
			};

            // NOTE:use user priority for now, to improve user operation
            UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                                            ThreadPoolType.Login, userTask, afterRequest,
                                            "PassportUser.PrepareCheckRegistered");
        }


        /// <summary>
        /// 【Function】PrepareSMSCodeWhileLogin
		/// 确认手机没有被注册后调用，发送短信验证（增加图片验证码，防止短信轰炸）
        /// </summary>
        /// <param name="area_code"></param>
        /// <param name="phoneNumber"></param>
        /// <param name="callback"></param>
        public void PrepareSMSCodeWhileLogin(string area_code, string phoneNumber, IRequestCallback callback)
        {
            LOG("PrepareSMSCodeWhileLogin");

            // The third argument is a fixed string, and PrepareLoginBySMSCode passes the same
            // value.
            RequestSecureSendCellphoneAuthcodeEx request = new RequestSecureSendCellphoneAuthcodeEx(
                                                               area_code, phoneNumber,
                                                               "22");
            UserTask userTask = (param) =>
            {
                // Request in ThreadPool
                int ret = request.Request();
                SecureSendCellphoneAuthcode proto = request.Response();
                LOG(string.Format("PrepareSMSCodeWhileLogin:ret[{0}][{1}]", ret, proto != null));
                return new EppyTuple<int, SecureSendCellphoneAuthcode>(ret, proto);
            };

            // Success reports null because sending the code returns no data the caller needs.
            System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
            {
                if (callback != null)
                {
                    EppyTuple<int, SecureSendCellphoneAuthcode> ret = threadReturn as EppyTuple<int, SecureSendCellphoneAuthcode>;
                    int resCode = ret.Item1;
                    SecureSendCellphoneAuthcode proto = ret.Item2;

                    if (resCode == 0)
                    {
                        // 操作成功，不返回值
                        callback.OnSuccess(null);
                    }
                    else if (resCode == 11 ||
                             resCode == 13)
                    {
                        callback.OnNetworkError();
                    }
                    else
                    {
                        // The failing code is logged before it is reported.
                        DordatorLog.LogInfo("检测手机号失败:" + resCode, new object[] { });

                        string msg = "检测手机号失败，请稍后重试";

                        if (proto != null)
                        {
                            msg = proto.msg;
                        }

                        // 检测手机号失败
                        callback.OnFailed(resCode, proto != null ? proto.msg : string.Empty);
                    }
                }
            };

            // NOTE:use Login thread priority
            UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                                            ThreadPoolType.Login, userTask, afterRequest,
                                            "PassportUser.PrepareSMSCodeWhileLogin");
        }

        /// <summary>
        /// 【Function】PrepareLoginBySMSCode
		/// 短信验证码 注册/短信验证码登录
        /// </summary>
        /// <param name="area_code"></param>
        /// <param name="phoneNumber"></param>
        /// <param name="SMSCode"></param>
        /// <param name="callback"></param>
        public void PrepareLoginBySMSCode(string area_code, string phoneNumber, string SMSCode, IRequestCallback callback)
        {
            LOG("PrepareLoginBySMSCode");

            // Sends the entered SMS code along with the same fixed string that
            // PrepareSMSCodeWhileLogin used.
            RequestCellphoneAuthcodeLoginEx request = new RequestCellphoneAuthcodeLoginEx(
                                                          area_code, phoneNumber,
                                                          "22", SMSCode);
            Debug.LogError("PrepareLoginBySMSCode");
            UserTask userTask = (param) =>
            {
                // Request in ThreadPool
                int ret = request.Request();
                CellphoneAuthcodeLogin proto = request.Response();
                LOG(string.Format("PrepareLoginBySMSCode:ret[{0}][{1}]", ret, proto != null));
                return new EppyTuple<int, CellphoneAuthcodeLogin>(ret, proto);
            };

            // Unlike the earlier handlers, this one does not check callback first, because a
            // successful login goes on into PrepareUserInfo whether or not a callback was given.
            System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
            {
                EppyTuple<int, CellphoneAuthcodeLogin> ret = threadReturn as EppyTuple<int, CellphoneAuthcodeLogin>;
                int resCode = ret.Item1;
                CellphoneAuthcodeLogin proto = ret.Item2;

                // Success needs code 0 and a non-empty authcookie in the response. If the code is
                // 0 but the cookie is missing, control falls to the branch below and is reported
                // as OnFailed(0, msg).
                if (resCode == 0 &&
                    proto != null && proto.data != null && !string.IsNullOrEmpty(proto.data.authcookie))
                {
                    string authcookie = proto.data.authcookie;
                    SystemInfoService systemInfoService = VRServiceManager.GetSystemInfoService();
                    string device_id = systemInfoService.DeviceId; 
					string ptid = PlatformManager.GetPTID();
					// PrepareUserInfo saves the cookie only after the profile fetch succeeds, and
					// it sends the final MessageKeyPassportOptionEnd itself, so this branch sends
					// neither.
					PrepareUserInfo(authcookie, device_id, ptid, callback);
                }
                else if (callback != null)
                {
					if (resCode == 11 || resCode == 13)
					{
						callback.OnNetworkError();
					}
					else
					{
						// Request SendSmsForVerifyCode failed
						callback.OnFailed(resCode, proto != null ? proto.msg : string.Empty);
					}
                    // Closes the passport operation for listeners with the flag resCode == 0, so
                    // the missing-cookie case above sends true. The message goes out only when a
                    // callback was supplied.
                    VRServiceManager.GetMessageService().SendMessage("MessageKeyPassportOptionEnd", resCode == 0);
                }
            };

            // NOTE:use Login thread priority
            UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                                            ThreadPoolType.Login, userTask, afterRequest,
                                            "PassportUser.PrepareLoginBySMSCode");
        }

        /// <summary>
        /// 【Function】PrepareAuthcookieRenew
		/// 刷新authcookie
        /// </summary>
        /// <param name="callback"></param>
        public void PrepareAuthcookieRenew(string agenttype, string authcookie, string device_id, string dfp, string envinfo, string ptid, IRequestCallback callback)
        {
            LOG("PrepareAuthcookieRenew");

			// On success the renewed cookie goes through PrepareUserInfo with the same device_id
			// and ptid. Any failure, including a null proto or null data, logs out with the old
			// cookie instead.
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
				EppyTuple<int, UserAuthcookieRenewProto> ret = threadReturn as EppyTuple<int, UserAuthcookieRenewProto>;
				int resCode = ret.Item1;
				UserAuthcookieRenewProto proto = ret.Item2;

				if (resCode == 0 && proto != null && proto.data != null)
				{
					// This local shadows the field. The field changes only later, inside
					// PrepareUserInfo, once the profile fetch succeeds.
					string _authcookie = proto.data;

					PrepareUserInfo (_authcookie, device_id, ptid, callback);
				}
				else
				{
					// PrepareLogout clears the stored cookie and profile before its request is
					// sent. The callback is passed on, so the caller sees the logout result rather
					// than the renewal failure.
					PrepareLogout (agenttype, authcookie, callback);
				}
			};

            // Declaring the request after afterRequest is fine, because neither delegate runs
            // before QueueUserTask is called below.
            RequestPassportUserAuthcookieRenew request = new RequestPassportUserAuthcookieRenew(agenttype, authcookie, device_id, dfp, envinfo, ptid);
            UserTask userTask = (param) =>
            {
                // Request in ThreadPool
                int ret = request.Request();
                UserAuthcookieRenewProto proto = request._proto;
                LOG(string.Format("PrepareAuthcookieRenew:ret[{0}][{1}]", ret, proto != null));
                return new EppyTuple<int, UserAuthcookieRenewProto>(ret, request._proto);
            };
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.Login, userTask, afterRequest,
				"PassportUser.PrepareAuthcookieRenew");
        }


        /// <summary>
        /// 【Function】PrepareRefreshVCode
		/// 登录时使用流程：显示用户名密码时，用户首次输入密码时，开始请求验证码信息+图片
        /// </summary>
        /// <param name="callback"></param>
        public void PrepareRefreshVCode(IRequestCallback callback)
        {
            LOG("PrepareRefreshVCode");

            string urlBasePath = "https://passport.example/apis/register/vcode.action";
            string qc005 = NetUtils.PassportGetQC005();
            // The QC005 value from NetUtils is the only query parameter appended to the image
            // address.
            string url = string.Format("{0}?QC005={1}", urlBasePath, qc005);

            // The image is fetched through ImageMgrMono rather than the thread pool, and success
            // delivers its raw bytes. callback must not be null, since it is invoked directly.
            ImageMgrMono.Inst.PrepareVcodeBytes(url, 
                (succ, bytes, msg) => {
                    
                if(succ)
                {
                        callback.OnSuccess(bytes);
                }
                else
                {
                        // The fetch error text is only logged. On failure the caller gets code 1
                        // and a fixed message.
                        LOGE("PrepareRefreshVCode.www.error=" + msg);
                        msg = "刷新验证码失败，请稍后重试";
                        callback.OnFailed(1, msg);
                }
            });
        }

		/// <summary>
		/// 【Function】PrepareLogin
		/// api request
		/// </summary>
		/// <param name="email"></param>
		/// <param name="passwd"></param>
		/// <param name="callback"></param>
		public void PrepareLogin(string agenttype, string device_id, string dfp, string email, string passwd, string QC005, string vcode, IRequestCallback callback)
		{
			LOG("PrepareLogin");

			// The task returns the request itself, so the response is parsed here on every outcome
			// and its msg can be reused on failure.
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
				EppyTuple<int, RequestPassportUserLogin> ret = threadReturn as EppyTuple<int, RequestPassportUserLogin>;
				int resCode = ret.Item1;
                RequestPassportUserLogin request = ret.Item2;

                UserInfoProto proto = request.Response ();

                // On code 0 the response's data.authcookie becomes the new cookie and is handed to
                // PrepareUserInfo, which finishes the login and sends MessageKeyPassportOptionEnd.
                // proto and proto.data must be non-null on this path.
                if (resCode == 0)
				{
					string ptid = PlatformManager.GetPTID();
					PrepareUserInfo (proto.data.authcookie, device_id, ptid, callback);
				}
				else
				{
					// The message stays empty when no response was parsed.
					string errorMsg = string.Empty;
					if (proto != null)
                    {
                        errorMsg = proto.msg;
                    }

					if (callback != null)
					{
						if (resCode == 11 || resCode == 13)
						{
							callback.OnNetworkError();
						}
						else
						{
							callback.OnFailed(resCode, errorMsg);
						}
					}

					// Sent on every failure, even without a callback, so listeners can end the
					// login flow. The flag is false here because resCode is non-zero.
					VRServiceManager.GetMessageService().SendMessage("MessageKeyPassportOptionEnd", resCode == 0);
				}
			};

			// Email, password, QC005 and vcode are captured in the request on the calling thread.
			RequestPassportUserLogin loginRequest = new RequestPassportUserLogin(agenttype, device_id, dfp, email, passwd, QC005, vcode);
			UserTask userTask = (param) =>
			{
				// Request in ThreadPool
				int ret = loginRequest.Request();
				LOG(string.Format("PrepareLogin:ret[{0}]", ret));
				return new EppyTuple<int, RequestPassportUserLogin>(ret, loginRequest);
			};

            // NOTE:use Login thread priority
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.Login, userTask, afterRequest,
				"PassportUser.PrepareLogin");
		}

        /// <summary>
		/// 【Function】PrepareUserInfo
		/// </summary>
		/// <param name="authcookie"></param>
		/// <param name="callback"></param>
		public void PrepareUserInfo(string authcookie, string device_id, string ptid, IRequestCallback callback)
		{
			LOG("PrepareUserInfo");

			// With an empty cookie the method logs and returns. No request is queued, no callback
			// fires, and no MessageKeyPassportOptionEnd is sent.
			if (string.IsNullOrEmpty(authcookie))
			{
				LOGE("PrepareUserInfo: authCookie is empty");
				return;
			}

			// QueryUserInfo runs in the pool with requestPassportUserInfo as its param and returns
			// (code, profile). The profile is null unless the code is 0.
			UserTask userTask = QueryUserInfo;

			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
				EppyTuple<int, UserFullInfo> ret = threadReturn as EppyTuple<int, UserFullInfo>;
				int resCode = ret.Item1;
				UserFullInfo userFI = ret.Item2;

				// Read before the new cookie is saved below, so it tells whether this call
				// refreshes an existing login or completes a new one.
				bool isLogin = VRServiceManager.GetLoginService().IsLogin();
				if (resCode == 0 && userFI != null)
				{
					// Cookie, AuthorStr and VR VIP deadline are captured before the swap so they
					// can be compared with the values after it.
					string oldAuthCookie = GetAuthCookie();
					string oldAuthor = AuthorStr();
					System.DateTime preVRVipDeadline = GetVRVipDeadline();

					// Cookie and profile are replaced together, and only when the fetch succeeded,
					// so a failed fetch leaves the previous login intact.
					SetAndSaveAuthCookie(authcookie);
					_userFullInfo = userFI;

					if (isLogin)
					{
                        {
							System.DateTime vrVipDeadline = GetVRVipDeadline();
							// While logged in, a later VR VIP deadline triggers the ProxyServer
							// update with its current token. With no previous profile the old
							// deadline is DateTime.MinValue, so any real deadline counts as later.
							if (vrVipDeadline > preVRVipDeadline)
							{
								// VRVIP Date changed
								ProxyServer.Inst.PrepareHuDongYingXiaoWeiByUserInfoChanged(ProxyServer.Inst.GetToken(), null);
							}
						}
					}
					else
					{
						// Before login, an empty previous cookie marks the Native Login case and
						// triggers the ProxyServer update. A non-empty one takes the Platform
						// Login branch, which does nothing more.
						if (string.IsNullOrEmpty(oldAuthCookie))
						{
							// Native Login
							ProxyServer.Inst.PrepareHuDongYingXiaoWeiByUserInfoChanged(ProxyServer.Inst.GetToken(), null);
						}
						else
						{
							// Platform Login
						}

                        // 确保记录同步
						VrApi.GetVrApi().SyncRecords();
					}

					// The player SDK login is refreshed only if that player service is already
					// initialized; otherwise nothing is sent to it here.
					bool playerSDKInited = VRServiceManager.GetPlayerService(brariVio.PlayerService.PlayerServiceType.Dordator).IsInitialized;
					LOG("PrepareUserInfo:playerSDKInited:" + playerSDKInited);
					if (playerSDKInited)
					{
						PassportUtil.UniPlayerSDKLogin();
					}

					string currentAuthor = AuthorStr();
					// UserInfoChange is broadcast only when the cookie or any VR or sport VIP flag
					// or status differs. For example, a refresh that changes only the nickname or
					// the base VIP sends nothing.
					if (!oldAuthor.Equals(currentAuthor))
					{
						VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.UserInfoChange, null);
					}
				}

				// The callback outcome depends only on resCode. Code 0 with a null profile still
				// reports success, but cookie and profile stay as they were.
				if (callback != null)
				{
					if (resCode == 0)
					{
						// 操作成功，不返回值
						callback.OnSuccess(null);
					}
					else if (resCode == 11 || 
                             resCode == 13)
					{
						callback.OnNetworkError();
					}
					else
					{
						// 取消或失败，提示用户
						string errorMsg = isLogin ? "更新用户信息失败，请稍后重试" : "登陆失败，请稍后重试";
						// The failure text depends on isLogin, which was read before any state
						// changed.
						callback.OnFailed(resCode, errorMsg);
					}
				}

				// Sent whenever the request completes, with or without a callback, so each login
				// path that ends here closes the passport operation through this line.
				VRServiceManager.GetMessageService().SendMessage("MessageKeyPassportOptionEnd", resCode == 0);
			};

			// request user info
			RequestPassportUserInfo requestPassportUserInfo = new RequestPassportUserInfo(AgentType(), authcookie, device_id, ptid);

			// NOTE:use user priority for now
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.Login, userTask, afterRequest,
				"PassportUser.PrepareUserInfo", requestPassportUserInfo);
		}

		/// <summary>
		/// 【Function】PrepareLogout
		/// </summary>
		/// <param name="callback"></param>
		public void PrepareLogout(string agenttype, string authcookie, IRequestCallback callback)
        {
            LOG("PrepareLogout");

			// clear _authcookie first to disable PlayerService's vr video buy operation while logout
			SetAndSaveAuthCookie(string.Empty);
			// The profile is dropped along with the cookie, so the getters report logged out at
			// once, before the server answers.
			_userFullInfo = null;
			// The player SDK is logged out no matter how the logout request ends.
			PassportUtil.UniPlayerSDKLogout();

			// Local state was already cleared before this handler runs, so it only reports and
			// broadcasts.
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
				EppyTuple<int, UserLogoutProto> ret = threadReturn as EppyTuple<int, UserLogoutProto>;
				int resCode = ret.Item1;
				UserLogoutProto proto = ret.Item2;

				// Success needs code 0 and a parsed proto, and anything else is logged as an error
				// with the server msg or "NoMsg". Only resCode decides which callback method
				// fires.
				if (resCode == 0 && proto != null)
				{
				}
				else
				{
					string failedString = string.Format("PrepareLogout:ret[{0}]:msg[{1}]", resCode, proto != null ? proto.msg : "NoMsg");
					DordatorLog.LogError("PassportUser", failedString);
				}

				if (callback != null)
				{
					// Falls back to a fixed text when the server sent no message. The text is used
					// only on the OnFailed path.
					string errorMsg = proto != null ? proto.msg : string.Empty;
					if (StringUtil.IsEmpty(errorMsg))
					{
						errorMsg = "退出登陆失败，请稍后重试";
					}

					if (resCode == 0)
					{
						// 操作成功，不返回值
						callback.OnSuccess(null);
					}
					else if (resCode == 11 || 
                             resCode == 13)
					{
						callback.OnNetworkError();
					}
					else
					{
						// Request failed
						callback.OnFailed(resCode, errorMsg);
					}
				}

                // 确保记录同步
				VrApi.GetVrApi().SyncRecords();
				// Both messages carry resCode == 0. Listeners see a logged-out user even when the
				// flag is false, because local state was cleared before the request.
				VRServiceManager.GetMessageService().SendMessage("MessageKeyPassportOptionEnd", resCode == 0);
				VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ExitLogin, resCode == 0);
			};

			// Uses the cookie passed in, not the field, because the field was just cleared.
			RequestPassportUserLogout request = new RequestPassportUserLogout(agenttype, authcookie);
			UserTask userTask = (param) =>
			{
				// Request in ThreadPool
				int ret = request.Request();
				UserLogoutProto proto = request._proto;
				LOG(string.Format("PrepareLogout:ret[{0}][{1}]", ret, proto != null));
				return new EppyTuple<int, UserLogoutProto>(ret, request._proto);
			};

			// NOTE:use Login thread priority
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.Login, userTask, afterRequest,
				"PassportUser.PrepareLogout");
        }

		/// <summary>
		/// 【Function】PrepareBatchAuth
		/// 观影前调用鉴权:verifyResult Boss鉴权信息
		/// </summary>
		public void PrepareBatchAuth (uint token, string qpid, System.Action<uint, int> callback)
		{
			LOG("PrepareBatchAuth");

			// Both branches call the callback the same way, with the caller's token and resCode.
			// The parsed response inside the request is not read here.
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
				EppyTuple<int, RequestBossBatchAuth> ret = threadReturn as EppyTuple<int, RequestBossBatchAuth>;
				int resCode = ret.Item1;
				RequestBossBatchAuth requestProto = ret.Item2;

				if (resCode == 0)
				{
					if (callback != null)
					{
						callback.Invoke(token, resCode);
					}
				}
				else
				{
					if (callback != null)
					{
						callback.Invoke(token, resCode);
					}
				}
			};

			// Read when this method is called, so a login or logout that finishes later does not
			// change the cookie this request sends.
			string authcookie = GetAuthCookie();
			RequestBossBatchAuth request = new RequestBossBatchAuth(qpid, authcookie, PlatformManager.GetPTID());
			UserTask userTask = (param) =>
			{
				// Request in ThreadPool
				int ret = request.Request();
				LOG(string.Format("PrepareBatchAuth:ret[{0}]", ret));
				EppyTuple<int, RequestBossBatchAuth> threadReturn = new EppyTuple<int, RequestBossBatchAuth>(ret, request);
				return threadReturn;
			};

			// NOTE:use VideoPlay thread priority for now
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.VideoPlay, userTask, afterRequest,
				"PassportUser.PrepareBatchAuth");
		}

		/// <summary>
		/// 【Function】PrepareVrCouponCount
		/// </summary>
		/// <param name="callback">(token, resCode, count)</param>
		public void PrepareVrCouponCount (uint token, System.Action<uint, int, int> callback)
		{
            // If threadReturn is not an (int, int) tuple, the defaults of code 1 and count 0 are
            // reported.
            System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
            {
                LOG("PrepareCouponCount:OnRequestEnd");

                int resCode = 1;
                int count = 0;
                EppyTuple<int, int> ret = threadReturn as EppyTuple<int, int>;
                if (ret != null)
                {
                    resCode = ret.Item1;
                    count = ret.Item2;
                }

                if (callback != null)
                {
                    callback(token, resCode, count);
                }
            };

			// QueryVrCouponCount builds its own request with fixed arguments, so no param is
			// passed.
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                ThreadPoolType.TVAPI, QueryVrCouponCount, afterRequest,
				"PassportUser:PrepareCouponCount");
		}


        /// <summary>
        /// 【Function】PayVrCoupon
        /// </summary>
        /// <param name="callback">(token, resCode)</param>
        public void PreparePayVrCoupon (uint token, long qpId, System.Action<uint, int> callback)
        {
            System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn)  =>
            {
                LOG("PreparePayVrCoupon:OnRequestEnd");

                // PayVrCoupon returns a boxed int, and null becomes code 1. For example, a coupon
                // response whose code is not "A00000" arrives here as 1.
                int resCode = threadReturn == null ? 1 : (int)threadReturn;

                if (callback != null)
                {
                    callback(token, resCode);
                }
            };

            // qpId is boxed as the task param and unboxed with a long cast in PayVrCoupon, so it
            // must stay a long.
            UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                ThreadPoolType.TVAPI, PayVrCoupon, afterRequest,
                "PassportUser:PreparePayVrCoupon", qpId);
        }

		/// <summary>
		/// Each PrepareSendSms method in this class differs only in its SendPayMsgParam factory.
		/// Each runs SendSms on the TVAPI pool and reports SendSms's int code, or 1 when that is
		/// null, together with the caller's token.
		/// </summary>
		public void PrepareSendSmsForOpenVrVip(uint token, string fc, System.Action<uint, int> callback)
		{
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
            {
                int resCode = threadReturn == null ? 1 : (int)threadReturn;
                LOG("PrepareSendSmsForOpenVrVip:OnRequestEnd:" + resCode);

                if (callback != null)
                {
                    callback(token, resCode);
                }
			};

            // The VR VIP message also carries VrApi's Uuid alongside fc.
            SendPayMsgParam param = SendPayMsgParam.CreateVrVip(fc, VrApi.GetVrApi().Uuid);
            UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                ThreadPoolType.TVAPI, SendSms, afterRequest,
                "ProxyServer:PrepareSendSmsForOpenVrVip", param);
		}

		public void PrepareSendSmsForPayVideo(uint token, string fc, string qpid, string title,
                                              string productCode, System.Action<uint, int> callback)
		{
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
            {
                LOG("PrepareSendSmsForPayVideo:OnRequestEnd");

                int resCode = threadReturn == null ? 1 : (int)threadReturn;

                if (callback != null)
                {
                    callback(token, resCode);
                }
			};

			// Carries the video's qpid, title and productCode into the pay message.
			SendPayMsgParam param = SendPayMsgParam.CreatePayVideo(fc, qpid, title, productCode);
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                ThreadPoolType.TVAPI, SendSms, afterRequest,
                "PassportUser:PrepareSendSmsForPayVideo", param);
		}

		public void PrepareSendSmsForOpenSportVip(uint token, System.Action<uint, int> callback)
		{
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
                LOG("PrepareSendSmsForOpenSportVip:OnRequestEnd");

                int resCode = threadReturn == null ? 1 : (int)threadReturn;

                if (callback != null)
				{
                    callback(token, resCode);
                }
			};

			// This message type needs no input from the caller.
			SendPayMsgParam param = SendPayMsgParam.CreateSportVip();
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.TVAPI, SendSms, afterRequest,
				"ProxyServer:PrepareSendSmsForOpenSportVip", param);
		}

		public void PrepareSendSmsForPaySportVideo(uint token, string qpid, bool isLive, System.Action<uint, int> callback)
		{
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
                LOG("PrepareSendSmsForPaySportVideo:OnRequestEnd");

                int resCode = threadReturn == null ? 1 : (int)threadReturn;

                if (callback != null)
				{
                    callback(token, resCode);
                }
			};

			// The qpid and the isLive flag go into the parameter together.
			SendPayMsgParam param = SendPayMsgParam.CreatePaySportVideo(qpid, isLive);
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.TVAPI, SendSms, afterRequest,
				"PassportUser:PrepareSendSmsForPaySportVideo", param);
		}

		public void PrepareSendSmsForActivationCode(uint token, System.Action<uint, int> callback)
		{
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
                LOG("PrepareSendSmsForActivationCode:OnRequestEnd");

                int resCode = threadReturn == null ? 1 : (int)threadReturn;

				if (callback != null)
				{
                    callback(token, resCode);
                }
			};

			SendPayMsgParam param = SendPayMsgParam.CreateActivationCode();
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.TVAPI, SendSms, afterRequest,
				"PassportUser:PrepareSendSmsForActivationCode", param);
		}

		/// <summary>
		/// 【Function】PrepareSportTicketCount
		/// </summary>
		/// <param name="qpid">赠票使用，不赠票传""</param>
		/// <param name="callback">(token, resCode, count)</param>
		public void PrepareSportTicketCount (uint token, string qpid, System.Action<uint, int, int> callback)
		{
			LOG("PrepareSportTicketCount");

			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
                // As in the coupon count, a missing tuple gives code 1 and count 0.
                int resCode = 1;
                int count = 0;
                EppyTuple<int, int> ret = threadReturn as EppyTuple<int, int>;
                if (ret != null)
                {
                    resCode = ret.Item1;
                    count = ret.Item2;
                }

                if (callback != null)
				{
                    callback(token, resCode, count);
                }
			};

			// GetUserUid returns an empty string when no profile is cached, and the request is
			// still built with it.
			string uid = GetUserUid();
			RequestSportTicketCount request = new RequestSportTicketCount(uid, qpid);
			// QuerySportTicketCount receives the request as its param and turns the outcome into
			// (code, count).
			UserTask userTask = QuerySportTicketCount;

			// NOTE:use TVAPI thread priority for now
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.TVAPI, userTask, afterRequest,
				"PassportUser:PrepareSportTicketCount", request);
		}

		public void PreparePaySportTicket (uint token, string qpid, System.Action<uint, int, string> callback)
		{
			LOG("PreparePaySportTicket");

			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
				EppyTuple<int, SportTicketExchangeProto> ret = threadReturn as EppyTuple<int, SportTicketExchangeProto>;
				int resCode = ret.Item1;
				SportTicketExchangeProto proto = ret.Item2;

				// A transport code of 0 is refined by the body. Body resCode "200" keeps 0 with an
				// empty message, any other body code becomes 1 with the body's resMessage, and a
				// missing body becomes 700001. A non-zero transport code is passed on with a null
				// message.
				if (resCode == 0)
				{
                    string msg = string.Empty;

                    if (proto != null)
                    {
                        if (proto.resCode.Equals("200"))
                        {
                        }
                        else
                        {
                            resCode = 1;

                            msg = proto.resMessage;
                        }
                    }
                    else
                    {
                        resCode = 700001;
                    }

					if (callback != null)
					{
						callback(token, resCode, msg);
					}
				}
				else
				{
					if (callback != null)
					{
						callback(token, resCode, null);
					}
				}
			};

			string uid = GetUserUid();
			RequestSportTicketExchange request = new RequestSportTicketExchange(uid, qpid);
			UserTask userTask = (param) =>
			{
				// Request in ThreadPool
				int ret = request.Request();
				SportTicketExchangeProto proto = request._proto;
				LOG(string.Format("PreparePaySportTicket:ret[{0}][{1}]", ret, proto != null));
				EppyTuple<int, SportTicketExchangeProto> threadReturn = new EppyTuple<int, SportTicketExchangeProto>(ret, proto);
				return threadReturn;
			};

			// NOTE:use TVAPI thread priority for now
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.TVAPI, userTask, afterRequest,
				"PassportUser.PreparePaySportTicket");
		}

		public void PrepareSportConsumeInfo(uint token, string qpid, System.Action<uint, int, string> callback)
		{
			LOG("PrepareSportConsumeInfo");

			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
				// The tuple carries the parsed proto, not the request, so the fields below come
				// straight from the task.
				EppyTuple<int, SportConsumeInfoProto> ret = threadReturn as EppyTuple<int, SportConsumeInfoProto>;
				int resCode = ret.Item1;
				SportConsumeInfoProto proto = ret.Item2;

				// For code 0 the body decides. Code "A00000" keeps 0 and returns the first user
				// right's info when its usable field is "1", otherwise an empty string. Any other
				// body code becomes 1 with that code as the string, and a null body becomes 1 with
				// "proto null".
				if (resCode == 0)
				{
					string consumeInfo = string.Empty;

                    if (proto != null)
                    {
                        if (proto.code.Equals("A00000"))
                        {
                            // Only the first entry of userRights is examined.
                            if (proto.data.userRights != null && proto.data.userRights.Count > 0)
                            {
                                SportConsumeInfoProto.Proto_UserRight userRight = proto.data.userRights[0];
                                if (userRight.usable.Equals(("1")))
                                {
                                    consumeInfo = userRight.info;
                                }
                            }
                        }
                        else
                        {
                            resCode = 1;

                            consumeInfo = proto.code;
                        }
                    }
                    else
                    {
                        resCode = 1;
                        consumeInfo = "proto null";
                    }

					if (callback != null)
					{
						callback(token, resCode, consumeInfo);
					}
				}
				else
				{
					if (callback != null)
					{
						callback(token, resCode, null);
					}
				}
			};

			string uid = GetUserUid();
			RequestSportConsumeInfo request = new RequestSportConsumeInfo(uid, qpid);
			UserTask userTask = (param) =>
			{
				// Request in ThreadPool
				int ret = request.Request();
				SportConsumeInfoProto proto = request._proto;
				LOG(string.Format("PrepareSportConsumeInfo:ret[{0}][{1}]", ret, proto != null));
				EppyTuple<int, SportConsumeInfoProto> threadReturn = new EppyTuple<int, SportConsumeInfoProto>(ret, proto);
				return threadReturn;
			};

			// NOTE:use TVAPI thread priority for now
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.TVAPI, userTask, afterRequest,
				"PassportUser.PrepareSportConsumeInfo");
		}

		/// <summary>
		/// 【Function】PrepareVideoPrice
		/// </summary>
		/// <param name="qpId"></param>
		/// <param name="callback"></param>
		public void PrepareVideoPrice(uint token, string qpid, System.Action<uint, int, object> callback)
		{
			LOG("PrepareVideoPrice");

            // The cache is created on first use. Entries are removed only just before being
            // re-added below; otherwise they stop matching when AuthorStr changes.
            if(_dictCachedVideoPrices == null)
            {
                _dictCachedVideoPrices = new Dictionary<string, VideoPurchaseProto>();
            }

            // For example, cookie abc with the VR VIP on and no sport VIP records gives
            // abc_True_<status>_False_NotVip_False_NotVip_q1 for qpid q1, so the same video is
            // cached separately per login and VIP state.
            string uniqueCachedId = AuthorStr() + "_" + qpid;
            if(_dictCachedVideoPrices.ContainsKey(uniqueCachedId))
			{
                LOG("PrepareVideoPrice---fromCache:" + qpid);
                if (callback != null)
                {
                    // A hit answers at once on the calling thread with code 0 and returns without
                    // sending any request.
                    callback(token, 0, _dictCachedVideoPrices[uniqueCachedId]);
                }
                return;
            }

            LOG("PrepareVideoPrice---fromServer:" + qpid);

			// The key captured here was built before queuing, so a login change during the request
			// still files the result under the earlier key.
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
				EppyTuple<int, RequestVideoPrice> ret = threadReturn as EppyTuple<int, RequestVideoPrice>;
				int resCode = ret.Item1;
				RequestVideoPrice request = ret.Item2;

				// Only code 0 with a non-null response is cached. Failures reach the callback but
				// leave the cache untouched.
				if (resCode == 0 && request.Response() != null)
                {
                    VideoPurchaseProto proto = request.Response() as VideoPurchaseProto;
                    LOG(string.Format("PrepareVideoPrice---fromServerPrice: {0} {1} {2} {3}", qpid, proto.price, proto.userPrice, proto.vipPrice));

                    // Two misses for the same key can both be queued before either finishes, so an
                    // existing entry is removed first; Dictionary.Add would throw on the duplicate
                    // key.
                    if(_dictCachedVideoPrices.ContainsKey(uniqueCachedId))
					{
                        _dictCachedVideoPrices.Remove(uniqueCachedId);
                    }
                    _dictCachedVideoPrices.Add(uniqueCachedId, request.Response() as VideoPurchaseProto);
				}

				if (callback != null)
				{
					// The raw Response() is passed as an object on every outcome, including
					// failures where it may be null.
					callback(token, resCode, request.Response());
				}
			};

			// Cookie and cache key are read at the same moment, so both refer to the same login
			// state.
			RequestVideoPrice request1 = new RequestVideoPrice(GetAuthCookie(), qpid, PlatformManager.GetPTID());
			UserTask userTask = QueryVideoPrice;
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.TVAPI, userTask, afterRequest,
				"PassportUser.PrepareVideoPrice", request1);
		}

        public void PrepareBenefitAfterOpenVrVip(uint token, System.Action<uint, int, int> callback)
        {
            LOG("PrepareBenefitAfterOpenVrVip");

            System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
            {
				EppyTuple<int, RequestGrantSportVip> ret = threadReturn as EppyTuple<int, RequestGrantSportVip>;
				int resCode = ret.Item1;
				RequestGrantSportVip request = ret.Item2;
                // Response() is unboxed to int and passed to the callback as the day count, next
                // to the code.
                int dayCnt = (int)request.Response();

                if (callback != null)
                {
                    callback(token, resCode, dayCnt);
                }
            };

            // Only the cookie is sent. QueryGrantSportVip issues the request and returns (code,
            // request).
            RequestGrantSportVip request1 = new RequestGrantSportVip(GetAuthCookie());
            UserTask userTask = QueryGrantSportVip;
            UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                ThreadPoolType.TVAPI, userTask, afterRequest,
                "PassportUser.PrepareBenefitAfterOpenVrVip", request1);
        }

		public void PrepareSendSmsForAutoRenew(uint token, System.Action<uint, int> callback)
		{
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
                LOG("PrepareSendSmsForAutoRenew:OnRequestEnd");

                int resCode = threadReturn == null ? 1 : (int)threadReturn;

				if (callback != null)
				{
                    callback(token, resCode);
                }
			};

			// Like the sport VIP message, this one needs no input from the caller.
			SendPayMsgParam param = SendPayMsgParam.CreateAutoRenew();
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.TVAPI, SendSms, afterRequest,
				"ProxyServer:PrepareSendSmsForAutoRenew", param);
		}

		public void PrepareSendSmsForDiamondVip(uint token, string fc, System.Action<uint, int> callback)
		{
			System.Action<ClientHandle, TaskStatus, object> afterRequest = (handle, status, threadReturn) =>
			{
                LOG("PrepareSendSmsForDiamondVip:OnRequestEnd");

                int resCode = threadReturn == null ? 1 : (int)threadReturn;

				if (callback != null)
				{
                    callback(token, resCode);
                }
			};

			// Only fc is passed, unlike the VR VIP variant, which also passes a Uuid.
			SendPayMsgParam param = SendPayMsgParam.CreateDiamondVip(fc);
			UserTaskInfo userTaskInfo = VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
				ThreadPoolType.TVAPI, SendSms, afterRequest,
				"ProxyServer:PrepareSendSmsForDiamondVip", param);
		}

		/// <summary>
		/// 【Function】GetAuthCookie()
        /// 获取登录Cookie
		/// </summary>
		/// <returns></returns>
		public string GetAuthCookie()
		{
			// Returns an empty string, not null, when logged out or never logged in, since
			// LoadAuthCookie defaults to empty and logout saves empty.
			return _authcookie;
		}

        /// <summary>
		/// 【Function】GetUserUid()
        /// 获取用户Uid
		/// </summary>
		/// <returns></returns>
		public string GetUserUid()
        {
            // Empty unless a profile with userinfo is cached. The sport ticket and consume
            // requests send this value even when it is empty.
            string _uid = string.Empty;
			if (_userFullInfo != null && _userFullInfo.userinfo != null)
            {
                _uid = _userFullInfo.userinfo.uid;
            }
            return _uid;
        }

        /// <summary>
        /// 【Function】GetUserInfoWithJson()
        /// 获取用户个人信息
        /// </summary>
        /// <returns></returns>
        public string GetUserInfoWithJson()
        {
			string _jsonStr = string.Empty;
			if (_userFullInfo != null && _userFullInfo.userinfo != null)
            {
				// Serializes only the userinfo part with Unity's JsonUtility, and gives an empty
				// string when there is no profile.
				_jsonStr = JsonUtility.ToJson(_userFullInfo.userinfo);
			}
			return _jsonStr;
		}

		/// <summary>
		/// 【Function】GetUserNickname()
		/// 获取昵称
		/// </summary>
		/// <returns></returns>
		public string GetUserNickname()
		{
			string nickname = string.Empty;
			if (_userFullInfo != null && _userFullInfo.userinfo != null)
			{
				nickname = _userFullInfo.userinfo.nickname;
            }

			return nickname;
		}

		/// <summary>
		/// 【Function】GetUserPhone()
		/// 获取phone
		/// </summary>
		/// <returns></returns>
		public string GetUserPhone()
		{
			string nickname = string.Empty;
			if (_userFullInfo != null && _userFullInfo.userinfo != null)
			{
				nickname = _userFullInfo.userinfo.phone;
            }

			return nickname;
		}


		/// <summary>
		/// 【Function】GetUserIcon()
		/// 获取头像
		/// </summary>
		/// <returns></returns>
		public string GetUserIcon()
		{
			string icon = string.Empty;
			if (_userFullInfo != null && _userFullInfo.userinfo != null)
			{
				icon = _userFullInfo.userinfo.icon;
			}

			return icon;

		}

		/// <summary>
		/// 【Function】GetBaseVipStatus()
        /// 获取用户基础VIP状态
		/// </summary>
		/// <returns></returns>
		public EnumVipStatus GetBaseVipStatus()
		{
			// Parses vip_info.status as an int and returns it as an EnumVipStatus only if the
			// value is a defined member. An undefined number is logged and yields NotVip; a
			// non-numeric or empty status yields NotVip without logging. The other status getters
			// repeat these steps on their own records.
			EnumVipStatus ret = EnumVipStatus.NotVip;
			if (_userFullInfo != null && _userFullInfo.vip_info != null)
			{
				string status = _userFullInfo.vip_info.status;
				if (!string.IsNullOrEmpty(status))
				{
					int status_int = 0;
					if (int.TryParse(status, out status_int))
					{
						if (System.Enum.IsDefined(typeof(EnumVipStatus), status_int))
						{
							ret = (EnumVipStatus)status_int;
						}
						else
						{
							LOGE(string.Format("Vip status[{0}] not defined in EnumVipStatus", status));
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// 【Function】GetVRVipStatus()
		/// 获取用户会员VIP状态
		/// </summary>
		/// <returns></returns>
		public EnumVipStatus GetVRVipStatus()
		{
			// Same parsing on vip_vr_vinfo. The result is part of AuthorStr, so a change here
			// alters the price cache key and can fire UserInfoChange.
			EnumVipStatus ret = EnumVipStatus.NotVip;
			if (_userFullInfo != null && _userFullInfo.vip_vr_vinfo != null)
			{
				string status = _userFullInfo.vip_vr_vinfo.status;
				if (!string.IsNullOrEmpty(status))
				{
					int status_int = 0;
					if (int.TryParse(status, out status_int))
					{
						if (System.Enum.IsDefined(typeof(EnumVipStatus), status_int))
						{
							ret = (EnumVipStatus)status_int;
						}
						else
						{
							LOGE(string.Format("Vip status[{0}] not defined in EnumVipStatus", status));
						}
					}
				}
			}
			return ret;
		}

        /// <summary>
		/// 【Function】GetSportNormalVipStatus()
		/// 获取用户体育VIP状态
		/// </summary>
		/// <returns></returns>
		public EnumVipStatus GetSportNormalVipStatus()
        {
			// Same parsing on sport_vip, also folded into AuthorStr.
			EnumVipStatus ret = EnumVipStatus.NotVip;
			if (_userFullInfo != null && _userFullInfo.sport_vip != null)
            {
				string status = _userFullInfo.sport_vip.status;
				if (!string.IsNullOrEmpty(status))
				{
					int statusInt = 0;
					if (int.TryParse(status, out statusInt))
					{
						if (System.Enum.IsDefined(typeof(EnumVipStatus), statusInt))
						{
							ret = (EnumVipStatus)statusInt;
						}
						else
						{
							LOGE(string.Format("Vip status[{0}] not defined in EnumVipStatus", status));
						}
					}
				}
			}
			return ret;
		}

        /// <summary>
		/// 【Function】GetSportSuperVipStatus()
		/// 获取用户体育VIP状态
		/// </summary>
		/// <returns></returns>
		public EnumVipStatus GetSportSuperVipStatus()
		{
			// Same parsing on ad_sport_vip, also folded into AuthorStr.
			EnumVipStatus ret = EnumVipStatus.NotVip;
			if (_userFullInfo != null && _userFullInfo.ad_sport_vip != null)
			{
				string status = _userFullInfo.ad_sport_vip.status;
				if (!string.IsNullOrEmpty(status))
				{
					int statusInt = 0;
					if (int.TryParse(status, out statusInt))
					{
						if (System.Enum.IsDefined(typeof(EnumVipStatus), statusInt))
						{
							ret = (EnumVipStatus)statusInt;
						}
						else
						{
							LOGE(string.Format("Vip status[{0}] not defined in EnumVipStatus", status));
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// 【Function】GetBaseVipType()
        /// 获取用户基础VIP类型
		/// </summary>
		/// <returns></returns>
		public EnumVipType GetBaseVipType()
        {
			// vipType is read only when IsBaseVip is true, so a record that is not open returns
			// NotVip whatever vipType holds. The parsed number must equal GemVip, GoldVip,
			// StudentVip or SilverVip. Any other number is logged, and a non-numeric vipType
			// returns NotVip silently.
			EnumVipType ret = EnumVipType.NotVip;
			if (IsBaseVip())
            {
				string vipType = _userFullInfo.vip_info.vipType;
				int vipTypeInt = 0;
				if (int.TryParse(vipType, out vipTypeInt))
				{
					if (vipTypeInt == ((int)EnumVipType.GemVip))
					{
						ret = EnumVipType.GemVip;
					}
					else if (vipTypeInt == ((int)EnumVipType.GoldVip))
					{
						ret = EnumVipType.GoldVip;
					}
                    else if (vipTypeInt == ((int)EnumVipType.StudentVip))
                    {
                        ret = EnumVipType.StudentVip;
                    }
                    else if (vipTypeInt == ((int)EnumVipType.SilverVip))
                    {
                        ret = EnumVipType.SilverVip;
                    }
					else
					{
						LOGE(string.Format("VipType[{0}] not defined in EnumVipType", vipType));
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// 【Function】IsBaseVip()
        /// 用户基础VIP是否开通
		/// </summary>
		/// <returns></returns>
		public bool IsBaseVip()
        {
			// A plan counts as open only when its type field is exactly "1", so "0", "2" or empty
			// all mean not open. The other Is...Vip checks apply this rule to their own records.
			if (_userFullInfo != null && _userFullInfo.vip_info != null)
			{
				string isVip = _userFullInfo.vip_info.type;
				if (!string.IsNullOrEmpty(isVip) && isVip.Equals("1"))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 【Function】IsVRVip()
		/// 用户会员VIP是否开通
		/// </summary>
		/// <returns></returns>
		public bool IsVRVip()
		{
			if (_userFullInfo != null && _userFullInfo.vip_vr_vinfo != null)
			{
				string isVip = _userFullInfo.vip_vr_vinfo.type;
				if (!string.IsNullOrEmpty(isVip) && isVip.Equals("1"))
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
		/// 【Function】IsSportNormalVip()
		/// 用户体育VIP是否开通
		/// </summary>
		/// <returns></returns>
		public bool IsSportNormalVip()
        {
            if (_userFullInfo != null && _userFullInfo.sport_vip != null)
            {
				string isVip = _userFullInfo.sport_vip.type;
				if (!string.IsNullOrEmpty(isVip) && isVip.Equals("1"))
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
		/// 【Function】IsSportSuperVip()
		/// 用户体育VIP是否开通
		/// </summary>
		/// <returns></returns>
		public bool IsSportSuperVip()
		{
			if (_userFullInfo != null && _userFullInfo.ad_sport_vip != null)
			{
				string isVip = _userFullInfo.ad_sport_vip.type;
				if (!string.IsNullOrEmpty(isVip) && isVip.Equals("1"))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 【Function】GetBaseVipDeadline()
        /// 获取用户基础VIP到期时间
		/// </summary>
		/// <returns></returns>
		public System.DateTime GetBaseVipDeadline()
		{
			// deadline.t is converted by TimerService, and that record's deadline must be present.
			// With no record the result is DateTime.MinValue, which compares earlier than any
			// converted value.
			System.DateTime deadline = System.DateTime.MinValue;
			if (_userFullInfo != null && _userFullInfo.vip_info != null)
			{
				deadline = TimerService.ConvertUnixTimeStamp2DateTime(_userFullInfo.vip_info.deadline.t);
			}
			return deadline;
		}

        /// <summary>
		/// 【Function】GetVRVipDeadline()
		/// 获取用户会员VIP到期时间，界面显示用
		/// </summary>
		/// <returns></returns>
		public System.DateTime GetVRVipDeadline()
        {
			// PrepareUserInfo compares this before and after a refresh. MinValue for a missing
			// record makes any newly fetched deadline look later.
			System.DateTime deadline = System.DateTime.MinValue;
			if (_userFullInfo != null && _userFullInfo.vip_vr_vinfo != null)
			{
				deadline = TimerService.ConvertUnixTimeStamp2DateTime(_userFullInfo.vip_vr_vinfo.deadline.t);
			}
			return deadline;
		}

        /// <summary>
		/// 【Function】GetSportNormalVipDeadline()
		/// 获取用户体育VIP到期时间，界面显示用
		/// </summary>
		/// <returns></returns>
		public System.DateTime GetSportNormalVipDeadline()
        {
			System.DateTime deadline = System.DateTime.MinValue;
			if (_userFullInfo != null && _userFullInfo.sport_vip != null)
			{
				deadline = TimerService.ConvertUnixTimeStamp2DateTime(_userFullInfo.sport_vip.deadline.t);
			}
			return deadline;
		}

		/// <summary>
		/// 【Function】GetSportSuperVipDeadline()
		/// 获取用户体育VIP到期时间，界面显示用
		/// </summary>
		/// <returns></returns>
		public System.DateTime GetSportSuperVipDeadline()
		{
			System.DateTime deadline = System.DateTime.MinValue;
			if (_userFullInfo != null && _userFullInfo.ad_sport_vip != null)
			{
				deadline = TimerService.ConvertUnixTimeStamp2DateTime(_userFullInfo.ad_sport_vip.deadline.t);
			}
			return deadline;
		}

        /// <summary>
		/// 【Function】GetBaseVipIcon()
		/// 获取用户基础VIP角标图标
		/// </summary>
		/// <returns></returns>
		public string GetBaseVipIcon()
		{
			// Returns the record's superscript field, or an empty string when there is no record.
			string icon = string.Empty;
			if (_userFullInfo != null && _userFullInfo.vip_info != null)
			{
				icon = _userFullInfo.vip_info.superscript;
			}
			return icon;

		}

        /// <summary>
		/// 【Function】GetVRVipIcon()
		/// 获取用户会员VIP角标图标
		/// </summary>
		/// <returns></returns>
		public string GetVRVipIcon()
        {
			string icon = string.Empty;
			if (_userFullInfo != null && _userFullInfo.vip_vr_vinfo != null)
			{
				icon = _userFullInfo.vip_vr_vinfo.superscript;
			}
			return icon;
		}

        /// <summary>
		/// 【Function】GetSportNormalVipIcon()
		/// 获取用户体育VIP角标图标
		/// </summary>
		/// <returns></returns>
		public string GetSportNormalVipIcon()
		{
			string icon = string.Empty;
			if (_userFullInfo != null && _userFullInfo.sport_vip != null)
			{
				icon = _userFullInfo.sport_vip.superscript;
			}
			return icon;
		}

		/// <summary>
		/// 【Function】GetSportSuperVipIcon()
		/// 获取用户体育VIP角标图标
		/// </summary>
		/// <returns></returns>
		public string GetSportSuperVipIcon()
		{
			string icon = string.Empty;
			if (_userFullInfo != null && _userFullInfo.ad_sport_vip != null)
			{
				icon = _userFullInfo.ad_sport_vip.superscript;
			}
			return icon;
		}

		/// <summary>
		/// 【Function】IsVRVipAutoRenew()
		/// 用户会员VIP是否自动续费开启
		/// </summary>
		/// <returns></returns>
		public bool IsVRVipAutoRenew()
        {
            // True only for an autoRenew value of exactly "1". A missing VR record counts as off.
            bool isAutoRenew = false;
            string autoRenewString = string.Empty;
            if (_userFullInfo != null &&  _userFullInfo.vip_vr_vinfo != null)
            {
                autoRenewString = _userFullInfo.vip_vr_vinfo.autoRenew;
            }
			if (!string.IsNullOrEmpty(autoRenewString) && autoRenewString.Equals("1"))
			{
                isAutoRenew = true;
			}
			return isAutoRenew;
		}

		/// <summary>
		/// 【Function】GetSportCardList()
		/// 获取体育卡赛事列表
		/// </summary>
		/// <returns></returns>
		public List<SportCardProto> GetSportCardList()
        {
            // Returns the profile's own list, or null when it is absent. It is the same list
            // object, so changes made by a caller show up in the cached profile.
            List<SportCardProto> proto = null;
            if (_userFullInfo != null && _userFullInfo.sportResData != null)
            {
                proto = _userFullInfo.sportResData.card_list;
            }
			return proto;
		}

		public void Test(int ret)
		{
		}




		/// <summary>
		/// 【Function】_AuthorStr()
		/// </summary>
		/// <returns></returns>
		private string AuthorStr()
		{
			// Joins the cookie with the VR, sport and ad-sport VIP flags and statuses; bools print
			// as True or False and enums by member name. Base VIP and fields such as nickname are
			// left out, so changes to them do not alter the string.
			return string.Format ("{0}_{1}_{2}_{3}_{4}_{5}_{6}",
				GetAuthCookie (),
				IsVRVip (), GetVRVipStatus (),
				IsSportNormalVip (), GetSportNormalVipStatus (),
				IsSportSuperVip (), GetSportSuperVipStatus ());
		}

		private void LOG(string str)
		{
            // Every log from this class carries the PassportUser tag.
            DordatorLog.LogInfo("PassportUser", str);
		}

		private void LOGE(string str)
		{
			DordatorLog.LogError("PassportUser", str);
		}

		private string AgentType()
		{
			return PlatformManager.GetAgentType();
		}

		private void SetAndSaveAuthCookie(string authcookie)
		{
			// Memory and PlayerPrefs are updated together, and Save writes immediately, so a new
			// login or a logout survives an app exit right away.
			_authcookie = authcookie;
			PlayerPrefs.SetString("authcookie", _authcookie);
			PlayerPrefs.Save();
		}

		private void LoadAuthCookie()
		{
			// A missing key yields an empty cookie, which this class treats as no login.
			_authcookie = PlayerPrefs.GetString("authcookie", string.Empty);
		}

		object QueryUserInfo(object param)
		{
            // param is the RequestPassportUserInfo passed to QueueUserTask in PrepareUserInfo.
            RequestPassportUserInfo request = param as RequestPassportUserInfo;

			UserFullInfo result = null;
			int ret = request.Request();
			// The profile is kept only on code 0, so afterRequest never receives a profile from a
			// failed request.
			if (ret == 0)
			{
				result = request.userFi;
			}
			LOG(string.Format("PrepareUserInfo:ret[{0}][{1}]", ret, result != null));
            EppyTuple<int, UserFullInfo> threadReturn = new EppyTuple<int, UserFullInfo>(ret, result);
			return threadReturn;
		}

		object QueryVrCouponCount(object param)
		{
			int count = 0;

			// Built with fixed arguments and no cookie from this class.
			RequestVodCountEx request = new RequestVodCountEx("1.0", "CN");
			int ret = request.Request();
			if (ret == 0)
			{
				// A transport code of 0 is refined: no body becomes 4, and a body code other than
				// "A00000" or missing data becomes 1. Only "A00000" with data yields sendGiftSize
				// as the count. Non-zero codes pass through with count 0.
				if (request.Response() == null)
				{
					LOG("QueryCouponCount: request.GetData() is null");
					ret = 4;
				}
				else
				{
					string code = request.Response().code;
					if ("A00000".Equals(code) &&
						request.Response().data != null)
					{
						count = request.Response().data.sendGiftSize;
					}
					else
					{
						ret = 1;
					}

					LOG(string.Format("QueryCouponCount: code=[{0}], count=[{1}]", code, count));
				}
			}

            EppyTuple<int, int> threadReturn = new EppyTuple<int, int>(ret, count);
			return threadReturn;
		}

		object PayVrCoupon(object param)
		{
            // Unboxes the long given as the task param.
            long qpId = (long)param;

            RequestUseVodCouponEx req = new RequestUseVodCouponEx(qpId);
			int ret = req.Request();
			LOG(string.Format("PayByCoupon: ret=[{0}], qpId=[{1}]", ret, qpId));

            // Same refinement as the coupon count: no body becomes 4, and a body code other than
            // "A00000" becomes 1. The int is returned boxed for afterRequest to unbox.
            if (ret == 0)
            {
				if (req.Response() == null)
				{
					LOG("PayByCoupon: request.GetData() is null");
					ret = 4;
				}
				else if (req.Response().code != "A00000")
				{
					LOG(string.Format ("PayByCoupon: qpId=[{0}], code=[{1}]", qpId, req.Response().code));
					ret = 1;
				}
            }

			return ret;
		}

		object SendSms(object param)
		{
			SendPayMsgParam msgParam = (SendPayMsgParam)param;
			// Takes the cookie from the login service rather than this object's field, and returns
			// only the request's int code.
			string authCookie = VRServiceManager.GetLoginService().GetAuthCookie();
			RequestGetPayUrlBySms request = new RequestGetPayUrlBySms(authCookie, msgParam);
			int ret = request.Request();
			return ret;
		}

		object QuerySportTicketCount(object param)
		{
			int count = 0;

			RequestSportTicketCount request = param as RequestSportTicketCount;
			int ret = request.Request();

			// A 0 code with no body becomes 4, a body resCode other than "200" becomes 1, and
			// "200" yields availableTicketCnt. For example, body 200 with 3 tickets gives (0, 3).
			if (ret == 0)
			{
				if (request._proto == null)
				{
					LOG("QuerySportTicketCount:null");
					ret = 4;
				}
				else
				{
					string resCode = request._proto.resCode;
					if ("200".Equals(resCode))
					{
						count = request._proto.resData.availableTicketCnt;
					}
					else
					{
						ret = 1;
					}
				}
			}

			EppyTuple<int, int> threadReturn = new EppyTuple<int, int>(ret, count);
			return threadReturn;
		}

		object QueryVideoPrice(object param)
		{
            RequestVideoPrice request = param as RequestVideoPrice;

			// Returns the request itself so afterRequest can read its Response() and cache it.
			int resCode = request.Request();

			EppyTuple<int, RequestVideoPrice> threadReturn = new EppyTuple<int, RequestVideoPrice>(resCode, request);
			return threadReturn;
		}

		object QueryGrantSportVip (object param)
		{
			RequestGrantSportVip request = param as RequestGrantSportVip;

			// Returns the request so afterRequest can unbox its Response() as the day count.
			int resCode = request.Request();

			EppyTuple<int, RequestGrantSportVip> threadReturn = new EppyTuple<int, RequestGrantSportVip>(resCode, request);
			return threadReturn;
		}
	}
}
