/*
 * Runs one video at a time through the player controller and its callbacks. EnterVideoPlay stops
 * the previous video, binds the data provider and creates or rebinds the controller. It then
 * fetches the data needed to play, builds a prepare info for the play type and starts a coroutine
 * that prepares until the player stops answering Waiting; OnPrepared starts playback and OnStarted
 * marks the first frame. The status flags mStatusOn, mStatusVideoStarted, mInVideoPrepareRoad and
 * mInExceptionError are shared by these paths and gate the console, history saving and the error
 * screen. The console, loading, tips and dialog panels are optional and null-checked where used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using brariVio;
using brariVio.Tools;
using ValleTra.YKUI;
using UnityEngine;
using VRStandardAssets.Utils;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// Base of the play managers: owns the VideoController, receives its callbacks, and takes a
    /// video from EnterVideoPlay through prepare and start to stop. The subclasses add the console
    /// sources and the per-mode behaviour through the virtual members.
    /// </summary>
    public class YKSubVideoPlayBaseManager : MonoBehaviour, VideoCallback, IVideoAuthExecuter, IConsoleSource,
        ILockSource, IVideoBrightnessSource, IVideoPlaneDataProvider
    {
        /// <summary>
        /// The player controller. It is created on the first EnterVideoPlay and reused for later
        /// videos; mVideoController reads this same field.
        /// </summary>
        protected VideoController m_lab;
        /// <summary>
        /// The provider of the current video, taken from the play page data on each EnterVideoPlay.
        /// It is null before the first one, which is why most readers check it.
        /// </summary>
        protected VideoDataProvider mVideoDataProvider;
        protected IVideoConsoleMain mConsole;
        protected IVideoLoadingUI mLoadingUI;
        protected IVideoScreenTips mScreenTipsPanel;
        protected IVideoScreenDialog mScreenDialogPanel;
        /// <summary>
        /// Reinitialised for every video with the current controller, provider and console.
        /// </summary>
        protected BitStreamExecuter mBitStreamExecuter = new BitStreamExecuter();
        /// <summary>
        /// Rebound to each video's provider; BindScreenDialog hands this same object to the dialog
        /// as both its data and its executer.
        /// </summary>
        protected YKVideoAuthenticationController mVideoAuthController = new YKVideoAuthenticationController();
        /// <summary>
        /// Holds the long-buffering tip timer; StopPlay shuts it down.
        /// </summary>
        protected YKVideoTimer mTimerManager = new YKVideoTimer();
        /// <summary>
        /// The plane that shows the video. It also supplies the materials that brightness and 3D
        /// settings are applied to.
        /// </summary>
        protected DordatorVideoPlaneBaseHandler m_curVideoPlaneHandler;
        /// <summary>
        /// The prepare info of the current video. PrepareWhenReleased stops retrying once this
        /// field points to a newer one.
        /// </summary>
        protected PrepareInfoBase m_prepareInfo;
        protected YKVideoPlayPageData mPlayPageData;
        protected EnterVideoPlayParam mEnterVideoPlayParam;

        protected VideoLiveType mCurLiveType = VideoLiveType.None;
        /// <summary>
        /// Set by OnError and cleared when the next video is prepared; while it is set, settings
        /// are locked and the console does not auto-hide.
        /// </summary>
        protected bool mInExceptionError;
        /// <summary>
        /// True from the start of EnterVideoPlay or SdkPrepareMovie until OnPrepared, OnError or
        /// StopPlay; while it is true, settings and global clicks are ignored.
        /// </summary>
        protected bool mInVideoPrepareRoad;
        protected bool mWaitforNextVideoPlay;
        protected bool mCompleteFromPreview;
        /// <summary>
        /// True from OnStarted until the player stops or completes, or StopPlay runs.
        /// </summary>
        protected bool mStatusOn;
        /// <summary>
        /// Tells the first OnStarted of a prepared video from a resume; OnSaveHistory saves nothing
        /// until it is set.
        /// </summary>
        protected bool mStatusVideoStarted;
        protected int mCurPlayPosition;
        /// <summary>
        /// The kind of history the stop paths save. It is reset to CurrentPosition before each
        /// video, and completion switches it to Reset.
        /// </summary>
        protected SaveHistoryType mCurrentSaveHistory = SaveHistoryType.CurrentPosition;

        private bool mDebugCompleteToNext;
        /// <summary>
        /// Keeps the message receivers registered once across videos until ShutDownManager removes
        /// them.
        /// </summary>
        private bool mEventRegistered;
        /// <summary>
        /// The running prepare loop, kept so that a new prepare or StopPlay can stop it.
        /// </summary>
        private Coroutine mPrepareCoroutine;

        protected VideoController mVideoController
        {
            get { return m_lab; }
        }

        /// <summary>
        /// Set by OnError and cleared by CleanStatusWhenPrepareVideo; the error tips read its code.
        /// </summary>
        public VideoError MCurVideoError { get; protected set; }

        protected YKVideoPlayPageData PlayPageData
        {
            get
            {
                // When the page data is missing or of another type, the field stays null and the
                // lookup runs again on the next read.
                if (mPlayPageData == null)
                {
                    mPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                }
                return mPlayPageData;
            }
        }

        /// <summary>
        /// A preview that ran out and the boss (paid content) module's errors ask for the
        /// purchase path rather than the error screen.
        /// </summary>
        public static bool IsVideoAuthenError(VideoError error)
        {
            // No error object counts as no purchase error.
            if (error == null)
            {
                return false;
            }
            // Either test alone is enough: a preview-over code from any module, or any error of
            // that module.
            return error.errorCode == AppDefinedVideoError.ErrorUserDefinePayViewPreviewOver || error.module == "201";
        }

        #region Binding
        public void InitVideoPlaneHanlder(DordatorVideoPlaneBaseHandler handler)
        {
            // Assigned before the null check, so passing null clears the current handler.
            m_curVideoPlaneHandler = handler;
            if (handler != null)
            {
                // The handler reads its screen data back from this manager.
                handler.SetPlaneDataProvider(this);
            }
        }

        protected void SwitchVideoRenderPlaneHandler(DordatorVideoPlaneBaseHandler handler)
        {
            // With null or the same handler there is nothing to switch, and the current plane
            // stays shown.
            if (handler == null || handler == m_curVideoPlaneHandler)
            {
                return;
            }
            if (m_curVideoPlaneHandler != null)
            {
                // The old plane is hidden before the new one is bound and shown, so two planes
                // never show together.
                m_curVideoPlaneHandler.Hide(null);
            }
            InitVideoPlaneHanlder(handler);
            m_curVideoPlaneHandler.Show(null);
            if (m_lab != null)
            {
                // Reapplies the current 3D type's material settings after the switch; before the
                // first video creates the controller, this step is skipped.
                m_lab.UpdateMaterialSettings(GetVideo3DType());
            }
        }

        public void BindConsole(IVideoConsoleMain console)
        {
            mConsole = console;
            if (mConsole != null)
            {
                // The console is initialised before it receives this manager as both its manager
                // and its source; OnEnterVideoPlay initialises it again for each video.
                mConsole.InitConsoleMain();
                mConsole.BindManager(this);
                mConsole.BindConsoleSource(this);
            }
        }

        public void BindLoadingUI(IVideoLoadingUI loadingUI)
        {
            mLoadingUI = loadingUI;
        }

        public void BindScreenTipsUI(IVideoScreenTips tipsUI)
        {
            mScreenTipsPanel = tipsUI;
        }

        public void BindScreenDialog(IVideoScreenDialog dialog)
        {
            mScreenDialogPanel = dialog;
            if (mScreenDialogPanel != null)
            {
                // The same auth controller serves the dialog as its data and as the executer of
                // its buttons.
                mScreenDialogPanel.InitScreenDialog(mVideoAuthController);
                mScreenDialogPanel.BindScreenExecuter(mVideoAuthController);
            }
        }

        protected void ShowScreenDialogRoot(bool show)
        {
            if (mScreenDialogPanel != null)
            {
                mScreenDialogPanel.ShowVideoUIRoot(show);
            }
        }
        #endregion

        #region Enter / Prepare / Stop
        /// <summary>
        /// Takes the video's data, resets the per-video state, fetches what the player needs
        /// before playing and then prepares the player; OnPrepared starts it.
        /// </summary>
        public void EnterVideoPlay(VideoPlayBaseData data)
        {
            // Null data is logged and ignored before anything is stopped, so the video already
            // playing continues.
            if (data == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "EnterVideoPlay() data == null");
                return;
            }
            // A restart request keeps OnBeforeEnterVideoPlay from stopping the current play; the
            // reset in CleanStatusWhenPrepareVideo handles the player instead.
            bool tryRestart = data.mEnterVideoPlayParam != null && data.mEnterVideoPlayParam.EnterVideoType == EnterVideoPlayType.Restart;
            // Runs before the provider and controller are rebound, while the old play is still the
            // current one.
            OnBeforeEnterVideoPlay(tryRestart);

            mEnterVideoPlayParam = data.mEnterVideoPlayParam;
            mVideoDataProvider = PlayPageData.CurVideoDataProvider;
            // When the provider holds other data, the page data is initialised with this data;
            // passing the same object again, as TryReStartVideoWithFullRequest does, skips the
            // step.
            if (mVideoDataProvider.CurVideoPlayData != data)
            {
                PlayPageData.InitVideoDataProvider(data);
            }

            // Only the first video creates the controller; later videos rebind the callbacks and
            // the panorama flag on the same one.
            if (m_lab == null)
            {
                m_lab = new VideoController();
                m_lab.InitVideoController(this, mVideoDataProvider.IsPanorama);
            }
            else
            {
                m_lab.SetVideoControllerCallBack(this, mVideoDataProvider.IsPanorama);
            }
            // When the console does not implement IStreamInterface, the cast passes null as the
            // stream UI.
            mBitStreamExecuter.InitBitStreamExecuter(m_lab, mConsole as IStreamInterface, mVideoDataProvider);
            mVideoAuthController.BindAuthDataInterface(mVideoDataProvider, this);

            // Registration happens once, however many videos are entered, until ShutDownManager
            // clears the flag.
            if (!mEventRegistered)
            {
                mEventRegistered = true;
                RegisterBaseManagerEvent();
            }

            // The enter is announced first, then the provider and the subclass react to it.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged,
                new Eppy.EppyTuple<VideoInfoStatus, object>(VideoInfoStatus.EnterVideoPlay, null));
            mVideoDataProvider.OnEnterVideoPlay();
            OnEnterVideoPlay();
            // Clears the last video's flags and error after the subclass hook, without treating
            // this as a restart.
            CleanStatusWhenPrepareVideo(false);
            // The prepare phase counts from here, so settings and global clicks stay disabled
            // while the data is fetched.
            mInVideoPrepareRoad = true;
            ShowLoading(true);

            // The prepare info is built, the subclass may change its stream, and the player is
            // prepared only when the provider has finished fetching.
            mVideoDataProvider.AcquireDataBeforeRealPlay((object param) =>
            {
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged,
                    new Eppy.EppyTuple<VideoInfoStatus, object>(VideoInfoStatus.RealGetDataForEnterVideoPlay, null));
                m_prepareInfo = CreatePrepareInfo();
                // Subclasses may adjust the fresh prepare info, for example its stream, before it
                // reaches the player.
                OnChangeStreamPrepareInfo();
                // The prepare is started before the acquire result is handled; a param that is not
                // a bool is passed on below as false.
                SdkPrepareMovie();
                // The data answers whether it was all acquired (purchase and next video follow).
                OnDealWithAcquireSuccess(param is bool && (bool)param);
            });
        }

        /// <summary>
        /// The prepare info of the current play type, filled from the data provider.
        /// </summary>
        protected PrepareInfoBase CreatePrepareInfo()
        {
            VideoPlayBaseData data = mVideoDataProvider.CurVideoPlayData;
            bool subtitle = mVideoDataProvider.HasAndEnableSubTitle;
            bool skip = mVideoDataProvider.GetSkipHeaderAndTailerEnabled;
            bool vip = mVideoDataProvider.IsVip;
            PrepareInfoBase info = null;
            switch (mVideoDataProvider.CurrentPlayType)
            {
                case DordatorPlayType.Vod:
                    {
                        VodPlayData vod = data as VodPlayData;
                        long tvId = mVideoDataProvider.GetCurrentVideoQpId;
                        // A positive StartVideoTime wins; otherwise the local progress is used,
                        // clamped at 0. For example, StartVideoTime 0 with saved progress 120000
                        // starts at 120000, and a saved -1 starts at 0.
                        long start = data.StartVideoTime > 0 ? data.StartVideoTime : Math.Max(0, mVideoDataProvider.GetLocalProgress(tvId));
                        // The vid is empty when the data is not VodPlayData; the stream is the
                        // provider's current one cast to int.
                        info = new PrepareInfo(mVideoDataProvider.GetCurrentPlayAlbumQpid, tvId, vod != null ? vod.VideoVid : string.Empty,
                            vip, start, (int)mVideoDataProvider.GetCurPlayerStream, data.Is3D, data.typeOf3D, data.PanoramaType, subtitle, skip);
                        break;
                    }
                case DordatorPlayType.Offline:
                    {
                        OffLineVideoData off = data as OffLineVideoData;
                        // Uses the same start rule as Vod, keyed by the offline tv id.
                        long start = data.StartVideoTime > 0 ? data.StartVideoTime : Math.Max(0, mVideoDataProvider.GetLocalProgress(off.mTvId));
                        info = new OffLinePrepareInfo(off.mCalculateVideo3Dtype, off.mPanoramaType, off.mSdkVideoType, off.mFilePath, start,
                            subtitle, skip, off.mTvId, vip);
                        break;
                    }
                case DordatorPlayType.Live:
                    {
                        LiveVideoData live = data as LiveVideoData;
                        // Live prepares take no start position; the vip flag is set after
                        // construction because this constructor takes none.
                        info = new LivePrepareInfo(live.LiveChannelId, (ulong)live.ProgramId, (int)mVideoDataProvider.GetCurPlayerStream,
                            data.Is3D, data.typeOf3D, data.PanoramaType);
                        info.mIsVip = vip;
                        break;
                    }
                case DordatorPlayType.LiveChat:
                    {
                        LiveChatVideoData chat = data as LiveChatVideoData;
                        info = new LiveChatPrepareInfo(chat.LanlaRioRoomId, chat.UserId, chat.LanlaRioUrl, chat.LanlaRioPlatform, vip);
                        break;
                    }
            }
            // A play type outside these four leaves info null, which SdkPrepareMovie reports as an
            // internal error.
            if (info != null)
            {
                info.mEnableDolby = mVideoDataProvider.GetLocalDolbyEnabledStatus();
            }
            return info;
        }

        /// <summary>
        /// Hands the prepare info to the player. While the previous media is still being released
        /// the player answers Waiting, and the prepare is tried again on the next frames.
        /// </summary>
        protected void SdkPrepareMovie()
        {
            // Reports an internal error through OnError, which clears the prepare flag and shows
            // the error UI.
            if (m_lab == null || m_prepareInfo == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "SdkPrepareMovie() no player or prepare info");
                OnError(AppDefinedVideoError.ErrorInteralNNN);
                return;
            }
            // Set again here because TryReStartVideo reaches this point without going through
            // EnterVideoPlay.
            mInVideoPrepareRoad = true;
            // Only one prepare loop runs at a time: an earlier loop is stopped before the new one
            // starts.
            if (mPrepareCoroutine != null)
            {
                StopCoroutine(mPrepareCoroutine);
            }
            mPrepareCoroutine = StartCoroutine(PrepareWhenReleased(m_prepareInfo));
        }

        private IEnumerator PrepareWhenReleased(PrepareInfoBase info)
        {
            // Retries once per frame while the player answers Waiting. The loop ends when the
            // controller is gone or a newer prepare info has replaced this one, so it does not
            // call Prepare again with an old info. Any answer other than Waiting also ends it.
            while (m_lab != null && info == m_prepareInfo && m_lab.Prepare(info) == SDKPrepareRet.Waiting)
            {
                yield return null;
            }
            // Cleared when the loop ends, so the field marks only a running loop.
            mPrepareCoroutine = null;
        }

        protected void CleanStatusWhenPrepareVideo(bool restart)
        {
            // The player's state of the last video (a stop still pending among it) must not
            // stop the next one.
            if (m_lab != null && m_lab.Status.IsInited)
            {
                m_lab.Reset();
            }
            // Resets the error, preview and start flags so the new video's first OnStarted counts
            // as its first start and the console may hide again.
            mInExceptionError = false;
            MCurVideoError = null;
            mCompleteFromPreview = false;
            mStatusVideoStarted = false;
            mStatusOn = false;
            if (mScreenTipsPanel != null)
            {
                // Hides an error tip left over from the last video.
                mScreenTipsPanel.ShowErrorTips(false, string.Empty);
            }
        }

        protected void ShowLoading(bool show)
        {
            if (mLoadingUI != null)
            {
                mLoadingUI.ShowVideoLoading(show);
            }
        }

        protected virtual void OnBeforeEnterVideoPlay(bool tryRestart)
        {
            // The data provider may already hold the next video here, so the history of the one
            // still playing is left to the paths that end it.
            if (!tryRestart && m_lab != null && mStatusOn)
            {
                // Saves no history and leaves the light as it is.
                StopPlay(SaveHistoryType.None, false);
            }
            // Each new video starts by saving its position; completion switches this to Reset.
            mCurrentSaveHistory = SaveHistoryType.CurrentPosition;
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged,
                new Eppy.EppyTuple<VideoInfoStatus, object>(VideoInfoStatus.BeforeEnterVideoPlay, null));
        }

        protected virtual void OnEnterVideoPlay()
        {
            // Live data gets the live type; everything else, live-show rooms included, gets Normal
            // here.
            mCurLiveType = mVideoDataProvider.IsLive ? VideoLiveType.LiveNormal : VideoLiveType.Normal;
            if (m_curVideoPlaneHandler != null)
            {
                m_curVideoPlaneHandler.Show(null);
            }
            if (mConsole != null)
            {
                // The console is initialised again for every video, not only when it is bound.
                mConsole.InitConsoleMain();
            }
        }

        protected virtual void OnChangeStreamPrepareInfo()
        {
        }

        public void SetPrepareInfoStreamFor8K(int stream)
        {
            // Only a Vod prepare info carries a bitstream, so other play types ignore the call.
            // The kept info is changed in place, so the next Prepare call with it uses the new
            // stream.
            PrepareInfo info = m_prepareInfo as PrepareInfo;
            if (info != null)
            {
                info.bitstream = stream;
            }
        }

        public virtual void TryReStartVideo()
        {
            if (m_lab != null)
            {
                // The restart reuses the current prepare info without fetching the data again;
                // TryReStartVideoWithFullRequest does the full fetch.
                m_lab.Stop();
            }
            CleanStatusWhenPrepareVideo(true);
            SdkPrepareMovie();
        }

        public virtual void TryReStartVideoWithFullRequest()
        {
            // Enters again with the same data object, so the provider is kept but the fetch and
            // prepare run in full.
            EnterVideoPlay(mVideoDataProvider.CurVideoPlayData);
        }

        protected virtual void OnBeforeManualTryPlayVideo(object param)
        {
            // Another part of the app is about to start a video, so the current one stops and
            // saves history by the current save type.
            StopPlay(mCurrentSaveHistory, false);
        }

        protected virtual void OnShutDownCurrentPlayToNextOrQuit()
        {
            StopPlay(mCurrentSaveHistory, false);
        }

        /// <summary>
        /// Saves the history the save type asks for, then stops the player and its timers.
        /// </summary>
        protected virtual void StopPlay(SaveHistoryType saveType, bool switchLight = true)
        {
            // History is saved first, while the controller can still report the position and
            // mStatusVideoStarted is still set.
            OnSaveHistory(saveType);
            mTimerManager.ShutDown();
            // A pending prepare loop is stopped so that it cannot prepare again after the stop.
            if (mPrepareCoroutine != null)
            {
                StopCoroutine(mPrepareCoroutine);
                mPrepareCoroutine = null;
            }
            if (m_lab != null)
            {
                m_lab.Stop();
            }
            // All play flags drop, so the console may not auto-hide and settings unlock.
            mStatusOn = false;
            mStatusVideoStarted = false;
            mInVideoPrepareRoad = false;
            if (switchLight)
            {
                // The subclass decides what turning the light on means; the base does nothing.
                TurnLigthOn(true);
            }
        }

        public virtual void ShutDownManager()
        {
            // Saves history by the current type and turns the light on, then unregisters the
            // messages so that a later EnterVideoPlay registers them again.
            StopPlay(mCurrentSaveHistory, true);
            if (mEventRegistered)
            {
                mEventRegistered = false;
                UnRegisterBaseManagerEvent();
            }
            if (m_curVideoPlaneHandler != null)
            {
                m_curVideoPlaneHandler.Hide(null);
            }
            ShowLoading(false);
            // The stream state is cleared; the next EnterVideoPlay initialises it again.
            mBitStreamExecuter.Reset();
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged,
                new Eppy.EppyTuple<VideoInfoStatus, object>(VideoInfoStatus.Stop, null));
        }

        public void OnKillVideoPage()
        {
            if (m_lab != null)
            {
                // The controller is shut down but the field keeps it, so a later EnterVideoPlay
                // rebinds it instead of creating a new one.
                m_lab.ShutDownVideoController();
            }
            // The panels are dropped, so later calls skip them until they are bound again.
            mConsole = null;
            mLoadingUI = null;
            mScreenTipsPanel = null;
            mScreenDialogPanel = null;
        }

        protected virtual void TurnLigthOn(bool isOn)
        {
        }
        #endregion

        #region History
        public void SaveHistory(SaveHistoryType saveType)
        {
            // Remembered so that the stop paths save the same kind of history.
            mCurrentSaveHistory = saveType;
            OnSaveHistory(saveType);
        }

        /// <summary>
        /// Keeps the local start point of the current video; the subclasses send the server's.
        /// </summary>
        protected virtual void OnSaveHistory(SaveHistoryType saveType)
        {
            // Nothing is saved before the first frame, so a video that never started keeps its old
            // progress.
            if (saveType == SaveHistoryType.None || mVideoDataProvider == null || m_lab == null || !mStatusVideoStarted)
            {
                return;
            }
            // For example, Reset saves 0, while CurrentPosition saves whatever the controller
            // reports.
            long position = saveType == SaveHistoryType.Reset ? 0 : m_lab.GetCurrentPosition();
            // The progress is keyed by the media tv id, which later prepares read back as their
            // start.
            mVideoDataProvider.SaveToLocalProgress(mVideoDataProvider.GetMediaTvId, position);
        }

        protected virtual void SaveTimeToLocal()
        {
        }
        #endregion

        #region Next video
        protected void CheckNextVideo()
        {
            // Subclasses decide both whether a next video applies and what happens then.
            if (NeedCheckNextVideo())
            {
                OnCheckNextVideo();
            }
        }

        protected virtual bool NeedCheckNextVideo()
        {
            return false;
        }

        protected virtual void OnCheckNextVideo()
        {
        }

        /// <summary>
        /// A video that played to its end starts from the beginning next time; its player is
        /// stopped and released, so that the next video can be prepared.
        /// </summary>
        protected virtual void OnCompleteToNextVideo()
        {
            // The next start is from 0: the StopPlay in the shutdown path saves Reset history
            // while mStatusVideoStarted is still set.
            mCurrentSaveHistory = SaveHistoryType.Reset;
            OnShutDownCurrentPlayToNextOrQuit();
        }

        protected virtual void OnCompleteForIVG()
        {
        }
        #endregion

        #region VideoCallback
        public void OnError(string msg)
        {
            VideoError error = new VideoError();
            // The error is parsed from the player's message; the purchase test below reads its
            // code and module.
            error.ParseMainCode(msg);
            MCurVideoError = error;
            mInExceptionError = true;
            // Ends the prepare phase, so the settings read as locked through mInExceptionError
            // instead.
            mInVideoPrepareRoad = false;
            ShowLoading(false);
            if (mVideoDataProvider != null)
            {
                mVideoDataProvider.RefreshVideoError(error);
            }
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged,
                new Eppy.EppyTuple<VideoInfoStatus, object>(VideoInfoStatus.Error, error));
            // Purchase errors go to the auth flow, which subclasses supply; other errors show the
            // error tips and the console.
            if (IsVideoAuthenError(error))
            {
                DoVideoAuth();
            }
            else
            {
                OnDoExceptionUI();
            }
        }

        public void OnAdStart()
        {
        }

        public void OnAdEnd()
        {
        }

        public virtual void OnPrepared(object param)
        {
            // The prepare phase ends here, which unlocks settings once no error is set.
            mInVideoPrepareRoad = false;
            if (m_curVideoPlaneHandler != null)
            {
                m_curVideoPlaneHandler.OnPrepared();
            }
            // Material settings for the video's 3D type are applied before StartPlay.
            m_lab.UpdateMaterialSettings(GetVideo3DType());
            m_lab.StartPlay();
        }

        public virtual void OnPreparedForSelectRenderHandler(object param)
        {
        }

        /// <summary>
        /// The first start of a prepared video is its first frame; a later one is a resume.
        /// </summary>
        public void OnStarted(string msg)
        {
            // mStatusOn is set on every start; only the first start after a prepare runs
            // OnFirstStart.
            mStatusOn = true;
            if (!mStatusVideoStarted)
            {
                mStatusVideoStarted = true;
                OnFirstStart(msg);
            }
            else
            {
                OnPausedStarted(msg);
            }
        }

        public virtual void OnFirstStart(string msg)
        {
            // The preview the player answered before the start (the managers' own preview
            // handlers show its pay bar).
            if (mVideoDataProvider != null && m_lab != null)
            {
                mVideoDataProvider.RefreshPreviewInfo(HasPreview(), m_lab.GetPreviewDuration());
            }
            // Loading is hidden at the first frame; on a resume, the buffer and seek callbacks
            // handle it.
            ShowLoading(false);
            if (m_curVideoPlaneHandler != null)
            {
                m_curVideoPlaneHandler.OnStarted(GetVideo3DType(), GetVideoType(), 0);
            }
            // The start is announced only once per prepared video.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged,
                new Eppy.EppyTuple<VideoInfoStatus, object>(VideoInfoStatus.Start, null));
        }

        protected virtual void OnPausedStarted(string msg)
        {
        }

        public virtual void OnPaused()
        {
        }

        public void OnStopped()
        {
            // Leaves mStatusVideoStarted as it is, so a later stop can still save history.
            mStatusOn = false;
        }

        public void OnCompleted(bool fromPreview)
        {
            // Recorded for the subclasses' preview handling.
            mCompleteFromPreview = fromPreview;
            mStatusOn = false;
            if (fromPreview)
            {
                // The preview ran out (at its end, or by a seek past it): playback ends and the
                // buy choices show (DoVideoAuth would hide them, as it does when the login or the
                // cashier opens).
                mVideoDataProvider.IsPreviewOver = true;
                // The controller is stopped, but mStatusVideoStarted stays set, so a stop path can
                // still save history afterwards.
                m_lab.Stop();
                RefreshAuthDialogScreen();
            }
            else if (mVideoDataProvider != null && mVideoDataProvider.IsInteractModeVideo)
            {
                // Interactive videos choose their next branch in the subclass instead of going to
                // the next video.
                OnCompleteForIVG();
            }
            else
            {
                OnCompleteToNextVideo();
            }
        }

        public void OnSeekComplete()
        {
        }

        public virtual void OnSeekStarted(string msg)
        {
            // Loading shows while a seek runs and hides when it ends.
            ShowLoading(true);
        }

        public virtual void OnSeekEnded(string msg)
        {
            ShowLoading(false);
        }

        public void OnBufferStart()
        {
            ShowLoading(true);
            // The timer starts when buffering begins; if it fires before OnBufferEnd stops it, the
            // long-buffering tip shows.
            mTimerManager.StartTimer(VideoTimerType.LongBuffTips, () =>
            {
                if (mScreenTipsPanel != null)
                {
                    mScreenTipsPanel.ShowPlayTips(true);
                }
            });
        }

        public virtual void OnBufferEnd()
        {
            ShowLoading(false);
            // Stopping the timer keeps the tip from appearing after buffering has already ended.
            mTimerManager.StopTimer(VideoTimerType.LongBuffTips);
            if (mScreenTipsPanel != null)
            {
                mScreenTipsPanel.ShowPlayTips(false);
            }
        }

        public virtual void OnVideoSizeChanged(int width, int height)
        {
        }

        public void OnUpdateBrightness(float brightness)
        {
            // Sets the value on each material of the current plane; with no handler the list is
            // empty and nothing changes.
            foreach (Material material in VideoMaterials())
            {
                if (material != null)
                {
                    material.SetFloat("_Brightness", brightness);
                }
            }
        }

        public void OnFrameAvailable(object param)
        {
        }

        public virtual void OnFrameUpdate(object param)
        {
        }

        public virtual void OnFrameAvailableUpdate(object param)
        {
        }

        public virtual void OnVideoStreamListUpdated(string strMsg)
        {
            if (mVideoDataProvider != null)
            {
                mVideoDataProvider.UpdateVideoStreamList(strMsg);
            }
        }

        public virtual void OnAudioStreamListUpdated(string audioStreamList)
        {
            if (mVideoDataProvider != null)
            {
                mVideoDataProvider.UpdateAudioStreamList(audioStreamList);
            }
        }

        public virtual void OnBitStreamSelected(string strMsg)
        {
        }

        public virtual void OnPreviewInfoReady(int previewDuration)
        {
            if (mVideoDataProvider != null)
            {
                // A negative duration means there is no preview, while 0 still counts as one; for
                // example, -1 gives (false, -1).
                mVideoDataProvider.RefreshPreviewInfo(previewDuration >= 0, previewDuration);
            }
        }

        public void OnBitStreamChanging(string strMsg)
        {
            if (mVideoDataProvider != null)
            {
                // The bitstream provider learns of the change before loading shows;
                // OnBitStreamChanged hides loading again.
                mVideoDataProvider.GetBitStreamDataProvider.OnBitStreamChanging(strMsg);
            }
            ShowLoading(true);
        }

        public void OnBitStreamChanged(string strMsg)
        {
            if (mVideoDataProvider != null)
            {
                mVideoDataProvider.GetBitStreamDataProvider.OnBitStreamChanged(strMsg);
            }
            ShowLoading(false);
            // Subclasses react only after the stream has changed.
            OnStreamChanged();
        }

        protected virtual void OnStreamChanged()
        {
        }

        public void OnLiveEpisodeDataReady(struct_LiveUpdateInfor infor)
        {
        }

        public void OnLiveUpdateEpisodeInfo(struct_LiveUpdateInfor infor)
        {
        }

        public void OnAudioTrackLanguageListUpdated(string audioTrackList)
        {
        }

        public void OnAudioTrackLanguageSelected(int audioTrack)
        {
        }

        public void OnAudioTrackChanged(int audioTrack)
        {
        }

        public void OnVideoPlayerCreatedSuccess()
        {
        }

        public virtual void OnGotSubtitle(object subTitle)
        {
        }

        public virtual void OnHeaderAndTailerInfoReady(long header, long tailer)
        {
            if (mVideoDataProvider != null)
            {
                mVideoDataProvider.UpdateHeaderAndTailerInfo(header, tailer);
            }
        }

        public virtual void OnPlayNext(string msg)
        {
        }

        public Material LeftVideoMaterial()
        {
            return m_curVideoPlaneHandler != null ? m_curVideoPlaneHandler.GetLeftVideoPlaneMaterial() : null;
        }

        public Material RightVideoMaterial()
        {
            return m_curVideoPlaneHandler != null ? m_curVideoPlaneHandler.GetRightVideoPlaneMaterial() : null;
        }

        public List<Material> VideoMaterials()
        {
            // With no handler a new empty list is returned rather than null, so callers can
            // iterate over it.
            return m_curVideoPlaneHandler != null ? m_curVideoPlaneHandler.GetVideoMaterials() : new List<Material>();
        }

        public void SetTileTextures(List<Texture2D> textures)
        {
        }

        public bool IsOnError()
        {
            return mInExceptionError;
        }

        public float GetBrightnessScale()
        {
            return GetBrightness();
        }

        /// <summary>
        /// Stored as a whole percentage per kind of screen; returned as a fraction.
        /// </summary>
        public float GetBrightness()
        {
            // Flat videos, and the case of no provider, use the normal key and default; panoramas
            // use the other pair.
            bool normal = mVideoDataProvider == null || mVideoDataProvider.GetVideoPanoramaType == VideoRenderType.Normal;
            string key = normal ? BrightnessConfig.CacheKey_NormalBrightness : BrightnessConfig.CacheKey_Brightness;
            int def = normal ? BrightnessConfig.DefaultNormalBrightness : BrightnessConfig.DefaultBrightness;
            // For example, a stored 80 gives 0.8; with nothing stored, the default divided by 100
            // is returned.
            return PlayerPrefs.GetInt(key, def) / 100f;
        }

        /// <summary>
        /// Takes the slider's 0..1 and keeps it within the allowed brightness range.
        /// </summary>
        public virtual void SetBrightness(float brightness)
        {
            // Unity's Lerp clamps the slider value to 0..1; for example, 0 gives MinBrightness and
            // 1 gives MaxBrightness.
            float value = Mathf.Lerp(BrightnessConfig.MinBrightness, BrightnessConfig.MaxBrightness, brightness);
            bool normal = mVideoDataProvider == null || mVideoDataProvider.GetVideoPanoramaType == VideoRenderType.Normal;
            string key = normal ? BrightnessConfig.CacheKey_NormalBrightness : BrightnessConfig.CacheKey_Brightness;
            // The value is stored as a whole percentage while the materials get the unrounded one;
            // for example, 0.554 is applied but read back as 0.55.
            PlayerPrefs.SetInt(key, Mathf.RoundToInt(value * 100));
            OnUpdateBrightness(value);
        }

        public bool IsGoingOn()
        {
            // Goes on while a provider with current video data exists, even before the first
            // frame.
            return mVideoDataProvider != null && mVideoDataProvider.CurVideoPlayData != null;
        }

        public virtual bool NeedConvertTo2d()
        {
            return false;
        }

        public VideoRenderType GetVideoType()
        {
            return mVideoDataProvider != null ? mVideoDataProvider.GetVideoPanoramaType : VideoRenderType.Normal;
        }

        public Video3DType GetVideo3DType()
        {
            return mVideoDataProvider != null ? mVideoDataProvider.GetVideo3DType : Video3DType.None;
        }

        public int GetSDKVideoRenderType(long qpid = 0)
        {
            return GetPrepareSDKRenderType(qpid);
        }

        /// <summary>
        /// The layout code the player library takes: flat or panorama, and the 3D arrangement.
        /// </summary>
        protected int GetPrepareSDKRenderType(long qpid)
        {
            // Live-show rooms take their layout from the room's platform; the others combine the
            // panorama flag with the 3D type.
            if (mVideoDataProvider != null && mVideoDataProvider.IsLiveChat)
            {
                return VideoPlayTools.GetSDKLiveChatVideoType(mVideoDataProvider.GetLanlarioPlatform);
            }
            return VideoPlayTools.GetPlayerVideoTypeForSDK(mVideoDataProvider != null && mVideoDataProvider.IsPanorama, GetVideo3DType());
        }
        #endregion

        #region Auth
        public virtual void DoVideoModuleAuthByType(Action<ECashierStep> callBack, AuthenButtonsType authType)
        {
            // Delegates to the auth controller, which passes the cashier step back through the
            // callback.
            mVideoAuthController.DoVideoModuleAuthByType(callBack, authType);
        }

        public virtual void DoLogin(YKLoginManage.IYKLogin loginCallBack)
        {
        }

        public virtual void DoVideoAuth()
        {
        }

        public virtual void OnVideoAuthOver(UserVideoAuthStepNow step, bool restart)
        {
        }

        public virtual void RefreshAuthDialogScreen(bool forceRefresh = true)
        {
        }

        public virtual void NotifySaveCurVideoStatusToPause()
        {
        }

        public virtual void OpenInteractStoryLine()
        {
        }

        public virtual void TryReturnMajorVideo()
        {
        }

        public bool IsLive()
        {
            return mVideoDataProvider != null && mVideoDataProvider.IsLive;
        }

        protected bool HasPreview()
        {
            // Before a controller exists there is no preview.
            return m_lab != null && m_lab.GetHasPreview();
        }

        protected bool IsSport()
        {
            return mVideoDataProvider != null && mVideoDataProvider.IsSport;
        }

        protected virtual void OnDealWithAcquireSuccess(bool success)
        {
        }

        protected void RefreshPurchaseGuide(bool show)
        {
            if (mScreenDialogPanel != null && mVideoDataProvider != null)
            {
                // The dialogs' root, hidden while a second page, the login or the cashier covered
                // the video, shows again with the guide.
                if (show)
                {
                    // Shown before the guide, which lives under this root.
                    ShowScreenDialogRoot(true);
                }
                // Hiding the guide leaves the root as it is.
                mScreenDialogPanel.DoShowPurchaseGuide(show, mVideoDataProvider.GetCurrentVideoQpId);
            }
        }

        public virtual bool InDownloadProgress()
        {
            return false;
        }

        protected void DoBackToNormalVideoStatus(bool showConsole)
        {
            // With no console there is nothing to show or hide, and the subclasses are not told
            // either.
            if (mConsole == null)
            {
                return;
            }
            if (showConsole)
            {
                mConsole.ShowConsole();
            }
            else
            {
                mConsole.HideConsole();
            }
            // Subclasses hear of the console state; the base refreshes the controller status.
            DoWhenConsoleStatusChange(showConsole);
        }

        protected virtual void OnDoExceptionUI()
        {
            if (mScreenTipsPanel != null)
            {
                // The tip shows the stored error code, or an empty string when no error is stored.
                mScreenTipsPanel.ShowErrorTips(true, MCurVideoError != null ? MCurVideoError.errorCode : string.Empty);
            }
            // Subclasses may keep the console hidden on error by overriding
            // NeedShowConsoleWhenError.
            if (NeedShowConsoleWhenError() && mConsole != null)
            {
                mConsole.ShowConsole();
            }
        }

        protected virtual bool NeedShowConsoleWhenError()
        {
            return true;
        }
        #endregion

        #region Console
        public bool GetConsoleStatus
        {
            get { return mConsole != null && mConsole.Visible(); }
        }

        /// <summary>
        /// The debug panel's switch for ending each video early to go to the next.
        /// </summary>
        public void SetDebugCompleteToNext(bool enable)
        {
            mDebugCompleteToNext = enable;
        }

        public virtual bool CanShowConsole()
        {
            return true;
        }

        public bool CheckIfCanAutoHide()
        {
            // The console may hide on its own only while a video plays without error; for example,
            // while paused, preparing or in error it stays up.
            return mStatusOn && !mInExceptionError;
        }

        public bool CanTimerToHideConsole()
        {
            return CheckIfCanAutoHide();
        }

        public bool IfEnableSettingControl()
        {
            // Settings stay locked during an error and during the prepare phase.
            return !mInExceptionError && !mInVideoPrepareRoad;
        }

        /// <summary>
        /// The quality list is settable when the settings are.
        /// </summary>
        public bool IfEnableStreamSet()
        {
            return IfEnableSettingControl();
        }

        public virtual VideoConloseSubType GetVideoConsoleSubType()
        {
            return default(VideoConloseSubType);
        }

        public virtual Quaternion GetUIRotation()
        {
            return transform.rotation;
        }

        protected virtual void DoWhenConsoleStatusChange(bool status)
        {
            OnUpdateControllerStatus();
        }

        protected virtual bool CheckShowControllerStatus()
        {
            return mConsole != null && mConsole.Visible();
        }

        protected virtual void OnUpdateControllerStatus(bool forceShow = false)
        {
        }

        protected virtual void RefreshControllerGuide()
        {
        }

        protected virtual bool CheckGlobalClickedValid()
        {
            // Clicks during the prepare phase, or when the manager forbids the console, do not
            // toggle it.
            return !mInVideoPrepareRoad && CanShowConsole();
        }

        protected virtual void NotifyGlobalSwpie(VRInput.SwipeDirection swipeDirection)
        {
        }

        protected virtual void OnVideoProgressChange()
        {
            if (mConsole != null)
            {
                mConsole.OnVideoProgressChanged();
            }
        }

        protected virtual void NeedCheckFreezedVideoStatus(bool paused)
        {
        }

        protected virtual bool NeedCheckFreeVideoPlayManager()
        {
            return false;
        }

        public virtual bool IsCanReturn
        {
            get { return true; }
        }

        public virtual bool InVideoPrepareRoad
        {
            get { return mInVideoPrepareRoad; }
        }
        #endregion

        #region Lock
        public virtual void SetLockStatus(bool status)
        {
        }

        public virtual bool CanLockScreen()
        {
            return false;
        }

        public virtual bool GetLockStatus()
        {
            return false;
        }

        public virtual bool IfShowLockSwitchButton()
        {
            return false;
        }

        protected void UnLockIfNeeded()
        {
            // Unlocks only when locked; in the base GetLockStatus is false, so nothing happens.
            if (GetLockStatus())
            {
                SetLockStatus(false);
            }
        }
        #endregion

        #region Pages and messages
        protected static bool IsVideoSecondPage(YKPageType page)
        {
            // These pages open over the play page; BackToVideoPlayPageIfNeeded returns from them.
            return page == YKPageType.BarrageSendPage || page == YKPageType.SportLiveChatSendPage
                || page == YKPageType.StoryLine1Page || page == YKPageType.StoryLine2Page;
        }

        protected bool CheckPageOpened(YKPageType page)
        {
            return YKPageManager.GetInstance().GetCurrentPageType() == page;
        }

        protected YKPageType CurVideoSecondPageOpened()
        {
            YKPageType cur = YKPageManager.GetInstance().GetCurrentPageType();
            // Any other current page reads as None, meaning no second page is open.
            return IsVideoSecondPage(cur) ? cur : YKPageType.None;
        }

        protected bool IsVideoPlaySecondPageOpened()
        {
            return CurVideoSecondPageOpened() != YKPageType.None;
        }

        protected void BackToVideoPlayPageIfNeeded(bool useJoyStick)
        {
            if (IsVideoPlaySecondPageOpened())
            {
                // Goes back only when a second page is open, so the play page itself is never
                // left.
                YKPageManager.GetInstance().SwitchToPreviousPage(useJoyStick);
            }
        }

        protected virtual void RegisterBaseManagerEvent()
        {
            // Must list the same keys and handlers as UnRegisterBaseManagerEvent so that each
            // registration is removed.
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.PageSwitchedTo, OnPageSwitchedTo);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnBeforeManualTryPlayVideo, OnBeforeManualTryPlayVideo);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnGlobalClicked, OnGlobalClicked);
        }

        protected virtual void UnRegisterBaseManagerEvent()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.PageSwitchedTo, OnPageSwitchedTo);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnBeforeManualTryPlayVideo, OnBeforeManualTryPlayVideo);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnGlobalClicked, OnGlobalClicked);
        }

        /// <summary>A click anywhere toggles the console, when the manager allows it.</summary>
        protected virtual void OnGlobalClicked(object obj)
        {
            // The console decides what a global click does; this only filters out clicks that are
            // not allowed.
            if (mConsole != null && CheckGlobalClickedValid())
            {
                mConsole.OnGlobalClicked();
            }
        }

        protected virtual void OnPageSwitchedTo(object obj)
        {
            YKPageManager.SwitchToPrePageData data = obj as YKPageManager.SwitchToPrePageData;
            // Only switches to the play page matter; data of any other type is ignored.
            if (data != null && data.curPage == YKPageType.YKVideoPlayPage)
            {
                OnPageSwitchToVideoPlay(data.prePage, data.useJoyStick);
            }
        }

        protected virtual void OnPageSwitchToVideoPlay(YKPageType prePage, bool useJoyStick)
        {
            // Returning to the play page refreshes the controller guide.
            RefreshControllerGuide();
        }

        public virtual void OnYKMessage(UIMessageData msg)
        {
        }
        #endregion

        protected virtual void Update()
        {
            // Polls the controller on every frame once it exists; nothing runs before the first
            // EnterVideoPlay creates it.
            if (m_lab != null)
            {
                m_lab.OnUpdate(this);
            }
        }
    }
}
