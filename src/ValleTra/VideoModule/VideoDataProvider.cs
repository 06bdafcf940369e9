/*
 * Holds the per-session state of one video playback and answers the player's and UI's questions
 * about it. That state covers the current play data, authentication and purchase info, routing
 * into interactive mode, live timing, barrage and Dolby switches, bit-stream selection and
 * next-video lookup. SetVideoBaseData and OnEnterVideoPlay run ResetVideoData first, which clears
 * the session fields, the stream provider and the per-tvid progress and duration caches. Most
 * getters branch on the play type (Vod, Live, LiveChat, Offline) and cast m_curVideoPlayData to
 * the matching subclass. Asynchronous requests write their results back into fields through
 * callbacks, and next-video replies are matched against the latest token. User switches for
 * header/tail skipping, barrage and Dolby are persisted through PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using brariVio;
using static ValleTra.DordatorVideo;
using Passport;
using IVG;
using IVG.Protocol;
using galriLia;
using ValleTra.YKUI;
using ViewUtil = ValleTra.YKUI.ViewUtil;

namespace ValleTra.VideoModule
{   public class VideoDataProvider : IBarrageDataProvider, IVideoAuthenticationDataInterface
    {
        /// <summary>
        /// Current play data. Most getters fall back to 0, null, false, Normal or Invalid when it
        /// is null. Others read it directly and need it set: InteractType (and so IsBlackCat),
        /// GetWideAngle, the live time getters and the subclass casts.
        /// </summary>
        private VideoPlayBaseData m_curVideoPlayData = null;
        
        #region 交互逻辑的一组变量 
        /// <summary>
        /// Ids, URL and duration of the clip the interactive player reports, set by
        /// SetIVGVideoMediaInfo. GetMediaTvId is compared with GetCurrentVideoQpId to tell the
        /// entry video from other clips. ResetVideoData does not clear these fields.
        /// </summary>
        private long curIVGVideoPlayerAlbumId = 0;
        private long curIVGVideoPlayerTVId = 0;
        private string curIVGVideoPlayerURL;
        private int curIVGDuration = 0;
        private QYIVGInitModule.InitStep curInteractiveInitStep;
        /// <summary>
        /// Per-tvid caches of the last known position and duration, kept for one session only.
        /// ResetVideoData clears both, and the getters return -1 when an id has no entry.
        /// </summary>
        private Dictionary<long, long> mVideoCurPositionDict = new Dictionary<long, long>();
        private Dictionary<long, int> mVideoCurDurationDict = new Dictionary<long, int>();
        /// <summary>
        /// Purchase data for the current video: coupon and sport ticket counts plus the pay info
        /// that the price getters read. ResetVideoData calls ResetInformation on it.
        /// </summary>
        private UserBuyVideoInformation mUserBuyInformation = new UserBuyVideoInformation();
        /// <summary>
        /// Records the clip the interactive player is on. Ids arrive as strings and go through
        /// TryParseLong before they are stored. duration is 0 when the caller omits it.
        /// </summary>
        public void SetIVGVideoMediaInfo(string albumId, string tvId, string url, int duration = 0)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("SetIVGVideoMediaInfo() albumid={0},tvid={1},url={2},duration={3}", albumId, tvId, url, duration));
            curIVGVideoPlayerAlbumId = UnityEngine.Util.TryParseLong(albumId);
            curIVGVideoPlayerTVId = UnityEngine.Util.TryParseLong(tvId);
            curIVGVideoPlayerURL = url;
            curIVGDuration = duration;
            
            // The debug info always gets an identifier: when tvId is null or empty, the URL is
            // shown in its place.
            if (string.IsNullOrEmpty(tvId))
            {
                DORDATORDebugVideoInfor.Ins.SetTvId(url);
            }
            else
            {
                DORDATORDebugVideoInfor.Ins.SetTvId(tvId);
            }
        }
        
        /// <summary>
        /// Stored value that callers set and read. ResetVideoData leaves it unchanged, so it
        /// survives a switch to new play data.
        /// </summary>
        public QYIVGInitModule.InitStep CurInteractiveInitStep
        {
            get
            {
                return curInteractiveInitStep;
            }
            set
            {
                curInteractiveInitStep = value;
            }
        }
        /// <summary>
        /// Progress of a purchase attempt, held in mPurchaseStatus. This class only stores and
        /// returns it, and ResetVideoData does not set it back to None.
        /// </summary>
        public enum PurchaseStatus
        {
            None = 0,
            Acquiring,
            Succeed,
            Failed,
        }
        
        private PurchaseStatus mPurchaseStatus = PurchaseStatus.None;
        public PurchaseStatus CurPurchaseStatus
        {
            get {
                return mPurchaseStatus;
            }
            set {
                mPurchaseStatus = value;
            }
        }
        
        /// <summary>
        /// The getter logs the request status next to the flag, because false can mean either that
        /// the check is still Acquiring or that access was denied.
        /// </summary>
        public bool HasVideoAuthen
        {
            get
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("HasVideoAuthen={0},Status={1}", mHasVideoAuthen, CurGetVideoAuthStatus.ToString()));
                return mHasVideoAuthen;
            }
            set
            {
                mHasVideoAuthen = value;
            }
        }
        
        private bool mHasVideoAuthen = false;

        /// <summary>
        /// Overwrites the auth flag from outside. The flag is stored even when qpId differs from
        /// the current video; that mismatch is only logged as an error. The RequestVideoAuthStatus
        /// value is left as it is.
        /// </summary>
        public void SetVideoAuthen(string why, bool has, long qpId)
        {
            mHasVideoAuthen = has;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("SetVideoAuthen() why={0},has={1},qpId={2}", why, has, qpId));
            if (qpId != GetCurrentVideoQpId)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("SetVideoAuthen() QpId={0} != CurrentQpId{1}", qpId, GetCurrentVideoQpId));
            }
        }

        /// <summary>
        /// NotPayVideo covers free content and the state after a reset. Acquiring means a check is
        /// outstanding. Done means a check finished, whether access was granted or not.
        /// </summary>
        public enum RequestVideoAuthStatus
        {
            NotPayVideo = 0,
            Acquiring,
            Done,
        }
        
        /// <summary>
        /// Private view of the auth state, read only by the HasVideoAuthen log. RequestVideoAuthen
        /// and ResetVideoData write mVideoAuthStatus directly.
        /// </summary>
        private RequestVideoAuthStatus CurGetVideoAuthStatus
        {
            get
            {
                return mVideoAuthStatus;
            }
            set
            {
                mVideoAuthStatus = value;
            }
        }
        
        private RequestVideoAuthStatus mVideoAuthStatus = RequestVideoAuthStatus.NotPayVideo;

        /// <summary>
        /// Returns the cached duration, or -1. SaveToLocalDuration never stores ids at or below 0,
        /// so a negative tvid also fails the ContainsKey test and yields -1.
        /// </summary>
        public int GetLocalDuration(long tvid)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "GetLocalDuration() tvid=" + tvid);
            if (tvid == 0 || mVideoCurDurationDict.ContainsKey(tvid) == false) return -1;
            return mVideoCurDurationDict[tvid];
        }

        /// <summary>
        /// Inserts the duration or overwrites an earlier one. A tvid of 0 or below is rejected with
        /// an error log. The duration is not range-checked, so 0 or negative values are stored as
        /// given.
        /// </summary>
        public void SaveToLocalDuration(long tvid, int duration)
        {
            if (tvid <= 0)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("SaveToLocalDuration() tvid={0},duration={1} tvid 0 skip", tvid, duration));
                return;
            }

            if(mVideoCurDurationDict.ContainsKey(tvid))
            {
                mVideoCurDurationDict[tvid]=duration;
            }
            else
            {
                mVideoCurDurationDict.Add(tvid,duration);
            }
            
            DordatorLog.LogDebug(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("SaveToLocalDuration() tvid={0},new duration={1}", tvid, duration));
        }

        /// <summary>
        /// Same lookup as GetLocalDuration, on the position cache. -1 can only mean "unknown",
        /// because SaveToLocalProgress never stores a negative progress.
        /// </summary>
        public long GetLocalProgress(long tvid)
        {
            if (tvid == 0 || mVideoCurPositionDict.ContainsKey(tvid) == false) return -1;
            return mVideoCurPositionDict[tvid];
        }
        
        /// <summary>
        /// Stores the position for tvid, and progress 0 is accepted. A non-positive tvid or a
        /// negative progress is logged and dropped, and any earlier value stays. Example: Save(42,
        /// 1500) followed by Save(42, -1) leaves 1500.
        /// </summary>
        public void SaveToLocalProgress(long tvid,long progress)
        {
            if (tvid <= 0)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("SaveToLocalProgress() tvid={0},progress={1} tvid 0 skip", tvid, progress));
                return;
            }
            else if(progress >= 0)
            {
                if(mVideoCurPositionDict.ContainsKey(tvid))
                {
                    mVideoCurPositionDict[tvid]=progress;
                }
                else
                {
                    mVideoCurPositionDict.Add(tvid,progress);
                }
                
                DordatorLog.LogDebug(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("SaveToLocalProgress() tvid={0},new progress={1}", tvid, progress));
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("SaveToLocalProgress() tvid={0},new progress={1}", tvid, progress));
            }
        }
        #endregion
        #region 交互模式 协议,交互中心 

        /// <summary>
        /// Two interaction centers exist side by side. InteractCenter and mInteractCenter pick
        /// mCatCenter when IsBlackCat holds and mCenter otherwise, so both must be given the video
        /// interface.
        /// </summary>
        private QYIVGInteractCenterModule mCenter = new QYIVGInteractCenterModule();
        private QYIVGBlackCatCenterModule mCatCenter = new QYIVGBlackCatCenterModule();
        /// <summary>
        /// Set only by OnInitInteractVideoDataSuc. MakeInitInteractVideoData and ResetVideoData
        /// clear it, so IsInteractModeVideo stays false until init reports success.
        /// </summary>
        private bool mInInteractMode = false;
        /// <summary>
        /// Gives the same player interface to both centers, because which one is used is decided
        /// later from InteractType.
        /// </summary>
        public void SetInteractModuleVideoInterface(IVGVideoInterface videointerface)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "SetInteractModuleVideoInterface()");
            mCenter.SetVideoInterface(videointerface);
            mCatCenter.SetVideoInterface(videointerface);
        }

        /// <summary>
        /// Public accessor that is null unless the video is in interactive mode right now. Many
        /// getters below treat a non-null result as the test for interactive playback.
        /// </summary>
        public IVGInteractCenterInterface InteractCenter 
        {
            get
            {
                if (IsInteractModeVideo)
                {
                    if (IsBlackCat)
                    {
                        return mCatCenter;
                    }
                    else
                    {
                        return mCenter;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Unlike InteractCenter, picks a center without checking the mode. That suits init and
        /// IsInteractModeVideo, which run before the mode is known. It reads InteractType, so play
        /// data must be set.
        /// </summary>
        private IVGInteractCenterInterface mInteractCenter
        {
            get
            {
                if (IsBlackCat)
                {
                    return mCatCenter;
                }
                else
                {
                    return mCenter;
                }
            }
        }
        /// <summary>
        /// Shuts down whichever center matches IsBlackCat. The NeedTryInteractMode guard comes
        /// first because it is false without play data, and IsBlackCat would otherwise read
        /// InteractType from null data.
        /// </summary>
        public void CloseInteract()
        {
            if (NeedTryInteractMode)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivg, "CloseInteract()");
                if (IsBlackCat && mCatCenter != null)
                {
                    mCatCenter.ShutDown();
                }
                else if(mCenter != null)
                {
                    mCenter.ShutDown();
                }
            }
        }

        /// <summary>
        /// Cookie stored and returned through LiveChatUserAuthCookie. ResetVideoData does not clear
        /// it.
        /// </summary>
        protected string mLiveChatUserAuthCookie = string.Empty;


        /// <summary>
        /// Completion side of MakeInitInteractVideoData: needInteract becomes the mode flag that
        /// IsInteractModeVideo checks.
        /// </summary>
        public void OnInitInteractVideoDataSuc(bool needInteract)
        {
            mInInteractMode = needInteract;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivg, string.Format("OnInitInteractVideoDataSuc() albumId={0},tvId={1},needInteract={2}",GetCurrentPlayAlbumQpid,GetCurrentVideoQpId,needInteract));
        }

        /// <summary>
        /// Starts interactive init for the current video. The mode flag is cleared first, so the
        /// video counts as non-interactive until OnInitInteractVideoDataSuc runs. The current video
        /// qpid goes in the albumId argument, together with a fresh proxy token, a fixed version
        /// string and the caller's callback.
        /// </summary>
        public void MakeInitInteractVideoData(Action<QYIVGInitModule.InitStep, System.Object> callback)
        {
            mInInteractMode = false;
            string albumId = GetCurrentVideoQpId.ToString();
            string ivgVersion = "1.15";
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivg, "MakeInitInteractVideoData() VideoDataProvider IVG Version:" + ivgVersion);
            uint token = ProxyServer.Inst.GetToken();
            mInteractCenter.MakeInitInteractVideo(token, ivgVersion, albumId, callback);
        }

        /// <summary>
        /// False when no play data is set. CloseInteract and IsInteractModeVideo rely on this to
        /// guard their reads of InteractType.
        /// </summary>
        public bool NeedTryInteractMode
        {
            get
            {
                return m_curVideoPlayData != null ? m_curVideoPlayData.NeedTryInteractMode : false;
            }
        }

        /// <summary>
        /// Read straight from play data with no null check; IsBlackCat and everything built on it
        /// depend on play data being set.
        /// </summary>
        public int InteractType
        {
            get
            {
                return m_curVideoPlayData.InteractType;
            }
        }

        /// <summary>
        /// None outside interactive mode; otherwise the mode that the selected center reports.
        /// </summary>
        public IXVAFENInteractMode CurInteractMode
        {
            get
            {
                if (InteractCenter == null) return IXVAFENInteractMode.None;

                return InteractCenter.GetMode;
            }
        }

        /// <summary>
        /// True only in explore mode while the player's media tvid differs from the current video
        /// qpid. Example: qpid 100 with media tvid 205 gives true; media tvid 100 gives false.
        /// </summary>
        public bool IsInExploreVideo
        {
            get
            {
                if (CurInteractMode == IXVAFENInteractMode.ExploreMode)
                {
                    if (GetMediaTvId == GetCurrentVideoQpId)
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// In black-cat mode, true when the playing tvid matches neither the guide video id nor the
        /// end video id reported by the center. Both ids arrive as strings and are parsed before
        /// the comparison.
        /// </summary>
        public bool IsInCatNormalVideo
        {
            get
            {
                if (CurInteractMode == IXVAFENInteractMode.BlackCatMode)
                {
                    string videoIdGuide = InteractCenter.GetInteractGuideVideoId;
                    string videoIdEnd = InteractCenter.GetInteractEndVideoId;
                    if (GetMediaTvId != UnityEngine.Util.TryParseLong(videoIdGuide) && GetMediaTvId != UnityEngine.Util.TryParseLong(videoIdEnd))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Three conditions in order: play data asks for interaction, init succeeded, and the
        /// selected center reports a valid interactive video. The first two short-circuit before
        /// mInteractCenter reads InteractType.
        /// </summary>
        public bool IsInteractModeVideo
        {
            get
            {
                //外部感知 地包天, 内部是 qy 交互 正在交互 而已
                if (!NeedTryInteractMode || !mInInteractMode) return false;
                
                return mInteractCenter.GetValidInteractVideo;
            }
        }
        
        /// <summary>
        /// False outside interactive mode; otherwise returns the selected center's
        /// NeedResponseCompleteToNextIVG flag.
        /// </summary>
        public bool NeedResponseCompleteToNext
        {
            get
            {
                //外部感知 地包天, 内部是 qy 交互 正在交互 而已
                if (!IsInteractModeVideo) return false;
                return mInteractCenter.NeedResponseCompleteToNextIVG;
            }
        }
        #endregion
        #region 视频鉴权 协议， 以版权鉴权为主

        // 发送视频鉴权请求
        public void RequestVideoAuthen()
        {
            // First sets auth to Acquiring and denied. Content that needs auth with no user logged
            // in ends at once as Done and denied. A logged-in user gets an async sport-chat check
            // whose callback sets Done and grants access only for ret 0. Content that needs no
            // auth is marked NotPayVideo and granted at once. Interactive videos always take that
            // last branch, because IsNeedAuthVideo is false whenever InteractCenter is non-null.
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "RequestVideoAuthen() Start");
            mVideoAuthStatus = RequestVideoAuthStatus.Acquiring;
            mHasVideoAuthen = false;
            if (IsNeedAuthVideo)
            {
                mVideoAuthStatus = RequestVideoAuthStatus.Acquiring;
                if (HasLogin == false)
                {
                    mVideoAuthStatus = RequestVideoAuthStatus.Done;
                    mHasVideoAuthen = false;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "RequestVideoAuthen() Not Login");
                    return;
                }

                //根据Diff出的版本5.2版本修改为先判断体育 本影贯通新增...
                YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                // Until this callback runs, HasVideoAuthen stays false and the status stays
                // Acquiring.
                pageData.CheckSportChatAuthen(delegate(int ret)
                {
                    mVideoAuthStatus = RequestVideoAuthStatus.Done;

                    if (ret == 0)
                    {
                        mHasVideoAuthen = true;
                    }
                    else
                    {
                        mHasVideoAuthen = false;
                    }
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider,string.Format("RequestVideoAuthen() Done Authen={0}",mHasVideoAuthen));
                }, GetCurrentVideoQpId.ToString()); 
            }
            else
            {
                mVideoAuthStatus = RequestVideoAuthStatus.NotPayVideo;
                mHasVideoAuthen = true;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "RequestVideoAuthen() Done Free Video");
            }
        }

        /// <summary>
        /// Overwrites the stored coupon count rather than adding to it.
        /// </summary>
        public void InsertCouponCount(uint count)
        {
            DordatorLog.LogDebug(YKDebugLogPrefix.s_refactorVideoDataProvider,string.Format("AcquireVideoInfoPurchase() InsertCouponCount Count={0}",count));
            mUserBuyInformation.mUserCouponCount = count;
        }

        /// <summary>
        /// qpId is only logged; the stored count is not tied to any video id.
        /// </summary>
        public void InsertSportTicketCount(long qpId, uint count)
        {
            DordatorLog.LogDebug(YKDebugLogPrefix.s_refactorVideoDataProvider,string.Format("AcquireVideoInfoPurchase() InsertSportTicketCount Count={0},QpId={1}", count,qpId));
            mUserBuyInformation.mUserSportTicketCount = count;
        }

        public uint GetUserCouponCount 
        {
            get 
            {
                return mUserBuyInformation.mUserCouponCount;
            }
        }
        
        public uint GetUserSportTicketCount
        {
            get 
            {
                return mUserBuyInformation.mUserSportTicketCount;
            }
        }

        /// <summary>
        /// Stores the pay info and qpId even when payInfo is null. With null info the price getters
        /// return 0 and GetBuyInfoPid returns an empty string. Details are logged only for non-null
        /// info.
        /// </summary>
        public void UpdateContentPayInfo(long qpId, VideoPurchaseProto payInfo)
        {
            mUserBuyInformation.mCurPayInfo = payInfo;
            mUserBuyInformation.mQpId = qpId;
            if (payInfo != null)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider,string.Format("AcquireVideoInfoPurchase() UpdateContentPayInfo QpId={0},Period={1},PeriodUnit={2},Price={3},VipPrice={4},UserPrice={5}", mUserBuyInformation.mQpId,
                   payInfo.period, payInfo.periodUnit.ToString(), payInfo.price, payInfo.vipPrice, payInfo.userPrice));
            }
        }
        #endregion

        #region
        /// <summary>
        /// Sport content needs a normal or super sport VIP. Other content needs the general VIP
        /// check from PassportUtil.
        /// </summary>
        public bool HasDolbyAuthen
        {
            get
            {
                if (IsSport)
                {
                   return VRServiceManager.GetLoginService().GetPassportUser().IsSportNormalVip() ||
                    VRServiceManager.GetLoginService().GetPassportUser().IsSportSuperVip();
                }
                else
                {
                    return PassportUtil.IsVipUser();
                }
            }
        }
        
        /// <summary>
        /// Invalid when no play data is set.
        /// </summary>
        public SubVideoManagerType GetManagerType
        {
            get
            {
                if (m_curVideoPlayData != null)
                {
                    return m_curVideoPlayData.VideoManagerType;
                }
                return SubVideoManagerType.Invalid;
            }
        }

        /// <summary>
        /// Resets the whole session before storing the new data, so progress caches, stream lists,
        /// preview and auth state from the previous video do not carry over. A null argument is
        /// accepted with a warning, and the null-safe getters then return their defaults.
        /// </summary>
        public void SetVideoBaseData(VideoPlayBaseData newData)
        {
            ResetVideoData();
            m_curVideoPlayData = newData;
            if (newData == null)
            {
                DordatorLog.LogWarning(YKDebugLogPrefix.s_refactorVideoDataProvider, "Warning SetVideoData VideoPlayBaseData == null");
            }
        }

        public VideoPlayBaseData CurVideoPlayData
        {
            get {
                return m_curVideoPlayData;
            }
        }

        /// <summary>
        /// Live and live chat never show subtitles. Otherwise flat video shows them only when 3D,
        /// and 360 or 180 panoramas always do. Example: flat 2D VOD gives false, a 180 panorama
        /// gives true.
        /// </summary>
        public bool HasAndEnableSubTitle
        {
            get {
                // 直播不支持字幕
                if (IsLive || IsLiveChat)
                {
                    return false;
                }
                if (GetVideoPanoramaType == VideoRenderType.Normal && m_curVideoPlayData.Is3D)
                {
                    return true;
                }
                else if (GetVideoPanoramaType == VideoRenderType.Panorama360 || GetVideoPanoramaType == VideoRenderType.Panorama180)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The reset must come before the auth request: ResetVideoData sets auth to NotPayVideo and
        /// denied, which would wipe the state RequestVideoAuthen had just set.
        /// </summary>
        public void OnEnterVideoPlay()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider,new object[] { "_testforreplay OnEnterVideoPlay()","IsOffLine:",IsOffLine });

            ResetVideoData();
            RequestVideoAuthen();
        }

        /// <summary>
        /// Mirror of the skip-header/tail preference. The getter rereads PlayerPrefs on every call,
        /// so this field only holds the last value read or saved.
        /// </summary>
        private bool mLocalSkipHeaderAndTailerEnabled = true;
        /// <summary>
        /// Header and tail times, set by UpdateHeaderAndTailerInfo and zeroed by ResetVideoData.
        /// </summary>
        private long mHeaderTime = 0;
        private long mTailerTime = 0;
        /// <summary>
        /// The global barrage flags come from the cloud reply in AcquireDataBeforeRealPlay, which
        /// also sets them false at its start. The local flag mirrors PlayerPrefs.
        /// </summary>
        private bool mGlobalDisplayBarrageEnabled = false;
        private bool mLocalBarrageDisplayEnabled = false;
        private bool mGlobalSendBarrageEnabled = false;
        private bool mGlobalFakeWriteBarrageEnabled = false;

        /// <summary>
        /// Live window compared against GetCurrentServerTime: start, end, and the replay period
        /// counted from start. These fields are public and are zeroed by ResetVideoData.
        /// </summary>
        public long mLiveStartTime = 0;
        public long mLiveEndTime = 0;
        public long mLivePlayBackTime = 0;
        /// <summary>
        /// Clock-sync pair: local stamp as Key and server stamp as Value, captured at the same
        /// moment. It defaults to (0,0), and then GetCurrentServerTime returns plain local time.
        /// ResetVideoData keeps it.
        /// </summary>
        private KeyValuePair<long, long> mSystemTime;
        private bool mLocalVideoDolbyEnable = false;
        private bool mLocalDownloadDolbyEnable = false;
        private brariVio.LiveChatStatus mLiveChatStatus;
        /// <summary>
        /// Holds the video and audio stream lists. The same instance is reused across videos, and
        /// ResetVideoData calls ResetProvider on it.
        /// </summary>
        private BitStreamDataProvider mBitStreamDataProvider = new BitStreamDataProvider();

        /// <summary>
        /// Clears session state for a new video. It leaves the interactive media info, the init
        /// step, purchase status, barrage flags, live chat status, the replay flags, the cookie and
        /// the clock sync untouched.
        /// </summary>
        private void ResetVideoData()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "ResetVideoData()");
            mNextVideoToken = 0;
            mNextVideoSquareData = null;
            mPreviewDuration = -1;

            mHasPreview = false;
            mHasPreviewOver = false;
            mInInteractMode = false;

            mHeaderTime = 0;
            mTailerTime = 0;
            mLiveStartTime = 0;
            mLiveEndTime = 0;
            mLivePlayBackTime = 0;
            mNextVideoStatus = GetNextVideoStatus.None;
            mUserBuyInformation.ResetInformation();
            mHasVideoAuthen = false;
            mVideoAuthStatus = RequestVideoAuthStatus.NotPayVideo;
            // The stream lists are emptied here, so UpdateVideoStreamList or its offline variants
            // must run again before the stream getters return data.
            GetBitStreamDataProvider.ResetProvider();
            mVideoError = null;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "ClearLocalProgresss()");
            mVideoCurPositionDict.Clear();
            mVideoCurDurationDict.Clear();
        }

        //video Qpid or liveChat roomid 
        public long GetCurrentVideoQpId
        {
            // 0 when no play data is set. SetVideoAuthen compares against this value, and the
            // auth, next-video and history requests send it.
            get {
                return m_curVideoPlayData == null? 0 : m_curVideoPlayData.GetCurrentVideoQpId;
            }
        }
        /// <summary>
        /// Id of the clip the interactive player reports. It can differ from GetCurrentVideoQpId
        /// during interactive playback, and it is 0 until SetIVGVideoMediaInfo runs.
        /// </summary>
        public long GetMediaTvId
        {
            get {
                return curIVGVideoPlayerTVId;
            }
        }
        public long GetMediaAlbumId
        {
            get {
                return curIVGVideoPlayerAlbumId;
            }
        }
        public string GetMediaURL
        {
            get {
                return curIVGVideoPlayerURL;
            }
        }
        public int GetMediaDuration
        {
            get {
                return curIVGDuration;
            }
        }
        public SquareInterface GetCurrentVideoSquareInterface
        {
            get {
                return m_curVideoPlayData == null? null : m_curVideoPlayData.VideoMeta;
            }
        }
        /// <summary>
        /// True when play data marks the video as either 8K or 6K; false without play data.
        /// </summary>
        public bool CurIs8KOr6KRender
        {
            get
            {
                return Is8K||Is6K;
            }
        }

        public bool Is8K
        {
            get {
                return m_curVideoPlayData != null && m_curVideoPlayData.Is8K;
            }
        }

        public bool Is6K
        {
            get {
                return m_curVideoPlayData != null && m_curVideoPlayData.Is6K;
            }
        }
        //本段逻辑是所属专辑的隐藏含义, 别乱摸此数值, 页面进入缓存下
        public long GetCurrentSubjectTopicQpId
        {
            // Returns the album qpid when it is a topic album, then the subject qpid when that is
            // one, otherwise 0. The subject branch reads play data directly, so play data must be
            // set whenever the album check fails.
            get {

                 long parenQpId = this.GetCurrentPlayAlbumQpid;
                 bool isTopic = TVApiUtil.CheckIfTopicAlbum(parenQpId.ToString());
                 if(isTopic == true)
                 {
                    return parenQpId;
                 }
                 
                 long subjectQpId = m_curVideoPlayData.SubjectQpId;
                 isTopic = TVApiUtil.CheckIfTopicAlbum(subjectQpId.ToString());
                 if(isTopic == true)
                 {
                    return subjectQpId;
                 }

                 return 0;
            }
        }
        
        //该参数是给外围视频用来 请求相关推荐视频的时候, 用来标记依赖视频id, 会影响推荐内容
        public long GetCurrentRelatedMainQpId
        { 
            // Nonzero only when the page reports the peripheral-video source. Otherwise, or when
            // page data or play data is null, 0 is sent with next-video requests.
            get
            {
                YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(ValleTra.YKUI.YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                if (pageData != null)
                {
                    if (pageData.CurVideoWhereSourceType == VideoWhereSourceType.PeripheralVideo)
                    {
                        return m_curVideoPlayData != null ? m_curVideoPlayData.PeripheralMainQpId : 0;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Each source type uses its own mapping. Offline uses the stored SDK type, panorama type
        /// and computed 3D type; live chat uses the platform; online uses the video meta. -1 means
        /// no mapping matched; it is logged as fatal but still returned.
        /// </summary>
        public int   GetSDKMediaType
        {
            get
            {
                int sdkMediaType = -1;
                if (IsOffLine)
                {
                    OffLineVideoData curPlayData = m_curVideoPlayData as OffLineVideoData;
                    sdkMediaType = YK_VideoMoudleTools.GetSDKMediaType(curPlayData.mSdkVideoType, curPlayData.mPanoramaType, curPlayData.mCalculateVideo3Dtype);
                }
                else if (IsLiveChat)
                {
                    LiveChatVideoData curPlayData = m_curVideoPlayData as LiveChatVideoData;
                    sdkMediaType = brariVio.Tools.VideoPlayTools.GetSDKLiveChatVideoType(curPlayData.LanlaRioPlatform);
                }
                else
                {
                    SquareInterface interface1 = m_curVideoPlayData.VideoMeta;
                    sdkMediaType = YK_VideoMoudleTools.GetSDKMediaType(interface1);
                }
                if (sdkMediaType == -1)
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDataProvider, "Fatal Error GetSDKMediaType() == -1");
                }
                return sdkMediaType;
            }
        }

        /// <summary>
        /// Null without play data; the chat-room checks and RequestNextVideoData read source and
        /// channel type from it.
        /// </summary>
        public PsIvrMeta GetAlbumVrMeta
        {
            get
            {
                 return m_curVideoPlayData == null? null : m_curVideoPlayData.AlbumMeta;
            }
        }
        
        /// <summary>
        /// 该关联方式,最早被add_to_third_view_dict调用---> replay_movie_data_queue (中心节点)
        /// 在集锦复诊 跳转视频 进度条操控都必须要为 主片qpid, 通过这个qpid 在复诊数据集合里, 找其他子片
        /// 最终使用结果跳转子片播放时候, dataQpid和playQpid不一致的情况 --- 在回播播放的时候起效果, 从而播放子视频
        /// </summary>
        public long GetCurrentPlayAlbumQpid
        {
            // 0 without play data. IsMovieZoomFactor and GetGlobalDownloadDolbyEnabled compare it
            // with GetCurrentVideoQpId. Equal ids (album 500, video 500) and different ids (500
            // versus 501) take different branches there.
            get {
                return m_curVideoPlayData == null ? 0 : m_curVideoPlayData.GetCurrentAlbumQpId;
            }
        }

        public bool IsSport
        {
            get {
                return m_curVideoPlayData == null? false : m_curVideoPlayData.IsSport;
            }
        }

        /// <summary>
        /// Outside interactive mode this is the play data's type, or Free without data. In
        /// interactive mode the entry video (media tvid equal to the current qpid) follows the same
        /// rule. Any other clip is Vip when a preview is active or the last error is an auth error,
        /// and Free otherwise.
        /// </summary>
        public AuthVideoVipType GetVideoVipType
        {
            get
            {
                // IVG 情况特殊先确定 得到基本数据 
                if (InteractCenter != null)
                {
                    if (GetCurrentVideoQpId == GetMediaTvId)
                    {
                        return ((AuthVideoVipType)(m_curVideoPlayData == null ? (int)AuthVideoVipType.Free : (int)m_curVideoPlayData.GetAuthVideoVipType));
                    }
                    else
                    {
                        if (HasPreview)
                        {
                            return AuthVideoVipType.Vip;
                        }
                        else if (mVideoError != null && YKSubVideoPlayBaseManager.IsVideoAuthenError(mVideoError))
                        {
                            return AuthVideoVipType.Vip;
                        }
                        else
                        {
                            return AuthVideoVipType.Free;
                        }
                    }
                }
                
                // 原理论值 保留作为参考
                return ((AuthVideoVipType)(m_curVideoPlayData == null ? (int)AuthVideoVipType.Free : (int)m_curVideoPlayData.GetAuthVideoVipType));
            }
        }
        
        /// <summary>
        /// This getter and IsVodVideo both report false during interactive playback, which makes
        /// GetIfPayVideo false there as well.
        /// </summary>
        public bool IsVodOrPkgVideo
        {
            get
            {
                if (InteractCenter != null)
                {
                    return false;
                }

                return m_curVideoPlayData == null ? false : m_curVideoPlayData.IsVodOrPkg;
            }
        }

        private bool IsVodVideo
        {
            get
            {
                if (InteractCenter != null)
                {
                    return false;
                }

                return m_curVideoPlayData == null ? false : m_curVideoPlayData.IsVod;
            }
        }

        // 是否需要版权鉴权
        public bool IsNeedAuthVideo
        {
            // False during interactive playback and without play data. RequestVideoAuthen treats
            // false as free content and grants access at once.
            get
            {
                if (InteractCenter != null)
                {
                    // NOTE: 交互逻辑赋值特殊 再bitrate 协议里面 所以无需做权限鉴权 ugly
                    return false;
                }

                return m_curVideoPlayData == null ? false : m_curVideoPlayData.IsNeedCheckAuthVideo;
            }
        }

        public string GetPosterURL
        {
            get {
                return m_curVideoPlayData == null? string.Empty : m_curVideoPlayData.GetPosterURL;
            }
        }
        
        /// <summary>
        /// purchase
        /// </summary>
        
        public int GetVipPrice
        {
            // Prices come from the last pay info passed to UpdateContentPayInfo; each price getter
            // returns 0 when none is stored.
            get {
               if(mUserBuyInformation.mCurPayInfo != null)
                {
                    int temp = mUserBuyInformation.mCurPayInfo.vipPrice;
                    return temp;
                }
               return 0;
            }
        }

        public int GetOriginPrice
        {
            get {
                if (mUserBuyInformation.mCurPayInfo != null)
                {
                    int temp = mUserBuyInformation.mCurPayInfo.price;
                    return temp;
                }
                return 0;
            }
        }
        /// <summary>
        /// A logged-in user gets the user-specific price, anyone else the list price. Example:
        /// price 30 and userPrice 20 give 20 when logged in and 30 otherwise.
        /// </summary>
        public int GetBuyPrice
        {
            get{
                if (mUserBuyInformation.mCurPayInfo != null)
                {
                    int temp = HasLogin? mUserBuyInformation.mCurPayInfo.userPrice : mUserBuyInformation.mCurPayInfo.price;
                    return temp;
                }
                return 0;
            }
        }
        
        private bool mIsCanReplayBackLive = false;
        /// <summary>
        /// RefreshAndGetLiveStatus recomputes this on every call and overwrites any value set here.
        /// </summary>
        public bool IsCanReplayBackLive
        {
            get
            {
                return mIsCanReplayBackLive;
            }
            set
            {
                mIsCanReplayBackLive = value;
            }
        }
        
        private bool mIsReplayBackLive = false;

        /// <summary>
        /// RefreshAndGetLiveStatus sets this to true exactly when the status it computes is
        /// PlayBack.
        /// </summary>
        public bool IsReplayBackLive
        {
            get
            {
                return mIsReplayBackLive;
            }
            set
            {
                mIsReplayBackLive = value;
            }
        }

        public string LiveChatUserAuthCookie
        {
            get
            {
                return mLiveChatUserAuthCookie;
            }
            set
            {
                mLiveChatUserAuthCookie = value;
            }
        }
        
        /// <summary>
        /// Invalid without play data, so IsOffLine, IsLive and IsLiveChat are all false in that
        /// case.
        /// </summary>
        public DordatorPlayType CurrentPlayType
        {
            get {
                return m_curVideoPlayData == null? DordatorPlayType.Invalid : m_curVideoPlayData.GetDordatorPlayType;
            }
        }
        public bool IsOffLine
        {
            get {
                return CurrentPlayType == DordatorPlayType.Offline;
            }
        }
        
        public bool IsSportLive
        {
            get 
            { 
                return IsLive && IsSport;
            }
        }

        /// <summary>
        /// 体育直播满足视频回播+体育直播+聊天室开放/可发言+聊天室id数据
        /// </summary>
        public bool IsShowSportLiveChat
        {
            // Each link of the meta chain is null-checked first. True only for sport live content
            // whose chat room has isEnable 1, a nonzero room id and shouldDisplay 1.
            get 
            {
                if(this.CurVideoPlayData == null || this.GetAlbumVrMeta == null || this.GetAlbumVrMeta.GetData().liveInfo == null || this.GetAlbumVrMeta.GetData().liveInfo.chatRoom == null)
                {
                    return false;
                }
                
                if (IsSportLive)
                {
                    var meta = this.GetAlbumVrMeta;
                    if(meta.GetData().liveInfo.chatRoom.isEnable == 1 && meta.GetData().liveInfo.chatRoom.roomId != 0  && meta.GetData().liveInfo.chatRoom.shouldDisplay == 1)
                    {
                        return true;
                    }
                }
                
                return false;
            }
        }
        
        public bool IsLive
        {
            get {
                return CurrentPlayType == DordatorPlayType.Live;
            }
        }

        public bool IsLiveChat
        {
            get {
                return CurrentPlayType == DordatorPlayType.LiveChat;
            }
        }
        /// <summary>
        /// Matches one specific InteractType value. It reads play data through InteractType, so
        /// play data must be set.
        /// </summary>
        public bool IsBlackCat
        {
            get {
                return InteractType == 901;
            }
        }

        /// <summary>
        /// Same result as CurrentPlayType.
        /// </summary>
        public DordatorPlayType CurDordaTorPlayType
        {
            get {
                return m_curVideoPlayData == null? DordatorPlayType.Invalid : m_curVideoPlayData.GetDordatorPlayType;
            }
        }

        /// <summary>
        /// None for any play data that is not live chat data.
        /// </summary>
        public LanlarioVideoPlaneSize GetLanlarioPlaneSize
        {
            get {

                LiveChatVideoData curPlayData = m_curVideoPlayData as LiveChatVideoData;
                if (curPlayData != null)
                {
                    return brariVio.Tools.VideoPlayTools.GetLiveChatPlaneSize(curPlayData.LanlaRioPlatform);
                }

                return LanlarioVideoPlaneSize.None;
            }
        }
        
        public int GetLanlarioPlatform
        {
            get {

                LiveChatVideoData curPlayData = m_curVideoPlayData as LiveChatVideoData;
                if (curPlayData != null)
                {
                    return curPlayData.LanlaRioPlatform;
                }

                return 0;
            }
        }
        
        
        public brariVio.LiveChatStatus CurLiveChatStatus
        {
            get {
                return mLiveChatStatus;
            }
        }
        

        /// <summary>
        /// 0 unless live chat data is set; AcquireDataBeforeRealPlay sends this id to request the
        /// room status.
        /// </summary>
        public uint LanlaRioRoomId
        {
            get {
                LiveChatVideoData curPlayData = CurVideoPlayData as LiveChatVideoData;
                if (curPlayData != null)
                {
                    return curPlayData.LanlaRioRoomId;
                }
                return 0;
            }
        }
        
        /// <summary>
        /// The setter writes into the live chat data object and does nothing for other play types.
        /// The value lives in that object, so new play data brings its own.
        /// </summary>
        public ulong LanlaRioUserID
        {
            get 
            {
                LiveChatVideoData curPlayData = CurVideoPlayData as LiveChatVideoData;
                if (curPlayData != null)
                {
                    return curPlayData.UserId;
                }

                return 0; 
            }
            set
            {
                LiveChatVideoData curPlayData = CurVideoPlayData as LiveChatVideoData;
                if (curPlayData != null)
                {
                    curPlayData.UserId = value;
                }
            }
        }

        /// <summary>
        /// False without live chat data; otherwise true only for one specific platform value.
        /// </summary>
        public bool IsLanlaRio3D
        {
            get {

                 LiveChatVideoData curPlayData = CurVideoPlayData as LiveChatVideoData;
                if (curPlayData == null)
                {
                    return false;
                }
                else
                {
					return curPlayData.LanlaRioPlatform == 100;
                }
            }
        }

        /// <summary>
        /// Read from the live meta's chat room for live data and 0 for other types. It expects
        /// liveInfo and chatRoom to be present.
        /// </summary>
        public int LiveRoomId
        {
            get 
            {
                LiveVideoData curPlayData = CurVideoPlayData as LiveVideoData;
                if (curPlayData != null)
                {
                    return curPlayData.mIvrMeta.GetData().liveInfo.chatRoom.roomId;
                }
                return 0;
            }
        }
        
        // 该属性 在直播 确切说是, 会推流的全景 (老直播 和直播推流)
        // 记得都 中景的 直播推流的 视频, 有的是中景 有的全景, 需要单独分析
        public bool IsUFOPanorama360
        {
            // True for a 360 panorama that has no live field-of-view value and where IsLive150 is
            // false. Example: a 360 live with an empty LiveFov and a non-matching background gives
            // true; any non-empty LiveFov gives false. Every call logs its inputs.
            get
            {
                var panoramaType = GetVideoPanoramaType;
                bool is360 = panoramaType == VideoRenderType.Panorama360 && string.IsNullOrEmpty(LiveFov) && !IsLive150;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider,string.Format("PanoramaType={0},LiveFov={1},IsLive150={2},is360={3}",panoramaType,LiveFov,IsLive150,is360));
                return is360;
            }
        }
        
        // 该条件是为了满足直播离开时候，还能发消息，不然下一个页面有聊天的时候，聊天数据全失效
        public bool IsLiveHasChatRoom
        {
            // Same chat-room tests as IsShowSportLiveChat, but gated on a non-flat render type
            // rather than on sport live, so it is not limited to live play types.
            get
            {
                if(this.CurVideoPlayData == null || this.GetAlbumVrMeta == null || this.GetAlbumVrMeta.GetData().liveInfo == null || this.GetAlbumVrMeta.GetData().liveInfo.chatRoom == null)
                {
                    return false;                   
                }

                if (this.CurVideoPlayData.GetPanoramaType != VideoRenderType.Normal)
                {
                    var meta = this.GetAlbumVrMeta;
                    if (meta.GetData().liveInfo.chatRoom.isEnable == 1 && 
                        meta.GetData().liveInfo.chatRoom.roomId != 0 && 
                        meta.GetData().liveInfo.chatRoom.shouldDisplay == 1)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        
         // 直播的视角值
        public string LiveFov
        {
            // Empty unless the play type is Live, the data is LiveVideoData and its FOV string is
            // non-empty.
            get
            {
                if (IsLive && m_curVideoPlayData is LiveVideoData)
                {
                    LiveVideoData curPlayData = m_curVideoPlayData as LiveVideoData;
                    if (!string.IsNullOrEmpty(curPlayData.mIvrMeta.GetData().liveInfo.liveFOV))
                    {
                        return curPlayData.mIvrMeta.GetData().liveInfo.liveFOV;
                    }
                }
                return string.Empty;
            }
        }
        
        // 是否是150度的视频
        public bool IsLive150
        {
            // Live only: takes the first ';'-separated field of the static background id and
            // compares it with a fixed token. Example: an id "x;y" compares "x".
            get
            {
                if (IsLive)
                {
                    string backgroundRes = GetStaticBgId();
                    if (!string.IsNullOrEmpty(backgroundRes))
                    {
                        string[] setList = backgroundRes.Split(new char[] { ';' });
                        if (setList != null && setList.Length > 0)
                        {
                            return "jianjiaozhiye".Equals(setList[0]);
                        }
                    }
                }
                return false;
            }
        }
           
        //是否需要动态加载背景 (直播不区分算法模式还是省流量模式 是预览方案),普通视频算法模式是放cdn路径, 省流量模式放局内存
        //还需要排除直播聊天
        public bool IsLiveDynamicScene
        {
            // Only Live and Vod are checked; live chat and offline return false even when a
            // dynamic background id exists.
            get
            { 
                if (CurrentPlayType == DordatorPlayType.Live || CurrentPlayType == DordatorPlayType.Vod)
                {
                  string strBgid = GetDynamicBgId();
                  return !string.IsNullOrEmpty(strBgid);
                }
                return false;
            }        
        }

        /// <summary>
        /// Each supported type keeps its wide angles on its own subclass, so the cast follows the
        /// play type; other types give null. Play data must be set.
        /// </summary>
        public float[] GetWideAngle
        {
            get
            {
                if (m_curVideoPlayData.GetDordatorPlayType == DordatorPlayType.Vod)
                {
                    VodPlayData curPlayData = m_curVideoPlayData as VodPlayData;
                    return curPlayData.GetWideAngles;
                }
                else if (m_curVideoPlayData.GetDordatorPlayType == DordatorPlayType.Live)
                {
                    LiveVideoData curPlayData = m_curVideoPlayData as LiveVideoData;
                    return curPlayData.GetWideAngles;
                }
                else if (m_curVideoPlayData.GetDordatorPlayType == DordatorPlayType.Offline)
                {
                    OffLineVideoData curPlayData = m_curVideoPlayData as OffLineVideoData;
                    return curPlayData.GetWideAngles;
                }
                return null;
            }
        }
      

        // 演播厅动态背景可能性较多, 需要分类型获得
        public string GetDynamicBgId()
        {
            // Empty for live chat. Offline returns the movie hall id. Online reads the dynamic
            // hall id when the video meta is a PsIvrMeta, and returns empty otherwise.
            var ret = string.Empty;
            if(IsLiveChat == false)
            {
                if(IsOffLine)
                {
                    OffLineVideoData curPlayData = m_curVideoPlayData as OffLineVideoData;
                    ret =  curPlayData.movieHallId;
                }
                else
                {
                    PsIvrMeta vrMeta = m_curVideoPlayData.VideoMeta as PsIvrMeta;
                    if(vrMeta != null)
                    {
                        ret = vrMeta.GetData().liveInfo.dynamicHallId;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same branching as GetDynamicBgId but reads movieHallId, and the online branch expects
        /// VideoMeta to be a PsIvrMeta. IsLive150 parses this value.
        /// </summary>
        public string GetStaticBgId()
        {
            var ret = string.Empty;
            if(IsLiveChat == false)
            {
                if(IsOffLine)
                {
                    OffLineVideoData curPlayData = m_curVideoPlayData as OffLineVideoData;
                    return curPlayData.movieHallId;
                }
                else
                {
                    PsIvrMeta vrMeta = m_curVideoPlayData.VideoMeta as PsIvrMeta;
                    ret = vrMeta.GetData().liveInfo.movieHallId;
                }
            }
            return ret;
        }       

        /// <summary>
        /// Normal without play data, which makes IsPanorama false.
        /// </summary>
        public VideoRenderType GetVideoPanoramaType
        {
            get {
                return m_curVideoPlayData == null? VideoRenderType.Normal : m_curVideoPlayData.GetPanoramaType;
            }
        }
        /// <summary>
        /// True in black-cat mode when the playing tvid equals the end video id reported by the
        /// center.
        /// </summary>
        private bool IsPlayingBlackCatEnding
        {
            get {

                bool result =false;
                if (CurInteractMode == IXVAFENInteractMode.BlackCatMode)
                {
                    string videoIdStr = InteractCenter.GetInteractEndVideoId;
                    long tvQpid = GetMediaTvId;
                    if(tvQpid == UnityEngine.Util.TryParseLong(videoIdStr))
                    {
                        result =true;
                    }        
                }

                return result;
            }
        }

        /// <summary>
        /// In live chat the 3D type is computed from the platform.
        /// </summary>
        public Video3DType GetVideo3DType
        {
            // None without play data. Live chat derives the type from the platform, offline casts
            // the stored computed type, and online reads it from the video meta.
            get {

                Video3DType messageVideo3DType = Video3DType.None;
               

                if (m_curVideoPlayData == null)
                {
                    messageVideo3DType = Video3DType.None;
                }
                else if (messageVideo3DType == Video3DType.None)
                {
                    if (IsLiveChat)
                    {
                        LiveChatVideoData curPlayData = m_curVideoPlayData as LiveChatVideoData;
                        messageVideo3DType = brariVio.Tools.VideoPlayTools.GetLiveChat3DType(curPlayData.LanlaRioPlatform);
                    }
                    else if (IsOffLine == true)
                    {
                        OffLineVideoData curPlayData = m_curVideoPlayData as OffLineVideoData;
                        messageVideo3DType = (Video3DType)curPlayData.mCalculateVideo3Dtype;
                    }
                    else
                    {
                        SquareInterface interface1 = m_curVideoPlayData.VideoMeta;
                        messageVideo3DType = YK_VideoMoudleTools.GetVideo3DType(interface1);
                    }
                }
                return messageVideo3DType;
            }
        }

        public bool IsPanorama
        {
            get {
                return GetVideoPanoramaType != VideoRenderType.Normal;
            }
        }

        public bool Is3DVideo
        {
            get { return m_curVideoPlayData == null? false : m_curVideoPlayData.Is3D; }
        }

        /// <summary>
        /// True for live, for live chat, or when the video qpid equals the album qpid. Without play
        /// data both qpids are 0, so this is true as well.
        /// </summary>
        public bool IsMovieZoomFactor
        {
            get {
               return IsLive || IsLiveChat || GetCurrentVideoQpId == GetCurrentPlayAlbumQpid;
            }
        }

        public long GetHeaderTime()
        {
            return mHeaderTime;
        }
        
        public long GetTailerTime()
        {
            return mTailerTime;
        }

        /// <summary>
        /// Stores both values as given, with no ordering check between h and t.
        /// </summary>
        public void UpdateHeaderAndTailerInfo(long h,long t)
        {
            mHeaderTime = h;
            mTailerTime = t;
        }

        /// <summary>
        /// Hidden for live, live chat and black-cat videos. The IsBlackCat step reads InteractType,
        /// so non-live videos need play data set.
        /// </summary>
        public bool IfShowSkipHeaderAndTailerSwitch
        {
            get 
            {
                if (IsLive || IsLiveChat)
                {
                    return false;
                }
                if (IsBlackCat == true)
                {
                    return false;
                }
                return true;
            }
        }

        // 开启或者关闭 本控件状态, 需要缓存用户动作 
        public bool GetSkipHeaderAndTailerEnabled
        {
            // Reads PlayerPrefs on every call with default 1, so skipping is on until the user
            // turns it off; any stored nonzero value counts as on.
            get {
                mLocalSkipHeaderAndTailerEnabled = PlayerPrefs.GetInt(YK_VideoMoudleConfig.localSkipHeaderAndTailer, 1) == 0 ? false : true;
                return mLocalSkipHeaderAndTailerEnabled;
            }
        }

        /// <summary>
        /// Writes 1 or 0 and saves at once so the choice survives a restart.
        /// </summary>
        public void SaveLocalSkipHeaderAndTailerEnabled(bool enable)
        {
            mLocalSkipHeaderAndTailerEnabled = enable;
            PlayerPrefs.SetInt(YK_VideoMoudleConfig.localSkipHeaderAndTailer, enable ? 1 : 0);
            PlayerPrefs.Save();
        }

        #endregion


        #region 弹幕控制组件 三种状态 云控制下发开启空间权限, 用户的VR弹幕总开关, 用户弹幕调节开关
        /// <summary>
        /// Always false offline. Otherwise returns the cloud-derived flag, which is false until the
        /// Vod cloud reply arrives and stays false for non-Vod types.
        /// </summary>
        public bool GetGlobalBarrageEnabled()
        {
            if (IsOffLine == true)
            {
                return false;
            }
            return mGlobalDisplayBarrageEnabled;
        }

        /// <summary>
        /// Same offline rule, applied to the cloud fake-write flag.
        /// </summary>
        public bool GetFakeWriteBarrageEnabled()
        {
            if (IsOffLine == true)
            {
                return false;
            }
            return mGlobalFakeWriteBarrageEnabled;
        }

        // 鉴定云控制 & ui页面 两个条件 是否出弹幕控制开关
        public bool IfShowBarrageSwitch
        {
            // The switch shows only when cloud display is allowed and the video is not sport live
            // chat, live chat or offline.
            get 
            {
                return (GetGlobalBarrageEnabled() && !this.IsShowSportLiveChat && this.IsLiveChat == false && this.IsOffLine == false);
            }
        }

        // 开启或者关闭 本控件状态, 需要缓存用户动作 
        public bool GetLocalBarrageEnabled()
        {
            // The default of 1 keeps barrage display on until the user saves it off.
            mLocalBarrageDisplayEnabled = PlayerPrefs.GetInt(YK_VideoMoudleConfig.localBarrageEnable, 1) == 0 ? false : true;
            return mLocalBarrageDisplayEnabled;
        }

        public void SaveBarrageLocalStatus(bool localOn)
        {
            mLocalBarrageDisplayEnabled = localOn;
            PlayerPrefs.SetInt(YK_VideoMoudleConfig.localBarrageEnable, localOn ? 1 : 0);
            PlayerPrefs.Save();
        }
        #endregion

        #region 直播
        /// <summary>
        ///  直播、直播聊天相关接口 
        /// </summary>
        public ulong GetLiveDuration()
        {
            // Span between the stored live start and end for Live; 0 for other types. Example:
            // start 1,000 and end 61,000 give 60,000. Play data must be set.
            if (m_curVideoPlayData.GetDordatorPlayType == DordatorPlayType.Live)
            {
                LiveVideoData curPlayData = m_curVideoPlayData as LiveVideoData;
                ulong duration = (ulong)(this.mLiveEndTime - mLiveStartTime); 
                return duration;
            }
            return 0;
        }

        public long GetLiveStartPlayTime()
        {
            // Returns the stored start for Live, else 0. Play data must be set.
            if (m_curVideoPlayData.GetDordatorPlayType == DordatorPlayType.Live)
            {
                return mLiveStartTime;
            }
            return 0;
        }

        public long GetLiveEndPlayTime()
        {
            // Reads the meta's stop time directly rather than mLiveEndTime, so it does not reflect
            // values passed to RefreshLiveTimeWhenSDKUpdateLiveInfo.
            if (m_curVideoPlayData.GetDordatorPlayType == DordatorPlayType.Live)
            {
                LiveVideoData curPlayData = m_curVideoPlayData as LiveVideoData;
                return curPlayData.mIvrMeta.GetData().liveInfo.stopPlayTime;
            }
            return 0;
        }

        /// <summary>
        /// Writes all three live time fields together; ResetVideoData is the only other writer.
        /// </summary>
        private void RefreshLiveTime(long startTime,long endTime ,long playBackTime)
        {
            this.mLiveStartTime = startTime;
            this.mLiveEndTime = endTime;
            this.mLivePlayBackTime = playBackTime;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("RefreshLiveTime() start={0},end={1},playBackTime={2}", 
                                                                                               this.mLiveStartTime,
                                                                                               this.mLiveEndTime,
                                                                                               this.mLivePlayBackTime));
        }

        /// <summary>
        /// Seeds the live window from the meta when a live video is entered. The replay period is
        /// multiplied by 1000; for example, maxPlayBackPeriod 3600 becomes 3,600,000.
        /// </summary>
        public void RefreshLiveTimeWhenEnterVideo()
        {
            if (IsLive)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider,"RefreshLiveTimeWhenEnterVideo()");
                LiveVideoData curPlayData = m_curVideoPlayData as LiveVideoData;
                var info = curPlayData.mIvrMeta.GetData().liveInfo;
                var liveStartTime = info.startPlayTime; 
                var liveEndTime = info.stopPlayTime; 
                var liveBackTimePeriod = info.maxPlayBackPeriod * 1000;   // 开播结束 回播结束一个端 单位： ms
                RefreshLiveTime(liveStartTime, liveEndTime, liveBackTimePeriod);
            }
        }

        /// <summary>
        /// Replaces the window with the times the caller passes, in the caller's units; ignored for
        /// non-live play types.
        /// </summary>
        public void RefreshLiveTimeWhenSDKUpdateLiveInfo(long startTime,long endTime ,long playBackTime)
        {
            if (IsLive)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider,"RefreshLiveTimeWhenSDKUpdateLiveInfo()");
                RefreshLiveTime(startTime,endTime,playBackTime);
            }
        }

        /// <summary>
        /// Computes live state against server time and updates both replay flags as a side effect.
        /// Replay is possible when start plus period passes the end. A start or end of 0 counts as
        /// Living. Otherwise the order is: before start is NotStarted, before end is Living, before
        /// start plus period (when the period is nonzero) is PlayBack, and anything later is End.
        /// Non-live returns None with mIsCanReplayBackLive forced false.
        /// </summary>
        public LiveStatus RefreshAndGetLiveStatus()
        {
            mIsCanReplayBackLive = false;
            LiveStatus liveStatus = LiveStatus.None;
            if (IsLive)
            {
                long liveStartTime = mLiveStartTime;
                long liveEndTime = mLiveEndTime;
                long liveBackTimePeriod = mLivePlayBackTime;
                // Example: start 1,000, end 5,000 and period 10,000 put the replay end at 11,000,
                // which is past 5,000, so replay is possible. Server time 7,000 then gives
                // PlayBack, and 12,000 gives End.
                long LiveBackTimeEnd = liveStartTime + liveBackTimePeriod;
                if (LiveBackTimeEnd > liveEndTime)
                {
                    mIsCanReplayBackLive = true;
                }
                else
                {
                    mIsCanReplayBackLive = false;
                }
                // localTime only feeds the log line; every comparison uses server time.
                long localTime = TimerService.GetTimeStamp();
                long currentServerTime = GetCurrentServerTime();
                if (liveStartTime == 0 || liveEndTime == 0)
                {
                    //没有时间参数提供 默认直播中
                    liveStatus = LiveStatus.Living;
                }
                else if (currentServerTime < liveStartTime)
                {
                    liveStatus = LiveStatus.NotStarted;
                }
                else if (currentServerTime >= liveStartTime && currentServerTime < liveEndTime)
                {
                    liveStatus = LiveStatus.Living;
                }
                else if (liveBackTimePeriod != 0 && currentServerTime < (liveStartTime + liveBackTimePeriod))
                {
                    liveStatus = LiveStatus.PlayBack;
                }
                else
                {
                   liveStatus = LiveStatus.End; 
                }
                mIsReplayBackLive = (liveStatus == LiveStatus.PlayBack);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("RefreshAndGetLiveStatus() livestartTime={0},liveEndTime={1},livePlayBackTime={2},curLocalTime={3},curServerTime={4},canReplayBackLive={5}, status={6}", liveStartTime,liveEndTime,liveBackTimePeriod,localTime,currentServerTime,mIsCanReplayBackLive,liveStatus));
            }
            return liveStatus;
        }
        
        // 谁用时间差, 当心谁是谁的子空间
        public int GetTimeBeforeLiveStartToStartTimer()
        {
            // Time left until the start, or -1 when the status is not NotStarted. The status is
            // refreshed first, so the replay flags update too. The local copy shadows the field
            // name but holds the same value. Example: start 10,000 and server now 4,000 give
            // 6,000, narrowed from long to int.
            LiveStatus curStatus = RefreshAndGetLiveStatus();
            if (curStatus == LiveStatus.NotStarted)
            {
                long mLiveStartTime = this.mLiveStartTime;
                long timeStampNow = GetCurrentServerTime();
                long timeLeft = mLiveStartTime - timeStampNow;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "GetTimeBeforeLiveStart() timer time=" + timeLeft);
                return (int)timeLeft;
            }
            return -1;
        }

        public int GetTimeBeforeLiveEndTimer()
        {
            // Time left until the end while Living, otherwise -1. Example: end 90,000 and server
            // now 30,000 give 60,000. The status refresh also updates the replay flags.
            LiveStatus curStatus = RefreshAndGetLiveStatus();
            if (curStatus == LiveStatus.Living)
            {
                long mLiveEndTime = this.mLiveEndTime;
                long timeStampNow = GetCurrentServerTime();
                long timeLeft = mLiveEndTime - timeStampNow;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "GetTimeBeforeLiveEndTimer() timer time=" + timeLeft);
                return (int)timeLeft;
            }
            return -1;
        }

        public long GetCurrentServerTime()
        {
            // Adds the offset captured at sync: local now plus (server at sync minus local at
            // sync). Example: synced at local 1,000 with server 1,500, then local now 3,000 gives
            // 3,500.
            long localTime = TimerService.GetTimeStamp();
            long serverTime = localTime + mSystemTime.Value - mSystemTime.Key;
            return serverTime;
        }     
        #endregion
        
        #region 杜比
        /// <summary>
        /// Both Dolby getters report whether the current stream list has Dolby audio, so they are
        /// false until a list has been loaded.
        /// </summary>
        public bool NeedShowGlobalVideoDolbyButton()
        {
            return GlobalVideoDolbyEnabled();
        }
        public bool GlobalVideoDolbyEnabled()
        {
            return mBitStreamDataProvider.HasDolbyAudio();
        }

        /// <summary>
        /// The default is on for logged-in VR VIPs and off otherwise. A stored "on" is still turned
        /// off if the user is not logged in or not a VIP, so losing VIP disables Dolby without
        /// changing the saved value.
        /// </summary>
        public bool GetLocalDolbyEnabledStatus()
        {
            int defaultData = (HasLogin && IsVRVipUser)? 1 : 0;
            mLocalVideoDolbyEnable = PlayerPrefs.GetInt(YK_VideoMoudleConfig.localVideoDolbyEnable, defaultData) == 0 ? false : true;
            if(mLocalVideoDolbyEnable)
            {
                if(HasLogin == false || IsVRVipUser == false)
                {
                    mLocalVideoDolbyEnable = false;
                }
            }
            return mLocalVideoDolbyEnable;
        }

        public void SaveDolbyLocalStatus(bool localOn)
        {
            mLocalVideoDolbyEnable = localOn;
            PlayerPrefs.SetInt(YK_VideoMoudleConfig.localVideoDolbyEnable, localOn ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// False without play data. True whenever the album qpid differs from the video qpid.
        /// Otherwise the play data's Dolby flag decides.
        /// </summary>
        public bool GetGlobalDownloadDolbyEnabled()
        {
            if (m_curVideoPlayData == null)
            {
                return false;
            }

            if (GetCurrentPlayAlbumQpid != this.GetCurrentVideoQpId)
            {
                return true; 
            }

            return m_curVideoPlayData.DolbyEnabled;
        }

        // 是否下载杜比音频数据
        public bool GetLocalDownloadDolbyEnabledStatus()
        {
            // With no saved value the read yields 0, so pre-download is off by default. A saved
            // "on" is also overridden unless the user is logged in and passes IsVip, which applies
            // the sport VIP check to sport content.
            int defaultData =  (HasLogin && IsVRVipUser)? 0 : 0;  // 预下载方案 默认是关闭
            mLocalDownloadDolbyEnable = PlayerPrefs.GetInt(YK_VideoMoudleConfig.localDownloadDolbyEnable, defaultData) == 0 ? false : true;
            if(mLocalDownloadDolbyEnable)
            {
                if(HasLogin  == false || IsVip == false)
                {
                    mLocalDownloadDolbyEnable = false;
                }
            }
            return mLocalDownloadDolbyEnable;
        }
        
        // 把控 下载功能按钮权限范畴
        public bool IsVip
        {
            // Sport content uses the sport VIP check, other content the general VIP check.
            get
            {
               if(IsSport == true)
               {
                   return PassportUtil.IsSportVipUser();
               }
               else
               {
                   return PassportUtil.IsVipUser();
               }
            }
        }

        public void SaveLocalDownloadDolbyEnabledStatus(bool localDoblyOn)
        {
            mLocalDownloadDolbyEnable = localDoblyOn;
            PlayerPrefs.SetInt(YK_VideoMoudleConfig.localDownloadDolbyEnable, localDoblyOn ? 1 : 0);
            PlayerPrefs.Save();
        }
        #endregion

        #region 码率包括杜比
        public BitStreamDataProvider GetBitStreamDataProvider
        {
            get
            {
                return mBitStreamDataProvider;
            }
        }
        /// <summary>
        /// Offline always reports index 0; otherwise returns the provider's current index.
        /// </summary>
        public int CurVideoStreamIndex
        {
            get
            {
                if (IsOffLine)
                    return 0;
                return mBitStreamDataProvider.CurVideoStreamIndex;
            }
        }

        /// <summary>
        /// Null for offline, so callers must handle a null list.
        /// </summary>
        public List<AudioStreamData> GetLanguageAudioStreamList()
        {
            if (IsOffLine)
            {
                return null;
            }
            return mBitStreamDataProvider.LanguageAudioStreamList;
        }

        public VideoStreamData CurVideoStream
        {
            get { return mBitStreamDataProvider.CurVideoStreamData; }
        }
        
        public AudioStreamData CurAudioStream
        {
            get { return mBitStreamDataProvider.CurAudioStreamData; }
        }

        public int VideoStreamCount
        {
            get
            {
                return mBitStreamDataProvider.VideoStreamCount;
            }
        }

        public object VideoStreamContent(int idx)
        {
            return mBitStreamDataProvider.GetVideoStreamDataByIndex(idx);
        }
        
        /// <summary>
        /// Bounds check used by the down-stream helpers, GetPlayerStream and SwitchVideoStream.
        /// Example: with 3 streams, indexes 0 to 2 are valid.
        /// </summary>
        public bool IsVideoStreamValid(int idx)
        {
            return idx >= 0 && idx < VideoStreamCount;
        }
        
        /// <summary>
        /// Player definition code of the provider's current stream. Unlike GetPlayerStream, it does
        /// not range-check the index.
        /// </summary>
        public uint GetCurPlayerStream
        {
            get
            {
                return (uint)(mBitStreamDataProvider.PlayerDefinition(mBitStreamDataProvider.CurVideoStreamIndex));
            }
        }
        
        public bool GetCurPlayerStreamVip
        {
            get
            {
                return mBitStreamDataProvider.PlayerDefinitionIsVip(mBitStreamDataProvider.CurVideoStreamIndex);
            }
        }

        public VideoStream.CodecType CurPlayerStreamCodecType
        {
            get
            {
                return mBitStreamDataProvider.PlayerDefinitionCodeType(mBitStreamDataProvider.CurVideoStreamIndex);
            }
        }

        public VideoStreamData FindVideoStream(int definition, VideoStream.CodecType codecType)
        {
            return  mBitStreamDataProvider.FindVideoStream(definition, codecType);
        }

        /// <summary>
        /// A null argument gives null. Otherwise looks up the same language with Dolby or common
        /// audio type, as checkDolby asks.
        /// </summary>
        public AudioStreamData FindAudioStreamWithDolby(AudioStreamData audioData, bool checkDolby)
        {
            if (audioData == null)
            {
                return null;
            }

            return mBitStreamDataProvider.FindAudioStreamWithDolby(audioData.mLanguageId, checkDolby == true ? VideoStream.AudioType.Dolby : VideoStream.AudioType.Common);
        }

        /// <summary>
        /// uint.MaxValue marks an invalid index; SwitchVideoStream returns the same value on
        /// failure.
        /// </summary>
        public uint GetPlayerStream(int idx)
        {
            if (IsVideoStreamValid(idx))
            {
                return (uint)(mBitStreamDataProvider.PlayerDefinition(idx));
            }
            else
            {
                return uint.MaxValue;
            }
        }

        /// <summary>
        /// The "down" stream is the one at idx + 1, and the last index has none. Example: with 3
        /// streams, idx 1 gives stream 2's show name and idx 2 gives an empty string.
        /// </summary>
        public string GetDownStreamShowName(int idx)
        {
            string ret = string.Empty;
            int videoStreamCount = VideoStreamCount;
            if (IsVideoStreamValid(idx) && idx < VideoStreamCount - 1)
            {
                VideoStreamData vsData = mBitStreamDataProvider.GetVideoStreamDataByIndex(idx+1);
                if (vsData != null)
                {
                    ret =  vsData.mShowName; //  1080 空间播放器只一个参数
                }
            }
            return ret;        
        }

        /// <summary>
        /// Same idx + 1 rule, returning the stream data or null.
        /// </summary>
        public VideoStreamData GetDownStream(int idx)
        {
            VideoStreamData ret = null;
            int videoStreamCount = VideoStreamCount;
            if (IsVideoStreamValid(idx) && idx < VideoStreamCount - 1)
            {
                VideoStreamData vsData = mBitStreamDataProvider.GetVideoStreamDataByIndex(idx+1);
                if (vsData != null)
                {
                    ret =  vsData; //  1080 空间播放器只一个参数
                }
            }
            return ret; 
        }

        /// <summary>
        /// Returns idx + 1 when that stream exists, otherwise -1.
        /// </summary>
        public int GetDownStreamIndex(int idx)
        {
            if (IsVideoStreamValid(idx) && idx < VideoStreamCount - 1)
            {
                VideoStreamData vsData = mBitStreamDataProvider.GetVideoStreamDataByIndex(idx+1);
                if (vsData != null)
                {
                    return (idx+1); //  1080 空间播放器只一个参数
                }
            }
            return -1;    
        }

        public int IndexOfVideoStream(VideoStreamData vs)
        {
            return mBitStreamDataProvider.IndexOfVideoStream(vs);
        }

        /// <summary>
        /// Moves to idx only when it is valid and differs from the current index, then returns its
        /// definition. Choosing the current index is logged as an error and returns uint.MaxValue.
        /// Offline reports index 0 as current, so idx 0 is always refused there.
        /// </summary>
        public uint SwitchVideoStream(int idx)
        {
            if (IsVideoStreamValid(idx) && idx != CurVideoStreamIndex)
            {
                mBitStreamDataProvider.CurVideoStreamIndex = idx;
                return GetPlayerStream(idx);
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDataProvider, "SwitchVideoStream Index PLAYER_STREAM_INVALID");
                return uint.MaxValue;
            }
        }
     
        /// <summary>
        /// The list is parsed from msg before show names and control flags are computed from the
        /// current panorama, 3D, live and sport state; the list is then logged.
        /// </summary>
        public void UpdateVideoStreamList(string msg)
        {
            GetBitStreamDataProvider.OnVideoStreamListUpdated(msg);
            GetBitStreamDataProvider.UpdateShowNameAndAppCtrl(IsPanorama, Is3DVideo, IsLive, IsSport);
            GetBitStreamDataProvider.PrintVideoStreamList();
        }

        /// <summary>
        /// Offline variant: builds the list from the definition, codec and VIP control type stored
        /// in the offline data instead of from a message. Play data must be OffLineVideoData.
        /// </summary>
        public void UpdateOfflineVideoStreamList()
        {
            OffLineVideoData curPlayData = this.CurVideoPlayData as OffLineVideoData;
            GetBitStreamDataProvider.OnOfflineVideoStreamListUpdated(curPlayData.mStreamDefinition, curPlayData.mStreamCodecType, curPlayData.mCtrlType == VideoStream.CtrlType.VIP);
            GetBitStreamDataProvider.UpdateShowNameAndAppCtrl(IsPanorama, Is3DVideo, IsLive, IsSport);
            GetBitStreamDataProvider.PrintVideoStreamList();
        }

        /// <summary>
        /// Offline audio list is built from the stored audio type; play data must be
        /// OffLineVideoData.
        /// </summary>
        public void UpdateOfflineAudioStreamList()
        {
            OffLineVideoData curPlayData = this.CurVideoPlayData as OffLineVideoData;
            GetBitStreamDataProvider.OnOfflineAudioStreamListUpdated(curPlayData.mAudioType);
            GetBitStreamDataProvider.PrintAudioStreamList();
        }
        
        public void UpdateAudioStreamList(string msg)
        {
            GetBitStreamDataProvider.OnAudioStreamListUpdated(msg);
            GetBitStreamDataProvider.PrintAudioStreamList();
        }
        #endregion

        #region 播放画质 下一集视频 历史同步 数据复诊 请求
        /// <summary>
        /// 播放前数据获取 离线 视频头 视频尾 弹幕开关状态 
        /// </summary>
        /// <param name="callBack"></param>
        public void AcquireDataBeforeRealPlay(Action<object> callBack)
        {
            // Fetches what each play type needs before playback, then reports back through
            // callBack, mostly by registering it on the next Update event. The global barrage
            // flags are cleared first so an earlier cloud result never carries over.
            YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("DataProvider AcquireDataBeforeRealPlay() current playType={0}", CurrentPlayType.ToString()));
            
            mGlobalDisplayBarrageEnabled = false;
            mGlobalSendBarrageEnabled = false;
            mGlobalFakeWriteBarrageEnabled = false;
            // Vod reads the local barrage preference and asks the cloud. callBack is registered
            // with true even when the cloud request fails, so playback goes on without barrage.
            if (CurrentPlayType == DordatorPlayType.Vod)
            {
                // 初始化弹幕动作: 弹幕拉取
                mLocalBarrageDisplayEnabled = GetLocalBarrageEnabled();

                pageData.GetBarrageStatusFromCloud(GetCurrentVideoQpId, null, delegate (bool suc, PsCloudControl info)
                {
                    if (suc == false)
                    {
                        mGlobalDisplayBarrageEnabled = false;
                        mGlobalSendBarrageEnabled = false;
                        mGlobalFakeWriteBarrageEnabled = false;
                        DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDataProvider + YKDebugLogPrefix.s_barrageModule, "Get Barrage Cloud Fail Set All(display,fakewrite) False");
                    }
                    else
                    {
                        mGlobalDisplayBarrageEnabled = false;
                        mGlobalSendBarrageEnabled = false;
                        mGlobalFakeWriteBarrageEnabled = false;
                        bool vrEnableBarrage = this.CurVideoPlayData.VrEnableBarrage; // VR总开关
                        mGlobalDisplayBarrageEnabled = info.ContentDisplayEnable(); // 内容空间权限
                        mGlobalFakeWriteBarrageEnabled = info.FakeWriteEnable(); // 内容空间权限
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider + YKDebugLogPrefix.s_barrageModule, string.Format("Barrage Status qpid={0}, vr enabled={1}, qiyicloud enabled={2},fakeWriteEnable={3}", GetCurrentVideoQpId, vrEnableBarrage, mGlobalDisplayBarrageEnabled, mGlobalFakeWriteBarrageEnabled));
                        // Display needs both the cloud permission and the play data's VR switch.
                        // Sending follows display, while fake-write depends only on the cloud
                        // flag.
                        mGlobalDisplayBarrageEnabled = mGlobalDisplayBarrageEnabled && vrEnableBarrage;
                        mGlobalSendBarrageEnabled = mGlobalDisplayBarrageEnabled;
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider + YKDebugLogPrefix.s_barrageModule, "Get Barrage Cloud Success");
                    }
                    VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, callBack, true);
                });
                return;
            }
            
            // Live fetches server time to compute the clock offset. The reply is matched against
            // the token captured for this request. Network reachability is sampled before the
            // request, and callBack gets true only if the network was reachable and ret is 0.
            if (CurrentPlayType == DordatorPlayType.Live) 
            {
                // 判定时间戳的本地与服务器的偏差值
                bool hasNetwork = Application.internetReachability != NetworkReachability.NotReachable;
                uint token = ProxyServer.Inst.GetToken();
                // localTime is only logged; the sync pair is taken from TimerService inside the
                // reply.
                long localTime = CurrentTimeProvider.get().GetTimeStampMilliSeconds();
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("CheckSystemTime Test ServerTime={0}",localTime));
                ProxyServer.Inst.PrepareServerTime(token, delegate(uint _token, int ret, long timestamp){
                    if (token == _token)
                    {
                        if(ret == 0)
                        {
                            long localNowTime = TimerService.GetTimeStamp();
                            // The server timestamp is multiplied by 1000 before it is paired with
                            // the local stamp in mSystemTime.
                            long timeStampMillisec = 1000L * timestamp;
                            mSystemTime = new KeyValuePair<long,long>(localNowTime,timeStampMillisec);
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider,(string.Format("CheckSystemTime success locaTime={0}, serverTime={1}",localNowTime,timeStampMillisec)));
                        }
                        else
                        {
                            DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDataProvider, "CheckSystemTime Fail");
                        }
                        
                        bool success = hasNetwork && ret == 0;
                        VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, callBack, success);
                    }
                });
                return;
            }
            
            // Live chat requests the room status and, on success, stores the live state, the
            // platform and the anchor user id. callBack is registered with suc, so a failed
            // request still reports false. When play data is not live chat data, success becomes
            // false and callBack is never registered.
            if(CurrentPlayType == DordatorPlayType.LiveChat)
            {
                pageData.RequestLiveChatStatus(LanlaRioRoomId, null, new Action<bool,RoomInfoData>(delegate (bool suc, RoomInfoData info) {
                    bool success = true;
                    if (suc)
                    {
                        ulong userId = 0;
                        if(string.IsNullOrEmpty(info.anchor_info.user_id))
                        {
                            DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDataProvider, "string.IsNullOrEmpty(info.anchor_info.user_id)");
                        }
                        else
                        {
                            // An empty or unparsable anchor id leaves userId at 0, and that 0 is
                            // still written to LanlaRioUserID.
                            ulong.TryParse(info.anchor_info.user_id, out userId);
                        }
                        mLiveChatStatus = info.is_live == 0 ? LiveChatStatus.NotLive : LiveChatStatus.Living;
                        LiveChatVideoData curPlayData = m_curVideoPlayData as LiveChatVideoData;
                        if (curPlayData != null)
                        {
                            curPlayData.LanlaRioPlatform = info.live_platform;
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("preUserId={0}, UserId={1}, liveStatus={2}, livePlatform={3}", LanlaRioUserID, userId, mLiveChatStatus, curPlayData.LanlaRioPlatform));
                        }
                        else
                        {
                            success = false;
                        }
                        // The user id is written after the log above, so that log shows the
                        // previous id read through LanlaRioUserID.
                        LanlaRioUserID = userId;
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDataProvider, "RequestLiveChatStatus Fail.");
                    }
                    if (success)
                    {
                        VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, callBack, suc);
                    }
                }));
                return;
            }
            
            // Offline needs nothing fetched, so callBack runs at once and synchronously. For any
            // other play type no callback is made.
            if(CurrentPlayType == DordatorPlayType.Offline)
            {
                callBack(true);
                return ;
            }
        }
        
        /// <summary>
        /// Result of the last next-video fetch; it may come from the offline fallback, and
        /// ResetVideoData and RequestNextVideoData set it to null.
        /// </summary>
        private PsNextSquare mNextVideoSquareData = null;

        public PsNextSquare GetNextVideoSquare()
        {
            return mNextVideoSquareData;
        }

        /// <summary>
        /// Token of the latest next-video request. OnNextVideoDataCallBack ignores replies carrying
        /// any other token, so a newer request, or ResetVideoData setting it to 0, discards a
        /// pending older reply.
        /// </summary>
        private uint mNextVideoToken = 0;
        private GetNextVideoStatus mNextVideoStatus = GetNextVideoStatus.None;
        /// <summary>
        /// Set on each SaveHistory call and sent with the request; the completion handler only logs
        /// the result.
        /// </summary>
        private uint _saveHistoryToken = 0;

        public enum GetNextVideoStatus
        {
            None = 0,
            Fetching = 1,
            Success = 2,
            NoNextVideo = 3,
        }

        // 专辑内 剧集包含的变量集锦历史 --- 结束之后跳转下一期集锦视频
        // 集锦变量存在 片尾 回播暂停 散场页面三个场景使用 请求频率不一致 
        // 在对象初始化赋值 冷启动的时候 区分三个场景, cpp接口完善后 三个场景的请求逻辑一致
        // 初期使用方, 会是那种 ui层使用的框架, 重复请求
        public void RequestNextVideoData()
        {
            // Refused for live and live chat. Clears the previous result, then sends the video,
            // album, topic and related-main qpids with a new token and marks the status Fetching.
            // videoType is computed only for the log line. If page data is null, the status stays
            // None.
            if (IsLiveChat || IsLive)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDataProvider, "RequestNextVideoData Live and LiveChat has no NextVideoData");
                return;
            }
            
            mNextVideoStatus = GetNextVideoStatus.None;
            mNextVideoSquareData = null;
            YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            if (pageData != null)
            {
                AlbumSourceType albumSourceType = AlbumSourceType.ALBUM_SOURCE_TYPE_DEFAULT;
                ChannelType channelType = ChannelType.Unknown;
                if (GetAlbumVrMeta != null)
                {
                    albumSourceType = GetAlbumVrMeta.AlbumSourceType();
                    channelType = GetAlbumVrMeta.ChnType();
                }
                
                ViewUtil.VideoType videoType = ViewUtil.SetPlayType(GetCurrentPlayAlbumQpid, albumSourceType, channelType);
                
                // 请求下一集视频
                mNextVideoStatus = GetNextVideoStatus.Fetching;
                mNextVideoToken = ProxyServer.Inst.GetToken();
                pageData.GetNextVideo(mNextVideoToken, OnNextVideoDataCallBack,GetCurrentVideoQpId, GetCurrentPlayAlbumQpid, GetCurrentSubjectTopicQpId, GetCurrentRelatedMainQpId);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("RequestNextVideoData() token={0} VideoQpId={1},AlbumQpId={2},SubjectTopicQpId={3},videoType={4},RelatedMainQpId={5}", mNextVideoToken,GetCurrentVideoQpId, GetCurrentPlayAlbumQpid, GetCurrentSubjectTopicQpId,videoType.ToString(),GetCurrentRelatedMainQpId));
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDataProvider, "RequestNextVideoData() Fatal Error PageData is null");
            }
        } 

        /// <summary>
        /// Only a Success status with non-null square data and a non-null _square counts; Fetching,
        /// None and NoNextVideo always fail.
        /// </summary>
        public bool HasValidNextVideoToPlay()
        {
            if (mNextVideoStatus == GetNextVideoStatus.Fetching || mNextVideoStatus == GetNextVideoStatus.None
                || mNextVideoStatus == GetNextVideoStatus.NoNextVideo || mNextVideoSquareData == null || mNextVideoSquareData._square == null)
            {
                return false;
            }

            return true;
        }

        public GetNextVideoStatus NextVideoSquareStatus
        {
            get
            {
                return mNextVideoStatus;
            }
        }
        /// <summary>
        /// When the album is a zhuanji album and the next item is in that same album with NextType
        /// ALBUM, the album source type picks a fixed label: one for source albums, another for
        /// default albums, and empty for any other type. Any other next item is shown by name in
        /// book-title brackets, so a name X becomes 《X》. The album meta comes from Vod or offline
        /// data only.
        /// </summary>
        public string GetNextVideoTipString()
        {
            if (!HasValidNextVideoToPlay())
            {
                return string.Empty;
            }
            
            long albumQpId = GetCurrentPlayAlbumQpid;
            long subjectTopicQpId = GetCurrentSubjectTopicQpId;
            string name = string.Empty;
            if (mNextVideoSquareData == null)
            {
                return string.Empty;
            }

            bool isZhuanji = TVApiUtil.CheckIfZhuanjiAlbum(albumQpId.ToString());
            if (isZhuanji && mNextVideoSquareData.AlbumId == albumQpId && mNextVideoSquareData.NextType == NextSquareType.ALBUM)
            {
                PsIvrMeta albumQpMeta = null;
                if (CurVideoPlayData is VodPlayData)
                {
                    VodPlayData data = CurVideoPlayData as VodPlayData;
                    albumQpMeta = data.mAlbumIvrMeta;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "GetNextVideoTipString() Vod OnLine");
                }
                else if (CurVideoPlayData is OffLineVideoData)
                {
                    albumQpMeta = CurVideoPlayData.AlbumMeta;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "GetNextVideoTipString() OffLine");
                }
                AlbumSourceType albumSournceType = albumQpMeta.AlbumSourceType();
                ChannelType chnType = albumQpMeta.ChnType();
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("GetNextVideoTipString() albumSournceType={0},chnType={1},zhuanji={2}", albumSournceType.ToString(), chnType.ToString(), isZhuanji));
                // 在来自专辑的时候 & 根据专辑类型暂时分两种, 来源 & 非来源
                if (albumSournceType == AlbumSourceType.ALBUM_SOURCE_TYPE_SOURCE)
                {
                    if(isZhuanji)
                    {
                        name = "下一期";
                    }
                }
                else if (albumSournceType == AlbumSourceType.ALBUM_SOURCE_TYPE_DEFAULT)
                {
                    name = "下一集";
                }
            }
            else
            {
                name = string.Format("《{0}》", mNextVideoSquareData.Name());
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "GetNextVideoTipString() Name=" + name);
            return name;
        }

        /// <summary>
        /// Drops stale replies by token. An online result counts only if RealContentItem is
        /// non-null; otherwise the offline store is queried for the current qpid, and its result
        /// replaces the square even when it is also null. The status becomes Success or
        /// NoNextVideo, and the message is sent in both cases so listeners hear about either
        /// outcome.
        /// </summary>
        private void OnNextVideoDataCallBack(uint token, PsNextSquare square)
        {
            if (token == mNextVideoToken)
            {
                mNextVideoSquareData = square;
                
                bool isValidSquare = mNextVideoSquareData != null && mNextVideoSquareData.RealContentItem() != null;
                
                // online 查询失败的话 就用offline查
                if (!isValidSquare)
                {
                    PsNextSquare offLineSquare = ProxyServer.Inst.GetNextSquareOffline(GetCurrentVideoQpId);
                    mNextVideoSquareData = offLineSquare;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "OnNextVideoDataCallBack Try to Find next video by OffLine QPID=" + GetCurrentVideoQpId);
                    if (offLineSquare != null && offLineSquare.RealContentItem() != null)
                    {
                        isValidSquare = true;
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "OnNextVideoDataCallBack Find Next Video by OffLine hasNextVideo=" + isValidSquare);
                    }
                    else
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "OnNextVideoDataCallBack Can't Find Next Video by OffLine");
                    }
                } 

                if (isValidSquare)
                {
                    SquareInterface squareInter = mNextVideoSquareData.RealContentItem() as SquareInterface;
                    mNextVideoStatus = GetNextVideoStatus.Success;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("OnNextVideoDataCallBack find next video token={0},squareData albumId={1},topicId={2},albumName={3},interfaceQpid={4},NextType={5}", token, mNextVideoSquareData.AlbumId, mNextVideoSquareData.AlbumId, mNextVideoSquareData.AlbumName, squareInter.QipuId(), mNextVideoSquareData.NextType));
                }
                else
                {
                    mNextVideoStatus = GetNextVideoStatus.NoNextVideo;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "OnNextVideoDataCallBack Can't Find Next Video");
                }
                VRServiceManager.GetMessageService().SendMessage("OnGetNextVideoSquareDone", null);
            }
        }

        /// <summary>
        /// When page data is present, sends the server value with a new token. Separately, stores
        /// the local value as the play data's start time for the next start. Both uints are
        /// narrowed to int.
        /// </summary>
        public void SaveHistory(uint saveToServer, uint saveToLocal)
        {
            long videoQpId = GetCurrentVideoQpId;
            _saveHistoryToken = ProxyServer.Inst.GetToken();

            // 云端同步
            YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            if (pageData != null)
            {
                pageData.SaveHistroyRequest(videoQpId, (int)saveToServer, _saveHistoryToken, OnSaveHistoryDone);
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("Try SaveHistory() qpid={0}, saveToServer={1}, saveToLocal={2}, token={3}", videoQpId, saveToServer, saveToLocal, _saveHistoryToken));
            // 本地开局点同步
            if (m_curVideoPlayData != null)
            {
                m_curVideoPlayData.StartVideoTime = (int)saveToLocal;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider,"Try SaveHistory() to Local Video Data StartVideoTime="+m_curVideoPlayData.StartVideoTime);
            }
            
        }

        /// <summary>
        /// Only Offline and Vod data take the temporary start time; other play types ignore it.
        /// </summary>
        public void SaveTemporaryStartTimeHistoryWhenNeedRestart(uint saveTemporary)
        {
            if (m_curVideoPlayData != null)
            {
                if (m_curVideoPlayData.GetDordatorPlayType == DordatorPlayType.Offline || m_curVideoPlayData.GetDordatorPlayType == DordatorPlayType.Vod)
                {
                    m_curVideoPlayData.StartVideoTime = (int)saveTemporary;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider,"SaveTemporaryStartTimeHistoryWhenNeedRestart() saveStartTime=" + saveTemporary);
                }
            }
        }

        /// <summary>
        /// Status 0 counts as success; the result is only logged.
        /// </summary>
        private void OnSaveHistoryDone(uint token, int status)
        {
            bool success = (status == 0);
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("OnSaveHistoryDone token={0} status={1}", token, success));
        }
        #endregion

        #region 付费 包括角标显示逻辑，可停留区域逻辑，可跳转区域逻辑 

        /// <summary>
        /// Sport content counts package videos as paid too, other content only Vod. Both give false
        /// during interactive playback.
        /// </summary>
        public bool GetIfPayVideo
        {
            get {

                if (IsSport)
                {
                    return IsVodOrPkgVideo;
                }
                else
                {
                    return IsVodVideo;
                }
            }       
        }

        /// <summary>
        /// Preview state set by RefreshPreviewInfo. A duration of -1 means none is known;
        /// ResetVideoData restores -1 and clears both flags.
        /// </summary>
        public bool mHasPreview = false;
        public int mPreviewDuration = -1;

        public bool mHasPreviewOver = false;
        /// <summary>
        /// Last playback error. GetVideoVipType checks it for auth errors on interactive clips
        /// other than the entry video, and ResetVideoData clears it.
        /// </summary>
        public VideoError mVideoError;
        public void RefreshPreviewInfo(bool hasPreview,int previewDuration)
        {
            mPreviewDuration = previewDuration;
            mHasPreview = hasPreview;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, string.Format("RefreshPreviewInfo() haspreview={0},previewdur={1}", hasPreview, previewDuration));
        }

        public void RefreshVideoError(brariVio.VideoError videoerror)
        {
            mVideoError = videoerror;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider, "RefreshVideoError()");
        }

        // 最小可跳转区域
        public int GetVideoPreviewDuration
        {
            get {
                return mPreviewDuration;
            }
        }

        // 是否可预览
        public bool HasPreview
        {
            get {
                return mHasPreview;
            }
        }

        public bool IsPreviewOver
        {
            get {
                return mHasPreviewOver;
            }
            set {
                mHasPreviewOver = value;
            }
        }

        #endregion

        #region 状态有关的临时逻辑

        /// <summary>
        /// Asks the login service on every call rather than caching, so it tracks logins and
        /// logouts during playback.
        /// </summary>
        public bool HasLogin
        {
            get {
                return VRServiceManager.GetLoginService().IsLogin();
            }
        }
        public bool IsVRVipUser
        {
            get
            {
                return PassportUtil.IsVipUser();
            }
        }
        
        public bool IsNormalSportVipUser
        {
            get
            {
               
               return VRServiceManager.GetLoginService().GetPassportUser().IsSportNormalVip();
            }
        }

        public bool IsSuperSportVipUser
        {
            get
            {
                
                return VRServiceManager.GetLoginService().GetPassportUser().IsSportSuperVip();
            }
        }

        /// <summary>
        /// Same result as IsSport.
        /// </summary>
        public bool IsSportFlow
        {
            get
            {
                return IsSport;
            }
        }

        /// <summary>
        /// The current video qpid as text, which is "0" without play data.
        /// </summary>
        public string GetBuyInfoAid
        {
            get
            {
                return GetCurrentVideoQpId.ToString();       
            }
        }

        /// <summary>
        /// Product code from the stored pay info, or empty when there is none.
        /// </summary>
        public string GetBuyInfoPid
        {
            get
            {
                if(mUserBuyInformation.mCurPayInfo != null)
                {
                    return mUserBuyInformation.mCurPayInfo.productCode;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Empty without play data. With data but no album meta it also returns empty and logs an
        /// error.
        /// </summary>
        public string GetVideoName
        {
            get
            {
                if(m_curVideoPlayData == null)
                {
                    return string.Empty;
                }
                else if(m_curVideoPlayData.AlbumMeta != null)
                {
                    return m_curVideoPlayData.AlbumMeta.Name();
                }
                else
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDataProvider, "GetVideoName() is Null");
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Passes the stored pay info to UtilityTools; that info is null when no pay info has been
        /// set or it was reset.
        /// </summary>
        public string GetVideoValidTime
        {
            get
            {
                return UtilityTools.GetValidTime(mUserBuyInformation.mCurPayInfo);
            }
        }

        /// <summary>
        /// Same result as IsSport.
        /// </summary>
        public bool IsSportVideo
        {
            get
            {
                return m_curVideoPlayData == null? false : m_curVideoPlayData.IsSport;
            }
        }
        #endregion
    }
}
