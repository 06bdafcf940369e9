/*
 * Keeps the state behind a video detail and download screen in one shared instance, and fetches
 * that state through asynchronous ProxyServer requests. Each request class that sends a call saves
 * its inputs, takes a fresh token from ProxyServer.Inst.GetToken and starts a prepare call. Its
 * callback ignores any token other than the latest, reads the result and passes itself to its
 * handler delegate. Init must run first so those delegates point at this class's handlers, which
 * store the results in public fields and raise EventMgr events. PrepareDefination asks the
 * download service for bit-stream data on its own path and reports through
 * YKVideoDownLoadEvent.DownloadDefinationCallBack.
 */
using System;
using System.Collections.Generic;
using LibDordatorPlayerTypes;
using UnityEngine;

namespace ValleTra.YKUI
{
    public class YKVideoDownloadData : Singleton<YKVideoDownloadData>
    {
        /// <summary>
        /// Category worked out by SetPlayType from the album source type and channel. The comments
        /// name each category.
        /// </summary>
        public enum PlayType
        {
            None,
            Movie, //电影
            Teleplay, //电视剧
            Cartoon, //动漫
            Variety, //综艺
        }

        /// <summary>
        /// Values that _selectionPage can take. None is also passed as the argument of the
        /// DownloadDetailSelectReqCommon and ResCommon events. These numbers do not match the
        /// PlayType enum: Variety is 2 here but 4 in the enum.
        /// </summary>
        public const int None = 0;
        public const int Detail = 1;
        public const int Variety = 2;
        public const int Comic = 3;
        public const int Teleplay = 4;
        /// <summary>
        /// Starts as an empty PsIvrMeta and is replaced by each GetVideoDetailHandle reply.
        /// GetVideoDetailDownLoad swaps a null reply for an empty object, so this field never
        /// becomes null.
        /// </summary>
        public PsIvrMeta CurrentVideoDetailData = new PsIvrMeta();
        private YKVideoPlayPageData _pageData;
        private int _selectionPage;
        private int _currentShowPage;

        /// <summary>
        /// Looked up once from YkDataManager and cached. If the stored page data is not a
        /// YKVideoPlayPageData, the `as` cast gives null, nothing is cached, and the next access
        /// tries the lookup again.
        /// </summary>
        public YKVideoPlayPageData PageData
        {
            get
            {
                if (_pageData == null)
                {
                    _pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                }

                return _pageData;
            }
        }

        /// <summary>
        /// Written only by GetDetailHandle. It stays 0 (None) until the first detail reply arrives.
        /// </summary>
        public int SelectionPage
        {
            get { return _selectionPage; }
        }

        public void SetCurrentShowPage(int page)
        {
            _currentShowPage = page;
        }

        /// <summary>
        /// Stays null until the first GetDetailHandle reply, and can become null again if a later
        /// reply carries no data.
        /// </summary>
        private PsIvrMeta _detailData;
        /// <summary>
        /// VarietyItems is cleared and refilled in place. TeleplayItems and ComicItems are swapped
        /// for the reply's list, so a caller that keeps a reference to an old teleplay or comic
        /// list will not see new pages.
        /// </summary>
        public List<PsEpisodeSquare> VarietyItems = new List<PsEpisodeSquare>();
        public List<PsEpisodeSquare> TeleplayItems = new List<PsEpisodeSquare>();
        public List<PsEpisodeSquare> ComicItems = new List<PsEpisodeSquare>();

        public List<PsPersonInfo> Persons;
        /// <summary>
        /// Set from the like-count reply, then raised by one when DetailLikeHandle gets code 0.
        /// </summary>
        public int LikeCount;
        public PsHotDisplay HotDisplay;
        public PsEpisodeSquare FirstEpisodeSquare;
        public bool IsLike;

        public PsIvrMeta DetailData
        {
            get { return _detailData; }
        }
        /// <summary>
        /// True when GetDetailHandle picked Variety, Comic or Teleplay.
        /// </summary>
        public bool IsHasSelect
        {
            get
            {
                return _selectionPage != None;
            }
        }

