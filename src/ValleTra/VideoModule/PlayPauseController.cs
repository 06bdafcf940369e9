/*
 * Drives the console's play/pause button from a bound IVideoPlayPauseSource. The expected order is
 * BindSource, OnInit to start the icon loads, BindUI to wire the button, then Refresh whenever the
 * source's state changes. A click asks the source to toggle and then refreshes the button. Without
 * a matching source the button is disabled and dimmed.
 */
using ValleTra.YKUI;
using UnityEngine;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// Controller for the play/pause button: a click asks the source to switch between playing
    /// and paused, and the icon shows what the next click does.
    /// </summary>
    public class PlayPauseController : IFunctionController
    {
        private IVideoPlayPauseSource mSource;
        private YK_BtnConsoleWidget mBtn;

        /// <summary>
        /// These stay null until the asynchronous loads from OnInit complete.
        /// </summary>
        private Sprite consoleIconPlay = null;
        private Sprite consoleIconPause = null;

        public bool Interactable { get; set; } = true;

        public void BindSource(IFunctionSource source)
        {
            // A source that is not an IVideoPlayPauseSource becomes null here, so the controller
            // behaves as unbound.
            mSource = source as IVideoPlayPauseSource;
        }

        public void OnInit()
        {
            // Loading is callback-based; a Refresh that runs before the load completes keeps
            // whatever sprite the button already shows.
            ScriptManager.GetInstance().ResMgr.LoadSprite("yk_common", "consoleIconPlay", ps =>
            {
                if (ps != null)
                {
                    consoleIconPlay = ps as Sprite;
                }
            });
            ScriptManager.GetInstance().ResMgr.LoadSprite("yk_common", "consoleIconPause", ps =>
            {
                if (ps != null)
                {
                    consoleIconPause = ps as Sprite;
                }
            });
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget)
        {
            this.mBtn = uiWidget as YK_BtnConsoleWidget;
            // mBtn is used without a null check in Refresh and EnableButton, so BindUI must come
            // before either of them.
            mBtn.InitWidget(0, 0, true);
            this.mBtn.onBtnClick = OnBtnClick;
        }

        public bool IfSupportPlaySwitch()
        {
            return mSource != null && mSource.IfSupportPlaySwitch();
        }

        public void ShutDown()
        {
            BindSource(null);
        }

        public void Refresh()
        {
            bool enable = mSource != null && mSource.IfEnablePlayControl();
            EnableButton(enable);
            if (!enable)
            {
                UpdateIconDisable();
                return;
            }
            // Enabled buttons use 0.6 alpha and disabled ones 0.15 (see UpdateIconDisable).
            mBtn.m_icon.color = new Color(1, 1, 1, 0.6f);
            // Paused shows the play icon, the action the next click performs.
            Sprite icon = mSource.GetCurPausedStatus() ? consoleIconPlay : consoleIconPause;
            if (icon != null)
            {
                mBtn.m_icon.sprite = icon;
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
            // Interactable blocks clicks even while the button is enabled, and the source is
            // checked again because its state may have changed since the last Refresh.
            if (mSource == null || !Interactable || !mSource.IfEnablePlayControl())
            {
                return;
            }
            mSource.OnPlayStatusTryToChange();
            // Refreshing right after the toggle makes the icon follow the new paused state.
            Refresh();
        }
    }
}
