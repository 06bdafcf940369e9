/*
 * Runs playback for the BlackCatMode interactive video. MakeInitInteractVideo resets state and
 * starts the init request through the script, init, record and resource modules. After that the
 * player's callbacks drive everything. The script module's index and cat-base file data resolve
 * the current play block, and its type (GUIDE, NORMAL/DEFAULT, ENDING) decides whether the map UI
 * shows, whether progress is clamped near the end, what is queued next and what history is
 * uploaded. Upcoming videos are kept as a singly linked chain of PlayStatus nodes headed by
 * mCurStatus, recycled through a free pool, and pushed to the player with IVGSetNextVodPlay.
 * SetVideoInterface must be called before any callback that reaches mVideoInterface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Eppy;
using IVG.Protocol;
using IVG.Protocol.Origin;
using ValleTra;
using static ValleTra.DordatorVideo;
using ValleTra.YKUI;
using UnityEngine;

namespace IVG
{
    /// <summary>
    /// Implements the interact-center contract for the black-cat mode; several interface members at
    /// the end are stubs that return null, empty or nothing.
    /// </summary>
    public class QYIVGBlackCatCenterModule : IVGInteractCenterInterface
    {
        /// <summary>
        /// Owns the index, cat-base and answer file data that every Get…FileData and video-id
        /// property below reads through.
        /// </summary>
        private QYIVGScriptModule mScriptModule = new QYIVGScriptModule();
        private QYIVGStatisticModule mStatistic = new QYIVGStatisticModule();
        private IXVAFENProtocolAdapterCenter mAdapterCenter = new IXVAFENProtocolAdapterCenter();
        /// <summary>
        /// Receives the script, X and record modules plus the resource manager in
        /// MakeInitInteractVideo, and issues the init request.
        /// </summary>
        private QYIVGInitModule mInitModule = new QYIVGInitModule();
        private QYIVGXModule mXModule = new QYIVGXModule();
        private QYIVGRecordModule mRecordModule = new QYIVGRecordModule();

        // 黑猫资源管理
        private QYIVGBlackCatResourceManager mBlackCatResManager = new QYIVGBlackCatResourceManager();

        /// <summary>
        /// Shared status flags: ResetCenterModule clears them, seeks toggle mWaitForSeek, and every
        /// OnStarted clears both mWaitForSeek and mFirstStart.
        /// </summary>
        public QYIVGInteractCenterModule.CenterStatusData mStatusData = new QYIVGInteractCenterModule.CenterStatusData();
        /// <summary>
        /// Recycled PlayStatus nodes. FreeStatus inserts at index 0 and GetNewStatus takes index 0,
        /// so the most recently freed node is reused first.
        /// </summary>
        private List<QYIVGInteractCenterModule.PlayStatus> mFreeStatus = new List<QYIVGInteractCenterModule.PlayStatus>();
        /// <summary>
        /// Head of the status chain, the entry for the video now playing; each node's
        /// mNextPlayStatus is the one queued after it.
        /// </summary>
        private QYIVGInteractCenterModule.PlayStatus mCurStatus;

        private bool mValidInteractVideo = true;
        public bool GetValidInteractVideo
        {
            get
            {
                return this.mValidInteractVideo;
            }
        }

        private long mSetToEndTime;
        /// <summary>
        /// Last known position in the current video. It is set from the start position, from
        /// positive progress reports and from successful seek ends, and is read by the history
        /// upload and IsCurVideoPlayOver.
        /// </summary>
        private long mcurTvIdPlayCurPosition;
        /// <summary>
        /// tvid from the latest OnStarted; OnRestartPlayCurrentTvId and OnPlayNext compare incoming
        /// ids against it.
        /// </summary>
        private long onstartedTvId;
        /// <summary>
        /// Set when the video that already started is restarted, so the next OnStarted keeps the
        /// chain head instead of advancing; every OnStarted clears it.
        /// </summary>
        private bool mNeedSkipToNextStatus;
        /// <summary>
        /// Duration given to the latest OnStarted, the base of the near-end threshold.
        /// </summary>
        private long mDuration;
        /// <summary>
        /// Margin before the end: with a duration of 60000 the threshold is 60000 - 2000 = 58000,
        /// and normal videos are paused and clamped there.
        /// </summary>
        private const int preEndTime = 2000;

        // 暂停
        private bool onPaused;
        /// <summary>
        /// Decided in OnPlayNext and read at the end of OnStarted to pause the newly started video.
        /// </summary>
        private bool mIsNeedOnStartedPause;
        
        /// <summary>
        /// True only between a GUIDE block queuing the main video and the next OnPlayNext with a
        /// non-zero tvId, which reports "5" instead of "2" and then clears it.
        /// </summary>
        private bool mAutoToNextVideo;
        /// <summary>
        /// Becomes true on the first OnStarted; it suppresses the resume toast and lets the history
        /// upload run.
        /// </summary>
        private bool mOnStarted;
        /// <summary>
        /// Not cleared by ResetCenterModule, so the guide toast shows at most once per instance of
        /// this class.
        /// </summary>
        private bool mShowGuideToast;

        public QYIVGBlackCatCenterModule() { }

        private IVGVideoInterface mVideoInterface;

        /// <summary>
        /// Must be set before playback callbacks, because AlbumId, pause and resume, statistics and
        /// next-video queuing all go through it.
        /// </summary>
        public void SetVideoInterface(IVGVideoInterface videoInterface)
        {
            mVideoInterface = videoInterface;
        }

        IXVAFENIndexPlayBlock mMainPlayBlock;
        /// <summary>
        /// Block of the video being played, looked up by the tvId string; RefreshCurPlayBlock
        /// replaces it and ignores tvId 0.
        /// </summary>
        IXVAFENIndexPlayBlock mCurPlayBlock;

        public IXVAFENInteractMode GetMode
        {
            get
            {
                return mScriptModule.GetIndexFileData.GetMode;
            }
        }

        public IVGBlackCatResourceInterface GetBlackCatResourceInterface
        {
            get
            {
                return mBlackCatResManager;
            }
        }

        /// <summary>
        /// Read-write view onto the script module's index data; the public getter below exposes
        /// only the read side.
        /// </summary>
        private IXVAFENProtocolIndexFileData CurIndexFileData
        {
            get
            {
                return mScriptModule.GetIndexFileData;
            }
            set
            {
                mScriptModule.SetIndexFileData = value;
            }
        }

        public IXVAFENProtocolIndexFileData GetCurIndexFileData
        {
            get
            {
                return this.CurIndexFileData;
            }
        }


        private IXVAFENProtocolCatBaseFileData CurCatBaseFileData
        {
            get
            {
                return mScriptModule.GetCatBaseFileData;
            }
            set
            {
                mScriptModule.SetCatBaseFileData = value;
            }
        }

        public IXVAFENProtocolCatBaseFileData GetCurCatBaseFileData
        {
            get
            {
                return this.CurCatBaseFileData;
            }
        }

        public IXVAFENProtocolAnswerSheetFileData GetCurAnswerFileData
        {
            get
            {
                return mScriptModule.GetAnswerFileData;
            }
        }

        public string GetInteractMainVideoIdOrEnterVideoId
        {
            get
            {
                return mScriptModule.GetIndexFileData.GetMainVideoId;
            }
        }

        public string GetInteractGuideVideoId
        {
            get
            {
                return mScriptModule.GetCatBaseFileData.GetGuideVideoId;
            }
        }

        public string GetInteractEndVideoId
        {
            get
            {
                return mScriptModule.GetCatBaseFileData.GetEndVideoId;
            }
        }

        public IXVAFENIndexPlayBlock GetPlayBlock
        {
            get
            {
                return this.mCurPlayBlock;
            }
        }
        /// <summary>
        /// Returns a new empty CatPlayBlockData, and logs an error, when no block is resolved, so
        /// type comparisons against GUIDE, NORMAL, DEFAULT or ENDING all fail rather than throw.
        /// Otherwise it finds the cat-base entry by the current block id.
        /// </summary>
        public CatPlayBlockData GetPlayBlockForCat
        {
            get
            {
                if (mCurPlayBlock == null)
                {
                    Log("GetPlayBlockForCat mCurPlayBlock is null", true);
                    return new CatPlayBlockData();
                }

                return CurCatBaseFileData.FindPlayBlock(mCurPlayBlock.mBlockId);
            }
        }

        /// <summary>
        /// Fixed to Normal in this mode.
        /// </summary>
        public IXVAFENInteractSubType GetSubInteractType
        {
            get
            {
                return IXVAFENInteractSubType.Normal;
            }
        }

        public string GetProtocolVersion
        {
            get
            {
                return mScriptModule.GetIndexFileData.GetProtocolVersion;
            }
        }

        public string GetFileName
        {
            get
            {
                return mScriptModule.GetIndexFileData.GetFileName;
            }
        }

        public string GetFileVersion
        {
            get
            {
                return mScriptModule.GetIndexFileData.GetFileVersion;
            }
        }
        public string GetMainVideoId
        {
            get
            {
                return mScriptModule.GetIndexFileData.GetMainVideoId;
            }
        }

        public string GetCurPlayVideoId
        {
            get
            {
                return mCurPlayBlock != null ? mCurPlayBlock.mFileName : string.Empty;
            }
        }

        public string GetAlbumVideoId
        {
            get
            {
                return AlbumId.ToString();
            }
        }

        /// <summary>
        /// Queries the video interface on every read; nothing is cached here.
        /// </summary>
        public long AlbumId
        {
            get
            {
                return mVideoInterface.CurPlayAlbumId();
            }
        }

        public IVGStatisticInterface GetIVGStatisticInterface
        {
            get
            {
                return mStatistic;
            }
        }

        /// <summary>
        /// False only when the current block is ENDING and the chain has no next status. Evaluating
        /// it calls TriggerSetNextStatus, which pushes the queued next video to the player whenever
        /// one exists, so reading it has that side effect.
        /// </summary>
        public bool NeedResponseCompleteToNextIVG
        {
            get
            {
                bool result = true;
                if (string.Equals(this.GetPlayBlockForCat.type, "ENDING")
                    && !this.TriggerSetNextStatus(this.mCurStatus))
                {
                    result = false;
                }

                Log(string.Format("NeedResponseCompleteToNext() GetPlayBlockForCat.type={0},res={1}", GetPlayBlockForCat.type, result), false);

                return result;
            }

        }

        /// <summary>
        /// Routes all of this class's logging under the cat-debug prefix; error=true switches to
        /// the error log.
        /// </summary>
        private void Log(string message, bool error = false)
        {
            if (!error)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgCatDebug, message);
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgCatDebug, message, false);
            }
        }

        //---------------------------产品层入口和点位------------------------------
        public void MakeInitInteractVideo(uint token, string version, string mainTvId, Action<QYIVGInitModule.InitStep, object> callBack)
        {
            version = "901.0";
            
            Log(string.Format("MakeInitInteractVideo token={0},version={1},mainTvId={2}", token, version, mainTvId), false);

            // Clears play state and returns the whole status chain to the pool before a new init,
            // so nothing from the previous video carries over.
            ResetCenterModule();
            mStatistic.SetCenterInterface(this);
            
            // The order matters: the script module gets the adapter center first, the init module
            // is then given the prepared modules, and only then is the BlackCatMode request
            // started with the caller's step callback.
            mScriptModule.InitScriptModule(mAdapterCenter);
            mInitModule.InitModule(mScriptModule, mXModule, mRecordModule, mBlackCatResManager);
            mInitModule.StartMakeRequest(token, version, mainTvId, callBack, IXVAFENInteractMode.BlackCatMode);
        }
        //-------------------------------------------------------

        private void ResetCenterModule()
        {
            // Resets flags and positions but leaves mCurPlayBlock, mDuration and mShowGuideToast
            // as they are.
            mMainPlayBlock = null;
            mNeedSkipToNextStatus = false;
            mcurTvIdPlayCurPosition = 0L;
            onstartedTvId = 0L;
            mSetToEndTime = 0L;
            mIsNeedOnStartedPause = false;
            onPaused = false;
            mAutoToNextVideo = false;
            mOnStarted = false;

            mStatusData.ResetData();
            ResetPlayStatus();
        }

        /// <summary>
        /// Walks the chain from the head and returns every node to the pool, leaving no current
        /// status.
        /// </summary>
        private void ResetPlayStatus()
        {
            Log("PlayStatus:ResetPlayStatus()");
            if (mCurStatus != null)
            {
                while (mCurStatus != null)
                {
                    Log(string.Format("PlayStatus:ResetPlayStatus() status={0}", mCurStatus.ToString()), false);
                    QYIVGInteractCenterModule.PlayStatus ps = mCurStatus;
                    mCurStatus = ps.mNextPlayStatus;
                    FreeStatus(ps);
                }
            }
            mCurStatus = null;
        }
        
        /// <summary>
        /// Shows the resume toast only before the first OnStarted; startPos is formatted by
        /// GetTimeText.
        /// </summary>
        public void CheckHistoryTipsIVG(int startPos)
        {
            if (mOnStarted)
            {
                return;
            }

            string resumeTip = string.Format("即将从{0}处进行续播", YK_VideoMoudleTools.GetTimeText(startPos));
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "CheckHistoryTips() In InteractMode:" + resumeTip);
            new Toast(YKPageType.YKVideoPlayPage).Show(resumeTip);
        }

        /// <summary>
        /// tvId 0 keeps the previous block. Any other id clears it first, so an id with no matching
        /// block, or missing index data, leaves it null.
        /// </summary>
        private void RefreshCurPlayBlock(long tvId)
        {
            if (tvId == 0)
            {
                return;
            }
            mCurPlayBlock = null;
            if (CurIndexFileData != null)
            {
                mCurPlayBlock = CurIndexFileData.FindPlayBlockWithFileName(tvId.ToString());
            }
        }

        /// <summary>
        /// Frees every node after ps but leaves ps.mNextPlayStatus pointing at the freed node; both
        /// callers overwrite that link right away.
        /// </summary>
        private void ResetAfterStatus(QYIVGInteractCenterModule.PlayStatus ps)
        {
            if (ps == null)
            {
                Log("PlayStatus:ResetAfterStatus() PlayStatus is null", false);
                return;
            }
            ps = ps.mNextPlayStatus;
            while (ps != null)
            {
                var next = ps.mNextPlayStatus;
                FreeStatus(ps);
                ps = next;
            }
        }

        /// <summary>
        /// Reuses a pooled node when there is one and sets its type, ids, url and start position.
        /// </summary>
        private QYIVGInteractCenterModule.PlayStatus GetNewStatus(QYIVGInteractCenterModule.PlayStatus.TYPE type, long albumid, long tvid, string url, long startposition)
        {
            Log(string.Format("PlayStatus:GetNewStatus() type={0},albumid={1},tvid={2},url={3},pos={4}", type, albumid, tvid, url, startposition), false);
            QYIVGInteractCenterModule.PlayStatus p = null;
            if (this.mFreeStatus.Count == 0)
            {
                p = new QYIVGInteractCenterModule.PlayStatus();
            }
            else
            {
                p = this.mFreeStatus[0];
                this.mFreeStatus.RemoveAt(0);
            }

            p.mType = type;
            p.mAlbumId = albumid;
            p.mTvId = tvid;
            p.mUrl = url;
            p.mStartPosition = startposition;
            return p;
        }

        /// <summary>
        /// Advances the chain to the node matching the started video. Example: with chain A→B→C,
        /// starting B frees A, makes B the head and pushes C to the player. If no node matches, the
        /// whole chain is freed and a fresh head is made: Normal for a non-zero tvid, CutScene for
        /// tvid 0. Nothing is queued in that case.
        /// </summary>
        private void OnMoveToNextStatus(long albumid, long tvid, string url, long startposition)
        {
            QYIVGInteractCenterModule.PlayStatus ps = this.mCurStatus;
            // psnext is read before FreeStatus resets ps, so the walk never follows a reset link.
            for (QYIVGInteractCenterModule.PlayStatus psnext = ps; ps != null && !ps.SameStatus(tvid, url); ps = psnext)
            {
                psnext = ps.mNextPlayStatus;
                this.FreeStatus(ps);
            }
            this.mCurStatus = ps;
            if (this.mCurStatus == null)
            {
                Log("PlayStatus::OnMoveToNextStatus:mCurStatus is Null Need to create CurStatus", false);
                QYIVGInteractCenterModule.PlayStatus.TYPE type = (tvid != 0L) ? QYIVGInteractCenterModule.PlayStatus.TYPE.Normal : QYIVGInteractCenterModule.PlayStatus.TYPE.CutScene;
                ps = this.GetNewStatus(type, albumid, tvid, url, startposition);
                this.mCurStatus = ps;
                return;
            }
            if (this.TriggerSetNextStatus(this.mCurStatus))
            {
                Log(string.Format("PlayStatus:OnMoveToNextStatus:to next play:{0}", this.mCurStatus.mNextPlayStatus.ToString()), false);
            }
            else
            {
                Log("PlayStatus:OnMoveToNextStatus:Has no next play status.", false);
            }
        }

        /// <summary>
        /// Replaces everything after the head with one Normal node at position 0 for tvId. It does
        /// not push it to the player, and mCurStatus must be non-null because it is dereferenced.
        /// </summary>
        public void SetNextVideo(long tvId)
        {
            Log("SetNextVideo:tvId: " + tvId);
            QYIVGInteractCenterModule.PlayStatus ps = this.GetNewStatus(QYIVGInteractCenterModule.PlayStatus.TYPE.Normal, AlbumId, tvId, string.Empty, 0L);
            this.ResetAfterStatus(this.mCurStatus);
            this.mCurStatus.mNextPlayStatus = ps;
        }

        /// <summary>
        /// Returns true whenever ps has a next node. A CutScene next node is only logged, while any
        /// other node is sent to the player with the url "EMPTY" and its own album, tvid and start
        /// position.
        /// </summary>
        private bool TriggerSetNextStatus(QYIVGInteractCenterModule.PlayStatus ps, bool switchnow = true)
        {
            if (ps == null)
            {
                Log("PlayStatus:TriggetNextStatus() PlayStatus is null", true);
                return false;
            }
            if (ps.mNextPlayStatus == null)
            {
                Log("PlayStatus:TriggetNextStatus() PlayStatus Next is null", false);
                return false;
            }
            QYIVGInteractCenterModule.PlayStatus next = ps.mNextPlayStatus;

            if (next.mType == QYIVGInteractCenterModule.PlayStatus.TYPE.CutScene)
            {
                Log("PlayStatus:TriggetNextStatus() IVGSetNextLocalPlay cut scene.", false);
            }
            else
            {
                Log(string.Format("PlayStatus:TriggetNextStatus() IVGSetNextVodPlay to {0}.", next.ToString()), false);
                mVideoInterface.IVGSetNextVodPlay(next.mAlbumId, next.mTvId, "EMPTY", next.mStartPosition);
            }
            return true;
        }

        /// <summary>
        /// Null is ignored. The node is reset before it is pooled, so reused nodes start clean
        /// apart from what GetNewStatus sets.
        /// </summary>
        private void FreeStatus(QYIVGInteractCenterModule.PlayStatus ps)
        {
            if (ps == null)
            {
                return;
            }
            Log(string.Format("PlayStatus:FreeStatus() status={0}", ps.ToString()), false);
            ps.ResetStatus();
            this.mFreeStatus.Insert(0, ps);
        }

        public void OnPlayNext(long albumId, long tvId, string url)
        {
            /*
             * 交互视频切换时 会自动将上一个视频暂停
             * IVG组件会在播放开始时检查 onPaused 停止播放
             * 组件工程在清退迭代 没有办法兼容 检查时机 & 判断条件 只好在这里先一步判断是否暂停
             */
            mIsNeedOnStartedPause = false;

            Log(string.Format("Video OnPlayNext() albumId={0},tvId={1},url={2},onstartedTvId={3},mAutoToNextVideo={4}", albumId, tvId, url, onstartedTvId, mAutoToNextVideo));
            // The pause carries over only when playback is paused and the switch is between two
            // different videos, neither of which is the guide or end video. The ids are compared
            // as strings.
            if (onPaused)
            {
                if (tvId != onstartedTvId &&
                    tvId.ToString() != GetInteractGuideVideoId &&
                    tvId.ToString() != GetInteractEndVideoId &&
                    onstartedTvId.ToString() != GetInteractGuideVideoId &&
                    onstartedTvId.ToString() != GetInteractEndVideoId)
                {
                    mIsNeedOnStartedPause = true;
                }
            }

            // Reports the switch to statistics ("5" after an auto switch, "2" otherwise) and
            // clears the auto flag so only this one switch counts as auto.
            if (tvId != 0U)
            {
                mVideoInterface.RefreshStatistic(tvId.ToString(), mAutoToNextVideo ? "5" : "2");
                SetVVAuto(false);
            }
        }

        public void OnVideoProgressMoreFrequent(long tvId, long videoProgress)
        {
            // Only NORMAL and DEFAULT blocks are held back from their last 2000. Example: duration
            // 60000 and progress 58500 pause playback, broadcast progress 58000 and tell the play
            // page to show the console.
            if (IsCurNormalVideo())
            {
                long dontShowEndMenuTime = mDuration - preEndTime;

                if (videoProgress >= dontShowEndMenuTime)
                {
                    Log("OnVideoProgressMoreFrequent pause");

                    videoProgress = dontShowEndMenuTime;
                    mVideoInterface.Pause();
                    VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged, new EppyTuple<brariVio.VideoInfoStatus, object>(brariVio.VideoInfoStatus.ProgressChange, videoProgress));
                    IYKPage ykpage = YKPageManager.GetInstance().GetYKPage<YKVideoPlayPage>(YKPageType.YKVideoPlayPage);
                    ykpage.SendMessageToCacheView(new UIMessageData(MessageKey.ShowConsole, null));
                }
            }

            Log(string.Format("OnVideoProgress() GetMode={0},tvId={1},progress={2},subtype={3},curpos={4}",
                    GetMode, tvId, videoProgress, GetSubInteractType, mcurTvIdPlayCurPosition));

            // Non-positive progress keeps the last known position.
            this.mcurTvIdPlayCurPosition = (videoProgress > 0) ? videoProgress : this.mcurTvIdPlayCurPosition;
        }

        public void OnStarted(long albumid, long tvid, string url, long startposition, int duration)
        {
            // The block must be refreshed first so that GetPlayBlockForCat and IsCurNormalVideo in
            // the steps below see the video that just started.
            RefreshCurPlayBlock(tvid);
            mOnStarted = true;
            onPaused = false;
            mSetToEndTime = 0L;
            onstartedTvId = tvid;
            Log(string.Format("Video OnStarted() albumId={0},tvId={1},url={2},startPosition={3},status={4},VideoQpId={5},mNeedSkipToNextStatus={6},duration={7},mIsNeedOnStartedPause={8}",
                albumid, tvid, url, startposition, mStatusData.mStatus, mStatusData.videoId, mNeedSkipToNextStatus, duration, mIsNeedOnStartedPause));

            mMainPlayBlock = CurIndexFileData.FindPlayBlockWithFileName(GetMainVideoId);
            mcurTvIdPlayCurPosition = startposition;
            mDuration = duration;
            // Updates the guide toast and map UI from the new block before the play page is told
            // the interactive video started.
            OnStartInteractiveStatus(albumid, tvid, url, startposition);
            UIMessageData msg = new UIMessageData(MessageKey.InterctiveVideoStarted, null);
            IYKPage ypage = YKPageManager.GetInstance().GetYKPage<YKVideoPlayPage>(YKPageType.YKVideoPlayPage);
            ypage.SendMessageToCacheView(msg);
            mStatusData.mWaitForSeek = false;
            // The first start creates the chain head. Later starts advance the chain unless a
            // restart of the same video set mNeedSkipToNextStatus.
            if (this.mCurStatus == null)
            {
                QYIVGInteractCenterModule.PlayStatus.TYPE type = (tvid != 0L) ? QYIVGInteractCenterModule.PlayStatus.TYPE.Normal : QYIVGInteractCenterModule.PlayStatus.TYPE.CutScene;
                QYIVGInteractCenterModule.PlayStatus ps = this.GetNewStatus(type, albumid, tvid, url, startposition);
                this.mCurStatus = ps;
            }
            else if (!this.mNeedSkipToNextStatus)
            {
                this.OnMoveToNextStatus(albumid, tvid, url, startposition);
            }
            else
            {
                Log("PlayStatus:mNeedSkipToNextStatus just skip current status.", false);
            }
            this.mNeedSkipToNextStatus = false;
            Log(string.Format("PlayStatus:CurStatus={0}", this.mCurStatus.ToString()), false);
            //增加引导视频问题
            if(string.Equals("GUIDE", GetPlayBlockForCat.type))
            {
                long tvId = Util.TryParseLong(GetInteractMainVideoIdOrEnterVideoId);
                QYIVGInteractCenterModule.PlayStatus ps = this.GetNewStatus(QYIVGInteractCenterModule.PlayStatus.TYPE.Normal, AlbumId, tvId, string.Empty, 0L);
                this.ResetAfterStatus(this.mCurStatus);
                this.mCurStatus.mNextPlayStatus = ps;
                SetVVAuto(true);
                this.TriggerSetNextStatus(this.mCurStatus);
            }
            // Cut scenes get NoRelaxControl and all other statuses get RelaxControl; the start
            // position is scaled by 0.001 for the block search.
            if (mCurStatus.mType == QYIVGInteractCenterModule.PlayStatus.TYPE.CutScene)
            {
                mVideoInterface.SetIVGRelaxControlType(IVGRelaxControlType.NoRelaxControl);
                HideInteractBlockUI();
            }
            else
            {
                IXVAFENIndexPlayBlock playBlock = CurIndexFileData.FindPlayBlockWithFileName(tvid.ToString());
                this.ExecuteSearchBlock(playBlock, (float)startposition * 0.001f);
                mVideoInterface.SetIVGRelaxControlType(IVGRelaxControlType.RelaxControl);
            }
            mStatusData.mFirstStart = false;
            // Applies the pause decided in OnPlayNext after all start handling, so the new video
            // starts and then stops.
            if (mIsNeedOnStartedPause)
            {
                mVideoInterface.Pause();
            }
        }

        public void OnPaused()
        {
            Log(string.Format("Video OnPaused() video:{0}", onstartedTvId));
            // Read by OnPlayNext and OnPrepared; OnResume and OnStarted clear it.
            onPaused = true;
        }

        public void OnResume()
        {
            Log(string.Format("Video OnResume() video:{0}", onstartedTvId));
            onPaused = false;
        }

        /// <summary>
        /// For NORMAL or DEFAULT blocks it shows the map play bar and broadcasts VideoSetNextSuc
        /// with the tvId string. Any other block type hides the map and problem views. The first
        /// normal video also starts the one-time guide toast.
        /// </summary>
        private void OnStartInteractiveStatus(long albumId, long tvId, string url, long startPosition)
        {
            if (!mShowGuideToast && IsCurNormalVideo())
            {
                YKRootReference.Ins.StartCoroutine(ShowGuideToast());
                mShowGuideToast = true;
            }

            Log(string.Format("OnStartInteractiveStatus::tvId:{0} type:{1}", tvId, GetPlayBlockForCat.type));
            if (IsCurNormalVideo())
            {
                Log("OnStartInteractiveStatus:ShowMap");
                YKViewManager.GetInstance().OpenView(YKViewType.InteractionMapPlayBarView, null);
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged, new EppyTuple<brariVio.VideoInfoStatus, object>(brariVio.VideoInfoStatus.VideoSetNextSuc, tvId.ToString()));
                return;
            }
            else
            {
                Log("OnStartInteractiveStatus:HideMap");
                YKViewManager.GetInstance().HideView(YKViewType.InteractionMapPlayBarView);
                YKViewManager.GetInstance().HideView(YKViewType.InteractionProblemView);
            }
        }

        /// <summary>
        /// Waits one frame before showing the toast.
        /// </summary>
        IEnumerator ShowGuideToast()
        {
            yield return null;
            new Toast(YKPageType.None).Show("点击空白处，查看你的任务");
        }

        /// <summary>
        /// Called before a restart: re-playing the video that already started makes the coming
        /// OnStarted keep the current head, and any other id clears the flag.
        /// </summary>
        public void OnRestartPlayCurrentTvId(long tvid)
        {
            if (this.onstartedTvId == tvid)
            {
                Log(string.Format("OnRestartPlayCurrentTvId() set mNeedSkipStart to true tvid={0} has started.", tvid));
                this.mNeedSkipToNextStatus = true;
                return;
            }
            Log(string.Format("OnRestartPlayCurrentTvId() not set mNeedSkipToNextStatus to true tvid={0} hasn't started pretvid={1}", tvid, this.onstartedTvId));
            this.mNeedSkipToNextStatus = false;
        }

        public void DoReStartVideoSDKPrepareMovie()
        {
            YKViewManager.GetInstance().HideView(YKViewType.InteractionMapPlayBarView);
        }

        /// <summary>
        /// tvId 0 does not mark the status as waiting for a seek.
        /// </summary>
        public void OnSeekStarted(long tvId, long seekPos)
        {
            Log(string.Format("Video OnSeekStarted() tvId={0},seekPos={1}", tvId, seekPos));
            if (tvId != 0L)
            {
                this.mStatusData.mWaitForSeek = true;
            }
        }

        public void OnSeekEnded(long tvId, long seekPos)
        {
            Log(string.Format("Video OnSeekEnded() tvId={0}, seekPos={1}", tvId, seekPos));
            // Rejected seeks leave both mWaitForSeek and the stored position unchanged.
            if (seekPos < 0L || tvId == 0L)
            {
                Log("Video OnSeekEnded() seekPos is Less than Zero or tvId is null", true);
                return;
            }
            this.mStatusData.mWaitForSeek = false;

            this.mcurTvIdPlayCurPosition = seekPos;
        }

        /// <summary>
        /// Resumes the player if it was paused; onPaused itself stays set until OnResume or
        /// OnStarted.
        /// </summary>
        public void OnPrepared(long albumId, long tvId, string url)
        {
            Log(string.Format("Video OnPrepared() albumId={0},tvId={1},url={2}", albumId, tvId, url));
            RefreshCurPlayBlock(tvId);
            if (onPaused)
            {
                mVideoInterface.Resume();
            }
        }

        public void OnError(long albumId, long tvId, string url)
        {
            Log(string.Format("Video OnError() albumId={0},tvId={1},url={2}", albumId, tvId, url), true);
            this.mSetToEndTime = 0;
            // A failed cut scene (tvId 0 with a url) advances the chain past it at position 0;
            // RefreshCurPlayBlock then does nothing for tvId 0.
            if (tvId == 0L && !string.IsNullOrEmpty(url))
            {
                this.OnMoveToNextStatus(albumId, tvId, url, 0L);
            }
            RefreshCurPlayBlock(tvId);
        }

        public void OnComplete(long tvId)
        {
            Log(string.Format("Video OnComplete() video={0}", tvId));
        }

        /// <summary>
        /// Closes the map and problem views, then uploads the watch history.
        /// </summary>
        public void OnIVGStopQuitPlay(long albumId, long tvId, string url)
        {
            Log(string.Format("Video OnIVGStopQuitPlay() albumId={0},tvId={1}.url={2}", albumId, tvId, url));
            YKViewManager.GetInstance().CloseView(YKViewType.InteractionMapPlayBarView);
            YKViewManager.GetInstance().CloseView(YKViewType.InteractionProblemView);
            UpLoadHistory();
        }

        /// <summary>
        /// The default retryCount of 1 allows two requests in total: a failure at 1 retries at 0,
        /// and a failure at 0 reaches -1 and logs "Fail". Nothing is sent before the first
        /// OnStarted.
        /// </summary>
        private void UpLoadHistory(int retryCount = 1)
        {
            if (!mOnStarted)
            {
                return;
            }
            if (retryCount < 0)
            {
                Log("UpLoadHistory() Fail", true);
                return;
            }
            VRHistoryRecord param = new VRHistoryRecord();
            // An ENDING block that has played to its threshold records the guide video id with
            // progress 1000. Otherwise the current video is recorded at the last position, or at
            // 1000 when that position is 0.
            if (string.Equals(GetPlayBlockForCat.type, "ENDING")
                && IsCurVideoPlayOver())
            {
                param.subId = Util.TryParseLong(GetInteractGuideVideoId);
                param.progress = 1000;
            }
            else
            {
                param.subId = Util.TryParseLong(GetCurPlayVideoId);
                param.progress = mcurTvIdPlayCurPosition == 0 ? 1000 : (int)mcurTvIdPlayCurPosition;
            }
            Log(string.Format("UpLoadHistory() param.subId:{0} progress:{1}", param.subId, param.progress));
            uint requestToken = ProxyServer.Inst.GetToken();
            // The history is filed under the parsed main video id.
            ProxyServer.Inst.PrepareUpRecordHistory(requestToken, Util.TryParseLong(GetMainVideoId), param, delegate (uint token, int status)
            {
                // Replies carrying a different token are ignored; each retry takes a new token.
                if (requestToken == token)
                {
                    if (status == 0)
                    {
                        Log("UpLoadHistory() success");
                    }
                    else
                    {
                        UpLoadHistory(--retryCount);
                    }
                }
            });
        }

        /// <summary>
        /// Refuses, leaving newProgress untouched, while the cut-scene black screen shows. For
        /// normal videos targets past the threshold are clamped: duration 60000 and input 59000
        /// give newProgress 58000 and false.
        /// </summary>
        public bool CanSetTargetProgress(long inputProgress, ref long newProgress, bool step)
        {
            if (YKPanoramaCutScene.Ins.IsShowingCutSceneBlack())
            {
                return false;
            }

            bool result = true;
            newProgress = inputProgress;

            if (IsCurNormalVideo())
            {
                long dontShowEndMenuTime = mDuration - preEndTime;

                if (inputProgress >= dontShowEndMenuTime)
                {
                    newProgress = dontShowEndMenuTime;
                    result = false;
                }
            }

            Log(string.Format("CanSetTargetProgress() GetMode={0},inputProgress={1},newProgress={2},canStep={3}",
                GetMode, inputProgress, newProgress, result));

            return result;
        }

        /// <summary>
        /// NORMAL and DEFAULT count as normal; an unresolved block's type matches neither.
        /// </summary>
        private bool IsCurNormalVideo()
        {
            if (string.Equals(GetPlayBlockForCat.type, "NORMAL")
                || string.Equals(GetPlayBlockForCat.type, "DEFAULT"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The threshold is 100 earlier than the clamp point: duration 60000 gives 57900, so a
        /// video clamped at 58000 counts as played over.
        /// </summary>
        public bool IsCurVideoPlayOver()
        {
            if (mcurTvIdPlayCurPosition >= mDuration - preEndTime - 100)
            {
                return true;
            }

            return false;
        }

        public void SetVVAuto(bool auto)
        {
            mAutoToNextVideo = auto;
        }

        /// <summary>
        /// Shuts down the script, init and record modules in that order, skipping any that are
        /// null.
        /// </summary>
        public void ShutDown()
        {
            if (mScriptModule != null)
            {
                mScriptModule.ShutDown();
            }
            if (mInitModule != null)
            {
                mInitModule.ShutDown();
            }
            if (mRecordModule != null)
            {
                mRecordModule.ShutDown();
            }
        }

        public void OnIVGInteractiveBackToPast(QYIVGUIMessageDefine.StoryGraphNodeUIMsg node)
        {
        }

        public string GetXValuesString()
        {
            return string.Empty;
        }


        private void HideInteractBlockUI()
        {
        }

        private void ExecuteSearchBlock(IXVAFENIndexPlayBlock playBlock, float fPlayTime)
        {
        }

        public IXVAFENProtocolInteractFileData GetCurInteractFileData
        {
            get
            {
                return null;
            }
        }

        public IXVAFENIndexInteractBlock GetInteractBlock
        {
            get
            {
                return null;
            }
        }
    }
}