        /// <summary>
        /// There is one reusable request object per kind. Starting a new request on an object
        /// replaces its token, so a reply still pending from the older request on that object is
        /// dropped.
        /// </summary>
        GetVideoDetailDownLoad _getVideoDetail = new GetVideoDetailDownLoad();
        GetDetailDownLoad _getDetail = new GetDetailDownLoad();
        GetPersonInfoDownLoad _getPersonInfo = new GetPersonInfoDownLoad();
        GetDetailLikeDownLoad _getDetailLike = new GetDetailLikeDownLoad();
        DetailLikeDownLoad _detailLike = new DetailLikeDownLoad();
        GetComicDownLoad _getComic = new GetComicDownLoad();
        GetVarietyDownLoad _getVariety = new GetVarietyDownLoad();
        GetTeleplayDownLoad _getTeleplay = new GetTeleplayDownLoad();
        GetVarietyListDownLoad _getVarietyList = new GetVarietyListDownLoad();
        GetTeleplayListDownLoad _getTeleplayList = new GetTeleplayListDownLoad();
        GetComicListDownLoad _getComicList = new GetComicListDownLoad();
        FirstEpisodeDownload _firstEpisodeDownload = new FirstEpisodeDownload();

        /// <summary>
        /// Must run before any Prepare or Req method. The request callbacks call `handler` with no
        /// null check.
        /// </summary>
        public void Init()
        {
            _getVideoDetail.handler = GetVideoDetailHandle;
            _getDetail.handler = GetDetailHandle;
            _getPersonInfo.handler = GetPersonInfoHandle;
            _getDetailLike.handler = GetDetailLikeHandle;
            _getVariety.handler = GetVarietyHandle;
            _getComic.handler = GetComicHandle;
            _getTeleplay.handler = GetTeleplayHandle;
            _getVarietyList.handler = GetVarietyListHandle;
            _getTeleplayList.handler = GetTeleplayListHandle;
            _getComicList.handler = GetComicListHandle;
            _firstEpisodeDownload.handler = FirstEpisodeDownloadHandle;
            _detailLike.handler = DetailLikeHandle;
        }

        /// <summary>
        /// Answers the request that PrepareFirstEpisode opened with argument 10, not None. It
        /// stores the episode, then passes on the QpId and VideoType that were saved when the
        /// request started.
        /// </summary>
        private void FirstEpisodeDownloadHandle(FirstEpisodeDownload msg)
        {
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectResCommon, 10);
            FirstEpisodeSquare = msg.FirstEpisodeSquare;
            EventMgr.TriggerEvent(EventMgr.DownloadGetFirstEpisode, msg.QpId, msg.VideoType);
        }

