/*
 * Provides the base MonoBehaviour for a video playback console: it tracks whether the console is
 * visible, toggles it on global clicks, runs a settings sub-panel driven by hover and focus
 * widgets, and listens for video-info messages. InitConsoleMain must run before the UI handlers,
 * because it caches the transform and the YKBaseConsoleUIData component and creates the hide
 * timer. BindConsoleSource then attaches an IConsoleSource, which decides showing, timer hiding
 * and the settings button, and it registers the message receiver. Subclasses extend the virtual
 * hooks for layout and per-status video reactions. ShutDown unwinds the timer, message, source and
 * manager bindings and then hides the console.
 */
using System;
using System.Collections.Generic;
using Eppy;
using UnityEngine;
using UnityEngine.UI;
using ValleTra.YKUI;

namespace ValleTra.VideoModule
{
    public class YKBaseVideoConsole : MonoBehaviour, IVideoConsoleMain, IGetSwiperAndTopTransform, IVideoUIPanelBase
    {
        /// <summary>
        /// One-shot timer whose delay starts at s_consoleAutoHideTime; SetHideTimerState calls
        /// UpdateDuration just before each registration.
        /// </summary>
        public class YK_HideTimer : TimerService.Timer
        {
            private int mDuration = YK_VideoMoudleConfig.s_consoleAutoHideTime;

            public YK_HideTimer(Action onTimer) : base(onTimer)
            {
            }

            /// <summary>
            /// Returning false makes each registration fire once, so re-arming means registering
            /// again.
            /// </summary>
            public override bool IsRepeated()
            {
                return false;
            }

            /// <summary>
            /// Reports the current mDuration in milliseconds as the delay.
            /// </summary>
            protected override int GetDelayedTimeMs()
            {
                return mDuration;
            }

            public void UpdateDuration(int duration)
            {
                mDuration = duration;
            }
        }

        /// <summary>
        /// When null, OnGlobalClicked allows showing and OnAutoHideTimerOver does not hide.
        /// </summary>
        protected IConsoleSource mConsoleSource = null;
        /// <summary>
        /// Guards InitConsoleMain so OnInitConsoleMain runs at most once per instance.
        /// </summary>
        private bool m_hasInit = false;
        protected Transform mTrs;
        protected GameObject mGameObject;
        protected bool mVisible;
        protected YK_HideTimer m_hideTimer = null;
        /// <summary>
        /// Set by BindManager and cleared the first time the hide timer is armed, so only that
        /// first arming uses the start-up duration.
        /// </summary>
        protected bool mIsHideOnStartUp = false;
        /// <summary>
        /// Assigned through GetComponent in OnInitConsoleMain; most handlers dereference it without
        /// a null check and so assume init has run.
        /// </summary>
        protected YKBaseConsoleUIData mUIData;
        public float defalutRot = 30.0f;
        private Image _settingImage;

        public float mDisToCamera = 0f;
        public float mTestDisToCamera = 0f;

        public virtual void CreateConsole()
        {
        }

        public virtual void RefreshPlayStatus()
        {
        }

        public void ShowVideoUIRoot(bool show)
        {
        }
        public void OnSetToParentUI(Transform trs, bool isOriginRoot)
        {

        }

        public virtual void OnVideoProgressChanged()
        {
        }
        public virtual void NeedToCheckAutoHide()
        {
            this.CheckAutoHide();
        }

        public virtual VideoConsoleType GetConsoleType()
        {
            return VideoConsoleType.Invalid;
        }

        protected virtual void DoUILayoutBeforeRefresh()
        {
        }

