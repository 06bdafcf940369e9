/*
 * Wraps passport login for the rest of the app. Each request method gathers device and platform
 * values and passes them, together with the caller's IRequestCallback, to the PassportUser in
 * _passportUser; no request method returns the outcome directly. Login state is read back from
 * that same PassportUser, so IsLogin and GetAuthCookie show whatever it currently holds. The
 * LanlaRio and Interactive user objects are created only on first request and then reused.
 */
using System;
using Passport;
using DORDATOR.LanlaRio;
using DORDATOR.Interactive;
using ValleTra;

namespace ValleTra
{
    /**
     * @Summary: 登陆服务
     */
	public class LoginService : VRService
	{
        #region 事件回调接口

        /**
         * @Summary: 登陆相关请求回调接口
         */
		public interface IRequestCallback
		{
            /// <summary>
            /// The three outcomes a passport request reports: success with a payload object, a
            /// failure with a code and message, or a network error.
            /// </summary>
            void OnSuccess(System.Object param);
            void OnFailed(int ret,string msg);
            void OnNetworkError();
        }
        #endregion

        public enum LoginType
        {
            None = 0,
            Sub,   // 子账号登陆
            Common   // 常规登陆
        }

        public const String MessageKeyPassportOptionEnd = "MessageKeyPassportOptionEnd";

        protected PassportUser _passportUser;
        protected LanlaRioUser _lanlaRioUser;
        protected InteractiveUser _interactiveUser;

        /**
         * @Summary: 构造方法
         */
        public LoginService()
        {
            // Every instance gets its PassportUser here, before any other member can read it.
            _passportUser = new PassportUser();
        }

        /**
         * @Summary: 创建服务对象
         * @return:   LoginService
         */
        public static LoginService Create()
        {
            return new LoginService();
        }

        /**
         * @Summary: 初始化操作
         * @Date:	  2019/2/13
         */
        public override int Initialize(System.Object param)
        {
            mIsInitialized = true;
            return 0;
        }

        public override int Uninitialize()
        {
            mIsInitialized = false;
            return 0;
        }
        #region 用户登陆&退出

        /**
         * @Summary: 当前是否已经登陆
         */
        public bool IsLogin()
        {
            // Counts as logged in only when both the auth cookie and the uid are non-empty; a
            // cookie without a uid counts as logged out.
            return !string.IsNullOrEmpty(GetAuthCookie())
                && !string.IsNullOrEmpty(_passportUser.GetUserUid());
        }

        public LoginType GetLoginType()
        {
            // Looks only at the cookie, so it can return Common while IsLogin is false because the
            // uid is empty; only None or Common is ever returned.
            if (StringUtil.IsEmpty(GetAuthCookie()))
            {
                return LoginType.None;
            }
            else
            {
                return LoginType.Common;
            }
        }

        public string GetAuthCookie()
        {
            return _passportUser.GetAuthCookie();
        }

        public void UpdateUserInfo(string authCookie, IRequestCallback requestCallback)
        {
            SystemInfoService systemInfo = VRServiceManager.GetSystemInfoService();
            string deviceId = systemInfo.DeviceId;
            // Uses PlatformManager.GetPTID as the agent type, whereas LoginByPassword and Logout
            // use GetAgentType.
            string agentType = PlatformManager.GetPTID();

            _passportUser.PrepareUserInfo(authCookie, deviceId, agentType, requestCallback);
        }

        /**
         * @Summary: 用户登陆
         * @param[in]:name,password,vcode,loginCallback
         * @Date:	  2019/2/13
         */
        public void LoginByPassword(
                    string name,
                    string password,
                    string vcode,
                    IRequestCallback loginCallback)
        {
            // Collects the agent type, device id, fingerprint and the QC005 value, then passes
            // them with the credentials and vcode to PrepareLogin in that order.
            SystemInfoService systemInfo = VRServiceManager.GetSystemInfoService();
            string agentType = PlatformManager.GetAgentType();
            string deviceId = systemInfo.DeviceId;
            string fingerPrint = systemInfo.FingerPrint;
            string qc005 = DordatorNet.NetUtils.PassportGetQC005();

            _passportUser.PrepareLogin(
                agentType, deviceId, fingerPrint,
                name, password, qc005,vcode,
                loginCallback);
        }


