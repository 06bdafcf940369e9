/*
 * Drives a native video player: it starts the player service, creates a player, prepares VOD,
 * live, live-chat or offline sources, forwards the player's string-keyed events to a
 * VideoCallback, and binds the player's texture and 3D layout to left- and right-eye materials.
 * Service start-up is asynchronous. Its status is handled on the Update event, retried every
 * second on failure, and on success a player is created and initialized. Players, statuses, retry
 * timers and shaders live in two-slot arrays that CurPlayer and CurStatus index by
 * mPlayerServiceType. A static media status lets Prepare run only after the previous media has
 * reported OnReleased.
 */
using System;
using System.Collections.Generic;
using Eppy;
using UnityEngine;

using ValleTra;

namespace brariVio
{
    /// <summary>
    /// Player events arrive through OnPlayerEvent, because CreatePlayerAction registers this
    /// controller as the player's callback. The event handlers call mVideoCallback without a null
    /// check. InitVideoController sets the callback before any player is created.
    /// </summary>
    public class VideoController:VideoPlayer.PlayerCallback
    {
        // 视频渲染类型 , 视频播放回调接口.
        protected VideoCallback mVideoCallback;

        /// <summary>
        /// Static, so every controller shares it, and indexed by player service type. Only
        /// LoadShader fills a slot, so LoadShader must run before Reset or OnTextureUpdated take
        /// their non-GPU path, which read the slot directly or through CurVideoShader.
        /// </summary>
        protected static Shader[] mVideoShader = new Shader[2];

        /// <summary>
        /// Read only in OnPlayerCreated, where it decides whether the new player gets a fixed
        /// render size. Changing it later through SetVideoControllerCallBack does not resize a
        /// player that already exists.
        /// </summary>
        private bool mIsPanorama;

        /// <summary>
        /// Selects the array slot used by CurPlayer, CurStatus, CurVideoShader and Reset. Only
        /// Prepare assigns it, and always to Dordator. Before the first Prepare it holds the enum's
        /// default value.
        /// </summary>
        protected PlayerService.PlayerServiceType mPlayerServiceType;

        /// <summary>
        /// Set by SwitchBitStream and cleared by the next OnVideoSizeChanged, which uses it to
        /// issue the pause again when the user had paused before the stream switch.
        /// </summary>
        private bool mHasSwitchStream;

        /// <summary>
        /// Source description from the latest Prepare call; Reset clears it. OnTextureUpdated
        /// applies the callback's 3D layout only while it is set, and OnPreviewInfoReady reads its
        /// play type to choose between live and VOD preview handling.
        /// </summary>
        private PrepareInfoBase mPrepareInfo;

        /// <summary>
        /// Gate for OnStarted: a start event that arrives while already playing is ignored unless
        /// this is true. Reset sets it, and so does a start that arrives while the application is
        /// paused.
        /// </summary>
        private bool mInvokeOnStarted;

        /// <summary>
        /// False from Reset until OnTextureUpdated runs while playing. Meanwhile OnPlayerEvent
        /// drops frame-available events, so the first-frame logic in OnFrameAvailable starts only
        /// once the materials hold the player's texture.
        /// </summary>
        private bool mIsTextureUpdated;

        /// <summary>
        /// When false, StartPlay does not call Start on the player. OnPlayNext clears it and
        /// OnReleased sets it back to true.
        /// </summary>
        private bool mNeedStartSDKVideo = true;

        /// <summary>
        /// One retry timer per service type. InitVideoController creates the Dordator one, and it
        /// must exist before InitPlayerService runs, because a failed init registers it with the
        /// service type as the timer parameter.
        /// </summary>
        private VideoController.InitPlayerServiceTimer[] mInitPlayerServiceTimer = new VideoController.InitPlayerServiceTimer[2];
        public VideoController()
        {
            // Subscribes to the asynchronous init status before any init is attempted, so a status
            // posted for the Dordator service reaches OnPlayerServiceInitStatus. The key is the
            // service type's integer followed by a fixed suffix. InvokeOnPlayerServiceInitStatus
            // unsubscribes the same key once a success arrives.
            VRServiceManager.GetMessageService().RegisterMessageReceiver( 
                ((int)PlayerService.PlayerServiceType.Dordator).ToString() + "MessageKeyOnInitStatus", OnPlayerServiceInitStatus); 
            // Created once and reused. OnPreviewInfoReady sets its delay and registers it; SeekTo,
            // OnStopped, OnCompleted and Reset unregister it.
            mLivePreviewTimer = new LivePreviewTimer(OnLivePreviewTimer);
        }

        protected void OnLivePreviewTimer()
        {
            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnLivePreviewTimer() called");
            // The live preview's allotted time has run out, so playback is reported as complete
            // with the preview flag set, the same as the player's own preview-end event.
            OnCompleted(true);
        }

        /// <summary>
        /// 只能初始化一次，不可反复调用
        /// </summary>
        /// <param name="callback"></param>
        public void InitVideoController(VideoCallback callBack, bool isPanorama)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("VideoController.InitVideoController serviceType={0},isPanorama={1}", 
                PlayerService.PlayerServiceType.Dordator, isPanorama));
            mIsPanorama = isPanorama;

            mVideoCallback = callBack;