        /// <summary>
        /// Unregisters the hide timer and the message receiver before dropping the source and
        /// manager, then hides, which also sends a status-change message with false.
        /// </summary>
        public virtual void ShutDown()
        {
            VRServiceManager.GetTimerService().UnregisterTimer(m_hideTimer);
            UnRegisterEvent();
            UnBindConsoleSource();
            UnBindManager();
            HideConsole();
        }
        /// <summary>
        /// RegisterEvent unregisters the handler before registering it again, so calling this a
        /// second time leaves one registration.
        /// </summary>
        public void BindConsoleSource(IConsoleSource source)
        {
            mConsoleSource = source;
            RegisterEvent();
        }
        /// <summary>
        /// Only clears the reference; the message receiver stays registered until UnRegisterEvent
        /// runs.
        /// </summary>
        public void UnBindConsoleSource()
        {
            mConsoleSource = null;
        }

        /// <summary>
        /// Assumes OnInitConsoleMain has set mTrs.
        /// </summary>
        public float GetRotateY()
        {
            return this.mTrs.rotation.eulerAngles.y;
        }
        public Quaternion GetRotation()
        {
            return this.mTrs.rotation;
        }
        public virtual bool Visible()
        {
            return mVisible;
        }
        /// <summary>
        /// Acts as a toggle: a visible console hides, and a hidden one shows only when no source is
        /// bound or the source's CanShowConsole returns true.
        /// </summary>
        public virtual void OnGlobalClicked()
        {
            if (this.Visible())
            {
                HideConsole();
            }
            else
            {
                bool canShow = false;
                if (null == mConsoleSource)
                {
                    canShow = true;
                }
                else
                {
                    canShow = mConsoleSource.CanShowConsole();
                }
                if (canShow)
                {
                    ShowConsole();
                }
            }
        }
        /// <summary>
        /// True when the settings focus widget or any widget in mConsoleFocusWidgets has focus;
        /// false before init, when mUIData is unset, or when the list is empty and settings is
        /// unfocused.
        /// </summary>
        public virtual bool Focused()
        {
            if (null != this.mUIData)
            {
                if (this.mUIData.mSettingFocus.Focus)
                {
                    return true;
                }
                List<YK_FocusWidget> _widgetlist = this.mUIData.mConsoleFocusWidgets;
                for (int i = 0; i < _widgetlist.Count; i++)
                {
                    if (_widgetlist[i].Focus)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }
        public void Reset()
        {
        }
        protected virtual void RefreshController()
        {
            this.DoUILayoutBeforeRefresh();
        }
        /// <summary>
        /// Subclasses return true to make RefreshPosition follow the camera.
        /// </summary>
        protected virtual bool EnableRelativeToCamera
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Either resets the rotation to identity or hands the transform to
        /// YKRelactiveToCameraTools to follow the camera.
        /// </summary>
        public virtual void RefreshPosition()
        {
            bool enableRelative = EnableRelativeToCamera;
            if (!enableRelative)
            {
                mTrs.rotation = Quaternion.identity;
            }
            else
            {
                YKRelactiveToCameraTools.SetRotationFollowCamera(mTrs);
            }
        }

        /// <summary>
        /// Collapses the settings sub-panel, resets the UI and refreshes the setting button before
        /// marking the console visible, so CheckAutoHide sees the new state.
        /// </summary>
        public virtual void ShowConsole()
        {
            bool oldVisible = this.Visible();
            // mUIData is checked here too, since a console may be shown before InitConsoleMain
            // has run (mUIData unset).
            if (null != this.mUIData && null != this.mUIData.mSettingRoot)
            {
                this.mUIData.mSettingRoot.SetActive(false);
            }
            if (null != this.mUIData)
            {
                this.mUIData.ResetUI();
            }
            if (null != this.mConsoleSource)
            {
                this.RefreshSettingBtn();
            }
            mVisible = true;
            this.CheckAutoHide();
            // Statistics and the true status message go out only on a hidden-to-visible change; a
            // repeated call on a visible console still resets the UI and refreshes the controller.
            if (oldVisible != this.mVisible)
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowConsoleBlock();
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKeyConsoleStatusChange, true);
            }
            this.RefreshController();
        }

