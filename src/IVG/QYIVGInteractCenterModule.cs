/*
 * Runs an interactive branching video session: it loads an index of play blocks and interact
 * blocks, reacts to player callbacks (started, progress, seek, error, next) and decides when to
 * show choice UI and which video to queue next. The playback order is a linked chain of pooled
 * PlayStatus nodes that starts at mCurStatus. TriggerSetNextStatus hands only the node after the
 * current one to the video interface, and OnStarted and OnMoveToNextStatus advance the chain when
 * the player reports a new video. Button and control actions go through ExecuteAction, which
 * branches on ExploreMode versus AlbumMode. In AlbumMode most transitions also upload a progress
 * record built from the index file, the X values and the mCurActivePaths history.
 * SetVideoInterface and a loaded index file are needed before most callbacks, because GetMode,
 * AlbumId and the block lookups dereference them.
 */
using Newtonsoft.Json;
using ValleTra;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
using ValleTra.YKUI;
using UnityEngine.Video;
using System.Runtime.InteropServices;
using IVG.Protocol;
using IVG;
using static ValleTra.DordatorVideo;
using Newtonsoft.Json.Serialization;
using DORDATOR.Interactive;
using galriLia;

namespace IVG
{
    /// <summary>
    /// Acts both as the executer for button and control actions and as the center interface that
    /// the player and UI query. The helper modules below are created once with the instance;
    /// MakeInitInteractVideo wires them together again for each new session.
    /// </summary>
    public class QYIVGInteractCenterModule : IVGInteractExecuter, IVGInteractCenterInterface
    {
        /// <summary>
        /// Evaluates block, button and action conditions and holds the X values. BuildCommonParmas
        /// copies those values into each upload, and an AlgorithmX action also pushes them to the
        /// debug overlay.
        /// </summary>
        private QYIVGXModule mXModule = new QYIVGXModule();
        private QYIVGInteractUIModule mInteractUIModule = new QYIVGInteractUIModule();
        private QYIVGInitModule mInitModule = new QYIVGInitModule();
        /// <summary>
        /// Holds the index file data. GetMode, the file name and version getters and the cut-scene
        /// path all read through it, so it must hold an index before any of them is used.
        /// </summary>
        private QYIVGScriptModule mScriptModule = new QYIVGScriptModule();
        private QYIVGRecordModule mRecordModule = new QYIVGRecordModule();
        private QYIVGStatisticModule mStatistic = new QYIVGStatisticModule();
        private IVG.Protocol.IXVAFENProtocolAdapterCenter mAdapterCenter = new IVG.Protocol.IXVAFENProtocolAdapterCenter();
        /// <summary>
        /// Set by OnStarted and cleared by ResetCenterModule. CheckHistoryTipsIVG shows its resume
        /// toast only while this is still false, that is, before the first video of the session has
        /// started.
        /// </summary>
        private bool mOnStarted = false;
        /// <summary>
        /// Position in milliseconds at which the current video was told to end after an interact
        /// switch. In AlbumMode the progress handler forces the switch once playback passes it by
        /// 1000 ms. OnStarted and OnError set it back to 0, which turns that check off.
        /// </summary>
        private long mSetToEndTime = 0;
        /// <summary>
        /// Outcome of the last block search. CannotFindValidNext is set when ExecuteSearchBlock
        /// found nothing; WeHaveSomethingToWait is set when an ExploreMode interact block or a
        /// play-block switch was queued. NeedResponseCompleteToNextIVG treats WeHaveSomethingToWait
        /// as pending work.
        /// </summary>
        public enum CenterStatus
        {
            None,
            CannotFindValidNext,
            WeHaveSomethingToWait,
        }

        /// <summary>
        /// Per-session flags that ResetCenterModule clears. mFirstStart stays true until the end of
        /// the first OnStarted, which lets OnStartInteractiveStatus tell the first start of a
        /// session apart from later ones.
        /// </summary>
        public class CenterStatusData
        {
            public CenterStatus mStatus;
            public string videoId = string.Empty;
            public bool mWaitForSeek;
            public bool mFirstStart = true;
            public CenterStatusData()
            {

            }
            public void ResetData()
            {
                mStatus = CenterStatus.None;
                videoId = string.Empty;
                mWaitForSeek = false;
                mFirstStart = true;
            }
        }

        public CenterStatusData mStatusData = new CenterStatusData();

        /// <summary>
        /// One node of the playback chain; mNextPlayStatus links to the video expected after this
        /// one. Nodes come from and go back to the mFreeStatus pool, so a node must not be used
        /// after FreeStatus, which resets it.
        /// </summary>
        public class PlayStatus
        {
            public enum TYPE
            {
                InValid,
                Normal,
                CutScene,
                Insert,
                MultiView,
            }

            public TYPE mType;
            public long mAlbumId;
            public long mTvId;
            public string mUrl;
            public long mStartPosition;
            public PlayStatus mNextPlayStatus;
            public PlayStatus()
            {

            }
            /// <summary>
            /// Used only for logging the chain and each queued node.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("mtype={0},tvId={1},albumId={2},mUrl={3},start={4}", mType, mTvId, mAlbumId, mUrl, mStartPosition);
                return sb.ToString();
            }
            /// <summary>
            /// Matches a node against a player callback by tvId and url together. A cut-scene node
            /// has tvId 0 and the local file path as url, while nodes queued by the switch helpers
            /// have a real tvId and an empty url.
            /// </summary>
            public bool SameStatus(long tvid, string url)
            {
                if (mTvId == tvid && mUrl.Equals(url))
                {
                    return true;
                }
                return false;
            }
            /// <summary>
            /// Clears the node before it goes into the pool. Dropping mNextPlayStatus keeps a
            /// pooled node from still pointing into a live chain.
            /// </summary>
            public void ResetStatus()
            {
                mType = TYPE.InValid;
                mUrl = string.Empty;
                mAlbumId = mTvId = 0;
                mStartPosition = 0;
                mNextPlayStatus = null;
            }
        }

        private string mCenterFolder = string.Empty;
        /// <summary>
        /// Starts true and is changed only by LoadInteractFileTest. It becomes false when the index
        /// JSON yields no object or when the adapter rejects the data.
        /// </summary>
        private bool mValidInteractVideo = true;
        /// <summary>
        /// Head of the playback chain, the node for the video now playing. It is null before the
        /// first OnStarted and after ResetPlayStatus, and the switch helpers dereference it, so
        /// they assume a video has started.
        /// </summary>
        private PlayStatus mCurStatus = null;
        /// <summary>
        /// Pool of reset nodes. GetNewStatus takes from index 0 and FreeStatus inserts at index 0,
        /// so the node freed most recently is reused first.
        /// </summary>
        private List<PlayStatus> mFreeStatus = new List<PlayStatus>();
        /// <summary>
        /// Set by OnRestartPlayCurrentTvId when the player restarts the video that already started.
        /// The next OnStarted then keeps mCurStatus instead of advancing the chain, and clears the
        /// flag.
        /// </summary>
        private bool mNeedSkipToNextStatus = false;
        /// <summary>
        /// Switch action picked from the current play block's end actions. The AlbumMode branch of
        /// ExecuteSearchBlock reads it right after it is set.
        /// </summary>
        private IVG.Protocol.VELVIVIKPlayBlockSwitchVideoAction mPlayBlockEndAction = null;
        /// <summary>
        /// Interact block chosen by the latest search for the current play block, or null when none
        /// applies. The progress handler, the seek limits, the UI and the uploads all depend on it.
        /// </summary>
        private IVG.Protocol.IXVAFENIndexInteractBlock mCurInteractBlock = null;
        /// <summary>
        /// Adapted interact file for mCurInteractBlock. GetInteractFileData also uses it as a
        /// one-entry cache keyed by interact block id.
        /// </summary>
        private IVG.Protocol.IXVAFENProtocolInteractFileData mCurInteractFileData = null;
        /// <summary>
        /// Play block whose file name equals the tvId reported by the player; RefreshCurPlayBlock
        /// updates it on prepare, start and error.
        /// </summary>
        private IVG.Protocol.IXVAFENIndexPlayBlock mCurPlayBlock = null;
        private IVG.Protocol.IXVAFENIndexPlayBlock mMainPlayBlock = null;
        public QYIVGInteractCenterModule()
        {
        }
        /// <summary>
        /// Starts a new session. It clears all state, gives the statistic module this center, links
        /// the script module to the adapter, wires the script, X and record modules into the init
        /// module, and then starts the init request. Results are reported through callBack.
        /// </summary>
        public void MakeInitInteractVideo(uint token, string version, string mainTvId, Action<QYIVGInitModule.InitStep, object> callBack)
        {
            Log(string.Format("MakeInitInteractVideo token={0},version={1},mainTvId={2}", token, version, mainTvId), false);
            ResetCenterModule();
            mStatistic.SetCenterInterface(this);
            mScriptModule.InitScriptModule(mAdapterCenter);
            mInitModule.InitModule(mScriptModule, mXModule, mRecordModule, null);
            mInitModule.StartMakeRequest(token, version, mainTvId, callBack, IVG.Protocol.IXVAFENInteractMode.None);
        }
        /// <summary>
        /// Returns the module to its state before any session. ResetPlayStatus runs last and
        /// returns every chain node to the pool, so later GetNewStatus calls reuse them instead of
        /// allocating new ones.
        /// </summary>
        private void ResetCenterModule()
        {
            mCurBlockAction = null;
            mCurInteractBlock = null;
            mCurInteractFileData = null;
            mPlayBlockEndAction = null;
            mMainPlayBlock = null;
            mNeedSkipToNextStatus = false;
            mOnStarted = false;
            mcurTvIdPlayCurPosition = 0;
            preProgressTime = 0;
            preProgressTVId = 0;
            onstartedTvId = 0;
            mSetToEndTime = 0;
            mButtons.Clear();
            mCtrls.Clear();
            mStatusData.ResetData();
            ResetPlayStatus();
        }
        public IVGStatisticInterface GetIVGStatisticInterface
        {
            get
            {
                return mStatistic;
            }
        }
        public IVGBlackCatResourceInterface GetBlackCatResourceInterface
        {
            get
            {
                // No resource interface is provided here; callers receive null.
                return null;
            }
        }
        public string GetXValuesString()
        {
            if(mXModule != null)
            {
                return mXModule.GetXValuesString;
            }
            return string.Empty;
        }
        private IVGVideoInterface mVideoInterface;

