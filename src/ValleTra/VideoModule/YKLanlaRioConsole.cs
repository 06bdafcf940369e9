/*
 * Sets up a video-playback console in Unity that connects the buttons, texts, animators and
 * sliders held by its UI data component to eight controllers, then runs them through a shared
 * lifecycle. OnInitConsoleMain binds each controller to its widgets, and BindManager later hands
 * each one its data source from the playback manager. ShowConsole activates the console and
 * refreshes every controller; ShutDown tears them down after the base. The quit button is handled
 * here directly: it records a statistic, returns to the previous page and scales itself on hover.
 */
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// Unity adds the UI data component automatically, so the GetComponent call in
    /// OnInitConsoleMain always finds one on this object.
    /// </summary>
    [RequireComponent(typeof(YKLanlaRioConsoleUIData))]
    public class YKLanlaRioConsole : YKBaseVideoConsole
    {
        /// <summary>
        /// Each controller is created with the console. Its UI is bound in OnInitConsoleMain and
        /// its source in BindManager, and then it takes part in RefreshController and ShutDown.
        /// </summary>
        private VolumeController mVolumeController = new VolumeController();

        private BrightnessController mBrightnessController = new BrightnessController();

        private LanlaRioStarController mLanlaRioStarController = new LanlaRioStarController();

        private LanlaRioTaskController mLanlaRioTaskController = new LanlaRioTaskController();

        private LanlaRioVoiceController mLanlaRioVoiceController = new LanlaRioVoiceController();

        private LanlaRioGiftController mLanlaRioGiftController = new LanlaRioGiftController();

        private LanlaRioChangeController mLanlaRioChangeController = new LanlaRioChangeController();

        private LanlaRioDisplayController mLanlaRioDisplayController = new LanlaRioDisplayController();
        public YKLanlaRioConsole()
        {
        }

        protected override void OnInitConsoleMain()
        {
            base.OnInitConsoleMain();

            // Every field read from this component below must be assigned in the inspector, or the
            // matching call throws a NullReferenceException.
            YKLanlaRioConsoleUIData uiData = GetComponent<YKLanlaRioConsoleUIData>();
            uiData.mSettingBtn.InitWidget(0, 0);
            uiData.mChangeVideoBtn.InitWidget(0, 0);
            uiData.mVoiceBtn.InitWidget(0, 0);
            uiData.mGiftBtn.InitWidget(0, 0);
            uiData.mTaskBtn.InitWidget(0, 0);
            uiData.mStarBtn.InitWidget(0, 0);
            uiData.mDisplayBtn.InitWidget(0, 0);
            uiData.mQuitBtn.InitWidget(0, 0);
            // Each slider is initialised before its controller binds to it, so the controller
            // attaches to a ready widget.
            uiData.mVolume.InitComponent();
            mVolumeController.BindUI(uiData.mVolume);
            uiData.mBrightness.InitComponent();
            mBrightnessController.BindUI(uiData.mBrightness);

            // The star, task and voice controllers receive both their button through BindUI and
            // their extra tip, effect and animator views through a dedicated bind call.
            mLanlaRioStarController.BindUI(uiData.mStarBtn);
            mLanlaRioStarController.BindStarUI(uiData.mStarCount, uiData.mStarTip, uiData.mStarEffect, uiData.mStarTipRectTransform, uiData.mStarAnimator);
            mLanlaRioTaskController.BindUI(uiData.mTaskBtn);
            mLanlaRioTaskController.BindTaskUI(uiData.mTaskTip, uiData.mTaskImage, uiData.mTaskTipRectTransform, uiData.mTaskAnimator);
            mLanlaRioVoiceController.BindUI(uiData.mVoiceBtn);
            mLanlaRioVoiceController.BindVoiceUI(uiData.mVoiceTip, uiData.mVoiceAnimator);
            mLanlaRioGiftController.BindUI(uiData.mGiftBtn);

            mLanlaRioGiftController.BindUI(uiData.mChangeVideoBtn);
            mLanlaRioChangeController.BindUI(uiData.mChangeVideoBtn);
            mLanlaRioChangeController.BindChangeUI(uiData.mChangeImage);

            mLanlaRioDisplayController.BindUI(uiData.mDisplayBtn);
            mLanlaRioDisplayController.BindDisplayUI(uiData.mShowGameObject, uiData.mHideGameObject, uiData.mYKButton);

            // The quit button belongs to no controller; its click, hover and move-out delegates
            // point at the private handlers at the end of this class.
            uiData.mQuitBtn.onBtnClick = OnClickQuitBtn;
            uiData.mQuitBtn.onBtnHover = OnHoverQuitBtn;
            uiData.mQuitBtn.onBtnMoveOut = OnMoveOutQuitBtn;
        }

        public override void BindManager(YKSubVideoPlayBaseManager manager)
        {
            base.BindManager(manager);
            mBrightnessController.BindSource(manager);
            mVolumeController.BindSource(null);
            // Each `as` cast yields null when the manager does not implement that interface, so a
            // controller receives a null source for any feature the manager does not offer.
            mLanlaRioStarController.BindSource(manager as ILanlaRioStarSource);
            mLanlaRioTaskController.BindSource(manager as ILanlaRioTaskeSource);
            mLanlaRioVoiceController.BindSource(manager as ILanlaRioVoiceSource);
            mLanlaRioGiftController.BindSource(manager as ILanlaRioGiftSource);
            mLanlaRioChangeController.BindSource(manager as ILanlaRioChangeSource);
            mLanlaRioDisplayController.BindSource(manager as ILanlaRioDisplaytSource);
        }

        public override VideoConsoleType GetConsoleType()
        {
            return VideoConsoleType.LanlarioConsole;
        }

        public override void ShowConsole()
        {
            base.ShowConsole();
            // The console is made active before RefreshController runs, so the controllers update
            // UI that is already shown.
            YKViewHelper.SetActiveUseChangeLayer(gameObject, true);
            RefreshController();
        }

        public override void HideConsole()
        {
            base.HideConsole();
            YKViewHelper.SetActiveUseChangeLayer(gameObject, false);
        }

        /// <summary>
        /// Refreshes all eight controllers in a fixed order; ShowConsole calls this every time the
        /// console is shown.
        /// </summary>
        protected override void RefreshController()
        {
            mVolumeController.Refresh();
            mBrightnessController.Refresh();
            mLanlaRioStarController.Refresh();
            mLanlaRioTaskController.Refresh();
            mLanlaRioVoiceController.Refresh();
            mLanlaRioGiftController.Refresh();
            mLanlaRioChangeController.Refresh();
            mLanlaRioDisplayController.Refresh();
        }

        public override void ShutDown()
        {
            base.ShutDown();
            mVolumeController.ShutDown();
            mBrightnessController.ShutDown();
            mLanlaRioStarController.ShutDown();
            mLanlaRioTaskController.ShutDown();
            mLanlaRioVoiceController.ShutDown();
            mLanlaRioGiftController.ShutDown();
            mLanlaRioChangeController.ShutDown();
            mLanlaRioDisplayController.ShutDown();
        }

        protected override void OnSettingSubPanelHoverOn(object obj)
        {
            base.OnSettingSubPanelHoverOn(obj);
            // Hovering over the settings sub-panel broadcasts the enter-star-active-mode message
            // with a null payload; hovering out sends the matching exit message.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnEnterStarActiveMode, null);
        }
        protected override void OnSettingSubPanelHoverOut(object obj)
        {
            base.OnSettingSubPanelHoverOut(obj);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode, null);
        }

        private void OnClickQuitBtn(YK_BtnConsoleWidget btn, object param)
        {
            // The statistic is recorded before the page switch, while this console's page is still
            // current.
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.quitBtn);

            YKPageManager.GetInstance().SwitchToPreviousPage();
        }

        private void OnHoverQuitBtn(YK_BtnConsoleWidget btn, object param)
        {
            // Enlarges the button by 5% on hover; OnMoveOutQuitBtn restores scale one, so the two
            // only pair up if hover and move-out alternate.
            btn.transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
        }
        private void OnMoveOutQuitBtn(YK_BtnConsoleWidget btn, object param)
        {
            btn.transform.localScale = Vector3.one;
        }
    }
}
