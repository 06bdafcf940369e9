/*
 * Login page: on show it reports statistics, opens the on-screen keyboard plus one login view
 * chosen by the page type in the view data, and turns off the sandbox menu. Hiding or closing
 * takes down the login module's mask and turns the menu back on, and going back turns it off
 * again.
 */
using UnityEngine;
using ValleTra.GALDELOR;

namespace ValleTra.YKUI
{
    public class YKLoginPage : YKBasePage
    {
        public override void OnShow(ViewData data)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowPage("login_pg", string.Empty);
            ScriptManager.GetInstance().PanoramaFilterlMgr.TriggerShowUFOBlock();
            base.OnShow(data);
            // Unboxing cast: it throws if content is null or not a YKLoginPageInfo.
            var datacontent = (YKLoginPageInfo)data.content;
            OpenView(YKViewType.YKkeyboard, null);
            if (datacontent.loginPageType == LoginPageType.Login)
            {
                OpenView(YKViewType.YKLoginBtn, new ViewData(datacontent.loginCommonInfo, YKPageType.None, YKViewType.None));
            }
            else if (datacontent.loginPageType == LoginPageType.Email)
            {
                OpenView(YKViewType.YKEmailRisk, new ViewData(datacontent.loginCommonInfo, YKPageType.None, YKViewType.None));
            }
            else
            {
                // Any type other than Login or Email, Bind included, opens the bind-phone view.
                OpenView(YKViewType.YKBindPhone, new ViewData(datacontent.loginCommonInfo, YKPageType.None, YKViewType.None));
            }
            SandBoxManager.GetInstance.SetMenuEnable(false);
        }


        /// <summary>
        /// Login is 0, so a default YKLoginPageInfo selects the login view.
        /// </summary>
        public enum LoginPageType
        {
            Login = 0,
            Bind = 1,
            Email = 2
        }

        public struct YKLoginPageInfo
        {
            public LoginPageType loginPageType;
            public LoginCommonInfo loginCommonInfo;
        }

        public struct LoginCommonInfo
        {
            public bool is_Mask;
            public object param;
        }


        public override void OnHide()
        {
            LoginModuleCtrl loginMoudule = null;
            // Fills the local through ref; it stays null when no module is found, and the check
            // below handles that.
            LoginHelp.LoadParentObject(ref loginMoudule);
            if (loginMoudule != null){
                // Hiding only hides the mask, while OnClose destroys it.
                loginMoudule.HideMask();
            }
            base.OnHide();

            SandBoxManager.GetInstance.SetMenuEnable(true);
        }

        public override void OnClose()
        {
            LoginModuleCtrl loginMoudule = null;
            LoginHelp.LoadParentObject(ref loginMoudule);
            if (loginMoudule != null){
                loginMoudule.DestoryMask();
            }
            base.OnClose();

            SandBoxManager.GetInstance.SetMenuEnable(true);
        }

        public override void OnBack()
        {
            base.OnBack();
            // The menu stays off while the login page is back on screen, as in OnShow.
            SandBoxManager.GetInstance.SetMenuEnable(false);
        }
    }
}
