/*
 * Drives the console button that locks and unlocks the view. A click reads the source's lock
 * status and takes one of two paths. Locking turns off head tracking, locks camera input,
 * reattaches the play view to the camera-following UI root, starts the follow tween and sends
 * messages that hide the home box and the reset button. Unlocking clears the status, notifies the
 * unlock controller, sends the theater and reset-button messages and resets the head tracker. Both
 * paths end in Refresh, which sets the enabled look, the label and the icon from the source.
 * OnInit loads the two icon sprites through callbacks.
 */
using static brariVio.VideoStream;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.VideoModule
{
    public class LockController : IFunctionController
    {
        private ILockSource mSource;
        private YK_BtnConsoleWidget mBtn;
        private Image mPlayIcon;

        private Sprite consoleIconUnlock = null;
        private Sprite consoleIconLocking = null;

        /// <summary>
        /// Returns the source's lock-switch visibility, or false when no source is bound.
        /// </summary>
        public bool IfShowNextSwitchButton()
        {
            if (mSource == null)
            {
                return false;
            }
            return mSource.IfShowLockSwitchButton();
        }

        public bool GetLockStatus
        {
            get
            {
                return mSource == null ? false : mSource.GetLockStatus();
            }
        }

        public void BindSource(IFunctionSource source)
        {
            mSource = source as ILockSource;
        }

        public void OnInit()
        {
            ScriptManager.GetInstance().ResMgr.LoadSprite("yk_common", "consoleIconUnlock", ps =>
            {
                if (ps != null)
                {
                    consoleIconUnlock = ps as Sprite;
                }
            });
            ScriptManager.GetInstance().ResMgr.LoadSprite("yk_common", "consoleIconLocking", ps =>
            {
                if (ps != null)
                {
                    consoleIconLocking = ps as Sprite;
                }
            });
        }

        public void BindUI(YK_BaseConsoleWidget ui)
        {
            this.mBtn = ui as YK_BtnConsoleWidget;
            mBtn.InitWidget(0, 0, true);
            this.mBtn.onBtnClick = OnBtnClick;
            this.mBtn.onBtnHover = OnBtnHover;
        }

        public void BindUI(YK_BaseConsoleWidget ui, Image playIcon)
        {
            BindUI(ui);
            this.mPlayIcon = playIcon;
        }

        public void ShutDown()
        {
            // Routing through BindSource(null) leaves mSource null, just as a direct assignment
            // would.
            BindSource(null);
        }

        /// <summary>
        /// Unlike its sibling controllers, this has no early return on a null source. It disables
        /// the button, shows the unlocked label and the locking icon, so mBtn must be bound.
        /// </summary>
        public void Refresh()
        {
            bool enable = (mSource == null) ? false : mSource.CanLockScreen();
            EnableButton(enable);
            bool locked = (mSource == null) ? false : mSource.GetLockStatus();
            // The button label depends only on the lock state.
            if (locked)
            {
                mBtn.m_btnText.text = "恢复屏幕默认位置";
            }
            else
            {
                mBtn.m_btnText.text = "锁定屏幕躺着看";
            }
            UpdateLockIcon(locked);
        }

        private void EnableButton(bool enable)
        {
            this.mBtn.EnableBtn(enable);

            if (mPlayIcon)
            {
                Color col = mPlayIcon.color;
                // Keeps the icon's RGB and sets alpha to 0.6 when enabled or 0.2 when disabled.
                col.a = enable ? 0.6f : 0.2f;
                mPlayIcon.color = col;
            }
        }
        
        private void UpdateLockIcon(bool isLock)
        {
            if (!mPlayIcon)
            {
                return;
            }
            // While locked, shows the unlock sprite, because a click would then unlock. Otherwise
            // shows the locking sprite.
            mPlayIcon.sprite = isLock ? consoleIconUnlock : consoleIconLocking;
        }

        private void OnBtnClick(YK_BtnConsoleWidget widget, object obj)
        {
            if (mSource == null)
            {
                return;
            }
           
            if (mSource.GetLockStatus() == false)
            {
                ScriptManager mgr = ScriptManager.GetInstance();
                // Head tracking is turned off and view input locked before the status is stored
                // and the play page receives OnLockScreen.
                mgr.CameraController.headTracked = false;
                mgr.MainCameraVrInput.ViewLocked = true;

                mSource.SetLockStatus(true);

                IYKView view = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay);
                YKBaseView playPage = view as YKBaseView;
                playPage.SendMessageToView(YKViewType.YKVideoPlay, new UIMessageData(MessageKey.OnLockScreen));
                // The play view is looked up again and attached as the last child of the
                // camera-following UI root, and only then does the follow tween start.
                view = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay);
                YKViewHelper.SetViewToFollowCameraUIRootAsLastIndex(true, view);

                YKFollowCameraTweenManager.Ins.StartFollowTarget();
                DordatorLog.LogDebug("UNITY",
                    $"{YKDebugLogPrefix.s_refactorConsoleUI},Click Lock button Set to Follow Camera UI Root");
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ViewLock, null);
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnShowHomeBox, false);
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnShowResetViewButton, false);
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic()
                    .ClickConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.lockView);
            }
            else
            {
                ScriptManager mgr = ScriptManager.GetInstance();
                // mgr.UnLockController is cast to UnLockController and called directly, so it must
                // be that type. The head-tracker reset runs last, after the messages and the
                // statistic.
                mSource.SetLockStatus(false);
                (mgr.UnLockController as UnLockController).InvokeOnUserManualClick();
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ShowTheater, null);
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnShowResetViewButton, true);
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic()
                    .ClickConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.unlockView);
                ScriptManager.GetInstance().CameraController.ResetHeadTracker();
            }
            // Both paths refresh, so the label and the icon show the new status at once.
            Refresh();
        }

        private void OnBtnHover(YK_BtnConsoleWidget btn, object param)
        {
            // The hover statistic names the action a click would take: unlockView_focus while
            // locked, lockView_focus otherwise.
            bool locked = (mSource == null) ? false : mSource.GetLockStatus();
            string id = (locked ? YKVideoPlayStatistic.ConsoleWidgetType.unlockView_focus
                : YKVideoPlayStatistic.ConsoleWidgetType.lockView_focus);
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(id);
        }
    }


}
