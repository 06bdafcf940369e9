/*
 * Controls the history screen shown to users who are not logged in. The login button starts a
 * YKLoginManage flow with this controller as the IYKLogin receiver. The login results switch
 * views: the full history opens on an existing or completed login, and NoHistoryView opens on
 * failure. Going back opens the full history directly when a login exists.
 */
using UnityEngine;
using UnityEngine.UI;

using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class NoLoginhistoryCtrl: YKBaseView, YKLoginManage.IYKLogin
    {
        public override string AbName { get { return "yk_historyView"; } }
        public override string AssetName { get { return "historyViewB"; } }

        private NoLoginhistoryView mView;
        public void HasLogin()
        {
            OpenView(YKViewType.HistoryView);
        }

        public void LoginFailed(object param)
        {
            OpenView(YKViewType.NoHistoryView);
        }

        public void LoginSuccessful(object param)
        {}

        public void LoginSuccessfulExit(object param)
        {
            new Toast(YKPageType.HistoryPage).Show("正在为您同步播放历史", false, ToastStyleEnum.Normal);
            OpenView(YKViewType.HistoryView);
        }

        /// <summary>
        /// Hides the not-logged-in view when the flow reports no login.
        /// </summary>
        public void NotLogin(){
            HideView(YKViewType.NoHistoryView);
        }

        /// <summary>
        /// Goes to the full history instead of the previous page when the user has already logged
        /// in.
        /// </summary>
        public override void OnBack()
        {
            if(VRServiceManager.GetLoginService().IsLogin())
            {
                OpenView(YKViewType.HistoryView);
            }else
            {
                base.OnBack();
            }
        }

        /// <summary>
        /// Binds the login and close buttons and adds the pop-up effect to the close button.
        /// </summary>
        public override void OnCreate()
        {
            mView = viewGameobject.GetComponent<NoLoginhistoryView>();
            mView._loginMenuButton.SetOnSelected(null, GoLogin);
            mView._closeBtn.SetOnSelected(null, OnClickClose);
            YKViewHelper.AddYKButtonPopUpEffect(mView._closeBtn.gameObject);
        }

        void OnClickClose(object btn)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "function", "shutdown", string.Empty);
            SwitchToPreviousPage();
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        public override void OnKill()
        {
            base.OnKill();
        }

        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
        }

        private void GoLogin(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "function", "login", string.Empty);
            YKLoginManage ykLoginManage = new YKLoginManage(null, this);
            ykLoginManage.StarAction(false);
        }
    }
}

namespace ValleTra.YKUI
    {
    /// <summary>
    /// Component on the prefab root; OnCreate reads both buttons, so both must be assigned.
    /// </summary>
    public class NoLoginhistoryView: MonoBehaviour
    {
        public MenuButton _loginMenuButton;

        public MenuButton _closeBtn;
    }
    }
