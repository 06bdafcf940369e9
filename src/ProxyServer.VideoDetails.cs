/*
 * Fetches and caches video detail data: IVR meta, pay info, cast members, heat display, topic
 * pages, a resolved play address, like counts, like/unlike actions and left-side recommendations.
 * Most features share one pattern. A Prepare method checks a cache entry against
 * SECONDS_OUT_OF_DATE, and on a hit it calls back at once with 0. On a miss it queues a worker on
 * the TVAPI thread pool; the worker sends the request, stores the result and returns a tuple whose
 * first item becomes the callback code. Get methods only read the caches, so callers prepare
 * first, while the Sync variants run the same worker on the calling thread.
 */
using System;
using System.Collections.Generic;
using static ValleTra.DordatorVideo;
using ValleTra;

using VRThreadPool;
using Eppy;

/// <summary>
/// Http接口封装，用于获取云端配置和请求接口
/// </summary>
public partial class ProxyServer : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Stores meta under its QipuId and replaces any earlier entry for that id; a null meta is
    /// ignored. No timestamp is checked here or in GetIvrMeta, so stored meta is served however old
    /// it is.
    /// </summary>
    public void SaveMetaToCache(PsIvrMeta meta)
    {
        if (meta == null)
        {
            return;
        }
        // The existing key is overwritten in place so the newest meta wins; Add is reached only
        // for a new key, so it never meets a duplicate.
        if (_dictMetaCache.ContainsKey(meta.QipuId()))
        {
            _dictMetaCache[meta.QipuId()] = meta;
        }
        else
        {
            _dictMetaCache.Add(meta.QipuId(), meta);
        }
    }

    /// <summary>
    /// 读缓存
    /// </summary>
    /// <param name="qpId"></param>
    /// <returns></returns>
    public PsIvrMeta GetIvrMeta(long qpId)
    {
        PsIvrMeta meta;
        if (_dictMetaCache.TryGetValue(qpId, out meta))
        {
            return meta;
        }
        return null;
    }
    #region 订阅信息

    public void PreparePayInfo(uint token, PrepareDoneCallback callback, long qpId)
    {
        // On a hit the callback runs synchronously on the caller's thread, before PreparePayInfo
        // returns, with code 0.
        bool valid = CheckPayInfoCacheValid(qpId);
        if (valid)
        {
            LOG($"PreparePayInfo: cache hit, qpId=[{qpId}]");
            if (callback != null)
            {
                callback(token, 0);
            }
            return;
        }

        // Runs after QueryPayInfo finishes. If threadReturn is not the expected tuple, for example
        // null, the code stays FAIL; otherwise the request's own code is passed on, and the data
        // itself is read later through GetPayInfo.
        Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> onQueryPayEnd = delegate (VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn)
        {
            LOG($"PreparePayInfo:onQueryPayEnd");
            EppyTuple<int, PsPayInfo> data = threadReturn as EppyTuple<int, PsPayInfo>;
            int ret = (int)ValleTra.API_RESULT.FAIL;
            if (data != null)
            {
                ret = data.Item1;
            }
            if (callback != null)
            {
                callback(token, ret);
            }
        };       
        // qpId is boxed as a long and unboxed with a (long) cast in QueryPayInfo, so the argument
        // must stay a long.
        ValleTra.VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ValleTra.ThreadPoolType.TVAPI, QueryPayInfo, onQueryPayEnd, "ProxyServer:" + "PreparePayInfo", qpId);
    }

    public PsPayInfo GetPayInfo(long qpId)
    {
        // The key includes the current login state, so info prepared while logged out is not found
        // after logging in, and the reverse. A miss returns null, and the entry's age is not
        // checked here.
        string key = GetPayInfoCacheKey(qpId);
        PsPayInfo info;
        _dictPayInfoCache.TryGetValue(key, out info);
        return info;
    }

    /// <summary>
    /// An entry is valid only if it exists and was cached no more than SECONDS_OUT_OF_DATE seconds
    /// ago; an entry exactly that old still passes because the test uses &lt;=.
    /// </summary>
    private bool CheckPayInfoCacheValid(long qpId)
    {
        string key = GetPayInfoCacheKey(qpId);
        PsPayInfo payInfo;
        if (!_dictPayInfoCache.TryGetValue(key, out payInfo))
        {
            LOG("CheckPayInfoCacheValid::" + qpId);
            return false;
        }
        // Despite its name, this is the time elapsed since the entry was cached, which grows as
        // the entry ages.
        double secondsLeft = (DateTime.Now - payInfo.CachedTime).TotalSeconds;
        if (secondsLeft <= SECONDS_OUT_OF_DATE)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Worker for PreparePayInfo, running on a pool thread. It sends one content-buy request for
    /// the id with the fixed arguments "7.0" and "zh_CN". Only on SUCCESS is the response parsed
    /// and cached. The tuple (ret, payInfo) can carry SUCCESS with a null payInfo when parsing
    /// yields nothing, so a caller can get SUCCESS yet find no entry.
    /// </summary>
    private object QueryPayInfo(object param)
    {
        // The parameter must be a boxed long; any other type throws InvalidCastException here.
        long qpId = (long)param;

        PsPayInfo payInfo = null;
        RequestContentBuyEx request = new RequestContentBuyEx(qpId.ToString(), "7.0", "zh_CN");
        int ret = request.Request();

        LOG($"QueryPayInfo: ret=[{ret}], qpId=[{qpId}]");
        if (ret == (int)ValleTra.API_RESULT.SUCCESS)
        {
            payInfo = PsPayInfo.Create(qpId, request.GetData());
            if (payInfo == null)
            {
                LOGError($"QueryPayInfo: ret=[{ret}], data is null");
            }
            else
            {
                string key = GetPayInfoCacheKey(qpId);
                if (_dictPayInfoCache.ContainsKey(key))
                {
                    _dictPayInfoCache[key] = payInfo;
                }
                else
                {
                    _dictPayInfoCache.Add(key, payInfo);
                }
            }
        }

        return new EppyTuple<int, PsPayInfo>(ret, payInfo);
    }

    /// <summary>
    /// Builds "qpId_userKey", where userKey is the auth cookie when logged in and UNLOGIN_USER
    /// otherwise. For example, qpId 123 while logged out gives "123_" followed by UNLOGIN_USER.
    /// Entries for different sessions therefore never share a key.
    /// </summary>
    private string GetPayInfoCacheKey(long qpId)
    {
        string userKey = string.Empty;
        if (ValleTra.VRServiceManager.GetLoginService().IsLogin())
        {
            userKey = ValleTra.VRServiceManager.GetLoginService().GetAuthCookie();
        }
        else
        {
            userKey = UNLOGIN_USER;
        }
        return qpId + "_" + userKey;
    }
    #endregion

    #region 演职人员接口

    public void PreparePersonInfo(uint token, PrepareDoneCallback callback, string personId)
    {
        // Wraps the single id in a one-element array so both overloads share the cache check.
        PreparePersonInfo(token, callback, new string[] { personId });
    }

    /// <summary>
    /// Only ids that are missing or stale are fetched, and the worker receives just that list. If
    /// every id is fresh, or the array is empty, the callback runs synchronously with 0.
    /// </summary>
    public void PreparePersonInfo(uint token, PrepareDoneCallback callback, string[] personIds)
    {
        List<string> uncachedData;
        CheckPersonCacheValid(personIds, out uncachedData);
        if (uncachedData.Count == 0)
        {
            LOG($"PreparePersonInfo: cache hit, personIds=[{string.Join(",", personIds)}]");
            if (callback != null)
            {
                callback(token, 0);
            }
            return;
        }
        Action<ClientHandle, TaskStatus, object> onQueryPersonInfoEnd = delegate (ClientHandle handle, TaskStatus status, object threadReturn)
        {
            LOG($"PreparePersonInfo:OnQueryPersonInfoEnd");
            EppyTuple<int, List<PsPersonInfo>> data = threadReturn as EppyTuple<int, List<PsPersonInfo>>;
            int ret = (int)ValleTra.API_RESULT.FAIL;
            if (data != null)
            {
                ret = data.Item1;
            }
            if (callback != null)
            {
                callback(token, ret);
            }
        };
        ValleTra.VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ValleTra.ThreadPoolType.TVAPI, QueryPersonInfo, onQueryPersonInfoEnd, "ProxyServer:" + "PreparePersonInfo", uncachedData);
    }

    /// <summary>
    /// Blocking variant. On a full cache hit it returns every cached person in the order asked.
    /// Otherwise it returns only what QueryPersonInfo fetched. For example, with [a, b] where a is
    /// fresh and b is stale, the result holds just b's new info, or is empty if b's request failed.
    /// </summary>
    public List<PsPersonInfo> RequestPersonInfoSync(string[] personIds)
    {
        List<string> uncachedData;
        CheckPersonCacheValid(personIds, out uncachedData);
        if (uncachedData.Count == 0)
        {
            LOG($"RequestPersonInfoSync: cache hit, personIds=[{string.Join(",", personIds)}]");
            return GetPersons(personIds);
        }
        else
        {
            EppyTuple<int, List<PsPersonInfo>> data = QueryPersonInfo(uncachedData) as EppyTuple<int, List<PsPersonInfo>>;
            return data == null ? null : data.Item2;
        }
    }


    /// <summary>
    /// Lists each id that has no entry or whose entry is older than SECONDS_OUT_OF_DATE. A
    /// duplicated id in the input is checked and listed once per occurrence, so it is requested
    /// more than once.
    /// </summary>
    private void CheckPersonCacheValid(string[] personIds, out List<string> uncached)
    {
        uncached = new List<string>();

        for (int i = 0; i < personIds.Length; i++)
        {
            PsPersonInfo personInfo;
            if (_dictPersonCache.TryGetValue(personIds[i], out personInfo))
            {
                double secondsLeft = (DateTime.Now - personInfo.CachedTime()).TotalSeconds;
                if (secondsLeft <= SECONDS_OUT_OF_DATE)
                {
                    continue;
                }
            }
            uncached.Add(personIds[i]);
        }
    }

    /// <summary>
    /// Sends one RequestPeople per id, in order, on the current thread. A person is kept only when
    /// the code is 0 and the response holds data. result ends as the last non-zero code, so one
    /// failure marks the whole batch: with ids [a, b, c] where b fails with code X, the result is
    /// (X, [a, c]).
    /// </summary>
    private object QueryPersonInfo(object param)
    {
        List<string> personIds = param as List<string>;
        List<PsPersonInfo> persons = new List<PsPersonInfo>();
        int result = 0;

        for (int i = 0; i < personIds.Count; i++)
        {
            string personId = personIds[i];
            RequestPeople request = new RequestPeople(personId);
            int ret = request.Request();
            if (ret == 0)
            {
                if (request.Response() != null && request.Response().data != null)
                {
                    PeopleInfo rawPerson = request.Response().data;
                    persons.Add(new PsPersonInfo(personId, rawPerson));
                }
            }
            if (ret != 0)
            {
                result = ret;
            }
        }
        // Caching happens inside the worker, so by the time the completion callback runs,
        // GetPersons can already find these persons.
        SavePersonsToCache(persons);
        return new EppyTuple<int, List<PsPersonInfo>>(result, persons);
    }

    /// <summary>
    /// Stores each person under person.GetId() and replaces any older entry; a list that
    /// ListUtil.IsEmpty reports as empty is ignored.
    /// </summary>
    public void SavePersonsToCache(List<PsPersonInfo> persons)
    {
        if (ListUtil.IsEmpty(persons))
        {
            return;
        }
        foreach (var person in persons)
        {
            string key = person.GetId();
            if (_dictPersonCache.ContainsKey(key))
            {
                _dictPersonCache[key] = person;
            }
            else
            {
                _dictPersonCache.Add(key, person);
            }
        }
    }

    /// <summary>
    /// Cache read only: ids with no entry are skipped and age is ignored, so the result can be
    /// shorter than the input while keeping the input's order.
    /// </summary>
    public List<PsPersonInfo> GetPersons(string[] personIds)
    {
        List<PsPersonInfo> persons = new List<PsPersonInfo>();
        for (int i = 0; i < personIds.Length; i++)
        {
            PsPersonInfo person;
            if (_dictPersonCache.TryGetValue(personIds[i], out person))
            {
                persons.Add(person);
            }
        }
        return persons;
    }
    #endregion

    #region 热度显示
    /// <summary>
    /// Cache entries are keyed by the qpId and albumId pair. On a hit the callback runs at once
    /// with 0; otherwise all three values are packed into one tuple, because the pool passes the
    /// worker a single object.
    /// </summary>
    public void PrepareHotDisplay(uint token, PrepareDoneCallback callback, long qpId, long albumId, CloudParam param)
    {
        bool valid = CheckHotDisplayCacheValid(qpId, albumId);
        if (valid)
        {
            if (callback != null)
            {
                callback(token, 0);
            }
            return;
        }
        Action<ClientHandle, TaskStatus, object> onQueryHotDisplay = delegate (ClientHandle handle, TaskStatus status, object threadReturn)
        {
            LOG($"PrepareHotDisplay:OnQueryHotDisplay");
            EppyTuple<int, PsHotDisplay> data = threadReturn as EppyTuple<int, PsHotDisplay>;
            int ret = (int)ValleTra.API_RESULT.FAIL;
            if (data != null)
            {
                ret = data.Item1;
            }
            if (callback != null)
            {
                callback(token, ret);
            }
        };
        EppyTuple<long, long, CloudParam> te = new EppyTuple<long, long, CloudParam>(qpId, albumId, param);
        ValleTra.VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ValleTra.ThreadPoolType.TVAPI, QueryHotDisplay, onQueryHotDisplay, "ProxyServer:" + "PrepareHotDisplay", te);
    }


    /// <summary>
    /// Blocking variant: it returns the cached display when fresh, otherwise runs QueryHotDisplay
    /// on this thread and returns its display, or null if the result is not the expected tuple.
    /// </summary>
    public PsHotDisplay RequestHotDisplaySync(long qpId, long albumId, CloudParam cloudParam)
    {
        bool valid = CheckHotDisplayCacheValid(qpId, albumId);
        if (valid)
        {
            return GetHotDisplay(qpId, albumId);
        }

        EppyTuple<long, long, CloudParam> te = new EppyTuple<long, long, CloudParam>(qpId, albumId, cloudParam);
        EppyTuple<int, PsHotDisplay> data = QueryHotDisplay(te) as EppyTuple<int, PsHotDisplay>;
        return data == null ? null : data.Item2;
    }

    private bool CheckHotDisplayCacheValid(long qpId, long albumId)
    {
        // Uses the same age rule as the other caches: the entry must exist and be no more than
        // SECONDS_OUT_OF_DATE seconds old.
        string key = CreateHotDisplayCacheKey(qpId, albumId);
        PsHotDisplay display;
        if (_dictHotDisplayCache.TryGetValue(key, out display))
        {
            double secondsLeft = (DateTime.Now - display.CachedTime()).TotalSeconds;
            if (secondsLeft <= SECONDS_OUT_OF_DATE)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Cache read only, with no age check; it logs the type and count of a hit and returns null on
    /// a miss.
    /// </summary>
    public PsHotDisplay GetHotDisplay(long qpId, long albumId)
    {
        string key = CreateHotDisplayCacheKey(qpId, albumId);
        PsHotDisplay display;
        if (_dictHotDisplayCache.TryGetValue(key, out display))
        {          
            LOG(display.GetDisplayType () + " " + display.GetCount ());
            return display;
        }
        return null;
    }

    /// <summary>
    /// Builds "qpId_albumId"; for example, (5, 0) gives "5_0", which stays distinct from (0, 5),
    /// "0_5".
    /// </summary>
    private string CreateHotDisplayCacheKey(long qpId, long albumId)
    {
        return qpId + "_" + albumId;
    }

    /// <summary>
    /// Tries sources in order and stops at the first that yields a display. First comes the meta of
    /// qpId when it is non-zero, then the meta of albumId, then a cloud switch applied to the meta
    /// fetched last. Each result, including the default None with count 0, is cached under the
    /// pair, and every return path reports SUCCESS, so the Prepare callback does not see a failure
    /// from this worker.
    /// </summary>
    private object QueryHotDisplay(object param)
    {
        EppyTuple<long, long, CloudParam> te = param as EppyTuple<long, long, CloudParam>;
        long qpId = te.Item1;
        long albumId = te.Item2;
        CloudParam cloudParam = te.Item3;

        // These defaults are what is cached when no source sets a display.
        HotDisplayType display = HotDisplayType.None;
        long count = 0;

        PsIvrMeta meta = null;
        if (qpId != 0)
        {
            meta = RequestIvrMetaSync(qpId);
            if (meta != null)
            {
                int ret = Meta2HotDisplay(meta, ref display, ref count);
                if (ret == (int)ValleTra.API_RESULT.SUCCESS)
                {
                    PsHotDisplay metaDisplay = new PsHotDisplay(display, count);
                    SaveHotDisplayToCache(qpId, albumId, metaDisplay);
                    return new EppyTuple<int, PsHotDisplay>(ret, metaDisplay);
                }
            }
        }
        // Reached when qpId is zero, its meta is missing, or its hotDisplay is a cloud-controlled
        // or unknown type. When albumId is non-zero, meta is replaced by the album's meta, which
        // the cloud step below then reads.
        if (albumId != 0)
        {
            meta = RequestIvrMetaSync(albumId);
            if (meta != null)
            {
                int ret = Meta2HotDisplay(meta, ref display, ref count);
                if (ret == (int)ValleTra.API_RESULT.SUCCESS)
                {
                    PsHotDisplay metaDisplay = new PsHotDisplay(display, count);
                    SaveHotDisplayToCache(qpId, albumId, metaDisplay);
                    return new EppyTuple<int, PsHotDisplay>(ret, metaDisplay);
                }
            }
        }

        // Skipped when cloudParam equals default(CloudParam). The switch value "1" selects play
        // count and "2" selects hot, both read from the meta fetched last; any other value, a null
        // switch result, or no meta leaves None and 0.
        if (!cloudParam.Equals(default(CloudParam)))
        {
            PsCloudControl data = RequestCloudHotDisplaySync(cloudParam);
            if (data != null && meta != null && meta.GetData() != null)
            {
                string vv = data.VvHeatEnable();
                if ("1".Equals(vv))
                {
                    display = HotDisplayType.PlayCount;
                    count = meta.GetData().playCount;
                }
                else if ("2".Equals(vv))
                {
                    display = HotDisplayType.Hot;
                    count = meta.GetData().hot;
                }
            }             
        }
        PsHotDisplay hotDisplay = new PsHotDisplay(display, count);
        SaveHotDisplayToCache(qpId, albumId, hotDisplay);
        return new EppyTuple<int, PsHotDisplay>((int)ValleTra.API_RESULT.SUCCESS, hotDisplay);
    }

    public void SaveHotDisplayToCache(long qpId, long albumId, PsHotDisplay display)
    {
        if (display == null)
        {
            return;
        }
        string key = CreateHotDisplayCacheKey(qpId, albumId);
        if (_dictHotDisplayCache.ContainsKey(key))
        {
            _dictHotDisplayCache[key] = display;
        }
        else
        {
            _dictHotDisplayCache.Add(key, display);
        }
    }

    /// <summary>
    /// Maps the server's hotDisplay field. PlayCount and Hot set both the display and the count;
    /// None sets only the display and leaves count as the caller passed it, which is 0 from
    /// QueryHotDisplay. The cloud-controlled types and any unknown value return FAIL, so the caller
    /// moves on to its next source.
    /// </summary>
    private int Meta2HotDisplay(PsIvrMeta meta, ref HotDisplayType display, ref long count)
    {
        IvrMetaInfo info = meta.GetData();
        if (info == null)
        {
            return (int)ValleTra.API_RESULT.FAIL;
        }
        int type = info.hotDisplay;

        switch (type)
        {
            case (int)PsBaseIvrMeta.ServerHotDisplay.PlayCount:
                {
                    display = HotDisplayType.PlayCount;
                    count = info.playCount;
                    return (int)ValleTra.API_RESULT.SUCCESS;
                }
            case (int)PsBaseIvrMeta.ServerHotDisplay.Hot:
                {
                    display = HotDisplayType.Hot;
                    count = info.hot;
                    return (int)ValleTra.API_RESULT.SUCCESS;
                }
            case (int)PsBaseIvrMeta.ServerHotDisplay.None:
                {
                    display = HotDisplayType.None;
                    return (int)ValleTra.API_RESULT.SUCCESS;
                }
            case (int)PsBaseIvrMeta.ServerHotDisplay.CloudCtrlPlayCount:
            case (int)PsBaseIvrMeta.ServerHotDisplay.CloudCtrlHot:
            default:
                return (int)ValleTra.API_RESULT.FAIL;
        }
    }

    #endregion

    #region 专题接口

    public void PrepareTopic(uint token, PrepareDoneCallback callback, long qpId, int pageNo, int pageSize)
    {
        // Converts a 1-based page into an offset: pageNo 3 with pageSize 20 gives start 40. A
        // pageNo of 0 gives a negative start.
        int start = (pageNo - 1) * pageSize;
        PreparePlaylist(token, callback, qpId, start, pageSize);
    }

    public List<PsPlayListSquare> GetTopic(long qpId, int pageNo, int pageSize)
    {
        // Uses the same page-to-offset conversion as PrepareTopic, so both read the same slice of
        // the playlist cache.
        int start = (pageNo - 1) * pageSize;
        return GetPlayListSquareList(qpId, start, pageSize);
    }

    /// <summary>
    /// Type 0 asks for season ids and type 1 for dub ids; any other type returns null. The meta
    /// comes from the cache only, so the result is null when no meta was saved for qpId.
    /// </summary>
    private List<long> GetSuperId(int type, long qpId)
    {
        LOG("GetSuperId type=" + type + ", qpId=" + qpId);

        PsIvrMeta meta = GetIvrMeta(qpId);

        switch (type)
        {
            case 0:
                return GetSeasonId(meta);
            case 1:
                return GetDubId(meta);
            default:
                return null;
        }
    }

    /// <summary>
    /// Prefers a non-empty diffSeason list and returns the meta's own list object. Otherwise it
    /// parses every fatherCollection string with long.Parse, which throws FormatException on a
    /// non-numeric entry.
    /// </summary>
    private List<long> GetSeasonId(PsIvrMeta meta)
    {
        if (meta == null || meta.GetData() == null)
        {
            return null;
        }

        IvrMetaInfo data = meta.GetData();
        if (data.vrSuperIdCategory != null && data.vrSuperIdCategory.diffSeason != null && data.vrSuperIdCategory.diffSeason.Count > 0)
        {
            LOG("diffSeason: " + data.vrSuperIdCategory.diffSeason.Count);
            return data.vrSuperIdCategory.diffSeason;
        }
        else if (data.fatherCollection != null)
        {
            LOG("fatherCollection: " + data.fatherCollection.Count);
            List<long> list = new List<long>(data.fatherCollection.Count);
            foreach (string id in data.fatherCollection)
            {
                list.Add(long.Parse(id));
            }
            return list;
        }

        return null;
    }

    /// <summary>
    /// Unlike GetSeasonId, diffDub is returned even when it is empty, and no fallback is tried.
    /// </summary>
    private List<long> GetDubId(PsIvrMeta meta)
    {
        if (meta == null || meta.GetData() == null)
        {
            return null;
        }

        IvrMetaInfo data = meta.GetData();
        if (data.vrSuperIdCategory != null && data.vrSuperIdCategory.diffDub != null)
        {
            LOG("diffDub: " + data.vrSuperIdCategory.diffDub.Count);
            return data.vrSuperIdCategory.diffDub;
        }

        return null;
    }
    #endregion

    #region PsPlayable
    /// <summary>
    /// Resolves the play address on a TVAPI pool thread and hands the PsPlayable to onPostRequest,
    /// or null when the worker returned null or something of another type.
    /// </summary>
    public void RequestPlayalbe(uint token, long qpId, OnPostRequest<PsPlayable> onPostRequest)
    {
        Action<ClientHandle, TaskStatus, object> onRequestPlayableEnd = delegate (ClientHandle handle, TaskStatus status, object threadReturn)
        {
            LOG($"RequestPlayable:OnRequestPlayableEnd");
            PsPlayable playable = threadReturn as PsPlayable;
            if (onPostRequest != null)
            {
                onPostRequest(token, playable);
            }
        };
        ValleTra.VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ValleTra.ThreadPoolType.TVAPI, RequestPlayableOnThread, onRequestPlayableEnd, "ProxyServer:" + "RequestPlayable", qpId);
    }

    /// <summary>
    /// 本方法实际上同时支持专辑游玩地址和专题游玩地址的请求
    /// </summary>
    /// <param name="param"></param>
    private object RequestPlayableOnThread(object param)
    {
        int playTime = -1;
        long qipuId = (long)param;
        long albumId = 0;
        long topicId = 0;
        bool isTopic = false;

        // #####step1: 处理是专题地址的情况
        if ((qipuId & 3) == PS_PlayListDemo.TYPEID_IS_TOPIC)
        {
            // Only the first returned entry is used, and an empty or null list ends the request
            // with null.
            List<PsPlayListSquare> playList = RequestPlayListSync(qipuId, 0, 2);

            if (playList == null || playList.Count == 0)
            {
                LOGError($"RequestPlayable: The playList is empty, qpId={qipuId}");
                return null;
            }

            topicId = qipuId;
            isTopic = true;
            // From here qipuId is the topic's first entry, while topicId keeps the topic so it is
            // passed on in every PsPlayable built below.
            qipuId = playList[0].QipuId();

            LOG($"RequestPlayable: find the topic first, topicId={topicId}, albumId={albumId}");
        }

        // #####step2: 读历史记录以确定游玩地址
        var historySquare = GetRecordHistoryById(qipuId);
        // History wins over every later step: its album id, episode id and position in ms are
        // returned together with any topicId from step 1.
        if (historySquare != null)
        {
            albumId = historySquare.RawAlbumId();
            qipuId = historySquare.QipuId();
            playTime = historySquare.PlayTimeMs();
            LOG($"RequestPlayable: find in history, albumId={albumId}, qpId={qipuId}, playTime={playTime}");
            return new PsPlayable(qipuId, albumId, playTime, topicId);
        }

        // #####step3: 请求专辑的游玩地址
        if ((qipuId & 3) == PS_PlayListDemo.TYPEID_IS_ALBUM)
        {
            albumId = qipuId;
            PsIvrMeta meta = RequestIvrMetaSync(qipuId);
            if (meta == null) // 专辑不存在
            {
                LOGError("RequestPlayable: The album is not existed, albumId=" + albumId);
                return null;
            }
            // Source-type albums pick an episode by the month of LatestTime, read as a string
            // whose first four characters are the year and next two the month. For example,
            // "20190312" gives year "2019" and month "03". Strings shorter than six characters are
            // rejected first because Substring would throw.
            if (meta.AlbumSourceType() == AlbumSourceType.ALBUM_SOURCE_TYPE_SOURCE)
            {
                if (meta.LatestTime().Length < 6)
                {
                    LOGError($"RequestPlayable: The meta.LatestTime formatError, albumId={albumId}, LatestTime={meta.LatestTime()}");
                    return null;
                }
                string year = meta.LatestTime().Substring(0, 4);
                string month = meta.LatestTime().Substring(4, 2);

                LOG($"RequestPlayableOnThread#RequestPlayableOnThread qpId={albumId}, year={year}, month={month}, albumSourceType={meta.AlbumSourceType()}");
                List<PsEpisodeSquare> list = null;
                if (StringUtil.IsValid(year) && StringUtil.IsValid(month)) {
                    list = RequestAlbumByDateSync(albumId, year, month);
                }
                if (list != null && list.Count > 0)
                {
                    // Takes the last element of that month's list.
                    qipuId = list[list.Count - 1].QipuId();
                }
                else
                {
                    LOGError($"RequestPlayable: The album is empty, albumId={albumId}, year={year}, month={month}");
                    return null;
                }
            }
            else
            {
                LOG($"RequestPlayableOnThread#RequestPlayableOnThread qpId={albumId}, albumSourceType={meta.AlbumSourceType()}");
                // Other albums play their first episode: offset 0, count 1.
                List<PsEpisodeSquare> list = RequestEpisodesSync(albumId, 0, 1);
                if (list != null && list.Count > 0)
                {
                    qipuId = list[0].QipuId();
                }
                else
                {
                    LOGError("RequestPlayable: The album is empty, albumId=" + albumId);
                    return null;
                }
            }
        }

        LOG("RequestPlayable: success! topicId="+ topicId + ", albumId="+ albumId + ", qpId="+ qipuId);

        // For a non-album id, qipuId reaches here unchanged (or as the topic's first entry), and
        // playTime stays -1 because no history was found.
        return new PsPlayable(qipuId, albumId, playTime, topicId);
    }

    #endregion

    #region 点赞

    /// <summary>
    /// Same cache-then-queue flow as the other Prepare methods. The worker's result is read as a
    /// boxed API_RESULT int, with null mapped to FAIL.
    /// </summary>
    public void PrepareLikeCount(uint token, PrepareDoneCallback callback, long qpId)
    {
        var valid = CheckLikeCountCacheValid(qpId);
        if (valid)
        {
            LOG($"PrepareLikeCount: cache hit, qpId=[{qpId}]");
            if (callback != null)
            {
                callback(token, 0);
            }
            return;
        }
        Action<ClientHandle, TaskStatus, object> onQueryLikeCountEnd = delegate (ClientHandle handle, TaskStatus status, object threadReturn)
        {
            LOG($"PrepareLikeCount:OnQueryLikeCountEnd");
            // The cast requires a boxed int; any other non-null type would throw
            // InvalidCastException inside this callback.
            int ret = threadReturn == null ? (int)ValleTra.API_RESULT.FAIL : (int)threadReturn;
            if (callback != null)
            {
                callback(token, ret);
            }
        };
        ValleTra.VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ValleTra.ThreadPoolType.TVAPI, QueryLikeCount, onQueryLikeCountEnd, "ProxyServer:" + "PrepareLikeCount", qpId);
    }

    /// <summary>
    /// Blocking variant: a stale or missing entry triggers QueryLikeCount on this thread. Any
    /// result other than SUCCESS, including null read as FAIL, returns null; otherwise the count is
    /// read from the cache.
    /// </summary>
    public PsLikeCount RequestLikeCountSync(long qpId)
    {
        bool isValid = CheckLikeCountCacheValid(qpId);
        if (!isValid)
        {
            object ret = QueryLikeCount(qpId);
            int apiret = ret == null ? (int)ValleTra.API_RESULT.FAIL : (int)ret;
            LOG($"RequestLikeCountSync: on post request, ret={apiret}, qpId={qpId}");
            if (apiret != (int)ValleTra.API_RESULT.SUCCESS)
            {
                return null;
            }
        }
        else
        {
            LOG($"RequestLikeCountSync: cache hit, qpId=[{qpId}]");
        }
        return GetLikeCount(qpId);
    }

    /// <summary>
    /// Cache read only: no age check, and null when the id was never stored.
    /// </summary>
    public PsLikeCount GetLikeCount(long qpId)
    {
        if(_dictLikeCountCache.ContainsKey(qpId))
        {
            return _dictLikeCountCache[qpId];
        }
        return null;
    }
    /// <summary>
    /// Valid only when an entry exists and is no more than SECONDS_OUT_OF_DATE seconds old.
    /// </summary>
    private bool CheckLikeCountCacheValid(long qpId)
    {
        PsLikeCount value;
        if (!_dictLikeCountCache.TryGetValue(qpId, out value))
        {
            return false;
        }
        double secondsLeft = (DateTime.Now - value.CachedTime()).TotalSeconds;
        if (secondsLeft <= SECONDS_OUT_OF_DATE)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Callers treat the return value as a boxed API_RESULT int and read null as FAIL.
    /// </summary>
    private object QueryLikeCount(object param)
    {
        long qpId = (long)param;
        int type = IsAlbumId(qpId) ? LIKE_TYPE_ALBUM : LIKE_TYPE_VIDEO;

        return null;
    }

    /// <summary>
    /// Ignores a zero id or a null count and replaces any existing entry, so RequestLike's local
    /// adjustment finds the same object.
    /// </summary>
    public void SaveLikeCountToCache(long qpId, PsLikeCount likeCount)
    {
        if (qpId == 0 || likeCount == null)
        {
            return;
        }
        if (_dictLikeCountCache.ContainsKey(qpId))
        {
            _dictLikeCountCache[qpId] = likeCount;
        }
        else
        {
            _dictLikeCountCache.Add(qpId, likeCount);
        }
    }
    #endregion

    #region 点赞

    public void PrepareLike(uint token, OnPostRequest<int> callback, long qpId, long albumId)
    {
        // Thin wrapper that fixes the action to LIKE_ACTION_LIKE.
        PrepareLike(token, callback, LIKE_ACTION_LIKE, qpId, albumId);
    }

    public void PrepareUnlike(uint token, OnPostRequest<int> callback, long qpId, long albumId)
    {
        // Thin wrapper that fixes the action to LIKE_ACTION_UNLIKE.
        PrepareLike(token, callback, LIKE_ACTION_UNLIKE, qpId, albumId);
    }

    /// <summary>
    /// There is no cache check, so every call sends a request. The callback receives the worker's
    /// boxed result code, or FAIL when it returns null.
    /// </summary>
    private void PrepareLike(uint token, OnPostRequest<int> callback, int actionType, long qpId, long albumId)
    {
        Action<ClientHandle, TaskStatus, object> onRequestLikeEnd = delegate (ClientHandle handle, TaskStatus status, object threadReturn)
        {
            LOG($"PrepareLike:OnRequestLikeEnd");
            int ret = (threadReturn == null ? (int)ValleTra.API_RESULT.FAIL : (int)threadReturn);
            if (callback != null)
            {
                callback(token, ret);
            }
        };
        EppyTuple<long, long, int> te = new EppyTuple<long, long, int>(qpId, albumId, actionType);
        ValleTra.VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ValleTra.ThreadPoolType.TVAPI, RequestLike, onRequestLikeEnd, "ProxyServer:" + "PrepareLike", te);
    }

    /// <summary>
    /// True when the last two decimal digits are 01: 123401 is an album and 123402 is not. A
    /// negative id gives a negative remainder, so -101 % 100 is -1 and returns false.
    /// </summary>
    private static bool IsAlbumId(long qpId) {
        return qpId % 100 == 1;
    }

    /// <summary>
    /// Sends the like or unlike for a video or album, with the passport uid as user key when logged
    /// in and an empty key otherwise. Without response data the result is IGNORE. Code "A00000"
    /// maps to SUCCESS, "A00002" to REPEAT, and any other code to LoginOutOfTimeError.
    /// </summary>
    private object RequestLike(object param)
    {
        EppyTuple<long, long, int> te = param as EppyTuple<long, long, int>;
        long qpId = te.Item1;
        long albumId = te.Item2;
        int actionType = te.Item3;

        LOG($"RequestLike: qpId=[{qpId}], albumId=[{albumId}], actionType=[{actionType}]");
        int type = IsAlbumId(qpId) ? LIKE_TYPE_ALBUM : LIKE_TYPE_VIDEO;
        string userKey = string.Empty;
        if (VRServiceManager.GetLoginService().IsLogin())
        {
            userKey = VRServiceManager.GetLoginService().GetPassportUser().GetUserUid();
        }

        RequestUpDownAudEx request = new RequestUpDownAudEx(type, qpId, albumId, actionType, userKey);
        int ret = request.Request();

        LOG($"RequestLike: ret=[{ret}], code=[{(request.GetData() != null ? request.GetData().code : string.Empty)}], qpId=[{qpId}], albumId=[{albumId}], actionType=[{actionType}], type=[{type}]");

        int response = (int)ValleTra.API_RESULT.IGNORE;
        if (request.GetData() != null)
        {
            UpDownAud upDownAud = request.GetData(); if (upDownAud == null) { return null; }
            switch (upDownAud.code)
            {
                case "A00000":
                    response = (int)ValleTra.API_RESULT.SUCCESS;
                    break;
                case "A00002":
                    response = (int)ValleTra.API_RESULT.REPEAT;
                    break;
                default:
                    response = (int)ValleTra.API_RESULT.LoginOutOfTimeError;
                    break;
            }
            // 成功，本地修改点赞数
            if (ret == (int)ValleTra.API_RESULT.SUCCESS && response == (int)ValleTra.API_RESULT.SUCCESS)
            {
                // The cached count is adjusted only when both the transport result and the
                // response code are SUCCESS. The key falls back to albumId when qpId is 0, since
                // SaveLikeCountToCache never stores under 0. If no count is cached, nothing
                // changes.
                long id = qpId == 0 ? albumId : qpId;
                PsLikeCount count;
                if (_dictLikeCountCache.TryGetValue(id, out count))
                {
                    if (actionType == LIKE_ACTION_LIKE)
                    {
                        count.Like(1);// 显示的值+1
                    }
                    else if (actionType == LIKE_ACTION_UNLIKE)
                    {
                        count.Unlike(1);// 显示的值-1
                    }
                }
            }
        }

        return response;
    }
    #endregion

    #region 左侧推荐

    /// <summary>
    /// Returns "qpId" when playListId is null or empty and "qpId&amp;playListId" otherwise; for
    /// example, 42 with "" gives "42", and 42 with "p7" gives "42&amp;p7".
    /// </summary>
    private string RecommendCacheName(long qpId, string playListId)
    {
        if(string.IsNullOrEmpty(playListId))
        {
            return string.Format("{0}",qpId);
        }
        else
        {
            return string.Format("{0}&{1}", qpId, playListId);
        }
    }

    /// <summary>
    /// Unlike the other Prepare methods, the cache write happens in the completion delegate rather
    /// than in the worker, and only on SUCCESS. The request object is built on the calling thread
    /// and passed to the pool as the worker's parameter.
    /// </summary>
    public void PrepareLeftRecommend(uint token, PrepareDoneCallback callback, long qpId,string playListId="")
    {
        var valid = CheckRecommendCacheValid(RecommendCacheName(qpId, playListId));
        if (valid)
        {
            LOG($"PrepareLeftRecommend: cache hit, qpId=[{qpId}],playListId=[{playListId}]");
            if (callback != null)
            {
                callback(token, 0);
            }
            return;
        }
        Action<ClientHandle, TaskStatus, object> taskDone = delegate (ClientHandle handle, TaskStatus status, object threadReturn)
        {
            LOG($"PrepareLeftRecommend:PrepareLeftRecommend");
            EppyTuple<int,RequestCustomRecommendInfoProto> data = threadReturn as EppyTuple<int,RequestCustomRecommendInfoProto>;          
            int ret = (int)ValleTra.API_RESULT.FAIL;
            if (data != null)
            {
                 ret =  data.Item1;
            }
            if(ret == (int)ValleTra.API_RESULT.SUCCESS)
            {
                // The result is wrapped in PsCommonDataInfo because ChecCacheValid judges that
                // wrapper's freshness. The key is rebuilt from the captured qpId and playListId,
                // and the indexer replaces any older entry.
                PsCommonDataInfo<RequestCustomRecommendInfoProto> result = new PsCommonDataInfo<RequestCustomRecommendInfoProto>();
                result.SetData(data.Item2);
                _dicLeftRecommend[RecommendCacheName(qpId, playListId)] = result;
            }
            else
            {
                LOG("PrepareLeftRecommend:ret"+ret);
            }
            if (callback != null)
            {
                callback(token, ret);
            }
        };
        RequestCustomRecommend request = new RequestCustomRecommend(qpId, playListId);
        ValleTra.VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ValleTra.ThreadPoolType.TVAPI, QueryLeftRecommend, taskDone, "ProxyServer:" + "PrepareLeftRecommend", request);
    }
    /// <summary>
    /// Blocking variant: it returns true on a cache hit, or when the request succeeds with non-null
    /// data, which is then cached. Unlike the async path, a SUCCESS with null data is not stored
    /// and returns false.
    /// </summary>
    public bool PrepareLeftRecommendSync(long qpId, string playListId = "")
    {       
        var valid = CheckRecommendCacheValid(RecommendCacheName(qpId, playListId));
        if (valid)
        {
            LOG($"PrepareLeftRecommend: cache hit, qpId=[{qpId}],playListId=[{playListId}]");      
            return true;
        }
        RequestCustomRecommend request = new RequestCustomRecommend(qpId, playListId);
        EppyTuple<int, RequestCustomRecommendInfoProto> data = QueryLeftRecommend(request) as EppyTuple<int, RequestCustomRecommendInfoProto>;
        if (data.Item1 == (int)ValleTra.API_RESULT.SUCCESS && data.Item2 != null)
        {
            PsCommonDataInfo<RequestCustomRecommendInfoProto> result = new PsCommonDataInfo<RequestCustomRecommendInfoProto>();
            result.SetData(data.Item2);
            _dicLeftRecommend[RecommendCacheName(qpId, playListId)] = result;         
            return true;
        }
        else
        {
            LOG("PrepareLeftRecommend:ret" + data.Item1);
        }
        return false;
    }
    /// <summary>
    /// Runs the prepared request on the current thread and returns (code, data) whatever the code
    /// is; callers decide whether to cache.
    /// </summary>
    private object QueryLeftRecommend(object param)
    {
        RequestCustomRecommend request= param as RequestCustomRecommend;
        int ret = request.Request();
        return new EppyTuple<int, RequestCustomRecommendInfoProto>(ret, request.GetData());
    }
    /// <summary>
    /// A missing key or a null entry counts as invalid; otherwise ChecCacheValid decides from the
    /// stored wrapper.
    /// </summary>
    private bool CheckRecommendCacheValid(string name)
    {
     
        if(!_dicLeftRecommend.ContainsKey(name))
        {
            return false;
        }
        if(_dicLeftRecommend[name] == null)
        {
            return false;
        }
        return ChecCacheValid(_dicLeftRecommend[name]);
    }
    /// <summary>
    /// Cache read only, with no freshness check; a missing key gives null.
    /// </summary>
    public RequestCustomRecommendInfoProto GetLeftCustomRecommend(long qpId, string playListId)
    {
        string name = RecommendCacheName(qpId, playListId);
        if (_dicLeftRecommend.ContainsKey(name))
        {
            return _dicLeftRecommend[name].GetData();
        }
        return null;
    }

    /// <summary>
    /// Wraps each entry of list.data in a PsRecommendSquare in the same order; a null list or null
    /// data throws NullReferenceException.
    /// </summary>
    private List<PsRecommendSquare> Append(RequestBaseCustomRecommendInfo list)
    {
        List<PsRecommendSquare> listReault = new List<PsRecommendSquare>();
        for (int i = 0; i < list.data.Count; i++)
        {
            listReault.Add(new PsRecommendSquare(list.data[i]));
        }
        return listReault;
    }

    #endregion
}