        /// <summary>
        /// Runs every action of the button in list order. A button with several actions can, for
        /// example, update X values and then switch video. btn and btn.mActions must be non-null.
        /// </summary>
        public void ExecuteAction(IVG.Protocol.IXVAFENInteractButton btn, bool autoSelect = false)
        {
            List<IVG.Protocol.IXVAFENInteractBaseAction> list = btn.mActions;
            for (int i = 0; i < list.Count; ++i)
            {
                ExecuteAction(list[i], autoSelect);
            }
        }
        /// <summary>
        /// Returns the first control typed CountDown that also casts to the countdown class. An
        /// entry with that type but another class is skipped and the search goes on. A null list
        /// gives null.
        /// </summary>
        public IVG.Protocol.IXVAFENProtocolInteractCtrlCountDown FindCountDownCtrl(List<IVG.Protocol.IXVAFENProtocolBaseInteractCtrl> src)
        {
            if (src == null) return null;
            for (int i = 0; i < src.Count; ++i)
            {
                if (src[i].CtrlType() == IVG.Protocol.IXVAFENInteractCtrlType.CountDown)
                {
                    IVG.Protocol.IXVAFENProtocolInteractCtrlCountDown countDown = src[i] as IVG.Protocol.IXVAFENProtocolInteractCtrlCountDown;
                    if(countDown != null)
                    {
                        return countDown;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Unlike FindCountDownCtrl, this returns at the first control typed Player, even if the
        /// cast gives null, so later Player entries are never examined.
        /// </summary>
        public IVG.Protocol.IXVAFENProtocolInteractCtrlPlayer FindPlayerCtrl(List<IVG.Protocol.IXVAFENProtocolBaseInteractCtrl> src)
        {
            if (src == null) return null;
            for (int i = 0; i < src.Count; ++i)
            {
                if (src[i].CtrlType() == IVG.Protocol.IXVAFENInteractCtrlType.Player)
                {
                    IVG.Protocol.IXVAFENProtocolInteractCtrlPlayer player = src[i] as IVG.Protocol.IXVAFENProtocolInteractCtrlPlayer;
                    return player;
                }
            }
            return null;
        }
        /// <summary>
        /// Called when the countdown runs out. The default button, or else the first button, is
        /// executed as an automatic choice. Only when no button exists do the countdown control's
        /// own actions run, also marked as automatic.
        /// </summary>
        public void OnCountDownCtrlOver(List<IVG.Protocol.IXVAFENInteractButton> buttons, IVG.Protocol.IXVAFENProtocolInteractCtrlCountDown countDown)
        {
            IVG.Protocol.IXVAFENInteractButton defaultButton = FilterDefaultButton(buttons);
            if (defaultButton != null)
            {
                ExecuteAction(defaultButton, true);
                return;
            }
            ExecuteCtrl(countDown, true);
        }

        /// <summary>
        /// Runs the action list of a CountDown or Player control. Only these two control types
        /// supply an action list here.
        /// </summary>
        public void ExecuteCtrl(IVG.Protocol.IXVAFENProtocolBaseInteractCtrl ctrl, bool autoSelect = false)
        {
            if (ctrl == null) return;
            List<IVG.Protocol.IXVAFENInteractBaseAction> actionList = null;
            if (ctrl.CtrlType() == IVG.Protocol.IXVAFENInteractCtrlType.CountDown)
            {
                Log(string.Format("Execute CTRL CountDown Action List"), false);
                IVG.Protocol.IXVAFENProtocolInteractCtrlCountDown countDown = ctrl as IVG.Protocol.IXVAFENProtocolInteractCtrlCountDown;
                actionList = countDown.mActions;
            }
            else if (ctrl.CtrlType() == IVG.Protocol.IXVAFENInteractCtrlType.Player)
            {
                Log(string.Format("Execute CTRL Player Action List"), false);
                IVG.Protocol.IXVAFENProtocolInteractCtrlPlayer player = ctrl as IVG.Protocol.IXVAFENProtocolInteractCtrlPlayer;
                actionList = player.mActions;
            }
            for (int i = 0; i < actionList.Count; ++i)
            {
                ExecuteAction(actionList[i], autoSelect);
            }
        }        
        /// <summary>
        /// Picks the first button with mIsDefault set. If none is set, it falls back to buttons[0].
        /// A null or empty list gives null, which makes OnCountDownCtrlOver fall through to the
        /// countdown's actions.
        /// </summary>
        private IVG.Protocol.IXVAFENInteractButton FilterDefaultButton(List<IVG.Protocol.IXVAFENInteractButton> buttons)
        {
            IVG.Protocol.IXVAFENInteractButton defaultButton = null;
            if (buttons == null)
            {
                defaultButton = null;
            }
            else
            {
                foreach (IVG.Protocol.IXVAFENInteractButton btn in buttons)
                {
                    if (btn.mIsDefault)
                    {
                        defaultButton = btn;
                        break;
                    }
                }
                if (defaultButton == null && buttons.Count > 0)
                {
                    defaultButton = buttons[0];
                    Log("[Warnning]FilterDefaultButton() Only One Button Just Select First One As Default.", false);
                }
            }
            return defaultButton;
        }
        /*
        From IVGInteractExecuter
        */
        public void ExecuteAction(IVG.Protocol.IXVAFENInteractBaseAction action, bool autoSelect)
        {
            // Dispatches one action by type. Switch actions must first pass
            // CheckIfActionMeetValid; in ExploreMode they go through the cut-scene path, and in
            // AlbumMode they queue the next video and upload the choice. Remove hides the UI and
            // resumes; Play and Pause drive the player; AlgorithmX updates the X values. Any other
            // type is only logged.
            if (action == null)
            {
                Log(string.Format("ExecuteAction Mode={0} Action is Null", GetMode), true);
                return;
            }
            Log(string.Format("ExecuteAction {0}, Mode={1},autoselect={2}", action.ToString(), GetMode, autoSelect), false);
            if (action.ActionType() == IXVAFENInteractActionType.SwitchVideo || action.ActionType() == IXVAFENInteractActionType.ConditionSwitchVideo)
            {
                if (CheckIfActionMeetValid(action))
                {
                    IVG.Protocol.IXVAFENInteractSwitchVideoAction switchAction = action as IVG.Protocol.IXVAFENInteractSwitchVideoAction;
                    if (GetMode == IVG.Protocol.IXVAFENInteractMode.ExploreMode)
                    {
                        DoMakeInteractSwitchForCutScene(switchAction);
                    }
                    else if (GetMode == IVG.Protocol.IXVAFENInteractMode.AlbumMode)
                    {
                        // The switch is queued before the transition source is recorded, so the
                        // following OnStarted finds both the queued node and
                        // FromVideoToVideoByInteract.
                        MakeInteractActionSwtich(switchAction);
                        mInteractiveStatusData.Reset();
                        mInteractiveStatusData.mFromPlay = WhereFromPlay.FromVideoToVideoByInteract;
                        // mcurTvIdPlayCurPosition is in milliseconds; scaling by 0.001 and
                        // truncating keeps whole seconds, e.g. 83750 ms becomes 83.
                        // OnStartInteractiveStatus later uploads this as switch_time when the next
                        // video starts.
                        mInteractiveStatusData.mSwitchTime = (int)(mcurTvIdPlayCurPosition*0.001f);
                        // Records whether the choice was automatic. OnPlayNext reads it to pick
                        // the statistic code and then sets it back to false.
                        SetVVAuto(autoSelect);
                        // Uploads the choice for the active interact block; NextPlayTime is
                        // truncated to an int before it is sent as currentTime.
                        OnUserInteract(mCurInteractBlock, (int)switchAction.NextPlayTime(), autoSelect);
                    }
                }
                else
                {
                    Log("ExecuteAction SwitchVideo Can't find Valid NextSwitchVideoTarget", true);
                }
            }
            else if (action.ActionType() == IVG.Protocol.IXVAFENInteractActionType.Remove)
            {
                Log(string.Format("ExecuteAction REMOVE"), false);
                if (GetMode == IVG.Protocol.IXVAFENInteractMode.ExploreMode)
                {
                    // In ExploreMode, relaxed player control is restored before the UI is hidden;
                    // AlbumMode only hides the UI. Both modes then resume, because showing a block
                    // may have paused playback.
                    mVideoInterface.SetIVGRelaxControlType(IVG.IVGRelaxControlType.RelaxControl);
                    HideInteractBlockUI();
                }
                else if (GetMode == IVG.Protocol.IXVAFENInteractMode.AlbumMode)
                {
                    HideInteractBlockUI();
                }
                mVideoInterface.Resume();
            }
            else if (action.ActionType() == IVG.Protocol.IXVAFENInteractActionType.Play)
            {
                mVideoInterface.Resume();
            }
            else if (action.ActionType() == IVG.Protocol.IXVAFENInteractActionType.Pause)
            {
                mVideoInterface.Pause();
            }
            else if (action.ActionType() == IVG.Protocol.IXVAFENInteractActionType.AlgorithmX)
            {
                mXModule.DoAlgorithmAction(action as IVG.Protocol.IXVAFENInteractActionAlgorithmX);
                // Pushes the updated X values to the debug overlay so they show right after the
                // action.
                DORDATORDebugVideoInfor.Ins.SetXValueString(mXModule.GetXValuesString);
            }
        }
        /// <summary>
        /// ExploreMode switch. When a local cut-scene file exists, the chain becomes current → cut
        /// scene → target video, and only the cut scene is queued now. The target is queued later
        /// by OnMoveToNextStatus, once the cut scene starts. Without the file it falls back to the
        /// direct switch.
        /// </summary>
        private void DoMakeInteractSwitchForCutScene(IVG.Protocol.IXVAFENInteractSwitchVideoAction switchAction)
        {
            if (switchAction == null)
            {
                Log("DoMakeSwitchForCutScene() switch action is null", true);
                return;
            }
            if (!string.IsNullOrEmpty(GetLocalCutSceneMp4FilePath))
            {
                Log("DoMakeSwitchForCutScene() Has Local Mp4 File Just Play");
                // Previously queued nodes after the current one go back to the pool before new
                // ones are linked, so the chain never keeps an outdated target.
                ResetAfterStatus(mCurStatus);
                PlayStatus newStatus = GetNewStatus(PlayStatus.TYPE.CutScene, 0, 0, GetLocalCutSceneMp4FilePath, 0);
                mCurStatus.mNextPlayStatus = newStatus;
                string nextBlockId = switchAction.NextPlayBlockId();
                IVG.Protocol.IXVAFENIndexPlayBlock nextPlayBlock = CurIndexFileData.FindPlayBlock(nextBlockId);
                // Start position for the target in ms; for example, NextPlayTime 12.5 with
                // SwitchTimeBeNextPlayTime not equal to 1 gives 12500.
                long nextStartTime = GetNextVideoStartTime(switchAction);
                // The play block's file name holds the tvId as text; TryParseLong turns it into
                // the numeric id that the player expects.
                long nextTvId = Util.TryParseLong(nextPlayBlock.mFileName);
                PlayStatus nextStatus = GetNewStatus(PlayStatus.TYPE.Normal, AlbumId, nextTvId, string.Empty, nextStartTime);
                newStatus.mNextPlayStatus = nextStatus;
                // Queues the cut scene, which is the node right after mCurStatus; the target node
                // waits behind it.
                TriggerSetNextStatus(mCurStatus);
            }
            else
            {
                Log("DoMakeSwitchForCutScene() Hasn't Local Mp4 File Just Switch to Video");
                MakeInteractActionSwtich(switchAction);
            }
        }
        /// <summary>
        /// Same chaining as the interact cut-scene path, but for a play block's end action.
        /// switchNow is passed on, so the caller decides whether the player jumps at once;
        /// ExecuteSearchBlock passes false. Both branches require mCurStatus, and the checks above
        /// return early without it.
        /// </summary>
        private void DoMakePlayBlockSwitchForCutScene(IVG.Protocol.VELVIVIKPlayBlockSwitchVideoAction action, bool switchNow)
        {
            if (action == null)
            {
                Log("DoMakePlayBlockSwitchForCutScene() switch action is null", true);
                return;
            }
            if (mCurStatus == null)
            {
                Log("DoMakePlayBlockSwitchForCutScene() curstatus is null", true);
                return;
            }
            if (!string.IsNullOrEmpty(GetLocalCutSceneMp4FilePath))
            {
                Log("DoMakePlayBlockSwitchForCutScene() Has Local Mp4 File Just Play");
                ResetAfterStatus(mCurStatus);
                PlayStatus newStatus = GetNewStatus(PlayStatus.TYPE.CutScene, 0, 0, GetLocalCutSceneMp4FilePath, 0);
                mCurStatus.mNextPlayStatus = newStatus;
                string nextBlockId = action.NextPlayBlockId();
                IVG.Protocol.IXVAFENIndexPlayBlock nextPlayBlock = CurIndexFileData.FindPlayBlock(nextBlockId);
                long nextTvId = Util.TryParseLong(nextPlayBlock.mFileName);
                // NextPlayTime is in seconds; for example, 3.2 becomes a start position of 3200
                // ms.
                PlayStatus nextStatus = GetNewStatus(PlayStatus.TYPE.Normal, AlbumId, nextTvId, string.Empty, (long)(action.NextPlayTime() * 1000.0f));
                newStatus.mNextPlayStatus = nextStatus;
                TriggerSetNextStatus(mCurStatus, switchNow);
            }
            else
            {
                Log("DoMakePlayBlockSwitchForCutScene() Hasn't Local Mp4 File Just Switch to Video");
                ResetAfterStatus(mCurStatus);
                string nextBlockId = action.NextPlayBlockId();
                IVG.Protocol.IXVAFENIndexPlayBlock nextPlayBlock = CurIndexFileData.FindPlayBlock(nextBlockId);
                long nextTvId = Util.TryParseLong(nextPlayBlock.mFileName);
                PlayStatus nextStatus = GetNewStatus(PlayStatus.TYPE.Normal, AlbumId, nextTvId, string.Empty, (long)(action.NextPlayTime() * 1000.0f));
                mCurStatus.mNextPlayStatus = nextStatus;
                TriggerSetNextStatus(mCurStatus);
                // TriggerSetNextStatus is called here with its default switchnow, so an immediate
                // jump has to be requested separately when switchNow is true.
                if (switchNow)
                {
                    mVideoInterface.IVGSwitchVideoNow();
                }
            }
        }
        /// <summary>
        /// Direct interact switch. It replaces the queued tail with one Normal node for the target
        /// play block, queues that node, and then tells the player when to end the current video.
        /// mSetToEndTime keeps that time so the AlbumMode progress handler can force the switch
        /// once it has passed.
        /// </summary>
        private void MakeInteractActionSwtich(IVG.Protocol.IXVAFENInteractSwitchVideoAction sv)
        {
            if (sv != null)
            {
                ResetAfterStatus(mCurStatus);
                IVG.Protocol.IXVAFENIndexPlayBlock playBlock = CurIndexFileData.FindPlayBlock(sv.NextPlayBlockId());
                long nextStartTime = GetNextVideoStartTime(sv);
                long tvId = Util.TryParseLong(playBlock.mFileName);
                PlayStatus nextStatus = GetNewStatus(PlayStatus.TYPE.Normal, AlbumId, tvId, string.Empty, nextStartTime);
                mCurStatus.mNextPlayStatus = nextStatus;
                TriggerSetNextStatus(mCurStatus);
                long switchToTime = GetStartSwitchTime(sv);
                Log("MakeInteractActionSwtich() GetStartSwitchTime=" + switchToTime);
                mSetToEndTime = switchToTime;
                mVideoInterface.IVGSwitchVideoEndTime(switchToTime);
            }
            else
            {
                Log("MakeInteractActionSwtich() Fatal Error switchAction is Null", true);
            }
        }
        /// <summary>
        /// Queues only ps.mNextPlayStatus on the player. A CutScene node plays the local cut-scene
        /// file; any other node is requested as vod with its album, tvId and start position.
        /// Returns false, without calling the player, when ps or its next node is null;
        /// OnMoveToNextStatus uses that result only for logging.
        /// </summary>
        private bool TriggerSetNextStatus(PlayStatus ps, bool switchnow = true)
        {
            if (ps == null)
            {
                Log("PlayStatus:TriggetNextStatus() PlayStatus is null", true);
                return false;
            }
            if (ps.mNextPlayStatus == null)
            {
                Log("PlayStatus:TriggetNextStatus() PlayStatus Next is null");
                return false;
            }
            PlayStatus nextStatus = ps.mNextPlayStatus;
            if (nextStatus.mType == PlayStatus.TYPE.CutScene)
            {
                Log("PlayStatus:TriggetNextStatus() IVGSetNextLocalPlay cut scene.");
                mVideoInterface.IVGSetNextLocalPlay(GetLocalCutSceneMp4FilePath, true, switchnow);
            }
            else
            {
                Log(string.Format("PlayStatus:TriggetNextStatus() IVGSetNextVodPlay to {0}.", nextStatus.ToString()));
                mVideoInterface.IVGSetNextVodPlay(nextStatus.mAlbumId, nextStatus.mTvId, "EMPTY", nextStatus.mStartPosition);
            }
            return true;
        }
        /// <summary>
        /// Start position in ms for the target video. If SwitchTimeBeNextPlayTime is 1, it equals
        /// the switch time itself, with ExploreMode taking the +1500 branch, so the next video
        /// starts where the current one is left. Otherwise it is NextPlayTime seconds × 1000.
        /// </summary>
        private long GetNextVideoStartTime(IVG.Protocol.IXVAFENInteractSwitchVideoAction switchaction)
        {
            if (switchaction == null) return 0;
            if (switchaction.SwitchTimeBeNextPlayTime() == 1)
            {
                return GetStartSwitchTime(switchaction, true);
            }
            return (long)(switchaction.NextPlayTime() * 1000.0f);

        }
        /// <summary>
        /// Chooses the switch moment in ms; the first matching rule wins. A positive SwitchOffset
        /// gives the current position plus the offset (10000 + 2.5 s → 12500). A positive
        /// InsertToTime gives that time (12 s → 12000). ExploreMode with the flag gives position +
        /// 1500, ExploreMode without it gives 0, and otherwise the result is position + 1000 (10000
        /// → 11000).
        /// </summary>
        private long GetStartSwitchTime(IVG.Protocol.IXVAFENInteractSwitchVideoAction switchaction, bool getnextvideostarttime = false)
        {
            if (switchaction == null) return 0;
            if (switchaction.SwitchOffset() > 0)
            {
                return mcurTvIdPlayCurPosition+(long)(switchaction.SwitchOffset() * 1000.0f);
            }
            else if (switchaction.InsertToTime() > 0)
            {
                return (long)(switchaction.InsertToTime() * 1000.0f);
            }
            else if(GetMode == IVG.Protocol.IXVAFENInteractMode.ExploreMode && getnextvideostarttime)
            {
                return mcurTvIdPlayCurPosition + 1500;
            }
            else if(GetMode == IVG.Protocol.IXVAFENInteractMode.ExploreMode)
            {
                return 0;
            }
            return mcurTvIdPlayCurPosition+1000;
        }


        /// <summary>
        /// Takes a pooled node from the front, or allocates one, and overwrites every field except
        /// mNextPlayStatus. That field is already null on pooled nodes, because FreeStatus reset
        /// them, and on new ones.
        /// </summary>
        private PlayStatus GetNewStatus(PlayStatus.TYPE type,long albumid,long tvid, string url, long startposition)
        {
            Log(string.Format("PlayStatus:GetNewStatus() type={0},albumid={1},tvid={2},url={3},pos={4}", type, albumid, tvid, url, startposition));
            PlayStatus ps = null;
            if (mFreeStatus.Count == 0)
            {
                ps = new PlayStatus();
            }
            else
            {
                ps = mFreeStatus[0];
                mFreeStatus.RemoveAt(0);
            }
            ps.mType = type;
            ps.mAlbumId = albumid;
            ps.mTvId = tvid;
            ps.mUrl = url;
            ps.mStartPosition = startposition;
            return ps;
        }
        /// <summary>
        /// Resets the node and pushes it to the front of the pool. A caller walking a chain must
        /// read ps.mNextPlayStatus first, because ResetStatus clears it.
        /// </summary>
        private void FreeStatus(PlayStatus ps)
        {
            if (ps == null) return;
            Log(string.Format("PlayStatus:FreeStatus() status={0}", ps.ToString()));
            ps.ResetStatus();
            mFreeStatus.Insert(0, ps);
        }
        /// <summary>
        /// Walks the whole chain from mCurStatus, reading each next link before freeing the node.
        /// Every node returns to the pool and mCurStatus ends as null.
        /// </summary>
        private void ResetPlayStatus()
        {
            Log("PlayStatus:ResetPlayStatus()");
            if (mCurStatus != null)
            {
                while (mCurStatus != null)
                {
                    Log(string.Format("PlayStatus:ResetPlayStatus() status={0}", mCurStatus.ToString()));
                    PlayStatus ps = mCurStatus;
                    mCurStatus = ps.mNextPlayStatus;
                    FreeStatus(ps);
                }
            }
            mCurStatus = null;
        }
        /// <summary>
        /// Frees every node after ps but keeps ps itself. The switch helpers assign
        /// ps.mNextPlayStatus right after this call so that it points at the new node.
        /// </summary>
        private void ResetAfterStatus(PlayStatus ps)
        {
            if (ps == null)
            {
                Log("PlayStatus:ResetAfterStatus() PlayStatus is null");
                return;
            }
            ps = ps.mNextPlayStatus;
            while (ps != null)
            {
                PlayStatus nextPs = ps.mNextPlayStatus;
                FreeStatus(ps);
                ps = nextPs;
            }
        }
        /*
        From IVGInteractByPlayStatus Of Current Video
        */
        public long AlbumId
        {
            get
            {
                // Comes from the video interface, so SetVideoInterface must have run before any
                // caller reads it.
                return mVideoInterface.CurPlayAlbumId();
            }
        }
        public long CurPlayTvId
        {
            get
            {
                return mVideoInterface.CurPlayTvId();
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
                return string.Empty;
            }
        }
        public string GetInteractEndVideoId
        {
            get
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// The index lives in the script module, not in this class; only LoadInteractFileTest uses
        /// the setter.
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
                return CurIndexFileData;
            }
        }

        public IXVAFENProtocolCatBaseFileData GetCurCatBaseFileData
        {
            get
            {
                return null;
            }
        }
        public IVG.Protocol.IXVAFENProtocolAnswerSheetFileData GetCurAnswerFileData
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Reread from the loaded index on every access, so it is only valid once an index is set.
        /// Most branching in this class depends on it.
        /// </summary>
        public IVG.Protocol.IXVAFENInteractMode GetMode
        {
            get
            {
                return mScriptModule.GetIndexFileData.GetMode;
            }
        }

        /// <summary>
        /// Gives Normal when no interact block is active.
        /// </summary>
        public IVG.Protocol.IXVAFENInteractSubType GetSubInteractType
        {
            get
            {
                if(mCurInteractBlock != null)
                {
                    return mCurInteractBlock.mSubType;
                }
                return IVG.Protocol.IXVAFENInteractSubType.Normal;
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

        /// <summary>
        /// File name of the current play block, which holds the tvId as text. Empty until
        /// RefreshCurPlayBlock has found a block.
        /// </summary>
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

        public IVG.Protocol.IXVAFENIndexPlayBlock GetPlayBlock
        {
            get
            {
                return mCurPlayBlock;
            }
        }
        public IVG.Protocol.IXVAFENIndexInteractBlock GetInteractBlock
        {
            get
            {
                return mCurInteractBlock;
            }
        }
        public IVG.Protocol.IXVAFENProtocolInteractFileData GetCurInteractFileData
        {
            get
            {
                return mCurInteractFileData;
            }
        }
        /// <summary>
        /// tvId 0 is reported for local cut-scene playback, so the method returns early and keeps
        /// the previous block. Any other id replaces the block, and the result stays null if the
        /// index has no block with that file name.
        /// </summary>
        private void RefreshCurPlayBlock(long tvId)
        {
            if (tvId == 0) return;
            mCurPlayBlock = null;
            if (CurIndexFileData != null)
            {
                mCurPlayBlock = CurIndexFileData.FindPlayBlockWithFileName(tvId.ToString());
            }
        }
        /// <summary>
        /// A null or empty path selects the direct switch branches in the cut-scene helpers instead
        /// of chaining a cut scene.
        /// </summary>
        public string GetLocalCutSceneMp4FilePath
        {
            get
            {
                return mScriptModule.GetCutSceneMp4LocalFile();
            }
        }
        private string LocalFilePath
        {
            get
            {
                return mScriptModule.GetLocalPath;
            }
        }

        public bool GetValidInteractVideo
        {
            get
            {
                return mValidInteractVideo;
            }
        }

        /// <summary>
        /// True when anything that should decide what follows the current video is pending: a
        /// recorded transition source, a queued switch, a queued next node, a visible interactive
        /// view or an active interact block. When true, the current chain is also logged.
        /// </summary>
        public bool NeedResponseCompleteToNextIVG
        {
            get
            {
                DordatorLog.LogDebug(YKDebugLogPrefix.s_ivgDebug, string.Format("NeedResponseCompleteToNext() fromplay={0},status={1},playstatus={2}", mInteractiveStatusData.mFromPlay, mStatusData.mStatus, mCurStatus != null && mCurStatus.mNextPlayStatus != null));
                if (mInteractiveStatusData.mFromPlay != WhereFromPlay.None || mStatusData.mStatus == CenterStatus.WeHaveSomethingToWait || (mCurStatus != null && mCurStatus.mNextPlayStatus != null) || YkVideoInteractiveVideo.IsShow() || mCurInteractBlock != null)
                {
                    PrintfStatus();
                    return true;
                }
                return false;
            }
        }

        public void SetVideoInterface(IVGVideoInterface videoInterface)
        {
            mVideoInterface = videoInterface;
        }
        /// <summary>
        /// Loads the index from a Unity Resources TextAsset at "&lt;folderName&gt;/index" after
        /// resetting state. The error handler marks each deserialization error as handled and logs
        /// it, so bad members are skipped instead of ending the parse. The adapter's result then
        /// sets mValidInteractVideo.
        /// </summary>
        public void LoadInteractFileTest(string folderName = "")
        {
            ResetCenterModule();
            mCenterFolder = folderName;
            var fileStr = folderName + "/index";
            TextAsset assetFile = Resources.Load<TextAsset>(fileStr);

            IVG.Protocol.Origin.IVGIndexFileData originIndexFile = JsonConvert.DeserializeObject<IVG.Protocol.Origin.IVGIndexFileData>(assetFile.text, new JsonSerializerSettings { Error = delegate (object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
            {
                args.ErrorContext.Handled = true;
                DordatorLog.LogError("LoadInteractFileTest() DeserializeObject Error Message=" + args.ErrorContext.Error);
            } });
            if (originIndexFile == null)
            {
                Log("Fatal Error originindexfile is NULL", true);
                mValidInteractVideo = false;
            }
            else
            {
                Log("Go To Adapter");
                CurIndexFileData = new IXVAFENProtocolIndexFileData();
                mValidInteractVideo = mAdapterCenter.AdaptIndexFile(CurIndexFileData, originIndexFile);
                StringBuilder sb = new StringBuilder();
                // Logs the file names, that is the tvIds, of every adapted play block.
                foreach (IXVAFENIndexPlayBlock playBlock in CurIndexFileData.mPlayBlock)
                {
                    sb.AppendFormat("{0},", playBlock.mFileName);
                }
                Log(string.Format("Suc to Adapter QPIDS=[{0}]", sb.ToString()));

            }
        }
        /// <summary>
        /// Valid end action chosen from the current play block when no interact block applies.
        /// DoSearchInteractBlock clears it on each search, and OnPlayNext uses it to detect an
        /// automatic return to the main video.
        /// </summary>
        private IVG.Protocol.IXVAFENPlayBlockBaseAction mCurBlockAction = null;
        /// <summary>
        /// Player control last pre-played. The comparison against it avoids calling TryPlayURL
        /// again when the same interact file comes up in repeated searches.
        /// </summary>
        private IVG.Protocol.IXVAFENProtocolInteractCtrlPlayer mCachePlayerCtrl = null;
        /// <summary>
        /// Searches the play block at fPlayTime seconds and acts on the result. When an interact
        /// block is found, ExploreMode loads its file and pre-plays any player URL, the block's
        /// preload play blocks go to the player, and ExploreMode marks something to wait for.
        /// Otherwise a switch end action queues the next video. A failed search marks
        /// CannotFindValidNext.
        /// </summary>
        private void ExecuteSearchBlock(IVG.Protocol.IXVAFENIndexPlayBlock playBlock,float fPlayTime)
        {
            bool isSearchSucc = DoSearchInteractBlock(playBlock, fPlayTime);
            if (isSearchSucc)
            {
                if (mCurInteractBlock != null)
                {
                    Log("ExecuteSearchBlock:suc find interactBlock = " + mCurInteractBlock.mBlockId);
                    if (GetMode == IVG.Protocol.IXVAFENInteractMode.ExploreMode)
                    {
                        mCurInteractFileData = GetInteractFileData(mCurInteractBlock.mBlockId);
                        if (mCurInteractFileData != null)
                        {
                            IXVAFENProtocolInteractCtrlPlayer playerCtrl = mCurInteractFileData.FindPlayerCtrl();
                            if (playerCtrl != null && mCachePlayerCtrl != playerCtrl)
                            {
                                mCachePlayerCtrl = playerCtrl;
                                Log("ExecuteSearchBlock: Find PlayerCtrl Try PrePlay Url= " + playerCtrl.playerUrl);
                                UnityVideoPlayerMachine.Ins.TryPlayURL(playerCtrl.playerUrl, null, null, null, null, null, false, true);
                            }
                        }
                    }
                    if (mCurInteractBlock.mPreloadPlayBlockList == null || mCurInteractBlock.mPreloadPlayBlockList.Count == 0)
                    {
                        Log("DoCheckInteractBlock:InteractBlock Hasn't PreLoad Play Block");
                    }
                    else
                    {
                        Log("DoCheckInteractBlock:InteractBlock Try PreLoad Block");
                        foreach(IVG.Protocol.IXVAFENIndexInteractBlock.PreLoadPlayBlockData preloadData in mCurInteractBlock.mPreloadPlayBlockList)
                        {
                            IVG.Protocol.IXVAFENIndexPlayBlock preloadPlayBlock = CurIndexFileData.FindPlayBlock(preloadData.mPlayBlockId);
                            if(preloadPlayBlock != null)
                            {
                                Log(string.Format("DoCheckInteractBlock:preload blockId={0},tvid={1},starttime={2}", preloadData.mPlayBlockId, preloadPlayBlock.mFileName, preloadData.mPreLoadTime));
                                // Preload time is cast to long and passed on unchanged for the
                                // play block's tvId.
                                mVideoInterface.IVGSetPreLoad(preloadPlayBlock.mFileName, -1, (long)preloadData.mPreLoadTime);
                            }
                        }
                    }
                    if (GetMode == IVG.Protocol.IXVAFENInteractMode.ExploreMode)
                    {
                        mStatusData.mStatus = CenterStatus.WeHaveSomethingToWait;
                    }
                }
                else if (mCurBlockAction != null)
                {
                    Log("ExecuteSearchBlock:suc Can't find interactBlock just find playblock SetNextPlay Block endAction = " + mCurBlockAction.ActionType().ToString());
                    if (mCurBlockAction is IVG.Protocol.VELVIVIKPlayBlockSwitchVideoAction)
                    {
                        IVG.Protocol.VELVIVIKPlayBlockSwitchVideoAction switchAction = mCurBlockAction as IVG.Protocol.VELVIVIKPlayBlockSwitchVideoAction;
                        // Stored in the field so the AlbumMode branch below reads the same action.
                        mPlayBlockEndAction = switchAction;
                        if (GetMode == IVG.Protocol.IXVAFENInteractMode.ExploreMode)
                        {
                            DoMakePlayBlockSwitchForCutScene(switchAction, false);
                        }
                        else if(GetMode == IVG.Protocol.IXVAFENInteractMode.AlbumMode)
                        {
                            string nextBlockId = mPlayBlockEndAction.NextPlayBlockId();
                            IVG.Protocol.IXVAFENIndexPlayBlock nextPlayBlock = CurIndexFileData.FindPlayBlock(nextBlockId);
                            long nextTvId = Util.TryParseLong(nextPlayBlock.mFileName);
                            PlayStatus nextStatus = GetNewStatus(PlayStatus.TYPE.Normal, AlbumId, nextTvId, string.Empty, (long)(mPlayBlockEndAction.NextPlayTime() * 1000.0f));
                            // The new node is taken from the pool before the old tail is freed, so
                            // it can never be one of the nodes being released. mCurStatus must be
                            // non-null here.
                            ResetAfterStatus(mCurStatus);
                            mCurStatus.mNextPlayStatus = nextStatus ;
                            mInteractiveStatusData.Reset();
                            // Marks the transition as sequential, so OnStartInteractiveStatus
                            // uploads FromPlayToNextVideoPlaySequence with this switch time in
                            // seconds when the next video starts.
                            mInteractiveStatusData.mFromPlay = WhereFromPlay.FromVideoToVideoBySequence;
                            mInteractiveStatusData.mSwitchTime = (int)(mcurTvIdPlayCurPosition * 0.001f);
                            TriggerSetNextStatus(mCurStatus);
                        }
                        mStatusData.mStatus = CenterStatus.WeHaveSomethingToWait;
                    }
                    else
                    {
                        Log("ExecuteSearchBlock:fail UnSupport BlockEndActionType=" + mCurBlockAction.ActionType().ToString(), true);
                    }
                }
            }
            else
            {
                Log("ExecuteSearchBlock:fail just simple oncomplete to real next video");
                mStatusData.mStatus = CenterStatus.CannotFindValidNext;
            }
        }
        /// <summary>
        /// Runs only the search step. As a side effect it still replaces mCurInteractBlock and
        /// mCurBlockAction.
        /// </summary>
        public bool DEMOCheckInteractBlock(string blockId,float fPlayTime)
        {
            IVG.Protocol.IXVAFENIndexPlayBlock playBlock = CurIndexFileData.FindPlayBlock(blockId);
            return DoSearchInteractBlock(playBlock, fPlayTime);
        }
        /// <summary>
        /// Returns the cached file when it already belongs to interactBlockId. Otherwise it loads
        /// and adapts a new one, and returns null if loading or adapting fails. Callers store the
        /// result in mCurInteractFileData, which becomes the next cache entry.
        /// </summary>
        private IVG.Protocol.IXVAFENProtocolInteractFileData GetInteractFileData(string interactBlockId)
        {
            if (mCurInteractFileData != null && mCurInteractFileData.GetInteractBlockId.Equals(interactBlockId))
            {
                Log("GetInteractFileData:same file interactBlockId=" + interactBlockId);
                return mCurInteractFileData;
            }
            else
            {
                IVG.Protocol.Origin.IVGProtocolInteractFileData originInteractFile = mScriptModule.GetInteractFileData(interactBlockId);
                if(originInteractFile == null)
                {
                    Log("GetInteractFileData:Load Orgin InteractFile Fatal Fail", true);
                    return null;
                }
                Log(string.Format("GetInteractFileData:version={0},id={1}", originInteractFile.@base.interactid, originInteractFile.@base.protocolVersion));
                IVG.Protocol.IXVAFENProtocolInteractFileData interactFile = new IXVAFENProtocolInteractFileData();
                // Adaptation uses the protocol version declared by the index file.
                bool isSuc = mAdapterCenter.AdaptInteractFile(interactFile, originInteractFile, CurIndexFileData.GetProtocolVersion);
                if (isSuc)
                {
                    Log("GetInteractFileData:InteractBlock Adapter Suc");
                }
                else
                {
                    Log("GetInteractFileData:InteractBlock Adapter Fail", true);
                    return null;
                }
                return interactFile;
            }
        }
        //PlayBlock Action
        private bool CheckIfPlayBlockActionMeetValid(IVG.Protocol.IXVAFENPlayBlockBaseAction basePlayAction)
        {
            // SwitchVideo always qualifies and None never does. ConditionSwitchVideo qualifies
            // only when the X module finds a met condition; that result goes to MakeValidCondition
            // before the null check, so the action is updated even when nothing matches. Any other
            // type fails.
            if (basePlayAction == null) return false;
            if (basePlayAction.ActionType() == IXVAFENPlayBlockActionType.SwitchVideo)
            {
                return true;
            }
            else if (basePlayAction.ActionType() == IXVAFENPlayBlockActionType.None)
            {
                return false;
            }
            else if (basePlayAction.ActionType() == IXVAFENPlayBlockActionType.ConditionSwitchVideo)
            {
                IVG.Protocol.IXVAFENPlayBlockActionConditionSwitchVideo conditonActions = basePlayAction as IVG.Protocol.IXVAFENPlayBlockActionConditionSwitchVideo;
                IVG.Protocol.IXVAFENPlayBlockSwitchCondition result = mXModule.CheckPlayBlockActionCondition(conditonActions);
                conditonActions.MakeValidCondition(result);
                if (result == null)
                {
                    Log("CheckIfPlayBlockActionMeetValid:ConditionSwitchVideo Can't find valid Action", true);
                    return false;
                }
                Log(string.Format("CheckIfPlayBlockActionMeetValid:ConditionSwitchVideo find valid Action:{0}", conditonActions.ToString()));
                return true;
            }
            return false;
        }
        //InteractBlock Action
        private bool CheckIfActionMeetValid(IVG.Protocol.IXVAFENInteractBaseAction baseAction)
        {
            // Counterpart for interact actions. ConditionSwitchVideo needs a met condition, None
            // fails, and every other type passes, including Remove, Play, Pause and AlgorithmX.
            // The X module's result is applied to the action through MakeValidAction before it is
            // tested for null.
            if(baseAction == null)
            {
                return false;
            }
            if (baseAction.ActionType() == IVG.Protocol.IXVAFENInteractActionType.ConditionSwitchVideo)
            {
                IVG.Protocol.IXVAFENInteractActionConditionSwitch conditonActions = baseAction as IVG.Protocol.IXVAFENInteractActionConditionSwitch;
                IVG.Protocol.IXVAFENInteractActionCondition result = mXModule.CheckInteractActionCondition(conditonActions);
                conditonActions.MakeValidAction(result);
                if(result == null)
                {
                    Log("CheckIfActionValid:ConditionSwitchVideo Can't find valid Action", true);
                    return false;
                }
                Log(string.Format("CheckIfActionValid:ConditionSwitchVideo find valid Action:{0}", result.ToString()));
                return true;
            }
            else if(baseAction.ActionType() == IXVAFENInteractActionType.None)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Whether a button is shown depends only on the X module's button condition.
        /// </summary>
        public bool CheckIfButtonMeetShowCondition(IVG.Protocol.IXVAFENInteractButton button)
        {
            if (button == null) return false;
            bool isXCheckPass = mXModule.CheckInteractButtonCondition(button);
            if(isXCheckPass)
            {
                return true;
            }
            return false;
        }
        private bool CheckIfInteractBlockMeetShowCondition(IVG.Protocol.IXVAFENIndexInteractBlock block)
        {
            bool isMeet = false;
            if (block == null)
            {
                isMeet = false;
                Log("CheckIfMeetShowCondition() checkPass=false block is Null");
            }
            else
            {
                isMeet = mXModule.CheckInteractBlockCondition(block);
                Log(string.Format("CheckIfMeetShowCondition() checkPass={0},blockId={1}", isMeet, block.mBlockId));
            }
            return isMeet;
        }
        /// <summary>
        /// Scans the interact blocks in index order and returns the first one in the given play
        /// block whose window has not ended and whose show condition passes. A block qualifies when
        /// fPlayTime ≤ start + duration, so a block that is still ahead is also picked. With start
        /// 30 and duration 10, a play time of 35 or 5 qualifies, but 41 does not.
        /// </summary>
        private IVG.Protocol.IXVAFENIndexInteractBlock FindInteractBlockWithPlayBlockId(IVG.Protocol.IXVAFENProtocolIndexFileData indexFile, string playBlockId,float fPlayTime)
        {
            if (indexFile != null)
            {
                foreach (IVG.Protocol.IXVAFENIndexInteractBlock interactBlock in indexFile.mInteractBlock)
                {
                    if (interactBlock.inPlayBlockId.Equals(playBlockId))
                    {
                        float endTime = interactBlock.mStartTime + interactBlock.mDuration;
                        if(fPlayTime > endTime)
                        {
                            continue;
                        }
                        if(CheckIfInteractBlockMeetShowCondition(interactBlock))
                        {
                            return interactBlock;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Looks a block up by id, still gated by its show condition; it gives null when the
        /// condition fails even though the id exists.
        /// </summary>
        private IVG.Protocol.IXVAFENIndexInteractBlock FindInteractBlockWithId(IVG.Protocol.IXVAFENProtocolIndexFileData indexFile, string interactId)
        {
            if (indexFile != null)
            {
                foreach (IVG.Protocol.IXVAFENIndexInteractBlock interactBlock in indexFile.mInteractBlock)
                {
                    if (interactBlock.mBlockId.Equals(interactId))
                    {
                        if (CheckIfInteractBlockMeetShowCondition(interactBlock))
                        {
                            return interactBlock;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns true when either an interact block or a valid end action is chosen, and false
        /// when neither is. Both fields are cleared first so that a result from an earlier block
        /// never carries over. Interact blocks take precedence over end actions.
        /// </summary>
        private bool DoSearchInteractBlock(IVG.Protocol.IXVAFENIndexPlayBlock block, float fPlayTime)
        {
            if (block == null) return false;
            Log(string.Format( "DoSearchInteractBlock() playblockid={0},tvid={1},playtime={2}", block.mBlockId,block.mFileName,fPlayTime));
            // Leaving an active ExploreMode block restores relaxed player control before the block
            // is replaced.
            if (mCurInteractBlock != null && GetMode == IVG.Protocol.IXVAFENInteractMode.ExploreMode && mInteractUIModule != null)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "DoSearchInteractBlock() Set to RelaxControl");
                mVideoInterface.SetIVGRelaxControlType(IVGRelaxControlType.RelaxControl);
            }
            mCurBlockAction = null;
            mCurInteractBlock = null;

            IVG.Protocol.IXVAFENIndexInteractBlock finalInteractBlock = FindInteractBlockWithPlayBlockId(CurIndexFileData, block.mBlockId, fPlayTime);
            if (finalInteractBlock != null)
            {
                Log(string.Format("DoSearchInteractBlock() Find InteractBlock id={0},startTime={1},playtime={2}", finalInteractBlock.mBlockId, finalInteractBlock.mStartTime, fPlayTime));
                mCurInteractBlock = finalInteractBlock;
                return true;
            }
            else
            {
                bool hasMeetPlayBlockEndAction = false;
                if (block.mActions != null && block.mActions.Count != 0)
                {
                    // The first end action that passes CheckIfPlayBlockActionMeetValid is kept,
                    // and the loop stops there.
                    foreach(IVG.Protocol.IXVAFENPlayBlockBaseAction playBlockEndAction in block.mActions)
                    {
                        if(CheckIfPlayBlockActionMeetValid(playBlockEndAction))
                        {
                            hasMeetPlayBlockEndAction = true;
                        }
                        if (hasMeetPlayBlockEndAction)
                        {
                            mCurBlockAction = playBlockEndAction;
                            Log(string.Format("DoSearchInteractBlock() Can't find InteractBlock Just Use PlayBlock EndAction={0}", block.mActions[0].ActionType()));
                            break;
                        }
                    }
                }
                if (!hasMeetPlayBlockEndAction)
                {
                    Log(string.Format("DoSearchInteractBlock() Can't find InteractBlock Can't find PlayBlock Need True Complete Video"));
                    return false;
                }
                return hasMeetPlayBlockEndAction;
            }
        }
        // Interface
        private const int DefinedOffset = 5;
        /// <summary>
        /// Sends informational messages as info logs and failures as error logs, both under the
        /// interactive debug prefix.
        /// </summary>
        private void Log(string message, bool error = false)
        {
            if (!error)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, message);
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, message);
            }

        }
        /// <summary>
        /// Decides whether a seek may go ahead and which position, in ms, to use. ExploreMode and
        /// the other modes keep the input, but ExploreMode and AlbumMode both refuse while the
        /// interactive view is showing; AlbumMode then leaves newProgress as the caller passed it.
        /// In AlbumMode with an active block, a target past the block start is clamped and a toast
        /// is shown.
        /// </summary>
        public bool CanSetTargetProgress(long inputProgress, ref long newProgress, bool step)
        {
            bool returnCanStep = true;
            if (GetMode == IVG.Protocol.IXVAFENInteractMode.ExploreMode)
            {
                newProgress = inputProgress;
                if (YkVideoInteractiveVideo.IsShow())
                {
                    returnCanStep = false;
                }
                else
                {
                    returnCanStep = true;
                }
            }
            else if (GetMode == IVG.Protocol.IXVAFENInteractMode.AlbumMode)
            {
                if (YkVideoInteractiveVideo.IsShow())
                {
                    returnCanStep = false;
                }
                else
                {
                    // Example: a block start of 30.4 s gives 30400. An input of 45000 is clamped
                    // to 30400 − 5000 = 25400. Without a block the limit is 0 and the else branch
                    // keeps the input.
                    int userMaxEndTime = mCurInteractBlock != null ? (int)(mCurInteractBlock.mStartTime * 1000) : 0;
                    if (mCurInteractBlock != null && userMaxEndTime < inputProgress)
                    {
                        newProgress = userMaxEndTime - 1000 * DefinedOffset;
                        Log(string.Format("CanSetTargetProgress() GetMode={0},inputProgress={1},newProgress={2},startTime={3},step={4}", GetMode, inputProgress, newProgress, userMaxEndTime, step));
                        // A step seek past the block is refused outright, while a direct seek is
                        // allowed at the clamped position.
                        if (step)
                        {
                            returnCanStep = false;
                        }
                        DordatorLog.LogDebug(YKDebugLogPrefix.s_ivgDebug, "CanSetTargetProgress() show toast:别着急有惊喜");
                        new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("别着急有惊喜");
                    }
                    else
                    {
                        newProgress = inputProgress;
                        returnCanStep = true;
                    }
                    // A target at or before the start of a video other than the main one shows a
                    // second toast.
                    if (newProgress <= 0)
                    {
                        if (!CurPlayTvId.ToString().Equals(GetMainVideoId))
                        {
                            DordatorLog.LogDebug(YKDebugLogPrefix.s_ivgDebug, string.Format("CanSetTargetProgress() show toast...tips:{0},curTvid:{1},MainVideoId:{2}", "故事线可回看", CurPlayTvId, GetMainVideoId));
                            new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("故事线可回看");
                        }
                    }
                }
            }
            else
            {
                newProgress = inputProgress;
                returnCanStep = true;
            }
            Log(string.Format("CanSetTargetProgress() GetMode={0},inputProgress={1},newProgress={2},canStep={3}", GetMode, inputProgress, newProgress, returnCanStep));
            return returnCanStep;
        }
        public void OnPrepared(long albumId, long tvId,string url)
        {
            Log(string.Format("Video OnPrepared() albumId={0},tvId={1},url={2}", albumId, tvId, url));
            // Preparing only refreshes the play block; chain and search work wait for OnStarted.
            RefreshCurPlayBlock(tvId);
        }
        /// <summary>
        /// An error during local playback, meaning tvId 0 with a url, still advances the chain as
        /// if that item had started, so the node behind the cut scene gets queued. mSetToEndTime is
        /// cleared so that no forced switch fires for the failed item.
        /// </summary>
        public void OnError(long albumId, long tvId, string url)
        {
            Log(string.Format("Video OnError() albumId={0},tvId={1},url={2}",albumId,tvId,url), true);
            mSetToEndTime = 0;
            if (tvId == 0 && !string.IsNullOrEmpty(url))
            {
                OnMoveToNextStatus(albumId, tvId, url, 0);
            }
            RefreshCurPlayBlock(tvId);
        }
        private void PrintfStatus()
        {
            Log("PlayStatus:PrintfStatus start.");
            for (PlayStatus proc = mCurStatus; proc != null; proc = proc.mNextPlayStatus)
            {
                Log(string.Format("PlayStatus:PrintfStatus status={0}", proc.ToString()));
            }
            Log("PlayStatus:PrintfStatus end.");
        }
        /// <summary>
        /// Sends the quit upload only in AlbumMode and only for vod playback, that is, with an
        /// empty url.
        /// </summary>
        public void OnIVGStopQuitPlay(long albumId, long tvId, string url)
        {
            Log(string.Format("Video OnIVGStopQuitPlay() albumId={0},tvId={1}.url={2}",albumId,tvId,url));
            PrintfStatus();
            if(string.IsNullOrEmpty(url) && GetMode == IVG.Protocol.IXVAFENInteractMode.AlbumMode)
            {
                UpLoadQuitPlay(false);
            }
        }
        /// <summary>
        /// Records a pending seek only for vod playback; OnSeekEnded uses the flag up.
        /// </summary>
        public void OnSeekStarted(long tvId, long seekPos)
        {
            Log(string.Format("Video OnSeekStarted() tvId={0},seekPos={1}", tvId, seekPos));
            if (tvId != 0)
            {
                mStatusData.mWaitForSeek = true;
            }
        }

        /// <summary>
        /// For a valid seek that OnSeekStarted recorded, ExploreMode repeats the block search at
        /// the new position, converted from ms to seconds, and the flag is then cleared in any
        /// mode. A negative position or tvId 0 leaves the flag set until OnStarted clears it.
        /// </summary>
        public void OnSeekEnded(long tvId, long seekPos)
        {
            Log(string.Format("Video OnSeekEnded() tvId={0}, seekPos={1}", tvId, seekPos));
            if (seekPos < 0 || tvId == 0)
            {
                Log("Video OnSeekEnded() seekPos is Less than Zero or tvId is null", true);
            }
            else if (mStatusData.mWaitForSeek)
            {
                if (GetMode == IXVAFENInteractMode.ExploreMode)
                {
                    Log("Video OnSeekEnded() Try To Search Current Interact");
                    IXVAFENIndexPlayBlock playBlock = CurIndexFileData.FindPlayBlockWithFileName(tvId.ToString());
                    ExecuteSearchBlock(playBlock, seekPos * 0.001f);
                }
                mStatusData.mWaitForSeek = false;
            }
        }
        /// <summary>
        /// Used when an AlbumMode block first shows; it only uploads the entry.
        /// </summary>
        private void OnShowInteractive(IVG.Protocol.IXVAFENIndexInteractBlock block)
        {
            UpLoadEnterInteractiveBlock(block);
        }
        private void OnUserInteract(IVG.Protocol.IXVAFENIndexInteractBlock block, int nextPlayTime, bool autoSelect)
        {
            UpLoadInteractiveActionWhenPlay(block, nextPlayTime, autoSelect);
        }
        /// <summary>
        /// Kinds of upload. Only FromBeginPlay, FromRecordPlay and the two FromPlayToNextVideoPlay
        /// kinds are handled in UpLoadInteractive; the other helpers pass their kind straight to
        /// DoUpLoadInteractive.
        /// </summary>
        private enum AlbumInteractUpLoadType
        {
            FromBeginPlay,
            FromRecordPlay,
            FromPlayToNextVideoPlayInteract,
            FromPlayToNextVideoPlaySequence,
            EnterInteractBlock,
            TriggerInteractInPlay,
            ExitFromPlayBlock,
            ToEndQuitPlay,
            ToEndToRestartPlay,
            LineInteractPointToRestartPlay,
            LinePlayBlockPlay,
            LineInteractBlockPlay,
        }
        /// <summary>
        /// How playback reached the next video start. It is set just before a switch and consumed
        /// by OnStartInteractiveStatus, which resets it.
        /// </summary>
        public enum WhereFromPlay
        {
            None,
            FromLinePlayBlockToPlay,
            FromLineInteractBlockToPlay,
            FromVideoToVideoBySequence,
            FromVideoToVideoByInteract,
        }
        /// <summary>
        /// Transition source plus the switch time in whole seconds, carried from the switch to the
        /// next OnStarted.
        /// </summary>
        public class InteractiveStatusData
        {
            public WhereFromPlay mFromPlay;
            public int mSwitchTime;
            public InteractiveStatusData()
            {

            }
            public void Reset()
            {
                mFromPlay = WhereFromPlay.None;
                mSwitchTime = 0;
            }
        }
        private InteractiveStatusData mInteractiveStatusData = new InteractiveStatusData();
        /// <summary>
        /// Handles only AlbumMode vod starts. The first start restores the path history from the
        /// saved point and uploads FromRecordPlay when that point has a tvId, else FromBeginPlay.
        /// Later starts upload according to mFromPlay. The data is reset at the end in every mode,
        /// so each source is reported at most once.
        /// </summary>
        private void OnStartInteractiveStatus(long albumId, long tvId, string url, long startPosition)
        {
            // Start position in whole seconds; for example, 65400 ms becomes 65.
            int start = (int)(startPosition * 0.001f);
            if (GetMode == IVG.Protocol.IXVAFENInteractMode.AlbumMode && string.IsNullOrEmpty(url))
            {
                InteractiveLastPointInfoProto lastPoint = mInitModule.LastPoint;
                if (mStatusData.mFirstStart)
                {
                    SyncActivePaths(lastPoint);
                    if (lastPoint != null && lastPoint.pathData.tvId != 0)
                    {
                        UpLoadInteractive(AlbumInteractUpLoadType.FromRecordPlay, start, 0);
                    }
                    else
                    {
                        UpLoadInteractive(AlbumInteractUpLoadType.FromBeginPlay, start, 0);
                    }
                }
                else
                {
                    Log(string.Format("OnStartInteractiveStatus() fromplayType={0},switchTime={1},onStartPosition={2}", mInteractiveStatusData.mFromPlay, mInteractiveStatusData.mSwitchTime, start));
                    if (mInteractiveStatusData.mFromPlay == WhereFromPlay.FromLineInteractBlockToPlay)
                    {
                        // Maps the current tvId back to its play block, then to that play block's
                        // interact block, for the line upload.
                        IXVAFENIndexPlayBlock playBlock = CurIndexFileData.FindPlayBlockWithFileName(CurPlayTvId.ToString());
                        if (playBlock != null)
                        {
                            IXVAFENIndexInteractBlock finalInteractBlock = CurIndexFileData.FindInteractBlock(playBlock.mBlockId);
                            UpLoadLineInteractBlockPlay(finalInteractBlock, mInteractiveStatusData.mSwitchTime, start);
                        }
                        else
                        {
                            Log("OnStartInteractiveStatus() Fatal Error Can't find PlayBlock TvId=" + CurPlayTvId);
                        }
                    }
                    else if (mInteractiveStatusData.mFromPlay == WhereFromPlay.FromLinePlayBlockToPlay)
                    {
                        IXVAFENIndexPlayBlock playBlock = CurIndexFileData.FindPlayBlockWithFileName(CurPlayTvId.ToString());
                        UpLoadLinePlayBlockPlay(playBlock, CurPlayTvId.ToString(), mInteractiveStatusData.mSwitchTime, start);
                    }
                    else if(mInteractiveStatusData.mFromPlay == WhereFromPlay.FromVideoToVideoByInteract)
                    {
                        UpLoadInteractive(AlbumInteractUpLoadType.FromPlayToNextVideoPlayInteract, start, mInteractiveStatusData.mSwitchTime);
                    }
                    else if(mInteractiveStatusData.mFromPlay == WhereFromPlay.FromVideoToVideoBySequence)
                    {
                        UpLoadInteractive(AlbumInteractUpLoadType.FromPlayToNextVideoPlaySequence, start, mInteractiveStatusData.mSwitchTime);
                    }
                }
            }
            mInteractiveStatusData.Reset();
        }
        /// <summary>
        /// Ordered history of (blockId, status) pairs that goes with every upload. SyncActivePaths
        /// restores it from the saved point, and each upload helper appends to it.
        /// </summary>
        public List<InteractiveParamPath> mCurActivePaths = new List<InteractiveParamPath>();
        private void PrintfActivePaths(string msg)
        {
            StringBuilder sb = new StringBuilder();
            string curPath = JsonUtility.ToJson(mCurActivePaths);
            sb.AppendFormat("{0} curPath:{1}", msg, curPath);
            sb.AppendLine();
            foreach (InteractiveParamPath path in mCurActivePaths)
            {
                sb.AppendFormat("{0}:{1}", path.blockId, path.status);
                sb.AppendLine();
            }
            Log(sb.ToString());
        }
        /// <summary>
        /// Appends a record. Status "0" or "6" first removes the entries from the first one with
        /// the same blockId to the end of the list. Example: [A:6, B:2, C:6] with (B,"0") becomes
        /// [A:6, B:0]. A blockId that is not present removes nothing.
        /// </summary>
        private void AddActivePaths(string blockId,string status)
        {
            PrintfActivePaths(string.Format("Before AddActivePath blockid={0},status={1}",blockId,status));
            if (status.Equals("0") || status.Equals("6"))
            {
                Log(string.Format("AddActivePaths() status is:{0},need check remove node", status));
                int startIndex = -1;
                for (int i = 0; i < mCurActivePaths.Count; i++)
                {
                    InteractiveParamPath path = mCurActivePaths[i];
                    if (path.blockId.Equals(blockId))
                    {
                        startIndex = i;
                        break;
                    }
                }
                // i-- undoes the shift caused by RemoveAt, so the loop removes startIndex again
                // and again until the list ends there. A startIndex of -1 skips the loop.
                for (int i = startIndex; i > -1 && i < mCurActivePaths.Count; i++)
                {
                    mCurActivePaths.RemoveAt(i--);
                }
            }
            InteractiveParamPath newPath = new InteractiveParamPath();
            newPath.blockId = blockId;
            newPath.status = status;
            mCurActivePaths.Add(newPath);


            Log(string.Format("AddActivePaths() blockid={0},status={1}",blockId,status));
            PrintfActivePaths("After AddActivePaths()");
        }

        /// <summary>
        /// Last progress sample and its tvId. Crossing detection compares against them only when
        /// the tvId is unchanged.
        /// </summary>
        private long preProgressTime = 0;
        private long preProgressTVId = 0;
        /// <summary>
        /// tvId from the last OnStarted, compared by OnRestartPlayCurrentTvId.
        /// </summary>
        private long onstartedTvId = 0;

        /// <summary>
        /// Replaces the history with copies of the saved point's paths. A null point leaves the
        /// current list untouched, and a point without paths leaves it empty.
        /// </summary>
        public void SyncActivePaths(  InteractiveLastPointInfoProto lastPoint)
        {
            Log("SyncActivePaths()");
            if (lastPoint != null)
            {
                mCurActivePaths.Clear();
                if (lastPoint.paths != null)
                {
                    for (int i = 0; i < lastPoint.paths.Count; ++i)
                    {
                        InteractiveParamPath path = new InteractiveParamPath();
                        path.blockId = lastPoint.paths[i].blockId;
                        path.status = lastPoint.paths[i].status;
                        mCurActivePaths.Add(path);
                    }
                }
            }
            else
            {
                Log("SyncActivePaths lastpoint is null", true);
            }
            PrintfActivePaths("After SyncActivePaths");
        }
        /// <summary>
        /// Only a restart of the video that has already started sets the skip flag; any other id
        /// clears it.
        /// </summary>
        public void OnRestartPlayCurrentTvId(long tvid)
        {
            if(onstartedTvId == tvid)
            {
                Log(string.Format("OnRestartPlayCurrentTvId() set mNeedSkipStart to true tvid={0} has started.",tvid));
                mNeedSkipToNextStatus = true;
            }
            else
            {
                Log(string.Format("OnRestartPlayCurrentTvId() not set mNeedSkipToNextStatus to true tvid={0} hasn't started pretvid={1}",tvid,onstartedTvId));
                mNeedSkipToNextStatus = false;
            }
        }
        /// <summary>
        /// Latest known position in ms. OnStarted sets it to the start position and each progress
        /// sample updates it; switch times and uploads derive from it.
        /// </summary>
        private long mcurTvIdPlayCurPosition = 0;
        public void DoReStartVideoSDKPrepareMovie()
        {
        }
        /// <summary>
        /// Main start handler. OnStartInteractiveStatus runs while mFirstStart still holds the
        /// value from before this start, because the flag is cleared only at the end. The chain
        /// then gets its first node, advances, or is kept when a restart was flagged. Last, vod
        /// playback is searched for blocks, while cut scenes lock the player control.
        /// </summary>
        public void OnStarted(long albumid,long tvid, string url, long startposition, int duration)
        {
            RefreshCurPlayBlock(tvid);
            mOnStarted = true;
            mSetToEndTime = 0;
            onstartedTvId = tvid;
            Log(string.Format("Video OnStarted() albumId={0},tvId={1},url={2},startPosition={3},status={4},VideoQpId={5},mNeedSkipToNextStatus={6},duration={7}", albumid, tvid, url, startposition, mStatusData.mStatus, mStatusData.videoId,mNeedSkipToNextStatus,duration));
            // Assumes an index is loaded; the main play block is looked up by its file name.
            mMainPlayBlock = CurIndexFileData.FindPlayBlockWithFileName(GetMainVideoId);
            mcurTvIdPlayCurPosition = startposition;
            OnStartInteractiveStatus( albumid, tvid, url, startposition);
            ValleTra.YKUI.UIMessageData interactiveMessage = new ValleTra.YKUI.UIMessageData(MessageKey.InterctiveVideoStarted, null);
            ValleTra.YKUI.YKPageManager.GetInstance().GetYKPage<ValleTra.YKUI.YKVideoPlayPage>(ValleTra.YKUI.YKPageType.YKVideoPlayPage).SendMessageToCacheView(interactiveMessage);
            mStatusData.mWaitForSeek = false;
            if(mCurStatus == null)
            {
                // tvId 0 means a local cut scene, so the first node gets the CutScene type.
                PlayStatus.TYPE status = tvid == 0 ? PlayStatus.TYPE.CutScene : PlayStatus.TYPE.Normal;
                PlayStatus newStatus = GetNewStatus(status, albumid, tvid, url, startposition);
                mCurStatus = newStatus;
            }
            else if(!mNeedSkipToNextStatus)
            {
                OnMoveToNextStatus(albumid, tvid, url, startposition);
            }
            else
            {
                Log("PlayStatus:mNeedSkipToNextStatus just skip current status.");
            }
            // The skip flag applies to a single start only.
            mNeedSkipToNextStatus = false;
            
            Log(string.Format("PlayStatus:CurStatus={0}", mCurStatus.ToString()));
            //Search
            if (mCurStatus.mType != PlayStatus.TYPE.CutScene)
            {
                IXVAFENIndexPlayBlock playBlock = CurIndexFileData.FindPlayBlockWithFileName(tvid.ToString());
                ExecuteSearchBlock(playBlock, startposition * 0.001f);
                mVideoInterface.SetIVGRelaxControlType(IVGRelaxControlType.RelaxControl);
            }
            else
            {
                mVideoInterface.SetIVGRelaxControlType(IVGRelaxControlType.NoRelaxControl);
                HideInteractBlockUI();
            }
            mStatusData.mFirstStart = false;
        }
        /// <summary>
        /// Drops nodes from the head until one matches the started video by tvId and url, makes it
        /// current, and queues its next node. If none matches, every node has been freed and a
        /// fresh node is created. Example: tv 100 → cut scene (0, file) → tv 200; when the cut
        /// scene starts, the tv 100 node is freed, the cut scene becomes current and tv 200 is
        /// queued.
        /// </summary>
        private void OnMoveToNextStatus(long albumid, long tvid, string url, long startposition)
        {
            PlayStatus ps = mCurStatus;
            PlayStatus last = ps;
            while (ps != null)
            {
                if (!ps.SameStatus(tvid,url))
                {
                    last = ps.mNextPlayStatus;
                    FreeStatus(ps);
                    ps = last;
                }
                else
                {
                    break;
                }
            }
            mCurStatus = ps;
            
            if (mCurStatus == null)
            {
                Log("PlayStatus::OnMoveToNextStatus:mCurStatus is Null Need to create CurStatus");
                PlayStatus.TYPE status = tvid == 0 ? PlayStatus.TYPE.CutScene : PlayStatus.TYPE.Normal;
                ps = GetNewStatus(status, albumid, tvid, url, startposition);
                mCurStatus = ps;
            }
            else if (TriggerSetNextStatus(mCurStatus))
            {
                Log(string.Format("PlayStatus:OnMoveToNextStatus:to next play:{0}",mCurStatus.mNextPlayStatus.ToString()));
            }
            else
            {
                Log("PlayStatus:OnMoveToNextStatus:Has no next play status.");
            }
        }
        /// <summary>
        /// Shuts down the script, init and record modules; the X, UI and statistic modules are not
        /// shut down here.
        /// </summary>
        public void ShutDown()
        {
            if(mScriptModule != null)
            {
                mScriptModule.ShutDown();
            }
            if(mInitModule != null)
            {
                mInitModule.ShutDown();
            }
            if(mRecordModule != null)
            {
                mRecordModule.ShutDown();
            }
        }

        /// <summary>
        /// Jumps back to a story-graph node. For BLOCK the target is the interact block's play
        /// block at the block start minus DefinedOffset seconds; for VIDEO it is the play block
        /// from 0. A reset upload is sent first, and mFromPlay is set so that
        /// OnStartInteractiveStatus reports the line play once the video starts. The chain is
        /// emptied after the switch request, so the next OnStarted builds a new head.
        /// </summary>
        public void OnIVGInteractiveBackToPast(QYIVGUIMessageDefine.StoryGraphNodeUIMsg node)
        {
            if (node == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, "OnIVGInteractiveBackToPast() Node is Null");
            }
            else
            {
                int targetSeconds = 0;
                string targetTvId = string.Empty;
                if (node.type.Equals("BLOCK"))
                {
                    IVG.Protocol.IXVAFENIndexInteractBlock interactBlock = FindInteractBlockWithId(CurIndexFileData, node.id);
                    if (interactBlock == null)
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, "OnIVGInteractiveBackToPast() BLOCK Can't find InteractBlock=" + node.id);
                    }
                    else
                    {
                        IVG.Protocol.IXVAFENIndexPlayBlock belongToPlayBlock = CurIndexFileData.FindPlayBlock(interactBlock.inPlayBlockId);
                        if(belongToPlayBlock == null)
                        {
                            DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, "OnIVGInteractiveBackToPast() BLOCK Can't find PlayBlock=" + interactBlock.inPlayBlockId);
                        }
                        else
                        {
                            // The reset upload has status 0, which also trims the path history
                            // starting at this node's id.
                            UpLoadLineReset(false, belongToPlayBlock.mFileName, belongToPlayBlock.mFileName, node.id, node.playBlockId);
                            mInteractiveStatusData.Reset();
                            mInteractiveStatusData.mFromPlay = WhereFromPlay.FromLineInteractBlockToPlay;
                            mInteractiveStatusData.mSwitchTime = (int)(interactBlock.mStartTime - DefinedOffset);
                            targetTvId = belongToPlayBlock.mFileName;
                            // Example: a block start of 42.7 gives (int)37.7 = 37; the switch time
                            // becomes 37 and the value passed to the player becomes 37000.
                            targetSeconds = (int)(interactBlock.mStartTime - DefinedOffset) * 1000;
                        }
                    }
                }
                else if (node.type.Equals("VIDEO"))
                {
                    IVG.Protocol.IXVAFENIndexPlayBlock playBlock = CurIndexFileData.FindPlayBlock(node.id);
                    if (playBlock == null)
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, "OnIVGInteractiveBackToPast() VIDEO Can't find PlayBlock=" + node.id);
                    }
                    else
                    {
                        UpLoadLineReset(false, playBlock.mFileName, playBlock.mFileName, node.id, node.id);
                        mInteractiveStatusData.Reset();
                        mInteractiveStatusData.mFromPlay = WhereFromPlay.FromLinePlayBlockToPlay;
                        mInteractiveStatusData.mSwitchTime = 0;
                        targetSeconds = 0;
                        targetTvId = playBlock.mFileName;
                    }
                }
                else
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, "OnIVGInteractiveBackToPast() Unsupport Type=" + node.type);
                }
                if(mVideoInterface != null && !string.IsNullOrEmpty(targetTvId))
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, string.Format("OnIVGInteractiveBackToPast() tvId={0},time second={1},nodetype={2},id={3}", targetTvId, targetSeconds, node.type, node.id));
                    SetVVAuto(false);
                    mVideoInterface.RefreshStatistic(targetTvId, "2");
                    long longTargetTvId = Util.TryParseLong(targetTvId);
                    // The jump is requested before the chain is emptied. A node left in the chain
                    // would not match the jump target, and OnStarted creates a new head when
                    // mCurStatus is null.
                    mVideoInterface.IVGSwitchNextVideo(longTargetTvId, targetSeconds, string.Empty);
                    ResetPlayStatus();
                }
                else
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, string.Format("OnIVGInteractiveBackToPast() BackToPast Error interface is null?{0},targetTvId={1}_", (mVideoInterface == null), targetTvId));
                }
            }
        }
        public void OnPaused()
        {
            Log(string.Format("Video OnPaused()"));
        }
        public void OnResume()
        {
            Log(string.Format("Video OnResume()"));

        }
        public void OnComplete(long tvId)
        {
            Log(string.Format("Video OnComplete() video={0}", tvId));
        }
        public void OnPlayNext(long albumId, long tvId, string url)
        {
            // The message is formatted twice, but the outer Format only sees the finished string.
            Log(string.Format(string.Format("Video OnPlayNext() albumId={0},tvId={1},url={2},playblockIsn'tNull={3},mainTvid={4}", albumId,tvId,url,mCurPlayBlock != null,GetMainVideoId)));
            string sTvId = tvId.ToString();
            if (GetMode == IVG.Protocol.IXVAFENInteractMode.ExploreMode)
            {
                // In ExploreMode, a return to the main video after a play-block end action leaves
                // the statistic to the statistic module's callback, which picks "2" or "5" by its
                // manual flag.
                if (mCurBlockAction != null && tvId != 0 && sTvId.Equals(GetMainVideoId))
                {
                    if (mStatistic != null)
                    {
                        mStatistic.onExploreAutoBackToMainVideo((bool manual) =>
                        {
                            if (manual)
                            {
                                mVideoInterface.RefreshStatistic(string.Empty, "2");
                            }
                            else
                            {
                                mVideoInterface.RefreshStatistic(string.Empty, "5");
                            }
                        });
                    }
                }
                else if (tvId != 0)
                {
                    mVideoInterface.RefreshStatistic(sTvId, "2");
                }
            }
            else if (tvId != 0)
            {
                // In AlbumMode the main video is reported with an empty id. The code is "5" when
                // the last choice was automatic and "2" otherwise, and the auto flag is cleared
                // afterwards.
                sTvId = sTvId.Equals(GetMainVideoId) ? string.Empty : sTvId;
                mVideoInterface.RefreshStatistic(sTvId, mAutoToNextVideo ? "5" : "2");
                SetVVAuto(false);
            }
        }

