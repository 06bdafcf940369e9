/*
 * Manages watch history, per-video VR history and the entrance page and card caches for the proxy.
 * Each public Prepare method does its checks on the caller's thread and then queues a worker on
 * the TVAPI thread pool. The worker makes the HTTP request and returns either a boxed int or a
 * tuple. A completion callback turns that return into a result code and passes it to
 * PrepareDoneCallback along with the caller's token. The shared state is _historyStorage, with its
 * last sync time, the VrRecordDate dictionary, _listEntrancePsPage and _dictEntrancePsCard.
 * Logged-in history queries first upload local records newer than the last sync time, and only
 * then download.
 */
using System;
using System.IO;
using static ValleTra.DordatorVideo;
using LitJson;
using ValleTra;
using VRThreadPool;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using Eppy;

public partial class ProxyServer:MonoBehaviour
{
    #region 历史记录上传

    /// <summary>
    /// 北极星上传历史记录
    /// </summary>
    public void PrepareUploadHistory(uint token, PrepareDoneCallback callback, System.Collections.Generic.List<HistoryUploadItem> records)
    {
        // Walks backwards so RemoveAt does not shift entries that are still to be visited.
        // Unsupported rids are removed from the caller's own list. Each kept record has
        // videoPlayTime divided by 1000 in place, so 125000 becomes 125.
        for (int idx = records.Count - 1; idx >= 0; idx--)
        {
            if(!PsHistorySquare.IsSupport(records[idx].rid))
            {
                LOG(string.Format("PrepareUploadHistory data not support, id=[{0}]", records[idx].rid));
                records.RemoveAt(idx);
                continue;
            }

            records[idx].videoPlayTime = records[idx].videoPlayTime / 1000;
        }

        // Result code 3 is returned both when the list arrives empty and when every record was
        // filtered out; in both cases nothing is cached or sent.
        if (records.Count == 0)
        {
            LOG("PrepareUploadHistory records is empty or all records not support");
            callback(token, 3/*NotSupport*/);
            return;
        }
         
        // The cache is written before the login check, so records are stored locally even when the
        // user is logged out. UploadNotSyncData can upload them later if their add time is after
        // the last sync time.
        SaveHistoryToCache(records);

        if (!VRServiceManager.GetLoginService().IsLogin())
        {
            callback(token, 0/*NotLogin*/);
            return;
        }

        // A null thread return maps to 1; otherwise the return is the int from UploadHistory's
        // last attempt.
        System.Action<ClientHandle, VRThreadPool.TaskStatus, object> userCallback = (ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) =>
        {
            LOG("PrepareUploadHistory:OnUploadEnd");
            int ret = threadReturn == null ? 1 : (int)threadReturn;
            if (callback != null)
            {
                callback(token, ret);
            }
        };

        // The true flag tells UploadHistory to record the current time as the last sync time on
        // success.
        EppyTuple<List<HistoryUploadItem>, bool> param = new EppyTuple<List<HistoryUploadItem>, bool>(records, true);
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI,
                UploadHistory,
                userCallback,
                "ProxyServer:PrepareUploadHistory",
                param);
    }



    /// <summary>
    /// Makes up to three attempts, building a fresh request each time, and stops at the first
    /// return of 0. It returns the last attempt's code boxed as an object. It runs on the pool from
    /// PrepareUploadHistory and synchronously from UploadNotSyncData.
    /// </summary>
    private object UploadHistory(object param)
    {
        int RetryLimit = 3;
        int retry = 0;
        int ret = 0;

        EppyTuple<List<HistoryUploadItem>, bool> paramTuple = param as EppyTuple<List<HistoryUploadItem>, bool>;
        List<HistoryUploadItem> records = paramTuple.Item1;
        bool updateLastSyncTime = paramTuple.Item2;

        for (retry = 0; retry < RetryLimit; retry++)
        {
            RequestUpLoadHistoryRecordEx httpReq = new RequestUpLoadHistoryRecordEx(records);
            ret = httpReq.Request();
            // The response code is logged as "null" when the request produced no response object.
            LOG(string.Format("UploadHistory: ret={0}, code={1}, upload count={2}, retry count={3}", ret, httpReq.Response() == null ? "null" : httpReq.Response().code, records.Count, retry));
            if (ret == 0)
            {
                PrintUploadHistory(records);

                // Only uploads started by PrepareUploadHistory move the last sync time. Uploads
                // from UploadNotSyncData pass false and leave the stamp to QueryRecordHistory.
                if (updateLastSyncTime)
                {
                    _historyStorage.SaveLastSyncTime(DateUtil.TimeSecondsFrom1970());
                }
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Keeps the log short. Lists of up to five items are logged in full; longer lists log only the
    /// first and last items.
    /// </summary>
    private void PrintUploadHistory(List<HistoryUploadItem> uploads)
    {
        int count = uploads.Count;
        for (int idx = 0; idx < count; idx++)
        {
            // Trace for count 8: idx 0 is logged, then at idx 1 it jumps to 7, logs item [7], and
            // the loop ends.
            if (idx != 0 && count > 5)
            {
                idx = count - 1;
            }

            LOG(string.Format("UploadHistory: [{0}]: rid={1}, videoPlayTime={2}, addTime={3}", 
                idx, uploads[idx].rid, uploads[idx].videoPlayTime, uploads[idx].addtime));
        }
    }

    /// <summary>
    /// Turns the upload items into PsHistorySquare entries and writes them with a single BatchSave
    /// call using false as the second argument. QueryRecordHistory passes true instead. Records
    /// with rid 0 are logged and left out.
    /// </summary>
    private void SaveHistoryToCache(List<HistoryUploadItem> records)
    {
        List<PsHistorySquare> saveData = new List<PsHistorySquare>();
        foreach(var record in records)
        {
            if(record.rid == 0)
            {
                LOGError(string.Format("SaveHistoryToCache: invalid data, qpId={0}, videoPlayTime={1}, addTime={2}", 
                    record.rid, record.videoPlayTime, record.addtime));
                continue;
            }

            // A record already in local history reuses its stored Record, type and pay mark.
            // Otherwise metadata comes from GetIvrMeta, falling back to RequestIvrMetaSync when
            // that returns null.
            var saveRecord = GetRecordHistoryById(record.rid);
            if (saveRecord != null)
            {
                saveData.Add(new PsHistorySquare(record, saveRecord.Record, saveRecord.Type(), saveRecord.PayMark_Value));
            }
            else
            {
                var meta = GetIvrMeta(record.rid);
                if (meta == null)
                {
                    meta = RequestIvrMetaSync(record.rid);
                }

                long albumId;

                PsIvrMeta albumMeta = null;
                // Album metadata is looked up only for episodes; for everything else albumMeta
                // stays null.
                if(IsAlbumEpisode(meta, out albumId))
                {
                    albumMeta = GetIvrMeta(albumId);
                    if (albumMeta == null)
                    {
                        albumMeta = RequestIvrMetaSync(albumId);
                    }
                }

                saveData.Add(new PsHistorySquare(record, meta, albumMeta));
            }
        }

        _historyStorage.BatchSave(saveData, false);
    }

    /// <summary>
    /// Returns true only when meta and its data exist, albumId parses to a positive long, and the
    /// type is VIDEO or PREVIEW. For example, "0" or "abc" give false. A positive id on a different
    /// type also gives false, but albumId keeps the parsed value.
    /// </summary>
    private bool IsAlbumEpisode(PsIvrMeta meta, out long albumId)
    {
        albumId = 0;

        if (meta != null && meta.GetData() != null
            && long.TryParse(meta.GetData().albumId, out albumId)
            && albumId > 0)
        {
            if (meta.Type() == SquareType.VIDEO || meta.Type() == SquareType.PREVIEW)
            {
                return true;
            }
        }

        return false;
    }

    #endregion


    #region 历史记录

    /// <summary>
    /// 北极星查询历史记录
    /// </summary>
    public void PrepareRecordHistory(uint token, PrepareDoneCallback callback, int count = 100)
    {

        // Reads the status from Item1 of the worker's tuple. When the return is not that tuple,
        // the code is 1.
        System.Action<ClientHandle, VRThreadPool.TaskStatus, object> userCallback = (ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) =>
        {
            LOG("PrepareRecordHistory:OnQueryRecordHistory");
            EppyTuple<int, List<PsHistorySquare>> parsedResult = threadReturn as EppyTuple<int, List<PsHistorySquare>>;
            int ret = 1;
            if(parsedResult != null)
            {
                ret = parsedResult.Item1;
            }
            if (callback != null)
            {
                callback(token, ret);
            }
        };

        VRThreadPool.UserTask userTask;

        // Logged-in users get a server download. Everyone else gets only what local storage holds.
        // count travels to the worker as a boxed int.
        if (VRServiceManager.GetLoginService().IsLogin())
        {
            userTask = QueryRecordHistory;
        }
        else
        {
            userTask = QueryRecordHistoryLocal;
        }

        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI,
                userTask,
                userCallback,
                "ProxyServer:PrepareRecordHistory",
                count);
    }

    /// <summary>
    /// Everything in local history storage, the same set QueryRecordHistoryLocal reports.
    /// </summary>
    public List<PsHistorySquare> GetAllRecordHistory()
    {
        return _historyStorage.FindAll();
    }

    /// <summary>
    /// Pushes unsynced local records first, then downloads pages of 20 starting from page 1. It
    /// stops when a page fails or comes back empty, or once at least count supported items have
    /// been gathered.
    /// </summary>
    private object QueryRecordHistory(object param)
    {
        int count = (int)param;

        UploadNotSyncData();

        int pageNo = 1;
        int pageSize = 20;
        List<PsHistorySquare> loadData = null;
        int ret = 0;

        while (true)
        {
            RequestDownLoadHistoryRecordEx query = new RequestDownLoadHistoryRecordEx(pageNo, pageSize);
            ret = query.Request();
            DownLoadHistoryRecord record = query.Response();
            // An empty page with ret 0 also ends the loop, so reaching the end of the server
            // history counts as success. If the very first page is empty, loadData stays null.
            if (ret != 0 || record == null || record.data == null || record.data.record == null || record.data.record.Count <= 0)
            {
                LOG(string.Format("QueryRecordHistory ret=[{0}], pageNo=[{1}]", ret, pageNo));
                break;
            }

            if(loadData == null)
            {
                loadData = new List<PsHistorySquare>();
            }

            foreach (var item in record.data.record)
            {
                // Items with id 0 or an unsupported id are skipped. They still sit in the page, so
                // a page can add fewer than 20 entries.
                if(item.v.id == 0)
                {
                    LOGError(string.Format("QueryRecordHistory invalid data, id=[{0}], name=[{1}]", item.v.id, item.v.videoName));
                    continue;
                }

                if (PsHistorySquare.IsSupport(item.v.id))
                {
                    var square = new PsHistorySquare(item);
                    loadData.Add(square);
                }
                else
                {
                    LOG(string.Format("QueryRecordHistory data not support, id=[{0}], name=[{1}]", item.v.id, item.v.videoName));
                }
            }
            LOG(string.Format("QueryRecordHistory ret=[{0}], pageNo=[{1}], count=[{2}]", ret, pageNo, record.data.record.Count));

            // The check runs once per page, so the total can go past count. For example, count 30
            // stops after page 2 with up to 40 entries.
            if (loadData != null && loadData.Count >= count)
            {
                break;
            }

            pageNo++;
        }

        // Storage and the sync time are updated only when the last request returned 0. A failure
        // on a later page discards the pages already gathered.
        if (ret == 0)
        {
            _historyStorage.BatchSave(loadData, true);
            _historyStorage.SaveLastSyncTime(DateUtil.TimeSecondsFrom1970());
        }

        return new EppyTuple<int, List<PsHistorySquare>>(ret, loadData);
    }

    /// <summary>
    /// Collects local records whose add time is after the stored last sync time and uploads them
    /// synchronously on the current worker thread. The upload result is ignored, and the download
    /// continues either way.
    /// </summary>
    private void UploadNotSyncData()
    {
        var allRecords = GetAllRecordHistory();
        if (allRecords == null || allRecords.Count == 0)
        {
            return;
        }

        var lastSyncTime = _historyStorage.GetLastSyncTime();
        List<HistoryUploadItem> noSyncToServerRecords = new List<HistoryUploadItem>();
        foreach(var each in allRecords)
        {
            if(each.AddTime() > lastSyncTime)
            {
                noSyncToServerRecords.Add(each.ToUploadItem());
                LOG(string.Format("UploadNotSyncData: qpId={0}, name={1}, playTime={2}, addTime={3}",
                    each.QipuId(), each.Name(), each.PlayTime(), each.AddTime()));
            }
        }

        if (noSyncToServerRecords.Count > 0)
        {
            EppyTuple<List<HistoryUploadItem>, bool> param = new EppyTuple<List<HistoryUploadItem>, bool>(noSyncToServerRecords, false);
            UploadHistory(param);
        }
    }

    /// <summary>
    /// Always reports code 0 and every locally stored record; no request is made.
    /// </summary>
    private object QueryRecordHistoryLocal(object param)
    {
        var allData = _historyStorage.FindAll();
        return new EppyTuple<int, List<PsHistorySquare>>(0, allData);
    }
    #endregion

    #region 清空历史记录

    public void PrepareClearHistory(uint token, PrepareDoneCallback callback)
    {
        // Maps a null return to 1; otherwise it passes on the delete request's int result.
        System.Action<ClientHandle, VRThreadPool.TaskStatus, object> userCallback = (ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) =>
        {
            LOG("PrepareClearHistory:OnUploadEnd");
            int ret = threadReturn == null ? 1 : (int)threadReturn;
            if (callback != null)
            {
                callback(token, ret);
            }
        };

        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI,
                (object param)=> {
                    // A null item list with empty set to 1 sends the clear-all form of the delete
                    // request; the local copy is emptied too.
                    _historyStorage.Delete(null);
                    RequestDeleteHistoryRecord history = QueryRequestDeleteHistory(null, 1);
                    return history.Request();
                },
                userCallback,
                "ProxyServer:PrepareClearHistory",
                null);
    }
    #endregion

        #region 删除历史记录
    /// <summary>
    /// 北极星删除历史记录
    /// </summary>
    public void PrepareDeleteHistory(uint token, PrepareDoneCallback callback, List<PsHistorySquare> records)
    {
        // Uses the same backward filter as PrepareUploadHistory, but relies on each record's own
        // IsSupport and logs nothing per record.
        for (int idx = records.Count - 1; idx >= 0; idx--)
        {
            if(!records[idx].IsSupport())
            {
                records.RemoveAt(idx);
            }
        }
        if (records.Count == 0)
        {
            LOG("PrepareDeleteHistory records is empty or all records not support");
            // Same code 3 as the upload path when no supported record remains.
            callback(token, 3/*NotSupport*/);
            return;
        }
        
        System.Action<ClientHandle, VRThreadPool.TaskStatus, object> userCallback = (ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) =>
        {
            LOG("PrepareDeleteHistory:OnUploadEnd");
            int ret = threadReturn == null ? 1 : (int)threadReturn;
            if (callback != null)
            {
                callback(token, ret);
            }
        };

        // The delete items are built on the caller's thread, so the worker only receives plain
        // items.
        List<HistoryDeleteItem> historyDeleteItems = new List<HistoryDeleteItem>();
        foreach (var item in records)
        {
            historyDeleteItems.Add(item.ToDeletItem());
        }

        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI,
                QueryDeleteHistory,
                userCallback,
                "ProxyServer:PrepareDeleteHistory",
                historyDeleteItems);
    }

    /// <summary>
    /// Removes the rids from local storage before contacting the server. Local entries are gone
    /// even if the server request then fails. It returns the request's code.
    /// </summary>
    private object QueryDeleteHistory(object param)
    {
        List<HistoryDeleteItem> historyDeleteItems = (List<HistoryDeleteItem>)param;
        _historyStorage.Delete(historyDeleteItems.ConvertAll(item => item.rid));
        RequestDeleteHistoryRecord history = QueryRequestDeleteHistory(historyDeleteItems);
        return history.Request();
    }
    /// <summary>
    /// Builds a delete request from the login cookie, device id, agent type, app version and UA
    /// model. empty defaults to 0 for deleting listed items; PrepareClearHistory passes 1 with a
    /// null list.
    /// </summary>
    RequestDeleteHistoryRecord QueryRequestDeleteHistory(List<HistoryDeleteItem> historyDeleteItems, int empty=0)
    {
        RequestDeleteHistoryRecord history = new RequestDeleteHistoryRecord(
          VRServiceManager.GetLoginService().GetAuthCookie(), VRServiceManager.GetSystemInfoService().DeviceId,
          PlatformManager.GetAgentType(),
          VRServiceManager.GetSystemInfoService().AppVersionName, VRServiceManager.GetSystemInfoService().GetDeviceUaModel(),
          historyDeleteItems, empty, string.Empty
        );
        return history;
    }
    #endregion
    #region VR历史记录
    /// <summary>
    /// An in-memory map from qpId to VR history, created on first access. It is filled by
    /// successful downloads and by every upload call.
    /// </summary>
    Dictionary<long, VRHistoryRecord> VrRecordDate
    {
        get
        {
            if (_VrRecordDate == null)
            {
                _VrRecordDate = new Dictionary<long, VRHistoryRecord>();
            }
            return _VrRecordDate;
        }
    }

    /// <summary>
    /// 查询VR历史记录
    /// </summary>
    public void PrepareVRRecordHistory(uint token, long qpId, PrepareDoneCallbackWithParam callback)
    {
        // A cached qpId is answered synchronously with code 0 and makes no request.
        if (VrRecordDate.ContainsKey(qpId))
        {
            if (callback != null)
            {
                callback(token, 0, Historydata(qpId));
            }
            return;
        }

        System.Action<ClientHandle, VRThreadPool.TaskStatus, object> userCallback = (ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) =>
        {
            LOG("PrepareVRRecordHistory:OnUploadEnd");
            EppyTuple<int, VRDownLoadHistoryRecordProto> parsedResult = threadReturn as EppyTuple<int, VRDownLoadHistoryRecordProto>;
            int ret = parsedResult.Item1;
            VRDownLoadHistoryRecordProto getData = parsedResult.Item2;
            // Only the first successful download is stored. An entry added meanwhile, for example
            // by PrepareUpRecordHistory, is kept. After a failure, Historydata may hand the
            // callback a null record.
            if (ret == 0 && getData != null)
            {
                if (!VrRecordDate.ContainsKey(qpId))
                {
                    VrRecordDate.Add(qpId, getData.data);
                }
            }
            if (callback != null)
            {
                callback(token, ret, Historydata(qpId));
            }
        };

        // The request object is built on the caller's thread and passed to the worker as its
        // parameter.
        RequestVRDownLoadHistoryRecord httpReq = new RequestVRDownLoadHistoryRecord(qpId);
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI,
                QueryVRRecordHistory,
                userCallback,
                "ProxyServer:PrepareVRRecordHistory",
                httpReq);
    }
    /// <summary>
    /// Returns the request code together with the response, which can be null, for the callback to
    /// unpack.
    /// </summary>
    private object QueryVRRecordHistory(object param)
    {
        RequestVRDownLoadHistoryRecord httpReq = param as RequestVRDownLoadHistoryRecord;
        int ret = httpReq.Request();
        return new EppyTuple<int, VRDownLoadHistoryRecordProto>(ret, httpReq.Response());
    }

    /// <summary>
    /// Returns null when nothing is cached for qpId.
    /// </summary>
    public VRHistoryRecord Historydata(long qpId)
    {
        if (VrRecordDate.ContainsKey(qpId))
        {
            return VrRecordDate[qpId];
        }
        return null;
    }

    /// <summary>
    /// 上传VR历史记录
    /// </summary>
    public void PrepareUpRecordHistory(uint token, long qpId, VRHistoryRecord vrRecord, PrepareDoneCallback callback)
    {
        // The cache is overwritten before the upload starts. Later PrepareVRRecordHistory calls
        // for this qpId then return this record immediately, whatever the upload's outcome.
        VrRecordDate[qpId] = vrRecord;

        System.Action<ClientHandle, VRThreadPool.TaskStatus, object> userCallback = (ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) =>
        {
            LOG("PrepareUpRecordHistory:OnUploadEnd");
            // Only the status code in Item1 reaches the caller; the response is not read.
            EppyTuple<int, VRUpLoadHistoryRecordProto> parsedResult = threadReturn as EppyTuple<int, VRUpLoadHistoryRecordProto>;
            int ret = parsedResult.Item1;
            if (callback != null)
            {
                callback(token, ret);
            }
        };

        RequestVRUpLoadHistoryRecord httpReq = new RequestVRUpLoadHistoryRecord(qpId, vrRecord);
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI,
                QueryVRUploadHistory,
                userCallback,
                "ProxyServer:PrepareUpRecordHistory",
                httpReq);
    }

    private object QueryVRUploadHistory(object param)
    {
        RequestVRUpLoadHistoryRecord httpReq = param as RequestVRUpLoadHistoryRecord;
        int ret = httpReq.Request();
        return new EppyTuple<int, VRUpLoadHistoryRecordProto>(ret, httpReq.Response());

    }
    #endregion



    #region PageIndex
    /// <summary>
    /// True only when a page with this id is cached and its age is within SECONDS_OUT_OF_DATE. A
    /// missing page counts as invalid.
    /// </summary>
    public bool CheckEntrancePageCacheValid(int pageId)
    {
        bool mark = false;
        DateTime now = DateTime.Now;

        foreach (PsPage page in _listEntrancePsPage)
        {
            if (page.Id() == pageId)
            {
                if (!CheckEntrancePageExpired(page))
                {
                    mark = true;
                }
                break;
            }
        }

        return mark;
    }

    /// <summary>
    /// A page exactly SECONDS_OUT_OF_DATE seconds old still counts as fresh; anything older is
    /// expired.
    /// </summary>
    private bool CheckEntrancePageExpired(PsPage page)
    {
        if ((DateTime.Now - page._cachedTime).TotalSeconds <= SECONDS_OUT_OF_DATE)
        {
            return false;
        }
        return true;
    }

    public void PrepareEntrancePage(uint token, PrepareDoneCallback callback, int pageId)
    {
        LOG("PrepareEntrancePage:" + pageId);
        bool cached = CheckEntrancePageCacheValid(pageId);
        LOG("PrepareEntrancePage:cached:" + cached);

        //精准投放,进入pageindex立刻有回调
        PsPage localPage = GetEntrancePage(pageId);
        // Any cached page is marked unchanged before the freshness decision, including a stale one
        // about to be refreshed.
        if (localPage != null)
        {
            localPage.NoChange();
        }

        if (!cached)
        {
            // A returned page replaces the cached entry with the same id after calling Compare
            // against it. isNewPage ends up true when such an entry was replaced. When it stays
            // false, the page is marked new and appended.
            System.Action<ClientHandle, VRThreadPool.TaskStatus, object> userCallback = (ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) =>
            {
                EppyTuple<int, PsPage> parsedResult = threadReturn as EppyTuple<int, PsPage>;
                int queryResult = 1;
                if (parsedResult != null)
                {
                    queryResult = parsedResult.Item1;
                    var psPage = parsedResult.Item2;

                    if (psPage != null)
                    {
                        bool isNewPage = false;
                        for (int idx = 0; idx < _listEntrancePsPage.Count; idx++)
                        {
                            if (psPage.Id() == _listEntrancePsPage[idx].Id())
                            {
                                psPage.Compare(_listEntrancePsPage[idx]);
                                _listEntrancePsPage[idx] = psPage;

                                isNewPage = true;
                                break;
                            }
                        }

                        if (!isNewPage)
                        {
                            psPage.MarkAsNew();
                            _listEntrancePsPage.Add(psPage);
                        }
                    }
                    else
                    {
                        //本地存在而服务器不存在。
                        for (int idx = 0; idx < _listEntrancePsPage.Count; idx++)
                        {
                            if (_listEntrancePsPage[idx].Id() == pageId)
                            {
                                _listEntrancePsPage.RemoveAt(idx);
                                LOG(string.Format("PrepareEntrancePage：remove page ({0})", pageId));
                                break;
                            }
                        }
                    }
                }

                if (callback != null)
                {
                    callback(token, queryResult);
                }

            };

            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI,
                                                        QueryEntrancePage,
                                                        userCallback,
                                                        "ProxyServer::PreparePageIndex",
                                                        pageId);
        }
        else
        {
            // A fresh cache answers immediately with code 0 and skips the request.
            if (callback != null)
            {
                callback(token, 0);
            }
        }
    }

    /// <summary>
    /// Sends the id as a string with a second argument of 0. It builds a PsPage only when the
    /// request returns 0 and the response has data.
    /// </summary>
    private object QueryEntrancePage(object pageId)
    {
        LOG("QueryEntrancePage");

        RequestPageIndex pageIndexReq = new RequestPageIndex(((int)pageId).ToString(), 0);
        int ret = pageIndexReq.Request();

        PsPage psPage = null;
        if (ret == 0)
        {
            PageIndex response = pageIndexReq.Response();
            if (response != null && response.data != null)
            {
                psPage = new PsPage(response.data);
            }

        }

        return new EppyTuple<int, PsPage>(ret, psPage);
    }

    /// <summary>
    /// Use this overload when the expiry flag is not needed.
    /// </summary>
    public PsPage GetEntrancePage(int pageId)
    {
        bool p;
        return GetEntrancePage(pageId, out p);
    }

    /// <summary>
    /// 返回页面跟服务器数据是否一致
    /// </summary>
    public PsPage GetEntrancePage(int pageId, out bool expired)
    {
        // Linear scan by id. When no page matches, it returns null and reports expired as true.
        foreach (var page in _listEntrancePsPage)
        {
            if (page.Id() == pageId)
            {
                expired = CheckEntrancePageExpired(page);
                return page;
            }
        }
        expired = true;
        return null;
    }

    /// <summary>
    /// Returns the page with the earliest _cachedTime, or null for an empty list. The strict
    /// comparison keeps the first of several equal times.
    /// </summary>
    private PsPage GetOldestEntrancePage()
    {
        PsPage output = null;
        DateTime minTime = DateTime.MaxValue;
        foreach (var page in _listEntrancePsPage)
        {
            if (page._cachedTime < minTime)
            {
                minTime = page._cachedTime;
                output = page;
            }
        }

        return output;
    }

    #endregion

    #region CardComp
    public void PrepareEntranceCard(uint token, PrepareDoneCallback callback, int cardId, int index, int count)
    {
        // The range is inclusive, so index 0 with count 10 logs as [0-9].
        int end = index + count - 1;
        LOG(string.Format("PrepareEntranceCard:{0}[{1}-{2}]", cardId, index, end));

        bool hasCache = CheckEntranceCardCache(cardId, index, count);
        // Expiry is only checked when the request starts at index 0, using square 0. An expired
        // card has its squares cleared and is fetched again. Requests for later ranges trust the
        // cache as it is.
        if (index == 0 && hasCache)
        {
            //专挑喜欢第0个做先头兵。
            PsCard card = GetEntranceCard(cardId);
            if (CheckEntranceCardSquareExpired(card, card.GetSquare(0)))
            {
                card.ClearSquares();
                hasCache = false;
                LOG("PrepareEntranceCard: local data expired, clear");
            }
        }

        if (hasCache)
        {
            LOG("PrepareEntranceCard: cache hit! callback");
            if (callback != null)
            {
                callback(token, 0);
            }
        }
        else
        {
            System.Action<ClientHandle, VRThreadPool.TaskStatus, object> userCallback = (ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) =>
            {
                LOG("PrepareEntranceCard:QueryEntranceCardEnd");
                // The returned card is merged even when its code is nonzero, because
                // QueryEntranceCard still returns the squares gathered so far. An existing card is
                // passed to Eat and then replaced. After that, page card names are refreshed.
                EppyTuple<int, PsCard> parsedResult = threadReturn as EppyTuple<int, PsCard>;
                int queryResult = 1;
                if (parsedResult != null)
                {
                    queryResult = parsedResult.Item1;
                    PsCard psCard = parsedResult.Item2;
                    PsCard psCardOld = null;
                    if (_dictEntrancePsCard.TryGetValue(psCard.Id(), out psCardOld))
                    {
                        psCard.Eat(psCardOld);
                        _dictEntrancePsCard[psCard.Id()] = psCard;
                    }
                    else
                    {
                        _dictEntrancePsCard.Add(psCard.Id(), psCard);
                    }

                    UpdateEntrancePageCardCache(psCard);
                }

                if (callback != null)
                {
                    callback(token, queryResult);
                }
            };

            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI,
                                                        QueryEntranceCard,
                                                        userCallback,
                                                        "ProxyServer:PrepareEntranceCard",
                                                        new EppyTuple<int, int, int>(cardId, index, count));
        }
    }

    /// <summary>
    /// 更新PageIndex的名字，避免不同步
    /// </summary>
    private void UpdateEntrancePageCardCache(PsCard card)
    {
        // Cards without a valid name change nothing. Only the first matching card item across all
        // cached pages gets the name, because the method returns there.
        if (!card.CardName().IsValid())
        {
            return;
        }

        foreach (var page in _listEntrancePsPage)
        {
            List<CardItem> queryList = page.GetCardItemList();
            if (queryList == null)
            {
                continue;
            }
            foreach (var cardItem in queryList)
            {
                if (cardItem.cardID == card.Id())
                {
                    cardItem.name = card.CardName();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Returns false when the card is not cached, or when start is at or past the server's total.
    /// For example, total 30 with index 30 gives false. Otherwise it returns whether the card
    /// already holds start through end.
    /// </summary>
    private bool CheckEntranceCardCache(int cardId, int index, int count)
    {
        int start = index;
        int end = index + count - 1;

        PsCard existed = null;
        if (!_dictEntrancePsCard.TryGetValue(cardId, out existed))
        {
            LOG("CheckEntranceCardCache:Card NotExist:" + cardId);
            return false;
        }

        if (start >= existed.ServerSquareCount())
        {
            LOG("CheckEntranceCardCache:Card Existd but out of range:" + string.Format("index=[{0},{1}]total=[{2}]", start, end, existed.ServerSquareCount()));
            return false;
        }

        bool hit = existed.Contains(start, end);
        LOG("CheckEntranceCardCache:" + hit);
        return hit;
    }

    /// <summary>
    /// Fetches only the squares not yet held locally. It resumes from the cached card's serverPage
    /// + 1 and returns them in a new PsCard, toAppend, for the callback to merge. serverMaxPage is
    /// the total divided by SERVER_PAGE_SIZE, rounded up: a total of 11 with a page size of 10
    /// gives 2 pages.
    /// </summary>
    private object QueryEntranceCard(object param)
    {
        LOG("QueryEntranceCard");
        var p = param as EppyTuple<int, int, int>;
        int cardId = p.Item1;
        int index = p.Item2;
        int count = p.Item3;

        PsCard toAppend = new PsCard();
        int startServerPage = 1;
        int localSquareCount = 0;
        int serverTotal = -1;
        int serverMaxPage = -1;

        PsCard existed;
        if (_dictEntrancePsCard.TryGetValue(cardId, out existed))
        {
            startServerPage = existed.serverPage + 1;
            localSquareCount = existed.SquareCount();
            serverTotal = existed.ServerSquareCount();
            serverMaxPage = serverTotal % SERVER_PAGE_SIZE == 0 ? serverTotal / SERVER_PAGE_SIZE : serverTotal / SERVER_PAGE_SIZE + 1;
        }

        // deltaNeedSquareCount is how many squares still have to be fetched. For example, index 20
        // and count 10 with 25 held locally need 5 more.
        int need = index + count;
        int deltaNeedSquareCount = need - localSquareCount;
        string debugLog = string.Format("startServerPage=[{0}]serverTotal=[{1}]serverMaxPage=[{2}]requestCount=[{3}]deltaCount=[{4}]",
            startServerPage, serverTotal, serverMaxPage, need, deltaNeedSquareCount);

        LOG("QueryEntranceCard:" + debugLog);

        int ret = 0;

        // serverMaxPage is non-negative only when a cached card was found, so existed is set here.
        // Every server page has already been fetched, so no request is sent. Mismatched counts are
        // corrected and the card is marked complete, and an empty toAppend is returned with ret 0.
        if ((serverMaxPage >= 0) && (startServerPage > serverMaxPage))
        {
            /*
                       1     2
            localCount=10, serverCount=11
                       max=2
            pageStart=2
            10-11;16-20
                */
            LOG("QueryEntranceCard: Couldnot Start by page error");
            if (existed.ServerSquareCount() != existed.SquareCount())
            {
                FixPageCardTotalCount(existed, startServerPage, serverTotal);
                existed.LoadCompleted = true;
            }
        }
        else
        {
            // Each pass requests one server page of SERVER_PAGE_SIZE items for this card, using
            // the current login cookie.
            do
            {
                string longyuan_p1 = PlatformManager.GetLongYuan_p1();
                string authcookie = VRServiceManager.GetLoginService().GetAuthCookie();
                RequestContentsEx query = new RequestContentsEx(longyuan_p1, authcookie,
                    cardId, startServerPage.ToString(), ProxyServer.SERVER_PAGE_SIZE.ToString(),
                    VRServiceManager.GetSystemInfoService().WifiMac, null, 1);

                ret = query.Request();

                Contents platformData = query.GetData();
                if (ret == 0 && platformData != null)
                {
                    // When no card was cached, the first response fixes serverTotal and
                    // serverMaxPage from data[0].total.
                    if (serverTotal < 0)
                    {
                        serverTotal = platformData.data[0].total;
                        serverMaxPage = serverTotal % ProxyServer.SERVER_PAGE_SIZE == 0 ? serverTotal / ProxyServer.SERVER_PAGE_SIZE : serverTotal / ProxyServer.SERVER_PAGE_SIZE + 1;
                        string debugLogInitInfo = string.Format("init serverTotal=[{0}]serverMaxPage=[{1}]",
                            serverTotal, serverMaxPage);

                        LOG("QueryEntranceCard:" + debugLogInitInfo);
                    }
                    var cardSources = platformData.data[0];
                    var cardItems = cardSources.data;

                    List<PsSquare> queryList = new List<PsSquare>();
                    foreach (var row in cardItems)
                    {
                        queryList.Add(PsSquare.Create(cardSources, row));
                    }
                    // The raw rows are dropped once converted, so only the PsSquare list is kept
                    // in toAppend.
                    cardSources.data = null;
                    cardSources.dataparsed = null;

                    toAppend.Append(startServerPage, cardSources, queryList);

                    LOG("QueryEntranceCard:squareCount=" + toAppend.SquareCount() + ":page:" + startServerPage);

                    // On the last server page, the gathered squares are reconciled with the total.
                    // For example, total 25 with 20 held locally expects 5. Having 7 trims
                    // toAppend to 5, while having 3 sets the server count to 23.
                    if(startServerPage == serverMaxPage)
                    {
                        int fixedLocalCount = serverTotal - localSquareCount;
                        int needFixCount = toAppend.SquareCount();
                        if (needFixCount > fixedLocalCount)
                        {
                            LOG("QueryEntranceCard: fix local count, local count=" + (toAppend.SquareCount() + localSquareCount)
                                + ", server count=" + serverTotal + ", pageNo=" + startServerPage);
                            toAppend.SetCount(fixedLocalCount);
                        }
                        else if (needFixCount < fixedLocalCount)
                        {
                            LOG("QueryEntranceCard: fix server count, local count=" + (toAppend.SquareCount() + localSquareCount)
                                + ", server count=" + serverTotal + ", pageNo=" + startServerPage);
                            toAppend.FixServerCount(toAppend.SquareCount() + localSquareCount);
                        }
                    }

                    startServerPage++;
                }
                else
                {
                    LOGError("QueryEntranceCard:Request Error:" + ret);
                    break;
                }

                // These breaks are the only exits. Reaching the loop condition means fewer squares
                // than needed and a page still left, so the condition is always true there. A
                // request error also leaves the loop, returning its nonzero code.
                if (toAppend.SquareCount() >= deltaNeedSquareCount)
                {
                    LOG("QueryEntranceCard:enough square");
                    break;
                }

                if (startServerPage > serverMaxPage)
                {
                    LOG("QueryEntranceCard: Not enough but page error");
                    break;
                }
            } while (toAppend.SquareCount() <= deltaNeedSquareCount || startServerPage <= serverMaxPage);
        }

        return new EppyTuple<int, PsCard>(ret, toAppend);

    }

    /// <summary>
    /// Use this overload when the expiry flag is not needed.
    /// </summary>
    public List<PsSquare> GetEntranceCardSquare(int cardId, int startIndex, int count)
    {
        bool p;
        return GetEntranceCardSquare(cardId, startIndex, count, out p);
    }

    /// <summary>
    /// Copies at most min(count, SquareCount) squares starting at startIndex and stops at the first
    /// missing one. For example, start 5 and count 10 with 12 squares tries indices 5 to 14. Expiry
    /// is judged from the first square returned; an empty result is never expired.
    /// </summary>
    public List<PsSquare> GetEntranceCardSquare(int cardId, int startIndex, int count, out bool expired)
    {
        PsCard card = GetEntranceCard(cardId);
        List<PsSquare> result = new List<PsSquare>();

        for (int finalCount = Math.Min(count, card.SquareCount()), idx = startIndex; idx < startIndex + finalCount; idx++)
        {
            if (!card.ExistedSquareAt(idx))
            {
                break;
            }

            PsSquare ps = card.GetSquare(idx);
            result.Add(ps);
        }

        if (result.Count > 0 && CheckEntranceCardSquareExpired(card, result[0]))
        {
            expired = true;
        }
        else
        {
            expired = false;
        }

        return result;
    }

    /// <summary>
    /// A square is expired once its age is strictly greater than the card's own GetCacheDuration in
    /// seconds.
    /// </summary>
    private bool CheckEntranceCardSquareExpired(PsCard pCard, PsSquare square)
    {
        int cacheDuration = pCard.GetCacheDuration();
        if ((DateTime.Now - square.CachedTime).TotalSeconds > cacheDuration)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns null when the card is not cached.
    /// </summary>
    public PsCard GetEntranceCard(int cardId)
    {
        PsCard card;
        if (_dictEntrancePsCard.TryGetValue(cardId, out card))
        {
            return card;
        }

        return null;
    }

    /// <summary>
    /// Counts locally held squares, not the server total, and returns 0 for an uncached card.
    /// </summary>
    public int GetEntranceCardSquareCount(int cardId)
    {
        PsCard card;
        if (!_dictEntrancePsCard.TryGetValue(cardId, out card))
        {
            return 0;
        }

        return card.SquareCount();
    }

    /// <summary>
    /// Returns the cache dictionary itself, so changes made by callers change the cache.
    /// </summary>
    public Dictionary<int, PsCard> GetEntrancePsCardsDict()
    {
        return _dictEntrancePsCard;
    }

    /// <summary>
    /// Dictionary.Remove does nothing when the id is absent, so unknown ids are ignored.
    /// </summary>
    public void RemoveEntranceCard(int cardId)
    {
        _dictEntrancePsCard.Remove(cardId);
    }
    #endregion
}
