/*
 * Adapters that implement LoginService.IRequestCallback by forwarding OnSuccess, OnFailed and
 * OnNetworkError to delegates given to the constructor, so callers can receive results in private
 * methods. Each forward skips a null delegate, so an adapter built without arguments ignores every
 * result. The four adapters differ only in what they forward. YK_VerifyRequestImp and
 * YK_PhoneGetArea pass just the message on failure, YK_CheckPhone and YK_PhoneGet pass the code
 * and the message, and YK_PhoneGet hands null to its success delegate. PopupContentString holds
 * three popup strings with default values.
 */
using System;
using ValleTra.YKUI;
namespace ValleTra.YKUI
{
    public class YK_LoginWork
    {
        public class YK_VerifyRequestImp : LoginService.IRequestCallback
        {
            Action<object> onSuccessAction;
            Action<object> onFailAction;
            Action onNetworkErrorAction;

            public YK_VerifyRequestImp()
            {
            }

            /// <summary>
            /// Every delegate is optional; a call with no arguments binds to the parameterless
            /// overload, which leaves all three null just the same.
            /// </summary>
            public YK_VerifyRequestImp(Action<object> onSuccessAction = null, Action<object> onFailAction = null, Action onNetworkErrorAction = null)
            {
                this.onSuccessAction = onSuccessAction;
                this.onFailAction = onFailAction;
                this.onNetworkErrorAction = onNetworkErrorAction;
            }

            public void OnSuccess(object param)
            {
                if (onSuccessAction != null)
                {
                    onSuccessAction(param);
                }
            }

            /// <summary>
            /// ret is dropped, and msg reaches onFailAction typed as object.
            /// </summary>
            public void OnFailed(int ret, string msg)
            {
                if (onFailAction != null)
                {
                    onFailAction(msg);
                }
            }

            public void OnNetworkError()
            {
                if (onNetworkErrorAction != null)
                {
                    onNetworkErrorAction();
                }
            }
        }
        /// <summary>
        /// Same shape as YK_VerifyRequestImp, including the failure delegate that receives only the
        /// message.
        /// </summary>
        public class YK_PhoneGetArea : LoginService.IRequestCallback
        {
            Action<object> onSuccessAction;
            Action<object> onFailAction;
            Action onNetworkErrorAction;

            public YK_PhoneGetArea()
            {
            }

            public YK_PhoneGetArea(Action<object> onSuccessAction = null, Action<object> onFailAction = null, Action onNetworkErrorAction = null)
            {
                this.onSuccessAction = onSuccessAction;
                this.onFailAction = onFailAction;
                this.onNetworkErrorAction = onNetworkErrorAction;
            }

            public void OnFailed(int ret, string msg)
            {
                if (onFailAction != null)
                {
                    onFailAction(msg);
                }
            }

            public void OnNetworkError()
            {
                if (onNetworkErrorAction != null)
                {
                    onNetworkErrorAction();
                }
            }

            public void OnSuccess(object param)
            {
                if (onSuccessAction != null)
                {
                    onSuccessAction(param);
                }
            }
        }
        public class YK_PhoneGet : LoginService.IRequestCallback
        {
            Action<object> onSuccessAction;
            Action<int, string> onFailAction;
            Action onNetworkErrorAction;

            public YK_PhoneGet()
            {
            }

            public YK_PhoneGet(Action<object> onSuccessAction = null, Action<int, string> onFailAction = null, Action onNetworkErrorAction = null)
            {
                this.onSuccessAction = onSuccessAction;
                this.onFailAction = onFailAction;
                this.onNetworkErrorAction = onNetworkErrorAction;
            }

            /// <summary>
            /// Unlike the two adapters above, the code is forwarded too, so callers can branch on
            /// it as YK_LoginPhone.PhoneGetFail does.
            /// </summary>
            public void OnFailed(int ret, string msg)
            {
                if (onFailAction != null)
                {
                    onFailAction(ret, msg);
                }
            }

            public void OnNetworkError()
            {
                if (onNetworkErrorAction != null)
                {
                    onNetworkErrorAction();
                }
            }

            /// <summary>
            /// param is discarded: the success delegate always receives null.
            /// </summary>
            public void OnSuccess(object param)
            {
                if (onSuccessAction != null)
                {
                    onSuccessAction(null);
                }
            }
        }
        public class YK_CheckPhone : LoginService.IRequestCallback
        {
            Action<object> onSuccessAction;
            Action<int, string> onFailAction;
            Action onNetworkErrorAction;

            public YK_CheckPhone()
            {
            }

            public YK_CheckPhone(Action<object> onSuccessAction = null, Action<int, string> onFailAction = null, Action onNetworkErrorAction = null)
            {
                this.onSuccessAction = onSuccessAction;
                this.onFailAction = onFailAction;
                this.onNetworkErrorAction = onNetworkErrorAction;
            }

            public void OnFailed(int ret, string msg)
            {
                if (onFailAction != null)
                {
                    onFailAction(ret, msg);
                }
            }

            public void OnNetworkError()
            {
                if (onNetworkErrorAction != null)
                {
                    onNetworkErrorAction();
                }
            }

            /// <summary>
            /// param is passed through unchanged, which lets YK_LoginPhone.PhoneCheckSucess read
            /// the bool result.
            /// </summary>
            public void OnSuccess(object param)
            {
                if (onSuccessAction != null)
                {
                    onSuccessAction(param);
                }
            }
        }
        /// <summary>
        /// 弹窗显示的内容
        /// </summary>
        public class PopupContentString
        {
            /// <summary>
            /// 弹窗显示的内容
            /// </summary>
            public string showContent;
            /// <summary>
            /// 弹窗确认按钮显示的内容
            /// </summary>
            public string showconfirm;
            /// <summary>
            /// 弹窗取消按钮显示的内容
            /// </summary>
            public string showCancel;
            /// <summary>
            /// 弹窗显示的内容
            /// </summary>
            /// <param name="showContent">提示语 "检测到您还未绑定手机号，为了您的账号安全请绑定手机号"</param>
            /// <param name="showconfirm">确认按钮内容 "立即绑定"/"免验证成功"</param>
            /// <param name="showCancel">取消按钮内容 "下次再说"</param>
            public PopupContentString(string showContent = "检测到您还未绑定手机号，为了您的账号安全请绑定手机号", string showconfirm = "立即绑定", string showCancel = "下次再说")
            {
                // The defaults apply only when an argument is omitted; an explicit null is stored
                // as null.
                this.showContent = showContent;
                this.showconfirm = showconfirm;
                this.showCancel = showCancel;
            }
        }
    }
}