        /// <summary>
        /// Progress handler, in ms. It always stores the position. Crossing detection runs only
        /// with an active block, the same tvId as the previous sample and no -1 in either sample;
        /// otherwise any UI is hidden for this sample.
        /// </summary>
        public void OnVideoProgressMoreFrequent(long tvId, long videoProgress)
        {
            DordatorLog.LogDebug(YKDebugLogPrefix.s_ivgDebug, string.Format("OnVideoProgress() GetMode={0},preTvId={1},tvId={2},progress={3},subtype={4},curpos={5}", GetMode, preProgressTVId, tvId, videoProgress, GetSubInteractType, mcurTvIdPlayCurPosition));
            mcurTvIdPlayCurPosition = videoProgress;
            if (mCurInteractBlock != null && preProgressTVId == tvId && videoProgress != -1 && preProgressTime != -1)
            {
	            float triggerTime = mCurInteractBlock.mStartTime;
                float curTime = (float)videoProgress * 0.001f;
                float preTime = (float)preProgressTime * 0.001f;
                Log(string.Format("OnVideoProgress() pre={0},cur={1},trigger={2}", preTime, curTime, triggerTime));
                if (GetMode == IVG.Protocol.IXVAFENInteractMode.ExploreMode)
                {
                    float endTime = triggerTime + mCurInteractBlock.mDuration;
                    // A UI still showing another block is hidden before the new block is
                    // evaluated.
                    if(mInteractUIModule.GetInteractUICurrentBlock() != mCurInteractBlock)
                    {
                        Log(string.Format("OnVideoProgress() Trigger CurUIBlock != CurInteractBlock"));
                        HideInteractBlockUI();
                    }
                    // Example with trigger 30 and duration 10: pre 29.8 and cur 30.1 show the UI.
                    // A jump from 20 to 35 also shows it, because 20 < 30 ≤ 35 < 40, while a jump
                    // to 41 goes to the hide branch.
                    if (preTime < triggerTime && curTime >= triggerTime && curTime < endTime)
                    {
                        Log(string.Format("OnVideoProgress() Trigger Interact to Show Explore UI"));
                        mCurInteractFileData = GetInteractFileData(mCurInteractBlock.mBlockId);
                        if (mCurInteractFileData != null)
                        {
                            mVideoInterface.SetIVGRelaxControlType(IVGRelaxControlType.NoRelaxControl);
                            ShowInteractBlockUI();
                        }
                        else
                        {
                            Log(string.Format("OnVideoProgress() Trigger Interact to show InteractFile is null"), true);

                        }
                    }
                    else if(curTime >= triggerTime + mCurInteractBlock.mDuration)
                    {
                        Log(string.Format("OnVideoProgress() Trigger Interact to Hide Now"));
                        mVideoInterface.SetIVGRelaxControlType(IVGRelaxControlType.RelaxControl);
                        HideInteractBlockUI();
                    }
                }
                else if (GetMode == IVG.Protocol.IXVAFENInteractMode.AlbumMode)
                {
                    // AlbumMode shows once per crossing of the start, has no end window, and also
                    // uploads the entry into the block.
                    if ( preTime < triggerTime && curTime >= triggerTime)
                    {
                        mCurInteractFileData = GetInteractFileData(mCurInteractBlock.mBlockId);
                        if (mCurInteractFileData != null)
                        {
                            mVideoInterface.SetIVGRelaxControlType(IVGRelaxControlType.NoRelaxControl);
                            ShowInteractBlockUI();
                            OnShowInteractive(mCurInteractBlock);
                            Log(string.Format("OnVideoProgress() Trigger Interact to ShowAlbum UI"));
                        }
                        else
                        {
                            Log(string.Format("OnVideoProgress() Trigger Interact to show InteractFile is null"), true);
                        }
                    }
                    // Example: with mSetToEndTime at 45000, progress 45999 does nothing and 46000
                    // forces the switch and clears the value. The check runs only while a block is
                    // active and the sample passes the tvId test above.
                    if (mSetToEndTime != 0 && mSetToEndTime + 1000 <= videoProgress)
                    {
                        Log(string.Format("OnVideoProgress() Just SwitchNow"));
                        mSetToEndTime = 0;
                        mVideoInterface.IVGSwitchVideoNow();
                    }
                }
                
            }
            else
            {
                HideInteractBlockUI();
            }
            // Saved last, so the next call compares against this sample.
            preProgressTime = videoProgress;
            preProgressTVId = tvId;
        }

