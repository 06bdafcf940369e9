using UnityEngine;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// Controller for the send-chat button: a click opens the send-chat view.
    /// </summary>
    public class SendChatController : IFunctionController
    {
        private ISendChatSource mSource;
        private YK_BtnConsoleWidget mBtn;

        public void BindSource(IFunctionSource source)
        {
            mSource = source as ISendChatSource;
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget)
        {
            this.mBtn = uiWidget as YK_BtnConsoleWidget;
            mBtn.InitWidget(0, 0, true);
            this.mBtn.onBtnClick = OnBtnClick;
        }

        /// <summary>
        /// Named like the barrage button's test, which the consoles call on both.
        /// </summary>
        public bool IfShowSendBarrageButton()
        {
            return mSource != null && mSource.IfShowSendChatButton();
        }

        public void ShutDown()
        {
            BindSource(null);
        }

        public void Refresh()
        {
            bool enable = mSource != null && mSource.IfEnableSendChatControl();
            EnableButton(enable);
            if (enable)
            {
                mBtn.m_icon.color = new Color(1, 1, 1, 0.6f);
            }
            else
            {
                UpdateIconDisable();
            }
        }

        public void EnableButton(bool enable)
        {
            this.mBtn.EnableBtn(enable);
        }

        public void UpdateIconDisable()
        {
            mBtn.m_icon.color = new Color(1, 1, 1, 0.15f);
        }

        private void OnBtnClick(YK_BtnConsoleWidget widget, object obj)
        {
            if (mSource != null && mSource.IfEnableSendChatControl())
            {
                mSource.TryOpenSendChatView();
            }
        }
    }
}
