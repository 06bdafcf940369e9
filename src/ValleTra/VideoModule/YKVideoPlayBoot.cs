/*
 * Routes a play request either to playback of a downloaded copy or to an online data request, then
 * brings the UI to the video play page. Most public entry points first pass CheckValid, then look
 * for a download task with CheckIfHaveOffLine. If no task is found and the network is reachable,
 * they build a CommonVideoRequest instead. Both routes register OnPreparedVideoPlayData for the
 * prepareVideoPlayDataComplete message before calling mController. That handler removes itself,
 * clears isPreparing, and either feeds the current play page or switches to it. One lazily created
 * instance behind Ins holds the isPreparing flag and the controller.
 */
#define DEBUGLOG
namespace ValleTra.VideoModule
{
    using UnityEngine;
    using UnityEngine.UI;
    using YKUI;
    using brariVio;

    public class YKVideoPlayBoot
    {
        /// <summary>
        /// Message key that OnPreparedVideoPlayData is registered on before each prepare call and
        /// that it unregisters from once it runs.
        /// </summary>
        public static string prepareVideoPlayDataComplete = "prepareVideoPlayDataComplete";

        /// <summary>
        /// Set to true only when a CommonVideoRequest starts preparing, and cleared in
        /// OnPreparedVideoPlayData; while it is true, CheckValid refuses new requests from every
        /// entry point that calls it.
        /// </summary>
        bool isPreparing = false;

        private static YKVideoPlayBoot instance = null;
        /// <summary>
        /// Creates the shared instance on the first read and returns that same object on every
        /// later read.
        /// </summary>
        public static YKVideoPlayBoot Ins
        {
            get
            {
                if (instance == null)
                {
                    instance = new YKVideoPlayBoot();
                }
                return instance;
            }
        }
        /// <summary>
        /// Prepares play data for both online and offline requests; after each call into it, this
        /// class listens on prepareVideoPlayDataComplete for the outcome.
        /// </summary>
        private YKVideoPlayDataController mController = new YKVideoPlayDataController();
        /// <summary>
        /// Looks for a local copy before going online, except for Lanlario live squares and two id
        /// patterns. Example: QipuId 1001 gives 1001 % 100 = 1 and 1001 &amp; 3 = 1, so the album's
        /// playable is requested first to learn the episode id. QipuId 6 gives 6 &amp; 3 = 2, and
        /// QipuId 123 gives 123 % 100 = 23; both skip the offline lookup.
        /// </summary>
        public void TryPlayVideo(SquareInterface square, long subjectQpId = 0, string subjectName = "", VideoWhereSourceType sourceType = VideoWhereSourceType.UnKnown, AutoPlayType autoplaytype = AutoPlayType.None)
        {
            if (!CheckValid(square))
            {
                return;
            }

            VideoDownloadService.VideoDownloadTaskInfo taskinfo = null;
            //当前视频很有可能已经下载了，直接判断下载
            bool isMicoType = square.QipuId() % 100 == 23;
            if (!YkPsDataUtils.IsLanlarioLive(square) && !isMicoType && (square.QipuId() & 3) != 2)
            {
                // Both ids start as the square's QipuId; albumId stays fixed, while qpId may be
                // replaced below by the playable's episode id.
                long qpId = square.QipuId();
                long albumId = square.QipuId();
                //如果是分集视频，这里需要加载占位视频，获取对应的分集id
                if ((qpId & 3) == 1)
                {
                    // The token is captured so the callback can tell its own response from
                    // responses to other requests.
                    uint _token = ProxyServer.Inst.GetToken();
                    ProxyServer.Inst.RequestPlayalbe(_token, albumId, (uint hisToken, PsPlayable playableData) =>
                    {
                        // A response carrying a different token is dropped, and nothing plays for
                        // this request.
                        if (_token == hisToken)
                        {
                            // When playableData is null, the lookup keeps the square's own QipuId
                            // as the episode id.
                            if (playableData != null)
                            {
                                qpId = playableData.qpId;
                            }
                            // This runs inside the asynchronous callback, so TryPlayVideo has
                            // already returned by the time playback is decided on this path.
                            taskinfo = Ins.CheckIfHaveOffLine(albumId, qpId);
                            DoPlayVideo(taskinfo, square, subjectQpId, subjectName, sourceType, autoplaytype);
                        }
                    });
                }
                else
                {
                    taskinfo = Ins.CheckIfHaveOffLine(albumId, qpId);
                    DoPlayVideo(taskinfo, square, subjectQpId, subjectName, sourceType, autoplaytype);
                }
            }
            else
            {
                // taskinfo is still null here, so DoPlayVideo goes straight to the network check
                // and the online request.
                DoPlayVideo(taskinfo, square, subjectQpId, subjectName, sourceType, autoplaytype);
            }
        }

