/*
 * Wraps the app's network requests for callers: each Prepare method queues a Query or Execute
 * worker on the TVAPI thread pool, the worker builds a request object and runs its blocking
 * Request call, and an onExecuted lambda unpacks the returned status (or status-and-data tuple)
 * and calls the caller's callback with the caller's token. Several workers store their results
 * where a matching Get method later reads them: cloud settings and dynamic config go into
 * lock-guarded dictionaries, and the chat template list and client asset list go into fields. A
 * Get call therefore returns null until its Prepare call has succeeded with the same key. Status 0
 * means success, and the workers and callbacks here use 1 for most failures.
 */
using UnityEngine;
using System.Collections.Generic;
using ValleTra;
using Eppy;
using System;
using System.Text;
using static ValleTra.DordatorVideo;
using static ValleTra.DordatorVideo.PsDynamic;
using ICSharpCode.SharpZipLib.Zip;
using VRThreadPool;
using LitJson;
using Newtonsoft.Json;
using ValleTra.ClientAsset;
using System.Linq;

public partial class ProxyServer : MonoBehaviour
{
    /// <summary>
    /// Hands the caller's token back with a status, so callers can match each reply to its request;
    /// in this file 0 is success and non-zero values (1, or 4 for empty dynamic data) are failures.
    /// </summary>
    public delegate void PrepareDoneCallback(uint token, int status);
    public delegate void PrepareDoneCallbackWithParam(uint token, int status, object param);
    public delegate void OnPostRequest<T>(uint token, T result);

    /// <summary>
    /// What QueryNext looks for the next video from: the video, its album, topic and main ids,
    /// and where the video was picked.
    /// </summary>
    public class NextParam
    {
        public long qpId;
        public long albumId;
        public long topicId;
        public long mainId;
        public ValleTra.VideoModule.VideoWhereSourceType sourceType;
    }

    /// <summary>
    /// Action type codes forwarded as the feedback request's action type; RequestBiDislike sends
    /// DISLIKE.
    /// </summary>
    public const int DISLIKE = 1;
    public const int HAS_SEEN = 2;
    public const int FAVORITE = 3;
    public const int CANCEL_DISLIKE = 4;

    private ValleTra.ClientAsset.DORDATORClientAssetInfo mClientAsset = new DORDATORClientAssetInfo();

    private const string VV_HEAT = "vv_heat";
    private const string DANMU = "danmu";
    /// <summary>
    /// Cloud-control results keyed by BuildCloudKey, written by QueryCloudControl (on a pool thread
    /// or the caller's thread) and read by GetCloudControl, so every access locks this dictionary.
    /// </summary>
    private readonly Dictionary<string, PsCloudControl> _dictCloudControlCache = new Dictionary<string, PsCloudControl>();
    /// <summary>
    /// Filled from the chat template response; while it is non-null, PrepareChatMsgListTemplate
    /// answers from it without sending a new request.
    /// </summary>
    private List<string> _cachedChatMsgList;
    /// <summary>
    /// GetDynamicqKey with withChannel true replaces {0} with the channel name, giving a separate
    /// app-version key for each channel.
    /// </summary>
    public const string DYNAMIC_APP_VERSION = "{0}AppVersion";
    public const string DYNAMIC_RECOMMEND = "recommend";
    public const string DYNAMIC_CASHIER = "CashierConfig";
    /// <summary>
    /// Dynamic config objects keyed by the final request key (after channel formatting and any
    /// debug suffix); QueryDynamicq fills it on worker threads and GetDynamicq reads it, both under
    /// a lock.
    /// </summary>
    private readonly Dictionary<string, object> _dictDynamic = new Dictionary<string, object>();
    private HuDongYingXiaoWeiList _cacheDongYingXiaoWeiList;
    private SendSportVipData _cachedSendVip;
    private float _cacheddSendVipTime;
    private PsCommonDataInfo<OnDiamondVipData> _OndiamondViP;
    private ValleTra.DordatorVideo.CashierConfig mVrvipconfig, mDiamondvipconfig, mSportvipconfig;

    public SportPayConfigItem mSportPay;
    private Action<int> _callBackForGetAllVipConfig;
    private bool mGetVrVipConfigDone, mGetDiamondVipConfigDone, mGetSportConfigDone, mGetSportPayDone;

    private Dictionary<string, PsCommonDataInfo<CbPayUrlInfo>> _dicCbPayUrlInfos = new Dictionary<string, PsCommonDataInfo<CbPayUrlInfo>>();