            // The retry timer is created before the first init attempt because InitPlayerService
            // registers it when the native init returns status 1. InvokeOnPlayerServiceInitStatus
            // registers it on any non-success status.
            mInitPlayerServiceTimer[(int)PlayerService.PlayerServiceType.Dordator] = new InitPlayerServiceTimer(RetryInitPlayerService);
            InitPlayerService(PlayerService.PlayerServiceType.Dordator);
        }

        public void SetVideoControllerCallBack(VideoCallback callBack, bool isPanorama)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "VideoController.SetVideoControllerCallBack isPanorama=" + isPanorama);
            // Swaps the callback and panorama flag without touching the player service or the
            // player. Later events go to the new callback.
            mIsPanorama = isPanorama;
            mVideoCallback = callBack;
        }

        protected void RetryInitPlayerService(object param)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "VideoController.RetryInitPlayerService()");
            // The timer was registered with the service type as its parameter, so it is cast back
            // here and init is attempted again. Each failure registers the one-shot timer anew,
            // which gives a retry about once a second until a success arrives.
            InitPlayerService((PlayerService.PlayerServiceType)param);
        }

        protected LivePreviewTimer mLivePreviewTimer;

        // 回调处理.
        public void OnPlayerEvent(string eventKey, object eventParam)
        {
            // Each key maps to one handler, and the parameter is cast to the type that handler
            // needs. Keys that use a direct cast throw InvalidCastException when the parameter has
            // another type. Unknown keys reach the default branch and are ignored.
            switch (eventKey)
            {
                case "EventKeyOnError":
                    OnError((string)eventParam);
                    break;
                case "EventKeyOnAdStart":
                    OnAdStart();
                    break;
                case "EventKeyOnAdEnd":
                    OnAdEnd();
                    break;
                case "EventKeyOnPrepared":
                    OnPrepared(eventParam);
                    break;
                case "EventKeyOnStarted":
                    OnStarted((string)eventParam);
                    break;
                case "EventKeyOnPaused":
                    OnPaused();
                    break;
                case "EventKeyOnStopped":
                    OnStopped();
                    break;
                case "EventKeyOnReleased":
                    OnReleased();
                    break;
                case "EventKeyOnCompleted":
                    // The message is "1" when the player stopped at a preview's end.
                    OnCompleted("1".Equals(eventParam));
                    break;
                case "EventKeyOnSeekComplete":
                    OnSeekComplete(eventParam);
                    break;
                case "EventKeyOnSeekStarted":
                    OnSeekStarted((string)eventParam);
                    break;
                case "EventKeyOnSeekEnded":
                    OnSeekEnded((string)eventParam);
                    break;
                case "EventKeyOnBufferStart":
                    OnBufferStart();
                    break;
                case "EventKeyOnBufferEnd":
                    OnBufferEnd();
                    break;
                case "EventKeyOnVideoStreamListUpdated":
                    OnVideoStreamListUpdated((string)eventParam);
                    break;
                case "EventKeyOnAudioStreamListUpdated":
                    OnAudioStreamListUpdated((string)eventParam);
                    break;
                case "EventKeyOnOnBitStreamSelected":
                    OnBitStreamSelected(eventParam);
                    break;
                case "EventKeyOnFrameAvaiable":
                    DordatorLog.LogDebug(DebugPrefix.s_videodebugMoreLog , string.Format("OnFrameAvailable() mIsTextureUpdated:{0},IsCurrentVideoFirstFrameStarted:{1},Going:{2}",mIsTextureUpdated,CurStatus.IsCurrentVideoFirstFrameStarted,(mVideoCallback != null ? mVideoCallback.IsGoingOn() : false)));
                    // Until OnTextureUpdated has run, frame events are only logged. Neither the
                    // per-frame callback nor the first-frame callback fires.
                    if (mIsTextureUpdated)
                    {
                        OnFrameAvailable(eventParam);
                    }
                    
                    break;
                case "EventKeyOnVideoSizeChanged":
                    // The parameter is an int array with width at index 0 and height at index 1;
                    // for example, {3840, 1920} reports 3840 by 1920.
                    int[] data = (int[])eventParam;
                    OnVideoSizeChanged(data[0], data[1]);
                    break;
                case "EventKeyOnTextureUpdated":
                    OnTextureUpdated();
                    break;
                case "EventKeyOnPreviewInfoReady":
                    // The pair holds the is-preview flag as Key and the preview end time in
                    // milliseconds as Value.
                    KeyValuePair<bool, int> previewData = (KeyValuePair<bool, int>)eventParam;
                    OnPreviewInfoReady(previewData.Key, previewData.Value);
                    break;
                case "EventKeyOnBitStreamChanging":
                    OnBitStreamChanging(eventParam);
                    break;
                case "EventKeyOnBitStreamChanged":
                    OnBitStreamChanged(eventParam);
                    break;
                case "EventKeyOnLiveEpisodeDataReady":
                    struct_LiveUpdateInfor msg = (struct_LiveUpdateInfor)eventParam;                  
                    break;
                case "EventKeyOnLiveUpdateEpisodeInfo":
                    // Reuses the variable declared in the previous case, since C# switch sections
                    // share one scope.
                    msg = (struct_LiveUpdateInfor)eventParam;
                    OnLiveUpdateEpisodeInfo(msg);
                    break;
                case "EventKeyOnAudioTrackLanguageListUpdated":
                    break;
                case "EventKeyOnAudioTrackLanguageSelected":
                    break;
                case "EventKeyOnAudioTrackChanged":
                    break;
                case "EventKeyOnShowSubtitle":
                    OnGotSubtitle(eventParam);
                    break;
                case "EventKeyOnHeaderTailerInfoReady":
                    OnHeaderAndTailerInfoReady(eventParam);
                    break;
                case "EventKeyOnPlayNext":
                    //不控制编排播放，因为编排播放流是SDK内维护的，只转给游戏层一个接口OnPlayNext()
                    OnPlayNext((string)eventParam);
                    break;
                //无其他类型
                default: break;
            }
        }

        #region HLS直播


        #endregion
        #region VOD

        public void SwitchBitStream(int definition, int codecType, int hdrType, int audioType, int audioChannel, string lid)
        {
            // Acts only on a SyleVoPlayer. The flag is raised before the switch so the size change
            // that follows can restore a pause.
            SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
            if (player != null)
            {
                mHasSwitchStream = true;
                player.SwitchBitStream(definition, codecType, hdrType, audioType, audioChannel, lid);
            }
        }

        public void ManualSetDefinitionForNextPrepare(
            int mediaType,
            int iVideoDef,
            int iVideoCodec,
            int iHdrType,
            int iAudioTrack,
            int iAudioChannel,
            string lid)
        {
            // Gives the player stream choices to use at its next prepare, without switching the
            // current stream. Does nothing when the current player is not a SyleVoPlayer.
            SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
            if (player != null)
            {
                ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("ManualSetDefinitionForNextPrepare() mediaype={0},stream={1},language={2}",
                    mediaType, iVideoDef, lid));

                player.ManualSetDefinitionForNextPrepare(mediaType, iVideoDef, iVideoCodec, iHdrType, iAudioTrack, iAudioChannel, lid);
            }
        }

        public void EnableSkipHeaderAndTailer(bool enable)
        {
            SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
            if (player != null)
            {
                ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("EnableSkipHeaderAndTailer() enable={0}",
                    enable));
                player.EnableHeaderAndTailer(enable);
            }
        }

        public void SetEndTime(long endTime)
        {
            SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
            if (player != null)
            {
                ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("SetEndTime() endTime={0}",
                     endTime));
                player.SetEndTime(endTime);
            }
        }

        public void SetVodNext(string albumId, string tvId, string vId, int sdkVideoType, int isVip,int startPosition)
        {
            // Queues the next VOD item in the player. Like the neighbouring forwarding methods, it
            // does nothing when the player is not a SyleVoPlayer.
            SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
            if (player != null)
            {
                ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("SetVodNext albumId={0},tvId={1},vId={2},sdkVideoType={3},isVip={4},startPosition={5}",
                    albumId, tvId, vId, sdkVideoType,isVip,startPosition));
                player.SetVodNext(albumId,tvId,vId, sdkVideoType, isVip,startPosition);
            }
        }

        public void SetLocalMp4Next(string filePath)
        {
            SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
            if (player != null)
            {
                ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("SetLocalMp4Next filePath={0}",filePath));
                player.SetLocalMp4Next(filePath);
            }
        }

        #endregion
        #region 底层接口 2D or 3D

        public int GetDuration()
        {
            // Stays 0 when not playing or when no player exists. IsPlaying also needs the inited
            // and prepared flags, so a player that has been created but not prepared reports 0.
            int duration = 0;
            if (CurStatus.IsPlaying && CurPlayer != null)
            {
                duration = CurPlayer.GetDuration();
            }
            return duration;
        }

        public void SeekTo(long target)
        {
            // With a preview limit in place (mPreviewDuration is 0 or more), a target beyond it
            // ends playback as a preview completion instead of seeking. Example: with a limit of
            // 360000 and a target of 400000, OnCompleted(true) runs; a target of 300000 seeks.
            if (mPreviewDuration >= 0 && target > mPreviewDuration)
            {
                DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("SeekTo() Exceed Preview target={0},previewDuration={1}",
                    target,mPreviewDuration));
                OnCompleted(true);
            }
            else if (CurPlayer != null)
            {
                DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("SeekTo() to Target={0}", target));
                CurStatus.IsSeeking = true;
                // Cancels the live preview timer before seeking, so a live preview that is seeked
                // no longer ends by the timer.
                VRServiceManager.GetTimerService().UnregisterTimer(mLivePreviewTimer);
                CurPlayer.SeekTo(target);
            }
        }

        public void UpdateIsDmPingBack(string isDm)
        {
            if (CurPlayer != null)
            {
                SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
                player.UpdateIsDmPingBack(isDm);
            }
           
        }

        /// <summary>
        /// Only reaches the service when it is the concrete DordatorCppPlayerService. For any other
        /// service the call does nothing.
        /// </summary>
        public void UpdateMultiSDKStatisticParams(object inputparams)
        {
            if (CurPlayer != null)
            {
                SyleVoPlayerService service = PlayerServiceUtil.CastSyleVoPlayerService(VRServiceManager.GetPlayerService(mPlayerServiceType));
                DordatorCppPlayerService playerService = service as DordatorCppPlayerService;
                if (playerService != null)
                {
                    playerService.OnRefreshPingBackMultiParam(inputparams);
                }
            }
        }

        public void TriggerDownloadPingBack()
        { 
            if (CurPlayer != null)
            {
                SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
                player.TriggerDownloadPingBack();
            }
        }

        public void SetPreLoadVideoInfor(string tvid, int definition, long starttime)
        {
            if (CurPlayer != null)
            {
                SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
                // Hands a video id, definition and start time to the player for preloading.
                player.SetPreLoadVideoInfor(tvid, definition, starttime);
            }
        }

        public void DeleteAllPreLoadVideoInfor()
        {
            if (CurPlayer != null)
            {
                SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
                player.DeleteAllPreLoadVideoInfor();
            }
        }

        private int mPendingStep = 0;
        /// <summary>
        /// Step length of 15 s in milliseconds. The same value is used for both directions and for
        /// the preview-limit check in Step.
        /// </summary>
        private const int DefaultStepLengthMs = 15 * 1000;
        public void Step(bool isForward)
        {
            if(mPreviewDuration >= 0)
            {
                // The preview check adds or subtracts 15000 ms from the current position. Example:
                // with a limit of 360000 and a position of 350000, a forward step gives 365000,
                // which is over the limit, so OnCompleted(true) runs and no step is taken. When
                // not playing, GetCurrentPosition returns -1, so the check uses 14999 or -15001.
                long targetPosition = GetCurrentPosition() + (isForward ? DefaultStepLengthMs : -DefaultStepLengthMs);
                if(targetPosition > mPreviewDuration)
                {
                    DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, 
                        string.Format("Step() Exceed Preview targetPosition={0},previewDuration={1}",
                        targetPosition,mPreviewDuration));
                    OnCompleted(true);
                    return;
                }
            }

            if (CurStatus.IsSeeking)
            {
                if (isForward)
                {
                    ++mPendingStep;
                }
                else
                {
                    --mPendingStep;
                }
            }
            else
            {
                ///相对 当前播放时间快进
                if (isForward)
                {
                    DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "Step: seeking forward.");
                    CurPlayer.Step(DefaultStepLengthMs);
                }
                else
                {
                    DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "Step: seeking backward.");
                    CurPlayer.Step(-DefaultStepLengthMs);
                }

                // FastAngSlowCallBack listeners receive the direction, true meaning forward, after
                // the step has been sent to the player.
                EventMgr.TriggerEvent<bool>(ValleTra.EventMgr.FastAngSlowCallBack, isForward);       //快进快退回调

                CurStatus.IsSeeking = true;
            }
        }

        public long GetCurrentPosition()
        {
            // Returns -1 rather than the 0 GetDuration uses when not playing or when no player
            // exists, so a negative value means no position is available.
            Int64 position = -1;
            if (CurStatus.IsPlaying && CurPlayer != null)
            {
                position = CurPlayer.GetCurrentPosition();
            }

            return position;
        }
        #endregion
       
        #region 播放回调
        public void OnError(string msg)
        {
            DordatorLog.LogError(DebugPrefix.s_videoMoudle, string.Format("OnError Msg={0}", msg));
            // Every error is logged, but it is forwarded only while the callback reports it is
            // still going on. The other handlers use the same IsGoingOn gate, so a callback that
            // has finished receives nothing.
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnError(msg);
            }
        }

        public void OnAdStart()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnAdStart()");
            // Setting IsPlaying also clears the pause bit. The ad flag reads true only while
            // IsPlaying holds, and IsPlaying also needs the inited and prepared flags.
            CurStatus.IsPlaying = true;
            CurStatus.IsAding = true;
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnAdStart();
            }
        }

        public void OnAdEnd()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnAdEnd()");
            CurStatus.IsAding = false;
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnAdEnd();
            }
        }

        public void OnPrepared(object param)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnPrepared() videostatus={0},param={1}",CurStatus.Status,(string)param));
            // Marks the media prepared, clears IsStopping and unmutes before notifying. The
            // callback gets OnPreparedForSelectRenderHandler first and only then OnPrepared.
            CurStatus.IsPrepared = true;
            CurStatus.IsStopping = false;
            SetMute(false);

            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnPreparedForSelectRenderHandler(param);
                mVideoCallback.OnPrepared(param);
            }
            else {
                DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnPrepared() VideoCallBack.IsGoingOn() is false");
            }
        }

        /// <summary>
        /// Static, so all controllers share one native media lifecycle. Prepare moves it to
        /// WaitingReleased, OnStopped keeps it there, and only OnReleased (or a failed prepare)
        /// returns it to ReadyToPrepare.
        /// </summary>
        private static MediaPlayerStatus s_curmediaplayerstatus =MediaPlayerStatus.ReadyToPrepare;
        public SDKPrepareRet Prepare(PrepareInfoBase pi)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "Prepare Cur-MediaStatus=" + s_curmediaplayerstatus);

            // A null description is reported as an error without changing the shared media status.
            if (pi == null)
            {
                DordatorLog.LogError(DebugPrefix.s_videoMoudle, "Prepare Fatal Error Info == null.");
                OnError("InternalError");
                return SDKPrepareRet.Error;
            }

            mPlayerServiceType = PlayerService.PlayerServiceType.Dordator;
            if (pi != null)
            {
                DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, pi.GetStringInformation());
            }

            // Another media has not yet reported OnReleased. The caller gets Waiting and nothing
            // changes, so Prepare can be called again after the release.
            if (s_curmediaplayerstatus != MediaPlayerStatus.ReadyToPrepare)
            {
                DordatorLog.LogInfo(DebugPrefix.s_videoMoudle,string.Format("Prepare Error Current MediaStatus={0} Need Wait-Pre-Released",
                    s_curmediaplayerstatus));
                return SDKPrepareRet.Waiting;
            }

            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle,string.Format("Prepare Set MediaStatus={0} to MediaStatus={1}",
                s_curmediaplayerstatus, MediaPlayerStatus.WaitingReleased));

            // Claimed before the type-specific prepare. A prepare that fails to start sets it back
            // to ReadyToPrepare further down.
            s_curmediaplayerstatus = MediaPlayerStatus.WaitingReleased;

            Video3DType video3DType = mVideoCallback.GetVideo3DType();

            // Applies the callback's 3D layout to the eye materials before the source is prepared.
            Prepare(video3DType);

            bool isPreparing = false;
            // The four branches differ in the native prepare call and in the id passed for the
            // render type: VOD uses tvQId, offline uses mTvId, and live and live chat use 0.
            if (pi is PrepareInfo)
            {
                PrepareInfo prepareInfo = pi as PrepareInfo;
                SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
                if (player != null)
                {
                    mPrepareInfo = prepareInfo;
                    //renderType选择.
                    int renderType = mVideoCallback.GetSDKVideoRenderType(prepareInfo.tvQId);

                    // Item1 is the stream value and Item2 the type handed to the native prepare;
                    // CheckBitstream shows how both are derived.
                    Eppy.EppyTuple<int, uint> bitStreamValueAndTypeEppyTuple =
                        CheckBitstream(prepareInfo.bitstream,ShouldOverrideH265(false));

                    //默认prepare.
                    isPreparing = player.PrepareVod(
                        (ulong)prepareInfo.qpId,
                        (ulong)prepareInfo.tvQId,
                        prepareInfo.vId,
                        prepareInfo.mIsVip,
                        prepareInfo.startPosition,
                        bitStreamValueAndTypeEppyTuple.Item1,
                        bitStreamValueAndTypeEppyTuple.Item2,
                        renderType,
                        prepareInfo.mEnableSubtitle,
                        prepareInfo.mEnableSkipHeaderAndTailer,
                        prepareInfo.sdkStatistic.ToJson(),
                        prepareInfo.mEnableDolby,
                        prepareInfo.sdkStatistic.misDm);//EnableSubTitle:是否自动下载字幕
                }
            }
            else if (pi is LiveChatPrepareInfo)
            {
                LiveChatPrepareInfo liveChatPI = pi as LiveChatPrepareInfo;
                int renderType = mVideoCallback.GetSDKVideoRenderType(0);

                mPrepareInfo = liveChatPI;
                SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
                if (player != null)
                {
                    isPreparing =
                        player.PrepareLanlaRio(
                            liveChatPI.roomId,
                            liveChatPI.userId,
                            liveChatPI.url,
                            liveChatPI.mIsVip,
                            renderType, 
                            liveChatPI.mEnableSubtitle,//enableSubtitle:字幕不提供live播放
                            liveChatPI.sdkStatistic.ToJson(),
                            liveChatPI.mEnableDolby,
                            liveChatPI.sdkStatistic.misDm);
                }
            }
            else if (pi is LivePrepareInfo)
            {
                LivePrepareInfo liveInfo = pi as LivePrepareInfo;
                SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
                if (player != null)
                {
                    int renderType = mVideoCallback.GetSDKVideoRenderType(0);

                    int bitStream = liveInfo.bitstream;
                    mPrepareInfo = liveInfo;
                    Eppy.EppyTuple<int, uint> bitStreamValueAndTypeEppyTuple = 
                        CheckBitstream(bitStream,ShouldOverrideH265(true));

                    isPreparing =
                        player.PrepareLive(
                            liveInfo.liveChannelId,
                            liveInfo.programId,
                            liveInfo.mIsVip,
                            bitStreamValueAndTypeEppyTuple.Item1,
                            bitStreamValueAndTypeEppyTuple.Item2,
                            renderType, liveInfo.mEnableSubtitle,
                            liveInfo.sdkStatistic.ToJson(),
                            liveInfo.mEnableDolby,
                            liveInfo.sdkStatistic.misDm);
                }
            }
            else if (pi is OffLinePrepareInfo)
            {
                OffLinePrepareInfo offlineInfo = pi as OffLinePrepareInfo;
                SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
               
                mPrepareInfo = offlineInfo;
                if (player != null)
                {
                    int renderType = mVideoCallback.GetSDKVideoRenderType(offlineInfo.mTvId);
                    isPreparing =
                        player.PrepareOffLine(offlineInfo.mFilePath, renderType, offlineInfo.startPosition, 
                            offlineInfo.mTvId.ToString(),offlineInfo.mIsVip,
                            offlineInfo.mEnableSubtitle,offlineInfo.mEnableSkipHeaderAndTailer,
                            offlineInfo.sdkStatistic.ToJson(),true,
                        offlineInfo.sdkStatistic.misDm);
                }
            }

            // Also reached when pi is none of the four known types, or when the player is not an
            // SyleVoPlayer. Nothing was prepared, so the media status goes back to ReadyToPrepare.
            if (!isPreparing)
            {
                DordatorLog.LogError(DebugPrefix.s_videoMoudle, "## Fatal Video Play Error Exception Prepare() MediaStatus=" + s_curmediaplayerstatus);
                s_curmediaplayerstatus = MediaPlayerStatus.ReadyToPrepare;
                OnError("InternalError");
                return SDKPrepareRet.Error;
            }
            // A successful prepare makes release possible again. Stop and TryReleasePlayer act
            // only while the state is None, and OnReleased leaves it at RealReleased.
            mPlayerReleasingState = PlayerReleasingState.None;
            return SDKPrepareRet.Suc;
        }

        protected bool ShouldOverrideH265(bool isLive) {
            // Returns false for both live and VOD, so the override branch in CheckBitstream is not
            // taken when called from Prepare.
            return false;
        }

        protected Eppy.EppyTuple<int, uint> CheckBitstream(int bitstream, bool shouldOverideH265) {
            // Returns (value, type). With the override flag it returns (-1, 1) whatever the input
            // is. Otherwise, a value of 0 or below is replaced by the value saved in PlayerPrefs,
            // or -1 if none is saved; a value of 96 becomes 1; and the type is 0. Examples: 4
            // gives (4, 0); 0 with nothing saved gives (-1, 0); 0 with 96 saved gives (1, 0).
            if (shouldOverideH265)
            {
                return new EppyTuple<int, uint>(-1, 1);
            }

            if (bitstream <= 0)
            {
                bitstream = PlayerPrefs.GetInt(GetSavedBitstreamKey(), -1);
                DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("BitStreamSavedKey={0},bitstream={1}",
                GetSavedBitstreamKey(), bitstream));
            }

            if (bitstream == 96)
            {
                bitstream = 1;
            }

            return new EppyTuple<int, uint>(bitstream, 0);
        }


        public string GetSavedBitstreamKey()
        {
            // One key for every content type, so a stream value stored under it is read by any
            // prepare that passes a stream of 0 or below.
            return "Normal_Video_Selected_Stream";        // 切码率是统一(Normal)的.
        }

        /// <summary>
        /// 注销播放器过程中 不可重复注销
        /// </summary>
        /// <returns></returns>
        ///
        private PlayerReleasingState mPlayerReleasingState =PlayerReleasingState.None; 

        /// <summary>
        /// Set to 1 when TryReleasePlayer requests a native release, and back to 0 by OnStopped or
        /// OnReleased. Together with the releasing state, it keeps Stop from issuing a second stop
        /// and release while one is pending.
        /// </summary>
        private int mStopPlayerCount = 0;

        public bool IsSDKPlayerInReleaseProgress()
        {
            // True while a release requested by TryReleasePlayer has not been fully confirmed,
            // meaning the count is still 1 or the state is still IntheRoad. OnStopped clears only
            // the count, so the result stays true until OnReleased changes the state.
            bool inReleaseProgress = (mStopPlayerCount == 1) || (mPlayerReleasingState == PlayerReleasingState.IntheRoad);

            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("IsSDKPlayerInReleaseProgress() StopCount={0},State={1}",
                mStopPlayerCount,mPlayerReleasingState));

            return inReleaseProgress;
        }

        /// <summary>
        /// None allows a release. IntheRoad marks a requested release. RealReleased is set by
        /// OnReleased and blocks further releases until a successful Prepare sets None again.
        /// </summary>
        public enum PlayerReleasingState
        {
            None = 0,
            IntheRoad = 1,
            RealReleased = 2,
        }

        public void TryReleasePlayer()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("TryReleasePlayer() PlayerIsn'tNull:{0},mStopPlayerCount:{1},mPlayerReleasingState:{2}",
                CurPlayer != null,mStopPlayerCount,mPlayerReleasingState));

            // Requests the native release at most once per prepared media. The state and count are
            // claimed before ReleaseNativePlayer is called, so any later call finds the release
            // already taken.
            if (CurPlayer != null && mStopPlayerCount == 0 && mPlayerReleasingState == PlayerReleasingState.None)
            {
                DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "TryReleasePlayer()");
                SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
                mPlayerReleasingState = PlayerReleasingState.IntheRoad;
                mStopPlayerCount = 1;
                player.ReleaseNativePlayer();
            }
        }
        #endregion
        #region 辅助方法
        // 播放器所有属性进行还原，是否重新加载播放器有PlayerMaker决定.
        public void Reset()
        {
            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "VideoController Reset()");
            // Works on the slot chosen by mPlayerServiceType and expects that slot's player to
            // exist already, since player.Reset is called on it unchecked.
            VideoStatus status = mVideoStatus[(int)mPlayerServiceType];
            VideoPlayer player = mPlayer[(int)mPlayerServiceType];
            player.Reset();

            //实现输出全黑 桌面会透过去显示字幕
            if (GetRenderType() == RenderType.FrameCallback_GPU)
            {
                if (mVideoCallback.LeftVideoMaterial() != null)
                {
                    mVideoCallback.LeftVideoMaterial().shader = Resources.Load("Shader/panorama") as Shader;
                    mVideoCallback.LeftVideoMaterial().mainTexture = Texture2D.blackTexture;
                }
                if (mVideoCallback.RightVideoMaterial() != null)
                {
                    mVideoCallback.RightVideoMaterial().mainTexture = Texture2D.blackTexture;
                    mVideoCallback.RightVideoMaterial().shader = Resources.Load("Shader/panorama") as Shader;
                }

                // The layout goes back to plain 2D so the black texture fills each eye. Brightness
                // is forced to 1.
                ResetTexture();
                OnUpdateBrightness(1f);
            }
            else
            {
                // 左眼材质
                if (mVideoCallback.LeftVideoMaterial() != null)
                {
                    // Render types other than GPU frame callback bind the player's render texture,
                    // its YUV colour matrix under _YUVMat, and the shader from the static shader
                    // slot.
                    mVideoCallback.LeftVideoMaterial().mainTexture = player.GetRenderTexture();
                    mVideoCallback.LeftVideoMaterial().SetMatrix("_YUVMat", player.GetRenderColorMat());
                    mVideoCallback.LeftVideoMaterial().shader = mVideoShader[(int)mPlayerServiceType];
                }
                // 右眼材质
                if (mVideoCallback.RightVideoMaterial() != null)
                {
                    mVideoCallback.RightVideoMaterial().mainTexture = player.GetRenderTexture();
                    mVideoCallback.RightVideoMaterial().SetMatrix("_YUVMat", player.GetRenderColorMat());
                    mVideoCallback.RightVideoMaterial().shader = mVideoShader[(int)mPlayerServiceType];
                }

                OnUpdateBrightness(1f);
            }

            // Clears every playback flag except IsInited, IsBuffering and IsStopping. The player
            // still counts as initialized, and IsBuffering reads false anyway because IsPlaying is
            // now false.
            status.IsPaused = false;
            status.IsSeeking = false;
            status.IsFirstFrameStarted = false;
            status.IsCurrentVideoFirstFrameStarted = false;
            status.IsPlaying = false;
            status.IsAding = false;
            status.IsPrepared = false;
            status.IsPreviewInfoReady = false;
            status.IsStopped = false;
            mPendingStep = 0;
            mHasSwitchStream = false;
            // -1 removes any preview limit until OnPreviewInfoReady reports a new one.
            mPreviewDuration = -1;
            mHasPreview = false;
            mPrepareInfo = null;
            // Lets the next start event through OnStarted even if the play bit is still set.
            mInvokeOnStarted = true;
            mIsTextureUpdated = false;

            VRServiceManager.GetTimerService().UnregisterTimer(mLivePreviewTimer);
        }

        private void OnUpdateBrightness(float brightness)
        {
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnUpdateBrightness(brightness);
            }
        }

        //重置为2D的设置.
        private void ResetTexture()
        {
            UpdateMaterialSettings(Video3DType.None);
        }
        #endregion

        protected void Prepare(Video3DType video3DType)
        {
            // Ignores its argument and asks the callback for the 3D type again before updating the
            // materials.
            Video3DType outFinalvideoType = mVideoCallback.GetVideo3DType();
            UpdateMaterialSettings(outFinalvideoType);
        }

        public void UpdateMaterialSettings(Video3DType video3DType)
        {
            // Maps the source layout onto each eye through texture offset and scale. None shows
            // the whole frame to both eyes. Horizontal gives the left eye offset (0,0) and scale
            // (0.5,1), the left half, and the right eye offset (0.5,0), the right half. Verticle
            // gives the left eye offset (0,0.5) and scale (1,0.5), the upper half in UV space, and
            // the right eye the lower half. The message sent alongside the left eye carries (0, 0,
            // scaleX, scaleY).
            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnPreparedForSelectRenderPlane UpdateMaterialSettings() video3DType=" + video3DType.ToString());

            if (video3DType == Video3DType.None)
            {
                if (mVideoCallback.LeftVideoMaterial() != null)
                {
                    mVideoCallback.LeftVideoMaterial().mainTextureOffset = new Vector2(0, 0);
                    mVideoCallback.LeftVideoMaterial().mainTextureScale = new Vector2(1, 1);
                    VRServiceManager.GetMessageService().SendMessage(VideoPlayerMessageKeys.video_updateMaterialSettings, new Vector4(0, 0, 1f, 1f));//angle_add
                }
                if (mVideoCallback.RightVideoMaterial() != null)
                {
                    mVideoCallback.RightVideoMaterial().mainTextureOffset = new Vector2(0, 0);
                    mVideoCallback.RightVideoMaterial().mainTextureScale = new Vector2(1, 1);
                }
            }
            else if (video3DType == Video3DType.Horizontal)
            {
                if (mVideoCallback.LeftVideoMaterial() != null)
                {
                    mVideoCallback.LeftVideoMaterial().mainTextureOffset = new Vector2(0, 0);
                    mVideoCallback.LeftVideoMaterial().mainTextureScale = new Vector2(0.5f, 1f);
                    VRServiceManager.GetMessageService().SendMessage(VideoPlayerMessageKeys.video_updateMaterialSettings, new Vector4(0, 0, 0.5f, 1f));//angle_add
                }
                if (mVideoCallback.RightVideoMaterial() != null)
                {
                    mVideoCallback.RightVideoMaterial().mainTextureOffset = new Vector2(0.5f, 0f);
                    mVideoCallback.RightVideoMaterial().mainTextureScale = new Vector2(0.5f, 1f);
                }
            }
            else if (video3DType == Video3DType.Verticle)
            {
                if (mVideoCallback.LeftVideoMaterial() != null)
                {
                    mVideoCallback.LeftVideoMaterial().mainTextureOffset = new Vector2(0, 0.5f);
                    mVideoCallback.LeftVideoMaterial().mainTextureScale = new Vector2(1, 0.5f);
                    VRServiceManager.GetMessageService().SendMessage(VideoPlayerMessageKeys.video_updateMaterialSettings, new Vector4(0, 0, 1f, 0.5f));//angle_add
                }
                if (mVideoCallback.RightVideoMaterial() != null)
                {
                    mVideoCallback.RightVideoMaterial().mainTextureOffset = new Vector2(0, 0);
                    mVideoCallback.RightVideoMaterial().mainTextureScale = new Vector2(1, 0.5f);
                }
            }

            //sdk quest_gaze播放器播放TB封装模式，其他播放器播放LR封装模式，所以这里根据遮罩识别sdk当前播放方案来转换封装形式.
            if (mVideoCallback.NeedConvertTo2d() && mVideoCallback.LeftVideoMaterial() != null &&
                video3DType != Video3DType.None)
            {
                // When the callback wants 2D output from a 3D source, the right eye copies the
                // left eye's offset and scale so both eyes see the same half. Example: for
                // Horizontal, the right eye ends up with offset (0,0) and scale (0.5,1) instead of
                // offset (0.5,0).
                Vector2 vec2Offset = mVideoCallback.LeftVideoMaterial().mainTextureOffset;
                Vector2 tvec2Scale = mVideoCallback.LeftVideoMaterial().mainTextureScale;

                mVideoCallback.RightVideoMaterial().mainTextureOffset = vec2Offset;
                mVideoCallback.RightVideoMaterial().mainTextureScale = tvec2Scale;
            }
        }
        #region 辅助方法 RenderPath

        protected string GetLivePreviewKey(ulong liveChannelId,  ulong liveProgramId)
        {
            // Joins the prefix and both ids with underscores. For example, channel 12 and program
            // 34 give the prefix followed by _12_34.
            return PlayerPrefStringKeys.VideoLivePreviewPrefix + "_" + liveChannelId + "_" + liveProgramId;
        }
        #endregion
        #region 播放状态
        public void OnStarted(string msg)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnStarted() status={0},InvokeOnStarted={1},msg={2}",
                CurStatus.Status,mInvokeOnStarted,msg));
            // A repeated start while already playing is dropped unless mInvokeOnStarted lets it
            // through.
            if (CurStatus.IsPlaying && !mInvokeOnStarted)
            {
                return;
            }

            if (VRServiceManager.GetGameObjectService().IsApplicationPaused)
            {
                // A start that arrives while the application is paused keeps the gate open for the
                // next start.
                mInvokeOnStarted = true;
            }

            // The play bit is set before the IsStopped check. If Stop() ran before the player
            // started, OnUpdate then sees IsStopped and IsPlaying together and performs the
            // deferred stop, and the callback is not told about this start.
            CurStatus.IsPlaying = true;

            if (CurStatus.IsStopped)
            {
                return;
            }

            // The layout is read from the callback again at every start, not only at prepare time.
            Video3DType outFinalvideoType = mVideoCallback.GetVideo3DType();
            UpdateMaterialSettings(outFinalvideoType);

            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnStarted(msg);
            }

            SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
            // Head tracking is turned off on the player unless IsInvoke3DAudio holds. When it
            // holds, OnUpdate sends head angles every frame instead.
            if (player != null && !IsInvoke3DAudio())
            {
                DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "UpdateHeadTracking() disable 3d Audio VideoType=" + mVideoCallback.GetVideoType().ToString());
                player.UpdateHeadTracking(false, 0, 0);
            }
        }

        // 获取字幕.
        private void OnGotSubtitle(object msg)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnGotSubtitle() msg={0}",msg));
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnGotSubtitle(msg);
            }
        }

        //获得片头片尾的出现时间点
        private void OnHeaderAndTailerInfoReady(object msg)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnHeaderAndTailerInfoReady() msg={0}",msg));
            if (mVideoCallback.IsGoingOn())
            {
                //msg 1000,1000 第一项是片头开始点，第二项是片尾结束点，都是1000ms为单位。
                string strMsg = (string)msg;
                // Expects "header,tailer"; for example, "90000,2400000" gives a header of 90000
                // and a tailer of 2400000. Empty entries are removed, and an entry that is not a
                // number leaves 0 for that value.
                string[] msgData = strMsg.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                long header = 0L;
                long tailer = 0L;
                long.TryParse(msgData[0], out header);
                long.TryParse(msgData[1], out tailer);

                mVideoCallback.OnHeaderAndTailerInfoReady(header, tailer);
            }
            
        }

        //编排会抛出无参事件，无result
        //服务端会判断编排、收费、tvid/vid渲染类型必须相同，所以不必重新设置 变量
        private void OnPlayNext(string msg)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnPlayNext() msg={0},Set mNeedStartSDKVideo to false.",msg));
            // From here until OnReleased, StartPlay does not start the player.
            mNeedStartSDKVideo = false;

            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnPlayNext(msg);
            }
        }


        private void OnLiveUpdateEpisodeInfo(struct_LiveUpdateInfor infor)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnLiveUpdateEpisodeInfo() msg={0}", infor.ToString()));
            
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnLiveUpdateEpisodeInfo(infor);
            }

        }


        /// <summary>
        /// True only for the Dordator service, when that service reports 3D audio enabled and the
        /// render type is Normal.
        /// </summary>
        protected bool IsInvoke3DAudio()
        {
            bool isInvoke3DAudio = false;
            SyleVoPlayerService service = PlayerServiceUtil.CastSyleVoPlayerService(VRServiceManager.GetPlayerService(mPlayerServiceType));
            isInvoke3DAudio = ((mPlayerServiceType == PlayerService.PlayerServiceType.Dordator) && service != null && service.Is3DAudioEnabled());
            return   isInvoke3DAudio && mVideoCallback.GetVideoType() == VideoRenderType.Normal;
        }

        /// <summary>
        /// 每帧调用
        /// </summary>
        public void OnUpdate(MonoBehaviour monoBehaviour)
        {
            // Nothing runs until the current slot's status is marked inited, which
            // OnDordatorPlayerInitializeCallback does after a successful player initialize.
            if (CurStatus.IsInited)
            {
                if (CurStatus.IsPlaying)
                {
                    CurPlayer.CheckUpdate();
                }

                if (IsInvoke3DAudio())
                {
                    UnityEngine.Quaternion unityAngles = ValleTra.ScriptManager.GetInstance().CameraController.GetCameraRotation();
                    float xx = unityAngles.eulerAngles.x;
                    float yy = unityAngles.eulerAngles.y;

                    // Converts Unity Euler angles in [0, 360) to signed degrees: pitch is mirrored
                    // by 360 minus x, both are wrapped into [-180, 180), and both are negated in
                    // the call. Example: euler (350, 270) gives xx 10 and yy -90, so the call is
                    // UpdateHeadTracking(true, 90, -10).
                    xx = 360 - xx;
                    xx = xx >= 180 ? xx - 360 : xx;
                    yy = yy >= 180 ? yy - 360 : yy;
                    SyleVoPlayer player = PlayerUtil.CastSyleVoPlayer(CurPlayer);
                    if(player != null)
                    {
                        player.UpdateHeadTracking(true, -yy, -xx);
                    }
                }
                // Deferred stop for a start that arrived after Stop(). Both flags are cleared
                // afterwards so the next frame does not stop again.
                if (CurStatus.IsStopped && CurStatus.IsPlaying)
                {
                    Stop(false);                    // 只能在Update里面调用，不然Native Player创建/销毁不成对的时候会报错.
                    CurStatus.IsStopped = false;
                    CurStatus.IsPlaying = false;
                }
            }
        }

        private void Stop(bool isPendingCheck)   // 只能在Update里面调用，不然Native Player创建/销毁不成对的时候会报错.
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle,
                string.Format("Stop() pendingCheck={0},Stopped={1},StopPlayerCount={2},mPlayerReleasingState={3}",
                isPendingCheck,CurStatus.IsStopped,mStopPlayerCount,mPlayerReleasingState));
            // Stops the player and requests a release only when no release is pending, meaning a
            // count of 0 and a state of None. The flags below are cleared either way.
            if (CurPlayer != null && mStopPlayerCount == 0 && mPlayerReleasingState == PlayerReleasingState.None)
            {
                CurPlayer.Stop();
                TryReleasePlayer();
            }
            CurStatus.IsPaused = false;
            CurStatus.IsSeeking = false;
            CurStatus.IsPlaying = false;
            CurStatus.IsPrepared = false;
            // The public Stop passes true, so a start reported later is still stopped by OnUpdate.
            // The call from OnUpdate passes false.
            CurStatus.IsStopped = isPendingCheck;
            CurStatus.IsStopping = true;
            mPendingStep = 0;
        }

        public void Sleep()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "Sleep()");
            if (CurPlayer != null)
            {
                CurPlayer.Sleep();
            }
        }

        public void Wakeup()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "Wakeup()");
            if (CurPlayer != null)
            {
                CurPlayer.Wakeup();
            }
        }

        // 当播放器暂停.
        public void OnPaused()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnPaused() curstatus={0}",CurStatus.Status));
            if(mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnPaused();
            }
        }

        // 当播放器Native停止.
        public void OnStopped()
        {
            // Confirms the native stop. The count returns to 0 but the releasing state is kept,
            // and the shared media status stays WaitingReleased, so Prepare keeps returning
            // Waiting until OnReleased.
            mStopPlayerCount = 0;
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle,
                string.Format("OnStopped() Set MediaStatus={0} to MediaStatus={1},mStopPlayerCount={2}",
                s_curmediaplayerstatus,MediaPlayerStatus.WaitingReleased,mStopPlayerCount));

            s_curmediaplayerstatus = MediaPlayerStatus.WaitingReleased;
            CurStatus.IsStopping = false;

            // A stopped live preview must not fire its completion timer later.
            VRServiceManager.GetTimerService().UnregisterTimer(mLivePreviewTimer);

            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnStopped();
            }

            if (!mVideoCallback.IsOnError() && mPreviewDuration >= 0)
            {
                ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnStopped() mPreviewDuration=" + mPreviewDuration);
            }
        }

        public void OnReleased()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle,
                string.Format("OnReleased() Set MediaStatus={0} to MediaStatus={1}",
                s_curmediaplayerstatus,MediaPlayerStatus.ReadyToPrepare));

            // Now Prepare may run again.
            s_curmediaplayerstatus = MediaPlayerStatus.ReadyToPrepare;
            mStopPlayerCount = 0;
            mPlayerReleasingState = PlayerReleasingState.RealReleased;
            CurStatus.IsFirstFrameStarted = false;
            CurStatus.IsCurrentVideoFirstFrameStarted = false;
            // Lets StartPlay start the player again after an OnPlayNext.
            mNeedStartSDKVideo = true;
            
            VRServiceManager.GetMessageService().SendMessage(VideoPlayerMessageKeys.video_releaseMediaDone, null);
        }

        /// <summary>
        /// Preview end in milliseconds: -1 when there is no limit, and int.MaxValue when the whole
        /// video may be previewed. SeekTo and Step compare their targets against it.
        /// </summary>
        private int mPreviewDuration = -1;

        private bool mHasPreview = false;

        public int GetPreviewDuration()
        {
            return mPreviewDuration;
        }

        public bool GetHasPreview()
        {
            return mHasPreview;
        }

        // 当播放器完成所有操作.
        public void OnCompleted(bool isFromPreview)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnCompleted() fromPreview={0}",isFromPreview));
            // Cancels the live preview timer so a live preview cannot report a second completion.
            VRServiceManager.GetTimerService().UnregisterTimer(mLivePreviewTimer);
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnCompleted(isFromPreview);
            }
            // Cleared after notifying, so the next frame, which may belong to a following item,
            // goes through the first-frame path in OnFrameAvailable again.
            CurStatus.IsCurrentVideoFirstFrameStarted = false;
        }

        //seek成功回调
        public void OnSeekComplete(object msg)
        {
            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnSeekComplete() pendingStep={0}",mPendingStep));

            if (mPendingStep != 0)
            {
                CurPlayer.Step(mPendingStep * DefaultStepLengthMs);
                mPendingStep = 0;
            }
            else
            {
                CurStatus.IsSeeking = false;
                if (mVideoCallback.IsGoingOn())
                {
                    mVideoCallback.OnSeekComplete();
                }
            }
           
        }

        //直接从大屏幕拖动进度条，seek到某个进度，开始seek到seek结束，中间的方法
        public void OnSeekStarted(string msg)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnSeekStarted() position={0}", msg));
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnSeekStarted(msg);
            }
        }

        public void OnSeekEnded(string msg)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnSeekEnded() position={0}", msg));
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnSeekEnded(msg);
            }
        }

        public void OnBufferStart()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnBufferStart()");
            CurStatus.IsBuffering = true;
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnBufferStart();
            }
        }

        public void OnBufferEnd()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnBufferEnd()");
            CurStatus.IsBuffering = false;
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnBufferEnd();
            }
        }

        public void OnVideoStreamListUpdated(string bitStreamList)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnVideoStreamListUpdated() str={0}",bitStreamList));
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnVideoStreamListUpdated(bitStreamList);
            }
        }

        public void OnAudioStreamListUpdated(string audioStreamList)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnAudioStreamListUpdated() str={0}",audioStreamList));
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnAudioStreamListUpdated(audioStreamList);
            }
        }

        public void OnBitStreamSelected(object msg)
        {

            // The direct cast throws for a parameter that is not a string before anything is
            // logged.
            string message = (string)msg;
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnBitStreamSelected() msg={0}",message));
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnBitStreamSelected(message);
            }

        }


        public void OnFrameAvailable(object eventParam)
        {
            // Every frame goes to OnFrameUpdate. In addition, the first frame of the current video
            // goes to OnFrameAvailable and each later frame goes to OnFrameAvailableUpdate.
            if (mVideoCallback.IsGoingOn())
            {
                ///每帧调用的
                mVideoCallback.OnFrameUpdate(eventParam);
            }

            if (CurStatus.IsCurrentVideoFirstFrameStarted)
            {
                if (mVideoCallback.IsGoingOn())
                {
                    mVideoCallback.OnFrameAvailableUpdate(eventParam);
                }
            }
            else
            {
                // IsFirstFrameStarted stays set across items until OnReleased or Reset. The
                // current-video flag is also cleared by OnCompleted, so each new item gets its own
                // first-frame call.
                CurStatus.IsFirstFrameStarted = true;
                CurStatus.IsCurrentVideoFirstFrameStarted = true;
                ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnFrameAvailable() FirstFrameStarted.");
                if (mVideoCallback.IsGoingOn())
                {
                    mVideoCallback.OnFrameAvailable(eventParam);
                }
            }
        }

        public void OnVideoSizeChanged(int width,int height)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnVideoSizeChanged() width={0},height={1}",width,height));
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnVideoSizeChanged(width, height);
            }

            // A stream switch made while paused ends with a size change, so the pause is sent to
            // the player again here. The switch flag is cleared in every case.
            if(mHasSwitchStream && CurStatus.IsPaused)
            {
                Pause();
            }
            mHasSwitchStream = false;

        }
        #endregion
        #region IControllerMovie

        public void Resume()
        {
            DordatorLog.LogError(DebugPrefix.s_videoMoudle, "try PauseResume()->Resume()");
            // Acts only while IsPlaying holds, since that getter needs the inited, prepared and
            // play bits. The pause bit is cleared even when no player exists.
            if (CurStatus.IsPlaying)
            {
                CurStatus.IsPaused = false;
                if (CurPlayer != null)
                {
                    CurPlayer.Resume();
                    DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "Resume()");
                }
            }
        }

        public void Pause()
        {
            DordatorLog.LogError(DebugPrefix.s_videoMoudle, "try PauseResume()->Pause()");
            if (CurStatus.IsPlaying)
            {
                // The pause bit is set before the player call, so OnVideoSizeChanged can read it
                // after a later stream switch.
                CurStatus.IsPaused = true;
                //暂停播放（pauseV）和 替换方案(重新prepare)过程中不受暂停播放器 决定能否暂停播放
                if (CurPlayer != null)
                {
                    CurPlayer.Pause();
                    DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "Pause()");
                }
            }
        }

        public void SetMute(bool isMute)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("try Mute() value={0}",isMute));
            if(CurPlayer != null)
            {
                CurPlayer.SetMute(isMute);
            }
        }
        #endregion
        #region Controller生命周期

        public void Stop()
        {
            // Passes true so the stop is remembered for a start that arrives afterwards.
            Stop(true);
        }

        public void ShutDownVideoController()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "ShutDownVideoController()");
            if (CurPlayer != null)
            {
                // Shuts down only the renderer. The player, the statuses and the release state are
                // left as they are.
                VideoRenderer renderer = CurPlayer.GetRender();
                if (renderer != null)
                {
                    renderer.ShutDownVideoRender();
                }
            }
        }


        public void StartPlay()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "try StartPlay() mNeedStartSDKVideo=" + mNeedStartSDKVideo);
            // Skipped after OnPlayNext until OnReleased, and skipped while no player has been
            // created.
            if (CurPlayer != null && mNeedStartSDKVideo)
            {
                CurPlayer.Start();
            }
        }
        #endregion SDKCallControllerApiv2

        protected void OnTextureUpdated()
        {
            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnPreparedForSelectRenderPlane OnTextureUpdated() to update RenderTexture isplaying={0},mIsTextureUpdated={1}",
                CurStatus.IsPlaying,mIsTextureUpdated));
            // Texture updates that arrive while not playing are ignored, and mIsTextureUpdated
            // stays false, so frame events keep being dropped.
            if (!CurStatus.IsPlaying)
            {
                return;
            }

            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnPreparedForSelectRenderPlane OnTextureUpdated() to update RenderTexture");
            // RenderTexture SetTexture
            if (GetRenderType() == RenderType.FrameCallback_GPU)
            {
                // 左眼
                if (mVideoCallback.LeftVideoMaterial() != null)
                {
                    // GPU frame-callback rendering loads the panorama shader from Resources and
                    // sets _MainTex explicitly, rather than using the static video shader.
                    mVideoCallback.LeftVideoMaterial().shader = Resources.Load("Shader/panorama") as Shader;
                    mVideoCallback.LeftVideoMaterial().SetTexture("_MainTex", CurPlayer.GetRenderTexture());
                    // Listeners receive the render texture only when a left-eye material exists.
                    VRServiceManager.GetMessageService().SendMessage(VideoPlayerMessageKeys.video_updateRenderTexture, CurPlayer.GetRenderTexture());
                }
                // 右眼
                if (mVideoCallback.RightVideoMaterial() != null)
                {
                    mVideoCallback.RightVideoMaterial().shader = Resources.Load("Shader/panorama") as Shader;
                    mVideoCallback.RightVideoMaterial().SetTexture("_MainTex", CurPlayer.GetRenderTexture());
                }
            }
            else
            {
                // 左眼
                if (mVideoCallback.LeftVideoMaterial() != null)
                {
                    mVideoCallback.LeftVideoMaterial().mainTexture = CurPlayer.GetRenderTexture();
                    mVideoCallback.LeftVideoMaterial().shader = CurVideoShader;
                    VRServiceManager.GetMessageService().SendMessage(VideoPlayerMessageKeys.video_updateRenderTexture, CurPlayer.GetRenderTexture());//angle_add
                    ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnPreparedForSelectRenderPlane OnTextureUpdated() to update RenderTexture Left");
                }
                // 右眼
                if (mVideoCallback.RightVideoMaterial() != null)
                {
                    mVideoCallback.RightVideoMaterial().mainTexture = CurPlayer.GetRenderTexture();
                    mVideoCallback.RightVideoMaterial().shader = CurVideoShader;
                    ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnPreparedForSelectRenderPlane OnTextureUpdated() to update RenderTexture Right");
                }

                if (GetRenderType() == RenderType.TileBasedRender)
                {
                    // Tile-based rendering also needs the player's tile textures. A player that
                    // does not implement IGetTileBasedTextures only produces an error log, and the
                    // callback gets no textures.
                    IGetTileBasedTextures tileTexture = CurPlayer as IGetTileBasedTextures;
                    if (tileTexture != null)
                    {
                        List<Texture2D> textures = tileTexture.GetAllTileTextures();
                        ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, 
                            string.Format("OnPreparedForSelectRenderPlane OnTextureUpdated() call SetTileTextures RenderType={0},IGetTileBasedTextures count={1}",
                            GetRenderType(),textures.Count));
                        mVideoCallback.SetTileTextures(textures);
                    }
                    else
                    {
                        ValleTra.DordatorLog.LogError(DebugPrefix.s_videoMoudle, 
                            string.Format("OnPreparedForSelectRenderPlane OnTextureUpdated() RenderType={0},IGetTileBasedTextures = null",GetRenderType()));
                    }
                }


            }

            // Frame events are handled from here on.
            mIsTextureUpdated = true;
            // Without a prepare description, the plain 2D layout is used instead of the callback's
            // 3D type.
            if (mPrepareInfo != null)
            {
                Video3DType outFinalvideoType = mVideoCallback.GetVideo3DType();
                UpdateMaterialSettings(outFinalvideoType);
            }
            else {
                UpdateMaterialSettings(Video3DType.None);
                ValleTra.DordatorLog.LogError(DebugPrefix.s_videoMoudle, "OnTextureUpdated() fatal error PrepareInfor == null");
            }
            // Brightness comes from the callback here, whereas Reset forces 1.
            OnUpdateBrightness(mVideoCallback.GetBrightness());
        }

        protected Shader CurVideoShader
        {
            get { return mVideoShader[(int)mPlayerServiceType]; }
        }

        public void LoadShader()
        {
            // Fills the static Dordator shader slot from the service, so every controller uses the
            // result.
            mVideoShader[(int)PlayerService.PlayerServiceType.Dordator]
                            = VRServiceManager.GetPlayerService(PlayerService.PlayerServiceType.Dordator).LoadShader();
        }

        protected void OnPreviewInfoReady(bool isPreview,int previewEndTimeInMS)
        {
            CurStatus.IsPreviewInfoReady = true;
            // Normalises the reported end time. (false, any value) gives -1, meaning no limit;
            // (true, 0) gives int.MaxValue, meaning the whole video; (true, 360000) gives 360000.
            mHasPreview = isPreview;
            mPreviewDuration = previewEndTimeInMS;
            if (!mHasPreview)
            {
                mPreviewDuration = -1;
            }
            if (mHasPreview && mPreviewDuration == 0)
            {
                mPreviewDuration = int.MaxValue;
                DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnPreviewInfoReady() User Can Preview All Video Content");
            }
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnPreviewInfoReady() isPreview={0}, previewEndTimeInMS={1}, previewDuration={2}", isPreview, previewEndTimeInMS, mPreviewDuration));
            {
                ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnPreviewInfoReady() serviceType={0}", mPlayerServiceType));
                // The callback is notified only for the Dordator service with a prepare
                // description whose play type is live or VOD. In every other case the values are
                // stored and nothing more happens.
                if(mPlayerServiceType == PlayerService.PlayerServiceType.Dordator 
                    && mPrepareInfo != null)
                {
                    if (mPrepareInfo.GetPlayType() == DordatorPlayType.Live)
                    {
                        //大会员 直播 不能预览 ->更改为 直播可预览 .prepare info.//VIP User Can Live PreView
                        DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("CheckPreviewProgress() live previewDuration={0}, hasPreview={1}", mPreviewDuration,(mPreviewDuration>0)));
                        // Live previews are enforced by the one-shot timer. With a 180000 limit,
                        // it fires after 180000 ms and reports OnCompleted(true). A -1 limit arms
                        // no timer, and the callback gets -1.
                        if (mPreviewDuration > 0)
                        {
                            mLivePreviewTimer.PreviewTimeMs = mPreviewDuration;
                            VRServiceManager.GetTimerService().RegisterTimer(mLivePreviewTimer);

                            if (mVideoCallback.IsGoingOn())
                            {
                                mVideoCallback.OnPreviewInfoReady(mPreviewDuration);
                            }
                            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("CheckPreviewProgress live duration={0},just OnPrepared() to play Start Live PreviewTimer.",mPreviewDuration));
                        }
                        else
                        {
                            if (mVideoCallback.IsGoingOn())
                            {
                                mVideoCallback.OnPreviewInfoReady(mPreviewDuration);
                            }
                            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("CheckPreviewProgress live duration={0} no preview,just OnPrepared() to play.",mPreviewDuration));
                            //直播 预览时长 获取失败 默认不预览
                        }


                    }
                    else if (mPrepareInfo.GetPlayType() == DordatorPlayType.Vod
                        && mPrepareInfo != null)
                    {
                        // VOD arms no timer. The limit is checked by SeekTo and Step, and the
                        // player's own completion event carries the preview flag.
                        PrepareInfo prepareInfo = mPrepareInfo as PrepareInfo;
                        ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("CheckPreviewProgress vod startPosition={0}, previewDuration={1}",
                            prepareInfo.startPosition, mPreviewDuration));

                        if (mVideoCallback.IsGoingOn())
                        {
                            mVideoCallback.OnPreviewInfoReady(mPreviewDuration);
                        }
                    }
                }
            }
        }

        protected void OnBitStreamChanging(object eventParam)
        {
            // The as cast yields null for a parameter that is not a string, and the null is
            // forwarded as it is.
            var msg = eventParam as string;
            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnBitStreamChanging() msg={0},IsGoingOn={1}",
                msg,mVideoCallback.IsGoingOn()));
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnBitStreamChanging(msg);
            }
        }

        protected void OnBitStreamChanged(object eventParam)
        {
            var msg = eventParam as string;
            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnBitStreamChanged() msg={0},IsGoingOn={1}",
                msg, mVideoCallback.IsGoingOn()));
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnBitStreamChanged(msg);
            }
        }
        #region 播放器相关

        protected void InitPlayerService(PlayerService.PlayerServiceType playerServiceType)
        {
            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("try InitPlayerService() serviceType={0}", playerServiceType));
            // The native init has three outcomes. Success is handled at once through the same path
            // as a posted status. Status 1 schedules a retry in 1000 ms. Any other value is
            // treated as in progress, with the result expected through the message subscribed in
            // the constructor.
            int status = CppPlayerService.InitPlayerService(playerServiceType);
            if (status == PlayerServiceInitErrorCode.SUCCESS)
            {
                // Builds the same text the message carries: the service type's integer, a
                // semicolon, then the status.
                OnPlayerServiceInitStatus(((int)playerServiceType).ToString() + ";"+status);
                ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "InitPlayerService() success");
            }
            else if(status == 1)
            {
                VRServiceManager.GetTimerService().RegisterTimer(mInitPlayerServiceTimer[(int)playerServiceType], playerServiceType);
                ValleTra.DordatorLog.LogError(DebugPrefix.s_videoMoudle, "InitPlayerService() fail");
            }
            else
            {
                ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "InitPlayerService() processing");
            }
        }
        protected void OnPlayerServiceInitStatus(object msgObj)
        {
            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnPlayerServiceInitStatus() msgObj={0}",(string)msgObj)); 
            
            // Hands the status to the Update event instead of handling it in the caller's context,
            // so player creation happens from the update loop.
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update,
            (object _param) =>
            {
                InvokeOnPlayerServiceInitStatus(_param);
            }, msgObj);
        }

        protected void InvokeOnPlayerServiceInitStatus(object msgObj)
        {
            string msg = (string)msgObj;
            string[] msgArray = msg.Split(';');
            // Needs exactly two parts separated by a semicolon. Int32.Parse throws on a part that
            // is not an integer.
            if (msgArray == null || msgArray.Length != 2)
            {
                ValleTra.DordatorLog.LogError(DebugPrefix.s_videoMoudle, "OnPlayerServiceInitStatus() fail just return (msgArray == null || msgArray.Length != 2)");
                return;
            }

            PlayerService.PlayerServiceType playerServiceType = 
                (PlayerService.PlayerServiceType)Int32.Parse(msgArray[0]);
            int status = System.Int32.Parse(msgArray[1]);
            // Success unsubscribes the status message, cancels the retry timer and schedules
            // player creation on Update. Any other status arms the one-second retry again.
            if (status == PlayerServiceInitErrorCode.SUCCESS)
            {
                VRServiceManager.GetMessageService().UnregisterMessageReceiver(
                    ((int)playerServiceType).ToString() + "MessageKeyOnInitStatus"
                    , OnPlayerServiceInitStatus);

                VRServiceManager.GetTimerService().UnregisterTimer(mInitPlayerServiceTimer[(int)playerServiceType]);

                if(PlayerService.PlayerServiceType.Dordator == playerServiceType)
                {
                    SyleVoPlayerService service = PlayerServiceUtil.CastSyleVoPlayerService(VRServiceManager.GetPlayerService(PlayerService.PlayerServiceType.Dordator));
                    if (service != null)
                    {
                        ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnPlayerServiceInitStatus() success");
                    }
                }

                ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, 
                    string.Format("OnPlayerServiceInitStatus() status={0} success, serviceType={1}, need to CreatePlayer ", status, playerServiceType));
                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, CreatePlayerAction, playerServiceType);
            }
            else
            {
                ValleTra.DordatorLog.LogError(DebugPrefix.s_videoMoudle, 
                    string.Format("OnPlayerServiceInitStatus() status={0} fail, need to retry Init player services", status));

                VRServiceManager.GetTimerService().RegisterTimer(mInitPlayerServiceTimer[(int)playerServiceType], playerServiceType);
            }
        }

        /// <summary>
        /// One player per service type, filled by CreatePlayerAction. CurPlayer reads null until
        /// then, which is why many methods check it first.
        /// </summary>
        protected VideoPlayer[] mPlayer = new VideoPlayer[2];
        protected VideoPlayer CurPlayer { get { return mPlayer[(int)mPlayerServiceType]; } }



        private void CreatePlayerAction(object param)
        {
            // Runs on Update after a successful service init. The controller is registered as the
            // player's callback before Initialize is called. Only a Dordator player is
            // initialized, and only its successful initialize marks the status inited.
            PlayerService.PlayerServiceType playerServiceType = (PlayerService.PlayerServiceType)param;

            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("CreatePlayerAction() serviceType={0}", playerServiceType));

            mPlayer[(int)playerServiceType] = VRServiceManager.GetPlayerService(playerServiceType).CreatePlayer();
            mPlayer[(int)playerServiceType].SetPlayerCallback(this);
            if(PlayerService.PlayerServiceType.Dordator == playerServiceType)
            {
                mPlayer[(int)playerServiceType].Initialize(OnDordatorPlayerInitializeCallback);
            }
        }

        /// <summary>
        /// Both slots are created up front, so CurStatus never returns null, even before any player
        /// exists.
        /// </summary>
        private VideoStatus[] mVideoStatus = new VideoStatus[2] { new VideoStatus(), new VideoStatus() };
        protected VideoStatus CurStatus { get { return mVideoStatus[(int)mPlayerServiceType]; } }

        public VideoStatus Status
        {
            get { return CurStatus; }
        }
        protected void OnDordatorPlayerInitializeCallback(bool isSucceed)
        {
            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("OnDordatorPlayerInitializeCallback() success={0}",
                isSucceed));
            // A failed initialize is only logged. IsInited stays false, OnUpdate does nothing, and
            // the callback is not told.
            if(isSucceed)
            {
                mVideoStatus[(int)PlayerService.PlayerServiceType.Dordator].IsInited = true;
                OnPlayerCreated(PlayerService.PlayerServiceType.Dordator);
            }
        }

        #region Init player service time, retry if fail
        /// <summary>
        /// One-shot timer with a 1000 ms delay. Repeated retries come from registering it again
        /// after each failure, not from the timer repeating.
        /// </summary>
        private class InitPlayerServiceTimer : ValleTra.TimerService.Timer
        {
            public InitPlayerServiceTimer(Action<object> onTimer) : base(onTimer) { }

            protected override int GetDelayedTimeMs()
            {
                return 1000;
            }

            public override bool IsRepeated()
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// One-shot timer whose delay is the live preview length set through PreviewTimeMs; the
        /// delay is 0 until that is set.
        /// </summary>
        protected class LivePreviewTimer : ValleTra.TimerService.Timer
        {
            protected int previewTimeMs = 0;
            public LivePreviewTimer(Action onTimer) : base(onTimer) { }

            public int PreviewTimeMs
            {
                set
                {
                    previewTimeMs = value;
                }
            }

            public override bool IsRepeated()
            {
                return false;
            }

            protected override int GetDelayedTimeMs()
            {
                return previewTimeMs;
            }
        }

        protected void OnPlayerCreated(PlayerService.PlayerServiceType playerServiceType)
        {
            // Panorama players get a fixed render size before the callback learns that the player
            // exists.
            if(mIsPanorama)
            {
                //4096x2160 时长超出30分钟无法获取预测
                //2560x1440 OK
                int[] size = GetRenderSize();
                mPlayer[(int)playerServiceType].UpdateRenderSize(size[0],size[1]);
            }
            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "OnPlayerCreated success.");
            if (mVideoCallback.IsGoingOn())
            {
                mVideoCallback.OnVideoPlayerCreatedSuccess();
            }
        }

        protected int[] GetRenderSize()
        {
            // Returns {width, height}: 2560 by 1440 on a device flagged as having small memory,
            // and 4096 by 2160 otherwise.
            if(VRServiceManager.GetSystemInfoService().IsSmallMemory())
            {
                ValleTra.DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "GetRenderSize() small memory use [2560*1440].");
                return new int[]{2560,1440};
            }
            ValleTra.DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "GetRenderSize() use [4096*2160].");
            return new int[] {4096,2160};
        }

        protected RenderType GetRenderType()
        {
            // Uses the player's own render type, or FrameCallback_CPU when no player exists.
            RenderType renderType = RenderType.FrameCallback_GPU;
            if (CurPlayer != null)
            {
                renderType = CurPlayer.GetRenderType();
            }
            else
            {
                renderType = RenderType.FrameCallback_CPU;
                ValleTra.DordatorLog.LogError(DebugPrefix.s_videoMoudle, "FatalError CurPlayer is null use RenderType.FrameCallback_GPU");
            }
            return renderType;
        }
        #region 控制信息

        /// <summary>
        /// Stores flags as bits of one int. Status exposes the raw value, which the controller
        /// writes to its logs.
        /// </summary>
        public class ControllerStatus
        {
            protected const int ControllerStatusMaskOffset = 16;
            protected const int ControllerStatusOnMask = 0X01;

            protected int mStatus = 0;

            public ControllerStatus()
            { }

            public int Status
            {
                get
                {
                    return mStatus;
                }
            }

            /// <summary>
            /// True when any bit of the mask is set. SetStatus ORs the mask in, or ANDs its
            /// complement to clear it, leaving the other bits untouched.
            /// </summary>
            protected bool CheckStatus(int mask)
            {
                return (mStatus & mask) != 0;
            }

            protected void SetStatus(int mask, bool flag)
            {
                if (flag)
                {
                    mStatus = mStatus | mask;
                }
                else
                {
                    mStatus = mStatus & (~mask);
                }
            }
        }

        public class VideoStatus : ControllerStatus, ICloneable
        {
            /// <summary>
            /// Each mask is 16 shifted left by 0 to 12, which gives a distinct single bit from 16
            /// up to 65536, so the flags never overlap. Example: with inited and playing set,
            /// mStatus is 16 + 32 = 48.
            /// </summary>
            protected const int VideoStatusInitMask = ControllerStatusMaskOffset;
            protected const int VideoStatusPlayMask = (ControllerStatusMaskOffset << 1);
            protected const int VideoStatusPauseMask = (ControllerStatusMaskOffset << 2);
            protected const int VideoStatusSeekMask = (ControllerStatusMaskOffset << 3);
            protected const int VideoStatusBufferMask = (ControllerStatusMaskOffset << 4);
            protected const int VideoStatusAdMask = (ControllerStatusMaskOffset << 5);
            protected const int VideoStatusFirstFrameStartedMask = (ControllerStatusMaskOffset << 6);
            protected const int VideoStatusStoppedMask = (ControllerStatusMaskOffset << 7);
            protected const int VideoStatusPrepareMask = (ControllerStatusMaskOffset << 8);
            protected const int VideoStatusPreviewInfoMask = (ControllerStatusMaskOffset << 9);
            protected const int VideoStatusStoppingMask = (ControllerStatusMaskOffset << 10);
            protected const int VideoStatusCurVideoFirstFrameStartedMask = (ControllerStatusMaskOffset << 11);//当前视频流的第一帧
            protected const int VideoStatusCurVideoSecondFrameStartedMask = (ControllerStatusMaskOffset << 12);//当前视频流的第二帧

            public VideoStatus()
                : base()
            { }

            /// <summary>
            /// Copies the whole bit set, so the copy has every flag the original has, and later
            /// changes on either side stay separate.
            /// </summary>
            public object Clone()
            {
                VideoStatus rhs = new VideoStatus();
                rhs.mStatus = this.mStatus;

                return rhs;
            }

            /// <summary>
            /// 是否已经初始化
            /// </summary>
            public bool IsInited
            {
                get
                {
                    return CheckStatus(VideoStatusInitMask);
                }
                set
                {
                    SetStatus(VideoStatusInitMask, value);
                }
            }

            /// <summary>
            /// 是否已经准备视频
            /// </summary>
            public bool IsPrepared
            {
                get
                {
                    return CheckStatus(VideoStatusPrepareMask);
                }
                set
                {
                    SetStatus(VideoStatusPrepareMask, value);
                }
            }

            /// <summary>
            /// 是否已经有了预览信息.
            /// </summary>
            public bool IsPreviewInfoReady
            {
                get
                {
                    return CheckStatus(VideoStatusPreviewInfoMask);
                }
                set
                {
                    SetStatus(VideoStatusPreviewInfoMask, value);
                }
            }

            /// <summary>
            /// 播放状态
            /// </summary>
            public bool IsPlaying
            {
                get
                {
                    // Derived value: the play bit alone is not enough, because the inited and
                    // prepared bits must be set too. Clearing IsPrepared, as Stop and Reset do,
                    // therefore makes IsPlaying, IsPaused, IsBuffering and IsAding all read false.
                    return IsInited && IsPrepared && CheckStatus(VideoStatusPlayMask);
                }
                set
                {
                    // Setting the play bit either way also clears the pause bit. The IsSeeking
                    // assignment has no effect.
                    SetStatus(VideoStatusPlayMask, value);
                    IsPaused = false;
                    IsSeeking = false;
                }
            }

            /// <summary>
            /// 暂停状态
            /// </summary>
            public bool IsPaused
            {
                get
                {
                    return IsPlaying && CheckStatus(VideoStatusPauseMask);
                }
                set
                {
                    SetStatus(VideoStatusPauseMask, value);
                }
            }


            /// <summary>
            /// Seek状态，和正在读取状态不同
            /// seek状态是显示播放位置的状态.
            /// </summary>
            public bool IsSeeking
            {
                // The getter always returns false and the setter discards its value, so IsLoading
                // equals IsBuffering. No assignment to IsSeeking anywhere in the controller is
                // stored.
                get
                {
                    return false;   //快进快退底层会回调OnSeekComplete，故IsSeeking的设置和显示不需要
                }
                set
                {
                }
            }

            /// <summary>
            /// 缓冲状态（Loading状态，目前是用Loading的动画显示）和正在seek状态不同
            /// </summary>
            public bool IsBuffering
            {
                get
                {
                    return IsPlaying && CheckStatus(VideoStatusBufferMask);
                }
                set
                {
                    SetStatus(VideoStatusBufferMask, value);
                }
            }

            /// <summary>
            /// 广告监控状态
            /// </summary>
            public bool IsAding
            {
                get
                {
                    return IsPlaying && CheckStatus(VideoStatusAdMask);
                }
                set
                {
                    SetStatus(VideoStatusAdMask, value);
                }
            }

            /// <summary>
            /// 数据读取状态，读取视频中
            /// </summary>
            public bool IsLoading
            {
                get
                {
                    return IsSeeking || IsBuffering;
                }
            }

            /// <summary>
            /// 第一桢状态.
            /// </summary>
            public bool IsFirstFrameStarted
            {
                get
                {
                    return CheckStatus(VideoStatusFirstFrameStartedMask);
                }
                set
                {
                    SetStatus(VideoStatusFirstFrameStartedMask, value);
                }
            }

            public bool IsCurrentVideoFirstFrameStarted
            {
                get
                {
                    return CheckStatus(VideoStatusCurVideoFirstFrameStartedMask);
                }
                set
                {
                    SetStatus(VideoStatusCurVideoFirstFrameStartedMask, value);
                }
            }

            /// <summary>
            /// 停止状态
            /// </summary>
            public bool IsStopped
            {
                // Set by the public Stop, and cleared by OnUpdate's deferred stop, by Reset, and
                // by the call to Stop(false). Unlike IsPaused, it does not depend on IsPlaying.
                get
                {
                    return CheckStatus(VideoStatusStoppedMask);
                }
                set
                {
                    SetStatus(VideoStatusStoppedMask, value);
                }
            }

            /// <summary>
            /// 停止状态
            /// </summary>
            public bool IsStopping
            {
                // Set by every Stop, and cleared by OnPrepared and OnStopped. Reset leaves it
                // unchanged.
                get
                {
                    return CheckStatus(VideoStatusStoppingMask);
                }
                set
                {
                    SetStatus(VideoStatusStoppingMask, value);
                }
            }
        }
        #endregion
        #endregion
    }
}
