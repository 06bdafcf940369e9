/*
 * Holds the state and request wiring for the video play page. This covers detail and
 * episode-selection data, the four recommendation rails, likes, purchase, ticket and coupon
 * checks, download-button status, and pass-through access to the current playback in
 * VideoDataProvider. Request objects have their handler delegates assigned only in
 * DetailAndSelectionInit and RecommendInit, and OnCreate calls both. Handlers store each response
 * in fields and then announce it through EventMgr events. Asynchronous replies are matched to
 * their request by comparing the token captured when the request was sent. Many methods keep the
 * caller's callback in one field, so a later call replaces an earlier callback.
 */
using System.Collections.Generic;
using LitJson;
using static ValleTra.DordatorVideo;
using ValleTra.VideoModule;
using DORDATOR.LanlaRio;
using UnityEngine;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Page data for the video play page. Other code gets the registered instance through
    /// YkDataManager.GetPageData(YKPageType.YKVideoPlayPage), and PrepareDownloadButtonStatus and
    /// TryPayCoupon route their work through that instance rather than through this.
    /// </summary>
    public class YKVideoPlayPageData : YkBasePageData
    {
        /// <summary>
        /// Download-button states. RequestGetDetailDownLoadButtonStatus always pushes None to its
        /// callback first, as a reset, before it reports one of the other values.
        /// </summary>
        public enum YKDownLoadButtonStatus
        {
            None = 0,
            CanNotDownload = 1,
            Downloading = 2,
            CanDownload = 3,
            DownloadFinish = 4
        }

        /// <summary>
        /// Detail of the currently playing video. It is replaced by reference in
        /// GetVideoDetailHandle and starts as an empty PsIvrMeta, so readers never see null before
        /// the first response.
        /// </summary>
        public PsIvrMeta CurrentVideoDetailData = new PsIvrMeta();

        /// <summary>
        /// Episode list for variety albums. GetVarietyListHandle refills this same list instance in
        /// place, whereas the teleplay and comic lists below are swapped for the response's list
        /// object.
        /// </summary>
        public List<PsEpisodeSquare> VarietyItems = new List<PsEpisodeSquare>();

        public List<PsEpisodeSquare> TeleplayItems = new List<PsEpisodeSquare>();

        public List<PsEpisodeSquare> ComicItems = new List<PsEpisodeSquare>();

        /// <summary>
        /// Null until the first GetPersonInfoHandle. An empty or null id array passed to
        /// PreparePerson sends no request, so this keeps its previous value.
        /// </summary>
        public List<PsPersonInfo> Persons;

        /// <summary>
        /// Set from the like-count response and raised by one on a successful like. A later
        /// GetDetailLikeHandle overwrites any local increments.
        /// </summary>
        public int LikeCount = 0;

        public PsHotDisplay HotDisplay = null;
        
        public PsEpisodeSquare FirstEpisodeSquare = null;
        
        public bool IsLike = false;

        private bool _isHasSelect = false;

        /// <summary>
        /// Selection-tab kinds stored in _selectionPage. GetDetailHandle only ever assigns Variety,
        /// Comic, Teleplay or None, and never Detail.
        /// </summary>
        public const int Detail = 1;
        public const int Variety = 2;
        public const int Comic = 3;
        public const int Teleplay = 4;
        /// <summary>
        /// Holds one of the tab constants or None (0). It stays at its previous value when a detail
        /// request fails.
        /// </summary>
        private int _selectionPage = 0;
        private int _currentShowPage = 0;
        
        private bool isEnterDetailSelection = false;

        public int SelectionPage => _selectionPage;

        /// <summary>
        /// These status properties read Status straight from the list request objects, so they
        /// reflect the most recent request of each kind.
        /// </summary>
        public int GetTeleplayListStatus => _getTeleplayList.Status;

        public int GetComicListStatus => _getComicList.Status;

        public int GetVarietyListStatus => _getVarietyList.Status;

        public PsIvrMeta DetailData => _detailData;

        /// <summary>
        /// None is 0, the same as the default of _selectionPage, so IsHasSelect is false until a
        /// detail response picks a tab.
        /// </summary>
        public const int None = 0;

        public int CurrentShowTab
        {
            get { return  _currentShowTab; }
            set { _currentShowTab = value; }
        }
        
        /// <summary>
        /// Computed from _selectionPage, not from _isHasSelect.
        /// </summary>
        public bool IsHasSelect => _selectionPage != 0;

        private int _currentShowTab = 0;

        /// <summary>
        /// Both are filled in PrepareLeftRecommendDoneCallback: PsRecommendData from the
        /// left-recommend rail and PsPeripheralData from the related rail.
        /// </summary>
        public RequestBaseCustomRecommendInfo PsRecommendData;
        public RequestBaseCustomRecommendInfo PsPeripheralData;

        /// <summary>
        /// Null until GetDetailHandle runs. It is set back to null when a detail response carries
        /// no data.
        /// </summary>
        PsIvrMeta _detailData = null;
        /// <summary>
        /// Each request object is reused for every request of its kind. _getDetailOffline is the
        /// only one whose handler is not assigned in DetailAndSelectionInit.
        /// </summary>
        private GetVideoDetail _getVideoDetail = new GetVideoDetail();
        private GetDetail _getDetail = new GetDetail();
        private GetPersonInfo _getPersonInfo = new GetPersonInfo();
        private GetHotDisplay _getHotDisplay = new GetHotDisplay();
        private GetDetailLike _getDetailLike = new GetDetailLike();
        private DetailLike _detailLike = new DetailLike();
        private GetComic _getComic = new GetComic();
        private GetVariety _getVariety = new GetVariety();
        private GetTeleplay _getTeleplay = new GetTeleplay();
        private GetVarietyList _getVarietyList = new GetVarietyList();
        private GetTeleplayList _getTeleplayList = new GetTeleplayList();
        private GetComicList _getComicList = new GetComicList();
        private FirstEpisode _firstEpisode = new FirstEpisode();
        private GetDetailOffline _getDetailOffline = new GetDetailOffline();
        public void SetCurrentShowPage(int page) => _currentShowPage = page;

        /// <summary>
        /// Assigns every detail and selection handler, then subscribes to the enter and out
        /// selection events. Because it uses +=, each extra call adds another subscription to those
        /// two events.
        /// </summary>
        public void DetailAndSelectionInit()
        {
            _getVideoDetail.handler = GetVideoDetailHandle;
            _getDetail.handler = GetDetailHandle;
            _getPersonInfo.handler = GetPersonInfoHandle;
            _getHotDisplay.handler = GetHotDisplayHandle;
            _getDetailLike.handler = GetDetailLikeHandle;
            _getVariety.handler = GetVarietyHandle;
            _getComic.handler = GetComicHandle;
            _getTeleplay.handler = GetTeleplayHandle;
            _getVarietyList.handler = GetVarietyListHandle;
            _getTeleplayList.handler = GetTeleplayListHandle;
            _getComicList.handler = GetComicListHandle;
            _detailLike.handler = DetailLikeHandle;
            _firstEpisode.handler = FirstEpisodeHandle;
            EventMgr.EnterDetailSelection += EnterDetailSelection;
            EventMgr.OutDetailSelection += OutDetailSelection;
        }

        /// <summary>
        /// Stores the first-episode square before raising GetFirstEpisode, so listeners can read
        /// FirstEpisodeSquare together with the id and type they receive.
        /// </summary>
        private void FirstEpisodeHandle(FirstEpisode msg)
        { 
            FirstEpisodeSquare=msg.FirstEpisodeSquare;
            EventMgr.TriggerEvent(EventMgr.GetFirstEpisode,msg.QpId,msg.VideoType);
        }
        
        public bool IsEnterDetailSelection => isEnterDetailSelection;
        private void OutDetailSelection()
        {
            isEnterDetailSelection = false;
        }

        private void EnterDetailSelection()
        {
            isEnterDetailSelection = true;
        }


        /// <summary>
        /// DetailSelectResCommon fires before CurrentVideoDetailData is replaced, so its listeners
        /// still see the old value; CurrentVideoDetail fires after the replacement.
        /// </summary>
        private void GetVideoDetailHandle(GetVideoDetail msg)
        {
            EventMgr.TriggerEvent(EventMgr.DetailSelectResCommon, DetailSelectReqType.Video);
            CurrentVideoDetailData = msg.DetailData;
            EventMgr.TriggerEvent(EventMgr.CurrentVideoDetail, msg.QpId, msg.VideoType);
        }
        

        /// <summary>
        /// Stores the hot-display data, closes the pending request with DetailSelectResCommon, then
        /// asks the UI to refresh with the response's qpId and albumId.
        /// </summary>
        private void GetHotDisplayHandle(GetHotDisplay msg)
        {
            HotDisplay = msg.HotDisplay;
            EventMgr.TriggerEvent(EventMgr.DetailSelectResCommon, 0);
            EventMgr.TriggerEvent(EventMgr.RefreshHotDisplay, msg.QpId, msg.AlbumId);
        }

        /// <summary>
        /// Code 0 counts a new like: with LikeCount 10 it becomes 11 and the refresh event carries
        /// 11. Code 1 marks the item liked without changing the count and shows a toast. Code 2
        /// only clears IsLike and raises no event. Any other code changes nothing.
        /// </summary>
        private void DetailLikeHandle(DetailLike msg)
        {
            switch (msg.Code)
            {
                case 0:
                    LikeCount++;
                    IsLike = true;
                    EventMgr.TriggerEvent(EventMgr.RefreshDetailLike, msg.QpId, LikeCount);
                    break;
                case 1:
                    IsLike = true;
                    EventMgr.TriggerEvent(EventMgr.RefreshDetailLike, msg.QpId, LikeCount);
                    new Toast(YKPageType.None).Show("您已赞过",false,ToastStyleEnum.Normal);
                    break;
                case 2:
                    IsLike = false;
                    break;
            }
        }

        /// <summary>
        /// Converts the response through LikeCount() and overwrites the local count, then raises
        /// InitDetailLike with that value.
        /// </summary>
        private void GetDetailLikeHandle(GetDetailLike msg)
        {
            LikeCount = msg.LikeCount.LikeCount();
            EventMgr.TriggerEvent(EventMgr.InitDetailLike, msg.QpId, LikeCount);
        }

        /// <summary>
        /// Replaces the ComicItems reference with the response's Albums list, then raises
        /// RefreshComic with the page number and size from the message.
        /// </summary>
        private void GetComicListHandle(GetComicList msg)
        {
            EventMgr.TriggerEvent(EventMgr.DetailSelectResCommon, 0);
            ComicItems = msg.Albums;
            EventMgr.TriggerEvent(EventMgr.RefreshComic, msg.QpId, msg._pageNo, msg._pageSize);
        }

        /// <summary>
        /// Same flow as the comic handler: the list reference is replaced, then RefreshTelePlay
        /// carries the page number and size.
        /// </summary>
        private void GetTeleplayListHandle(GetTeleplayList msg)
        {
            EventMgr.TriggerEvent(EventMgr.DetailSelectResCommon, 0);
            TeleplayItems = msg.Albums;
            EventMgr.TriggerEvent(EventMgr.RefreshTelePlay, msg.QpId, msg._pageNo, msg._pageSize);
        }

        /// <summary>
        /// Clears and refills the existing list, then reverses it. A response [A, B, C] is stored
        /// as [C, B, A], so GetPlayingVarietyIndex counts positions in the reversed order.
        /// </summary>
        private void GetVarietyListHandle(GetVarietyList msg)
        {
            EventMgr.TriggerEvent(EventMgr.DetailSelectResCommon, 0);
            VarietyItems.Clear();
            VarietyItems.AddRange(msg.Albums);
            VarietyItems.Reverse();
            EventMgr.TriggerEvent(EventMgr.RefreshVariety, msg.QpId, msg.Year, msg.Month);
        }

        /// <summary>
        /// The refresh event carries GetDetailQpId as it stands when the response is handled, not
        /// an id taken from the response.
        /// </summary>
        private void GetPersonInfoHandle(GetPersonInfo msg)
        {
            Persons = msg.Persons;
            EventMgr.TriggerEvent(EventMgr.RefreshPersonHead, GetDetailQpId);
        }

        /// <summary>
        /// The teleplay, comic and variety album handlers store nothing from the message. Each only
        /// closes the request and asks the selection UI to initialise.
        /// </summary>
        private void GetTeleplayHandle(GetTeleplay msg)
        {
            EventMgr.TriggerEvent(EventMgr.DetailSelectResCommon, 0);
            EventMgr.TriggerEvent(EventMgr.InitDetailSelect);
        }

        private void GetComicHandle(GetComic msg)
        {
            EventMgr.TriggerEvent(EventMgr.DetailSelectResCommon, 0);
            EventMgr.TriggerEvent(EventMgr.InitDetailSelect);
        }

        private void GetVarietyHandle(GetVariety msg)
        {
            EventMgr.TriggerEvent(EventMgr.DetailSelectResCommon, 0);
            EventMgr.TriggerEvent(EventMgr.InitDetailSelect);
        }

        /// <summary>
        /// Stores the detail response and chooses which selection tab the page shows, then signals
        /// that detail and selection can initialise.
        /// </summary>
        private void GetDetailHandle(GetDetail msg)
        {
            _detailData = msg.DetailData;
            // When no detail came back, the method reports the finished request and the no-network
            // state, then returns before the tab is chosen. _selectionPage keeps its previous
            // value, and InitDetailSelect and InitDetail are not raised.
            if (_detailData == null)
            {
                //请求详情页失败
                EventMgr.TriggerEvent(EventMgr.DetailSelectResCommon, DetailSelectReqType.Detail);
                EventMgr.TriggerEvent(EventMgr.DetailSelectNoNet, 0);
                return;
            }

            // Decimal ids with these endings get no selection tab. For example, 12300 ends in "00"
            // and 4523 ends in "23", so both set None regardless of source type.
            if (GetDetailQpId.ToString().EndsWith("23"))
            {
                _selectionPage = None;
            }
            else if (GetDetailQpId.ToString().EndsWith("00"))
            {
                _selectionPage = None;
            }
            else
            {
                var albumType = _detailData.AlbumSourceType();
                var chnType = _detailData.ChnType();
                // ALBUM_SOURCE_TYPE_SOURCE means variety. ALBUM_SOURCE_TYPE_EPISODE splits on
                // channel: Cartoon gives Comic, any other channel gives Teleplay. Every other
                // source type gets no selection tab.
                if (albumType == AlbumSourceType.ALBUM_SOURCE_TYPE_SOURCE)
                {
                    //综艺
                    _selectionPage = Variety;
                }
                else if (albumType == AlbumSourceType.ALBUM_SOURCE_TYPE_EPISODE)
                {
                    if (chnType == ChannelType.Cartoon)
                    {
                        //漫画
                        _selectionPage = Comic;
                    }
                    else
                    {
                        //电视剧
                        _selectionPage = Teleplay;
                    }
                }
                else
                {
                    _selectionPage = None;
                }
            }
            
            // These events fire only after _selectionPage is settled, so InitDetailSelect
            // listeners can read SelectionPage.
            EventMgr.TriggerEvent(EventMgr.DetailSelectResCommon, DetailSelectReqType.Detail);
            EventMgr.TriggerEvent(EventMgr.InitDetailSelect);
            EventMgr.TriggerEvent(EventMgr.InitDetail);
        }

        /// <summary>
        /// Resets IsLike before asking for detail. The request carries both the detail id and the
        /// current video id, and is announced with DetailSelectReqCommon first.
        /// </summary>
        public void PrepareDetailData()
        {
            IsLike = false;
            EventMgr.TriggerEvent(EventMgr.DetailSelectReqCommon, DetailSelectReqType.Detail);
            _getDetail.PrepareGetDetail(GetDetailQpId, CurPlayVideoQpid);
        }

        /// <summary>
        /// Works through the page instance registered in YkDataManager. The callback can run twice:
        /// first with None, which RequestGetDetailDownLoadButtonStatus sends at once, and then with
        /// the computed status. Each call goes through RegisterEventAction rather than straight to
        /// callBack.
        /// </summary>
        public void PrepareDownloadButtonStatus(System.Action<YKDownLoadButtonStatus> callBack)
        {
            var page = ((YKVideoPlayPageData) YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage));
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("PrepareDownloadButtonStatus()"));
            page.RequestGetDetailDownLoadButtonStatus(page.GetDetailQpId, delegate(YKDownLoadButtonStatus status)
            {
                VRServiceManager.GetGameObjectService().RegisterEventAction(0, delegate(object p)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore,string.Format("RequestGetDetailDownLoadButtonStatus() status={0}",status));
                    if (callBack != null)
                    {
                        callBack(status);
                    }
                });
            });
        }

        /// <summary>
        /// Asks for detail of the current video id, unlike PrepareDetailData, which asks by the
        /// detail id.
        /// </summary>
        public void PrepareCurrentVideoDetailData(int videoType)
        {
            EventMgr.TriggerEvent(EventMgr.DetailSelectReqCommon, DetailSelectReqType.Video);
            _getVideoDetail.PrepareGetDetail(CurPlayVideoQpid, videoType);
        }
        
        /// <summary>
        /// Asks for the first episode of the detail id. The answer lands in FirstEpisodeHandle.
        /// </summary>
        public void PrepareFirstEpisode(int videoType)
        {
            _firstEpisode.PrepareFirstEpisode(GetDetailQpId,videoType);
        }
        /// <summary>
        /// A null or empty id array sends no request, so no RefreshPersonHead event follows.
        /// </summary>
        public void PreparePerson(string[] ids)
        {
            if (ids == null || ids.Length <= 0) return;
            _getPersonInfo.PrepareGet(ids);
        }

        /// <summary>
        /// ReqLike fetches the like count and its reply goes to GetDetailLikeHandle; Like sends a
        /// like and its reply goes to DetailLikeHandle.
        /// </summary>
        public void ReqLike(long qpId)
        {
            _getDetailLike.PrepareGet(qpId);
        }

        public void Like(long qpId, long albumId)
        {
            _detailLike.PrepareGet(qpId, albumId);
        }

        public void GetHotDisplayData(long qpId,long albumId)
        {
            EventMgr.TriggerEvent(EventMgr.DetailSelectReqCommon, DetailSelectReqType.HotDisplay);
            _getHotDisplay.PrepareGet(qpId,albumId);
        }

        /// <summary>
        /// Variety lists are requested by year and month, which come back in RefreshVariety.
        /// Teleplay and comic lists below are paged by page number, start index and size.
        /// </summary>
        public void PrepareVarietyList(long qpId, string year,string month)
        {
            EventMgr.TriggerEvent(EventMgr.DetailSelectReqCommon, DetailSelectReqType.VarietyList);
            _getVarietyList.PrepareGet(qpId,year,month);
        }

        public void PrepareTeleplayList(long qpId,int pageNo,int startIndex,int pageSize)
        {
            EventMgr.TriggerEvent(EventMgr.DetailSelectReqCommon, DetailSelectReqType.TeleplayList);
            _getTeleplayList.PrepareGet(qpId,pageNo,startIndex,pageSize);
        }

        public void PrepareComicList(long qpId,int pageNo,int startIndex,int pageSize)
        {
            EventMgr.TriggerEvent(EventMgr.DetailSelectReqCommon, DetailSelectReqType.ComicList);
            _getComicList.PrepareGet(qpId,pageNo,startIndex,pageSize);
        }

        /// <summary>
        /// These expose the live lists, not copies, so Clear and the rail handlers change what
        /// callers already hold.
        /// </summary>
        public List<PsRecommendSquare> TopicList => _topicList;
        public List<PsRecommendSquare> SuperCategoryList => _superCategoryList;
        public List<PsRecommendSquare> RecommendList => _recommendList; 
        public List<PsRecommendSquare> RelativesList => _relativesList;
        public List<int> ShowList => _showList;

        /// <summary>
        /// TryGetValue sets the out value to null when the key is missing, so an unknown type
        /// returns null, not the empty string it starts with.
        /// </summary>
        public string GetTitleName(int type)
        {
            string _titleName = string.Empty;
            _showTitleNameDic.TryGetValue(type, out _titleName);
            return _titleName;
        }

        private List<PsRecommendSquare> _topicList = new List<PsRecommendSquare>();
        private List<PsRecommendSquare> _superCategoryList = new List<PsRecommendSquare>();
        private List<PsRecommendSquare> _recommendList = new List<PsRecommendSquare>();
        private List<PsRecommendSquare> _relativesList = new List<PsRecommendSquare>();
        /// <summary>
        /// Indices of rails that hold data, kept in ascending order. _showTitleNameDic maps each
        /// index to the rail's display name.
        /// </summary>
        private List<int> _showList = new List<int>();
        private Dictionary<int, string> _showTitleNameDic = new Dictionary<int, string>();
        private FirstReq _firstReq = new FirstReq();
        
        /// <summary>
        /// Each rail index is -1 until that rail is filled. The fields are static, so every
        /// instance shares them, and Clear leaves them at their last value.
        /// </summary>
        public static int TOPIC = -1;
        public static int RECOMMEND = -1;
        public static int RELATIVES = -1;
        public static int SUPERCATEGORY = -1;

        /// <summary>
        /// Assigns the FirstReq handler and tracks whether the recommendation panel is entered. As
        /// with the selection events, each call adds another subscription.
        /// </summary>
        public void RecommendInit()
        {
            _firstReq.handler = FirstReqHandle;
            EventMgr.EnterRecommend += EnterRecommend;
            EventMgr.OutRecommend += OutRecommend;
        }

        private bool _isEnterRecommend;

        public bool IsEnterRecommend => _isEnterRecommend;

        private void OutRecommend()
        {
            _isEnterRecommend = false;
        }

        private void EnterRecommend()
        {
            _isEnterRecommend = true;
        }

        public void RecommendDestroy()
        {
        }

        /// <summary>
        /// Starts the recommendation chain. FirstReq for the detail id leads to FirstReqHandle,
        /// then FirstRequireData, PrepareLeftRecommend and finally
        /// PrepareLeftRecommendDoneCallback.
        /// </summary>
        public void FirstRequireDataC() => _firstReq.PrepareRecommend(GetDetailQpId);
        

        private void FirstReqHandle(FirstReq msg)
        {
            FirstRequireData();
        }

        /// <summary>
        /// The token of the latest recommendation request. Each FirstRequireData call overwrites
        /// it, so completions of earlier requests fail the check in the callback and are ignored.
        /// </summary>
        private uint _token;

        /// <summary>
        /// Needs album metadata for the current play data; without it the method logs and stops.
        /// The subject id is passed as text only when it is positive, otherwise as an empty string.
        /// </summary>
        public void FirstRequireData()
        {
            PsIvrMeta psIvrMeta = GetCurrentAlbumMetaData;
            if (psIvrMeta == null)
            {
                DordatorLog.LogError("[recommend YKVideoPlayPageData FirstRequireData psIvrMeta == null]");
                return;
            }
            _token = ProxyServer.Inst.GetToken();

            ProxyServer.Inst.PrepareLeftRecommend(_token, PrepareLeftRecommendDoneCallback, CurPlayVideoQpid,SubjectQpId > 0 ? SubjectQpId.ToString() : string.Empty);
        }

        /// <summary>
        /// Acts only on the completion of the latest token. Status 11 is routed to
        /// InternetNotReachable, QV_STATUS_OK fills the rails, and any other status is only logged.
        /// </summary>
        public void PrepareLeftRecommendDoneCallback(uint token, int status)
        {
            if (token == _token)
            {
                if (status == 11)
                {
                    EventMgr.TriggerEvent(EventMgr.InternetNotReachable);
                }
                else if (status == DordatorAccelerated.Constants.QV_STATUS_OK)
                {
                    // After the prepare step, the four rails are read from ProxyServer in a fixed
                    // order: topic, super category, left recommend, related. InitLeftRecommend
                    // fires only after all four handlers have run.
                    var subject = SubjectQpId > 0 ? SubjectQpId.ToString() : string.Empty;
                    RequestBaseCustomRecommendInfo topicRecommendInfo = null;
                    var topic = ProxyServer.Inst.GetPlayList(CurPlayVideoQpid, subject,ref topicRecommendInfo);
                    GetTopicHandle(topic, topicRecommendInfo);
                    
                    
                    RequestBaseCustomRecommendInfo superCategoryInfo = null;
                    var superCategory = ProxyServer.Inst.GetSuperCategory(CurPlayVideoQpid,subject,ref superCategoryInfo);
                    GetSuperCategoryHandle(superCategory,superCategoryInfo);
                    
                    RequestBaseCustomRecommendInfo leftRecommendInfo = null;
                    var leftRecommend = ProxyServer.Inst.GetLeftRecommend(CurPlayVideoQpid, subject, ref leftRecommendInfo);
                    GetLeftRecommendHandle(leftRecommend, leftRecommendInfo);
                    PsRecommendData = leftRecommendInfo;
                    
                    
                    RequestBaseCustomRecommendInfo relativesInfo = null;
                    var relatedRecommend = ProxyServer.Inst.GetRelated(CurPlayVideoQpid, subject, ref relativesInfo);
                    GetRelatedHandle(relatedRecommend, relativesInfo);
                    PsPeripheralData = relativesInfo;
                    
                   EventMgr.TriggerEvent(EventMgr.InitLeftRecommend);
                }
                else
                {
                    DordatorLog.LogError("[recommend PrepareLeftRecommend status is not QV_STATUS_OK]");
                }
            }
        }

        /// <summary>
        /// Fills the topic rail only while it is empty, so the first non-empty response stays until
        /// Clear. For example, with RECOMMEND at 1 already shown, a topic index of 3 makes
        /// _showList [1, 3].
        /// </summary>
        private void GetTopicHandle(List<PsRecommendSquare> list,RequestBaseCustomRecommendInfo info)
        {
            

            var needRefresh = _topicList.Count <= 0;
            
            if (needRefresh)
            {
                if (info != null)
                {
                    if (!ListUtil.IsEmpty(list))
                    {
                        TOPIC = info.Index;
                        _showList.Add(TOPIC);
                        _showList.Sort();
                        _showTitleNameDic[TOPIC] = info.name;
                        _topicList.AddRange(list);
                    }
                }
                
            }
            
            // The play-id flag is rechecked on every response. RefreshTopicUi fires only when the
            // rail was already filled before this call; the first fill relies on InitLeftRecommend
            // instead.
            InitHasPlayIdTopic();
            if (!needRefresh)
            {
                EventMgr.TriggerEvent(EventMgr.RefreshTopicUi);
            }
        }

        /// <summary>
        /// Same fill-once rule as the topic rail, keyed by SUPERCATEGORY. A repeat response raises
        /// RefreshRelatedUi.
        /// </summary>
        private void GetSuperCategoryHandle(List<PsRecommendSquare> list, RequestBaseCustomRecommendInfo info)
        {

            var needRefresh = _superCategoryList.Count <= 0;
            
            if (needRefresh)
            {
                if (info != null)
                {
                    if (!ListUtil.IsEmpty(list))
                    {
                        SUPERCATEGORY = info.Index;
                        _showList.Add(SUPERCATEGORY);
                        _showList.Sort();
                        _showTitleNameDic[SUPERCATEGORY] = info.name;
                        _superCategoryList.AddRange(list);
                    }
                }
            }
            
            InitHasPlayIdSuperCategory();
            if (!needRefresh)
            {
                EventMgr.TriggerEvent(EventMgr.RefreshRelatedUi);
            }
        }

        /// <summary>
        /// Same fill-once rule, keyed by RECOMMEND. A repeat response raises RefreshRecommendUi.
        /// </summary>
        private void GetLeftRecommendHandle(List<PsRecommendSquare> list , RequestBaseCustomRecommendInfo info)
        {

            var needRefresh = _recommendList.Count <= 0;
            if (needRefresh)
            {
                if (info != null)
                {
                    if (!ListUtil.IsEmpty(list))
                    {
                        RECOMMEND = info.Index;
                        _showList.Add(RECOMMEND);
                        _showList.Sort();
                        _showTitleNameDic[RECOMMEND] = info.name;
                        _recommendList.AddRange(list);
                    }
                }
            }
            
            InitHasPlayIdRecommend();
            if (!needRefresh)
            {
                EventMgr.TriggerEvent(EventMgr.RefreshRecommendUi);
            }
        }

        /// <summary>
        /// Same fill-once rule, keyed by RELATIVES. A repeat response raises
        /// RefreshPeripheralVideoUi.
        /// </summary>
        private void GetRelatedHandle(List<PsRecommendSquare> list, RequestBaseCustomRecommendInfo info)
        {
            var needRefresh = _relativesList.Count <= 0;
            if (needRefresh)
            {
                if (info != null)
                {
                    if (!ListUtil.IsEmpty(list))
                    {
                        RELATIVES = info.Index;
                        _showList.Add(RELATIVES);
                        _showList.Sort();
                        _showTitleNameDic[RELATIVES] = info.name;
                        _relativesList.AddRange(list);
                    }
                }
            }
           
            InitHasPlayIdRelatives();
            if (!needRefresh)
            {
                EventMgr.TriggerEvent(EventMgr.RefreshPeripheralVideoUi);
            }
        }

        /// <summary>
        /// Empties the rails, their order and names, the tab and the play-id flags, so the next
        /// recommendation response fills everything again. The static rail indices, _selectionPage
        /// and the episode lists are left as they are.
        /// </summary>
        public void Clear()
        {
            _relativesList.Clear();
            _topicList.Clear();
            _superCategoryList.Clear();
            _recommendList.Clear();
            _showList.Clear();
            _showTitleNameDic.Clear();
            CurrentShowTab = 0;
            _topicHasPlayId = false;
            _superCategoryHasPlayId = false;
            _recommendHasPlayId = false;
            _relativesHasPlayId = false;
        }

        /// <summary>
        /// Each flag records whether its rail contains the current video id. IsCurrentPlaying uses
        /// it to decide whether to compare ids against the video or against the album.
        /// </summary>
        private bool _topicHasPlayId = false;
        private bool _superCategoryHasPlayId = false;
        private bool _recommendHasPlayId = false;
        private bool _relativesHasPlayId = false;

        /// <summary>
        /// Only ever sets the flag to true. Once set, it stays true until Clear, even if the
        /// current video later changes. The same holds for the three methods below.
        /// </summary>
        public void InitHasPlayIdTopic()
        {
            for (var i = 0; i < _topicList.Count; i++)
            {
                if (_topicList[i].QipuId() == CurPlayVideoQpid)
                {
                    _topicHasPlayId = true;
                    break;
                }
            }
        }

        public void InitHasPlayIdSuperCategory()
        {
            for (var i = 0; i < _superCategoryList.Count; i++)
            {
                if (_superCategoryList[i].QipuId() == CurPlayVideoQpid)
                {
                    _superCategoryHasPlayId = true;
                    break;
                }
            }
        }

        public void InitHasPlayIdRecommend()
        {
            for (var i = 0; i < _recommendList.Count; i++)
            {
                if (_recommendList[i].QipuId() == CurPlayVideoQpid)
                {
                    _recommendHasPlayId = true;
                    break;
                }
            }
        }

        public void InitHasPlayIdRelatives()
        {
            for (var i = 0; i < _relativesList.Count; i++)
            {
                if (_relativesList[i].QipuId() == CurPlayVideoQpid)
                {
                    _relativesHasPlayId = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Rechecks all four rails against the current video id, for example after playback moves
        /// to another video.
        /// </summary>
        public void InitHasPlayId()
        {
            InitHasPlayIdTopic();
            InitHasPlayIdSuperCategory();
            InitHasPlayIdRecommend();
            InitHasPlayIdRelatives();
        }
        
        /// <summary>
        /// Finds the rail kind at ShowList[typeIndex], so typeIndex must be inside ShowList or the
        /// indexer throws. If the rail contains the playing video, the match is on the video id;
        /// otherwise it is on the album id. For example, with album 77 not in the rail, qpid 77
        /// returns true.
        /// </summary>
        public bool IsCurrentPlaying(long qpid,int typeIndex = 0)
        {
            var type = ShowList[typeIndex];
            if (type == RELATIVES)
            {
                if (_relativesHasPlayId)
                {
                    if (qpid == CurPlayVideoQpid) return true;
                }
                else
                {
                    if (qpid == CurPlayAlbumQpid) return true;
                }

            }
            else if (type == TOPIC)
            {
                if (_topicHasPlayId)
                {
                    if (qpid == CurPlayVideoQpid) return true;
                }
                else
                {
                    if (qpid == CurPlayAlbumQpid) return true;
                }
            }
            else if (type == SUPERCATEGORY)
            {
                if (_superCategoryHasPlayId)
                {
                    if (qpid == CurPlayVideoQpid) return true;
                }
                else
                {
                    if (qpid == CurPlayAlbumQpid) return true;
                }
            }
            else if (type == RECOMMEND)
            {
                if (_recommendHasPlayId)
                {
                    if (qpid == CurPlayVideoQpid) return true;
                }
                else
                {
                    if (qpid == CurPlayAlbumQpid) return true;
                }
            }

            return false;
        }
        


        /// <summary>
        /// Returns the zero-based position of the current video in the related rail, or -1 when it
        /// is absent. The episode-index methods below count from one instead.
        /// </summary>
        public int GetIndexInPeripheralVideo()
        {
            var ret = -1;
            
            for (var i = 0; i < _relativesList.Count; i++)
            {
                if (_relativesList[i].QipuId() == CurPlayVideoQpid)
                {
                    return i;
                }
            }

            return ret;
        }

        /// <summary>
        /// Keeps onCallBack in a field and queues the work on the VideoPlay thread pool.
        /// onOperationStart runs inside the queued task, before the room-info request, and the
        /// result comes back through ShowRoomInfoP2.
        /// </summary>
        public void RequestLiveChatStatus(uint liveChatRoomId, System.Action onOperationStart, System.Action<bool, RoomInfoData> onCallBack)
        {
            OnRequestLiveChatStatus = onCallBack;

            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.VideoPlay, (param) =>
            {
                VideoPageUtil.InvokeAction(onOperationStart);

                VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareRoomInfo(liveChatRoomId, new CommonCallback(ShowRoomInfoP2));

                return null;
            }, null,"YKVideoPlayPageData::RequestLiveChatStatus");
        }

        /// <summary>
        /// The callback never receives null: failure or a missing payload gives an empty
        /// RoomInfoData. enterChat depends only on ret being 0, even when param was null.
        /// </summary>
        private void ShowRoomInfoP2(int ret, object param)
        {
            RoomInfoData data = null;
            if (ret == 0 && param != null)
            {
                data = (RoomInfoData)param;
            }
            else
            {
                data = new RoomInfoData();
            }

            var enterChat = ret == 0;
            if (OnRequestLiveChatStatus != null)
                OnRequestLiveChatStatus.Invoke(enterChat, data);
        }

        /// <summary>
        /// Same authentication request as CheckBuyStatus. Here the callback is captured in the
        /// closure rather than stored in a field, so a later call cannot replace it.
        /// </summary>
        public void CheckSportChatAuthen(System.Action<int> callBack, string qpId)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle,"CheckSportChatAuthen() QpId=" + qpId);
            var token = ProxyServer.Inst.GetToken();
            VRServiceManager.GetLoginService().GetPassportUser().PrepareBatchAuth(token, qpId, delegate(uint resToken, int ret)
            {
                if (token == resToken)
                {
                    var resultCode = ret;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("CheckBuyStatus() Over :ret={0}", resultCode));
                    if (callBack != null)
                    {
                        callBack(resultCode);
                    }
                }
            });
        }


        /// <summary>
        /// The reply is ignored unless its token matches the one captured for this call. It then
        /// invokes whatever OnGetCheckBuyStatusOver holds at that moment, which may be a newer
        /// caller's callback.
        /// </summary>
        public void CheckBuyStatus(System.Action<int> callBack, string qpId)
        {
            OnGetCheckBuyStatusOver = callBack;

            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle,"CheckBuyStatus() QpId=" + qpId);
            var token = ProxyServer.Inst.GetToken();

            VRServiceManager.GetLoginService().GetPassportUser().PrepareBatchAuth(token, qpId, delegate(uint resToken, int ret)
            {
                if (token == resToken)
                {
                    var resultCode = ret;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("CheckBuyStatus() Over :ret={0}", resultCode));
                    if (OnGetCheckBuyStatusOver != null)
                    {
                        OnGetCheckBuyStatusOver(resultCode);
                    }
                }
            });
        }

        /// <summary>
        /// Sends the coupon payment through the registered page instance. Success, meaning ret is
        /// 0, reaches callBack through RegisterEventAction and VideoPageUtil.InvokeAction.
        /// </summary>
        public void TryPayCoupon(System.Action<bool> callBack,long targetQpId)
        {
            var page = ((YKVideoPlayPageData) YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage));
            page.RequestPayCoupon(targetQpId, delegate(bool suc)
            {
                VRServiceManager.GetGameObjectService().RegisterEventAction(0, delegate(object param)
                {
                    VideoPageUtil.InvokeAction(callBack, suc);
                });
            });
        }

        /// <summary>
        /// Success means status is 0. The stored OnConsumeSportTicket is read when the dispatched
        /// action runs, not when the reply arrives.
        /// </summary>
        public void TryPaySportTicket(System.Action<bool> callBack,long qpId)
        {
            OnConsumeSportTicket = callBack;
            var inputToken = ProxyServer.Inst.GetToken();
            VRServiceManager.GetLoginService().GetPassportUser().PreparePaySportTicket(inputToken, qpId.ToString(), delegate(uint token, int status, string data)
            {
                if (inputToken == token)
                {
                    var suc = status == 0;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoRequest,string.Format("TryConsumeSportTicket() qpId={0},suc={1}", qpId, suc));
                    VRServiceManager.GetGameObjectService().RegisterEventAction(0, delegate(object param)
                    {
                        OnConsumeSportTicket(suc);
                    });
                }
            });
        }
        
        /// <summary>
        /// Stores the callback in OnConsumeCoupon and invokes it directly from the reply, with no
        /// dispatch step. TryPayCoupon adds that step.
        /// </summary>
        private void RequestPayCoupon(long qpId,System.Action<bool> callBack)
        {
            OnConsumeCoupon = callBack;

            var token = ProxyServer.Inst.GetToken();

            VRServiceManager.GetLoginService().GetPassportUser().PreparePayVrCoupon(token, qpId, delegate(uint t, int ret)
            {
                if (token == t)
                {
                    var suc = ret == 0;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoRequest,string.Format("RequestConsumeCoupon() qpId={0},suc={1}", qpId, suc));
                    OnConsumeCoupon(suc);
                }
            });
        }

        /// <summary>
        /// Works out whether purchase information is ready for the current video and reports true
        /// or false. A missing provider or a free video answers true at once through callBack.
        /// Other paths answer later through the OnAcquireVideoInfoPurchase field.
        /// </summary>
        public void AcquireVideoInfoPurchase(System.Action<bool> callBack)
        {
            OnAcquireVideoInfoPurchase = callBack;
            if (mVideoDataProvider == null)
            {
                callBack(true);
                return;
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoRequest,string.Format("AcquireVideoInfoPurchase() type={0},QpId={1}", mVideoDataProvider.GetVideoVipType.ToString(), mVideoDataProvider.GetCurrentVideoQpId));

            if (mVideoDataProvider.GetVideoVipType == AuthVideoVipType.Free)
            {
                callBack(true);
                return;
            }

            var qpId = mVideoDataProvider.GetCurrentVideoQpId;

            var isSport = mVideoDataProvider.IsSport;
            if (!isSport)
            {
                // For non-sport VOD or package videos, the price is fetched first. On success the
                // pay info is stored and GetUserCouponCount produces the final answer; on failure
                // the answer is false.
                var vodOrPkg = mVideoDataProvider.IsVodOrPkgVideo;
                if (vodOrPkg)
                {
                    var inputToken = ProxyServer.Inst.GetToken();
                    VRServiceManager.GetLoginService().GetPassportUser().PrepareVideoPrice(inputToken, qpId.ToString(), delegate(uint token, int status, object data)
                    {
                        if (inputToken == token)
                        {
                            var suc = status == 0;
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoRequest,"AcquireVideoInfoPurchase() ret=" + status);
                            if (suc)
                            {
                                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoRequest, "AcquireVideoInfoPurchase() Suc");
                                // The as cast yields null if data is not a VideoPurchaseProto, and
                                // that null is passed to UpdateContentPayInfo unchanged.
                                var proto = data as VideoPurchaseProto;
                                mVideoDataProvider.UpdateContentPayInfo(qpId, proto);
                                GetUserCouponCount();
                            }
                            else
                            {
                                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoRequest,"AcquireVideoInfoPurchase() Fail");
                                if (OnAcquireVideoInfoPurchase != null)
                                    OnAcquireVideoInfoPurchase(false);
                            }
                        }
                    });
                }
                else
                {
                    // Other non-sport videos get their pay info reset to null, then only the
                    // coupon count is fetched.
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoRequest,"AcquireVideoInfoPurchase() Only GetUserCouponCount");
                    mVideoDataProvider.UpdateContentPayInfo(qpId, null);
                    GetUserCouponCount();
                }
            }

            else
            {
                // Sport videos query the ticket count only when live and logged in; otherwise they
                // answer true with no request.
                if ((mVideoDataProvider.IsLive && VRServiceManager.GetLoginService().IsLogin()))
                {
                    var inputToken = ProxyServer.Inst.GetToken();
                    VRServiceManager.GetLoginService().GetPassportUser().PrepareSportTicketCount(inputToken, qpId.ToString(), delegate(uint ticketToken, int ticketStatus, int ticketCount)
                    {
                        if (inputToken == ticketToken)
                        {
                            var suc = ticketStatus == 0;
                            if (!suc)
                            {
                                DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoRequest , "AcquireVideoInfoPurchase Sport Ticket Fail");
                                // A failed ticket query still records a count of 0 before
                                // reporting false, so the provider never keeps a stale count for
                                // this qpId.
                                mVideoDataProvider.InsertSportTicketCount(qpId, 0);
                                if (OnAcquireVideoInfoPurchase != null)
                                {
                                    OnAcquireVideoInfoPurchase(false);
                                }
                            }
                            else
                            {
                                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoRequest,"AcquireVideoInfoPurchase Sport Ticket Suc");
                                mVideoDataProvider.InsertSportTicketCount(qpId, (uint)ticketCount);
                                if (OnAcquireVideoInfoPurchase != null)
                                    OnAcquireVideoInfoPurchase(true);
                            }
                        }
                    });
                }
                else
                {
                    if (OnAcquireVideoInfoPurchase != null)
                        OnAcquireVideoInfoPurchase(true);
                }
            }
        }

        /// <summary>
        /// When logged in, the coupon count is stored and the answer is true whether the query
        /// succeeded or failed, so coupon errors never fail AcquireVideoInfoPurchase. When logged
        /// out, the answer is true without a request.
        /// </summary>
        private void GetUserCouponCount()
        {
            if (VRServiceManager.GetLoginService().IsLogin())
            {
                var inputToken = ProxyServer.Inst.GetToken();
                VRServiceManager.GetLoginService().GetPassportUser().PrepareVrCouponCount(inputToken, delegate(uint couponToken, int couponStatus, int couponCount)
                {
                    if (inputToken == couponToken)
                    {
                        var suc = couponStatus == 0;
                        if (!suc)
                        {
                            DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoRequest,string.Format("AcquireVideoInfoPurchase() Get Coupon Count fail."));
                        }
                        else
                        {
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoRequest,"AcquireVideoInfoPurchase() Get Coupon Count suc =" + couponCount);
                        }
                        mVideoDataProvider.InsertCouponCount((uint)couponCount);
                        if (OnAcquireVideoInfoPurchase != null)
                            OnAcquireVideoInfoPurchase(true);
                    }
                });
            }
            else
            {
                OnAcquireVideoInfoPurchase(true);
            }
        }


        /// <summary>
        /// Runs onStart synchronously before sending. The cloud control data is read from the same
        /// param object even when status is not 0, so onFinish gets data alongside suc set to
        /// false.
        /// </summary>
        public void GetBarrageStatusFromCloud(long tvId, System.Action onStart, System.Action<bool, PsCloudControl> onFinish)
        {
            OnBarrageStatusFromCloud = onFinish;            
            VideoPageUtil.InvokeAction(onStart);

            string currentRpage = YKStatisticMgr.GetInstance().GetStatisticBase().GetCurrentRpage;
            string fromRpage = YKStatisticMgr.GetInstance().GetStatisticBase().GetFromRpage;
            CloudParam param = new CloudParam(tvId, currentRpage, YKVideoPlayStatistic.player_block, fromRpage);
            var token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareCloudDanmu(token, delegate(uint _token, int status)
            {
                if (token == _token)
                {
                    var suc = status == 0;
                    var cloudData = ProxyServer.Inst.GetCloudDanmu(param);
                    if (OnBarrageStatusFromCloud != null)
                        OnBarrageStatusFromCloud(suc, cloudData);
                }
            }, param);
        }
        
        
        /// <summary>
        /// Single-slot callbacks, each overwritten by the next call of its method. OnDestory sets
        /// them all to null, so late replies find nothing to call wherever the code checks for
        /// null.
        /// </summary>
        System.Action<bool, RoomInfoData> OnRequestLiveChatStatus;
        System.Action<bool> OnAcquireVideoInfoPurchase;
        System.Action<bool> OnConsumeCoupon;
        System.Action<bool> OnConsumeSportTicket;
        System.Action<int> OnGetCheckBuyStatusOver;
        System.Action<bool, PsCloudControl> OnBarrageStatusFromCloud;
        
        
        
        ProxyServer.PrepareDoneCallback mSaveHistoryCallBack;
        /// <summary>
        /// Uses the caller's token, and the caller's callback receives that same token rather than
        /// the one in the reply. Unlike most methods here, there is no token comparison.
        /// </summary>
        public void SaveHistroyRequest(long qpId,int playTime, uint _token, ProxyServer.PrepareDoneCallback callBack)
        {
            mSaveHistoryCallBack = callBack;
            var saveHistoryToken = _token;
            ProxyServer.Inst.PrepareUploadHistory(saveHistoryToken, delegate(uint token, int status)
            {                
                if (mSaveHistoryCallBack != null)
                    mSaveHistoryCallBack(saveHistoryToken, status);
            }, qpId, playTime);
        }

        ProxyServer.OnPostRequest<PsNextSquare> mGetNextVideoCallBack;
        /// <summary>
        /// Builds the next-video request from the given ids. Ids that are not supplied default to
        /// 0, and the source type comes from the current play data.
        /// </summary>
        public void GetNextVideo(uint token,ProxyServer.OnPostRequest<PsNextSquare> callBack, long qpId, long albumQpId = 0, long topicQpId = 0, long  mainQpId = 0)
        {
            mGetNextVideoCallBack = callBack;
            var _param = new ProxyServer.NextParam()
            {
                qpId = qpId,
                albumId = albumQpId,
                topicId = topicQpId,
                mainId = mainQpId,
                sourceType = CurVideoWhereSourceType,
            };
            ProxyServer.Inst.ReqeustNextSquare(token, mGetNextVideoCallBack, _param);
        }
        

        /// <summary>
        /// Starts as an empty array rather than null and is replaced whole by
        /// RefreshCurrentDownLoadTasks. GetEpisodeItemDownloadStatus reads it as it stands.
        /// </summary>
        VideoDownloadService.VideoDownloadTask[] mCurrentDownLoadTasks = new VideoDownloadService.VideoDownloadTask[0];

        void RefreshCurrentDownLoadTasks(VideoDownloadService.VideoDownloadTask[] tasks)
        {
            mCurrentDownLoadTasks = tasks;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore,"YKVideoPlayPageData RefreshCurrentDownLoadTasks taskCount=" + tasks.Length);
        }

        /// <summary>
        /// Raised by one on each request and passed as user data to the service.
        /// OnGetDownloadTasksCallBack does not read it back.
        /// </summary>
        private int requestCount = 0;
        public void GetVideoDownloadTasks()
        {
            requestCount++;
            VRServiceManager.GetVideoDownloadService().GetCurListTaskWithNoDbAction(OnGetDownloadTasksCallBack, requestCount);
        }

        /// <summary>
        /// Caches the task list, then broadcasts GetDownloadTaskOverCallBack with no payload so
        /// listeners can re-read download states.
        /// </summary>
        private void OnGetDownloadTasksCallBack(VideoDownloadService.VideoDownloadTask[] tasks, object obj)
        {
            RefreshCurrentDownLoadTasks(tasks);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.GetDownloadTaskOverCallBack, null);
        }

        public class DownloadTaskReqParam
        {
            public int mRequestCount;

            public DownloadTaskReqParam(int count)
            {
                mRequestCount = count;
            }
        }



        /// <summary>
        /// The button callback from the latest RequestGetDetailDownLoadButtonStatus. Results of an
        /// earlier request go to whichever callback is stored when they arrive.
        /// </summary>
        System.Action<YKDownLoadButtonStatus> mCallBackSetDetailDownloadButton;

        void CallSetDownloadStatusCallBack(YKDownLoadButtonStatus status)
        {
            if (mCallBackSetDetailDownloadButton != null)
            {
                mCallBackSetDetailDownloadButton(status);
            }
        }

        /// <summary>
        /// The first reply, None, goes to the argument and not through the stored field. Live and
        /// live-chat streams then stop at CanNotDownload. Series and single videos are decided by
        /// the checks below.
        /// </summary>
        public void RequestGetDetailDownLoadButtonStatus(long QpId, System.Action<YKDownLoadButtonStatus> callBackSetButton)
        {
            if (callBackSetButton != null)
            {
                callBackSetButton(YKDownLoadButtonStatus.None);
            }
            mCallBackSetDetailDownloadButton = callBackSetButton;

            YKDownLoadButtonStatus status = YKDownLoadButtonStatus.None;
            if (mVideoDataProvider.IsLive || mVideoDataProvider.IsLiveChat)
            {
                status = YKDownLoadButtonStatus.CanNotDownload;
                CallSetDownloadStatusCallBack(status);
                return;
            }

            PsIvrMeta meta = mVideoDataProvider.GetAlbumVrMeta;
            // For a series with at least one episode, a nonzero isMemberOnlyDown means CanDownload
            // outright. Otherwise isDown 0, or enabled interaction with InteractionType of 0 or
            // more, means CanNotDownload. A series reporting no episodes is CanNotDownload.
            if (meta.GetData().isSeries == 1)
            {
                // album 类型
                if (meta.TvCount() >= 1)
                {
                    if (meta.GetData().isMemberOnlyDown == 0)
                    {
                        if (meta.GetData().isDown == 0 || ((meta.IsEnabledInteraction() == 1) && (meta.InteractionType() >= 0)))
                        {
                            status = YKDownLoadButtonStatus.CanNotDownload;
                        }
                        else
                        {
                            status = YKDownLoadButtonStatus.CanDownload;
                        }
                    }
                    else
                    {
                        status = YKDownLoadButtonStatus.CanDownload;
                    }
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore,string.Format("RequestGetDetailDownLoadButtonStatus meta.TvCount() > 1 CanDownload YKDownLoadButtonStatus={0}", status.ToString()));
                }
                else
                {
                    //状态错误
                    status = YKDownLoadButtonStatus.CanNotDownload;
                    DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore,string.Format("Fatal Error RequestGetDetailDownLoadButtonStatus TVCount == 0 qpid={0} YKDownLoadButtonStatus={1}", meta.QipuId(), status.ToString()));
                }
                CallSetDownloadStatusCallBack(status);
            }
            else
            {
                //single 类型
                if (meta.GetData().isDown == 0 || (!string.IsNullOrEmpty(meta.GetData().drmType)) || (meta.IsEnabledInteraction() == 1 && meta.InteractionType() >= 0))
                {
                    status = YKDownLoadButtonStatus.CanNotDownload;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("RequestGetDetailDownLoadButtonStatus GetData isDown={0},Interact={1},YKDownLoadButtonStatus={2},QpId={3}", meta.GetData().isDown, meta.IsInteract(), status.ToString(), meta.QipuId()));
                    CallSetDownloadStatusCallBack(status);
                    return;
                }


                status = YKDownLoadButtonStatus.CanDownload;
                // QpId comes back as user data and is unboxed to long. Tasks are matched by album
                // id, and without a matching task the status stays CanDownload.
                VRServiceManager.GetVideoDownloadService().GetCurListTaskWithNoDbAction(delegate (VideoDownloadService.VideoDownloadTask[] tasks, object userData)
                {
                    RefreshCurrentDownLoadTasks(tasks);
                    long userQpId = (long)userData;
                    List<VideoDownloadService.VideoDownloadTask> taskList = FilterDownloadTasks(tasks, userQpId);
                    if (taskList.Count > 0)
                    {
                        // Only the first matching task decides: Complete gives DownloadFinish and
                        // any other UI status gives Downloading.
                        var downloadstatus = taskList[0].GetTaskInfo().UiStatus;
                        status = GetDownLoadButtonStatusWithTaskInfo(downloadstatus, status);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore,"GetTasks success");
                    }
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore,string.Format("RequestGetDetailDownLoadButtonStatus isDown={0},isInteract={1},YKDownLoadButtonStatus={2},QpId={3}", meta.GetData().isDown, meta.IsInteract(), status.ToString(), meta.QipuId()));
                    CallSetDownloadStatusCallBack(status);
                }, QpId);
            }
        }

        /// <summary>
        /// inputStatus is always overwritten. Complete maps to DownloadFinish and every other task
        /// status maps to Downloading, so the input only matters as a starting value.
        /// </summary>
        YKDownLoadButtonStatus GetDownLoadButtonStatusWithTaskInfo(VideoDownloadTaskUIStatus downloadstatus, YKDownLoadButtonStatus inputStatus)
        {
            YKDownLoadButtonStatus status = inputStatus;
            if (downloadstatus == VideoDownloadTaskUIStatus.Complete)
            {
                status = YKDownLoadButtonStatus.DownloadFinish;
            }
            else
            {
                status = YKDownLoadButtonStatus.Downloading;
            }
            return status;
        }

        /// <summary>
        /// Works out the download state of one episode in the selection list. Previews, episodes
        /// with isDown 0, DRM episodes and interactive episodes are CanNotDownload before any task
        /// lookup.
        /// </summary>
        public YKDownLoadButtonStatus GetEpisodeItemDownloadStatus(PsEpisodeSquare square, PsIvrMeta meta, int order)
        {
            if (square.Type() == SquareType.PREVIEW || square.GetData().isDown == 0 || !string.IsNullOrEmpty(square.GetData().drmType))
            {
                return YKDownLoadButtonStatus.CanNotDownload;
            }

            if (square.IsEnabledInteraction() == 1 && square.InteractionType() >= 0)
            {
                return YKDownLoadButtonStatus.CanNotDownload;
            }

            // Asks for a fresh task list, but then reads the cache as it stands. The cache changes
            // only when OnGetDownloadTasksCallBack stores the new list.
            GetVideoDownloadTasks();
            var tasks = FilterDownloadTasks(mCurrentDownLoadTasks, meta.QipuId(), square.QipuId());
            // No task for this album and episode pair means the episode can be downloaded.
            if (tasks == null)
            {
                return YKDownLoadButtonStatus.CanDownload;
            }

            var episodeStatus = GetDownloadButtonStatus(meta.GetData().isDownItems, tasks.GetTaskInfo().UiStatus, square);

            return episodeStatus;
        }

        /// <summary>
        /// Rechecks isDown before mapping the task's UI status. isDownloadStrings does not affect
        /// the result.
        /// </summary>
        private YKDownLoadButtonStatus GetDownloadButtonStatus(string isDownloadStrings, VideoDownloadTaskUIStatus status,
            PsEpisodeSquare data)
        {
            if (data.GetData().isDown == 0)
            {
                return YKDownLoadButtonStatus.CanNotDownload;
            }

            return GetDownLoadButtonStatusWithTaskInfo(status, YKDownLoadButtonStatus.CanDownload);
        }

        /// <summary>
        /// Keeps scanning after a match, so when several tasks share the album and episode ids, the
        /// last one wins. A null or empty array, or no match, gives null.
        /// </summary>
        private VideoDownloadService.VideoDownloadTask FilterDownloadTasks(VideoDownloadService.VideoDownloadTask[] tasks,
            long albumId, long tvId)
        {
            if (tasks == null || tasks.Length == 0)
            {
                return null;
            }

            VideoDownloadService.VideoDownloadTask ret = null;
            foreach (VideoDownloadService.VideoDownloadTask task in tasks)
            {
                VideoDownloadService.VideoDownloadTaskInfo info = task.GetTaskInfo();
                if (info.albumId == albumId && info.episodeId == tvId)
                {
                    ret = task;
                }
            }

            return ret;
        }

        /// <summary>
        /// Collects every task for the album, in array order, and returns an empty list when none
        /// match. tasks must not be null, since foreach over null throws.
        /// </summary>
        public static List<VideoDownloadService.VideoDownloadTask> FilterDownloadTasks(VideoDownloadService.VideoDownloadTask[] tasks, long albumId)
        {
            List<VideoDownloadService.VideoDownloadTask> ret = new List<VideoDownloadService.VideoDownloadTask>();
            foreach (VideoDownloadService.VideoDownloadTask task in tasks)
            {
                if (task.GetTaskInfo().albumId == albumId)
                {
                    ret.Add(task);
                }
            }

            return ret;
        }



        private YKVideoPageStatus mVideoOtherMoudleStatus = new YKVideoPageStatus();
        public YKVideoPageStatus MoudleStatus => mVideoOtherMoudleStatus;

        /// <summary>
        /// Calls base first, then wires the recommendation handlers, then the detail and selection
        /// handlers, and finally initialises the download data singleton.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();
            RecommendInit();
            DetailAndSelectionInit();
            Singleton<YKVideoDownloadData>.Ins.Init();
        }

        public override void OnDestory()
        {
            // Clears the provider's play data before the base teardown. Then it drops every stored
            // callback and resets the console plane rotation to identity.
            if (mVideoDataProvider != null)
            {
                mVideoDataProvider.SetVideoBaseData(null);
            }

            base.OnDestory();
            RecommendDestroy();
            OnAcquireVideoInfoPurchase = null;
            OnBarrageStatusFromCloud = null;
            OnRequestLiveChatStatus = null;
            OnConsumeCoupon = null;
            OnConsumeSportTicket = null;
            OnGetCheckBuyStatusOver = null;
            mSaveHistoryCallBack = null;
            mGetNextVideoCallBack = null;
            CurConsolePlaneRotation = Quaternion.identity;
            mCallBackSetDetailDownloadButton = null;
            DordatorLog.LogInfo("UNITY", "YKVideoPlayPageData OnDestory()");
        }

        /// <summary>
        /// Normal checks live first, then interactive, then sport, so a live sport stream is LiveSport
        /// even if it is also interactive.
        /// </summary>
        public DordatorStaticVideoType GetVideoStaticType
        {
            get
            {
                if (mVideoDataProvider == null || mVideoDataProvider.CurVideoPlayData == null)
                {
                    return DordatorStaticVideoType.Invalid;
                }

                brariVio.SubVideoManagerType mgrType = mVideoDataProvider.CurVideoPlayData.VideoManagerType;
                switch (mgrType)
                {
                    case brariVio.SubVideoManagerType.Normal:
                        {
                            if (mVideoDataProvider.IsLive)
                            {
                                return mVideoDataProvider.IsSport ? DordatorStaticVideoType.SportLive : DordatorStaticVideoType.Live2d3d;
                            }

                            if (mVideoDataProvider.IsInteractModeVideo)
                            {
                                return DordatorStaticVideoType.NormalInteract;
                            }

                            return mVideoDataProvider.IsSport ? DordatorStaticVideoType.NormalSport : DordatorStaticVideoType.Normal2d3d;
                        }
                    // For panorama, the interactive case is checked before live, so an interactive
                    // live panorama is reported as an interactive type.
                    case brariVio.SubVideoManagerType.Panorama:
                        {
                            if (mVideoDataProvider.IsInteractModeVideo)
                            {
                                return mVideoDataProvider.IsBlackCat ? DordatorStaticVideoType.BlackCatInteract : DordatorStaticVideoType.PanoramaInteract;
                            }

                            return mVideoDataProvider.IsLive ? DordatorStaticVideoType.LivePanorama : DordatorStaticVideoType.NormalPanorama;
                        }
                    case brariVio.SubVideoManagerType.Lanlario:
                        {
                            return DordatorStaticVideoType.LanlaRio;
                        }
                    default:
                        break;
                }

                // Manager types not listed above fall through to Invalid, as does a missing
                // provider or missing play data.
                return DordatorStaticVideoType.Invalid;
            }
        }


        /// <summary>
        /// Created once with the instance. InitVideoDataProvider only swaps the play data inside
        /// it, so properties reading it follow whatever video was set last.
        /// </summary>
        ValleTra.VideoModule.VideoDataProvider mVideoDataProvider = new ValleTra.VideoModule.VideoDataProvider();
        public ValleTra.VideoModule.VideoDataProvider CurVideoDataProvider => mVideoDataProvider;
        public void InitVideoDataProvider(ValleTra.VideoModule.VideoPlayBaseData videoData)
        {
            mVideoDataProvider.SetVideoBaseData(videoData);
        }

        /// <summary>
        /// Logs an error and returns null when there is no current play data. The properties below
        /// read it several times, so one missing video can log more than once.
        /// </summary>
        ValleTra.VideoModule.VideoPlayBaseData VideoData
        {
            get
            {
                if (mVideoDataProvider == null)
                {
                    DordatorLog.LogError("UNITY", "YKVideoPlayPageData get data provider is null");
                    return null;
                }
                var currentVideoData = mVideoDataProvider.CurVideoPlayData;
                if (currentVideoData == null)
                {
                    DordatorLog.LogError("UNITY", "YKVideoPlayPageData get Current video play data is null");
                    return null;
                }
                return currentVideoData;
            }
        }

        public string GetPeripheralVideoTitle
        {
            get
            {
                if (VideoData == null)
                {
                    return string.Empty;
                }
                SquareInterface curPlayVideoData = VideoData.VideoMeta;
                return curPlayVideoData.Name();
            }
        }

        /// <summary>
        /// A non-video square shows its own name. Cartoon and teleplay titles join the album name,
        /// the formatted episode order and the subtitle with spaces. Variety puts a date from
        /// ViewUtil.GetDateMM_DD in the middle. Any other view type shows the album name alone.
        /// </summary>
        public string GetDetailVideoTitle
        {
            get
            {
                if (VideoData == null)
                {
                    return string.Empty;
                }
                PsIvrMeta albumMeta = VideoData.AlbumMeta;
                if (albumMeta == null)
                {
                    return string.Empty;
                }
                SquareInterface curPlayVideoData = VideoData.VideoMeta;
                if (curPlayVideoData == null)
                {
                    return albumMeta.Name();
                }
                AlbumSourceType albumSourceType = albumMeta.AlbumSourceType();
                ChannelType chnType = albumMeta.ChnType();
                // ViewUtil.SetPlayType chooses the title pattern from the album id, source type
                // and channel.
                ViewUtil.VideoType viewType = ViewUtil.SetPlayType(albumMeta.QipuId(), albumSourceType, chnType);
                string ret = string.Empty;
                if (curPlayVideoData.Type() != SquareType.VIDEO)
                {
                    return curPlayVideoData.Name();
                }
                if (viewType == ViewUtil.VideoType.Cartoon || viewType == ViewUtil.VideoType.Teleplay)
                {
                    string albumName = albumMeta.Name();
                    string order = string.Format("第{0}集", curPlayVideoData.Order());
                    string curPlayVideo = curPlayVideoData.SubordinateTitle();
                    ret = albumName + " " + order + " " + curPlayVideo;
                }
                else if (viewType == ViewUtil.VideoType.Variety)
                {
                    string albumName = albumMeta.Name();
                    string time = string.Format(  "{0}期",ViewUtil.GetDateMM_DD(curPlayVideoData.Time()));
                    string curPlayVideo = curPlayVideoData.SubordinateTitle();
                    ret = albumName + " " + time + " " + curPlayVideo;
                }
                else
                {
                    return albumMeta.Name();
                }
                return ret;
            }
        }

        public PsIvrMeta GetCurrentAlbumMetaData
        {
            get
            {
                if (VideoData == null)
                {
                    return null;
                }
                return VideoData.AlbumMeta;
            }
        }
        

        public SquareInterface GetCurrentVideoData
        {
            get
            {
                if (VideoData == null)
                {
                    return null;
                }
                return VideoData.VideoMeta;
            }
        }

        /// <summary>
        /// A positive value here overrides the derived detail id. The default of -1, or any value
        /// of 0 or less, lets GetDetailQpId work it out from the play data.
        /// </summary>
        public long _getDetailQpId = -1;

        /// <summary>
        /// VOD uses the album meta id, live uses the stream's meta id, and offline uses the data's
        /// album qpId. Other play types, or no play data, give 0.
        /// </summary>
        public long GetDetailQpId
        {
            get
            {
                if (_getDetailQpId > 0) return _getDetailQpId;
                if (VideoData == null)
                {
                    return 0;
                }
                if (mVideoDataProvider.CurrentPlayType == brariVio.DordatorPlayType.Vod)
                {
                    ValleTra.VideoModule.VodPlayData mVideoData = VideoData as ValleTra.VideoModule.VodPlayData;
                    return mVideoData.mAlbumIvrMeta.QipuId();
                }
                else if (mVideoDataProvider.CurrentPlayType == brariVio.DordatorPlayType.Live)
                {
                    ValleTra.VideoModule.LiveVideoData mLiveVideoData = VideoData as ValleTra.VideoModule.LiveVideoData;
                    return mLiveVideoData.mIvrMeta.QipuId();
                }
                else if (mVideoDataProvider.CurrentPlayType == brariVio.DordatorPlayType.Offline)
                {
                    return VideoData.GetCurrentAlbumQpId;
                }
                else
                    return 0;
            }
        }

        Quaternion mConsolePlaneRotateY = Quaternion.identity;
        /// <summary>
        /// Returns the camera rotation only while the play manager exists and reports a locked
        /// state; otherwise it returns identity. The view is looked up on every read.
        /// </summary>
        public Quaternion CurVideoScreenRotation
        {
            get
            {
                YKVideoPlayView curVideoPlaView = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay) as YKVideoPlayView;
                if (curVideoPlaView.CurVideoPlayManager != null && curVideoPlaView.CurVideoPlayManager.GetLockStatus())
                {
                    return ScriptManager.GetInstance().CameraController.GetCameraRotation();
                }

                return Quaternion.identity;
            }
        }

        public Quaternion CurConsolePlaneRotation
        {
            get { return mConsolePlaneRotateY; }
            set{ mConsolePlaneRotateY = value; }
        }

        /// <summary>
        /// Uses the play manager's UI rotation when a manager exists, and identity otherwise.
        /// </summary>
        public Quaternion CurPopUIRotation
        {
            get
            {
                YKVideoPlayView curVideoPlaView = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay) as YKVideoPlayView;
                if (curVideoPlaView.CurVideoPlayManager != null)
                {
                    return curVideoPlaView.CurVideoPlayManager.GetUIRotation();
                }
                return Quaternion.identity;
            }
        }

        /// <summary>
        /// True only when the album metadata and its data exist and isSeries is 1. This is the same
        /// flag that selects the series branch of the download check.
        /// </summary>
        public bool IsAlbumVideo
        {
            get
            {
                if (mVideoDataProvider == null) return false;

                var metaData = mVideoDataProvider.GetAlbumVrMeta;
                if (metaData != null && metaData.GetData() != null && metaData.GetData().isSeries == 1)
                {
                    return true;
                }

                return false;
            }
        }
        
        /// <summary>
        /// Covers only VOD and live. Offline playback returns an empty name, although GetDetailQpId
        /// does resolve an id for it.
        /// </summary>
        string GetDetailName
        {
            get
            {
                if (VideoData == null)
                {
                    return string.Empty;
                }
                if (mVideoDataProvider.CurrentPlayType == brariVio.DordatorPlayType.Vod)
                {
                    ValleTra.VideoModule.VodPlayData mVideoData = VideoData as ValleTra.VideoModule.VodPlayData;
                    return mVideoData.mAlbumIvrMeta.Name();
                }
                else if (mVideoDataProvider.CurrentPlayType == brariVio.DordatorPlayType.Live)
                {
                    ValleTra.VideoModule.LiveVideoData mLiveVideoData = VideoData as ValleTra.VideoModule.LiveVideoData;
                    return mLiveVideoData.mIvrMeta.Name();
                }
                else
                    return string.Empty;
            }
        }
        
        /// <summary>
        /// Returns a one-based position, or 0 when nothing matches. For example, a match on the
        /// third item returns 3. An item matches on either the album id or the video id.
        /// </summary>
        public int GetPlayingTeleplayIndex()
        {
            var ret = 0;
            foreach (var item in TeleplayItems.CheckNull())
            {
                ret++;
                if (item.QipuId() == CurPlayAlbumQpid || item.QipuId() == CurPlayVideoQpid)
                {
                    return ret;
                }
            }

            return 0;
        }

        public int GetPlayingVarietyIndex()
        {
            var ret = 0;
            foreach (var item in VarietyItems.CheckNull())
            {
                ret++;
                if (item.QipuId() == CurPlayAlbumQpid || item.QipuId() == CurPlayVideoQpid)
                {
                    return ret;
                }
            }

            return 0;
        }

        public int GetPlayingComicIndex()
        {
            var ret = 0;
            foreach (var item in ComicItems.CheckNull())
            {
                ret++;
                if (item.QipuId() == CurPlayAlbumQpid || item.QipuId() == CurPlayVideoQpid)
                {
                    return ret;
                }
            }

            return 0;
        }
        
        /// <summary>
        /// True when qpid equals either the playing album id or the playing video id.
        /// </summary>
        public bool CheckQpidPlaying(long qpid)
        {
            if (qpid == CurPlayAlbumQpid)
                return true;
            if (qpid == CurPlayVideoQpid)
                return true;
            return false;
        }

        public long CurPlayAlbumQpid => mVideoDataProvider.GetCurrentPlayAlbumQpid;

        public long CurPlayVideoQpid => mVideoDataProvider.GetCurrentVideoQpId;

        public SquareInterface GetCurrentVideoSquareInterface => mVideoDataProvider.GetCurrentVideoSquareInterface;

        /// <summary>
        /// A detail id that TVApiUtil treats as a topic album gives the detail name. Otherwise a
        /// topic subject id gives the play data's subject name, and anything else gives an empty
        /// string.
        /// </summary>
        public string SubjectName
        {
            get
            {
                if (VideoData == null)
                {
                    return string.Empty;
                }
                var detailQpId = GetDetailQpId;
                var isTopicAlbum = TVApiUtil.CheckIfTopicAlbum(detailQpId.ToString());
                if (isTopicAlbum)
                {
                    return GetDetailName;
                }
                isTopicAlbum = TVApiUtil.CheckIfTopicAlbum(VideoData.SubjectQpId.ToString());
                return isTopicAlbum ? VideoData.SubjectName : string.Empty;
            }
        }

        public long SubjectQpId
        {
            get
            {
                if (mVideoDataProvider != null)
                    return mVideoDataProvider.GetCurrentSubjectTopicQpId;
                else
                    return 0;
            }
        }

        public long GetGuessLikeAndRelatedQpId => GetDetailQpId;


        /// <summary>
        /// Reads the channel id from VOD or live album metadata. Any other play type, a failed cast
        /// or missing metadata gives 0.
        /// </summary>
        public int GetGuessLikeChnId
        {
            get
            {
                if (VideoData == null || mVideoDataProvider == null)
                {
                    return 0;
                }       
                if (mVideoDataProvider.CurrentPlayType == brariVio.DordatorPlayType.Vod)
                {
                    ValleTra.VideoModule.VodPlayData mVideoData = VideoData as ValleTra.VideoModule.VodPlayData;
                    return (mVideoData != null && mVideoData.mAlbumIvrMeta != null) ? mVideoData.mAlbumIvrMeta.ChnId() : 0;
                }
                else if (mVideoDataProvider.CurrentPlayType == brariVio.DordatorPlayType.Live)
                {
                    ValleTra.VideoModule.LiveVideoData mLiveVideoData = VideoData as ValleTra.VideoModule.LiveVideoData;
                    return (mLiveVideoData != null && mLiveVideoData.mIvrMeta != null) ? mLiveVideoData.mIvrMeta.ChnId() : 0;
                }
                else
                    return 0;
            }
        }
            
        


        /// <summary>
        /// These pass-through properties return false, 0 or null when the provider is null, and
        /// otherwise forward the provider's value.
        /// </summary>
        public uint LanlaRioRoomID => mVideoDataProvider != null ? mVideoDataProvider.LanlaRioRoomId : 0;

        public long LanlaRioUserId => mVideoDataProvider != null ? (long)mVideoDataProvider.LanlaRioUserID : 0;

        public bool IsLanlaRio3D => mVideoDataProvider != null ? mVideoDataProvider.IsLanlaRio3D : false;

        public bool HasAndEnableSubTitle => mVideoDataProvider != null ? mVideoDataProvider.HasAndEnableSubTitle : false;

        public PsNextSquare NextPlaySquareData => mVideoDataProvider != null ? mVideoDataProvider.GetNextVideoSquare() : null;
        public ValleTra.VideoModule.VideoDataProvider.GetNextVideoStatus NextVideoSquareStatus => mVideoDataProvider != null ? mVideoDataProvider.NextVideoSquareStatus : ValleTra.VideoModule.VideoDataProvider.GetNextVideoStatus.None;


        public bool IsPanorama => mVideoDataProvider != null ? mVideoDataProvider.IsPanorama : false;

        public ValleTra.VideoModule.VideoWhereSourceType CurVideoWhereSourceType => mVideoDataProvider != null ? mVideoDataProvider.CurVideoPlayData.VideoWhereSource : VideoWhereSourceType.UnKnown;

        public bool Is3DVideo => mVideoDataProvider != null ? mVideoDataProvider.Is3DVideo : false;

        public bool IsLive => mVideoDataProvider != null ? mVideoDataProvider.IsLive : false;
        public int LiveRoomId => mVideoDataProvider != null ? mVideoDataProvider.LiveRoomId : 0;
        public bool IfShowDownloadDolbySwitchButton => mVideoDataProvider != null ? mVideoDataProvider.NeedShowGlobalVideoDolbyButton() : false;

        public bool IsSportVideoNow => mVideoDataProvider != null ? mVideoDataProvider.IsSport : false;
        public bool IsReplayBackLive => mVideoDataProvider != null ? mVideoDataProvider.IsReplayBackLive : false;

        public bool GetLocalDownloadDolbyEnabledStatus
        {
            get
            {
                return mVideoDataProvider != null ? mVideoDataProvider.GetLocalDownloadDolbyEnabledStatus() : false;
            }
        }

        public void SaveLocalDownloadDolbyEnabledStatus(bool doblyOn)
        {
            if (mVideoDataProvider != null)
            {
                mVideoDataProvider.SaveLocalDownloadDolbyEnabledStatus(doblyOn);
            }
        }

        /// <summary>
        /// Starts with zero top and bottom positions at 1920 by 1080.
        /// UpdateScreenWidthAndHeightAndPosition later overwrites it field by field.
        /// </summary>
        Video2DScreenSizeData _mVideo2DScreenSizeData = new Video2DScreenSizeData(Vector3.zero, Vector3.zero, 1920, 1080);

        public Video2DScreenSizeData GetVideo2DScreenScreenWidthAndHeightAndPosition
        {
            get
            {
                return _mVideo2DScreenSizeData;
            }
        }

        public void UpdateScreenWidthAndHeightAndPosition(Vector3 top, Vector3 bottom, float width, float height)
        {
            _mVideo2DScreenSizeData.top = top;
            _mVideo2DScreenSizeData.bottom = bottom;
            _mVideo2DScreenSizeData.width = width;
            _mVideo2DScreenSizeData.height = height;
        }

        int mVipDolbyToastFlagCount = 0;

        /// <summary>
        /// A plain counter with no logic here. Whatever reads or writes it decides its meaning.
        /// </summary>
        public int VipDolbyStreamToastFlagCount
        {
            get
            {
                return mVipDolbyToastFlagCount;
            }

            set
            {
                mVipDolbyToastFlagCount = value;
            }
        }

        public bool HasSwitchBitStreamAuthen
        {
            get
            {
                if (mVideoDataProvider != null)
                    return mVideoDataProvider.HasVideoAuthen;
                else
                    return false;
            }
        }
        public bool IsNeedAuthVideo
        {
            get
            {
                if (mVideoDataProvider != null)
                    return mVideoDataProvider.IsNeedAuthVideo;
                else
                    return false;
            }
        }

        /// <summary>
        /// Records authentication for qpId under the key "UserPayVideoInDownloadProgress", and only
        /// when the provider exists.
        /// </summary>
        public void SetDownloadUserGetAuthen(long qpId)
        {
            if (mVideoDataProvider != null)
            {
                mVideoDataProvider.SetVideoAuthen("UserPayVideoInDownloadProgress", true, qpId);
            }
        }

        public brariVio.VideoStreamData CurVideoStreamData
        {
            get
            {
                if (mVideoDataProvider != null)
                    return mVideoDataProvider.CurVideoStream;
                else { return null; }
            }
        }

        public brariVio.AudioStreamData CurVideoAudioStreamData
        {
            get
            {
                if (mVideoDataProvider != null)
                    return mVideoDataProvider.CurAudioStream;
                else { return null; }
            }
        }
        
        public List<brariVio.AudioStreamData> AudioStreamDataList
        {
            get
            {
                if (mVideoDataProvider != null)
                    return mVideoDataProvider.GetLanguageAudioStreamList();
                else { return null; }
            }
        }

        /// <summary>
        /// Empty when there is no provider, no interact center or no current play block.
        /// </summary>
        public string GetPlayBlockId
        {
            get
            {
                if (mVideoDataProvider == null || mVideoDataProvider.InteractCenter == null)
                {
                    return string.Empty;
                }
                if (mVideoDataProvider.InteractCenter.GetPlayBlock != null)
                    return mVideoDataProvider.InteractCenter.GetPlayBlock.mBlockId;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// These IVG getters read InteractCenter from the provider and return empty or null when no
        /// interact center is present.
        /// </summary>
        public string GetIVGMainVideoId
        {
            get
            {
                IVG.IVGInteractCenterInterface interactCenter = mVideoDataProvider.InteractCenter;
                if (interactCenter != null)
                    return interactCenter.GetMainVideoId;
                return string.Empty;
            }
        }

        public string GetIVGFileName
        {
            get
            {
                IVG.IVGInteractCenterInterface interactCenter = mVideoDataProvider.InteractCenter;
                if (interactCenter != null)
                    return interactCenter.GetFileName;
                return string.Empty;
            }
        }

        public string GetIVGFileVersion
        {
            get
            {
                IVG.IVGInteractCenterInterface interactCenter = mVideoDataProvider.InteractCenter;
                if (interactCenter != null)
                    return interactCenter.GetFileVersion;
                return string.Empty;
            }
        }
        public string GetIVGProtocolVersion
        {
            get
            {
                IVG.IVGInteractCenterInterface interactCenter = mVideoDataProvider.InteractCenter;
                if (interactCenter != null)
                    return interactCenter.GetProtocolVersion;
                return string.Empty;
            }
        }

        public IVG.IVGStatisticInterface GetStatisticInterface
        {
            get
            {
                IVG.IVGInteractCenterInterface interactCenter = mVideoDataProvider.InteractCenter;
                if (interactCenter != null)
                    return interactCenter.GetIVGStatisticInterface;
                return null;
            }
        }

        public IVG.IVGBlackCatResourceInterface GetBlackCatResourceInterface
        {
            get
            {
                IVG.IVGInteractCenterInterface interactCenter = mVideoDataProvider.InteractCenter;
                if (interactCenter != null)
                    return interactCenter.GetBlackCatResourceInterface;
                return null;
            }

        }

        /// <summary>
        /// Fills the ref parameters with playback attributes for the view. Without a play manager
        /// it writes fixed defaults and returns. For example, a live panorama album inside a topic
        /// gives istheme 1, isalbum 1, videotype 1 and videomode 4.
        /// </summary>
        public void GetVideoPlayHuDongYingXiaoWeiParams(ref string cid, ref int videotype, ref int videomode, ref int isalbum, ref int istheme)
        { 
            YKVideoPlayView _curVideoPlaView = YKViewManager.GetInstance ().GetYKView (YKViewType.YKVideoPlay) as YKVideoPlayView;
            if (_curVideoPlaView.CurVideoPlayManager == null) {
                cid = string.Empty;
                videotype = 1;
                videomode = 2;
                isalbum = 0;
                istheme = 0;
                return;
            }
            istheme = SubjectQpId == 0 ? 0 : 1;
            isalbum = IsAlbumVideo ? 1 : 0;
            cid = GetGuessLikeChnId.ToString ();
            videotype = IsLive ? 1 : 2;
            // Panorama is checked before 3D, so a video that is both is reported as mode 4. Plain
            // video is mode 2.
            if (IsPanorama) {
                videomode = 4;
            } else if (Is3DVideo) {
                videomode = 3;
            } else {
                videomode = 2;
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDataProvider,string.Format("cid={0},videotype={1},videomode={2},isalbum={3},istheme={4}", cid, videotype, videomode, isalbum, istheme));
        }
    }
}