    private uint t1;
    private uint t2;
    private uint t3;
    private uint t4;

    private DynamicqVipRights _cachedVipRights;
    private float _cachedVipRightsTime;

    private Dictionary<long, VRHistoryRecord> _VrRecordDate;


    private const int MAX_PAGE_SIZE = 50;

    private uint _tokenInc;

	private string _backUpAuthcookie = string.Empty;
	private PsHotWord _hotWordsCache;

	private int retcode1 = 1, retcode2 = 1, retcode3 = 1, retcode4 = 1;

    public const string TAG_ALL = "Tag_All";
    private const int SPORT_PAGE_SIZE = 18;
    public const int PERIPHERAL_PAGE_SIZE = 30;
    private const string UNLOGIN_USER = "unlogin_user";
    private const int TYPE_RELATED_SEASON = 0;
    private const int TYPE_RELATED_DUB = 1;
    private const int LIKE_TYPE_ALBUM = 1;
    private const int LIKE_TYPE_VIDEO = 2;
    private const int LIKE_ACTION_LIKE = 1;
    private const int LIKE_ACTION_UNLIKE = -1;
    private const long OFFLINE_META_DOWNLOAD_INTERVAL = 864000000000L;

    private readonly WatchHistoryStorage _historyStorage = WatchHistoryStorage.Inst;
    private readonly List<PsPage> _listEntrancePsPage = new List<PsPage>();
    private readonly Dictionary<int, PsCard> _dictEntrancePsCard = new Dictionary<int, PsCard>();
    private List<int> _listPageNew = new List<int>();
    private List<int> _listPageDeleted = new List<int>();
    private List<PsPage> _listNavPsPage = new List<PsPage>();
    private readonly Dictionary<int, PsCard> _dictNavPsCard = new Dictionary<int, PsCard>();
    private List<PsFeedRecommend> _listFeedRecommend = new List<PsFeedRecommend>();
    private Dictionary<long, PsPlaylist> _dictPlaylist = new Dictionary<long, PsPlaylist>();
    private string _logPrefix = "ProxyServer";
    private readonly int SEARCH_CACHE_MAX = 10;
    private readonly Dictionary<string, PsSearchResult> _searchDict = new Dictionary<string, PsSearchResult>();
    private readonly List<PsSearchHistory> _searchHistoryCache = new List<PsSearchHistory>();
    private SearchHistoryStorage _storageSearchHistory = SearchHistoryStorage.Inst;
    private readonly PsSportTags _sportTagsCache = new PsSportTags();
    private readonly Dictionary<string, PsSport> _dictSportStartedCache = new Dictionary<string, PsSport>();
    private readonly Dictionary<string, PsSport> _dictSportPreviewCache = new Dictionary<string, PsSport>();
    // Episode queries read and write it from pool threads while the main thread reads it.
    private readonly System.Collections.Concurrent.ConcurrentDictionary<long, PsEpisode> dictEpisodesCache = new System.Collections.Concurrent.ConcurrentDictionary<long, PsEpisode>();
    private readonly Dictionary<string, List<PsEpisodeSquare>> dictAlbumByDateCache = new Dictionary<string, List<PsEpisodeSquare>>();
    private readonly Dictionary<long, Dictionary<long, int>> dictEpisodeOrderCache = new Dictionary<long, Dictionary<long, int>>();
    private readonly Dictionary<long, PsIvrMeta> _dictMetaCache = new Dictionary<long, PsIvrMeta>();
    private readonly Dictionary<long, PsLikeCount> _dictLikeCountCache = new Dictionary<long, PsLikeCount>();
    private readonly Dictionary<string, PsPayInfo> _dictPayInfoCache = new Dictionary<string, PsPayInfo>();
    private readonly Dictionary<string, PsPersonInfo> _dictPersonCache = new Dictionary<string, PsPersonInfo>();
    private readonly Dictionary<string, PsHotDisplay> _dictHotDisplayCache = new Dictionary<string, PsHotDisplay>();
    private Dictionary<string, PsCommonDataInfo<RequestCustomRecommendInfoProto>> _dicLeftRecommend = new Dictionary<string, PsCommonDataInfo<RequestCustomRecommendInfoProto>>();
    private readonly OfflineMetaStorage offlineMetaStorage = OfflineMetaStorage.Inst;
    private readonly Dictionary<long, PsNextSquare> _nextSquareCache = new Dictionary<long, PsNextSquare>();
    private readonly Dictionary<long, PsEpisode> _episodesOfflineCache = new Dictionary<long, PsEpisode>();
    private readonly Dictionary<long, Dictionary<string, List<PsEpisodeSquare>>> _albumByDateOfflineCache = new Dictionary<long, Dictionary<string, List<PsEpisodeSquare>>>();
    private readonly PsHeadAdaptData _headAdaptDataCache = new PsHeadAdaptData();
    private Dictionary<int, PsHeadAdapts> _dicHeadAdapts = new Dictionary<int, PsHeadAdapts>();
    private Dictionary<int, PsHeadAdaptInfo> _dicHeadAdaptInfo = new Dictionary<int, PsHeadAdaptInfo>();
    private Dictionary<string, PsHdselfCheckInfo> _dicHdSelfCheckInfo = new Dictionary<string, PsHdselfCheckInfo>();
    private readonly PsPrivacyProtectionData _privacyProtectionData = new PsPrivacyProtectionData();