        /// <summary>
        /// Pauses unless the block continues playing. Buttons and controls are rebuilt and the UI
        /// is shown only when the UI is not already showing this block, so repeated calls do not
        /// rebuild it.
        /// </summary>
        private void ShowInteractBlockUI()
        {
            Log("ShowInteractBlockUI()");
            if (mCurInteractBlock != null)
            {
                if (!mCurInteractBlock.mContinuePlay)
                {
                    mVideoInterface.Pause();
                }
                else
                {
                    mVideoInterface.Resume();
                }
            }
            if (mInteractUIModule.GetInteractUICurrentBlock() != mCurInteractBlock)
            {
                Log("ShowInteractBlockUI() Need Show UI");
                FliterButtons(mCurInteractFileData,mCurInteractBlock);
                FilterCtrls(mCurInteractFileData);
                mInteractUIModule.ShowInteractBlockUI(GetMode, this, mCurInteractBlock, mCurInteractFileData, mButtons,mCtrls,LocalFilePath);
            }
            else
            {
                Log("ShowInteractBlockUI() No Need to Show");
            }
        }
        private void HideInteractBlockUI()
        {
            DordatorLog.LogDebug(YKDebugLogPrefix.s_ivgDebug, "HideInteractBlockUI()");
            mInteractUIModule.HideInteractUI(null);
        }
        /// <summary>
        /// Lists reused across shows and passed to the UI module; each show rebuilds them and
        /// ResetCenterModule clears them.
        /// </summary>
        private List<IVG.Protocol.IXVAFENInteractButton> mButtons = new List<IVG.Protocol.IXVAFENInteractButton>();
        private List<IVG.Protocol.IXVAFENProtocolBaseInteractCtrl> mCtrls = new List<IVG.Protocol.IXVAFENProtocolBaseInteractCtrl>();
        /// <summary>
        /// Keeps the buttons that pass their X condition, in file order. The list is cleared first,
        /// so a null file or block leaves it empty.
        /// </summary>
        private void FliterButtons(IVG.Protocol.IXVAFENProtocolInteractFileData interactFile, IVG.Protocol.IXVAFENIndexInteractBlock interactBlock)
        {
            mButtons.Clear();
            if (interactFile == null || interactBlock == null)
            {
                Log("FliterButtons() file or block is null", true);
                return;
            }
            for (int i = 0; i < interactFile.mButtons.Count; ++i)
            {
                IVG.Protocol.IXVAFENInteractButton btn = interactFile.mButtons[i];
                if (CheckIfButtonMeetShowCondition(btn))
                {
                    mButtons.Add(btn);
                }
            }
        }
        /// <summary>
        /// Copies every control of the file without filtering.
        /// </summary>
        private void FilterCtrls(IVG.Protocol.IXVAFENProtocolInteractFileData interactFile)
        {
            mCtrls.Clear();
            if(interactFile == null)
            {
                return;
            }
            mCtrls.AddRange(interactFile.mCtrls);
        }
        /// <summary>
        /// Uploads entry into a block with status 1. switch_time is the block start truncated to a
        /// long, for example 42.7 → 42. The history is updated before BuildCommonParmas, so the
        /// upload already includes this entry.
        /// </summary>
        private void UpLoadEnterInteractiveBlock(IVG.Protocol.IXVAFENIndexInteractBlock block)
        {
            if (block == null)
            {
                Log(string.Format("UpLoadEnterInteractiveBlock() interactBlock is null"));
                return;
            }
            InteractiveParamEx param = new InteractiveParamEx();
            param.switch_time = (long)block.mStartTime;
            long ct = (long)block.mStartTime-5; //当前时间是剧情内时间，终分线需要减掉5秒
            param.currentTime = ct;
            param.status = 1;
            param.blockId = block.mBlockId;
            param.playBlockId = block.inPlayBlockId;

            AddActivePaths(block.mBlockId, param.status.ToString());
            BuildCommonParmas(param);
            DoUpLoadInteractive(AlbumInteractUpLoadType.EnterInteractBlock, param);
        }
        /// <summary>
        /// Uploads a choice with status 2. switch_time is the current position in whole seconds,
        /// currentTime is the target's start time, and autoSelect is sent as 1 or 0.
        /// </summary>
        private void UpLoadInteractiveActionWhenPlay(IVG.Protocol.IXVAFENIndexInteractBlock block, long nextPlayTime,bool autoSelect)
        {
            if (block == null)
            {
                Log(string.Format("UpLoadInteractiveActionWhenPlay() interactBlock is null"));
                return;
            }
            InteractiveParamEx param = new InteractiveParamEx();
            param.switch_time = (int)(mcurTvIdPlayCurPosition * 0.001f);
            param.currentTime = nextPlayTime;
            param.blockId = block.mBlockId;
            param.playBlockId = block.inPlayBlockId;
            param.autoSelect = autoSelect ? 1 : 0;
            param.status = 2;
            AddActivePaths(param.blockId, param.status.ToString());
            BuildCommonParmas(param);
            DoUpLoadInteractive(AlbumInteractUpLoadType.TriggerInteractInPlay, param);
        }
        /// <summary>
        /// Uploads leaving the current play block. With ending true it always sends status 4; with
        /// false it sends status 3 only when the history holds this block with status "6". Nothing
        /// is sent when the current tvId has no play block.
        /// </summary>
        private void UpLoadQuitPlay(bool ending)
        {
            IXVAFENIndexPlayBlock playBlock = CurIndexFileData.FindPlayBlockWithFileName(CurPlayTvId.ToString());
            if (playBlock == null)
            {
                Log(string.Format("UpLoadStatusAlbumMode() curPlayBlock is null tvId={0}", CurPlayTvId), true);
                return;
            }
            Log("UpLoadStatusAlbumMode() UpLoadQuitPlay playblockid="+ playBlock.mBlockId);

            InteractiveParamEx ciiparam = new InteractiveParamEx();
            ciiparam.blockId = playBlock.mBlockId;
            ciiparam.playBlockId = playBlock.mBlockId;
            ciiparam.status = ending ? 4 : 3;
            ciiparam.tvId = playBlock.mFileName;
            ciiparam.currentTime = (int)(mcurTvIdPlayCurPosition*0.001f);
            AlbumInteractUpLoadType mtype = ending ? AlbumInteractUpLoadType.ToEndQuitPlay : AlbumInteractUpLoadType.ExitFromPlayBlock;
            bool hasUploadStatus = false;
            if(mtype == AlbumInteractUpLoadType.ExitFromPlayBlock) 
            {
                foreach(InteractiveParamPath path in mCurActivePaths)
                {
                    if(path.blockId.Equals(playBlock.mBlockId) && path.status.Equals("6"))
                    {
                        hasUploadStatus = true;
                        break;
                    }
                }
            }
            else
            {
                hasUploadStatus = true;
            }
            if (hasUploadStatus)
            {
                AddActivePaths(ciiparam.blockId, ciiparam.status.ToString());
                BuildCommonParmas(ciiparam);
                DoUpLoadInteractive(mtype, ciiparam);
            }
            else
            {
                Log(string.Format("UpLoadStatusAlbumMode() UpLoadQuitPlay playblockid={0} hasn't status=6",playBlock.mBlockId));
            }

        }
        /// <summary>
        /// Uploads playback resumed from a play-block node with status 6 and switch_type 5. Status
        /// 6 also trims the history at this block before the entry is appended.
        /// </summary>
        private void UpLoadLinePlayBlockPlay(IXVAFENIndexPlayBlock block,string tvId,int switchTime, int currentTime)
        {
            if (block != null)
            {
                InteractiveParamEx param = new InteractiveParamEx();
                param.status = 6;
                param.switch_time = switchTime;
                param.blockId = block.mBlockId;
                param.playBlockId = block.mBlockId;
                param.switch_type = 5;
                param.currentTime = currentTime;
                AddActivePaths(block.mBlockId, param.status.ToString());
                BuildCommonParmas(param);
                DoUpLoadInteractive(AlbumInteractUpLoadType.LinePlayBlockPlay, param);
            }
            else
            {
                Log("UpLoadLinePlayBlockPlay() can't find block tvId=" + tvId);
            }
        }
        /// <summary>
        /// Interact-block counterpart with switch_type 2; playBlockId is also set to the interact
        /// block's id.
        /// </summary>
        private void UpLoadLineInteractBlockPlay(IXVAFENIndexInteractBlock block, int switchTime, int currentTime)
        {
            if (block != null)
            {
                InteractiveParamEx param = new InteractiveParamEx();
                param.status = 6;
                param.switch_time = switchTime;
                param.switch_type = 2;
                param.currentTime = currentTime;
                param.blockId = block.mBlockId;
                param.playBlockId = block.mBlockId;
                AddActivePaths(block.mBlockId, param.status.ToString());
                BuildCommonParmas(param);
                DoUpLoadInteractive(AlbumInteractUpLoadType.LineInteractBlockPlay, param);
            }
            else
            {
                Log("UpLoadLineInteractBlockPlay() IXVAFENIndexInteractBlock is null");
            }
        }
        /// <summary>
        /// Reset upload with status 0. switch_type is 5 when fromplayblock is true and 2 otherwise;
        /// the callers shown pass false.
        /// </summary>
        private void UpLoadLineReset(bool fromplayblock, string albumId, string tvId, string blockId,string playBlockId)
        {
            InteractiveParamEx param = new InteractiveParamEx();
            param.status = 0;
            param.blockId = blockId;
            param.playBlockId = playBlockId;
            param.tvId = tvId;
            param.albumId = albumId;
            param.switch_type = fromplayblock ? 5 : 2;
            AddActivePaths(blockId, param.status.ToString());
            BuildCommonParmas(param);
            Log(string.Format("UpLoadLineReset() param={0}",param.ToString()));
            DoUpLoadInteractive(AlbumInteractUpLoadType.LineInteractPointToRestartPlay, param);
        }

