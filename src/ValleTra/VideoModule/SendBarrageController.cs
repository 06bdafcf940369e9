/*
 * Drives the console's send-barrage button. Refresh enables or dims the button from the source,
 * and a click opens the send-barrage view only while sending is enabled. Subclasses can change the
 * source type by overriding BindSource together with the three virtual hooks.
 */
using UnityEngine;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// Controller for the send-barrage button: a click opens the send-barrage view.
    /// </summary>
    public class SendBarrageController : IFunctionController
    {
        /// <summary>
        /// Typed as IFunctionSource so subclasses can store other source types; the default hooks
        /// assume an ISendBarrageSource.
        /// </summary>
        protected IFunctionSource mSource;
        private YK_BtnConsoleWidget mBtn;

        public virtual void BindSource(IFunctionSource source)
        {
            // A source of another type becomes null, which disables the button.
            mSource = source as ISendBarrageSource;
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget)
        {
            this.mBtn = uiWidget as YK_BtnConsoleWidget;
            mBtn.InitWidget(0, 0, true);
            this.mBtn.onBtnClick = OnBtnClick;
        }

        public bool IfShowSendBarrageButton()
        {
            // Refresh does not consult this; it only enables or disables the button and never
            // hides it.
            return mSource != null && IfShowButton();
        }

        /// <summary>
        /// The cast throws InvalidCastException if a subclass stores a different source type
        /// without overriding this method.
        /// </summary>
        protected virtual bool IfShowButton() { return ((ISendBarrageSource)mSource).IfShowSendBarrageButton(); }

        protected virtual bool IfEnableSend() { return ((ISendBarrageSource)mSource).IfEnableSendControl(); }

        protected virtual void TryOpenView() { ((ISendBarrageSource)mSource).TryOpenSendBarrageView(); }

        public void ShutDown()
        {
            // Clears the field directly, so an overridden BindSource is not invoked on shutdown.
            mSource = null;
        }

        public void Refresh()
        {
            bool enable = mSource != null && IfEnableSend();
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
            // Checked again at click time because the source's state may have changed since the
            // last Refresh.
            if (mSource != null && IfEnableSend())
            {
                TryOpenView();
            }
        }
    }
}
