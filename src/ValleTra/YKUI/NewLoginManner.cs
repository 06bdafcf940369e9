/*
 * Checks whether the user is logged in and, if not, opens the login button view and reports the
 * result through callbacks once the login panel is exited. LoginAction picks the branch. GoToLogin
 * subscribes to the login-succeeded and exit-panel messages, LoginSucess only records success, and
 * ExitLogin turns that flag into the success or failure callback. Both paths that end the flow,
 * ExitLogin and OnCloseLogin, unsubscribe both messages and clear the callbacks, so the callbacks
 * fire for only one login attempt.
 */
using System;
using UnityEngine;

namespace ValleTra.YKUI {
    [Obsolete("This class is obsolete; use class YKLoginManage instead")]
    public class NewLoginManner {

        private Action<object> noLogged;
        private Action<object> HasLogged;
        private Action loginSuccessful;
        private Action loginFailed;
        private Vector3 loginPositon = Vector3.zero;
        private Quaternion loginRotation = Quaternion.identity;
        /// <summary>
        /// Set by the LoginSucceeded message, read when the panel exits, and reset by ClearSet.
        /// </summary>
        private bool is_LoginSucceeded = false;
        private YKBaseView yKBaseView;
        private YKBasePage yKBasePage;

        /// <summary>
        ///     如果不处理noLogged和HasLogged，直接传null就好
        /// </summary>
        /// <param name="yKBaseView">必传</param>
        /// <param name="loginFailed">登录失败回调</param>
        /// <param name="loginSuccessful">登录成功回调</param>
        /// <param name="noLogged">未登录处理的回调</param>
        /// <param name="HasLogged">已登录处理的回调</param>
        public NewLoginManner(YKBaseView yKBaseView, Action loginFailed, Action loginSuccessful, Action<object> noLogged = null, Action<object> HasLogged = null) {
            this.yKBaseView = yKBaseView;
            this.noLogged = noLogged;
            this.loginSuccessful = loginSuccessful;
            this.loginFailed = loginFailed;
            this.HasLogged = HasLogged;
        }

        /// <summary>
        /// Each constructor fills only one of yKBaseView and yKBasePage; GoToLogin opens the login
        /// view through whichever one is set.
        /// </summary>
        public NewLoginManner(YKBasePage yKBasePage, Action loginFailed, Action loginSuccessful, Action<object> noLogged = null, Action<object> HasLogged = null) {
            this.yKBasePage = yKBasePage;
            this.noLogged = noLogged;
            this.loginSuccessful = loginSuccessful;
            this.loginFailed = loginFailed;
            this.HasLogged = HasLogged;
        }

        /// <summary>
        ///     检查登录方法
        /// </summary>
        public void LoginAction(object param = null) {
            // When logged out, noLogged runs before the login view opens. When logged in, only
            // HasLogged runs and no message receivers are registered.
            if (!VRServiceManager.GetLoginService().IsLogin()) {
                if (noLogged != null) {
                    noLogged(param);
                }
                GoToLogin();
                return;
            }

            if (HasLogged != null) {
                HasLogged(param);
            }
        }

        private void GoToLogin() {
            DordatorLog.LogInfo("UNITY", "LanlarioMiddleButtonWidget.GoToLogin");
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.LoginSucceeded, LoginSucess);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnExitLoginPanel, ExitLogin);

            // The tuple carries false plus the position and rotation set through SetPosition or
            // SetRotation, or zero and identity by default.
            Eppy.EppyTuple<bool, Vector3, Quaternion> layoutInfo = new Eppy.EppyTuple<bool, Vector3, Quaternion>(false, loginPositon, loginRotation);
            if (yKBaseView != null) {
                yKBaseView.OpenView(YKViewType.YKLoginBtn, new ViewData(layoutInfo));
            } else if(yKBasePage != null) {
                yKBasePage.OpenView(YKViewType.YKLoginBtn, new ViewData(layoutInfo));
            }
        }

        private void LoginSucess(object param) {
            // Only records success; loginSuccessful is called later, from ExitLogin.
            is_LoginSucceeded = true;
        }

        private void ExitLogin(object param) {
            if (is_LoginSucceeded) {
                if (loginSuccessful != null) {
                    loginSuccessful();
                }
            } else {
                if (loginFailed != null) {
                    loginFailed();
                }
            }

            // After unsubscribing, a later panel exit no longer reaches this instance, whose
            // callbacks are about to be cleared.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.LoginSucceeded, LoginSucess);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnExitLoginPanel, ExitLogin);
            ClearSet();
        }

        /// <summary>
        ///    如果LoginPanel是通过YKViewManager.ShowView打开的，那么返回按钮处理会保持与LoginPanel一致
        /// </summary>
        public void OnCloseCallBackCancel() {
            // Reports failure without checking is_LoginSucceeded, then tears down the same way as
            // OnCloseLogin.
            if (loginFailed != null) {
                loginFailed();
            }
            OnCloseLogin();
        }

        /// <summary>
        ///     带登录窗口关闭的时候；要手动调用这个方法
        /// </summary>
        public void OnCloseLogin() {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.LoginSucceeded, LoginSucess);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnExitLoginPanel, ExitLogin);
            // Unlike ExitLogin, this path calls neither result callback and hides the keyboard and
            // login button views itself.
            YKViewManager.GetInstance().HideView(YKViewType.YKkeyboard);
            YKViewManager.GetInstance().HideView(YKViewType.YKLoginBtn);
            ClearSet();
        }

        private void ClearSet() {
            noLogged = null;
            HasLogged = null;
            loginSuccessful = null;
            loginFailed = null;
            // yKBasePage, position and rotation keep their values.
            yKBaseView = null;
            is_LoginSucceeded = false;
        }

        public void SetPosition(Vector3 loginPositon, Quaternion loginRotation) {
            this.loginPositon = loginPositon;
            this.loginRotation = loginRotation;
        }

        public void SetRotation(Quaternion loginRotation) {
            this.loginRotation = loginRotation;
        }
    }
}