        /// <summary>
        /// Sends the false status message on every call, even when already hidden, and turns off
        /// this component's Update callbacks. The hide timer stays registered here.
        /// </summary>
        public virtual void HideConsole()
        {
            this.enabled = false;
            mVisible = false;
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKeyConsoleStatusChange, false);
        }
        protected void CheckAutoHide()
        {
        }
        /// <summary>
        /// Arms the timer only when the console is visible, nothing is focused, and a bound
        /// source's CheckIfCanAutoHide returns true; in every other case the timer is cleared.
        /// </summary>
        protected void CheckAutoHideOld()
        {
            bool isFocus = Focused();
            // True when the source is missing or refuses auto-hide, and either one blocks the
            // timer.
            bool mConsoleSourceCheck = (null == this.mConsoleSource || !this.mConsoleSource.CheckIfCanAutoHide());
            bool enableTimer = false;
            if (this.Visible())
            {
                enableTimer = true;
                if (isFocus)
                {
                    enableTimer = false;
                }
                if (mConsoleSourceCheck)
                {
                    enableTimer = false;
                }
            }
            else
            {
                enableTimer = false;
            }
            SetHideTimerState(enableTimer);
        }

        /// <summary>
        /// Unregisters first, so an enable call registers the timer again from scratch. After
        /// BindManager the first arming uses s_consoleStartUpAutoHideTime, and later armings use
        /// s_consoleAutoHideTime.
        /// </summary>
        private void SetHideTimerState(bool enable)
        {
            VRServiceManager.GetTimerService().UnregisterTimer(m_hideTimer);
            if (enable)
            {
                m_hideTimer.UpdateDuration(mIsHideOnStartUp ? YK_VideoMoudleConfig.s_consoleStartUpAutoHideTime : YK_VideoMoudleConfig.s_consoleAutoHideTime);
                mIsHideOnStartUp = false;
                VRServiceManager.GetTimerService().RegisterTimer(m_hideTimer);
            }
        }


        /// <summary>
        /// Later calls return at once without running init again.
        /// </summary>
        public void InitConsoleMain()
        {
            if (this.m_hasInit)
            {
                return;
            }
            this.m_hasInit = true;
            this.OnInitConsoleMain();
        }

