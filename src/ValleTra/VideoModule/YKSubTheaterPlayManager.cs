/*
 * Runs playback for the theater video module. It answers the console's source interfaces
 * (progress, zoom, play and pause, streams, barrages, next video, interactive-video branches) by
 * reading the video data provider and the player object m_lab. It also reacts to player callbacks
 * such as prepared, first start, seek, pause and buffer end. Those callbacks keep shared state up
 * to date: local progress saved per tv id, the prepare info reused by restarts, and timers for
 * progress and the next-video tip. They also broadcast VideoInfoChanged messages to other views.
 * Side flows (download, auth, YingXiao) freeze playback through NeedPauseVideoProgress_Enter and
 * release it through the matching _Exit, and 3D video is shown as 2D while they are open.
 * Interactive (IVG) switches queue the next clip on m_lab and end the current one with
 * SetEndTime(0), or restart the SDK when the player is in error or releasing.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using VRStandardAssets.Utils;
using brariVio;
using ValleTra.YKUI;
using Eppy;
using IVG;
using galriLia;
using VelteVio;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// 小剧场模块播放管理
    /// </summary>
    public class YKSubTheaterPlayManager : YKSubVideoPlayBaseManager, IProgressSource, 
        IZoomSource, IVideoPlayPauseSource, IStreamSource, IVideoBarrageSource, IVideoDoBiSource, 
        IGetRotation, ISkipHeaderAndTailerSource, ISendBarrageSource, IVideoNextSource, IVG.IVGVideoInterface, ISendChatSource,
        IVideoBranchSource, IVideoInterstitialSource, IQuitSource, IVideoSkipGuideSource, IVideoPlayAgainSource, IVideoBackDefaultSource,
        IVideoPlayGuideSource, IFunctionSource
    {
        /// <summary>
        /// Input kinds that can wake the controller; NotifyControllerToShow treats every value
        /// except None as a reason to force the controller visible, and within this class only
        /// Rotate is sent, from OnMiControllerTransformChange.
        /// </summary>
        public enum DordaTorControllerInputEvent
        { 
            None = 0,
            Swipe=1,
            Click=2,
            Rotate=3,
            ConsoleShow=4
        }

        /// <summary>
        /// Last visibility applied by SetControllerStatus, kept so a repeated call with the same
        /// value returns early; OnEnterVideoPlay resets it to None so the first call after entering
        /// always applies.
        /// </summary>
        public enum ControllerStatus
        { 
            None=0,
            Show=1,
            Hide=2
        }

        /// <summary>
        /// Which side flow currently holds the video frozen; only one value is stored, and
        /// NeedPauseVideoProgress_Exit unfreezes only when the type it is given equals the stored
        /// one.
        /// </summary>
        public enum NeedPauseVideoProgressType
        {
            None=0,
            DownLoadProgress=1,
            VideoAuth=2,
            TheaterYingXiao=3
        }

        /// <summary>
        /// Registered in OnEnterVideoPlay and shut down in ShutDownManager, so its events cover one
        /// play session.
        /// </summary>
        private YKPanoramaVideoPingBack mPanoromaPingBack = new YKPanoramaVideoPingBack();
        /// <summary>
        /// Static, so every instance of this manager shares one barrage manager; OnEnterVideoPlay
        /// rebinds it to the current instance with BindBarrageSource(this) before initialising it.
        /// </summary>
        private static YKBarrageManager mBarrageManager = new YKBarrageManager();
        /// <summary>
        /// Screen lock requested through SetLockStatus; GetLockStatus hides it during panorama
        /// playback and UnLockWhenShutDown clears it.
        /// </summary>
        private bool mIsVideoScreenLocked = false;
        private bool _isSportLiveChatFix;

        #region NextVideo
        /// <summary>
        /// Retry interval of 10,000 ms used by OnCheckNextVideo when the remaining time cannot be
        /// computed yet, that is when the duration is unknown or the position is already at or past
        /// the effective end.
        /// </summary>
        private const int mCheckNextVideoDuration = 1000 * 10;
        /// <summary>
        /// The next-video tip is due once fewer than NextVideoTipDuration plus
        /// NextVideoTipDurationMargin (3,000 + 600 = 3,600 ms) remain; otherwise the check timer is
        /// set to wake 3,000 ms before the end.
        /// </summary>
        private const int NextVideoTipDuration = 1000 * 3;
        private const int NextVideoTipDurationMargin = 600;
        /// <summary>
        /// Holds the last next-video toast so OnBeforeEnterVideoPlay can hide it when another video
        /// starts.
        /// </summary>
        private Toast mNextVideoTips = null;
        private readonly String[] _8ks = new String[]{
         "3600072400",
         "3483525200",
         "3351961800",
                "6251957400",
              "6251935600",
                    "9826941700"

        };

        /// <summary>
        /// Next is disabled when the provider has no next square data or reports NoNextVideo; past
        /// those two checks every console sub type returns true.
        /// </summary>
        public bool IfEnableNextControl()
        {
            if (PlayPageData.NextPlaySquareData == null)
            {
                return false;
            }

            if (PlayPageData.NextVideoSquareStatus == VideoDataProvider.GetNextVideoStatus.NoNextVideo)
            {
                return false;
            }

            if (GetVideoConsoleSubType() == VideoConloseSubType.None || GetVideoConsoleSubType() == VideoConloseSubType.Album)
            {
                return true;
            }
            else
            { 
                //IVG交互模式下使用block_next 的qipuid, 不使用普通的下一集方式，以便更好的支持IVG平滑跳转
                return true;
            }
        }

        public bool IfShowNextSwitchButton()
        {
            // Only the plain sub type (None) shows the next-video switch; BlackCat and every
            // interactive sub type hide it.
            if (GetVideoConsoleSubType() == VideoConloseSubType.None)
            {
                return true;
            }
            else if (GetVideoConsoleSubType() == VideoConloseSubType.BlackCat)
            {
                return false;
            }
            else
            {
                return false;
            }
        }


        public PsNextSquare NextPlaySquareData()
        {
            // Read straight from the play page data, which holds the same next square and status
            // that IfEnableNextControl checks.
            return PlayPageData.NextPlaySquareData;
        }

        public VideoDataProvider.GetNextVideoStatus NextVideoSquareStatus()
        {
            return PlayPageData.NextVideoSquareStatus;
        }

        #endregion

  

        #region Barrage Send
        // ISendBarrageSource
        public bool IfShowSendBarrageButton()
        {
            // Follows the provider's global barrage switch, not the user's local barrage toggle
            // from GetLocalBarrageStatus.
            return IsGlobalEnableBarrage();
        }

        public bool IfEnableSendControl()
        {
            // Sending is blocked while the module is in its exception error state, whatever the
            // login or barrage settings.
            if (mInExceptionError)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The permission result code is not inspected; the continuation is registered as an Update
        /// event action so IsOpenSendBarrage runs from the game object update loop instead of
        /// inside the permission callback.
        /// </summary>
        private void PermissionCallbackToMainThread(int ret)
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (_p) =>
            {
                IsOpenSendBarrage();
            });
        }

        public void TryOpenSendBarrageView()
        {
            // Requests RECORD_AUDIO first; PermissionCallbackToMainThread then moves on to
            // IsOpenSendBarrage, which does the login check.
            ScriptManager.GetInstance().MyBasePermission.StartPermission("android.permission.RECORD_AUDIO",
                new BasePermission.PrivilegeInstance(PermissionCallbackToMainThread));
        }

        private void IsOpenSendBarrage()
        {
            // A logged-out user is sent into the login flow with the ConsoleLogin button type and
            // the send page is not opened; the user has to trigger sending again after logging in.
            if (!VRServiceManager.GetLoginService().IsLogin())
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "TryOpenSendBarrageView() Hasn't Login Need to Login Now");
                mVideoAuthController.ExecVideoAuthProgress(AuthenButtonsType.ConsoleLogin, AuthenExecuteType.OpenLogin);
                return;
            }

            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "TryOpenSendBarrageView() Has Login Just Switch to Send Barrage Page");
            // Console and screen dialog are hidden before the page switch so they do not overlap
            // the send page.
            if (mConsole != null)
            {
                mConsole.HideConsole();
            }

            ShowScreenDialogRoot(false);

            BarrageSendData.BarrageSendAcceptInfo acceptData = new BarrageSendData.BarrageSendAcceptInfo();
            // Barrage kind follows IsPanorama, the same split GetBarrageType makes from the render
            // type.
            acceptData.mBarrageType = mVideoDataProvider.IsPanorama ? YKBarrageType.Panorama : YKBarrageType.Normal2d;
            acceptData.tvid = mVideoDataProvider.GetCurrentVideoQpId.ToString();
            // GetCurrentPosition is in milliseconds; scaling by 0.001 and casting truncates to
            // whole seconds, e.g. 83,700 ms becomes 83.
            acceptData.play_time_second = (int)(GetCurrentPosition() * 0.001f);
            // The send page opens with the rotation from GetUIRotation, so it faces the same way
            // as the console or the camera.
            acceptData.mQuaternion = GetUIRotation();
            YKPageManager.GetInstance().SwitchToPage(YKPageType.BarrageSendPage, new ViewData(acceptData));
        }
        #endregion

        #region Skip TailerHeader Sendbarrage
        public bool IfShowSkipHeaderAndTailerSwitch()
        {
            if (mVideoDataProvider != null)
            {
                // Without a provider the switch is hidden and skipping reads as disabled.
                return mVideoDataProvider.IfShowSkipHeaderAndTailerSwitch;
            }
            return false;
        }

        public bool GetSkipHeaderAndTailerEnabled()
        {
            if (mVideoDataProvider != null) {
                return mVideoDataProvider.GetSkipHeaderAndTailerEnabled;
            }
            return false;
        }

        public void SaveLocalSkipHeaderAndTailerEnabled(bool enable)
        {
            // The choice is saved through the provider and, when a player exists, also pushed to
            // m_lab so it applies to the current playback; with no provider nothing is saved.
            if (mVideoDataProvider != null)
            {
                mVideoDataProvider.SaveLocalSkipHeaderAndTailerEnabled(enable);
                if (m_lab != null)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "SaveLocalSkipHeaderAndTailerEnabled() enable="+ enable);
                    m_lab.EnableSkipHeaderAndTailer(enable);
                }
            }
        }
        #endregion

        #region  Authentication AND DataPurchase

        public override Quaternion GetUIRotation()
        {
            // Picks the rotation for floating UI in priority order: identity when console or
            // provider is missing, or for a 2D video whose view is not locked; then the console's
            // rotation when it is visible; then the download view's when a download panel is in
            // progress; then the camera's.
            IYKView downloadView = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoDetailDownload);
            if (mConsole == null || mVideoDataProvider == null
                || (!mVideoDataProvider.IsPanorama && !ScriptManager.GetInstance().MainCameraVrInput.ViewLocked))
            {
                return Quaternion.identity;
            }

            if (mConsole.Visible())
            {
                return mConsole.GetRotation();
            }

            if (InDownloadProgress() && downloadView != null && downloadView.viewTransform != null)
            {
                return downloadView.viewTransform.rotation;
            }

            Transform cameraTransform = null;
            if (VRBase<UniformVR>.Inst.CameraRoot != null)
            {
                cameraTransform = VRBase<UniformVR>.Inst.CameraRoot.transform;
            }

            // For panorama only the yaw is kept, so UI stays upright whatever the head pitch; e.g.
            // camera angles (20, 135, 5) give (0, 135, 0). A 2D video with a locked view gets the
            // full camera rotation.
            if (mVideoDataProvider.IsPanorama)
            {
                Vector3 euler = cameraTransform.rotation.eulerAngles;
                euler.x = 0f;
                euler.z = 0f;
                return Quaternion.Euler(euler);
            }
            return cameraTransform.rotation;
        }

        public override void DoVideoModuleAuthByType(Action<ECashierStep> callBack, AuthenButtonsType authType)
        {
            // Auth and login are carried out by the auth controller; this manager only forwards
            // the request.
            mVideoAuthController.DoVideoModuleAuthByType(callBack, authType);
        }

        public override void DoLogin(YKLoginManage.IYKLogin loginCallBack)
        {
            // Uses the NormalLogin button type, unlike the ConsoleLogin type used by the
            // send-barrage and send-chat paths.
            mVideoAuthController.ExecVideoAuthProgress(AuthenButtonsType.NormalLogin, AuthenExecuteType.OpenLogin, null ,null, loginCallBack);
        }

        #endregion

        #region VR Rerelated Issues Module
        // IStreamSource
        public bool IfEnableDolbyControl()
        {
            // Dolby cannot be toggled for offline playback or while the module is in an error
            // state.
            if (IsOffline())
            {
                return false;
            }

            if (mInExceptionError)
            {
                return false;
            }

            return true;
        }
        public bool IfSupportDolbySwitch()
        {
            // Without a provider the switch is reported as unsupported.
            if (mVideoDataProvider == null)
            {
                return false;
            }

            return mVideoDataProvider.NeedShowGlobalVideoDolbyButton();
        }

        public bool GetLocalDolbyStatus()
        {
            // Offline playback always reports Dolby as off, whatever setting the provider has
            // stored.
            if (IsOffline())
            {
                return false;
            }
            return mVideoDataProvider.GetLocalDolbyEnabledStatus();
        }

        public bool IfShowQuitBtn()
        {
            // The quit button is hidden while an explore clip of an interactive video plays.
            if (mVideoDataProvider.IsInExploreVideo)
            {
                return false;
            }
            return true;
        }

        private void DoSetLocalDolbyStatus(bool enableDolby, bool showTips , bool videoStart = false)
        {
            // Dolby switching itself is done by the bit stream executer; videoStart is passed
            // through unchanged.
            mBitStreamExecuter.DoSetLocalDolbyStatus(enableDolby, showTips , videoStart);
        }

        public void SetLocalDolbyStatus(bool enableDolby, bool makeToast = true)
        {
            // Toasts by default; callers pass false to switch quietly.
            mBitStreamExecuter.SetLocalDolbyStatus(enableDolby, makeToast);
        }

        #endregion

        #region  Lock Screen
        public override bool IfShowLockSwitchButton()
        {
            // BlackCat interactive videos never show the lock switch; every other sub type does.
            if (GetVideoConsoleSubType() == VideoConloseSubType.BlackCat)
            {
                return false;
            }
            return true;
        }

        public override bool CanLockScreen()
        {
            // Locking is offered only for flat video, since a panorama surrounds the viewer.
            return !mVideoDataProvider.IsPanorama;
        }

        public override bool GetLockStatus()
        {
            // A lock stored earlier is reported as unlocked while panorama plays, so panorama UI
            // never sees a locked screen.
            return mIsVideoScreenLocked && !mVideoDataProvider.IsPanorama;
        }

        public override void SetLockStatus(bool status)
        {
            // Only the flag changes here; releasing the camera lock happens in UnLockWhenShutDown.
            mIsVideoScreenLocked = status;
            DordatorLog.LogDebug(YKDebugLogPrefix.s_videoMoudle, "SetLockStatus()=" + status);
        }
        #endregion

        public override void SetBrightness(float brightness)
        {
            base.SetBrightness(brightness);
            // Mathf.Lerp clamps its t to 0..1, so barrage brightness stays within 0.2..1:
            // brightness 0 gives 0.2, 0.5 gives 0.6, 1 gives 1.
            float brightnessScale = Mathf.Lerp(0.2f, 1f, brightness);
            mBarrageManager.ScreenBrightnessChanged(brightnessScale);
        }

        #region TheaterComponents
        public bool IsOffline()
        {
            // Offline means the provider's current play type is Offline; Dolby, stream lists and
            // bit stream selection take separate offline paths on this.
            return mVideoDataProvider.CurDordaTorPlayType == DordatorPlayType.Offline;
        }

        public bool IfShowBarrageSwitch()
        {
            return mVideoDataProvider.IfShowBarrageSwitch;
        }

        public bool IsFakeWriteBarrageEnable()
        {
            // Without a provider the fake write barrage is reported as off.
            return mVideoDataProvider != null ? mVideoDataProvider.GetFakeWriteBarrageEnabled() : false;
        }

        public bool GetLocalBarrageStatus()
        {
            return mVideoDataProvider.GetLocalBarrageEnabled();
        }

        public void SetLocalBarrageStatus(bool enable)
        {
            // The setting is saved before the barrage manager is told, so the manager reads the
            // new value when it reacts.
            mVideoDataProvider.SaveBarrageLocalStatus(enable);
            mBarrageManager.LocalBarrageStatusChange();
            if (m_lab != null)
            {
                // Ping back reports barrages as on ("1") only when they are enabled and the
                // barrage switch is visible; any other case reports "0".
                if (enable && IfShowBarrageSwitch())
                {
                    m_lab.UpdateIsDmPingBack("1");
                }
                else
                {
                    m_lab.UpdateIsDmPingBack("0");
                }
            }
        }

        public bool IsGlobalEnableBarrage()
        {
            return mVideoDataProvider.GetGlobalBarrageEnabled();
        }

        public YKBarrageType GetBarrageType()
        {
            // Every render type other than Normal is treated as a panorama for barrage layout.
            return mVideoDataProvider.GetVideoPanoramaType == VideoRenderType.Normal? YKBarrageType.Normal2d : YKBarrageType.Panorama;
        }

        public override void ShutDownManager()
        {
            // The reset view button and the controller are restored first, so the main scene does
            // not inherit hidden controls from playback.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnShowResetViewButton, true);
            SetControllerStatus(true);

            // Passing true makes the unlock use the user-manual click path, and the hide timer is
            // stopped so it cannot hide the controller after leaving.
            UnLockWhenShutDown(true);
            SetHideControllerTimer(false);

            // Base shutdown runs before the barrage and ping back shutdowns; after that the cinema
            // scene is unloaded back to Main and the dialog rotation binding made in
            // OnEnterVideoPlay is removed.
            base.ShutDownManager();
            mBarrageManager.ShutDownBarrageManager();
            if (mPanoromaPingBack != null)
            {
                mPanoromaPingBack.ShutDownEvent();
            }

            //VR CINEMA 2D时退出时 通知SYSVideoModule
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged, new EppyTuple<VideoInfoStatus, object>(VideoInfoStatus._2dTheaterExit, null));

            ScriptManager.GetInstance().SceneLoaderManager.UnLoadScene(YK_SceneLoaderManager.DORDATORSceneName.CinemaTheater,
                YK_SceneLoaderManager.DORDATORSceneName.Main);
            ScriptManager.GetInstance().DialogBoxController.BindGetRotationInterface(null);
        }

        #endregion

        #region  //播放控制模块
        public bool GetCurPausedStatus()
        {
            // With no player the video counts as paused.
            if (m_lab != null)
            {
                return m_lab.Status.IsPaused;
            }
            return true;
        }

        public void OnPlayStatusTryToChange()
        {
            // Toggles only when IsPlaying() holds (player inited and playing) and no ad is
            // running; it then pauses when the player is not paused and resumes otherwise.
            if (!IsPlaying() || IsAding())
            {
                return;
            }

            if (!GetCurPausedStatus())
            {
                Pause();
            }
            else
            {
                Resume();
            }
        }

        public void Pause()
        {
            // Pausing is refused with no player, for live chat, and for LiveNormal streams, which
            // offer no play control.
            if (m_lab == null || mVideoDataProvider.IsLiveChat)
            {
                return;
            }

            if (mCurLiveType == VideoLiveType.LiveNormal)
            {
                return;
            }
            // Both progress timers stop so no progress is saved or broadcast while paused; Resume
            // or OnFirstStart starts them again.
            mTimerManager.StopTimer(VideoTimerType.VideoProgress);
            mTimerManager.StopTimer(VideoTimerType.VideoProgressMoreFrequent);

            // History is saved only when the player is really playing, so pausing an already
            // paused video does not save a stale position.
            if (m_lab.Status.IsPlaying)
            {
                SaveHistory(SaveHistoryType.CurrentPosition);
            }
            m_lab.Pause();
            TurnLigthOn(true);
        }

        public void Resume()
        {
            // The player resumes first, so the IsPlaying read afterwards decides whether the
            // progress timers restart.
            if (m_lab != null)
            {
                m_lab.Resume();
            }

            bool curStausPlaying = m_lab == null ? false : m_lab.Status.IsPlaying;
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().RefreshVideoPlayStatisticPlayMode("7");
            // Progress timers restart only for video that is neither live chat nor LiveNormal and
            // that is playing after the resume; the frequent timer also needs an interact center.
            // Lights are turned off and the next-video check is armed again.
            if (!mVideoDataProvider.IsLiveChat && mCurLiveType != VideoLiveType.LiveNormal && curStausPlaying)
            {
                mTimerManager.StartTimer(VideoTimerType.VideoProgress, OnVideoProgressChange);
                if (mVideoDataProvider.InteractCenter != null)
                {
                    mTimerManager.StartTimer(VideoTimerType.VideoProgressMoreFrequent, OnVideoProgressChangeMoreFrequent);
                }
            }

            TurnLigthOn(false);
            CheckNextVideo();
        }

        public bool IfEnablePlayControl()
        {
            // Play control is off in an error state and for LiveNormal streams.
            if (mInExceptionError)
            {
                return false;
            }

            if (mCurLiveType == VideoLiveType.LiveNormal)
            {
                return false;
            }
            //猫视频如果视频结束后，点暂停也不会触发
            //还出现playstatus状态修改为resume，但是页面上播放按钮是暂停图标
            if (mVideoDataProvider.IsInCatNormalVideo && mVideoDataProvider.InteractCenter.IsCurVideoPlayOver())
            {
                return false;
            }
            return true;
        }

        public bool IfSupportPlaySwitch()
        {
            // Every live type except LiveNormal shows the play switch.
            return mCurLiveType != VideoLiveType.LiveNormal;
        }

        public bool IfEnableProgressBarControl()
        {
            // The progress bar is blocked only by the exception error state.
            if (mInExceptionError)
            {
                return false;
            }
            return true;
        }

        public bool IsAding()
        {
            // Ad and playing flags count only after the player reports inited; before that both
            // methods return false.
            if (m_lab == null)
            {
                return false;
            }
            return m_lab.Status.IsInited && m_lab.Status.IsAding; 
        }

        public bool IsPlaying()
        {
            if (m_lab == null)
            {
                return false;
            }
            return m_lab.Status.IsInited && m_lab.Status.IsPlaying;
        }


        public void OnZoomChanged(float value)
        {
            // Only the flat screen handler supports zoom, so zoom changes are ignored while a
            // panorama handler is active.
            NormalVideoPlaneHandler normalHandler = m_curVideoPlaneHandler as NormalVideoPlaneHandler;
            if (normalHandler != null)
            {
                normalHandler.RefreshNormalScreenZoomFactor(value);
                OnScreenLayOutChangedNotifyOtherModule(normalHandler);

                bool isLiveChat = mVideoDataProvider.IsLiveChat;
                // Cache key precedence: sport overrides everything, then live chat, then movie
                // zoom, then the default key; GetZoomSize reads from the same key.
                String keyStr = isLiveChat ? "CacheKey_ZoomSize_Lanlario" : (mVideoDataProvider.IsMovieZoomFactor ? "CacheKey_MovieZoomSize" : "CacheKey_ZoomSize");
                keyStr = IsSport() ? "CacheKey_SportSize" : keyStr;
                // value is the 0..1 slider position; the stored value is the absolute scale
                // MinScreenScale + (MaxScreenScale − MinScreenScale) × value, which GetZoomFactor
                // later turns back into a slider position.
                float lerreValue = Mathf.Lerp(NormalVideoPlaneHandler.MinScreenScale, NormalVideoPlaneHandler.MaxScreenScale, value);
                PlayerPrefs.SetFloat(keyStr, lerreValue);
            }
        }

        public override void OnVideoSizeChanged(int width, int height)
        {
            if (m_curVideoPlaneHandler != null)
            {
                NormalVideoPlaneHandler normalHandler = m_curVideoPlaneHandler as NormalVideoPlaneHandler;
                // Without a provider the handler is sized as a non-3D, Normal render.
                Video3DType video3DType = mVideoDataProvider != null ? mVideoDataProvider.GetVideo3DType : Video3DType.None;
                VideoRenderType videoRenderType = mVideoDataProvider != null ? mVideoDataProvider.GetVideoPanoramaType : VideoRenderType.Normal;
                m_curVideoPlaneHandler.OnVideoSizeChanged(width, height, video3DType, videoRenderType);
                if (normalHandler != null)
                {
                    // After resizing, the stored zoom is applied again so a new video size keeps
                    // the user's zoom, and the new screen anchor is passed on.
                    normalHandler.RefreshNormalScreenZoomFactor(GetZoomFactor());
                    OnScreenLayOutChangedNotifyOtherModule(normalHandler);
                }
            }

            
        }

        void OnScreenLayOutNeedRefresh(object obj)
        {
            // Handler for the slice-screen refresh message; it re-broadcasts the current flat
            // screen layout without changing the zoom.
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnScreenLayOutNeedRefresh()");
            if (m_curVideoPlaneHandler != null)
            {
                NormalVideoPlaneHandler normalHandler = m_curVideoPlaneHandler as NormalVideoPlaneHandler;
                if (normalHandler != null)
                {
                    OnScreenLayOutChangedNotifyOtherModule(normalHandler);
                }
            }
        }

        void OnScreenLayOutChangedNotifyOtherModule(NormalVideoPlaneHandler handler)
        {
            if (mBarrageManager != null)
            {
                // Barrages get the top position, width and height of the screen anchor so they lay
                // out over the visible screen.
                mBarrageManager.OnScreenSizeChanged(handler.m_ScreenAnchor.TopPos, handler.m_ScreenAnchor.Width, handler.m_ScreenAnchor.Height);
            }

            // Page data is fetched lazily and updated before VideoScreenChanged is sent, so
            // listeners that read it on the message get the new layout.
            if (mPlayPageData == null)
            {
                mPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            }
            mPlayPageData.UpdateScreenWidthAndHeightAndPosition(handler.m_ScreenAnchor.TopPos, handler.m_ScreenAnchor.BottomPos, handler.m_ScreenAnchor.Width, handler.m_ScreenAnchor.Height);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoScreenChanged, null);
        }
        #endregion


        protected override bool NeedCheckNextVideo()
        {
            // Only Vod and Offline playback schedule the next-video tip; every live type returns
            // false.
            if (mVideoDataProvider.CurrentPlayType == DordatorPlayType.Vod || mVideoDataProvider.CurrentPlayType == DordatorPlayType.Offline)
            {
                return true;
            }
            return false;
        }

        protected override void OnCheckNextVideo()
        {
            // Effective end is the player duration, or the tail time when tail skipping is on and
            // a positive tail time exists, so the tip is measured to where playback will stop.
            long curPos = m_lab.GetCurrentPosition();
            long duration = m_lab.GetDuration();
            bool needHT = mVideoDataProvider.GetSkipHeaderAndTailerEnabled;
            if (needHT && mVideoDataProvider.GetTailerTime()>0)
            {
                duration = mVideoDataProvider.GetTailerTime();
            }

            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnCheckNextVideo curPos={0},duration={1},skipHT={2},tailerTime={3},checkDuration={4}", 
                curPos, m_lab.GetDuration(),needHT , mVideoDataProvider.GetTailerTime(),duration));
            // Any pending tip timer is stopped first, so each pass leaves at most one scheduled
            // check.
            mTimerManager.StopTimer(VideoTimerType.NextVideoTip);
            // Unknown duration or a position at or past the end: check again in 10 s.
            if (duration<= 0 || curPos >= duration)
            {
                mTimerManager.StartTimer(VideoTimerType.NextVideoTip, OnCheckNextVideo, mCheckNextVideoDuration);
            }
            else if (curPos + NextVideoTipDuration + NextVideoTipDurationMargin > duration)
            {
                String nextVideoName = mVideoDataProvider.GetNextVideoTipString();
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnCheckNextVideo nextVideoName=" + nextVideoName);
                StringBuilder tips = new StringBuilder();
                tips.AppendFormat("即将播放{0}", nextVideoName);

                bool needShowTips = true;
                // Interactive videos that move to the next IVG clip on completion get no tip.
                if (mVideoDataProvider.InteractCenter != null && mVideoDataProvider.InteractCenter.NeedResponseCompleteToNextIVG)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnCheckNextVideo() In InteractMode");
                    needShowTips = false;
                }

                // An empty next-video name suppresses the toast.
                if (needShowTips && !string.IsNullOrEmpty(nextVideoName))
                {
                    mNextVideoTips = new Toast(YKPageType.YKVideoPlayPage);
                    mNextVideoTips.Show(tips.ToString(), false, ToastStyleEnum.Normal);
                }
            }
            else
            {
                // Wakes 3,000 ms before the end; e.g. duration 60,000 and position 50,000 give a
                // 7,000 ms timer, and at about 57,000 the check sees 57,000 + 3,600 > 60,000 and
                // shows the tip.
                long checkDuration = duration - curPos - NextVideoTipDuration;
                mTimerManager.StartTimer(VideoTimerType.NextVideoTip, OnCheckNextVideo, (int)checkDuration);
            }
        }

        protected override void OnCompleteToNextVideo()
        {
            // Completion after base handling is treated as an automatic move to the next video,
            // with the Auto statistics and cancel behaviour.
            base.OnCompleteToNextVideo();
            DoCheckNetWorkToNextVideoPlay(AutoPlayType.Auto);
        }

        private void OnIVGInteractiveBackToPast(UIMessageData msg)
        {
            // Null content is logged and dropped; content of any other type than
            // StoryGraphNodeUIMsg is logged as a null node.
            if (msg.messageContent == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, "OnIVGInteractiveBackToPast() message content is null");
                return;
            }
            //监听IVG BackToPast 消息
            if (mVideoDataProvider != null && mVideoDataProvider.InteractCenter!=null)
            {
                QYIVGUIMessageDefine.StoryGraphNodeUIMsg node = msg.messageContent as QYIVGUIMessageDefine.StoryGraphNodeUIMsg;
                if (node != null)
                {
                    mVideoDataProvider.InteractCenter.OnIVGInteractiveBackToPast(node);
                }
                else
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, "OnIVGInteractiveBackToPast() node is Null");
                }
            }
        }

        public void ResetIVGPlayerData()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "ResetIVGPlayerData()");
            if (mVideoDataProvider != null)
            {
                // Clears the IVG media info to empty strings before the next video is prepared.
                mVideoDataProvider.SetIVGVideoMediaInfo(string.Empty, string.Empty, string.Empty);
            }
            // None is not NoRelaxControl, so after a reset swipes and global clicks are no longer
            // blocked by the relax control checks.
            mIVGRelaxControlType = IVGRelaxControlType.None;
        }


        public override void OnPrepared(object param)
        {
            base.OnPrepared(param);

            // param is a ';' separated string with album id, tv id and url in its first three
            // fields, e.g. "a;b;c"; an empty or null string clears the media info instead.
            String str = (String)param;
            if (!String.IsNullOrEmpty(str))
            {
                String[] arraySplit = str.Split(';');
                String albumid = arraySplit[0];
                String tvid = arraySplit[1];
                String url = arraySplit[2];
                mVideoDataProvider.SetIVGVideoMediaInfo(albumid, tvid, url);
            }
            else
            {
                mVideoDataProvider.SetIVGVideoMediaInfo(string.Empty, string.Empty, string.Empty);
            }

            // The interact center is told after the provider is updated, so it reads the values
            // just stored.
            if (mVideoDataProvider.InteractCenter != null)
            {
                mVideoDataProvider.InteractCenter.OnPrepared(mVideoDataProvider.GetMediaAlbumId, mVideoDataProvider.GetMediaTvId, mVideoDataProvider.GetMediaURL);
            }
        }

        public override void OnPreparedForSelectRenderHandler(object param)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnPreparedForSelectRenderPlane() param="+param);
            // Bit stream data is reset on each prepare, so stream lists from the previous video
            // are not reused.
            mVideoDataProvider.GetBitStreamDataProvider.ResetProvider();

            // The fourth ';' field of param decides 8K: longer than two characters counts as 8K,
            // so "x;y;z;ab" is not 8K and "x;y;z;abc" is; a null param is treated as not 8K.
            bool is8KMovie = false;
            if (param != null)
            {
                string info = (string)param;
                String[] arraySplit = info.Split(';');
                String bid = arraySplit[3];
                is8KMovie = bid.Length > 2 ? true : false;
            }

            // Handler selection applies only to panorama video: 8K on the plain panorama handler
            // switches to the 8K plane, non-8K on the tile handler switches back, and non-8K
            // already on the panorama handler just refreshes rendering; other combinations keep
            // the current handler.
            if (mVideoDataProvider.IsPanorama)
            {
                if (is8KMovie && (m_curVideoPlaneHandler as PanoramaVideoPlaneHandler) != null)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnPreparedForSelectRenderPlane() Switch PanoramaVideoPlaneHandler to TileBaseVideoPlaneHandler");
                    DordatorVideoPlaneBaseHandler handler = VideoPlaneRenderManager.Ins.GetVideoPlaneHandler(VideoPlaneRenderManager.RenderPlaneType._8KPanoramaPlane);
                    SwitchVideoRenderPlaneHandler(handler);
                }
                else if (!is8KMovie && (m_curVideoPlaneHandler as TileBaseVideoPlaneHandler) != null)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnPreparedForSelectRenderPlane() Switch TileBaseVideoPlaneHandler to PanoramaVideoPlaneHandler");
                    DordatorVideoPlaneBaseHandler handler = VideoPlaneRenderManager.Ins.GetVideoPlaneHandler(VideoPlaneRenderManager.RenderPlaneType.PanoramaPlane);
                    SwitchVideoRenderPlaneHandler(handler);
                }
                else if (!is8KMovie && (m_curVideoPlaneHandler as PanoramaVideoPlaneHandler) != null)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnPreparedForSelectRenderPlane() RefreshPanoramaVideoRender()");
                    PanoramaVideoPlaneHandler panoramaVideoPlaneHandler = (m_curVideoPlaneHandler as PanoramaVideoPlaneHandler);
                    panoramaVideoPlaneHandler.RefreshPanoramaVideoRender();
                }
            }
        }

        public override void OnPaused()
        {
            // Each pause is passed to the interact center, the console's play button and
            // VideoInfoChanged listeners.
            if (mVideoDataProvider.InteractCenter != null)
            {
                mVideoDataProvider.InteractCenter.OnPaused();
            }
            if (mConsole != null)
            {
                mConsole.RefreshPlayStatus();
            }
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged,
                new EppyTuple<VideoInfoStatus, object>(VideoInfoStatus.Pause, null));
        }

        protected override void OnPausedStarted(string msg)
        {
            // Reports playback going on again: the interact center gets OnResume and listeners get
            // a Resume status.
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnPausedStarted() msg={0}", msg));
            if (mVideoDataProvider.InteractCenter != null)
            {
                mVideoDataProvider.InteractCenter.OnResume();
            }
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged,
                new EppyTuple<VideoInfoStatus, object>(VideoInfoStatus.Resume, null));
        }

        public override void OnFirstStart(string msg)
        {
            // Media info is cleared first, so an empty msg leaves it empty with a start position
            // and duration of 0.
            base.OnFirstStart(msg);
            mVideoDataProvider.SetIVGVideoMediaInfo(string.Empty, string.Empty, string.Empty);

            string sPosition = "0";
            string videoDur = "0";
            if (!string.IsNullOrEmpty(msg))
            {
                string curAlbumId = string.Empty;
                string curvid = string.Empty;
                string curTvid = string.Empty;


                // msg fields are read by index: 0 album id, 1 vid, 2 start position in ms, 3 tv
                // id, 6 duration; at least seven ';' separated fields are needed. A duration that
                // fails to parse stays 0.
                string[] arraySplit = msg.Split(';');
                curAlbumId = arraySplit[0];
                curvid = arraySplit[1];
                sPosition = arraySplit[2];
                curTvid = arraySplit[3];
                videoDur = arraySplit[6];
                int mediaDuration = 0;
                int.TryParse(videoDur, out mediaDuration);
                mVideoDataProvider.SetIVGVideoMediaInfo(curAlbumId, curvid, curTvid, mediaDuration);
            }

            long position = 0;
            long.TryParse(sPosition, out position);
            int iVideoDuration = Util.TryParseInt(videoDur);
            // The history tip uses the start position reported by the player, not the saved
            // history value.
            CheckHistoryTips((int)position);

            // Progress timers start only for video that is neither live chat nor LiveNormal; Pause
            // and Resume stop and restart the same pair.
            if (!mVideoDataProvider.IsLiveChat && mCurLiveType != VideoLiveType.LiveNormal)
            {
                mTimerManager.StartTimer(VideoTimerType.VideoProgress, OnVideoProgressChange);
                if (mVideoDataProvider.InteractCenter != null)
                {
                    mTimerManager.StartTimer(VideoTimerType.VideoProgressMoreFrequent, OnVideoProgressChangeMoreFrequent);
                }
            }

            if (mVideoDataProvider.InteractCenter != null)
            {
                mVideoDataProvider.InteractCenter.OnStarted(mVideoDataProvider.GetMediaAlbumId, mVideoDataProvider.GetMediaTvId, mVideoDataProvider.GetMediaURL, position, mVideoDataProvider.GetMediaDuration);
            }

            // For non-live video the start position and duration are saved under the media tv id;
            // GetCurrentPosition, GetVideoDuration and CurPlayVodDuration read these later.
            if (!mVideoDataProvider.IsLive)
            {
                mVideoDataProvider.SaveToLocalProgress(mVideoDataProvider.GetMediaTvId, position);
                mVideoDataProvider.SaveToLocalDuration(mVideoDataProvider.GetMediaTvId, iVideoDuration);
            }
        }

        private void CheckHistoryTips(int startPos)
        {
            // Only videos opened from history and starting after the first 1,000 ms get a resume
            // tip.
            if (mVideoDataProvider != null  && mVideoDataProvider.CurVideoPlayData != null 
                && mVideoDataProvider.CurVideoPlayData.VideoWhereSource == VideoWhereSourceType.History && startPos>1000)
            {
                // A history start of 20,000 ms or more while the player is still under 5,000 ms
                // means playback began from the start, so no resume tip is shown; e.g. start
                // 30,000 with the player at 0 shows none, start 90,000 with the player at 90,000
                // shows one.
                if (startPos >= 20000 && m_lab.GetCurrentPosition() < 5000)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "CheckHistoryTips() ReStart Video No Need Tips");
                    return;
                }
                else if (mVideoDataProvider.InteractCenter != null && mVideoDataProvider.InteractCenter.NeedResponseCompleteToNextIVG)
                {
                    mVideoDataProvider.InteractCenter.CheckHistoryTipsIVG(startPos);
                }
                else
                {
                    String tips = String.Format("即将从{0}处进行续播", YK_VideoMoudleTools.GetTimeText(startPos));
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "CheckHistoryTips()=" + tips);
                    new Toast(YKPageType.YKVideoPlayPage).Show(tips, false, ToastStyleEnum.Normal);
                }
            }

            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "CheckHistoryTips() startTime="+ mVideoDataProvider.CurVideoPlayData.StartVideoTime + " labTime=" + m_lab.GetCurrentPosition()+" startPos="+startPos);
        }

        public override void OnSeekStarted(string msg)
        {
            // A msg that fails to parse gives 0, since long.TryParse sets its out value to 0 on
            // failure.
            base.OnSeekStarted(msg);
            long seekV = -1;
            long.TryParse(msg, out seekV);
            if (mVideoDataProvider.InteractCenter != null)
            {
                mVideoDataProvider.InteractCenter.OnSeekStarted(mVideoDataProvider.GetMediaTvId,seekV);
            }
        }

        public override void OnSeekEnded(string msg)
        {
            base.OnSeekEnded(msg);
            long seekV = -1;
            long.TryParse(msg, out seekV);
            // The seek target is saved and broadcast as progress before the interact center and
            // the console refresh, so both read the new position.
            OnRefreshVideoProgressData(seekV);
            if (mVideoDataProvider.InteractCenter != null)
            {
                mVideoDataProvider.InteractCenter.OnSeekEnded(mVideoDataProvider.GetMediaTvId, seekV);
            }
            if (mConsole != null)
            {
                mConsole.RefreshPlayStatus();
            }
        }

        public override void OnGotSubtitle(object subTitle)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, String.Format("OnGotSubtitle()->{0}", subTitle));
            // The subtitle object is forwarded unchanged to VideoInfoChanged listeners.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged,
                new EppyTuple<VideoInfoStatus, object>(VideoInfoStatus.OnGotSubtitle, subTitle));
        }

        public override void OnHeaderAndTailerInfoReady(long header, long tailer)
        {
            if (mVideoDataProvider != null)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, String.Format("OnHeaderAndTailerInfoReady() header={0},tailer={1}", header, tailer));
                // Header and tail times are stored, announced, and then CheckNextVideo runs again,
                // because the tail time changes the effective end that OnCheckNextVideo measures
                // against.
                mVideoDataProvider.UpdateHeaderAndTailerInfo(header, tailer);

                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged,
                    new EppyTuple<VideoInfoStatus, object>(VideoInfoStatus.HeaderAndTailerTimeChange, null));

                CheckNextVideo();
            }
        }

        public override VideoConloseSubType GetVideoConsoleSubType()
        {
            // Sub type comes from the interact mode: Album, BlackCat or Explore; no provider or
            // any other mode gives None.
            if (mVideoDataProvider != null)
            {
                if (mVideoDataProvider.CurInteractMode == IVG.Protocol.IXVAFENInteractMode.AlbumMode)
                {
                    return VideoConloseSubType.Album;
                }
                else if (mVideoDataProvider.CurInteractMode == IVG.Protocol.IXVAFENInteractMode.BlackCatMode)
                {
                    return VideoConloseSubType.BlackCat;
                }
                else if (mVideoDataProvider.CurInteractMode == IVG.Protocol.IXVAFENInteractMode.ExploreMode)
                {
                    // In Explore mode the main video itself reports None, so it behaves as a plain
                    // video; e.g. main id "1001" while playing tv id 1001 gives None, and playing
                    // 2002 gives Explore.
                    string mainVideoId = mVideoDataProvider.InteractCenter.GetInteractMainVideoIdOrEnterVideoId;
                    long mainTvId = Util.TryParseLong(mainVideoId);
                    if (mVideoDataProvider.GetMediaTvId == mainTvId)
                    {
                        return VideoConloseSubType.None;
                    }
                    return VideoConloseSubType.Explore;
                }
            }
            return VideoConloseSubType.None;
        }

        public long CurPlayTvId()
        {
            return mVideoDataProvider.GetMediaTvId;
        }

        public long CurVideoQpId()
        {
            return mVideoDataProvider.GetCurrentVideoQpId;
        }

        public string CurVideoGuideQpId()
        {
            // Guide video id is returned only for interactive BlackCat videos; otherwise an empty
            // string.
            if (mVideoDataProvider.IsInteractModeVideo && mVideoDataProvider.IsBlackCat)
            {
                return mVideoDataProvider.InteractCenter.GetInteractGuideVideoId;
            }
            return string.Empty;
        }

        public long CurPlayAlbumId()
        {
            return mVideoDataProvider.GetCurrentPlayAlbumQpid;
        }
        #region //IVG Interface

        public void IVGSwitchNextVideo(long tvId, int startTime, string s2s3s4 = "")
        {
            // Bottom tips are hidden before any switch so they do not stay over the next clip.
            EventMgr.TriggerEvent(EventMgr.HideBottomTips);
            if (m_lab == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, "m_lab is null");
                return;
            }

            // With a current error or a player that is releasing, nothing can be queued on the
            // player, so playback restarts through the SDK with the new tv id and start time.
            if (MCurVideoError != null || m_lab.IsSDKPlayerInReleaseProgress())
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "BackToPast() Restart Now error={0},isprepared={1},stoped={2},stopping={3}", MCurVideoError!=null ,!m_lab.Status.IsPrepared , m_lab.Status.IsStopped ,m_lab.Status.IsStopping);
                TryReStartVideoWithNewQpId(tvId, startTime);
                return;
            }

            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "BackToPast() IVGSetNextVodPlay");
            // Otherwise the tv id is queued as the next vod in the current album and the current
            // clip is ended at once, so the player moves to it.
            IVGSetNextVodPlay(mVideoDataProvider.GetCurrentPlayAlbumQpid, tvId, string.Empty, startTime);
            IVGSwitchVideoNow();
        }

        public override void TryReturnMajorVideo()
        {
            // Only Explore clips can return to the main video; for any other sub type an error is
            // logged and nothing happens.
            VideoConloseSubType consoleType = GetVideoConsoleSubType();
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "TryReturnMajorVideo() consoleType=" + consoleType.ToString());
            if (consoleType == VideoConloseSubType.Explore)
            {
                if (mVideoDataProvider.InteractCenter != null && mVideoDataProvider.InteractCenter.GetIVGStatisticInterface != null)
                {
                    // Marks the switch as manual for the IVG statistics before switching.
                    mVideoDataProvider.InteractCenter.GetIVGStatisticInterface.setManualSwitchVideo(true);
                }

                if (MCurVideoError != null || m_lab.IsSDKPlayerInReleaseProgress())
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "TryReturnMajorVideo() ErrorHappened Restart Now");
                    // On error or release, the main video restarts at its saved local progress, so
                    // it continues where it was left.
                    long inputTvId = mVideoDataProvider.GetCurrentVideoQpId;
                    long startPos = mVideoDataProvider.GetLocalProgress(inputTvId);
                    TryReStartVideoWithNewQpId(inputTvId, (int)startPos);
                }
                else
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "TryReturnMajorVideo() IVGSwitchVideoNow()");
                    // Otherwise the current clip is ended with SetEndTime(0) and the player goes
                    // on to the clip queued on m_lab.
                    IVGSwitchVideoNow();
                }
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, string.Format("TryReturnMajorVideo() subtype={0}, can't switch to MainVideo", consoleType));
            }
        }

        public void IVGSetPreLoad(string qpid, int playerDefinition, long startTime)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, string.Format("IVGSetPreLoad() qpId={0},playerDefinination={1},startTime={2}", qpid, playerDefinition, startTime));
        }

        public void IVGDeleteAllPreload()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "IVGDeleteAllPreload()");
            // Clears every preloaded video on the player; without a player only the log runs.
            if (m_lab != null)
            {
                m_lab.DeleteAllPreLoadVideoInfor();
            }
        }

        public void RefreshStatistic(string clipid, string vvauto)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, string.Format("RefreshStatistic() clipid={0},vvauto={1}", clipid, vvauto));
            // A clip id equal to the main video's qp id is sent as empty, so main-video plays
            // report no clip; e.g. clipid "1001" on main video 1001 sends "clipid;".
            if (clipid == mVideoDataProvider.GetCurrentVideoQpId.ToString())
                clipid = String.Empty;

            // Each parameter goes out as a separate "key;value" RefreshPingBackParam message.
            VRServiceManager.GetMessageService().SendMessage("RefreshPingBackParam", string.Format("{0};{1}", "clipid", clipid));
            VRServiceManager.GetMessageService().SendMessage("RefreshPingBackParam", string.Format("{0};{1}", "vvauto", vvauto));
            // Prepare info keeps the values too, so a later prepare or restart carries the same
            // statistics.
            if (m_prepareInfo != null)
            {
                m_prepareInfo.sdkStatistic.clipid = clipid;
                m_prepareInfo.sdkStatistic.vvauto = vvauto;
            }
        }

        void OnRefreshs2s3s4PlayStatistic(object obj)
        {
            string str = obj as string;
            if (string.IsNullOrEmpty(str))
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "OnRefreshs2s3s4PlayStatistic() input str is null");
            }
            else
            {
                // Expects "type|subtype|rseat"; RemoveEmptyEntries drops empty segments, so "a||c"
                // yields two parts and is rejected.
                string[] arraySplit = str.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (arraySplit.Length != 3)
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "OnRefreshs2s3s4PlayStatistic() input str count is not equal to 3:" + str);
                }
                else
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnRefreshs2s3s4PlayStatistic() input str:" + str);
                    if (m_prepareInfo != null)
                    {
                        m_prepareInfo.sdkStatistic.statisticFromType = arraySplit[0];
                        m_prepareInfo.sdkStatistic.statisticFromSubType = arraySplit[1];
                        m_prepareInfo.sdkStatistic.statisticBabelRseat = arraySplit[2];

                        // The same three values are sent to the player twice, under the from_*
                        // names and under s2, s3 and s4.
                        Dictionary<string, string> dict = new Dictionary<string, string>();
                        dict.Add("from_type", arraySplit[0]);
                        dict.Add("from_sub_type", arraySplit[1]);
                        dict.Add("from_rseat", arraySplit[2]);
                        dict.Add("s2", arraySplit[0]);
                        dict.Add("s3", arraySplit[1]);
                        dict.Add("s4", arraySplit[2]);

                        m_lab.UpdateMultiSDKStatisticParams(dict);
                    }
                }
            }
        }





        /// <summary>
        /// Starts as RelaxControl; NoRelaxControl blocks swipe seeking and global clicks and turns
        /// the movie light effect off, and ResetIVGPlayerData sets None, which blocks neither.
        /// </summary>
        private IVGRelaxControlType mIVGRelaxControlType = IVGRelaxControlType.RelaxControl;
        public void SetIVGRelaxControlType(IVGRelaxControlType type)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, string.Format("SetIVGRelaxControlType() IVGRelaxControlType={0}", type));
            // The console is hidden before the type is stored when control is being locked down.
            if (type == IVGRelaxControlType.NoRelaxControl)
            {
                mConsole.HideConsole();
            }
            mIVGRelaxControlType = type;
            if (type == IVGRelaxControlType.NoRelaxControl)
            {
                ScriptManager.GetInstance().PanoramaFilterlMgr.YKMovieLightsEffective(false);
            }
            else
            {
                ScriptManager.GetInstance().PanoramaFilterlMgr.YKMovieLightsEffective(true);
            }
        }

        public void IVGSetNextLocalPlay(string localMp4File, bool fromMain, bool endNow)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, string.Format("IVGSetNextLocalPlay() SwitchNow={0},fromMain={1},mp4={2}", endNow, fromMain, localMp4File));
            // Queues a local mp4 as the next clip on the player.
            m_lab.SetLocalMp4Next(localMp4File);
            // endNow ends the current clip at once; when it was the main video its position is
            // saved first, so returning to it resumes there.
            if (endNow)
            {
                if (fromMain)
                {
                    SaveHistory(SaveHistoryType.CurrentPosition);
                }
                m_lab.SetEndTime(0);
            }
        }

        public void IVGSetNextVodPlay(long albumId, long tvId, string vid, long startPosition)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, string.Format("IVGSetNextVodPlay() albumId={0},tvId={1},vId={2}.startPosition={3}",
                albumId, tvId, vid, startPosition));

            // A nonzero tv id is written into the prepare info, so a later restart prepares the
            // new clip; a zero tv id is logged and the prepare info keeps the old one.
            if (m_prepareInfo != null && m_prepareInfo is PrepareInfo)
            {
                PrepareInfo curInfoIVG = (m_prepareInfo as PrepareInfo);
                long newtvid = tvId;
                bool tryconvertsuc = !(tvId == 0);
                if (tryconvertsuc)
                {
                    curInfoIVG.tvQId = newtvid;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "IVGSetNextVodPlay set new prepareinfo tvid=" + newtvid);
                }
                else
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, "IVGSetNextVodPlay try ulong tvid fail tvid="+tvId);
                }
            }

            // Player definition is picked for the target tv id; the start position is narrowed to
            // int for SetVodNext.
            int playerDefinition = GetPrepareSDKRenderType(tvId);
            m_lab.SetVodNext(albumId.ToString(), tvId.ToString(), vid, playerDefinition, 0, (int)startPosition);
        }

        public void IVGSwitchVideoNow()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "IVGSwitchVideoNow()");
            // BlackCat videos raise the panorama fade animation with state 0 before the switch.
            if (mVideoDataProvider.IsBlackCat)
            {
                EventMgr.TriggerEvent<int>(EventMgr.OnVideoPanoramaFadeAnimationStateChanged, 0);
            }
            // An end time of 0 ends the current clip immediately, which makes the player move to
            // the queued next clip.
            m_lab.SetEndTime(0);
        }

        public void IVGSwitchVideoEndTime(long endtime)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "IVGSwitchVideoEndTime() endtime=" + endtime);
            // Sets when the current clip ends; passing 0 is what IVGSwitchVideoNow does.
            m_lab.SetEndTime(endtime);
        }

        public override void OnPlayNext(string msg)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "IVGOnPlayNext() msg=" + msg);
            // msg holds album id, tv id and vid as its first three ';' fields; an empty msg is
            // ignored.
            if (!string.IsNullOrEmpty(msg))
            {
                string[] arraySplit = msg.Split(';');
                long nextAlbumId = Util.TryParseLong(arraySplit[0]);
                long nextTvId = Util.TryParseLong(arraySplit[1]);
                string nextVid = arraySplit[2];

                if (mVideoDataProvider.InteractCenter != null)
                {
                    mVideoDataProvider.InteractCenter.OnPlayNext(nextAlbumId, nextTvId, nextVid);
                }
            }
        }

        #endregion

        public override void OnBufferEnd()
        {
            // Progress is refreshed as soon as buffering ends instead of waiting for the next
            // timer tick.
            base.OnBufferEnd();
            OnVideoProgressChange();
        }

        protected override void OnVideoProgressChange()
        {
            long seekV = 0;

            // Before the video has started the saved local progress is used, so the same value is
            // saved and broadcast again.
            if (m_lab != null && mStatusVideoStarted)
            {
                seekV = m_lab.GetCurrentPosition();
            }
            else
            {
                seekV = mVideoDataProvider.GetLocalProgress(mVideoDataProvider.GetMediaTvId);
            }
            OnRefreshVideoProgressData(seekV);
        }

        protected void OnRefreshVideoProgressData(long seekV)
        {
            // Shared by the progress timer, buffer end and seek end: it saves the position under
            // the media tv id, which GetCurrentPosition reads for VOD, then broadcasts it and
            // updates the console only when visible.
            mVideoDataProvider.SaveToLocalProgress(mVideoDataProvider.GetMediaTvId, seekV);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged,
                new EppyTuple<VideoInfoStatus, object>(VideoInfoStatus.ProgressChange, seekV));
            if (mConsole != null && mConsole.Visible())
            {
                mConsole.OnVideoProgressChanged();
            }
        }

        protected void OnVideoProgressChangeMoreFrequent()
        {
            // The frequent timer is only started with an interact center, and the center is
            // checked again here before the position is sent.
            if (mVideoDataProvider.InteractCenter != null)
            {
                long seekV = m_lab.GetCurrentPosition();
                mVideoDataProvider.InteractCenter.OnVideoProgressMoreFrequent(mVideoDataProvider.GetMediaTvId, seekV);
            }
        }

        #region EnterVideoDataManager
        private void OnBootPrepareVideoOver(object obj)
        {
            // obj must be a boxed bool; a null obj is ignored.
            if (obj != null)
            {
                bool suc = (bool)obj;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnBootPrepareVideoOver() suc=" + suc);
                // A failed boot prepare shows the retry alert only while a next-video play is
                // pending, so failures from other starts are not turned into next-video prompts.
                if (this.mWaitforNextVideoPlay && !suc)
                {
                    YKViewHelper.ShowCommonAlert(OnCommonAlertCall, "播放失败，请重试", "重试", "取消");
                }
            }

        }
        private void OnCommonAlertCall(object obj)
        {
            // obj is the alert's boxed bool; retry tries the automatic next video again, cancel
            // shows the exception UI and ends the wait.
            bool suc = (bool)obj;
            if (suc)
            {
                DoCheckNetWorkToNextVideoPlay(AutoPlayType.Auto);
            }
            else
            {
                OnDoExceptionUI();
                this.mWaitforNextVideoPlay = false;
            }
        }

        private void On8KChangedDolby(object param)
        {
            // The new Dolby flag is stored in the prepare info before a full restart, so the
            // restarted prepare uses it.
            bool enableDolby = (bool)param;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "On8KChangedDolby switch="+enableDolby);
            if (m_prepareInfo != null)
            {
                PrepareInfo curInfo = m_prepareInfo as PrepareInfo;
                if (curInfo != null)
                {
                    curInfo.mEnableDolby = enableDolby;
                }
            }

            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "On8KChangedDolby TryReStartVideo Now...");
            TryReStartVideo();
        }

        private void OnNeedToNextVideoByManual(object param)
        {
            // Manual next requests are dropped while next video data is Fetching or not yet
            // requested (None).
            if (mVideoDataProvider.NextVideoSquareStatus == VideoDataProvider.GetNextVideoStatus.Fetching
                || mVideoDataProvider.NextVideoSquareStatus == VideoDataProvider.GetNextVideoStatus.None)
            {
                DordatorLog.LogWarning(YKDebugLogPrefix.s_videoMoudle, "OnNeedToNextVideoByManual Is fetching Next Video Now");
            }
            else
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle
                    , string.Format("OnNeedToNextVideoByManual Try Play Next Video Now,PlayType={0}"
                    , (AutoPlayType)param));
                // param must be the boxed AutoPlayType of the request.
                DoCheckNetWorkToNextVideoPlay((AutoPlayType)param);
            }
        }

        private void DoCheckNetWorkToNextVideoPlay(AutoPlayType playType = AutoPlayType.Auto)
        {
            // The waiting flag is cleared first and set again only when a next video really
            // exists.
            this.mWaitforNextVideoPlay = false;
            if (mVideoDataProvider.HasValidNextVideoToPlay())
            {
                if (playType == AutoPlayType.Auto)
                {
                    // Play mode statistic is "6" for automatic and "0" for manual next plays.
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().RefreshVideoPlayStatisticPlayMode("6");
                }
                else
                {
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().RefreshVideoPlayStatisticPlayMode("0");
                }

                // While set, a failed boot prepare reported to OnBootPrepareVideoOver shows the
                // retry alert.
                mWaitforNextVideoPlay = true;

                YKVideoPlayPageData data = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                PsNextSquare squareData = mVideoDataProvider.GetNextVideoSquare();
                // Next square type maps to source type: RECOMMEND to GuessLike, SUPER to
                // Recommend, TOPIC to SubjectTopic, PERIPHERAL to PeripheralVideo, ALBUM to Album;
                // anything else stays UnKnown.
                VideoWhereSourceType sourceType = VideoWhereSourceType.UnKnown;
                if (squareData.NextType == NextSquareType.RECOMMEND) sourceType = VideoWhereSourceType.GuessLike;
                if (squareData.NextType == NextSquareType.SUPER) sourceType = VideoWhereSourceType.Recommend;
                if (squareData.NextType == NextSquareType.TOPIC) sourceType = VideoWhereSourceType.SubjectTopic;
                if (squareData.NextType == NextSquareType.PERIPHERAL) sourceType = VideoWhereSourceType.PeripheralVideo;
                if (squareData.NextType == NextSquareType.ALBUM)
                {
                    sourceType = VideoWhereSourceType.Album;
                }
                bool isDoWithOffline = false;

                long nextS2_albumID = squareData.AlbumId;
                long nextS3_tvID = squareData.QipuId();
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnCompleteToNextVideo DoCheckNetWorkToNextVideoPlay albumId={0},QpId={1},sourceType={2}", nextS2_albumID, nextS3_tvID, sourceType.ToString()));
                // A finished download of the next video is played offline first, which needs no
                // network check.
                VideoDownloadService.VideoDownloadTaskInfo taskInfo = YKVideoPlayBoot.Ins.CheckIfHaveOffLine(nextS2_albumID , nextS3_tvID);
                if (taskInfo!=null)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnCompleteToNextVideo DoCheckNetWorkToNextVideoPlay for next video type={0} Play OffLine"
                        , squareData.NextType.ToString()));
                    OffLineExtraData offLineData = new OffLineExtraData();
                    offLineData.needCheckAlbumHistory = false;
                    offLineData.mSourceType = sourceType;
                    offLineData.mAutoPlayType = playType;
                    YKVideoPlayBoot.Ins.TryPlayOffLineVideo(taskInfo, offLineData);
                    isDoWithOffline = true;
                }
                else
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnCompleteToNextVideo DoCheckNetWorkToNextVideoPlay for next video type={0} Can't Find Play OffLine"
                        , squareData.NextType.ToString()));
                }


                if (!isDoWithOffline)
                {
                    // Without network an alert offers retry, which runs this method again with the
                    // same play type; cancel ends the play only for Auto, so a manual request that
                    // is cancelled leaves the current video as it is.
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        YKViewHelper.ShowCommonAlert((obj) =>
                        {
                            bool suc = (bool)obj;
                            if (suc)
                            {
                                DoCheckNetWorkToNextVideoPlay(playType);
                            }
                            else
                            {
                                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnCompleteToNextVideo Cancel PlayType=" + playType.ToString());
                                if (playType == AutoPlayType.Auto)
                                {
                                    OnDoExceptionUI();
                                    this.mWaitforNextVideoPlay = false;
                                }
                            }
                        }, "网络未连接，请检查", "重试", "取消");
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnCompleteToNextVideo DoCheckNetWorkToNextVideoPlay NetWork Error");
                    }
                    else
                    {
                        DordatorLog.LogInfo("UNITY", string.Format("{0}OnCompleteToNextVideo DoCheckNetWorkToNextVideoPlay for next video type={1}"
                       , YKDebugLogPrefix.s_videoMoudle, squareData.NextType.ToString()));
                        if (squareData.NextType == NextSquareType.ALBUM)
                        {

                            // Album next videos must be in the current album; a different album id
                            // is logged as an error and nothing is played.
                            if (squareData.AlbumId != mVideoDataProvider.GetCurrentPlayAlbumQpid)
                            {
                                DordatorLog.LogError("UNITY", string.Format("{0}OnCompleteToNextVideo DoCheckNetWorkToNextVideoPlay Fatal Error NextAlbumId != CurrentAlbumId "
                                  , YKDebugLogPrefix.s_videoMoudle));
                            }
                            else
                            {
                                DoVideoPlayAutoStatistic(squareData._square.ChnId(), playType, "episode", squareData.QipuId().ToString(), YKVideoPlayStatistic.auto_episodes);

                                // Album play keeps the current album, subject topic and subject
                                // name, so the album context carries over.
                                YKVideoPlayBoot.Ins.TryPlayVideoForAlbum(squareData._square, mVideoDataProvider.GetCurrentPlayAlbumQpid, mVideoDataProvider.GetCurrentSubjectTopicQpId, data.SubjectName, sourceType, playType);
                                DordatorLog.LogInfo("UNITY", string.Format("{0}OnCompleteToNextVideo DoCheckNetWorkToNextVideoPlay for next video type={1} Play Vod"
                                    , YKDebugLogPrefix.s_videoMoudle, squareData.NextType.ToString()));
                            }
                        }
                        else if (squareData.NextType == NextSquareType.TOPIC)
                        {
                            DoVideoPlayAutoStatistic(squareData._square.ChnId(), playType, "rec_topic", squareData.QipuId().ToString(), YKVideoPlayStatistic.auto_play);

                            YKVideoPlayBoot.Ins.TryPlayVideoForSubjectTopic(squareData._square, mVideoDataProvider.GetCurrentSubjectTopicQpId, data.SubjectName, sourceType, playType);
                        }
                        else if (squareData.NextType == NextSquareType.RECOMMEND || squareData.NextType == NextSquareType.SUPER)
                        {
                            DoVideoPlayAutoStatistic(squareData._square.ChnId(), playType, squareData.NextType == NextSquareType.RECOMMEND ? "rec_suggest" : "rec_relative",
                                                     squareData.QipuId().ToString(), YKVideoPlayStatistic.auto_play);

                            // An album id of 0 means the recommended video stands alone; otherwise
                            // it is played in its own album with no topic.
                            if (squareData.AlbumId == 0)
                            {
                                YKVideoPlayBoot.Ins.TryPlayVideoForRecommendOrGuessLike(squareData._square, sourceType, playType);
                            }
                            else
                            {
                                YKVideoPlayBoot.Ins.TryPlayVideoForAlbum(squareData._square, squareData.AlbumId, 0, string.Empty, sourceType, playType);
                            }
                        }
                        else if (squareData.NextType == NextSquareType.PERIPHERAL)
                        {
                            DoVideoPlayAutoStatistic(squareData._square.ChnId(), playType, "rec_periphery", squareData.QipuId().ToString(), YKVideoPlayStatistic.auto_play);
                            // Peripheral videos follow the same rule: album id 0 plays standalone,
                            // any other plays within that album.
                            if (squareData.AlbumId == 0)
                            {
                                YKVideoPlayBoot.Ins.TryPlayVideo(squareData._square, 0, string.Empty, sourceType, playType);
                            }
                            else
                            {
                                YKVideoPlayBoot.Ins.TryPlayVideoForAlbum(squareData._square, squareData.AlbumId, 0, string.Empty, sourceType, playType);
                            }
                        }
                    }
                }
            }
            else
            {
                // With no valid next video the exception UI is shown.
                OnDoExceptionUI();//没有可播放的接口，退出
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnCompleteToNextVideo DoCheckNetWorkToNextVideoPlay Can't find Next Video to play"));
            }
        }

        private void DoVideoPlayAutoStatistic(int chnId, AutoPlayType playType, string simulateBlock, string simulateQpId, string simulateRseat)
        {
            // rseat is the simulated block; s4 is simulateRseat for Auto, next for ConsoleNext,
            // next_focus for ConsoleFocusNext, and auto_play otherwise. E.g. Auto with "episode"
            // and auto_episodes gives block "autoplay", rseat "episode", s4 auto_episodes.
            var playMode = StatisticUtil.GetStatisticCurrentPlayVideoType;
            var rseat = simulateBlock;
            var s4 = YKVideoPlayStatistic.auto_play;
            if (playType == AutoPlayType.Auto)
            {
                s4 = simulateRseat;
            }
            else if (playType == AutoPlayType.ConsoleNext)
            {
                s4 = YKVideoPlayStatistic.ConsoleWidgetType.next;
            }
            else if (playType == AutoPlayType.ConsoleFocusNext)
            {
                s4 = YKVideoPlayStatistic.ConsoleWidgetType.next_focus;
            }
            // Only automatic plays also record a simulated click, so automatic and manual plays
            // report the same path.
            if (playType == AutoPlayType.Auto)
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().SimulateAutoPlayClick(simulateBlock,
                                    simulateQpId, simulateRseat);
            }
            var block = playType == AutoPlayType.Auto ? "autoplay" : "nextplay";
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().RefreshVideoPlayStatisticInput(block,
                playMode, rseat, string.Empty, s4, s4, string.Empty, chnId, simulateQpId, string.Empty, StatisticDict.VideoSourceL2.Default, string.Empty);
        }

        protected override void OnCompleteForIVG()
        {
            // Completion is passed to the interact center with the media tv id that just finished.
            if (mVideoDataProvider.InteractCenter != null)
            {
                mVideoDataProvider.InteractCenter.OnComplete(mVideoDataProvider.GetMediaTvId);
            }
        }
        #endregion
        public float GetZoomSize()
        {
            // Default scale is 1.0 for movie zoom and sport and 0.85 otherwise; any value stored
            // by OnZoomChanged under the same key wins over it.
            float deaultZoomFactor = 1.0f;
            if (mVideoDataProvider.IsMovieZoomFactor)
            {
                deaultZoomFactor = 1.0f;
            }
            else
            {
                deaultZoomFactor = 0.85f;
            }

            if (mVideoDataProvider.IsSport)
            {
                deaultZoomFactor = 1.0f;
            }

            bool isLiveChat = mVideoDataProvider.IsLiveChat;
            String keyStr = isLiveChat ? "CacheKey_ZoomSize_Lanlario" : (mVideoDataProvider.IsMovieZoomFactor ? "CacheKey_MovieZoomSize" : "CacheKey_ZoomSize");

            keyStr = IsSport() ? "CacheKey_SportSize" : keyStr;

            return PlayerPrefs.GetFloat(keyStr, deaultZoomFactor);
        }

        public float GetZoomFactor()
        {
            // Turns the stored absolute scale back into a 0..1 slider position: (size −
            // MinScreenScale) / TotalSizeLength.
            float size = GetZoomSize();
            float factor = (size - NormalVideoPlaneHandler.MinScreenScale) / NormalVideoPlaneHandler.TotalSizeLength;
            return factor;
        }

        #region StartChange
        protected override void OnBeforeEnterVideoPlay(bool tryRestart)
        {
            // A pending next-video tip is hidden so it does not carry over to the video being
            // entered.
            if (mNextVideoTips != null)
            {
                mNextVideoTips.Hide();
            }

            // Page data is fetched lazily before base runs, since layout updates write into it.
            if (mPlayPageData == null)
            {
                mPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            }

            base.OnBeforeEnterVideoPlay(tryRestart);
        }
        protected override void OnEnterVideoPlay()
        {
            // This manager is registered as the interact video interface before interactive init
            // starts, since init may call back into it.
            if (mVideoDataProvider != null)
            {
                mVideoDataProvider.SetInteractModuleVideoInterface(this);
                if (mVideoDataProvider.NeedTryInteractMode)
                {
                    // Each init step is stored; only the three Done steps complete init, passing
                    // whether the video really is interactive.
                    mVideoDataProvider.MakeInitInteractVideoData((step, obj) =>
                    {
                        mVideoDataProvider.CurInteractiveInitStep = step;
                        if (step == QYIVGInitModule.InitStep.DoneWithInteract || step == QYIVGInitModule.InitStep.DoneWithOutInteract || step == QYIVGInitModule.InitStep.DoneWithOutInteractForCat)
                        {
                            mVideoDataProvider.OnInitInteractVideoDataSuc(step == QYIVGInitModule.InitStep.DoneWithInteract);
                        }
                    });
                }
            }

            UnityVideoPlayerMachine.Ins.CleaUnityVideoPlayerMachine();

            // Dialog boxes read their rotation from GetUIRotation until ShutDownManager unbinds
            // it.
            ScriptManager.GetInstance().DialogBoxController.BindGetRotationInterface(this);


            // Stereo materials are put back to 3D and IVG data cleared before the session state
            // below is reset; DoReStartVideoSDKPrepareMovie also calls this, so every reset runs
            // on restarts too.
            Convert3DTo2D(false);
            ResetIVGPlayerData();
            mDuration = -1;

            mWaitforNextVideoPlay = false;
            // The shared barrage manager is bound to this instance before it is initialised.
            mBarrageManager.BindBarrageSource(this);

            mBarrageManager.InitBarrageManager();

            mPanoromaPingBack.RegisterEvent();
            mBeforeStatusPlaying = false;
            mHasFreezed = false;
            // Controller status None makes the next SetControllerStatus call apply whatever the
            // last session left behind.
            mCurControllerStatus = ControllerStatus.None;
            mNeedPauseVideoProgressType = NeedPauseVideoProgressType.None;
            SetHideControllerTimer(false);
            mBitStreamExecuter.Reset();
            mInDownloadStatus = false;
            mNeedToDelayRestartVideo = false;
            mDuration = 0;
            mCurPlayPosition = 0;


            _isSportLiveChatFix = true;


            // All related side views are hidden first, and only the sport live chat view is shown
            // again when the provider asks for it.
            YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKVideoRecommend, false);
            YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKVideoSportLiveChat, false);
            YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKVideoDetail, false);
            YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKVideoDetailDownload, false);
            // A sport live with its chat room open shows the room's board, which joins the room.
            if (mVideoDataProvider.IsShowSportLiveChat)
            {
                YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKVideoSportLiveChat, true);
            }
            // Panorama hides the reset view button; 2D shows it only while the view is not locked,
            // and a locked 2D view leaves it unchanged.
            if (mVideoDataProvider.IsPanorama)
            {
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnShowResetViewButton, false);
            }
            else if (!ScriptManager.GetInstance().MainCameraVrInput.ViewLocked)
            {
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnShowResetViewButton, true);
            }

            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnEnterVideoPlay()");
            base.OnEnterVideoPlay();
        }
        #endregion

        #region VideoInterface

        /// <summary>
        /// Cached by GetVideoDuration; OnSelectProgress multiplies the slider by it, so while it is
        /// 0 every selection maps to position 0.
        /// </summary>
        protected int mDuration;
        /// <summary>
        /// Last position requested by the user or read back; GetCurrentPosition overwrites it on
        /// every call.
        /// </summary>
        protected long mUserSeekPosition;

        /// <summary>
        /// Saved local duration of the media tv id for VOD; 0 for live.
        /// </summary>
        protected int CurPlayVodDuration
        {
            get
            {
                if (mVideoDataProvider!=null && !mVideoDataProvider.IsLive)
                {
                    return mVideoDataProvider.GetLocalDuration(mVideoDataProvider.GetMediaTvId);
                }
                return 0;
            }
        }
        public int GetVideoDuration()
        {
            int theDuration = 0;
            // Returns 0 until the video has started; live uses the live window length, VOD the
            // duration saved in OnFirstStart.
            if (mVideoDataProvider != null && m_lab != null && (mStatusVideoStarted))
            {
                if (mVideoDataProvider.IsLive)
                {
                    mDuration = (int)mVideoDataProvider.GetLiveDuration();
                    theDuration = mDuration;
                }
                else
                {
                    mDuration = mVideoDataProvider.GetLocalDuration(mVideoDataProvider.GetMediaTvId);
                    theDuration = mDuration;
                }
            }

            return theDuration;
        }

        public int GetCurrentPosition()
        {
            
            if (m_lab != null && (mStatusVideoStarted))
            {
                // Live position is relative to the live start and clamped to the live window; e.g.
                // start 1,000,000, player 1,090,000, duration 3,600,000 give 90,000.
                if (mVideoDataProvider.IsLive)
                {
                    long position = m_lab.GetCurrentPosition();

                    long liveStartTime = mVideoDataProvider.GetLiveStartPlayTime();
                    position -= liveStartTime;

                    if (position < 0) position = 0; //修正了seek快捷调整播放点时可能出现负数的情况
                    else if (position > (long)mVideoDataProvider.GetLiveDuration())
                    {
                        position = (long)mVideoDataProvider.GetLiveDuration();
                    }

                    mCurPlayPosition = (int)position;

                    if (mCurPlayPosition <= 0)
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("currentPosition<=0;GetCurrentPosition_Live:GetCurrentPosition={0}, liveStartTime={1},m_lab.Status.IsPlaying={2},GetLiveDuration={3}"
                          , m_lab.GetCurrentPosition(), liveStartTime, m_lab.Status.IsPlaying, mVideoDataProvider.GetLiveDuration()));
                    }
                }
                else
                {
                    // VOD returns the saved local progress kept by the progress timer and seek
                    // callbacks, not a fresh player read.
                    mCurPlayPosition = (int)mVideoDataProvider.GetLocalProgress(mVideoDataProvider.GetMediaTvId);
                }
            }

            if (mCompleteFromPreview)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("Seek mUserSeekPosition={0}, mCurPlayPosition={1},m_lab.Status.IsPlaying={2},mCompleteFromPreview={3}", 
                    mUserSeekPosition, mCurPlayPosition, m_lab.Status.IsPlaying,mCompleteFromPreview));
            }

            // Before the video starts the last cached position is returned and stored again.
            mUserSeekPosition = mCurPlayPosition;

            return mCurPlayPosition;
        }
        // IProgressSource
        public long GetHeaderTime()
        {
            // With no provider, header and tail times are 0, which progress UI treats as none.
            if (mVideoDataProvider == null)
            {
                return 0;
            }
            return mVideoDataProvider.GetHeaderTime();
        }

        public long GetTailerTime()
        {
            if (mVideoDataProvider == null)
            {
                return 0;
            }
            return mVideoDataProvider.GetTailerTime();
        }

        public float GetAvailableProgress()
        {
            if (m_lab == null)
                return 0;

            // A non-positive live duration gives 0 progress.
            int duration = (int)mVideoDataProvider.GetLiveDuration();
            if (duration <= 0)
            {
                return 0;
            }

            float progress = 0f;
            long liveStartTime = mVideoDataProvider.GetLiveStartPlayTime();
            long liveEndTime = mVideoDataProvider.GetLiveEndPlayTime();

            long serverTime = mVideoDataProvider.GetCurrentServerTime();

            // Fraction of the live window already broadcast, by server time: e.g. start 1,000,000,
            // end 4,600,000, duration 3,600,000 and server time 1,900,000 give 0.25; before the
            // start it is 0 and from the end on it is 1.
            if (serverTime <= liveStartTime)
            {
                progress = 0;
            }
            else if (serverTime >= liveEndTime)
            {
                progress = 1;
            }
            else
            {
                progress = (float)(serverTime - liveStartTime) / duration;
            }

            return progress >= 1 ? 1 : progress;
        }

        public bool IsPaused()
        {
            return this.m_lab.Status.IsPaused;
        }

        public void OnSelectProgress(float progress)
        {
            bool curStatusPlaying = (m_lab.Status.IsPlaying);

            // Selection is ignored unless the player is playing, and also while a seek is still
            // running.
            if (!curStatusPlaying)
            {
                return;
            }

            if (!m_lab.Status.IsSeeking)
            {
                // Target is slider fraction × cached duration, e.g. 0.25 × 120,000 = 30,000 ms.
                long current = (long)(mDuration * progress);
                if (mVideoDataProvider.IsLive)
                {
                    long liveStartTime = mVideoDataProvider.GetLiveStartPlayTime();
                    mUserSeekPosition = (int)current;
                    // Live seeks go to an absolute player time, the live start plus the offset;
                    // e.g. start 5,000,000 and offset 30,000 seek to 5,030,000.
                    SeekToTarget(liveStartTime + current, true);
                }
                else
                {
                    mUserSeekPosition = (int)current;

                    long checkTarget = mUserSeekPosition;
                    bool canSeekToTarget = true;
                    if (mVideoDataProvider.InteractCenter != null)
                    {
                        // The interact center may move the target through the ref argument, e.g.
                        // to keep it within the current branch; the seek uses the adjusted value.
                        mVideoDataProvider.InteractCenter.CanSetTargetProgress(mUserSeekPosition, ref checkTarget);
                    }
                    mUserSeekPosition = checkTarget;

                    SeekToTarget(mUserSeekPosition, true);

                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("mUserSeekPosition={0},canSeekToTarget={1}"
                        , mUserSeekPosition, canSeekToTarget));
                }

                // Play tips show only when a seek really started; they show in play mode unless
                // the screen dialog is showing.
                if (m_lab.Status.IsSeeking)
                {
                    bool showInPlay = mScreenDialogPanel == null || !mScreenDialogPanel.GetScreenDialogShowingStatus();
                    mScreenTipsPanel.ShowPlayTips(showInPlay);
                }
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "mUserSeekPosition=" + mUserSeekPosition);
        }

        public void OnSwipeProgress(VRInput.SwipeDirection dir)
        {
            if (m_lab != null && mStatusOn && m_lab.Status.IsPlaying)
            {
                // Swipe seeking is off for LiveNormal and while a download panel or download state
                // is active.
                if (mCurLiveType == VideoLiveType.LiveNormal || InDownloadProgress())
                {
                    return;
                }

                bool isRight = dir == VRInput.SwipeDirection.RIGHT;
                bool canProgressChange = true;
                // Each swipe steps 15 s; the target is computed only so IVG rules can check it,
                // e.g. 40,000 swiping right checks 55,000.
                long duration = isRight ? 15 * 1000 : -15 * 1000;
                long current = m_lab.GetCurrentPosition() + duration;

                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnSwipeProgress() mIVGRelaxControlType=" + mIVGRelaxControlType);
                //IVG下可能不允许
                long checkTimger = current;
                // Blocked under NoRelaxControl or when an interactive video refuses the target;
                // m_lab.Step does the actual move.
                if (mIVGRelaxControlType == IVGRelaxControlType.NoRelaxControl ||
                    (mVideoDataProvider.IsInteractModeVideo && !mVideoDataProvider.InteractCenter.CanSetTargetProgress(current, ref checkTimger, true)))
                {
                    canProgressChange = false;
                }

                if (canProgressChange)
                {
                    m_lab.Step(isRight);
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(isRight ?
                        YKVideoPlayStatistic.ConsoleWidgetType.ff15 : YKVideoPlayStatistic.ConsoleWidgetType.fr15);
                }

            }
            else
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnSwipeProgress() step progress invalid m_lab["
                    + (m_lab != null) + "],mStatusOn[" + mStatusOn + "],IsPlaying[" + (m_lab != null ? (m_lab.Status.IsPlaying) : false) + "]");
            }
        }

        public VideoLiveType GetProgressType()
        {
            return mCurLiveType;
        }

        #endregion

        #region Intialize video materials
        protected override void OnDealWithAcquireSuccess(bool success)
        {
            // On success purchase info is fetched and next video data requested, so next-video
            // controls have data later in playback.
            base.OnDealWithAcquireSuccess(success);
            if (success)
            {
                AcquirePurchaseData(OnAcquirePurchaseCallBack);
                mVideoDataProvider.RequestNextVideoData();
            }
        }

        protected void AcquirePurchaseData(Action<bool> callBack)
        {
            YKVideoPlayPageData data = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            // Status is set to Acquiring before the request, so readers see it pending until
            // OnAcquirePurchaseCallBack stores a result.
            mVideoDataProvider.CurPurchaseStatus = VideoDataProvider.PurchaseStatus.Acquiring;
            data.AcquireVideoInfoPurchase(callBack);

        }
        #endregion

        protected override bool NeedShowConsoleWhenError()
        {
            // The error console stays hidden while the cashier popup is shown or a second video
            // page is open.
            if (YKViewManager.GetInstance().GetPopView(YKPopViewType.YKCashier).popViewStatus == YKPopViewStatus.Show
                || IsVideoPlaySecondPageOpened())
            {
                return false;
            }

            return true;
        }

        public override bool IsCanReturn
        {
            get
            {
                // Back is handled in order, and each step that acts returns false to keep the
                // page: an explore clip returns to the main video, then barrage display creation
                // blocks it, then an open download panel is closed, then a locked view is
                // unlocked.
                if (mVideoDataProvider != null)
                {
                    if(CheckIfBackToMainTvId())
                    {
                        TryReturnMajorVideo();
                        return false;
                    }
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "IsCanReturn() need't return to maintvid");
                }

                if (mBarrageManager.IsCreatingBarrageDisplay())
                {
                    return false;
                }

                if (mInDownloadStatus)
                {
                    // The close statistic depends on whether the panel was in its definition
                    // guide.
                    YKVideoDetailDownLoadViewCtrl downloadView = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoDetailDownload) as YKVideoDetailDownLoadViewCtrl;
                    if(downloadView!=null && downloadView.InDefinationGuideNow())
                    {
                        YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadDList(YKVideoPlayStatistic.DownloadDListRseat.control_ok);
                    }
                    else
                    {
                        YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadControl(YKVideoPlayStatistic.DownLoadRseat.control_shutdown);
                    }
                    
                    OnCloseDetailDownloadBtn(null);
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "IsCanReturn() Need To Close DownloadPanel()");
                    return false;
                }

                if (ScriptManager.GetInstance().MainCameraVrInput.ViewLocked)
                {
                    UnLockWhenShutDown(false);
                    return false;
                }

                return true;
            }
        }

        private bool CheckIfBackToMainTvId()
        {
            // True only when every condition holds: an interact center, init finished
            // DoneWithInteract, Explore mode, Normal sub type, and a nonzero media tv id different
            // from the main qp id.
            if(mVideoDataProvider.InteractCenter == null)
            {
                return false;
            }

            if (mVideoDataProvider.CurInteractiveInitStep != QYIVGInitModule.InitStep.DoneWithInteract)
            {
                return false;
            }

            if (mVideoDataProvider.InteractCenter.GetMode != IVG.Protocol.IXVAFENInteractMode.ExploreMode)
            {
                return false;
            }

            if (mVideoDataProvider.InteractCenter.GetSubInteractType != IVG.Protocol.IXVAFENInteractSubType.Normal)
            {
                return false;
            }

            long curTvId = mVideoDataProvider.GetMediaTvId;
            long mainTvId = mVideoDataProvider.GetCurrentVideoQpId;
            if ((curTvId != 0) && curTvId != mainTvId)
            {
                return true;
            }
            return false;
        }

        public override void OnFrameAvailableUpdate(object param)
        {
            if (m_curVideoPlaneHandler != null)
            {
                // Frame availability goes to the active plane handler, which swaps as render
                // planes change.
                m_curVideoPlaneHandler.OnFrameAvailableUpdate(param);
            }
        }

        public override void OnFrameUpdate(object param)
        {
            // Frame updates drive the theater manager when it exists.
            if (TheaterManager.Ins != null)
            {
                TheaterManager.Ins.OnFrameUpdate();
            }
        }

        protected void OnAcquirePurchaseCallBack(bool suc)
        {
            // Results that arrive after the module turned off are dropped.
            if(!mStatusOn)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnAcquirePurchaseCallBack() Just Return Can't Play Video");
                return;
            }

            bool retryAcquire = false;
            VideoDataProvider.PurchaseStatus purchaseStatus = suc ? VideoDataProvider.PurchaseStatus.Succeed : VideoDataProvider.PurchaseStatus.Failed;
            // A failure while the module is on keeps the status Acquiring and schedules another
            // request through the AcquireVideoInfoPurchase timer, so from this path Failed is
            // never stored while playing.
            if (mStatusOn && !suc)
            {
                purchaseStatus = VideoDataProvider.PurchaseStatus.Acquiring;
                retryAcquire = true;
            }    

            if(retryAcquire)
            { 
                mTimerManager.StartTimer(VideoTimerType.AcquireVideoInfoPurchase, () =>
                {
                    AcquirePurchaseData(OnAcquirePurchaseCallBack);
                });
            }

            if(suc)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnAcquirePurchaseCallBack success");
            }
            mVideoDataProvider.CurPurchaseStatus = purchaseStatus;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnAcquirePurchaseCallBack status={0}, suc={1}", purchaseStatus.ToString(), suc));
        }

        protected override void TurnLigthOn(bool isOn)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "TurnLigthOn() isOn=" + isOn);
            // Besides the base lights, the 3D scene lights follow; Pause turns them on, Resume
            // off.
            base.TurnLigthOn(isOn);
            if (ScriptManager.GetInstance().ThreeDScene != null)
            {
                ScriptManager.GetInstance().ThreeDScene.LightSwitch(isOn);
            }

        }

        protected override void OnDoExceptionUI()
        {
            base.OnDoExceptionUI();
            DordatorLog.LogInfo("UNITY", string.Format("{0}OnDoExceptionUI() YKSubTheaterPlayManager", YKDebugLogPrefix.s_videoMoudle));
        }


        /// <summary>
        /// Whether the video was playing when the freeze began, so unfreezing resumes only in that
        /// case.
        /// </summary>
        bool mBeforeStatusPlaying = false;
        /// <summary>
        /// Current freeze state; repeated calls with the same value are dropped.
        /// </summary>
        bool mHasFreezed = false;
        protected override void NeedCheckFreezedVideoStatus(bool paused)
        {
            if (mHasFreezed == paused)
            {
                return;
            }

            // The state is updated before the inited check, so a freeze requested before the
            // player is inited still counts and a repeat is ignored.
            mHasFreezed = paused;
            if (m_lab == null|| !m_lab.Status.IsInited)
            {
                return;
            }

            if (paused)
                mBeforeStatusPlaying = !m_lab.Status.IsPaused;


            base.NeedCheckFreezedVideoStatus(paused);

            DordatorPlayType type = mVideoDataProvider.CurrentPlayType;
            // Live and live chat are not paused on freeze but are resumed on unfreeze; VOD pauses
            // on freeze and resumes only if it was playing, e.g. a video the user had paused stays
            // paused after a download panel closes.
            if (type == DordatorPlayType.Live || type == DordatorPlayType.LiveChat)
            {
                if (!paused)
                {
                    Resume();
                }
            }
            else
            {
                if (paused)
                {
                    Pause();
                }
                else
                {
                    if (mBeforeStatusPlaying)
                    {
                        Resume();
                    }
                }
            }

            if (m_lab != null)
            {
                // The player sleeps while frozen and wakes afterwards; LiveNormal then seeks with
                // checkTarget off, so the -1 reaches m_lab.SeekTo unchanged.
                if (paused)
                {
                    m_lab.Sleep();
                }
                else
                {
                    m_lab.Wakeup();
                    if (mCurLiveType == VideoLiveType.LiveNormal)
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("CheckFreeVideoPlayManager SeekTo(-1),mCurLiveType={0}", mCurLiveType));
                        SeekToTarget(-1, false);
                    }
                }
            }
            
            // After the change any lock is released if needed and the console's play button
            // refreshed.
            UnLockIfNeeded();
            DordatorLog.LogDebug(YKDebugLogPrefix.s_videoMoudle, string.Format("CheckFreeVideoPlayManager paused={0},mBeforeStatusPlaying={1},mHasFreezed={2}", paused, mBeforeStatusPlaying, mHasFreezed));
            if (mConsole != null)
            {
                mConsole.RefreshPlayStatus();
            }
        }

        public void SeekToTarget(long target, bool checkTarget=true)
        {
            // With checking on, negative targets become 0; callers pass false to hand a negative
            // value straight to the player.
            if (checkTarget && target < 0)
            {
                target = 0;
            }

            if (m_lab!=null)
            {
                m_lab.SeekTo(target);
            }
        }
        
        private void UnLockWhenShutDown(bool shutDown = true)
        {
            // Does nothing unless the screen was locked through SetLockStatus.
            if (mIsVideoScreenLocked)
            {
                SetLockStatus(false);

                // The unlock controller is clicked only when head tracking is off; shutdown uses
                // InvokeOnUserManualClick and back handling uses InvokeOnClick.
                if (!ScriptManager.GetInstance().CameraController.GetHeadTrackEnabled()
                    && ScriptManager.GetInstance().UnLockController != null)
                {
                    if (!shutDown)
                    {
                        (ScriptManager.GetInstance().UnLockController as UnLockController).InvokeOnClick();
                    }
                    else
                    {
                        (ScriptManager.GetInstance().UnLockController as UnLockController).InvokeOnUserManualClick();
                    }
                    
                }
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "UnLockWhenShutDown()");
            }
        }

        protected override void NotifyGlobalSwpie(VRInput.SwipeDirection swipeDirection)
        {
            // Up and down swipes are forwarded as UpDownSwipePad (true for up) while the module is
            // on, LiveNormal included.
            if (swipeDirection == VRInput.SwipeDirection.UP || swipeDirection == VRInput.SwipeDirection.DOWN)
            {
                bool isUpDirection = swipeDirection == VRInput.SwipeDirection.UP;
                if (mStatusOn)
                {
                    VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.UpDownSwipePad, isUpDirection);
                }
            }

            // Left and right swipes seek, except for LiveNormal streams.
            if (mCurLiveType == VideoLiveType.LiveNormal)
            {
                return;
            }

            if (swipeDirection == VRInput.SwipeDirection.RIGHT || swipeDirection == VRInput.SwipeDirection.LEFT)
            {
                OnSwipeProgress(swipeDirection);
            }
        }

        protected override bool CheckGlobalClickedValid()
        {
            // Clicks need the base check, no download state, and, when an interact center exists,
            // any control type except NoRelaxControl.
            bool baseChceck = base.CheckGlobalClickedValid();
            bool availableIfInInteract = true;
            if(mVideoDataProvider!=null)
            {
                if (mVideoDataProvider.InteractCenter!=null)
                {
                    availableIfInInteract = mIVGRelaxControlType != IVGRelaxControlType.NoRelaxControl;
                }
            }
            return baseChceck && (!mInDownloadStatus) && availableIfInInteract;
        }
        #region ConvertVideoInfo

        #region Restart Video Immediately
        //重启视频强制走播放视频详情请求流程，以便获取如防盗链等下载后才能见到的信息
        public override void TryReStartVideo()
        {
            // The controller stops and the plane handler resets before the prepare info is
            // refreshed with the current tv id and its saved progress.
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "TryReStartVideo()");
            if (mVideoController != null)
            {
                mVideoController.Stop();
            }

            if (m_curVideoPlaneHandler != null)
            {
                m_curVideoPlaneHandler.Reset(null);
            }

            ModifyPreapreInfoWithNewStartPosition();
            YKPageType curVideoPage = CurVideoSecondPageOpened();
            // With a second video page open, the return to the play page and the prepare run from
            // the next Update event instead of right away.
            if (curVideoPage != YKPageType.None)
            {
                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (object param) =>
                {
                    BackToVideoPlayPageIfNeeded(false);
                    DoReStartVideoSDKPrepareMovie();
                });
            }
            else
            {
                DoReStartVideoSDKPrepareMovie();
            }
        }

        //从视频选集页面进入重启视频需要请求详情页，得到新的播放路径
        public override void TryReStartVideoWithFullRequest()
        {
            // Marks the play data as a Restart and enters again through EnterVideoPlay, which runs
            // the full data request; a second page is closed first on the next Update.
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "TryReStartVideoWithFullRequest()");
            YKPageType curVideoPage = CurVideoSecondPageOpened();
            if (curVideoPage != YKPageType.None)
            {
                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (object param) =>
                {
                    BackToVideoPlayPageIfNeeded(false);
                    mVideoDataProvider.CurVideoPlayData.mEnterVideoPlayParam.EnterVideoType = EnterVideoPlayType.Restart;
                    EnterVideoPlay(mVideoDataProvider.CurVideoPlayData);
                });
            }
            else
            {
                mVideoDataProvider.CurVideoPlayData.mEnterVideoPlayParam.EnterVideoType = EnterVideoPlayType.Restart;
                EnterVideoPlay(mVideoDataProvider.CurVideoPlayData);
            }
        }

        private void TryReStartVideoWithNewQpId(long inputtvid , int startpos)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("TryReStartVideoWithNewQpId() tvid={0},startpos={1}", inputtvid , startpos));
            // Tv id and start position are written into the prepare info before preparing, so the
            // SDK starts the given clip at that point.
            if (m_prepareInfo != null && m_prepareInfo is PrepareInfo)
            {
                PrepareInfo curInfo = m_prepareInfo as PrepareInfo;
                curInfo.startPosition = startpos;
                curInfo.tvQId = inputtvid;
            }

            YKPageType curVideoPage = CurVideoSecondPageOpened();
            if (curVideoPage != YKPageType.None)
            {
                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (object param) =>
                {
                    BackToVideoPlayPageIfNeeded(false);
                    DoReStartVideoSDKPrepareMovie();
                });
            }
            else
            {
                DoReStartVideoSDKPrepareMovie();
            }
        }

        public void DoReStartVideoSDKPrepareMovie()
        {
            // Listeners are told data is ready, every session reset in OnEnterVideoPlay runs,
            // status is cleaned, and the SDK prepares with the current prepare info before the
            // interact center hears of the restart.
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoModelData, "DoReStartVideoSDKPrepareMovie() PrepareSDKMovie");
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged,
                new EppyTuple<VideoInfoStatus, object>(VideoInfoStatus.RealGetDataForEnterVideoPlay, null));
            OnEnterVideoPlay();
            CleanStatusWhenPrepareVideo(true);
            SdkPrepareMovie();

            if (mVideoDataProvider.InteractCenter != null)
            {
                mVideoDataProvider.InteractCenter.DoReStartVideoSDKPrepareMovie();
            }
        }

        private void ModifyPreapreInfoWithNewStartPosition(bool forcestartpos = false , long startpos = 0 )
        {
            // With a nonzero media tv id, the prepare info takes that id and its saved progress
            // when the progress is above −1; e.g. tv 2002 saved at 45,000 restarts there.
            // forcestartpos then overrides the start.
            if (m_prepareInfo != null && m_prepareInfo is PrepareInfo)
            {
                long newtvid = mVideoDataProvider.GetMediaTvId;
                PrepareInfo curInfo = m_prepareInfo as PrepareInfo;
                if (newtvid != 0)
                {
                    long tryconvert = newtvid;
                    curInfo.tvQId = tryconvert;
                    if (mVideoDataProvider.GetLocalProgress(newtvid) > -1)
                    {
                        curInfo.startPosition = mVideoDataProvider.GetLocalProgress(newtvid);
                    }

                    if (mVideoDataProvider.InteractCenter != null)
                    {
                        // The interact center is told which tv id restarts, so its branch state
                        // follows it.
                        mVideoDataProvider.InteractCenter.OnRestartPlayCurrentTvId(curInfo.tvQId);
                    }
                }

                if(forcestartpos)
                {
                    curInfo.startPosition = startpos;
                }
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("ModifyPreapreInfoWithNewStartPosition entervideo modify tvid={0} to tvid={1},startpos={2}", curInfo.tvQId, newtvid, curInfo.startPosition));
            }
        }

        #endregion


        #endregion

        public override bool InDownloadProgress()
        {
            // True while the download state is set or the download panel is visible.
            return mInDownloadStatus || InDownloadPanel();
        }

        #region Auth
        #region VideoAuthManager
        public override void DoVideoAuth()
        {
            // The auth step is only logged; screen dialog and console are hidden so the auth UI is
            // not covered.
            UserVideoAuthStepNow step = mVideoAuthController.GetUserAuthStep;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "DoVideoAuth() cur userAuthStep=" + step.ToString());

            ShowScreenDialogRoot(false);
            if (mConsole != null)
            {
                mConsole.HideConsole();
            }
        }

        public override void OnVideoAuthOver(UserVideoAuthStepNow step, bool restart)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, String.Format("DoBackToNormalVideoStatus() step={0},restart={1}", step.ToString(), restart));
            // Without a restart the VideoAuth freeze is released; with a restart the freeze state
            // is left to the restart path.
            if(!restart)
            {
                NeedPauseVideoProgress_Exit(NeedPauseVideoProgressType.VideoAuth);
            }
        }
        #endregion

        public override void RefreshAuthDialogScreen(bool forceRefresh = true)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "RefreshAuthDialogScreen() forceRefresh=" + forceRefresh);
            // Forced refresh fetches purchase info again and refreshes the purchase guide;
            // otherwise only the dialog's show statistic is sent, and only when no second page is
            // open.
            if (forceRefresh)
            {
                AcquirePurchaseData(OnAcquirePurchaseCallBack);
                RefreshPurchaseGuide(true);
            }
            else if (mScreenDialogPanel != null && !IsVideoPlaySecondPageOpened())
            {
                mScreenDialogPanel.DoStatisticShow();
            }
        }

        public override void NotifySaveCurVideoStatusToPause()
        {
            // Freezes playback as the VideoAuth type; OnVideoAuthOver releases it.
            NeedPauseVideoProgress_Enter(NeedPauseVideoProgressType.VideoAuth);
        }

        public int BitStreamCount()
        {
            return mVideoDataProvider.VideoStreamCount;
        }

        public bool HasVideoAuthen()
        {
            return mVideoDataProvider.HasVideoAuthen;
        }

        public bool IsFreeVideo()
        {
            return !mVideoDataProvider.IsNeedAuthVideo;
        }

        public object GetBitStreamContent(int idx)
        {
            return mVideoDataProvider.VideoStreamContent(idx);
        }

        public bool IsSwitchingBitStream()
        {
            return mBitStreamExecuter.IsSwtichingStream;
        }

        public int GetSelectionBitStream()
        {
            return mVideoDataProvider.CurVideoStreamIndex;
        }

        public bool CheckIf2d3dVideo()
        {
            // Normal render counts as 2D or 3D flat video; any panorama type returns false.
            if (this.mVideoDataProvider.GetVideoPanoramaType == VideoRenderType.Normal)
            {
                return true;
            }
            return false;
        }

        public void TrySelectVideoBitStream(int index, bool makeToast=true, bool manualSwitchSdk=false)
        {
            // Player definition is computed for the media tv id that plays now.
            long curTvId = mVideoDataProvider.GetMediaTvId;
            int playerDefinition = GetPrepareSDKRenderType(curTvId);
            mBitStreamExecuter.TrySelectVideoBitStream(index, makeToast, playerDefinition, manualSwitchSdk);
        }
        
        public void TrySelectLanguageAudioStream(AudioStreamData targetAudioStream)
        {
            mBitStreamExecuter.TrySelectLanguageAudioStream(targetAudioStream);
        }

        public override void OnVideoStreamListUpdated(string strMsg)
        {
            // Offline playback ignores the message and rebuilds the list from downloaded data.
            if(IsOffline())
            {
                mVideoDataProvider.UpdateOfflineVideoStreamList();

                DordatorLog.LogInfo(DebugPrefix.s_videoStream, "OnVideoStreamListUpdated IsOffline");
            }
            else
            {
                mVideoDataProvider.UpdateVideoStreamList(strMsg);
            }
        }

        public override void OnAudioStreamListUpdated(string audioStreamList)
        {
            if (IsOffline())
            {
                // Same offline split as video streams; the executer is told after the provider's
                // list changes.
                mVideoDataProvider.UpdateOfflineAudioStreamList();
            }
            else
            {
                mVideoDataProvider.UpdateAudioStreamList(audioStreamList);
            }

            mBitStreamExecuter.OnAudioStreamListUpated();
        }

        public override void OnBitStreamSelected(string strMsg)
        {
            if (IsOffline())
            {
                // Offline selection is built from the downloaded data's definition, codec, VIP
                // control type and audio type instead of the message.
                OffLineVideoData data = mVideoDataProvider.CurVideoPlayData as OffLineVideoData;
                mVideoDataProvider.GetBitStreamDataProvider.OnOfflineBitStreamSelected(data.mStreamDefinition, data.mStreamCodecType, (data.mCtrlType == brariVio.VideoStream.CtrlType.VIP), data.mAudioType);
            }
            else
            {
                mVideoDataProvider.GetBitStreamDataProvider.OnBitStreamSelected(strMsg);
            }

            // The executer is notified first; base then runs with an empty string rather than
            // strMsg.
            mBitStreamExecuter.OnBitStreamSelected();
            base.OnBitStreamSelected(string.Empty);
        }
        protected override void OnStreamChanged()
        {
            mBitStreamExecuter.OnBitStreamChanged();
            if (mScreenTipsPanel != null)
            {
                // Play tips show only while loading, when the screen dialog is not showing and
                // error tips are allowed.
                bool needShowScreenTips = true;
                if (mScreenDialogPanel != null && mScreenDialogPanel.GetScreenDialogShowingStatus())
                {
                    needShowScreenTips = false;
                }
                mScreenTipsPanel.ShowPlayTips(needShowScreenTips && m_lab.Status.IsLoading && mScreenTipsPanel.IsShowErrorTips());
            }

            EventMgr.TriggerEvent(EventMgr.OnChangedAudioLanguage);
        }


        #endregion

        public override void OnPreviewInfoReady(int previewDuration)
        {
            // The scroll pay bar is shown only for videos with a preview; previewDuration and the
            // vip type are not used beyond the log.
            bool hasPreview = HasPreview();
            AuthVideoVipType vipType = mVideoDataProvider.GetVideoVipType;
            if(mScreenDialogPanel!=null&& hasPreview)
            {
                mScreenDialogPanel.DoShowScrollPayBar(hasPreview);
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnPreviewInfoReady() hasPreview={0},VipType={1}", hasPreview,vipType.ToString()));
        }

        #region SaveHistory
        protected override void SaveTimeToLocal()
        {
            // Stores a temporary start time so a restart during a freeze continues from the
            // current position.
            if (NeedSaveHistory(SaveHistoryType.CurrentPosition))
            {
                uint theTime = GetSaveHistoryTime(SaveHistoryType.CurrentPosition);
                mVideoDataProvider.SaveTemporaryStartTimeHistoryWhenNeedRestart(theTime);
            }
        }

        protected override void OnSaveHistory(SaveHistoryType saveType)
        {
            base.OnSaveHistory(saveType);
            // History is saved only when NeedSaveHistory allows it; the same time is passed for
            // both history values.
            if (NeedSaveHistory(saveType))
            {
                uint theTime = GetSaveHistoryTime(saveType);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnSaveHistory NeedSaveHistory=true");
                mVideoDataProvider.SaveHistory(theTime, theTime);
            }
            else
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnSaveHistory NeedSaveHistory=false");
            }
        }

        bool NeedSaveHistory(SaveHistoryType saveType)
        {

            bool LabIsNull = m_lab == null;
            bool m_labIsAding = m_lab == null ? false : m_lab.Status.IsAding;
            bool m_labIsFirstFrameStarted = m_lab == null ? false : m_lab.Status.IsFirstFrameStarted;
            bool needSaveHistory = false;
            // History is saved only for a save type other than None, with a player, no ad playing
            // and the first frame shown.
            if (saveType != SaveHistoryType.None)
            {
                if (m_lab != null && !m_lab.Status.IsAding && m_lab.Status.IsFirstFrameStarted)
                {
                    needSaveHistory = true;
                }
            }


            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle,
                string.Format("NeedSaveHistory={0} (m_lab=null)={1},isAding={2},firstFrameStarted={3},SaveType={4}"
              , needSaveHistory, LabIsNull, m_labIsAding, m_labIsFirstFrameStarted, saveType.ToString()));

            return needSaveHistory;
        }

        uint GetSaveHistoryTime(SaveHistoryType saveType)
        {
            bool LabIsNull = m_lab == null;
            bool m_labIsAding = m_lab == null ? false : m_lab.Status.IsAding;
            bool m_labIsFirstFrameStarted = m_lab == null ? false : m_lab.Status.IsFirstFrameStarted;
            uint theTime = 0;
            int curPos = 0;
            // Time is 0 unless the player exists, no ad runs and the first frame has started.
            if (m_lab != null && !m_lab.Status.IsAding && m_lab.Status.IsFirstFrameStarted)
            {
                // When an explore clip plays instead of the main video, the main video's saved
                // progress is used, so history keeps the main video's position.
                bool sametvid = mVideoDataProvider.GetMediaTvId == mVideoDataProvider.GetCurrentVideoQpId;
                curPos = sametvid ? GetCurrentPosition() : (int)mVideoDataProvider.GetLocalProgress(mVideoDataProvider.GetCurrentVideoQpId);

                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("GetSaveHistoryTime curPos:{0},saveType={1},sametvid={2}", curPos,saveType, sametvid));

                if (saveType == SaveHistoryType.None)
                {
                    theTime = 0;
                }
                else
                {
                    // Reset saves 0, so the next play starts from the beginning.
                    if(saveType == SaveHistoryType.Reset)
                    {
                        curPos = 0;
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "GetSaveHistoryTime() Reset");
                    }
                    else if (sametvid)
                    {
                        // Near the end the save becomes 0: the cut-off is duration − 2,000 ms, or
                        // the tail start when tail skipping is on and it leaves at least 2,000 ms.
                        // E.g. duration 1,200,000 and tail 1,140,000 save 0 from 1,140,000 on;
                        // without skipping from 1,198,000 on.
                        long minEndMarkTime = 2000;
                        if (mVideoDataProvider.GetSkipHeaderAndTailerEnabled && mVideoDataProvider.GetTailerTime() > 0)
                        {
                            minEndMarkTime = Math.Max(CurPlayVodDuration- mVideoDataProvider.GetTailerTime(), 2000);
                        }

                        // An unknown duration of 0 makes the cut-off −2,000, so any position is
                        // saved as 0.
                        long dur = CurPlayVodDuration - minEndMarkTime;

                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("GetSaveHistoryTime dur:{0},mCurPlayVodDuration:{1},,minEndMarkTime:{2}", dur, CurPlayVodDuration, minEndMarkTime));
                        bool curPosTooShort = curPos >= dur;
                        if (curPosTooShort)
                        {
                            curPos = 0;
                        }
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("GetSaveHistoryTime() (curPos >= dur)={0}, curPos={1},check dur={2},mCurPlayVodDuration={3},minEndMarkTime={4},tailerTime={5},EnableSkip={6}"
                            , curPosTooShort
                            , curPos
                            , dur
                            , CurPlayVodDuration
                            , minEndMarkTime, mVideoDataProvider.GetTailerTime(), mVideoDataProvider.GetSkipHeaderAndTailerEnabled));
                    }

                    theTime = (uint)curPos;
                }

                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("GetSaveHistoryTime() SaveTime={0},Type={1} Qpid={2} m_lab=null={3},isAding={4},firstFrameStarted={5},totalDuration={6},curPos={7},sdkCurPos={8}"
    , theTime, saveType.ToString(), mVideoDataProvider.GetCurrentVideoQpId, LabIsNull, m_labIsAding, m_labIsFirstFrameStarted
    , CurPlayVodDuration
    , curPos,m_lab.GetCurrentPosition()));
            }
            return theTime;
        }
        #endregion

        protected override void RegisterBaseManagerEvent()
        {
            // Each receiver added here is removed in UnRegisterBaseManagerEvent; the two lists
            // must stay paired.
            base.RegisterBaseManagerEvent();
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ClickDetailDownloadBtn, OnClickDetailDownloadBtn);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ClickDetailDownloadBtnClose, OnCloseDetailDownloadBtn);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnControllerTransformChange, OnMiControllerTransformChange);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ViewUnLock, OnViewUnlockMsg);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ViewLock, OnViewLockMsg);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.EnterDownloadMode, OnEnterDownloadMode);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ExitDownloadMode, OnExitDownloadMode);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.LoginSucceeded, OnLoginSucceed);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageBootPrepareVideoDataOver, OnBootPrepareVideoOver);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DownloadVideoAuthChangeToRestartVideo, OnInDownLoadToNeedToRestartVideo);
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnTryManualPlayNextVideoSquare", OnNeedToNextVideoByManual);
            VRServiceManager.GetMessageService().RegisterMessageReceiver("On8KChangedDolby", On8KChangedDolby);
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnSliceScreenNeedToRefreshScreenLayout", OnScreenLayOutNeedRefresh);
        }

        protected override void UnRegisterBaseManagerEvent()
        {
            // Mirrors RegisterBaseManagerEvent receiver for receiver.
            base.UnRegisterBaseManagerEvent();
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ClickDetailDownloadBtn, OnClickDetailDownloadBtn);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ClickDetailDownloadBtnClose, OnCloseDetailDownloadBtn);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnControllerTransformChange, OnMiControllerTransformChange);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ViewUnLock, OnViewUnlockMsg);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ViewLock, OnViewLockMsg);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.EnterDownloadMode, OnEnterDownloadMode);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ExitDownloadMode, OnExitDownloadMode);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.LoginSucceeded, OnLoginSucceed);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.MessageBootPrepareVideoDataOver, OnBootPrepareVideoOver);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DownloadVideoAuthChangeToRestartVideo, OnInDownLoadToNeedToRestartVideo);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("OnTryManualPlayNextVideoSquare", OnNeedToNextVideoByManual);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("OnSliceScreenNeedToRefreshScreenLayout", OnScreenLayOutNeedRefresh);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("On8KChangedDolby", On8KChangedDolby);
        }

        /// <summary>
        /// Set while the download view holds the video; it blocks global clicks, forces the
        /// controller visible and flattens 3D video.
        /// </summary>
        protected bool mInDownloadStatus = false;
        /// <summary>
        /// Restart requested during download and run once download exits, in
        /// TryExitDownloadChangeVideoStatus.
        /// </summary>
        private bool mNeedToDelayRestartVideo = false;
        private void OnLoginSucceed(object param)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnLoginSucceed() In Video Play");
            // Only a login during download defers a restart; otherwise the login is only logged.
            if (mInDownloadStatus)
            {
                mNeedToDelayRestartVideo = true;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnLoginSucceed() In Video Play Download mNeedToDelayRestartVideo");
            }
        }

        private void OnInDownLoadToNeedToRestartVideo(object param)
        {
            // An auth change during download also restarts only after download exits.
            if (mInDownloadStatus)
            {
                mNeedToDelayRestartVideo = true;
            }
        }

        private bool IsInteractVideoNeed2D()
        {
            bool isIVGAd2D = false;
            // Interactive video view visibility counts only when an interact center exists.
            if(mVideoDataProvider.InteractCenter != null)
            {
                isIVGAd2D = YkVideoInteractiveVideo.IsShow();
            }
            return isIVGAd2D;
        }

        public override bool NeedConvertTo2d()
        {
            // Without a player or prepare info nothing converts.
            if (m_lab==null|| m_prepareInfo==null)
            {
                return false;
            }

            bool isInteractAd2D = IsInteractVideoNeed2D();
            // 2D is needed during download, a visible console, an auth or download freeze, an open
            // second page, or a shown interactive view; a YingXiao freeze is not in this list.
            if (mInDownloadStatus 
                || (mConsole!=null && mConsole.Visible())
                || mNeedPauseVideoProgressType == NeedPauseVideoProgressType.VideoAuth
                || mNeedPauseVideoProgressType == NeedPauseVideoProgressType.DownLoadProgress
                || IsVideoPlaySecondPageOpened()
                || isInteractAd2D
                )
            {
                return true;
            }
            return false;
        }

        protected override void OnBeforeManualTryPlayVideo(object param)
        {
            // An earlier Reset request is kept; anything else becomes CurrentPosition before the
            // position is saved.
            base.OnBeforeManualTryPlayVideo(param);
            if (mCurrentSaveHistory != SaveHistoryType.Reset)
            {
                mCurrentSaveHistory = SaveHistoryType.CurrentPosition;
            }
            SaveHistory(SaveHistoryType.CurrentPosition);
        }

        protected override void OnShutDownCurrentPlayToNextOrQuit()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnShutDownCurrentPlayToNextOrQuit()");
            base.OnShutDownCurrentPlayToNextOrQuit();
            // Interaction closes only after base shutdown.
            if(mVideoDataProvider != null)
            {
                mVideoDataProvider.CloseInteract();
            }
        }

        protected override void StopPlay(SaveHistoryType saveType , bool switchLight= true)
        {
            base.StopPlay(saveType , switchLight);
            // The interact center learns of the stop with the media ids still set, after base
            // stopping.
            if(mVideoDataProvider != null && mVideoDataProvider.InteractCenter != null)
            {
                mVideoDataProvider.InteractCenter.OnIVGStopQuitPlay(mVideoDataProvider.GetMediaAlbumId
                        , mVideoDataProvider.GetMediaTvId, mVideoDataProvider.GetMediaURL);
            }
        }

        #region Download
        #region Download Video Page Change Head-Track
        private void OnEnterDownloadMode(object param)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle + YKDebugLogPrefix.s_videoDownloadCore, "OnEnterDownloadMode()");
            // Download mode from messages enters and leaves the same download freeze as the
            // download button.
            PauseVideoSaveStatus(true);
        }

        private void OnExitDownloadMode(object param)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle + YKDebugLogPrefix.s_videoDownloadCore, "OnExitDownloadMode() Need RefreshAuthDialogScreen()");
            PauseVideoSaveStatus(false);
        }

        #endregion
        private void OnViewLockMsg(object obj)
        {
            // Locking the view only asks for the theater to hide.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.HideTheater, null);
        }
        private void OnViewUnlockMsg(object obj)
        {
            // obj must be a boxed bool; both branches unlock the screen first.
            bool isCancelPad = (bool)obj;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnViewUnlockMsg() isCancelPad=" + isCancelPad);
            if (isCancelPad)
            {
                // A cancel from the pad also cancels the joystick and goes back a page.
                SetLockStatus(false);
                VRServiceManager.GetMessageService().SendMessage("HandleJoystickCancel", null);
                YKPageManager.GetInstance().SwitchToPreviousPage();
            }
            else
            {
                // Otherwise playback returns to normal without the console, the console is
                // repositioned and its rotation stored in page data, and UI positions are
                // refreshed.
                SetLockStatus(false);
                DoBackToNormalVideoStatus(false);
                if (mConsole != null)
                {
                    mConsole.RefreshPosition();
                    YKVideoPlayPageData data = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                    data.CurConsolePlaneRotation = mConsole.GetRotation();
                }
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoNeedRefreshUIPosition);
            }
        }

        protected override bool NeedCheckFreeVideoPlayManager()
        {
            // The free-video check is skipped during download or any freeze type.
            return !mInDownloadStatus && mNeedPauseVideoProgressType == NeedPauseVideoProgressType.None;
        }

        private void PauseVideoSaveStatus(bool paused)
        {
            DordatorLog.LogInfo("UNITY", string.Format("{0}PauseVideoSaveStatus paused={1}", YKDebugLogPrefix.s_videoMoudle, paused));
            if (paused)
            {
                // true enters the download freeze and false tries to leave it; leaving is refused
                // while the panel is still open.
                TryEnterDownloadChangeVideoStatus();
            }
            else
            {
                
                TryExitDownloadChangeVideoStatus();
            }

        }

        #region DownloadPanel
        private void OnClickDetailDownloadBtn(object param)
        {
            // Opening the panel shows the view, sends the player's download ping back, and enters
            // the download freeze.
            YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKVideoDetailDownload, true);
            if (m_lab != null)
            {
                m_lab.TriggerDownloadPingBack();
            }
            TryEnterDownloadChangeVideoStatus();
        }

        private void TryEnterDownloadChangeVideoStatus()
        {
            // Entering again while already in download does nothing, so the freeze and console
            // state are recorded once.
            if (!mInDownloadStatus)
            {
                mInDownloadStatus = true;
                NeedPauseVideoProgress_Enter(NeedPauseVideoProgressType.DownLoadProgress);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle + YKDebugLogPrefix.s_videoDownloadCore, "TryEnterDownloadChangeVideoStatus()");
            }
        }

        /// <summary>
        /// Only the latest entered type is kept; entering a second type overwrites the first, and
        /// exiting the first then does not unfreeze.
        /// </summary>
        NeedPauseVideoProgressType mNeedPauseVideoProgressType = NeedPauseVideoProgressType.None;

        /// <summary>
        /// Console visibility at the last enter, handed to DoBackToNormalVideoStatus on exit.
        /// </summary>
        bool beforePauseConsoleStatus = true;
        private void NeedPauseVideoProgress_Enter(NeedPauseVideoProgressType progressType)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "EnterNeedPauseVideoProgress_Enter() type=" + progressType.ToString());
            // Order matters: store the type, remember and hide the console, flatten 3D, freeze,
            // then save the temporary start time while the position is known.
            mNeedPauseVideoProgressType = progressType;
            if (mConsole != null)
            {
                beforePauseConsoleStatus = mConsole.Visible();
                mConsole.HideConsole();
            }
            Convert3DTo2D(true);
            NeedCheckFreezedVideoStatus(true);
            SaveTimeToLocal();
        }

        private void NeedPauseVideoProgress_Exit(NeedPauseVideoProgressType progressType)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, 
                string.Format("ExitNeedResumeVideoProgress_Exit() mNeedPauseVideoProgressType={0},progressType={1}",
                mNeedPauseVideoProgressType,progressType.ToString()));
            // Unfreezes only when the exiting type matches; e.g. download then YingXiao stores
            // YingXiao, so exiting download leaves the video frozen but still clears the stored
            // type.
            if (mNeedPauseVideoProgressType == progressType)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "ExitNeedResumeVideoProgress_Exit() type=" + progressType.ToString());
                NeedCheckFreezedVideoStatus(false);
            }
            mNeedPauseVideoProgressType = NeedPauseVideoProgressType.None;
            // 3D and the console come back only when no second page is open.
            if (!IsVideoPlaySecondPageOpened())
            {
                Convert3DTo2D(false);
                DoBackToNormalVideoStatus(beforePauseConsoleStatus);
            }
            else
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "ExitNeedResumeVideoProgress_Exit() In Other Page");
            }
        }

        private void TryExitDownloadChangeVideoStatus()
        {
            // Requires the download state and a closed panel; the flag is cleared after the exit,
            // then a deferred restart runs.
            if(mInDownloadStatus && !InDownloadPanel())
            { 
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle + YKDebugLogPrefix.s_videoDownloadCore, "TryExitDownlaodChangeVideoStatus()");
                NeedPauseVideoProgress_Exit(NeedPauseVideoProgressType.DownLoadProgress);
                mInDownloadStatus = false;
                if (mNeedToDelayRestartVideo)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle + YKDebugLogPrefix.s_videoDownloadCore, "TryExitDownlaodChangeVideoStatus()->TryReStartVideoNow()");
                    TryReStartVideo();
                    mNeedToDelayRestartVideo = false;
                }
            }
        }

        protected override void DoWhenConsoleStatusChange(bool status)
        {
            base.DoWhenConsoleStatusChange(status);
            bool isInteractAd2D = IsInteractVideoNeed2D();
            // Stays 2D while the console is shown, a second page is open or an interactive view is
            // shown.
            Convert3DTo2D(status || IsVideoPlaySecondPageOpened() || isInteractAd2D);
        }

        protected override void OnPageSwitchedTo(object obj)
        {
            YKPageManager.SwitchToPrePageData prePageData = obj as YKPageManager.SwitchToPrePageData;
            // Re-evaluated only when leaving a video second page.
            if (prePageData != null && IsVideoSecondPage(prePageData.curPage))
            {
                Convert3DTo2D(IsVideoPlaySecondPageOpened());
            }
        }

        private void Convert3DTo2D(bool to2D)
        {
            // Does nothing for non-3D video or without a player or provider.
            if(m_lab==null||mVideoDataProvider == null || mVideoDataProvider.GetVideo3DType == Video3DType.None)
            {
                return;
            }

            if (LeftVideoMaterial() != null && RightVideoMaterial() != null)
            {
                // 2D copies the left eye's texture offset and scale to the right eye, so both eyes
                // see the same half; back to 3D reapplies the player's material settings for the
                // 3D type.
                if (to2D)
                {
                    Vector2 offset = LeftVideoMaterial().mainTextureOffset;
                    Vector2 scale = LeftVideoMaterial().mainTextureScale;
                    RightVideoMaterial().mainTextureOffset = offset;
                    RightVideoMaterial().mainTextureScale = scale;
                }
                else
                {
                    m_lab.UpdateMaterialSettings(mVideoDataProvider.GetVideo3DType);
                }
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "DoWhenConsoleStatusChange() 3d to 2d value=" + to2D);
                // The change is broadcast only when both eye materials exist.
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged,
                    new EppyTuple<VideoInfoStatus, object>(VideoInfoStatus.ConvertTo2D, to2D));
            }
        }
        #endregion

        private bool InDownloadPanel()
        {
            bool inDownLoad = false;


            IYKView detaildownloadView = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoDetailDownload);
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "InDownloadPanel() = " + inDownLoad + " status=" + (detaildownloadView != null ? detaildownloadView.ViewStatus.ToString() : "null"));
            // The panel counts as open when its view and transform exist and its status is neither
            // Hide nor Destroy.
            if (detaildownloadView == null || detaildownloadView.viewTransform == null
                || detaildownloadView.ViewStatus == ViewStatus.Hide || detaildownloadView.ViewStatus == ViewStatus.Destroy)
            {
                inDownLoad = false;
            }
            else
            {
                inDownLoad = true;
            }
            return inDownLoad;
        }
        #endregion
        //UIMessanger
        public override void OnYKMessage(UIMessageData msg)
        {
            // Every message goes to the barrage manager before it is dispatched here.
            base.OnYKMessage(msg);
            if (msg != null)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnYKMessage msgType="+msg.messageKey.ToString());
                mBarrageManager.OnYKMessage(msg);

                //IVG 消息处理
                if (msg.messageKey == MessageKey.InteractiveBackToPast)
                {
                    OnIVGInteractiveBackToPast(msg);
                }
                else if (msg.messageKey == MessageKey.InteractiveUIExploreShow)
                {
                    // Interactive UI messages close an open second page and hide the console so
                    // the interaction is not covered.
                    CloseAllWhenInteractiveHappened();
                    mConsole.HideConsole();
                }
                else if (msg.messageKey == MessageKey.InteractiveUIShow)
                {
                    CloseAllWhenInteractiveHappened();
                    mConsole.HideConsole();
                }
                else if (msg.messageKey == MessageKey.InterctiveVideoStarted)
                {
                    CloseAllWhenInteractiveHappened();
                    mConsole.HideConsole();
                }
                else if (msg.messageKey == MessageKey.InteractiveSwitchTvId)
                {

                    // Content is the tv id as a string; the switch is marked as not automatic and
                    // uses the current position as its start time.
                    string switchtvid = msg.messageContent == null ? string.Empty : (msg.messageContent as string);
                    if (!string.IsNullOrEmpty(switchtvid))
                    {
                        mVideoDataProvider.InteractCenter.SetVVAuto(false);
                        IVGSwitchNextVideo(Util.TryParseLong(switchtvid), GetCurrentPosition(), string.Empty);
                    }

                }
                else if (msg.messageKey == MessageKey.ShowConsole)
                {
                    if (mConsole != null && !mConsole.Visible())
                    {
                        mConsole.ShowConsole();
                    }
                }
                else if (msg.messageKey == MessageKey.HideConsole)
                {
                    if (mConsole != null)
                    {
                        mConsole.HideConsole();
                    }
                }
                else if (msg.messageKey == MessageKey.InteractivePlayEndTv)
                {
                    PlayEndVideo();
                }
                else if (msg.messageKey == MessageKey.OpenYingXiao)
                {
                    // YingXiao freezes playback under its own type.
                    NeedPauseVideoProgress_Enter(NeedPauseVideoProgressType.TheaterYingXiao);
                }
                else if (msg.messageKey == MessageKey.CloseYingXiao)
                {
                    // Closing YingXiao is ignored while the download panel is open, so the freeze
                    // is not released under it.
                    if (!InDownloadPanel())
                    {
                        NeedPauseVideoProgress_Exit(NeedPauseVideoProgressType.TheaterYingXiao);
                    }
                }
            }
        }

        private void CloseAllWhenInteractiveHappened()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "CloseAllWhenInteractiveHappened() need close All view");
            // Goes back one page only, and only when a second video page is open.
            if (IsVideoPlaySecondPageOpened())
            {
                YKPageManager.GetInstance().SwitchToPreviousPage();
            }
        }

        protected override void OnPageSwitchToVideoPlay(YKPageType prePage, bool useJoyStick)
        {
            // Resumes when coming back from StoryLine2Page, which OpenInteractStoryLine opens
            // after pausing, or from StoryLine1Page while an error exists.
            if((MCurVideoError!=null && prePage == YKPageType.StoryLine1Page) || prePage == YKPageType.StoryLine2Page)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "OnPageSwitchToVideoPlay() From StoryLinePage Need Resume Video");
                Resume();
            }
            base.OnPageSwitchToVideoPlay(prePage, useJoyStick);
        }

        private void OnCloseDetailDownloadBtn(object param)
        {
            // Hides the panel and leaves the download freeze; it is also called from back
            // handling.
            YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKVideoDetailDownload, false);
            TryExitDownloadChangeVideoStatus();
        }

        #region Controller Related
        /// <summary>
        /// Camera reticle parts and laser are fetched lazily by InitController.
        /// </summary>
        private Reticle mCameraReticle;
        private SelectionRadial mSelectionRadial;
        private ActiveRadial mActiveRadial;
        private ControllerLaser mLaser;
        private HideControllerTimer mHideControllerTimer;
        private bool mInitController;
        private bool isAutoHidingController;
        /// <summary>
        /// Auto-hide delay from the module config, applied before each registration of the hide
        /// timer.
        /// </summary>
        private int mHideTimerDuration = YK_VideoMoudleConfig.s_controllerAutoHideTime;

        #region UpdateControllerStatus
        // 更新手柄状态：手柄状态更新的判断逻辑
        // 1. 小剧场相关窗口开启，检查是否需要显示。不触发自动隐藏的计时器。
        // 2. 小剧场相关窗口关闭，检查是否需要显示。需要则隐藏计时器计时器。
        protected override void OnUpdateControllerStatus(bool forceShow = false)
        {
            // Shows the controller and stops the timer when there is a reason to show it or when
            // forced; otherwise starts the hide timer only if it is not already running, so
            // repeated updates do not restart the countdown.
            bool showStatus = CheckShowControllerStatus();

            if (showStatus || forceShow)
            {
                SetHideControllerTimer(false);
                SetControllerStatus(true);
            }
            else if (!isAutoHidingController)
            {
                SetHideControllerTimer(true);
            }
        }

        private void SetHideControllerTimer(bool enable)
        {
            // Unregisters first, so at most one hide timer is registered.
            InitController();

            VRServiceManager.GetTimerService().UnregisterTimer(mHideControllerTimer);
            if (enable)
            {
                mHideControllerTimer.UpdateDuration(mHideTimerDuration);
                VRServiceManager.GetTimerService().RegisterTimer(mHideControllerTimer);
            }

            isAutoHidingController = enable;
        }

        private void InitController()
        {
            // Runs once per instance; the laser is fetched only if it is still null.
            if (mInitController)
            {
                return;
            }
            mInitController = true;
            mCameraReticle = ScriptManager.GetInstance().CameraReticle;
            mSelectionRadial = ScriptManager.GetInstance().CameraSelectionRadial;
            mActiveRadial = ScriptManager.GetInstance().CameraActiveRadial;
            mHideControllerTimer = new HideControllerTimer(OnTimerHideController);
            if (mLaser == null)
            {
                mLaser = ScriptManager.GetInstance().DordaTorControllerLaser;
            }
        }

        /// <summary>
        /// One-shot timer; its initial delay is overwritten by UpdateDuration before each
        /// registration.
        /// </summary>
        protected class HideControllerTimer : TimerService.Timer
        {
            private int mDuration = YK_VideoMoudleConfig.s_controllerFollowConsole;

            public HideControllerTimer(Action onTimer) : base(onTimer)
            {

            }

            public override bool IsRepeated()
            {
                return false;
            }

            protected override int GetDelayedTimeMs()
            {
                return mDuration;
            }

            public void UpdateDuration(int duration)
            {
                mDuration = duration;
            }
        }
        #endregion

        #region Controller Show/Hide
        private ControllerStatus mCurControllerStatus = ControllerStatus.None;
        public void SetControllerStatus(bool isVisible)
        {
            // Same status as last time returns early; otherwise reticle and radials turn
            // transparent when hidden, the laser follows, and listeners are told.
            ControllerStatus curStatus = isVisible ? ControllerStatus.Show : ControllerStatus.Hide;
            if (mCurControllerStatus == curStatus)
            {
                return;
            }
            mCurControllerStatus = curStatus;

            InitController();

            mCameraReticle.SetTransparent(!isVisible);
            mSelectionRadial.SetTransparent(!isVisible);
            mActiveRadial.SetTransparent(!isVisible);
            if(mLaser != null)
            mLaser.NeedShowLaser = isVisible;
            else
                DordatorLog.LogError("NeedShowLaser:", "mLaser is  null");
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnShowDordaTorModelController, isVisible);
        }
        private void OnTimerHideController()
        {
            SetControllerStatus(false);
        }


        protected virtual bool CheckShowControllerStatus()
        {
            bool isShowController = false;
            // Shown for popups, second pages, login, download, errors or a visible console;
            // buffering, loading and a showing screen dialog also keep it visible.
            if (YKPageManager.GetInstance().GetCurrentBasePage().HasViewPop())
            {
                isShowController = true;
            }
            else if (IsVideoPlaySecondPageOpened())
            {
                isShowController = true;
            }
            else if (CheckPageOpened(YKPageType.LoginPage))
            {
                isShowController = true;
            }
            else if (mInDownloadStatus || mInExceptionError)
            {
                isShowController = true;
            }
            else if (mConsole != null && mConsole.Visible())
            {
                isShowController = true;
            }

           if(m_lab!=null)
            {
                if(m_lab.Status.IsBuffering || m_lab.Status.IsLoading)
                {
                    isShowController = true;
                }
            }

            if (mScreenDialogPanel != null && mScreenDialogPanel.GetScreenDialogShowingStatus())
            {
                isShowController = true;
            }
            return isShowController;
        }

        protected override void RefreshControllerGuide()
        {
            // LiveNormal gets the quit and screen guide; explore clips get the interactive guide;
            // other playback adds forward and back.
            YKMiControlleGuideManager.GuideState guideState = YKMiControlleGuideManager.GuideState.None;
            if (mCurLiveType == VideoLiveType.None)
            {
                guideState = YKMiControlleGuideManager.GuideState.None;
            }
            else if (mCurLiveType == VideoLiveType.LiveNormal)
            {
                guideState = YKMiControlleGuideManager.GuideState.PlayFilmQuit_Screen;
            }
            else if (mVideoDataProvider != null && mVideoDataProvider.IsInExploreVideo)
            {
                guideState = YKMiControlleGuideManager.GuideState.PlayFilmInteractFilm;
            }
            else
            {
                guideState = YKMiControlleGuideManager.GuideState.PlayFilmQuit_Screen_ForwardBack;
            }
            ScriptManager.GetInstance().GuideManager.SetGuideState = guideState;
        }
        #endregion

        private void OnMiControllerTransformChange(object param)
        {
            // Controller movement forces it visible through the Rotate input.
            NotifyControllerToShow(DordaTorControllerInputEvent.Rotate);
        }

        private void NotifyControllerToShow(DordaTorControllerInputEvent input)
        {
            // Any input except None forces the controller visible.
            if (input != DordaTorControllerInputEvent.None)
            {
                OnUpdateControllerStatus(true);
            }
        }
        #endregion

        /**教育/体育/弹幕**/
        public bool IfShowSendChatButton()
        {
            // The button shows only for the Normal manager type; enabling it needs only the sport
            // live chat flag.
            DordatorLog.LogInfo("[kim] mVideoDataProvider.IfShowSendChatButton" + mVideoDataProvider.IsShowSportLiveChat);
            return mVideoDataProvider.IsShowSportLiveChat && mVideoDataProvider.GetManagerType == SubVideoManagerType.Normal;
        }
        public bool IfEnableSendChatControl()
        {
            DordatorLog.LogInfo("[kim] mVideoDataProvider.IfEnableSendChatControl" + mVideoDataProvider.IsShowSportLiveChat);
            return mVideoDataProvider.IsShowSportLiveChat;
        }
        public void TryOpenSendChatView()
        {
            // Only checks for a granted microphone permission, unlike the barrage path, which
            // requests it; without it a toast asks the user to enable it.
            bool has = false;
            string[] permissions = new string[] { "android.permission.RECORD_AUDIO" };
            ScriptManager.GetInstance().MyBasePermission.CheckGetPermission(permissions, ref has);
            if (!has)
            {
                new Toast(YKPageType.None).Show("请在手机系统开启麦克风权限", true);
                return;
            }
            IsOpenSendSportLive();
        }
        private void IsOpenSendSportLive()
        {
            // Logged-out users go to the login flow first.
            if (!VRServiceManager.GetLoginService().IsLogin())
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "TryOpenSendBarrageView() Hasn't Login Need to Login Now");
                mVideoAuthController.ExecVideoAuthProgress(AuthenButtonsType.ConsoleLogin, AuthenExecuteType.OpenLogin);
                return;
            }
            DordatorVideo.LiveInfo liveInfo = mVideoDataProvider.GetAlbumVrMeta.GetData().liveInfo;
            string chatRights = liveInfo.chatRoom.chatRights;
            int rights = -1;
            // A chatRights value parsing to 3 needs the video to be authenticated, otherwise a
            // toast asks to buy it; values that do not parse as numbers pass this check.
            if (int.TryParse(chatRights, out rights) && rights == 3 && !mVideoDataProvider.HasVideoAuthen)
            {
                new Toast(YKPageType.None).Show("请先购买当前视频", false);
                return;
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "TryOpenSendChat() Has Login Just Switch to Send Barrage Page");
            if (mConsole != null)
            {
                mConsole.HideConsole();
            }
            ShowScreenDialogRoot(false);          
            SportLiveSendData.SportLiveSendAcceptInfo acceptInfo = new SportLiveSendData.SportLiveSendAcceptInfo();
            acceptInfo.tvid = mVideoDataProvider.GetCurrentVideoQpId.ToString();
            // Same second-truncated position and rotation as the barrage send page.
            acceptInfo.play_time_second = (int)(GetCurrentPosition() * 0.001f);
            acceptInfo.mQuaternion = GetUIRotation();
            YKPageManager.GetInstance().SwitchToPage(YKPageType.SportLiveChatSendPage, new ViewData(acceptInfo));
        }

        /** 选集按钮**/
        public bool IfEnableBranchControl()
        {
            // Branch selection exists only for Album interactive videos.
            return GetVideoConsoleSubType() == VideoConloseSubType.Album;
        }

        public bool IfShowBranchSwitchButton()
        {
            return GetVideoConsoleSubType() == VideoConloseSubType.Album;
        }

        public override void OpenInteractStoryLine()
        {
            // Pauses before opening StoryLine2Page; OnPageSwitchToVideoPlay resumes on return.
            Pause();
            YKStoryLinePageInfo pageInfo = new YKStoryLinePageInfo();
            pageInfo.quaternion = GetUIRotation();
            YKPageManager.GetInstance().SwitchToPage(YKPageType.StoryLine2Page, new ViewData(pageInfo));
            if (mConsole != null)
            {
                mConsole.HideConsole();
            }
            ShowScreenDialogRoot(false);
        }

        //表外模式
        public bool IfEnableInterstitialControl()
        {
            // Interstitial control only for Explore clips.
            return GetVideoConsoleSubType() == VideoConloseSubType.Explore;
        }

        public bool IfShowInterstitialSwitchButton()
        {
            return GetVideoConsoleSubType() == VideoConloseSubType.Explore;
        }
        
        //跳转引导片
        public bool IfEnableSkipGuideControl()
        {
            // Disabled in an error state; otherwise follows the show rule.
            if (mInExceptionError)
            {
                return false;
            }

            return IfShowSkipGuideSwitchButton();
        }

        public bool IfShowSkipGuideSwitchButton()
        {
            // Shown only in BlackCat mode while the current clip is the guide video.
            if (GetVideoConsoleSubType() == VideoConloseSubType.BlackCat)
            {
                string blackdcatId = mVideoDataProvider.InteractCenter.GetInteractGuideVideoId;
                if((mVideoDataProvider.GetMediaTvId == Util.TryParseLong(blackdcatId)))
                {
                    return true;
                }
            }
            return false;
        }

        public void SkipGuideVideo()
        {
            if (mConsole != null)
            {
                mConsole.HideConsole();
            }
            // Marks the switch as not automatic and ends the guide clip now, so the player moves
            // to the queued next clip.
            mVideoDataProvider.InteractCenter.SetVVAuto(false);
            IVGSwitchVideoNow();
        }

        //再看一遍
        public bool IfEnablePlayAgainControl()
        {
            if (mInExceptionError)
            {
                return false;
            }
            return IfShowPlayAgainSwitchButton();
        }

        public bool IfShowPlayAgainSwitchButton()
        {
            // Play again is offered only in cat normal video.
            return mVideoDataProvider.IsInCatNormalVideo;
        }

        public void PlayAgainVideo()
        {
            // Restarts the current clip from 0 without switching video.
            SeekToTarget(0, true);
        }

        //回到默认
        public bool IfEnableBackDefaultControl()
        {
            // Disabled in an error state; otherwise follows the show rule.
            if (mInExceptionError)
            {
                return false;
            }
            return IfShowBackDefaultSwitchButton();
        }

        public bool IfShowBackDefaultSwitchButton()
        {
            // Shown only in BlackCat mode while the current clip is the end video.
            if (GetVideoConsoleSubType() == VideoConloseSubType.BlackCat)
            {
                string blackdcatId = mVideoDataProvider.InteractCenter.GetInteractEndVideoId;
                if ((mVideoDataProvider.GetMediaTvId == Util.TryParseLong(blackdcatId)))
                {
                    return true;
                }
            }
            return false;
        }

        public void BackDefaultVideo()
        {
            if (mConsole != null)
            {
                mConsole.HideConsole();
            }
            // The interact center is told the main video is next before the switch to it at 0.
            long inputTvId = mVideoDataProvider.GetCurrentVideoQpId;
            mVideoDataProvider.InteractCenter.SetVVAuto(false);
            mVideoDataProvider.InteractCenter.SetNextVideo(inputTvId);
            IVGSwitchNextVideo(inputTvId, 0, string.Empty);
        }

        //播放改编
        public bool IfEnablePlayGuideControl()
        {
            // Play guide uses the same cat normal video condition as play again.
            if (mInExceptionError)
            {
                return false;
            }
            return IfShowPlayAgainSwitchButton();
        }

        public bool IfShowPlayGuideSwitchButton()
        {
            return IfShowPlayAgainSwitchButton();
        }

        /// <summary>
        /// Map bar and problem views are hidden before switching to the guide video at 0.
        /// </summary>
        public void PlayGuideVideo()
        {
            if (mConsole != null)
            {
                mConsole.HideConsole();
            }
            YKViewManager.GetInstance().HideView(YKViewType.InteractionMapPlayBarView);
            YKViewManager.GetInstance().HideView(YKViewType.InteractionProblemView);
            string curGuideVideoId = mVideoDataProvider.InteractCenter.GetInteractGuideVideoId;
            IVGSwitchNextVideo(Util.TryParseLong(curGuideVideoId), 0, string.Empty);
        }

        /// <summary>
        /// Same as PlayGuideVideo but for the end video; the InteractivePlayEndTv message also
        /// calls it.
        /// </summary>
        public void PlayEndVideo()
        {
            if (mConsole != null)
            {
                mConsole.HideConsole();
            }
            YKViewManager.GetInstance().HideView(YKViewType.InteractionMapPlayBarView);
            YKViewManager.GetInstance().HideView(YKViewType.InteractionProblemView);
            string curEndVideoId = mVideoDataProvider.InteractCenter.GetInteractEndVideoId;
            IVGSwitchNextVideo(Util.TryParseLong(curEndVideoId), 0, string.Empty);
        }
    }
}