        /// <summary>
        /// Restart-from-ending upload that carries the main video id and status 0.
        /// </summary>
        private void UpLoadEndingRestart()
        {
            InteractiveParamEx param = new InteractiveParamEx();
            param.tvId = GetInteractMainVideoIdOrEnterVideoId;
            param.status = 0;
            BuildCommonParmas(param);
            DoUpLoadInteractive(AlbumInteractUpLoadType.ToEndToRestartPlay, param);
        }
        /// <summary>
        /// Uploads one of the start kinds with status 6. switch_type is 1 for begin and record, 3
        /// after an interactive switch and 4 after a sequential one. A missing play block is sent
        /// as "0". Other kinds are logged, and nothing is appended or sent.
        /// </summary>
        private void UpLoadInteractive(AlbumInteractUpLoadType uploadType, int currentTime, int switchTime)
        {
            InteractiveParamEx param = new InteractiveParamEx();
            param.switch_time = switchTime;
            IXVAFENIndexPlayBlock playBlock = CurIndexFileData.FindPlayBlockWithFileName(CurPlayTvId.ToString());
            if (playBlock == null)
            {
                Log(string.Format("UpLoadStatusAlbumMode() curPlayBlock is null tvId={0}", CurPlayTvId), true);
            }
            bool isAction = true;
            switch (uploadType)
            {
                case AlbumInteractUpLoadType.FromBeginPlay:
                    param.status = 6;
                    param.switch_type = 1;
                    param.blockId = playBlock == null ? "0" : playBlock.mBlockId;
                    param.playBlockId = playBlock == null ? "0" : playBlock.mBlockId;
                    param.tvId = CurPlayTvId.ToString();
                    param.currentTime = currentTime;
                    break;
                case AlbumInteractUpLoadType.FromRecordPlay:
                    param.status = 6;
                    param.switch_type = 1;
                    param.playBlockId = playBlock == null ? "0" : playBlock.mBlockId;
                    param.blockId = playBlock == null ? "0" : playBlock.mBlockId;
                    param.tvId = CurPlayTvId.ToString();
                    param.currentTime = currentTime;
                    break;
                case AlbumInteractUpLoadType.FromPlayToNextVideoPlayInteract:
                case AlbumInteractUpLoadType.FromPlayToNextVideoPlaySequence:
                    int switchtype = (uploadType == AlbumInteractUpLoadType.FromPlayToNextVideoPlayInteract ? 3:4);
                    param.status = 6;
                    param.playBlockId = playBlock == null ? "0" :playBlock.mBlockId;
                    param.blockId = playBlock == null ? "0" : playBlock.mBlockId;
                    param.switch_type = switchtype;
                    param.tvId = CurPlayTvId.ToString();
                    param.currentTime = currentTime;
                    break;
                default:
                    isAction = false;
                    Log("UpLoadStatusAlbumMode() UnSupport Type=" + uploadType, true);
                    break;
            }
            if (isAction)
            {
                AddActivePaths(param.blockId, param.status.ToString());
                BuildCommonParmas(param);
                DoUpLoadInteractive(uploadType, param);
            }
        }
    