        /// <summary>
        /// A found task means offline playback. Otherwise an unreachable network produces an error
        /// toast and nothing else, and a reachable one starts a CommonVideoRequest built from the
        /// square and the subject and source values.
        /// </summary>
        private void DoPlayVideo(VideoDownloadService.VideoDownloadTaskInfo taskInfo, SquareInterface square, long subjectQpId = 0, string subjectName = "", VideoWhereSourceType sourceType = VideoWhereSourceType.UnKnown, AutoPlayType autoplaytype = AutoPlayType.None)
        {
            if (taskInfo != null)//离线播放
            {
                // On the offline route, the subject and source values travel in OffLineExtraData
                // rather than in a request built from the square.
                OffLineExtraData extraData = new OffLineExtraData();
                extraData.subjectName = subjectName;
                extraData.subjectQpId = subjectQpId;
                extraData.mSourceType = sourceType;
                extraData.mAutoPlayType = autoplaytype;
                TryPlayOffLineVideo(taskInfo, extraData);
            }
            else
            {
                if (YK_VideoMoudleTools.IsNetworkStateNotReachable())
                {
                    ShowNetWorkErrorTips();
                }
                else//正常播放
                {
                    CommonVideoRequest cr = CommonVideoRequest.CreateCommonVideoRequest(square, subjectQpId, subjectName, sourceType, autoplaytype);
                    StartMakeVideoData(cr);
                }
            }
        }

        private void ShowNetWorkErrorTips()
        {
            // The toast is built for the page that is current at that moment, so it appears on the
            // page the request came from.
            YKPageType pageType = YKPageManager.GetInstance().GetCurrentPageType();
            Toast toast = new Toast(pageType);
            toast.Show("网络异常，请检查", false, ToastStyleEnum.Normal);
        }

        /// <summary>
        /// Returns whatever task IsTaskPlayable writes to its out parameter. Callers treat a
        /// non-null result as a playable local copy and never read the method's return value.
        /// </summary>
        public VideoDownloadService.VideoDownloadTaskInfo CheckIfHaveOffLine(long albumId, long tvId)
        {
            VideoDownloadService.VideoDownloadTaskInfo taskInfo = null;
            VRServiceManager.GetVideoDownloadService().IsTaskPlayable(albumId, tvId, out taskInfo);
            return taskInfo;
        }

        /// <summary>
        /// 直接使用离线视频数据进行播放
        /// </summary>
        /// <param name="taskInfo">离线视频信息接口</param>
        public void TryPlayOffLineVideo(VideoDownloadService.VideoDownloadTaskInfo taskInfo, bool needCheckAlbumHistory)
        {
            // Wraps the flag in a new OffLineExtraData, leaving the subject, source and auto-play
            // fields at their defaults.
            OffLineExtraData extraData = new OffLineExtraData();
            extraData.needCheckAlbumHistory = needCheckAlbumHistory;
            TryPlayOffLineVideo(taskInfo, extraData);
        }

