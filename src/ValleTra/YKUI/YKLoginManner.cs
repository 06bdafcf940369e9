/*
 * Runs a login check and, when the user is logged out, switches to the login page and passes the
 * outcome to an IYKLogin listener; YKLoginMethod adapts plain delegates to that interface.
 * StarAction resets the parent rotation, then either reports HasLogin, or reports NotLogin and
 * calls GoToLogin, which subscribes to the login-succeeded and exit-panel messages. A successful
 * login triggers LoginSuccessful at once and LoginSuccessfulExit when the panel exits; exiting
 * without success triggers LoginFailed. ExitLogin then unsubscribes and drops the listener and
 * view, so callbacks fire for only one login attempt.
 */
using System;
using UnityEngine;

namespace ValleTra.YKUI{
    /// <summary>
    /// 之前的万能登录逻辑，有很多bug和不合理的地方，下面这个登录方式是新的方式
    /// 下面这个类是封装了那种登录方法的
    /// </summary>
    public class YKLoginManage{
        public interface IYKLogin{
            void NotLogin();
            void HasLogin();
            void LoginFailed(object param);
            void LoginSuccessful(object param);
            void LoginSuccessfulExit(object param);
        }
        private bool loginSucceeded = false;//登录框登录是否成功
        private IYKLogin yKLogin;
        private YKBaseView yKBaseView;

        /// <summary>
        /// ykLogin必传；yKBaseView会被缓存，并且当退出登录后被释放；
        /// </summary>
        /// <param name="ykLogin"></param>
        public YKLoginManage(YKBaseView yKBaseView, IYKLogin yKLogin){
            this.yKLogin = yKLogin;
            this.yKBaseView = yKBaseView;
        }

        /// <summary>
        /// is_Mask and is_DirectBind go into the login page data only when a login is needed; when
        /// the user is already logged in they are ignored.
        /// </summary>
        public void StarAction(bool is_Mask = false, bool is_DirectBind = false){
            LoginHelp.ChangeParentRotation(Vector3.zero, Quaternion.identity);
            if (!VRServiceManager.GetLoginService().IsLogin()){
                if (yKLogin != null){
                    yKLogin.NotLogin();
                }
                GoToLogin(is_Mask, is_DirectBind);
                return;
            }
            if (yKLogin != null){
                yKLogin.HasLogin();
            }
        }

        private void GoToLogin(bool is_Mask, bool is_DirectBind){
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.LoginSucceeded, LoginSucess);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnExitLoginPanel, ExitLogin);
            // Recorded before the page switch so UIMask.OnEnable can tell whether login started
            // from the video play page.
            LoginHelp.LastlastYKPageType = YKPageManager.GetInstance().GetCurrentPageType();
            YKLoginPage.LoginCommonInfo loginCommonInfo = new YKLoginPage.LoginCommonInfo();
            loginCommonInfo.is_Mask = is_Mask;
            // param carries the boxed is_DirectBind flag to the login page.
            loginCommonInfo.param = is_DirectBind;
            YKLoginPage.YKLoginPageInfo loginPageInfo = new YKLoginPage.YKLoginPageInfo();
            loginPageInfo.loginPageType = YKLoginPage.LoginPageType.Login;
            loginPageInfo.loginCommonInfo = loginCommonInfo;
            // Switches through the cached view when one was given, otherwise directly through the
            // page manager.
            if (yKBaseView != null){
                yKBaseView.SwitchToPage(YKPageType.LoginPage, new ViewData(loginPageInfo));
            }else{
                YKPageManager.GetInstance().SwitchToPage(YKPageType.LoginPage, new ViewData(loginPageInfo));
            }
        }

        private void LoginSucess(object param){
            if (yKLogin != null){
                // Called as soon as the message arrives, before the panel exits, so a successful
                // flow calls LoginSuccessful and later also LoginSuccessfulExit.
                yKLogin.LoginSuccessful(param);
            }
            loginSucceeded = true;
        }

        private void ExitLogin(object param){
            if (loginSucceeded){
                if (yKLogin != null){
                    yKLogin.LoginSuccessfulExit(param);
                }
            }else{
                if (yKLogin != null){
                    yKLogin.LoginFailed(param);
                }
            }

            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.LoginSucceeded, LoginSucess);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnExitLoginPanel, ExitLogin);
            ClearSet();
        }

        private void ClearSet(){
            yKLogin = null;
            loginSucceeded = false;
            yKBaseView = null;
        }
    }

    /// <summary>
    /// Every member checks its delegate for null, so any of them can be left out. The parameterless
    /// constructor leaves all five null, for the public fields to be set later.
    /// </summary>
    public class YKLoginMethod : YKLoginManage.IYKLogin{
        public Action notLogin;
        public Action hasLogin;
        public Action<object> loginFailed;
        public Action<object> loginSuccessful;
        public Action<object> loginSuccessfulExit;
        public YKLoginMethod(Action notLogin, Action hasLogin, Action<object> loginFailed, Action<object> loginSuccessful, Action<object> loginSuccessfulExit){
            this.notLogin = notLogin;
            this.hasLogin = hasLogin;
            this.loginFailed = loginFailed;
            this.loginSuccessful = loginSuccessful;
            this.loginSuccessfulExit = loginSuccessfulExit;
        }
        public YKLoginMethod() { 
        }
        public void HasLogin(){
            if (hasLogin != null){
                hasLogin();
            }
        }
        public void LoginFailed(object param){
            if (loginFailed != null){
                loginFailed(param);
            }
        }
        public void LoginSuccessful(object param){
            if (loginSuccessful != null){
                loginSuccessful(param);
            }
        }
        public void LoginSuccessfulExit(object param){
            if (loginSuccessfulExit != null){
                loginSuccessfulExit(param);
            }
        }
        public void NotLogin(){
            if (notLogin != null){
                notLogin();
            }
        }
    }
}