	    /// <summary>
	    /// Sends the record through the interactive user service. The callback is ignored unless
	    /// its token matches this request. A non-zero status resends the same param with retryCount
	    /// decremented, so the default of 1 allows at most two attempts.
	    /// </summary>
	    private void DoUpLoadInteractive(AlbumInteractUpLoadType uploadType, InteractiveParamEx param, int retryCount = 1)
        {
            if(param == null)
            {
                Log(string.Format("DoUpLoadInteractive() uploadType={0},param is null",uploadType), true);
                return;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("DoUpLoadInteractive() uploadType={0},{1}", uploadType, param.ToString());
            Log(sb.ToString());
            uint requestToken = ProxyServer.Inst.GetToken();
            VRServiceManager.GetLoginService().GetInteractiveUser().PrepareInteractiveEx(requestToken, param, delegate(uint token, int status, object retData)
            {
                if (requestToken == token)
                {
                    if (status == 0)
                    {
                        Log("DoUpLoadInteractive() success");
                    }
                    else
                    {
                        if (retryCount > 0)
                        {
                            --retryCount;
                            Log("DoUpLoadInteractive() success retry now");
                            DoUpLoadInteractive(uploadType, param, retryCount);
                        }
                        else
                        {
                            Log("DoUpLoadInteractive() Fail", true);
                        }
                    }
                } 
            });
        }
	
        /// <summary>
        /// Fills the fields that every upload shares from the index file and the current state.
        /// interactionMode is 1 in AlbumMode and 0 otherwise. Each X value is added as "global_" +
        /// key with its value as a string. The path history is copied entry by entry, so later
        /// AddActivePaths calls do not change a param that was already sent.
        /// </summary>
        private void BuildCommonParmas(InteractiveParamEx param)
        {
            if(param == null)
            {
                return;
            }
            string mainTvId = CurIndexFileData.GetMainVideoId;
            string fileName = CurIndexFileData.GetFileName;
            string version = CurIndexFileData.GetFileVersion;
            string protocVersion = CurIndexFileData.GetProtocolVersion;

            param.albumId = AlbumId.ToString();
            if(CurIndexFileData.GetMode == IXVAFENInteractMode.AlbumMode)
            {
                param.interactionMode = 1;
            }
            else
            {
                param.interactionMode = 0;
            }
            param.uniqueId = mainTvId;
            param.fileName = fileName;
            param.version = version;
            param.protocolVersion = protocVersion;

            foreach (KeyValuePair<string, float> x in  mXModule.XValues)
            {
                if (param.mglobalvalues == null)
                {
                    param.mglobalvalues = new Dictionary<string, string>();
                }
                param.mglobalvalues.Add( "global_" + x.Key, x.Value.ToString());
            }

            if (param.activatedPaths != null)
            {
                param.activatedPaths.Clear();
            }
            foreach (InteractiveParamPath path in mCurActivePaths)
            {
                if (param.activatedPaths == null)
                {
                    param.activatedPaths = new List<InteractiveParamPath>();
                }
                InteractiveParamPath newPath = new InteractiveParamPath();
                newPath.blockId = path.blockId;
                newPath.status = path.status;
                param.activatedPaths.Add(newPath);
            }
        }
        public void SetNextVideo(long tvId)
        {
        }
        public bool IsCurVideoPlayOver()
        {
            return false;
        }
        /// <summary>
        /// Set through SetVVAuto by ExecuteAction and cleared by OnPlayNext in AlbumMode, which
        /// reads it to choose the statistic code.
        /// </summary>
        private bool mAutoToNextVideo = false;
        public void SetVVAuto(bool auto)
        {
            mAutoToNextVideo = auto;
        }
        /// <summary>
        /// Shows the resume toast only before the first OnStarted; the position is formatted by
        /// GetTimeText.
        /// </summary>
        public void CheckHistoryTipsIVG(int startPos)
        {
            if (mOnStarted)
            {
                return;
            }
            string tipsInfo = string.Format("{0}{1}" + "{2}", "即将从", YK_VideoMoudleTools.GetTimeText(startPos), "处进行续播");
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "CheckHistoryTips() In InteractMode:" + tipsInfo);
            new Toast(YKPageType.YKVideoPlayPage).Show(tipsInfo);
        }
    }
}