        /// <summary>
        /// 直接使用离线视频数据进行播放
        /// </summary>
        /// <param name="taskInfo">离线视频信息接口</param>
        public void TryPlayOffLineVideo(VideoDownloadService.VideoDownloadTaskInfo taskInfo, OffLineExtraData extraData = null)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoplayboot, string.Format("TryPlayOffLineVideo ExtraData={0}", extraData != null ? extraData.ToString() : string.Empty));
            if (taskInfo != null)
            {
                // Sends the same notice and starts the same two timers as the online route in
                // StartMakeVideoData, so both routes are measured alike.
                VRServiceManager.GetMessageService().SendMessage("OnBeforeManualTryPlayVideo", null);
                YKTimeDebugerManager.StartTimer(YKTimeDebugType.PlayVideoTotal);
                YKTimeDebugerManager.StartTimer(YKTimeDebugType.PrepareVideoData);

                // The request is built inside an action registered for the GameObject service's
                // Update event rather than during this call, so the task's fields are read only
                // when that action runs.
                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (object param) =>
                {
                    long albumId = taskInfo.albumId;
                    long tvId = taskInfo.episodeId;
				    // The 3D and panorama enums are cast to int because the private overload takes
				    // raw numeric type values.
				    Ins.TryPlayOffLineVideo(extraData, taskInfo.filePath,
						    albumId,
						    tvId,
						    taskInfo.SDKVideoType,
						    (int)taskInfo.video3DType,
						    (int)taskInfo.videoPanoramaType,
						    taskInfo.chnId, 
						    taskInfo.vipType,
						    taskInfo.mRenderType,
						    taskInfo.episodeVipInfo,
						    taskInfo.episode3DInfo,
						    taskInfo.episodeViewAngleX,
						    taskInfo.episodeViewAngleY,
						    taskInfo.movieHallId,
						    taskInfo.bitStream,
						    taskInfo.streamCodecType,
						    taskInfo.audioType,
						    taskInfo.streamisVip,
						    taskInfo.episode_isVod,
						    taskInfo.episode_isVip,
						    taskInfo.episode_isPkg,
						    taskInfo.episode_isCoupon);
                }, null, false);
            }
            else
            {
                // A null task only logs: no timer starts and no receiver is registered.
                DordatorLog.LogError(YKDebugLogPrefix.s_videoplayboot, "Fatal Error TryPlayOffLineVideo taskInfo=null");
            }
        }
        /// <summary>
        /// Passes every task field into an OffLineVideoRequest. The parameter order here differs
        /// from CreateOffLineVideoRequest, which takes view angles, hall id and marks before stream
        /// definition and channel, so edits must keep each argument aligned with its meaning rather
        /// than its position.
        /// </summary>
        private void TryPlayOffLineVideo(OffLineExtraData extraData, 
            string filePath, 
            long albumId, 
            long tvId, 
            int mediaType, 
            int video3dType,
            int panoramaType,
            uint chnId, 
            string vipType,
            string renderType = "",
            PosterMarkFlag vipMark = PosterMarkFlag.None, 
            PosterMarkFlag _3dInfo = PosterMarkFlag.None, 
            float viewAngleX = 0f, 
            float viewAngleY = 0f, 
            string movieHallId = "", 
            int streamDefinition = 0, 
            VideoStream.CodecType codecType = VideoStream.CodecType.H264, 
            VideoStream.AudioType auidoType = VideoStream.AudioType.Common,
            VideoStream.CtrlType ctrlType = VideoStream.CtrlType.NONE,
            bool isVod = false,
            bool isVip = false,
            bool isPkg = false,
            bool isCoupon = false)

        {
            // Registered before the prepare call so that a completion message sent during that
            // call still reaches the handler.
            VRServiceManager.GetMessageService().RegisterMessageReceiver(prepareVideoPlayDataComplete, OnPreparedVideoPlayData);
            OffLineVideoRequest cr = OffLineVideoRequest.CreateOffLineVideoRequest(extraData, 
                filePath,
                albumId,
                tvId,
                mediaType,
                video3dType,
                panoramaType,
                viewAngleX, 
                viewAngleY, 
                movieHallId, 
                vipMark, 
                _3dInfo, 
                streamDefinition, 
                chnId, 
                vipType,
                renderType,
                codecType,
                auidoType,
                ctrlType,
                isVod,
                isVip,
                isPkg,
                isCoupon
                );
            // Unlike the online route, this call does not set isPreparing and shows no loading
            // animation.
            mController.PrepareOffLineVideoPlayData(cr);
        }

        /// <summary>
        /// Registers the receiver and starts both timers for any request type, but only a
        /// CommonVideoRequest sets isPreparing, starts the loading animation and reaches the
        /// controller.
        /// </summary>
        private void StartMakeVideoData(BaseVideoRequestParam cr)
        {
            VRServiceManager.GetMessageService().RegisterMessageReceiver(prepareVideoPlayDataComplete, OnPreparedVideoPlayData);
            YKTimeDebugerManager.StartTimer(YKTimeDebugType.PlayVideoTotal);
            YKTimeDebugerManager.StartTimer(YKTimeDebugType.PrepareVideoData);
            if (cr is CommonVideoRequest)//专辑播放
            {
                VRServiceManager.GetMessageService().SendMessage("OnBeforeManualTryPlayVideo", null);
                isPreparing = true;
                // The loading animation started here is stopped at the top of
                // OnPreparedVideoPlayData.
                ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
                mController.PrepareVideoPlayData(cr as CommonVideoRequest);
            }
        }
        /// <summary>
        /// Returns false, with a log line naming the case, when a preparation is already running or
        /// the square is null; it changes no state.
        /// </summary>
        private bool CheckValid(SquareInterface square)
        {
            if (isPreparing)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoplayboot, "TryPlayVideo Preparing one video Now");
                return false;
            }
            if (square == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoplayboot, "TryPlayVideo Square is null");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 来自于专题页面
        /// </summary>
        /// <param name="square">方块接口</param>
        /// <param name="subjectTopicQpId">专题Topic的tvId或者albumId</param>
        /// <param name="subjectTopicName">专题Topic的name</param>
        public void TryPlayVideoForSubjectTopic(SquareInterface square, long subjectTopicQpId, string subjectTopicName, VideoWhereSourceType sourceType = VideoWhereSourceType.UnKnown, AutoPlayType autoplaytype = AutoPlayType.None)
        {
            // Goes straight to the online request, with no offline lookup and no network check,
            // unlike TryPlayVideo.
            if (!CheckValid(square))
            {
                return;
            }
            CommonVideoRequest cr = CommonVideoRequest.CreateCommonVideoRequest(square, subjectTopicQpId, subjectTopicName, sourceType, autoplaytype);
            StartMakeVideoData(cr);
        }
        /// <summary>
        /// 首页播放
        /// </summary>
        /// <param name="square">方块接口</param>
        public void TryPlayVideoForRecommendOrGuessLike(SquareInterface square, VideoWhereSourceType sourceType = VideoWhereSourceType.UnKnown, AutoPlayType autoplaytype = AutoPlayType.None) {
            // Same online-only route as the subject-topic entry point, with subject id 0 and an
            // empty subject name.
            if (!CheckValid(square))
            {
                return;
            }
            CommonVideoRequest cr = CommonVideoRequest.CreateCommonVideoRequest(square, 0, string.Empty, sourceType, autoplaytype);
            StartMakeVideoData(cr);
        }

        /// <summary>
        /// The caller supplies the album id and the square's QipuId is taken as the episode id, so
        /// no playable request is needed before the offline lookup.
        /// </summary>
        public void TryPlayVideoForAlbum(SquareInterface square, long albumQpId, long subjectTopicQpId, string subjectTopicName, VideoWhereSourceType sourceType = VideoWhereSourceType.UnKnown, AutoPlayType autoplay = AutoPlayType.None)
        {
            if (!CheckValid(square))
            {
                return;
            }
			OffLineExtraData extraData = new OffLineExtraData();
			extraData.subjectName = subjectTopicName;
			extraData.subjectQpId = subjectTopicQpId;
			extraData.mSourceType = sourceType;
			extraData.mAutoPlayType = autoplay;
            long tvId = square.QipuId();
            VideoDownloadService.VideoDownloadTaskInfo taskInfo = Ins.CheckIfHaveOffLine(albumQpId, tvId);
            if (taskInfo != null)
            {
                Ins.TryPlayOffLineVideo(taskInfo, extraData);
            }
            else
            {
                if (YK_VideoMoudleTools.IsNetworkStateNotReachable())
                {
                    ShowNetWorkErrorTips();
                }
                else
                {
                    // The online fallback builds an episode request that carries the given album
                    // id along with the square.
                    CommonVideoRequest cr = CommonVideoRequest.CreateEpisodeVideoRequest(square, subjectTopicQpId, subjectTopicName, albumQpId, sourceType, autoplay);

                    StartMakeVideoData(cr);
                }
            }
        }
        public void TryPlayVideoWithQpId(long qpId, long subjectTopicQpId, string subjectTopicName, VideoWhereSourceType sourceType = VideoWhereSourceType.UnKnown)
        {
            // Wraps a bare id in a generated square so it goes through TryPlayVideo's id checks
            // and offline lookup; the auto-play type stays at its default.
            ForcePlaySquareInterfaceWithQpId forcePlaySquareInterComponent = ForcePlaySquareInterfaceWithQpId.GenerateForceInterfaceWithQpId(qpId);
            TryPlayVideo(forcePlaySquareInterComponent, subjectTopicQpId, subjectTopicName, sourceType);
        }
        /// <summary>
        /// Reuses already prepared play data only when the play page is current; on any other page
        /// it logs an error and does nothing.
        /// </summary>
        public void TryReplayVideoWhenSwitchManager(VideoPlayBaseData videoPlayData)
        {
            IYKPage curPage = YKPageManager.GetInstance().GetCurrentPage();
            if (curPage.type == YKPageType.YKVideoPlayPage)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoplayboot, "TryReplayVideoWhenSwitchManager() ReplayVideo");
                ViewData tmpViewData = new ViewData(videoPlayData, YKPageType.None, YKViewType.None);
                YKVideoPlayPage page = curPage as YKVideoPlayPage;
                page.IfWeInVideoPlayPageJustMoveOn(tmpViewData);
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoplayboot, "TryReplayVideoWhenSwitchManager() Fatal Error Cur Page isn't YKVideoPlayPage");
            }
        }
        /// <summary>
        /// Handles completion for both online and offline preparation. It stops the timer and the
        /// loading animation, clears isPreparing and unregisters itself before looking at the
        /// result, so one message ends the request whether it failed or succeeded.
        /// </summary>
        void OnPreparedVideoPlayData(object data)
        {
            YKTimeDebugerManager.EndTimer(YKTimeDebugType.PrepareVideoData, string.Empty);
            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoplayboot, "OnPreparedVideoPlayData called");
            GetRequestResult result = data as GetRequestResult;
            isPreparing = false;
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(prepareVideoPlayDataComplete, OnPreparedVideoPlayData);
            bool isSuccessCallBack = false;
            if (result != null)
            {
                // Status 0 with non-null data counts as success; the request's callback gets true
                // before the data is shown, and any other status or missing data gives the
                // callback false.
                if (result.status == 0 && result.data != null)
                {
                    result.DoCallCallBack(true);
                    isSuccessCallBack = true;
                    ViewData tmpViewData = new ViewData(result.data, YKPageType.None , YKViewType.None);
                    IYKPage curPage = YKPageManager.GetInstance().GetCurrentPage();
                    if (curPage.type == YKPageType.YKVideoPlayPage)
                    {
                        YKVideoPlayPage page = curPage as YKVideoPlayPage;
                        page.IfWeInVideoPlayPageJustMoveOn(tmpViewData);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoplayboot, "In VideoPlay Page Just Move On Success");
                    }
                    else
                    {
                        // OnPlayNext goes to the current page before the switch to the play page.
                        UIMessageData msg = new UIMessageData(MessageKey.OnPlayNext, null);
                        YKPageManager.GetInstance().SendMsgToPage(msg);
                        YKPageManager.GetInstance().SwitchToPage(YKPageType.YKVideoPlayPage, tmpViewData);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoplayboot, "Enter VideoPlay Page Success");
                    }
                }
                else
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_videoplayboot, string.Format("Enter OnPreparedVideoPlayData fail, status={0},resultData={1}", result.status, result.data));
                    result.DoCallCallBack(false);
                }
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoplayboot, "Enter OnPreparedVideoPlayData fail result=null");
            }
            // Sent on every path, including a null result; it carries true only after a successful
            // callback.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageBootPrepareVideoDataOver, isSuccessCallBack);
        }


    }
}
