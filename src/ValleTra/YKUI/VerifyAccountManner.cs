/*
 * Starts an environment check through TestLogin. Depending on whether the check asks for email or
 * SMS verification, it shows the matching verify view or login page, then reports back to an
 * IVerifyAccountManner listener. StartAction queues the check and subscribes to the bind-succeeded
 * and exit-panel messages. OnEnvComplete handles the check result, LoginSucess records a
 * successful bind, and ExitLogin turns that into VerifySuccessful or VerifyFailed before
 * unsubscribing and clearing state. belongLogin decides whether the verify UI opens as a view over
 * the current page or as a switch to the login page.
 */
using System;
using ValleTra.Utils;

namespace ValleTra.YKUI{
   public class VerifyAccountManner
   {
       /// <summary>
       /// DataFinish reports whether the check result could be shown. VerifySuccessful and
       /// VerifyFailed report, with a null argument, how the panel was left.
       /// </summary>
       public interface IVerifyAccountManner
       {
           void VerifySuccessful(object param);
           void VerifyFailed(object param);
           void DataFinish(bool is_OnError);
       }
       private IVerifyAccountManner verifyAccountManner;
       private bool belongLogin = false;
       private bool bindSucceeded = false;

       public VerifyAccountManner(IVerifyAccountManner verifyAccountManner)
       {
           this.verifyAccountManner = verifyAccountManner;
       }

       public void StartAction(bool is_Temp = false)
       {
           // Set before the check is queued, because OnEnvComplete reads it when the result
           // arrives.
           this.belongLogin = is_Temp;
           TestLogin.Instance.Is_NeeedEmail(OnEnvComplete);
           VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.LoginBindSucceeded, LoginSucess);
           VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnExitLoginPanel, ExitLogin);
       }

       public void OnEnvComplete(BindPhone.VerifyType vt, BindPhone.VerifyInfo info, bool btoast)
       {
           // The result is handed to the game-object service's RegisterEventAction instead of
           // acting on pages directly inside the BindPhone callback.
           VRServiceManager.GetGameObjectService().RegisterEventAction(0, new Action<object>((param) =>
           {
               DordatorLog.LogInfo("tester", "OnEnvComplete email = " + info.e + " vt = " + vt);
               bool is_OnError = false;
               YKLoginPage.LoginCommonInfo loginCommonInfo = new YKLoginPage.LoginCommonInfo();
               switch (vt)
               {
                   case BindPhone.VerifyType.EMAIL:
                       {
                           // Only the email branch passes info.e on to the view; the SMS branch
                           // leaves param unset.
                           loginCommonInfo.param = info.e;
                           if (belongLogin)
                           {
                               loginCommonInfo.is_Mask = false;
                               YKPageManager.GetInstance().GetCurrentBasePage().OpenView(YKViewType.YKEmailRisk, new ViewData(loginCommonInfo));
                           }
                           else
                           {
                               loginCommonInfo.is_Mask = true;
                               YKLoginPage.YKLoginPageInfo loginPageInfo = new YKLoginPage.YKLoginPageInfo();
                               loginPageInfo.loginCommonInfo = loginCommonInfo;
                               loginPageInfo.loginPageType = YKLoginPage.LoginPageType.Email;
                               YKPageManager.GetInstance().SwitchToPage(YKPageType.LoginPage, new ViewData(loginPageInfo));
                           }
                       }
                       break;
                   case BindPhone.VerifyType.SMS:
                       {
                           if (belongLogin)
                           {
                               loginCommonInfo.is_Mask = false;
                               YKPageManager.GetInstance().GetCurrentBasePage().OpenView(YKViewType.YKBindPhone, new ViewData(loginCommonInfo));
                           }
                           else
                           {
                               loginCommonInfo.is_Mask = true;
                               YKLoginPage.YKLoginPageInfo loginPageInfo = new YKLoginPage.YKLoginPageInfo();
                               loginPageInfo.loginCommonInfo = loginCommonInfo;
                               loginPageInfo.loginPageType = YKLoginPage.LoginPageType.Bind;
                               YKPageManager.GetInstance().SwitchToPage(YKPageType.LoginPage, new ViewData(loginPageInfo));
                           }
                       }
                       break;
                   default:
                       {
                           // Any other verify type shows info.msg as a toast and reports an error
                           // to the listener.
                           new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show(info.msg, false);
                           is_OnError = true;
                       }
                       break;
               }
               // DataFinish runs after every branch, with false for EMAIL and SMS. It is skipped
               // once ClearSet has dropped the listener.
               if (verifyAccountManner != null)
               {
                   verifyAccountManner.DataFinish(is_OnError);
               }
           }), null, false);
       }
       private void LoginSucess(object param)
       {
           bindSucceeded = true;
       }

       private void ExitLogin(object param)
       {
           // bindSucceeded is set only by the LoginBindSucceeded message, so leaving the panel
           // without a bind reports VerifyFailed.
           if (bindSucceeded)
           {
               if (verifyAccountManner != null)
               {
                   verifyAccountManner.VerifySuccessful(null);
               }
           }
           else
           {
               if (verifyAccountManner != null)
               {
                   verifyAccountManner.VerifyFailed(null);
               }
           }

           VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.LoginBindSucceeded, LoginSucess);
           VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnExitLoginPanel, ExitLogin);
           ClearSet();
       }

       /// <summary>
       /// Public, so a caller can drop the listener early; after that, neither a pending check
       /// result nor a later exit reaches it.
       /// </summary>
       public void ClearSet()
       {
           bindSucceeded = false;
           belongLogin = false;
           verifyAccountManner = null;
       }
   }
}