        /// <summary>
        /// Closes the request opened by PrepareCurrentVideoDetailData, stores the meta, and passes
        /// on the requested QpId and video type.
        /// </summary>
        private void GetVideoDetailHandle(GetVideoDetailDownLoad msg)
        {
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectResCommon, None);
            CurrentVideoDetailData = msg.DetailData;
            EventMgr.TriggerEvent(EventMgr.DownloadCurrentVideoDetail, msg.QpId, msg.VideoType);
        }

        /// <summary>
        /// Code 0 adds one to LikeCount and marks the video liked, for example 5 becomes 6. Code 1
        /// marks it not liked and leaves the count alone. Any other code changes nothing. No event
        /// is raised in any case.
        /// </summary>
        private void DetailLikeHandle(DetailLikeDownLoad msg)
        {
            switch (msg.Code)
            {
                case 0:
                    LikeCount += 1;
                    IsLike = true;
                    break;
                case 1:
                    IsLike = false;
                    break;
                default:
                    break;
            }
        }

        private void GetDetailLikeHandle(GetDetailLikeDownLoad msg)
        {
            // Runs only when the like-count status was 0, because GetDetailLikeDownLoad skips the
            // handler otherwise. A failure leaves the old count in place.
            LikeCount = msg.LikeCount.LikeCount();
        }

        /// <summary>
        /// msg.Albums is never null, since the callback substitutes an empty list. The page number
        /// and size are passed on so listeners know which page arrived.
        /// </summary>
        private void GetComicListHandle(GetComicListDownLoad msg)
        {
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectResCommon, None);
            ComicItems = msg.Albums;
        
            EventMgr.TriggerEvent(EventMgr.DownloadRefreshComic, msg.QpId, msg._pageNo, msg._pageSize);
        }

        private void GetTeleplayListHandle(GetTeleplayListDownLoad msg)
        {
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectResCommon, None);
            TeleplayItems = msg.Albums;
            EventMgr.TriggerEvent(EventMgr.DownloadRefreshTelePlay, msg.QpId, msg._pageNo, msg._pageSize);
        }

        /// <summary>
        /// The list is filled in place and then reversed, so albums [A, B, C] from the reply are
        /// stored as [C, B, A]. The year and month of the request are passed on with the event.
        /// </summary>
        private void GetVarietyListHandle(GetVarietyListDownLoad msg)
        {
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectResCommon, None);
            VarietyItems.Clear();
            VarietyItems.AddRange(msg.Albums);
            VarietyItems.Reverse();
            EventMgr.TriggerEvent(EventMgr.DownloadRefreshVariety, msg.QpId, msg.Year, msg.Month);
        }

        private void GetPersonInfoHandle(GetPersonInfoDownLoad msg)
        {
            // Reached only when the reply had at least one person and status 0, so Persons is
            // never set to an empty or null list here.
            Persons = msg.Persons;
        }

        /// <summary>
        /// Raises the same two events as the end of GetDetailHandle and changes no state.
        /// </summary>
        private void GetTeleplayHandle(GetTeleplayDownLoad msg)
        {
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectResCommon, None);
            EventMgr.TriggerEvent(EventMgr.DownloadInitDetailSelect);
        }

        private void GetComicHandle(GetComicDownLoad msg)
        {
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectResCommon, None);
            EventMgr.TriggerEvent(EventMgr.DownloadInitDetailSelect);
        }

        private void GetVarietyHandle(GetVarietyDownLoad msg)
        {
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectResCommon, None);
            EventMgr.TriggerEvent(EventMgr.DownloadInitDetailSelect);
        }

        /// <summary>
        /// Chooses which selection page the detail view shows, then raises the shared events. It
        /// reads the _pageData field directly, so PageData must have been read at least once before
        /// this reply arrives.
        /// </summary>
        private void GetDetailHandle(GetDetailDownLoad msg)
        {
            bool isInit = (_detailData == null);
            _detailData = msg.DetailData;
            bool isHasSelection = false;
            // The check runs on the decimal text of GetDetailQpId before the detail data is looked
            // at. For example, 1234523 ends in "23" and gets None even if detail data came back.
            if (_pageData.GetDetailQpId.ToString().EndsWith("23"))
            {
                _selectionPage = None;
            }
            else if (_pageData.GetDetailQpId.ToString().EndsWith("00"))
            {
                _selectionPage = None;
            }
            else if (_detailData == null)
            {
                _selectionPage = None;
            }
            else
            {
                // Source type SOURCE maps to the Variety page. Source type EPISODE maps to Comic for the
                // Cartoon channel and to Teleplay for any other channel. Every other source type
                // gets None.
                var albumSourceType = _detailData.AlbumSourceType();
                var channelType = _detailData.ChnType();
                if (albumSourceType == AlbumSourceType.ALBUM_SOURCE_TYPE_SOURCE)
                {
                    _selectionPage = Variety;
                }
                else if (albumSourceType == AlbumSourceType.ALBUM_SOURCE_TYPE_EPISODE)
                {
                    if (channelType == ChannelType.Cartoon)
                    {
                        _selectionPage = Comic;
                    }
                    else
                    {
                        _selectionPage = Teleplay;
                    }
                }
                else
                {
                    _selectionPage = None;
                }
            }
            // The order is fixed: the request is closed first, then the selection view is started,
            // and DownloadInitDetail comes last, after _selectionPage and _detailData are set.
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectResCommon, None);
            EventMgr.TriggerEvent(EventMgr.DownloadInitDetailSelect);
            EventMgr.TriggerEvent(EventMgr.DownloadInitDetail);
        }

        bool _isHasSelect;
        PlayType _playType;
        /// <summary>
        /// Requests meta for the album QpId and keeps the current video QpId for the offline
        /// fallback. The reply arrives in GetDetailHandle.
        /// </summary>
        public void PrepareDetailData()
        {
            _getDetail.PrepareGetDetail(PageData.GetDetailQpId, PageData.CurPlayVideoQpid);
        }

        public bool IsAlbumVideo()
        {
            return PageData.IsAlbumVideo;
        }

        /// <summary>
        /// This property and the two that follow read straight from PageData.CurVideoDataProvider
        /// each time they are called.
        /// </summary>
        public uint CurPlayerStream
        {
            get
            {
                return PageData.CurVideoDataProvider.GetCurPlayerStream;
            }
        }

        public bool GetCurPlayerStreamVip
        {
            get
            {
                return PageData.CurVideoDataProvider.GetCurPlayerStreamVip;
            }
        }

        public brariVio.VideoStream.CodecType CurPlayerStreamCodecType
        {
            get
            {
                return PageData.CurVideoDataProvider.CurPlayerStreamCodecType;
            }
        }
        static VideoDownloadService.OnSDKBitStreamDataDown _s_onSDKBitStreamDataDown;

        /// <summary>
        /// Starts the loading animation, then asks the download service which bit streams are
        /// available for the current video.
        /// </summary>
        public void PrepareDefination()
        {
            ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);

            var qpid = PageData.CurPlayVideoQpid;
            var aid = PageData.CurPlayAlbumQpid;
            var mediaType = PageData.CurVideoDataProvider.GetSDKMediaType;
            // A media type of -1 stops here. The loading animation started above is stopped and
            // the callback is sent with null data and success set to false.
            if (mediaType == -1)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "PrepareDefination() Fatal GetSDKMediaType == -1");
                ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
                EventMgr.TriggerEvent(YKVideoDownLoadEvent.DownloadDefinationCallBack, null, false);
                return;
            }

            // The download service takes the auth-check flag as an int, so true becomes 1 and
            // false becomes 0.
            var vip = PageData.CurVideoDataProvider.CurVideoPlayData.IsNeedCheckAuthVideo;
            var vipInt = vip ? 1 : 0;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownload, string.Format("PrepareDefination() AlbumQpId={0},videoQpId={1},mediaType={2},vipInt={3},VipMark={4}",
                                                                            aid,
                                                                            qpid,
                                                                            mediaType,
                                                                            vipInt,
                                                                            PageData.CurVideoDataProvider.CurVideoPlayData.GetAuthVideoVipType.ToString()));
            // The bit streams are fetched only when the album id equals the video id. Otherwise
            // the callback fires at once with null data and success set to true.
            if (aid == qpid)
            {
                VRServiceManager.GetVideoDownloadService().GetSDKDownloadBitStream(aid.ToString(), qpid.ToString(), mediaType, vipInt, (bitStreamData) => {

                    // The SDK reply is handed to the game-object service through
                    // RegisterEventAction. The animation, the manager update and the event all run
                    // inside that action, not directly in the SDK callback.
                    VRServiceManager.GetGameObjectService().RegisterEventAction(0, (param) =>
                    {
                        ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();

                        bool success;
                        // A null reply or a non-empty SdkError counts as failure. Both branches
                        // pass the reply to UpdateVideoStreamAndAudioList before the callback
                        // event fires.
                        if (bitStreamData == null || !string.IsNullOrEmpty(bitStreamData.SdkError))
                        {
                            YKVideoDownloadManager.Ins.UpdateVideoStreamAndAudioList(bitStreamData);

                            success = false;
                            DordatorLog.LogError(YKDebugLogPrefix.s_videoDownload, "PrepareDefination() GetBitStream fail msg=" + (bitStreamData == null ? "bitstreamData=null" : bitStreamData.SdkError));
                        }
                        else
                        {
                            success = true;
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownload, "PrepareDefination() GetBitStream success");
                            YKVideoDownloadManager.Ins.UpdateVideoStreamAndAudioList(bitStreamData);
                        }

                        EventMgr.TriggerEvent(YKVideoDownLoadEvent.DownloadDefinationCallBack, bitStreamData, success);
                    }, null, false);
                });
            }
            else
            {
                EventMgr.TriggerEvent(YKVideoDownLoadEvent.DownloadDefinationCallBack, null, true);
            }
        }

        /// <summary>
        /// Opens the request with argument 10, which FirstEpisodeDownloadHandle closes with the
        /// same 10. It reads the _pageData field, so PageData must already have been read.
        /// </summary>
        public void PrepareFirstEpisode(int videoType)
        {
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectReqCommon, 10);
            _firstEpisodeDownload.PrepareFirstEpisode(_pageData.GetDetailQpId, videoType);
        }

        /// <summary>
        /// Fetches meta for the video that is playing, not the album. The reply replaces
        /// CurrentVideoDetailData.
        /// </summary>
        public void PrepareCurrentVideoDetailData(int videoType)
        {
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectReqCommon, None);
            _getVideoDetail.PrepareGetDetail(PageData.CurPlayVideoQpid, videoType);
        }

        /// <summary>
        /// A null or empty id array sends no request, so no handler runs and Persons keeps its old
        /// value.
        /// </summary>
        public void PreparePerson(string[] ids)
        {
            if(ids == null || ids.Length <= 0) return;
            _getPersonInfo.PrepareGet(ids);
        }

        /// <summary>
        /// The reply updates LikeCount only on success and raises no event.
        /// </summary>
        public void ReqLike(long qpId)
        {
            _getDetailLike.PrepareGet(qpId);
        }

        /// <summary>
        /// The result code goes to DetailLikeHandle.
        /// </summary>
        public void Like(long qpId, long albumId)
        {
            _detailLike.PrepareGet(qpId,albumId);
        }

        public void GetHotDisplayData(long qpId, long albumId)
        {
        }

        /// <summary>
        /// Opens a select request that GetVarietyListHandle closes. The year and month strings go
        /// to PrepareAlbumByDate unchanged.
        /// </summary>
        public void PrepareVarietyList(long qpId, string year, string month)
        {
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectReqCommon, None);
            _getVarietyList.PrepareGet(qpId,year,month);
        }

        /// <summary>
        /// pageNo is only passed back with the refresh event. startIndex is zero-based and becomes
        /// a one-based inclusive range: startIndex 20 with pageSize 10 asks for episodes 21 to 30.
        /// </summary>
        public void PrepareTeleplayList(long qpId, int pageNo, int startIndex, int pageSize)
        {
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectReqCommon, None);
            _getTeleplayList.PrepareGet(qpId,pageNo,startIndex,pageSize);
        }

        /// <summary>
        /// Uses the same range rule as PrepareTeleplayList, and the reply goes to
        /// GetComicListHandle.
        /// </summary>
        public void PrepareComicList(long qpId, int pageNo, int startIndex, int pageSize)
        {
            EventMgr.TriggerEvent(EventMgr.DownloadDetailSelectReqCommon, None);
            _getComicList.PrepareGet(qpId,pageNo,startIndex,pageSize);
        }

        /// <summary>
        /// A SOURCE album becomes Variety only when CheckIfZhuanjiAlbum is true for its QipuId;
        /// otherwise _playType keeps its earlier value. An EPISODE album becomes Cartoon on the
        /// Cartoon channel and Teleplay on any other. The Movie or NetMovie channel is checked last
        /// and overrides whatever was set before it.
        /// </summary>
        void SetPlayType()
        {
            var albumSourceType = DetailData.AlbumSourceType();
            var channelType = DetailData.ChnType();
            if (albumSourceType == AlbumSourceType.ALBUM_SOURCE_TYPE_SOURCE)
            {
                if (TVApiUtil.CheckIfZhuanjiAlbum(DetailData.QipuId().ToString()))
                {
                    _playType = PlayType.Variety; //综艺video
                }
            }
            else if (albumSourceType == AlbumSourceType.ALBUM_SOURCE_TYPE_EPISODE)
            {
                if (channelType != ChannelType.Cartoon)
                {
                    _playType = PlayType.Teleplay; //电视剧video
                }
                else if (channelType == ChannelType.Cartoon)
                {
                    _playType = PlayType.Cartoon; //动漫video
                }
            }
            
            if (channelType == ChannelType.Movie || channelType == ChannelType.NetMovie)
            {
                _playType = PlayType.Movie; //电影video
            }
        }
    }

    /// <summary>
    /// Fetches album meta online and, when the online call returns status 11, tries a second
    /// offline request before calling the handler.
    /// </summary>
    public class GetDetailDownLoad
    {
        public Handler handler;
        public bool IsSuccess;
        public int Status;
        public long QpId;
        public long VideoId;
        public PsIvrMeta DetailData = new PsIvrMeta();
        private uint _token;

        public void PrepareGetDetail(long qpId, long videoId)
        {
            QpId = qpId;
            VideoId = videoId;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareIvrMeta(_token, PrepareDoneCallback, QpId, true);
        }

        /// <summary>
        /// Status 11 does not reach the handler. A new token is taken for the offline request, so
        /// this online reply's token no longer matches, and the handler waits for
        /// PrepareDoneOfflineCallback.
        /// </summary>
        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == _token)
            {
                if (status == 11)
                {
                    PrepareGetDetailOffline(QpId,VideoId);
                    return;
                }
                // Any other status reads the meta and calls the handler, even when IsSuccess is
                // false.
                DetailData = ProxyServer.Inst.GetIvrMeta(QpId);
                Status = status;
                IsSuccess = (status == 0);
                handler(this);
            }
        }

        /// <summary>
        /// The offline request is keyed by VideoId, with 0L as the final argument.
        /// </summary>
        public void PrepareGetDetailOffline(long qpId, long videoId)
        {
            QpId = qpId;
            VideoId = videoId;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareOfflineMeta(_token, PrepareDoneOfflineCallback, VideoId, 0L);
        }

        /// <summary>
        /// Reads the result by QpId, sets IsSuccess from status 0, and always calls the handler
        /// when the token matches.
        /// </summary>
        public void PrepareDoneOfflineCallback(uint token, int status)
        {
            if (token == _token)
            {
                DetailData = ProxyServer.Inst.GetIvrMeta(QpId);
                Status = status;
                IsSuccess = (status == 0);
                handler(this);
            }
        }
        public delegate void Handler(GetDetailDownLoad msg);
    }

    /// <summary>
    /// Fetches the like count for one QpId. The handler runs only on status 0.
    /// </summary>
    public class GetDetailLikeDownLoad
    {
        public Handler handler;
        public bool IsSuccess;
        public int Status;
        private uint _token;
        public long QpId;
        public PsLikeCount LikeCount;

        public void PrepareGet(long qpId)
        {
            QpId = qpId;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareLikeCount(_token, PrepareDoneCallback, QpId);
        }

        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == _token)
            {
                LikeCount = ProxyServer.Inst.GetLikeCount(QpId);
                Status = status;
                IsSuccess = (status == 0);
                if (IsSuccess)
                {
                    handler(this);
                }
            }
        }
        public delegate void Handler(GetDetailLikeDownLoad msg);
    }

    /// <summary>
    /// Sends a like for a video and album pair. Its callback gets a raw code rather than a status.
    /// </summary>
    public class DetailLikeDownLoad
    {
        public Handler handler;
        private uint _token;
        public long QpId;
        public long AlbumId;
        public int Code;
        public void PrepareGet(long qpId,long albumId)
        {
            QpId = qpId;
            AlbumId = albumId;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareLike( _token, PrepareDoneCallback, qpId, albumId);
        }

        /// <summary>
        /// The code is stored without any check and passed to the handler, which reads 0 and 1.
        /// </summary>
        public void PrepareDoneCallback(uint token, int code)
        {
            if (token == _token)
            {
                Code = code;
                handler(this);
            }
        }
        public delegate void Handler(DetailLikeDownLoad msg);
    }

    /// <summary>
    /// Fetches person info for a list of ids.
    /// </summary>
    public class GetPersonInfoDownLoad
    {
        public Handler handler;
        public bool IsSuccess;
        public int Status;
        public List<PsPersonInfo> Persons;
        private uint _token;
        public string[] Ids;
        public void PrepareGet(string[] ids)
        {
            Ids = ids;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PreparePersonInfo(_token, PrepareDoneCallback, ids);
        }

        /// <summary>
        /// An empty or null result returns before Status or IsSuccess is updated, so those fields
        /// keep the values from the previous reply.
        /// </summary>
        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == _token)
            {
                Persons = ProxyServer.Inst.GetPersons(Ids);
                if (Persons == null || Persons.Count <= 0) return;
                Status = status;
                IsSuccess = (status == 0);
                if (IsSuccess)
                {
                    handler(this);
                }
            }
        }
        public delegate void Handler(GetPersonInfoDownLoad msg);
    }

    public class GetVarietyDownLoad
    {
        public Handler handler;
        public bool IsSuccess;
        public int Status;
        public List<PsPersonInfo> Persons;
        private uint _token;
        public string[] Ids;
        public void PrepareGet(string[] ids)
        {
            Ids = ids;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PreparePersonInfo(_token, PrepareDoneCallback, ids);
        }

        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == _token)
            {
                Persons = ProxyServer.Inst.GetPersons(Ids);
                if (Persons == null || Persons.Count <= 0) return;
                Status = status;
                IsSuccess = (status == 0);
                if (IsSuccess)
                {
                    handler(this);
                }
            }
        }

        public delegate void Handler(GetVarietyDownLoad msg);
    }

    /// <summary>
    /// Fetches the albums for a year and month.
    /// </summary>
    public class GetVarietyListDownLoad
    {
        public Handler handler;
        public List<PsEpisodeSquare> Albums;
        public bool IsSuccess;
        public int Status;
        public long QpId;
        public string Year;
        public string Month;
        private uint _token;
        public void PrepareGet(long qpId,string year, string month)
        {
            QpId = qpId;
            Year = year;
            Month = month;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareAlbumByDate(_token, PrepareDoneCallback, QpId, year, month);
        }

        /// <summary>
        /// The albums are read with a synchronous call after the prepare completes. IsSuccess
        /// depends on whether any album came back, not on status, and the handler runs either way.
        /// </summary>
        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == _token)
            {
                Albums = ProxyServer.Inst.RequestAlbumByDateSync(QpId,Year,Month);
                if (Albums == null)
                {
                    Albums = new List<PsEpisodeSquare>();
                }
                Status = status;
                IsSuccess = Albums.Count > 0;
                handler(this);
            }
        }
        public delegate void Handler(GetVarietyListDownLoad msg);
    }

    /// <summary>
    /// Fetches one page of episodes in order, with an offline fallback.
    /// </summary>
    public class GetTeleplayListDownLoad
    {
        public Handler handler;
        public List<PsEpisodeSquare> Albums;
        public bool IsSuccess;
        public int Status;
        public long QpId;
        private uint _token;
        public int _pageNo;
        public int _pageSize;
        public int StartIndex;

        public void PrepareGet(long qpId, int pageNo, int startIndex, int pageSize)
        {
            QpId = qpId;
            _pageNo = pageNo;
            StartIndex = startIndex;
            _pageSize = pageSize;
            _token = ProxyServer.Inst.GetToken();
            // Start and end are both inclusive and one-based. For example, StartIndex 0 with
            // _pageSize 20 asks for episodes 1 to 20.
            ProxyServer.Inst.PrepareEpisodesByOrder(_token, PrepareDoneCallback, QpId, StartIndex + 1, StartIndex + _pageSize);

        }

        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == _token)
            {
                // Status 11 reads the same range from offline data instead of the online result.
                if (status == 11)
                {
                    Albums = ProxyServer.Inst.GetEpisodesByOrderOffline(QpId, StartIndex+1, StartIndex+_pageSize);
                }
                else
                {
                    Albums = ProxyServer.Inst.GetEpisodesByOrder(QpId, StartIndex + 1, StartIndex + _pageSize);
                }
                if (Albums == null)
                {
                    Albums = new List<PsEpisodeSquare>();
                }
                Status = status;
                IsSuccess = Albums.Count > 0;
                handler(this);
            }
        }


        public delegate void Handler(GetTeleplayListDownLoad msg);
    }

    /// <summary>
    /// Fetches one page of episodes in order, like GetTeleplayListDownLoad but with no offline
    /// fallback.
    /// </summary>
    public class GetComicListDownLoad
    {
        public Handler handler;
        public List<PsEpisodeSquare> Albums;
        public bool IsSuccess;
        public int Status;
        public long QpId;
        private uint _token;
        public int _pageNo;
        public int _pageSize;
        public int StartIndex;

        public void PrepareGet(long qpId, int pageNo, int startIndex, int pageSize)
        {
            QpId = qpId;
            _pageNo = pageNo;
            _pageSize = pageSize;
            StartIndex = startIndex;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareEpisodesByOrder(_token, PrepareDoneCallback, QpId, StartIndex + 1, StartIndex + _pageSize);
        }

        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == _token)
            {
                // The result is read from the online call whatever the status is.
                Albums = ProxyServer.Inst.GetEpisodesByOrder(QpId,  StartIndex + 1, StartIndex + _pageSize);
                if (Albums == null)
                {
                    Albums = new List<PsEpisodeSquare>();
                }
                Status = status;
                IsSuccess = Albums.Count > 0;
                handler(this);
            }
        }

        public delegate void Handler(GetComicListDownLoad msg);
    }

    public class GetComicDownLoad
    {
        public Handler handler;

        

        public delegate void Handler(GetComicDownLoad msg);
    }

    public class GetTeleplayDownLoad
    {
        public Handler handler;

        

        public delegate void Handler(GetTeleplayDownLoad msg);
    }

    /// <summary>
    /// Fetches meta for a single video and saves the caller's video type so it can be passed back
    /// with the reply.
    /// </summary>
    public  class GetVideoDetailDownLoad
    {
        public Handler handler;
        public bool IsSuccess;
        public int Status;
        public long QpId;
        public int VideoType;
        public PsIvrMeta DetailData = new PsIvrMeta();
        private uint _token;

        public void PrepareGetDetail(long qpId, int videoType)
        {
            QpId = qpId;
            _token = ProxyServer.Inst.GetToken();
            VideoType = videoType;
            ProxyServer.Inst.PrepareIvrMeta(_token, PrepareDoneCallback, QpId, true);
        }

        /// <summary>
        /// A null meta is swapped for an empty PsIvrMeta, so the handler always gets a non-null
        /// DetailData. The handler runs whatever the status is.
        /// </summary>
        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == _token)
            {
                DetailData = ProxyServer.Inst.GetIvrMeta(QpId);
                if (DetailData == null)
                {
                    DetailData = new PsIvrMeta();
                }
                Status = status;
                IsSuccess = (status == 0);
                handler(this);
            }
        }
        public delegate void Handler(GetVideoDetailDownLoad msg);
    }
    /// <summary>
    /// Fetches the first episode of an album and saves the caller's video type so it can be passed
    /// back with the reply.
    /// </summary>
    public class FirstEpisodeDownload
    {
        public Handler handler;
        public bool IsSuccess;
        public int Status;
        public long QpId;
        private uint _token;
        public int VideoType;
        public PsEpisodeSquare FirstEpisodeSquare = new PsEpisodeSquare();

        public void PrepareFirstEpisode(long qpId, int videoType)
        {
            QpId = qpId;
            _token = ProxyServer.Inst.GetToken();
            VideoType = videoType;
            ProxyServer.Inst.PrepareFirstEpisode(_token, PrepareDoneCallback, QpId);
        }

        /// <summary>
        /// The handler runs whatever the status is. FirstEpisodeSquare holds whatever
        /// GetFirstEpisode returned, which replaces the initial empty object.
        /// </summary>
        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == _token)
            {
                FirstEpisodeSquare = ProxyServer.Inst.GetFirstEpisode(QpId);
                Status = status;
                IsSuccess = (status == 0);
                handler(this);
            }
        }

        public delegate void Handler(FirstEpisodeDownload msg);
    }
    /// <summary>
    /// Its static field is used as the event key given to EventMgr.TriggerEvent, with the
    /// bit-stream data (or null) and a success flag.
    /// </summary>
    public class YKVideoDownLoadEvent
    {
        public static Action<IBitStreamDownLoad, bool> DownloadDefinationCallBack;
    }
}