        /// <summary>
        /// Needs a YKBaseConsoleUIData on the same GameObject with mSettingBtn and mSettingFocus
        /// assigned, or the lines below throw NullReferenceException. m_hideTimer is created last.
        /// </summary>
        protected virtual void OnInitConsoleMain()
        {
            mTrs = transform;
            mGameObject = gameObject;
            mUIData = GetComponent<YKBaseConsoleUIData>();
            mUIData.mSettingBtn.InitWidget(0, 0, true);
            mUIData.mSettingBtn.onBtnHover = OnHoverOnSetting;
            mUIData.mSettingBtn.onBtnMoveOut = OnHoverOutSetting;
            mUIData.mSettingFocus.InitWidget(0, 0, false);
            mUIData.mSettingFocus.SetCallBack(OnSettingSubPanelHoverOn, OnSettingSubPanelHoverOut);
            // Each other focus widget pauses the hide timer when focused and checks auto-hide
            // again when focus leaves.
            foreach (YK_FocusWidget _focusWidget in this.mUIData.mConsoleFocusWidgets)
            {
                if (_focusWidget == this.mUIData.mSettingFocus)
                {
                    //设置的比较特别
                    continue;
                }
                _focusWidget.InitWidget(0, 0, false);
                _focusWidget.SetCallBack(this.OnFocusWidgetOn, this.OnFocusWidgetOut);
            }
            m_hideTimer = new YK_HideTimer(OnAutoHideTimerOver);
        }
        /// <summary>
        /// Focusing a regular widget unregisters the hide timer, so the console does not auto-hide
        /// while that widget is focused.
        /// </summary>
        private void OnFocusWidgetOn(YK_FocusWidget obj)
        {
            VRServiceManager.GetTimerService().UnregisterTimer(m_hideTimer);
        }
        private void OnFocusWidgetOut(YK_FocusWidget obj)
        {
            this.CheckAutoHide();
        }
        /// <summary>
        /// Hides only when a source is bound and its CanTimerToHideConsole returns true; without a
        /// source, timer expiry does nothing.
        /// </summary>
        protected virtual void OnAutoHideTimerOver()
        {
            if (null != this.mConsoleSource && this.mConsoleSource.CanTimerToHideConsole())
            {
                this.HideConsole();
            }
        }
        protected virtual void RegisterEvent()
        {
            this.UnRegisterEvent();
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, this.OnDORDATORVideoInfoChanged);
            DordatorLog.LogDebug("UNITY", string.Format("{0}Console Register Event", YKDebugLogPrefix.s_refactorConsoleUI));
        }
        protected virtual void UnRegisterEvent()
        {
            DordatorLog.LogDebug("UNITY", string.Format("{0}Console UnRegister Event", YKDebugLogPrefix.s_refactorConsoleUI));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, this.OnDORDATORVideoInfoChanged);
        }

        /// <summary>
        /// Only marks start-up, so the next armed hide timer uses the start-up delay; the manager
        /// is not stored here.
        /// </summary>
        public virtual void BindManager(YKSubVideoPlayBaseManager manager)
        {
            this.mIsHideOnStartUp = true;
        }

        public virtual void UnBindManager()
        {
        }

        /// <summary>
        /// Toggles the settings sub-panel, and statistics record only the opening.
        /// </summary>
        protected virtual void OnClickSetting(YK_BtnConsoleWidget widget, object param)
        {
            if (null != this.mUIData.mSettingRoot)
            {
                if (this.mUIData.mSettingRoot.activeSelf)
                {
                    this.mUIData.mSettingRoot.SetActive(false);
                }
                else
                {
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.setting);
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowConsoleSettingBlock();
                    this.mUIData.mSettingRoot.SetActive(true);
                }
            }
        }
        /// <summary>
        /// Hovering the button opens the panel and records the same statistics as a click.
        /// </summary>
        protected virtual void OnHoverOnSetting(YK_BtnConsoleWidget widget, object param)
        {
            if (null != this.mUIData.mSettingRoot)
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.setting);
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowConsoleSettingBlock();
                this.mUIData.mSettingRoot.SetActive(true);
            }
        }
        /// <summary>
        /// Closes on move-out only when the panel's focus widget is unfocused.
        /// OnSettingSubPanelHoverOut checks the button's focus the same way, so moving between the
        /// button and the panel keeps it open.
        /// </summary>
        protected virtual void OnHoverOutSetting(YK_BtnConsoleWidget widget, object param)
        {
            if (null != this.mUIData.mSettingRoot && !this.mUIData.mSettingFocus.Focus)
            {
                this.mUIData.mSettingRoot.SetActive(false);
            }
        }

        /// <summary>
        /// Looks up the Image on the settings button once and then caches it.
        /// </summary>
        private Image SettingImage
        {
            get
            {
                if (null == _settingImage)
                {
                    _settingImage = this.mUIData.mSettingBtn.GetComponent<Image>();
                }
                return _settingImage;
            }
        }

        /// <summary>
        /// Enables or disables the settings button from the source; when disabled it also closes
        /// the panel and forces a move-out. The icon alpha is 0.6 when enabled and 0.2 when
        /// disabled.
        /// </summary>
        protected void RefreshSettingBtn()
        {
            if (null != this.mUIData.mSettingRoot && null != this.mConsoleSource)
            {
                this.mUIData.mSettingBtn.EnableBtn(this.mConsoleSource.IfEnableSettingControl());
                if (!this.mConsoleSource.IfEnableSettingControl())
                {
                    this.mUIData.mSettingRoot.SetActive(false);
                    this.mUIData.mSettingBtn.OnMoveOut(null);
                }

                var img = SettingImage;
                var color = img.color;
                color.a = this.mConsoleSource.IfEnableSettingControl() ? 0.6f : 0.2f;
                img.color = color;
            }
        }
        /// <summary>
        /// Drops payloads that are null or not an EppyTuple of VideoInfoStatus and object.
        /// </summary>
        private void OnDORDATORVideoInfoChanged(object info)
        {
            if (null != info)
            {
                EppyTuple<brariVio.VideoInfoStatus, object> dataKeyValue = info as EppyTuple<brariVio.VideoInfoStatus, object>;
                if (dataKeyValue != null)
                {
                    this.DoOnDORDATORVideoInfoChanged(dataKeyValue);
                }
            }
        }
        /// <summary>
        /// Returns true when handled, so an override can call the base and handle further statuses
        /// on false. Only EnterVideoPlay passes Item2; the other handlers receive null.
        /// </summary>
        protected virtual bool DoOnDORDATORVideoInfoChanged(EppyTuple<brariVio.VideoInfoStatus, object> dataKeyValue)
        {
            if (null == dataKeyValue)
            {
                return true;
            }
            if (dataKeyValue.Item1 == brariVio.VideoInfoStatus.RefreshExceptionErrorUI)
            {
                this.OnVideoDoExceptionUI(null);
                return true;
            }
            else if (dataKeyValue.Item1 == brariVio.VideoInfoStatus.HeaderAndTailerTimeChange)
            {
                this.OnVideoHeaderAndTailerRefresh(null);
                return true;
            }
            else if (dataKeyValue.Item1 == brariVio.VideoInfoStatus.VideoLiveTypeChange)
            {
                this.OnVideoPlayProgressTypeChanged(null);
                return true;
            }
            else if (dataKeyValue.Item1 == brariVio.VideoInfoStatus.EnterVideoPlay)
            {
                this.OnVideoPlay(dataKeyValue.Item2);
                return true;
            }
            return false;
        }
        protected virtual void OnVideoEnter(bool isSameToPreVideo)
        {
        }
        protected virtual void OnVideoPlayProgressTypeChanged(object param)
        {
        }

        protected virtual void OnVideoPlay(object param)
        {
        }
        /// <summary>
        /// The base reaction to RefreshExceptionErrorUI is to reevaluate the settings button.
        /// </summary>
        protected virtual void OnVideoDoExceptionUI(object param)
        {
            this.RefreshSettingBtn();
        }

        protected virtual void OnVideoHeaderAndTailerRefresh(object param)
        {
        }
        protected virtual void OnSettingSubPanelHoverOn(object obj)
        {
            if (null != this.mUIData.mSettingRoot)
            {
                this.mUIData.mSettingRoot.SetActive(true);
            }
        }
        /// <summary>
        /// Closing the panel here also checks auto-hide again, since the timer may have been paused
        /// while settings had focus.
        /// </summary>
        protected virtual void OnSettingSubPanelHoverOut(object obj)
        {
            if (null != this.mUIData.mSettingRoot && !this.mUIData.mSettingBtn.Focus)
            {
                this.mUIData.mSettingRoot.SetActive(false);
                this.CheckAutoHide();
            }
        }

        protected virtual float GetDefaultRotateX()
        {
            return defalutRot;
        }

        /// <summary>
        /// When the root transform is unassigned, the getters fall back to identity rotation and to
        /// the world position (0, 0, 3.0014).
        /// </summary>
        public virtual Quaternion GetTopBarNavRotation()
        {
            return this.mUIData.mTopNavBarRootTrs != null ? this.mUIData.mTopNavBarRootTrs.rotation : Quaternion.identity;
        }

        public virtual Vector3 GetTopBarNavPosition()
        {
            return this.mUIData.mTopNavBarRootTrs != null ? this.mUIData.mTopNavBarRootTrs.position : new Vector3(0f, 0f, 3.0014f);
        }

        public virtual Quaternion GetSwiperRotation()
        {
            return this.mUIData.mSwiperViewRootTrs != null ? this.mUIData.mSwiperViewRootTrs.rotation : Quaternion.identity;
        }

        public virtual Vector3 GetSwiperPosition()
        {
            return this.mUIData.mSwiperViewRootTrs != null ? this.mUIData.mSwiperViewRootTrs.position : new Vector3(0f, 0f, 3.0014f);
        }
    }
}