	/// <summary>
	/// Drops the card from the navigation caches before sending, so the card leaves the local cache
	/// even if the parameters are rejected or the request later fails.
	/// </summary>
	public void RequestBiDislike(uint token, PrepareDoneCallback callback, string area, int cardId, long[] entityIds, string themeId = null)
	{
		RemoveCardCache(cardId);
		RequestBiFeedback(token, callback, DISLIKE, area, entityIds, themeId);
	}

	private void RemoveCardCache(int cardId)
	{
		// A cardId of 0 means there is no card, so nothing is removed.
		if (cardId != 0)
		{
			RemoveCardInNavPage(cardId);
			RemoveNavCard(cardId);
		}
	}

	private void RequestBiFeedback(
		uint token, PrepareDoneCallback callback, int actionType, string area, long[] entityIds, string themeId)
	{
        // Only the number of ids is logged here; the ids themselves are joined later on the worker
        // thread.
        string logStr = string.Format("actionType ={0}, area ={1}, themeId ={2}, entityIds ={3}",
            actionType, area, themeId, entityIds == null ? "null" : entityIds.Length.ToString());
        LOG("RequestBiFeedback: " + logStr);

		// An empty area or no ids fails at once with status 1 on the calling thread, and no work
		// is queued.
		if (StringUtil.IsEmpty(area) || entityIds == null || entityIds.Length == 0)
        {
            LOGError("RequestBiFeedback: invalidate params, " + logStr);
            callback(token, 1);
            return;
        }

        Action<ClientHandle, TaskStatus, object> onExecuted =
			(ClientHandle handle, TaskStatus status, object threadReturn) =>
			{
				LOG("PrepareAppVersionInfo:onExecuted");
				// The worker returns a boxed int, and a null return is treated as failure 1.
				int ret = threadReturn == null ? 1 : (int)threadReturn;
				if (callback != null)
				{
					callback(token, ret);
				}
			};

        // The object array order (action type, area, theme id, ids) must match the index casts in
        // ExecuteBiFeedback.
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, ExecuteBiFeedback, onExecuted,
			"ProxyServer:RequestBiFeedback", new object[] { actionType, area, themeId, entityIds });

    }

    /// <summary>
    /// Runs on a pool thread. Returns 0 only when the request succeeds and the response code is
    /// "A00000". A transport error keeps the request's own non-zero code, and a missing response or
    /// any other code becomes 1.
    /// </summary>
    private object ExecuteBiFeedback(object param)
    {
        object[] parameters = param as object[];
        int actionType = (int)parameters[0];
        string area = (string)parameters[1];
        string themeId = (string)parameters[2];
        long[] entityIds = (long[])parameters[3];
        StringBuilder sb = new StringBuilder();
        // Joins the ids with underscores, e.g. {12, 34, 5} gives "12_34_5"; a single id gives no
        // separator.
        for(int i = 0; i < entityIds.Length; i ++)
        {
            if(i > 0)
            {
                sb.Append('_');
            }
            sb.Append(entityIds[i]);
        }

        string entityIdsStr = sb.ToString();

        LOG(string.Format("ExecuteBiFeedback: actionType={0}, area={1}, themeId={2}, entityIds={3}",
            actionType, area, themeId, entityIdsStr));


        // The area is lowercased before sending, so callers may pass it in any case.
        RequestBiFeedbackEx requestBiFeedbackEx = new RequestBiFeedbackEx(actionType, area.ToLower(), themeId, entityIdsStr);
        int ret = requestBiFeedbackEx.Request();
        LOG("ExecuteBiFeedback: ret=" + ret);

        if (ret == 0)
        {
            BiFeedback biFeedback = requestBiFeedbackEx.Response();
            if(biFeedback == null || !"A00000".Equals(biFeedback.code))
            {
                LOGError(string.Format("ExecuteBiFeedback: result error! response={0}, code={1}, msg={2}",
                    biFeedback, biFeedback == null ? string.Empty : biFeedback.code,
                    biFeedback == null ? string.Empty : biFeedback.msg));
                ret = 1;
            }
        }
        else
        {
            LOGError("ExecuteBiFeedback: request error! ret=" + ret);
        }
        return ret;
    }

    #region 客户端端外资源下载
    public void PrepareClientResList(uint token, PrepareDoneCallback callBack)
    {
        Action<ClientHandle, TaskStatus, object> onExecuted = (ClientHandle handle, TaskStatus status, object threadReturn) =>
        {
            LOGInfo("QueryClientResList::PrepareClientResList::End");
            // The worker returns a tuple of status and resource list, and a null tuple counts as
            // failure 1.
            EppyTuple<int, ValleTra.DordatorVideo.IvrResources>
                result = threadReturn as EppyTuple<int, ValleTra.DordatorVideo.IvrResources>;
            int ret = 1;
            if (result != null)
            {
                ret = result.Item1;
            }

            if (callBack != null)
            {
                LOGInfo("QueryClientResList::PrepareClientResList::End CallBack");
                // The list, or null, is stored on the shared asset info only inside this callback
                // branch; readers get it through GetDordaTorClientAssetInfo.
                mClientAsset.mAssets = result != null ? result.Item2 : null;
                callBack(token, ret);
            }

        };
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QueryClientResList, onExecuted, "ProxyServer:PrepareClientResList");
    }

    public DORDATORClientAssetInfo GetDordaTorClientAssetInfo
    {
        get { return mClientAsset; }
    }

    /// <summary>
    /// Runs on a pool thread. Writes the type and app version into the shared mClientAsset before
    /// the request, then returns (status, resources). Resources are set only when the status is 0
    /// and the response code is "N000"; any other code leaves the status at 0 with a null list.
    /// </summary>
    private object QueryClientResList(object param)
    {

        string type = "1";
        string version = VRServiceManager.GetSystemInfoService().AppVersionName;
        mClientAsset.mType = type;
        mClientAsset.mVersion = version;

        IvrResources clientResList = null;
        RequestIvrResources request = new RequestIvrResources(mClientAsset.mType, mClientAsset.mVersion);
        int ret = request.Request();
        LOGInfo(string.Format("QueryClientResList::ret=[{0}], type=[{1}],version=[{2}]", ret, mClientAsset.mType, mClientAsset.mVersion));
        if (ret == 0)
        {
            string code = request.Response().code;
            LOGInfo(string.Format("QueryClientResList::ret=0 Success code = {0}", code));

            if ("N000".Equals(code))
            {
                if (request.Response() == null)
                {
                    LOGInfo("QueryClientResList::ret=0 request.GetData() = null");
                    ret = 1;
                }
                else
                {
                    clientResList = request.Response();
                }
            }
            else
            {
                LOGError(string.Format("QueryClientResList::ret=0 Fail code = {0}",code));
            }
        }
        else
        {
            LOGError("QueryClientResList::ret!=0");
        }
        EppyTuple<int, ValleTra.DordatorVideo.IvrResources> res = new EppyTuple<int, ValleTra.DordatorVideo.IvrResources>(ret, clientResList);

        return res;
    }
    #endregion
    #region 偷心弹幕

    /// <summary>
    /// Read the result afterwards with GetCloudDanmu and the same param, because the cache key is
    /// built from every param field.
    /// </summary>
    public void PrepareCloudDanmu(uint token, PrepareDoneCallback callback, CloudParam param)
    {
        PrepareCloudControl(token, callback, DANMU, param);
    }

    public PsCloudControl GetCloudDanmu(CloudParam param)
    {
        return GetCloudControl(DANMU, param);
    }

    #endregion

    #region 热度

    public void PrepareCloudHotDisplay(uint token, PrepareDoneCallback callback, CloudParam param)
    {
        PrepareCloudControl(token, callback, VV_HEAT, param);
    }

    /// <summary>
    /// Runs the query on the calling thread and blocks until the request finishes. The result is
    /// also cached, so a later GetCloudHotDisplay with the same param returns it.
    /// </summary>
    public PsCloudControl RequestCloudHotDisplaySync(CloudParam param)
    {
        return RequestCloudControlSync(VV_HEAT, param);
    }

    public PsCloudControl GetCloudHotDisplay(CloudParam param)
    {
        return GetCloudControl(VV_HEAT, param);
    }

    #endregion

    #region 小窗云控

    /// <summary>
    /// Business name and param travel to the worker in one tuple. The callback gets only the
    /// status, and the data must then be read with GetCloudControl.
    /// </summary>
    private void PrepareCloudControl(uint token, PrepareDoneCallback callback, string business, CloudParam param)
    {
        Action<ClientHandle, TaskStatus, object> onExecuted =
            (ClientHandle handle, TaskStatus status, object threadReturn) =>
            {
                EppyTuple<int, PsCloudControl> result = threadReturn as EppyTuple<int, PsCloudControl>;
                int ret = result == null ? 1 : result.Item1;

                LOG(string.Format("PrepareCloudControl:OnQueryCloudControlEnd, ret=[{0}]", ret));
                if (callback != null)
                {
                    callback(token, ret);
                }
            };

        EppyTuple<string, CloudParam> paramTuple = EppyTuple.Create(business, param);
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI,
            QueryCloudControl, onExecuted, "ProxyServer:PrepareCloudControl", paramTuple);
    }

    private PsCloudControl RequestCloudControlSync(string business, CloudParam param)
    {
        EppyTuple<string, CloudParam> requestParam = EppyTuple.Create(business, param);
        object invokeResult = QueryCloudControl(requestParam);
        EppyTuple<int, PsCloudControl> result = invokeResult as EppyTuple<int, PsCloudControl>;
        return result == null ? null : result.Item2;
    }


    /// <summary>
    /// Returns the cached entry for this business and param, or null if no successful query has
    /// stored one yet.
    /// </summary>
    public PsCloudControl GetCloudControl(string business, CloudParam param)
    {
        PsCloudControl cloudControl;
        string key = BuildCloudKey(business, param);
        lock (_dictCloudControlCache)
        {
            if (_dictCloudControlCache.TryGetValue(key, out cloudControl))
            {
                return cloudControl;
            }
        }

        return null;
    }

    /// <summary>
    /// Shared by the queued and synchronous paths. Only a zero status with non-null response data
    /// builds an entry, and that entry replaces any older one under the same key. Failures leave
    /// the cache unchanged and return a null control.
    /// </summary>
    private object QueryCloudControl(object param)
    {
        EppyTuple<string, CloudParam> paramTuple = param as EppyTuple<string, CloudParam>;
        string business = paramTuple.Item1;
        CloudParam cloudParam = paramTuple.Item2;
        long qpId = cloudParam.QpId;
        // A qpId of zero or less is sent as an empty string, while the cache key still uses the
        // raw number.
        string strQpId = qpId > 0 ? qpId.ToString() : string.Empty;

        LOG(string.Format("QueryCloudControl: business={0}, qpId={1}", business, qpId));
        RequestCloudControlEx request = new RequestCloudControlEx(business, strQpId, cloudParam.Rpage, cloudParam.Block, cloudParam.S2);
        int ret = request.Request();
        PsCloudControl cloudControl = null;
        if (ret != 0)
        {
            LOGError("QueryCloudControl: error, ret=" + ret);
        }
        else if (request.Response() == null || request.Response().data == null)
        {
            LOGError("QueryCloudControl: error, request.GetData() or request.GetData().data is null" +
                ", code=" + (request.Response() == null ? string.Empty : request.Response().code));
        }
        else
        {
            CloudControlData data = request.Response().data;

            cloudControl = new PsCloudControl(data);

            LOG(string.Format("QueryCloudControl: success, VvHeatEnable={0}, ContentDisplayEnable={1}, InputBoxEnable={2}, FakeWriteEnable={3}",
                 cloudControl.VvHeatEnable(), cloudControl.ContentDisplayEnable(), cloudControl.InputBoxEnable(), cloudControl.FakeWriteEnable()));

            string key = BuildCloudKey(business, cloudParam);
            lock (_dictCloudControlCache)
            {
                if (_dictCloudControlCache.ContainsKey(key))
                {
                    _dictCloudControlCache[key] = cloudControl;
                }
                else
                {
                    _dictCloudControlCache.Add(key, cloudControl);
                }
            }
        }

        return new EppyTuple<int, PsCloudControl>(ret, cloudControl);
    }

    /// <summary>
    /// Joins all five values with underscores. For example, business "danmu", QpId 123, Rpage "r",
    /// Block "b" and S2 "s" give "danmu_123_r_b_s", so changing any field gives a separate cache
    /// entry.
    /// </summary>
    private string BuildCloudKey(string business, CloudParam param)
    {
        return business + "_" + param.QpId + "_" + param.Rpage + "_" + param.Block + "_" + param.S2;
    }

    #endregion
    #region 影院 和加载界面

    public void PrepareMovieHallList(uint token, Action<uint, int, object> callback)
    {
        LOG("PrepareMovieHallList");
        Action<ClientHandle, TaskStatus, object> onExecuted =
            (ClientHandle handle, TaskStatus status, object threadReturn) =>
            {
                // The callback gets the status and the raw response object from the worker tuple,
                // and the caller must cast the object.
                if (callback != null)
                {
                    EppyTuple<int, object> result = threadReturn as EppyTuple<int, object>;
                    callback(token, result.Item1, result.Item2);
                }
            };

        // The request object is created here and passed as the task parameter; the worker only
        // runs it and collects its response.
        RequestMovieHallList param = new RequestMovieHallList();
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QueryMovieHallList,
            onExecuted, "ProxyServer:PrepareMovieHallList", param);
    }

    private object QueryMovieHallList(object param)
    {
        RequestMovieHallList request = param as RequestMovieHallList;
        int ret = request.Request();
        return new EppyTuple<int, object>(ret, request.Response());
    }

    public void PreparePanoramaFilterList(uint token, Action<uint, int, object> callback)
    {
        LOG("PreparePanoramaFilterList");
        Action<ClientHandle, TaskStatus, object> onExecuted =
            (ClientHandle handle, TaskStatus status, object threadReturn) =>
            {
                if (callback != null)
                {
                    EppyTuple<int, object> result = threadReturn as EppyTuple<int, object>;
                    callback(token, result.Item1, result.Item2);
                }
            };

        // Follows the same queue-and-unpack flow as PrepareMovieHallList, using the panorama
        // filter request.
        RequestPanoramaFilter param = new RequestPanoramaFilter();
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QueryPanoramaFilterList,
            onExecuted, "ProxyServer:PrepareMovieHallList", param);
    }

    private object QueryPanoramaFilterList(object param)
    {
        RequestPanoramaFilter request = param as RequestPanoramaFilter;
        int ret = request.Request();
        return new EppyTuple<int, object>(ret, request.Response());
    }

    public void PrepareServerTime(uint token, Action<uint, int, long> callback)
    {
        LOG("PrepareServerTime");
        Action<ClientHandle, TaskStatus, object> onExecuted =
            (ClientHandle handle, TaskStatus status, object threadReturn) =>
            {
                if (callback != null)
                {
                    EppyTuple<int, object> result = threadReturn as EppyTuple<int, object>;
                    // The (long) cast unboxes the response object, which throws unless the object
                    // holds a boxed long.
                    callback(token, result.Item1, (long)result.Item2);
                }
            };

        RequestIvrSystime param = new RequestIvrSystime();
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QueryServerTime,
            onExecuted, "ProxyServer:PrepareServerTime", param);
    }

    private object QueryServerTime(object param)
    {
        RequestIvrSystime request = param as RequestIvrSystime;
        int ret = request.Request();
        return new EppyTuple<int, object>(ret, request.Response());
    }

    //观影吐槽弹幕模板
    public void PrepareChatMsgListTemplate(uint token, PrepareDoneCallback callback)
    {
        LOG("PrepareChatMsgListTemplate");
        // A cached list answers at once with status 0. A fetch that stored null leaves the cache
        // empty, so the next call requests again.
        if (_cachedChatMsgList != null)
        {
            callback(token, 0);
            return;
        }

        Action<ClientHandle, TaskStatus, object> onExecuted =
            (ClientHandle handle, TaskStatus status, object threadReturn) =>
            {
                if (callback != null)
                {
                    EppyTuple<int, object> result = threadReturn as EppyTuple<int, object>;
                    int ret = result.Item1;
                    // 'as' gives null when the response is not a List<string>, which leaves the
                    // cache empty for the next call.
                    _cachedChatMsgList = result.Item2 as List<string>;

                    callback(token, ret);
                }
            };

        RequestBulletScreens param = new RequestBulletScreens();
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QueryChatMsgListTemplate,
            onExecuted, "ProxyServer:PrepareChatMsgListTemplate", param);
    }

    private object QueryChatMsgListTemplate(object param)
    {
        RequestBulletScreens request = param as RequestBulletScreens;
        int ret = request.Request();
        return new EppyTuple<int, object>(ret, request.Response());
    }

    /// <summary>
    /// Returns null until a template fetch has stored a list.
    /// </summary>
    public List<string> GetChatMsgListTemplate()
    {
        return _cachedChatMsgList;
    }

    #endregion

    #region 动态阈值/缓存

    public void PrepareAppVersionInfo(uint token, PrepareDoneCallback callback)
    {
        // Formats the app-version pattern with the channel name, so each channel has its own
        // request and cache entry.
        string key = GetDynamicqKey(DYNAMIC_APP_VERSION, true);
        PrepareDynamicq(token, callback, key, typeof(PsDynamic.AppVersionInfo));
    }

    public PsDynamic.AppVersionInfo GetAppVersionInfo()
    {
        string key = GetDynamicqKey(DYNAMIC_APP_VERSION, true);
        return GetDynamicq(key) as PsDynamic.AppVersionInfo;
    }

    public void PrepareDynamicRecommend(uint token, PrepareDoneCallback callback)
    {
        // The key is the plain "recommend" name. The response is parsed as RecommendWrapper, and
        // GetDynamicRecommend unwraps its list.
        string key = GetDynamicqKey(DYNAMIC_RECOMMEND);
        PrepareDynamicq(token, callback, key, typeof(RecommendWrapper));
    }

    public List<Recommend> GetDynamicRecommend()
    {
        string key = GetDynamicqKey(DYNAMIC_RECOMMEND);
        RecommendWrapper wrapper = GetDynamicq(key) as RecommendWrapper;

        // Null when nothing is cached yet, or when the cached object is of another type.
        return wrapper != null ? wrapper.recommend : null;
    }

    public void PrepareDynamicCashier(uint token, PrepareDoneCallback callback)
    {
        string key = GetDynamicqKey(DYNAMIC_CASHIER);
        PrepareDynamicq(token, callback, key, typeof(PsDynamic.CashierConfig));
    }

    public PsDynamic.CashierConfig GetDynamicCashier()
    {
        string key = GetDynamicqKey(DYNAMIC_CASHIER);
        PsDynamic.CashierConfig config = GetDynamicq(key) as PsDynamic.CashierConfig;
        return config;
    }


    //更新动态阈值
    public void PrepareDynamicq(uint token, PrepareDoneCallback callback,
        string key, Type dataType)
    {
        // When the debug switch is on and its '|'-separated value lists this exact key, the key
        // gets a "_Test" suffix, e.g. "recommend" becomes "recommend_Test". GetDynamicq applies
        // the same rule, so its lookup finds the entry stored under the changed key.
        if (YKDebugerConfig.GetInstance().GetDebugKey("debug_app_dynamicq"))
        {
            string debugValues = YKDebugerConfig.GetInstance().GetDebugValue("debug_app_dynamicq");
            string[] debugKeys = debugValues.Split('|');
            if (debugKeys != null && debugKeys.Length > 0)
            {
                for (int i = 0; i < debugKeys.Length; i++)
                {
                    if (debugKeys[i].Equals(key))
                    {
                        key = string.Format("{0}_Test", key);
                        DordatorLog.LogInfo("dynamicq key change to debug  = " + key);
                        break;
                    }
                }
            }
          
            
        }
        
        LOG("PrepareDynamicq: key=" + key);
        Action<ClientHandle, TaskStatus, object> onExecuted =
            (ClientHandle handle, TaskStatus status, object threadReturn) =>
            {
                LOG("PrepareDynamicq:OnRequestEnd");
                // The worker returns a boxed int status, and a null return counts as failure 1.
                int ret = threadReturn == null ? 1 : (int)threadReturn;

                if (callback != null)
                {
                    callback(token, ret);
                }
            };

        // Key and target type go to the worker as one tuple; the type tells RequestDynamicq what
        // to parse the response into.
        EppyTuple<string, Type> param = new EppyTuple<string, Type>(key, dataType);
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QueryDynamicq,
            onExecuted, "ProxyServer:PrepareDynamicq", param);
    }

    /// <summary>
    /// Reads the object QueryDynamicq stored, and returns null before a successful fetch.
    /// </summary>
    public object GetDynamicq(string key)
    {
        if (YKDebugerConfig.GetInstance().GetDebugKey("debug_app_dynamicq"))
        {
            string debugValues = YKDebugerConfig.GetInstance().GetDebugValue("debug_app_dynamicq");
            string[] debugKeys = debugValues.Split('|');
            if (debugKeys != null && debugKeys.Length > 0)
            {
                for (int i = 0; i < debugKeys.Length; i++)
                {
                    if (debugKeys[i].Equals(key))
                    {
                        key = string.Format("{0}_Test", key);
                        ValleTra.DordatorLog.LogInfo("dynamicq key change to debug  = " + key);
                        break;
                    }
                }
            }
            
        }
        // Formatting again with the channel leaves a key without a {0} placeholder unchanged, so
        // keys the wrappers have already formatted still match the stored entry.
        string _key = GetDynamicqKey(key, true);
        lock (_dictDynamic)
        {
            if (_dictDynamic.ContainsKey(_key))
            {
                return _dictDynamic[_key];
            }
        }

        return null;
    }

    /// <summary>
    /// With withChannel false the key is returned as is. With true, "{0}AppVersion" and channel
    /// "abc" give "abcAppVersion".
    /// </summary>
    private static string GetDynamicqKey(string key, bool withChannel = false )
    {
        return withChannel ? string.Format(key, VRServiceManager.GetSystemInfoService().ChannelName) : key;
    }

    /// <summary>
    /// Runs on a pool thread and returns a boxed int status: the request's own code, or 4 when the
    /// request succeeded but carried no data. Only a non-null result adds or replaces the cache
    /// entry, under the key exactly as received.
    /// </summary>
    private object QueryDynamicq(object param)
    {
        EppyTuple<string, Type> paramTuple = param as EppyTuple<string, Type>;
        string key = paramTuple.Item1;
        Type type = paramTuple.Item2;
        RequestDynamicq request = new RequestDynamicq(key, type);
        int ret = request.Request();
        LOG("QueryDynamicq: key=" + key + ", ret=" + ret);
        if (ret == 0)
        {
            object result = request.Data;
            if (result == null)
            {
                LOG("QueryDynamicq: data is null");
                ret = 4;
            }
            else
            {
                lock (_dictDynamic)
                {
                    if (_dictDynamic.ContainsKey(key))
                    {
                        _dictDynamic[key] = result;
                    }
                    else
                    {
                        _dictDynamic.Add(key, result);
                    }
                }
            }
        }

        return ret;
    }
    #endregion

    #region 互动营销位
    /// <summary>
    /// Each wrapper below passes one fixed area id to PrepareHuDongYingXiaoWei.
    /// </summary>
    public void PrepareHuDongYingXiaoWeiYunYingTanChuang(uint token, PrepareDoneCallback callback)
    {
        PrepareHuDongYingXiaoWei(token, "a79c5a68000baaac", callback);
    }

    public void PrepareHuDongYingXiaoWeiYunDuoTieTu(uint token, PrepareDoneCallback callback)
    {
        PrepareHuDongYingXiaoWei(token, "941f4fff414e7b2a", callback);
    }

    public void PrepareHuDongYingXiaoWeiYingYuanDengPai(uint token, PrepareDoneCallback callback)
    {
        PrepareHuDongYingXiaoWei(token, "80272f2fa3f7a7bf", callback);
    }

    public void PrepareHuDongYingXiaoWeiTuiJianMianBan(uint token, PrepareDoneCallback callback)
    {
        PrepareHuDongYingXiaoWei(token, "a45435e6bdca6b8b", callback);
    }

    public void PrepareHuDongYingXiaoWeiXiangQingMianBan(uint token, PrepareDoneCallback callback)
    {
        PrepareHuDongYingXiaoWei(token, "8b13e06211f92a5d", callback);
    }

    public void PrepareHuDongYingXiaoWeiByUserInfoChanged(uint token, PrepareDoneCallback callback)
    {
        // Requests the area ids of the first three wrappers in one call, joined with commas.
        string areas = string.Format("{0},{1},{2}", "a79c5a68000baaac", "941f4fff414e7b2a", "80272f2fa3f7a7bf");

        PrepareHuDongYingXiaoWei(token, areas, callback);
    }


    #endregion

}