        /**
         * @Summary: 获取登陆验证码图片地址
         * @Date:	  2019/2/13
         */
        public String GetLoginVcodeUrl()
        {
            // Builds a local file path, not a web address. The separator is a backslash if the
            // storage path already contains one and a slash otherwise, and it is added only when
            // missing. For example, "/data/app" yields "/data/app/vcode.gif", and "C:\cache\"
            // yields "C:\cache\vcode.gif".
            string localPath = VRServiceManager.GetSystemInfoService().GetLocalStoragePath();
            string split = "/";
            if (localPath.Contains("\\"))
            {
                split = "\\";
            }
            if (!localPath.EndsWith(split))
            {
                localPath += split;
            }

            string path = localPath + "vcode.gif";
            return path;
        }

        public void UpdateVCode(IRequestCallback requestCallback)
        {
            _passportUser.PrepareRefreshVCode(requestCallback);
        }

        /**
         * @Summary: 退出登录
         * @param[in]:requestCallback
         * @Date:	  2019/2/13
         */
        public void Logout(IRequestCallback requestCallback)
        {
            string agentType = PlatformManager.GetAgentType();
            // The current cookie is sent even when it is empty because nobody is logged in.
            string authCookie = GetAuthCookie();
            _passportUser.PrepareLogout(agentType, authCookie, requestCallback);
        }

        //验证手机号是否注册过
        public void CheckPhoneRegisted(string area_code, string phoneNumber, IRequestCallback requestCallback)
        {
            // _passportUser is protected and could be set to null; in that case this and the phone
            // methods below return quietly, and the callback is never called, so the caller gets
            // no answer.
            if (_passportUser == null)
            {
                return;
            }
            _passportUser.PrepareCheckRegistered(area_code, phoneNumber, requestCallback);
        }

        //手机验证码登录
        public void LoginByPhone(string area_code, string cellphoneNumber, string SMSCode, IRequestCallback loginCallback)
        {
            if (_passportUser == null)
            {
                return;
            }

            _passportUser.PrepareLoginBySMSCode(area_code, cellphoneNumber, SMSCode, loginCallback);
        }


        //发送登录验证码
        public void GetPhoneVerifyCodei(string area_code, string cellphoneNumber, IRequestCallback requestCallback)
        {
            if (_passportUser == null)
            {
                return;
            }
            _passportUser.PrepareSMSCodeWhileLogin(area_code, cellphoneNumber, requestCallback);
        }

        //获取区域码
        public void GetPhoneArea(IRequestCallback requestCallback)
        {
            if (_passportUser == null)
            {
                return;
            }
            _passportUser.PreparePhoneAreaCode(requestCallback);
        }

        //获取协议文案
        public void RegisterProtocol(IRequestCallback requestCallback)
        {
            if (_passportUser == null)
            {
                return;
            }
            _passportUser.PrepareRigsterProtocal(requestCallback);
        }

        #endregion
        /**
        * @Summary: //获取用户唯一登陆信息
        * @Date:	  2019/2/13
        */
        public PassportUser GetPassportUser()
        {
            return _passportUser;
        }

        public LanlaRioUser GetLanlaRioUser()
        {
            // Created on first request and reused afterward; nothing in this class clears it on
            // logout.
            if (_lanlaRioUser == null)
            {
                _lanlaRioUser = new LanlaRioUser();
            }
            return _lanlaRioUser;
        }

        public InteractiveUser GetInteractiveUser()
        {
            if (_interactiveUser == null)
            {
                _interactiveUser = new InteractiveUser();
            }
            return _interactiveUser;
        }

    }
}
