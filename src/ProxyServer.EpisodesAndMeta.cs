/*
 * Fetches, caches and serves an album's episode lists by index or by order, per-month episode
 * lists, each episode's position in its album, and per-episode meta. Each feature has a Prepare
 * method that reports NONE at once from a fresh cache or queues its Query method on the TVAPI
 * thread pool and passes only a result code to the callback. Most features also have a
 * Request...Sync method that runs the same Query on the calling thread and returns the data, and
 * Get methods that read the cache alone. Freshness is measured against SECONDS_OUT_OF_DATE from an
 * item's cached time. Index queries fetch only the part missing from the cache and merge it into a
 * copy of the album's entry. Order queries turn an order range into an index window and reuse the
 * index path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Eppy;
using ValleTra;
using static ValleTra.DordatorVideo;

public partial class ProxyServer : MonoBehaviour
{
    #region 通过index/count接口获取分集列表相关属性和接口

    /// <summary>
    /// Asks for the whole first page (index 0, SERVER_PAGE_SIZE items), not one item, so the cache
    /// check and any fetch cover that page; after NONE the first item can be read with
    /// GetFirstEpisode.
    /// </summary>
    public void PrepareFirstEpisode(uint token, PrepareDoneCallback callback, long albumId)
    {
        LOG($"PrepareFirstEpisode: albumId={albumId}");

        const int index = 0;
        int count = SERVER_PAGE_SIZE;
        PrepareEpisodes(token, callback, albumId, index, count);
    }

    /// <summary>
    /// Blocking form that runs the same first-page request on the calling thread, possibly over the
    /// network, and keeps only position 0 of the list it gets back.
    /// </summary>
    public PsEpisodeSquare RequestFirstEpisodeSync(long albumId)
    {
        const int index = 0;
        int count = SERVER_PAGE_SIZE;
        List<PsEpisodeSquare> list = RequestEpisodesSync(albumId, index, count);
        return ListUtil.Get(list, 0);
    }

    /// <summary>
    /// Reads the cache only, with no freshness check and no request; null when the album has no
    /// entry.
    /// </summary>
    public PsEpisodeSquare GetFirstEpisode(long albumId)
    {
        if (dictEpisodesCache.TryGetValue(albumId, out PsEpisode episode))
        {
            List<PsEpisodeSquare> list = episode.GetRangeByIndex(0, 1);
            return ListUtil.Get(list, 0);
        }

        return null;
    }

    /// <summary>
    /// 数据是否完全缓存，并且缓存没有过期
    /// </summary>
    bool CheckEpisodesCacheValid(long albumId, int index, int count)
    {
        if (!dictEpisodesCache.TryGetValue(albumId, out PsEpisode episode))
        {
            LOG("CheckEpisodesCacheValid: not in cache");
            return false; // 专辑本身都没缓存过
        }

        List<PsEpisodeSquare> list = episode.GetRangeByIndex(index, count);
        if (ListUtil.IsEmpty(list))
        {
            LOG("CheckEpisodesCacheValid: GetRangeByIndex() == null");
            return false; // 没有缓存过这部分数据
        }

        // Freshness is judged by the first item of the range alone; later items, and whether all
        // count items are present, are not checked, so a range whose head is cached and fresh
        // passes.
        TimeSpan ts = DateTime.Now - list[0].CachedTime();
        if (ts.TotalSeconds > SECONDS_OUT_OF_DATE)
        {
            LOG("CheckEpisodesCacheValid: failed! out of date");
            return false; // 缓存过期
        }

        return true;
    }

    /// <summary>
    /// The callback receives a result code only, never the data; after NONE the caller reads the
    /// range with GetEpisodes. On a cache hit it is called at once on the calling thread, otherwise
    /// later through OnQueryEpisodes once QueryEpisodes has returned.
    /// </summary>
    public void PrepareEpisodes(uint token, PrepareDoneCallback callback, long albumId, int index, int count)
    {
        LOG($"PrepareEpisode: albumId={albumId}, index={index}, count={count}");

        // 校验参数
        if (!TVApiUtil.CheckIfZhuanjiAlbum(albumId.ToString()) || index < 0 || count < 0)
        {
            callback(token, (int)errorcode.INDEX_INVALID);
            return;
        }

        bool cacheValid = CheckEpisodesCacheValid(albumId, index, count);
        if (cacheValid)
        {
            LOG($"PrepareEpisode: cache hit! albumId={albumId}, index={index}, count={count}");
            if (callback != null)
                callback(token, (int)errorcode.NONE);
        }
        else
        {
            // 放在线程池执行网络请求，保证用到服务器数据也不会阻塞主线程
            Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> OnQueryEpisodes = (VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) =>
            {
                LOG("PrepareEpisode:OnQueryEpisodes");
                // Item1 is the last page request's code, or NONE / NOT_MORE_DATA from the early
                // exits in QueryEpisodes; Item2 is dropped here because QueryEpisodes has already
                // merged any fetched items into the cache.
                if (threadReturn is EppyTuple<int, List<PsEpisodeSquare>> ret)
                {
                    if (callback != null)
                        callback(token, ret.Item1);
                }
                else
                {
                    if (callback != null)
                        callback(token, (int)errorcode.INNER_ERROR);
                }
            };

            // Album, index and count travel as one tuple because the pool task takes a single
            // object argument; QueryEpisodes unpacks them in this order.
            EppyTuple<long, int, int> param = new EppyTuple<long, int, int>(albumId, index, count);
            VRServiceManager.
                GetThreadPoolManagerService().
                QueueUserTask(ThreadPoolType.TVAPI, QueryEpisodes, OnQueryEpisodes, "ProxyServer:PrepareEpisode", param);
        }
    }

    /// <summary>
    /// 只从缓存中拿数据
    /// </summary>
    public List<PsEpisodeSquare> GetEpisodes(long albumId, int index, int count)
    {
        // No freshness check here: stale or partial ranges are returned as cached, and null means
        // the album was never cached.
        return dictEpisodesCache.TryGetValue(albumId, out PsEpisode episode) ? episode.GetRangeByIndex(index, count) : null;
    }

    public List<PsEpisodeSquare> RequestEpisodesSync(long albumId, int index, int count)
    {
        return RequestEpisodesSync(albumId, index, count, out int _);
    }

    /// <summary>
    /// ret ends as INDEX_INVALID, NONE on a cache hit, the code QueryEpisodes produced, or
    /// INNER_ERROR if it returned another type. On a miss the calling thread waits for every page
    /// request the missing range needs.
    /// </summary>
    public List<PsEpisodeSquare> RequestEpisodesSync(long albumId, int index, int count, out int ret)
    {
        LOG($"RequestEpisodesSync: albumId={albumId}, index={index}, count={count}");

        // 校验参数
        if (!TVApiUtil.CheckIfZhuanjiAlbum(albumId.ToString()) || index < 0 || count < 0)
        {
            ret = (int)errorcode.INDEX_INVALID;
            LOG("RequestEpisodesSync: invalid argument!");
            return null;
        }

        bool cacheValid = CheckEpisodesCacheValid(albumId, index, count);
        if (cacheValid)
        {
            ret = (int)errorcode.NONE;
            LOG($"RequestEpisodesSync: cache hit! albumId={albumId}, index={index}, count={count}");
            // Reads the range again with the same lookup CheckEpisodesCacheValid used.
            return GetEpisodes(albumId, index, count);
        }
        else
        {
            EppyTuple<long, int, int> param = new EppyTuple<long, int, int>(albumId, index, count);
            EppyTuple<int, List<PsEpisodeSquare>> tuple = QueryEpisodes(param) as EppyTuple<int, List<PsEpisodeSquare>>;
            if (tuple != null)
            {
                ret = tuple.Item1;
                LOG($"RequestEpisodesSync: request complete, count={ListUtil.Size(tuple.Item2)}");
                return tuple.Item2;
            }
            else
            {
                ret = (int)errorcode.INNER_ERROR;
                LOG("RequestEpisodesSync: request complete, return null");
                return null;
            }
        }
    }

    /// <summary>
    /// Returns a tuple of result code and the requested range. The range is first narrowed to what
    /// the cache lacks, then fetched page by page, merged into the album's entry and read back with
    /// the caller's original index and count, so cached and fetched items come back together.
    /// </summary>
    object QueryEpisodes(object param)
    {
        EppyTuple<long, int, int> loadParams = param as EppyTuple<long, int, int>;
        long albumId = loadParams.Item1;
        int index = loadParams.Item2;
        int count = loadParams.Item3;
        LOG($"QueryEpisodes: albumId={albumId}, index={index}, count={count}");

        // The cache may be filled from worker threads as well as the calling thread, so an entry
        // is never changed once saved: a query saves a new copy instead.
        dictEpisodesCache.TryGetValue(albumId, out PsEpisode episode);

        int fixIndex = index, fixCount = count;
        GetEpisodeIndexExceptCache(episode, ref fixIndex, ref fixCount);
        // A count of 0 comes back only when an entry exists and the range plus the slot just after
        // it are present, so this is a pure cache answer; past this point fixCount is at least 1,
        // which keeps the division below from being by zero.
        if (fixCount == 0 && episode != null)
        {
            List<PsEpisodeSquare> loadData = episode.GetRangeByIndex(index, count);
            return new EppyTuple<int, List<PsEpisodeSquare>>((int)errorcode.NONE, loadData);
        }

        // Pages are numbered from 1 and never larger than fixCount, so the first page starts at or
        // before fixIndex. Example: fixIndex 15, fixCount 10 and MAX_PAGE_SIZE of at least 10 give
        // pageNo 2, pageSize 10, startIndex 10; the loop fetches items 10-19 and 20-29 and stops
        // when startIndex 30 passes fixIndex + fixCount = 25.
        int pageNo = fixIndex / fixCount + 1;
        int pageSize = Math.Min(MAX_PAGE_SIZE, fixCount);
        LOG($"QueryEpisodes: albumId={albumId}, fixIndex={fixIndex}, fixCount={fixCount}, pageNo={pageNo}, pageSize={pageSize}");

        int requestRet;
        // -1 marks the total as unknown; a cached total lets an out-of-range start be answered
        // below without a request.
        int serverTotal = -1;
        if (episode != null && episode.ServerTotalCount > 0)
        {
            serverTotal = episode.ServerTotalCount;
            LOG($"QueryEpisodes: has cache, total={serverTotal}");
        }

        // 循环一直到请求完所有数据，若中途出错request循环即告跳出
        int startIndex = (pageNo - 1) * pageSize;
        // Kept because startIndex moves on with each page, while Append needs the position of the
        // first fetched item.
        int requestBeginIndex = startIndex;

        // 本次请求结果
        List<EpisodeItem> requestResult = null;

        // 本次请求超范围
        if (serverTotal >= 0 && startIndex > serverTotal)
            return new EppyTuple<int, List<PsEpisodeSquare>>((int)errorcode.NOT_MORE_DATA, null);

        // Each pass requests one page. A failed request or a response without data ends the loop,
        // keeping the pages already collected, and requestRet then holds that failing code, which
        // is what gets returned.
        do
        {
            RequestEpisodes request = new RequestEpisodes(albumId.ToString(), pageNo, pageSize);
            requestRet = request.Request();

            LOG($"QueryEpisodes: ret={requestRet}, pageNo={pageNo}, pageSize={pageSize}");
            if (requestRet == (int)errorcode.NONE && request.Response() != null && request.Response().data != null)
            {
                if (requestResult == null)
                    requestResult = new List<EpisodeItem>();
                
                // The loop condition below uses this latest server total in place of any cached
                // one.
                serverTotal = request.Response().total; // 更新服务器数据总数
                requestResult.AddRange(request.Response().data);
                LOG($"QueryEpisodes: total={serverTotal}, data size={request.Response().data.Count}");
            }
            else
                break;

            pageNo++;
            startIndex = (pageNo - 1) * pageSize;
            LOG($"QueryEpisodes: set value, pageNo={pageNo}, startIndex={startIndex}");
        }
        while (startIndex < serverTotal && startIndex < fixIndex + fixCount);

        // Stays null when nothing was fetched, including a successful page with no items; then the
        // cache is left alone and requestRet is still returned. Otherwise it is read back with the
        // original index and count, not fixIndex/fixCount, so items that were already cached come
        // back with the fetched ones.
        List<PsEpisodeSquare> result = null;
        if (ListUtil.IsNotEmpty(requestResult))
        {
            // Re-reading, copying, appending and saving happen under one lock on the dictionary,
            // so merges made here do not interleave their read-copy-save steps.
            lock (dictEpisodesCache)
            {
                // Fetched items are merged into a copy of the latest cache entry, so earlier cached
                // ranges, also those another query saved meanwhile, are kept.
                dictEpisodesCache.TryGetValue(albumId, out episode);
                episode = episode == null ? new PsEpisode() : episode.Copy();

                episode.Append(serverTotal, requestResult, requestBeginIndex);

                // 更新缓存
                SaveEpisodesToCache(albumId, episode);
            }

            // 返回最终结果
            result = episode.GetRangeByIndex(index, count);
            LOG($"QueryEpisodes: GetRangeByIndex, index={index}, count={count}, result count={ListUtil.Size(result)}");
        }

        return new EppyTuple<int, List<PsEpisodeSquare>>(requestRet, result);
    }

    /// <summary>
    /// Replaces the whole entry for the album, so callers pass a complete merged entry; a null
    /// entry is ignored and the old one stays.
    /// </summary>
    public void SaveEpisodesToCache(long albumId, PsEpisode episode)
    {
        if (episode == null)
            return;

        if (dictEpisodesCache.ContainsKey(albumId))
        {
            dictEpisodesCache[albumId] = episode;
        }
        else
        {
            dictEpisodesCache.TryAdd(albumId, episode);
        }
    }

    /// <summary>
    /// Narrows index/count to the part not fresh in the cache. Fresh items are skipped from the
    /// front, then from the back. An empty or null cache leaves index unchanged, and count too
    /// unless it is 0, which becomes 1 as it does below for a missing item.
    /// </summary>
    void GetEpisodeIndexExceptCache(PsEpisode episode, ref int index, ref int count)
    {
        // With nothing cached every item has to be fetched: index stays, and a count of 0 is
        // raised to 1 so the page arithmetic in QueryEpisodes never divides by zero.
        if (episode == null || episode.Count == 0)
        {
            count = Math.Max(count, 1);
            return;
        }

        int begin = index;
        int end = index + count;

        // 头部缓存过滤
        PsEpisodeSquare data;
        // Head scan: begin moves past each present, fresh item and stops at the first missing or
        // stale one. Example: index 10, count 20, with fresh items at 10-14 and 25-29, gives begin
        // 15.
        for (int i = begin; i < end; ++i)
        {
            data = episode.GetSquareAt(i);
            if (data == null)
                break;

            // 过期判定，重置缓存起点
            if ((DateTime.Now - data.CachedTime()).TotalSeconds > SECONDS_OUT_OF_DATE)
                break;

            begin++;
        }

        // 尾部缓存过滤
        if (begin < end)
        {
            // Tail scan walks back from end-1 but stops above begin, so one item always remains.
            // In the example end drops from 30 to 25, leaving index 15 and count 10.
            for (int i = end - 1; i > begin; --i)
            {
                data = episode.GetSquareAt(i);
                if (data == null)
                    break;

                // 过期判定，重置缓存起点
                if ((DateTime.Now - data.CachedTime()).TotalSeconds > SECONDS_OUT_OF_DATE)
                    break;

                end--;
            }
        }

        // index需要尽可能大，后续计算pageNo有用到
        index = begin;

        // 完全缓存，则不需要再请求
        if (begin == end)
        {
            // begin equals end only when the head scan used up the whole range or count was 0.
            // Then the slot at begin, just past the range, decides: present gives 0 and no
            // request, absent gives 1 so one more item is fetched. Its freshness is not checked.
            count = episode.GetSquareAt(begin) != null ? 0 : 1;
        }
        else
        {
            count = end - begin;
        }
    }
    #endregion


    #region 按分集序号范围获取分集列表

    /// <summary>
    /// Unlike PrepareEpisodes there is no cache check: every valid call queues
    /// QueryEpisodesByOrder, whose nested index requests may still be answered from the cache.
    /// orderFrom and orderTo ride in the same tuple type as index and count.
    /// </summary>
    public void PrepareEpisodesByOrder(uint token, PrepareDoneCallback callback, long albumId, int orderFrom, int orderTo)
    {
        LOG($"PrepareEpisodesByOrder: albumId={albumId}, orderFrom={orderFrom}, orderTo={orderTo}");

        // 校验参数
        if (!TVApiUtil.CheckIfZhuanjiAlbum(albumId.ToString()) || orderFrom < 0 || orderFrom < 0 || orderFrom > orderTo)
        {
            callback(token, (int)errorcode.INDEX_INVALID);
            return;
        }

        // 放在线程池执行网络请求，保证用到服务器数据也不会阻塞主线程
        Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> OnQueryEpisodes = (VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) =>
        {
            LOG("PrepareEpisodesByOrder:OnQueryEpisodes");
            if (threadReturn is EppyTuple<int, List<PsEpisodeSquare>> ret)
            {
                if (callback != null)
                    callback(token, ret.Item1);
            }
            else
            {
                if (callback != null)
                    callback(token, (int)errorcode.INNER_ERROR);
            }
        };

        EppyTuple<long, int, int> param = new EppyTuple<long, int, int>(albumId, orderFrom, orderTo);
        VRServiceManager.
            GetThreadPoolManagerService().
            QueueUserTask(ThreadPoolType.TVAPI, QueryEpisodesByOrder, OnQueryEpisodes, "ProxyServer:PrepareEpisodesByOrder", param);
    }

    /// <summary>
    /// Blocking form that returns only the filtered list; the result code is dropped, so null
    /// stands for invalid input, a failed request and not found alike.
    /// </summary>
    public List<PsEpisodeSquare> RequestEpisodesByOrderSync(long albumId, int orderFrom, int orderTo)
    {
        LOG($"RequestEpisodesByOrderSync: albumId={albumId}, orderFrom={orderFrom}, orderTo={orderTo}");

        // 校验参数
        if (!TVApiUtil.CheckIfZhuanjiAlbum(albumId.ToString()) || orderFrom < 0 || orderFrom < 0 || orderFrom > orderTo)
        {
            LOG("RequestEpisodesByOrderSync: invalid argument!");
            return null;
        }

        EppyTuple<long, int, int> param = new EppyTuple<long, int, int>(albumId, orderFrom, orderTo);
        EppyTuple<int, List<PsEpisodeSquare>> tuple = QueryEpisodesByOrder(param) as EppyTuple<int, List<PsEpisodeSquare>>;
        return tuple != null ? tuple.Item2 : null;
    }

    /// <summary>
    /// Returns the album's whole cached entry, stale or not, or null.
    /// </summary>
    public PsEpisode GetEpisodes(long albumId)
    {
        return dictEpisodesCache.TryGetValue(albumId, out PsEpisode episode) ? episode : null;
    }

    /// <summary>
    /// 只从缓存中拿数据
    /// </summary>
    public List<PsEpisodeSquare> GetEpisodesByOrder(long albumId, int orderFrom, int orderTo)
    {
        // Matching by order is left to GetRangeByOrder on the cached entry; no freshness check and
        // no request.
        return dictEpisodesCache.TryGetValue(albumId, out PsEpisode episode) ? episode.GetRangeByOrder(orderFrom, orderTo) : null;
    }

    /// <summary>
    /// Maps an order range to an index window using the album's first order, fetches it through
    /// RequestEpisodesSync so the cache is both used and filled, widens the window backward once if
    /// orderFrom was not in it, and keeps only items whose order lies between orderFrom and
    /// orderTo. The code is NOT_MORE_DATA when the first order is unknown or the window comes back
    /// empty.
    /// </summary>
    object QueryEpisodesByOrder(object param)
    {
        EppyTuple<long, int, int> loadParams = param as EppyTuple<long, int, int>;
        long albumId = loadParams.Item1;
        int orderFrom = loadParams.Item2;
        int orderTo = loadParams.Item3;
        int result;
        // Inclusive count: orders 30 to 39 give 10.
        int count = orderTo - orderFrom + 1;
        LOG($"QueryEpisodesByOrder: albumId={albumId}, orderFrom={orderFrom}, orderTo={orderTo}, count=orderTo-orderFrom+1={count}");

        // 取发行序起始值
        int firstOrder;
        dictEpisodesCache.TryGetValue(albumId, out PsEpisode episode);
        if (episode != null && episode.FirstOrder > 0)
        {
            firstOrder = episode.FirstOrder;
            result = (int)errorcode.NONE;
            LOG($"QueryEpisodesByOrder: first order in cache, value is {firstOrder}");
        }
        else
        {
            // Without a cached first order, the first count items from index 0 are fetched, which
            // also fills the album's entry, and the first item's order becomes the base. If there
            // is no first item, firstOrder stays 0 and the method ends with NOT_MORE_DATA.
            List<PsEpisodeSquare> list = RequestEpisodesSync(albumId, 0, count, out result);
            PsEpisodeSquare first = ListUtil.Get(list, 0);
            firstOrder = (int)(first != null ? first.Order() : 0);
            LOG($"QueryEpisodesByOrder: first episode order is {firstOrder}");
        }

        if (result != (int)errorcode.NONE)
            return new EppyTuple<int, List<PsEpisodeSquare>>(result, null);

        // index可能会发生变化，需要记录结果最开始index
        int index;
        if (firstOrder > 0)
        {
            // 理论开始index，index = orderFrom - firstOrder，此处直接-5弥补一下误差
            index = Math.Max(0, orderFrom - firstOrder - 5);

            count = orderTo - firstOrder - index + 1;
            LOG($"QueryEpisodesByOrder: calc index and count again, index={index}, count={count}, delta={5}");

            // 计算得到的index已经大于服务器数据总数，重算index
            dictEpisodesCache.TryGetValue(albumId, out PsEpisode episode1);
            if (episode1 != null && episode1.ServerTotalCount > 0)
            {
                // A window that starts at or beyond the known total is moved to end at the total,
                // never below 0: total 20 and count 15 give index 5.
                if (index >= episode1.ServerTotalCount)
                {
                    LOG($"QueryEpisodesByOrder: index >= ServerTotalCount, ServerTotalCount={index}, count={episode1.ServerTotalCount}, newIndex={episode1.ServerTotalCount - count}");
                    index = Math.Max(episode1.ServerTotalCount - count, 0);
                }
            }

            // 按index/count请求
            List<PsEpisodeSquare> list = RequestEpisodesSync(albumId, index, count, out result);
            if (result != (int)errorcode.NONE)
                return new EppyTuple<int, List<PsEpisodeSquare>>(result, null);

            // 是否最终结果
            // 本次返回最终结果的情况：1、result为空或函数调用失败，则表示已经没有该数据；2、第一探测数据等于用户所需
            if (ListUtil.IsEmpty(list))
            {
                LOG($"QueryEpisodesByOrder: result empty, index={index}, count={count}");
                result = (int)errorcode.NOT_MORE_DATA;
            }
            else
            {
                LOG($"QueryEpisodesByOrder: result count={list.Count}, result[0].Order()={list[0].Order()}, orderFrom={orderFrom}, index={index}");
                // Success needs orderFrom inside the window, or a window that already starts at 0,
                // where nothing earlier exists.
                int itemIndex = list.FindIndex(item => { return item.Order() == orderFrom; });
                if (itemIndex >= 0 || index == 0)
                {
                    LOG("QueryEpisodesByOrder: success");
                    result = (int)errorcode.NONE;
                }
                else
                {
                    // Otherwise one more window of the same size, just before this one, is
                    // fetched: index 24 and count 15 give index 9. If that would go below 0, the
                    // window becomes 0 to index-1, e.g. index 10 gives count 10 and index 0.
                    if (index - count < 0)
                    {
                        count = index;
                        index = 0;
                    }
                    else
                    {
                        index -= count;
                    }

                    // The two-argument overload is used, so a failure here is not reported: an
                    // empty or null previous window still ends in NONE with the first list alone.
                    List<PsEpisodeSquare> prev = RequestEpisodesSync(albumId, index, count);
                    if (ListUtil.IsEmpty(prev))
                    {
                        LOG("QueryEpisodesByOrder: prev not exist, but return success");
                        result = (int)errorcode.NONE;
                    }
                    else
                    {
                        list.InsertRange(0, prev);
                        result = (int)errorcode.NONE;
                        LOG("QueryEpisodesByOrder: prev exist, return success");
                    }
                }

                // 注意服务器返回的数据可能比用户预期多
                List<PsEpisodeSquare> loadData = new List<PsEpisodeSquare>(count);
                // Filtering stops at the first order above orderTo, which relies on the list being
                // in ascending order; items below orderFrom, from the margin or the previous
                // window, are skipped.
                foreach (var item in list)
                {
                    if (item.Order() > orderTo)
                        break;

                    if (item.Order() >= orderFrom && item.Order() <= orderTo)
                        loadData.Add(item);
                }
                return new EppyTuple<int, List<PsEpisodeSquare>>(result, loadData);
            }
        }
        else
        {
            LOG("QueryEpisodesByOrder: first episode not find, return");
            result = (int)errorcode.NOT_MORE_DATA;
        }

        return new EppyTuple<int, List<PsEpisodeSquare>>(result, null);
    }
    #endregion


    #region 按日期查分集序号

    /// <summary>
    /// A cache hit reports NONE at once; otherwise QueryAlbumByDate runs on the pool and the
    /// callback gets its request code, or INNER_ERROR when the task result is not the expected
    /// tuple. The list is then read with GetAlbumByDate.
    /// </summary>
    public void PrepareAlbumByDate(uint token, PrepareDoneCallback callback, long qpId, string year, string month)
    {
        bool cacheValid = CheckAlbumByDateCacheValid(qpId, year, month);
        if (cacheValid)
        {
            LOG("PrepareAlbumByDate: cache hit");
            if (callback != null)
                callback(token, (int)errorcode.NONE);
        }
        else
        {
            // 放在线程池执行网络请求，保证用到服务器数据也不会阻塞主线程
            Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> OnQueryAlbumByDate = (VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) =>
            {
                LOG("PrepareAlbumByDate:OnQueryAlbumByDate");
                EppyTuple<int, List<PsEpisodeSquare>> ret = threadReturn as EppyTuple<int, List<PsEpisodeSquare>>;
                int val = ret == null ? (int)errorcode.INNER_ERROR : ret.Item1;
                if (callback != null)
                    callback(token, val);
            };

            EppyTuple<long, string, string> param = new EppyTuple<long, string, string>(qpId, year, month);
            VRServiceManager.
                GetThreadPoolManagerService().
                QueueUserTask(ThreadPoolType.TVAPI, QueryAlbumByDate, OnQueryAlbumByDate, "ProxyServer:PrepareAlbumByDate", param);
        }
    }

    /// <summary>
    /// Returns the cached list when fresh, otherwise the list fetched on this thread, which is null
    /// on a failed request; the code itself is only logged.
    /// </summary>
    public List<PsEpisodeSquare> RequestAlbumByDateSync(long qpId, string year, string month)
    {
        bool cacheValid = CheckAlbumByDateCacheValid(qpId, year, month);
        if (cacheValid)
        {
            LOG("RequestAlbumByDateSync: cache hit");
            return GetAlbumByDate(qpId, year, month);
        }
        else
        {
            EppyTuple<long, string, string> param = new EppyTuple<long, string, string>(qpId, year, month);
            EppyTuple<int, List<PsEpisodeSquare>> tuple = QueryAlbumByDate(param) as EppyTuple<int, List<PsEpisodeSquare>>;
            if (tuple != null)
            {
                LOG($"RequestAlbumByDateSync: ret={tuple.Item1}, list.Count={(tuple.Item2 == null ? 0 : tuple.Item2.Count)}");
                return tuple.Item2;
            }
            else
            {
                LOG("RequestAlbumByDateSync: request complete, return null");
                return null;
            }
        }
    }

    public List<PsEpisodeSquare> GetAlbumByDate(long qpId, string year, string month)
    {
        var key = CreateAlbumByDateCacheKey(qpId, year, month);
        // Cache only, with no freshness check.
        if (dictAlbumByDateCache.TryGetValue(key, out List<PsEpisodeSquare> result))
        {
            LOG($"GetAlbumByDate qpId=[{qpId}], year=[{year}], month=[{month}], data.Count=[{result.Count}]");
            return result;
        }
        return null;
    }

    bool CheckAlbumByDateCacheValid(long qpId, string year, string month)
    {
        var key = CreateAlbumByDateCacheKey(qpId, year, month);
        // Fresh means the key holds a non-empty list whose first item was cached within
        // SECONDS_OUT_OF_DATE seconds; empty lists are never stored, so a month with no episodes
        // is requested again on each call.
        if (dictAlbumByDateCache.TryGetValue(key, out List<PsEpisodeSquare> list)
            && list != null && list.Count > 0)
        {
            TimeSpan ts = DateTime.Now - list[0].CachedTime();
            if (ts.TotalSeconds <= SECONDS_OUT_OF_DATE)
            {
                return true;
            }
        }
        return false;
    }

    string CreateAlbumByDateCacheKey(long qpId, string year, string month)
    {
        // Joins the three parts with underscores; a null year or month adds an empty segment,
        // since C# string concatenation treats null as empty.
        return qpId + "_" + year + "_" + month;
    }

    object QueryAlbumByDate(object param)
    {
        EppyTuple<long, string, string> queryParam = param as EppyTuple<long, string, string>;
        long qpId = queryParam.Item1;
        string year = queryParam.Item2;
        string month = queryParam.Item3;
        LOG($"QueryAlbumByDate qpId=[{qpId}], year=[{year}], month=[{month}]");

        List<PsEpisodeSquare> list = null; ;

        // Unlike the index path, nothing is merged: each successful fetch replaces the whole list
        // for its key.
        RequestAlbumByYear request = new RequestAlbumByYear(qpId.ToString(), year, month);
        int ret = request.Request();
        LOG($"QueryAlbumByDate ret=[{ret}]");
        // On a failed request list stays null and any earlier cache entry is kept; the request
        // code is returned either way.
        if (ret == (int)errorcode.NONE && request.Response() != null)
        {
            list = new List<PsEpisodeSquare>();
            foreach (EpisodeItem item in request.Response().data)
            {
                list.Add(new PsEpisodeSquare(item));
            }
            LOG($"QueryAlbumByDate count=[{list.Count}]");

            SaveAlbumByDateToCache(qpId, year, month, list);
        }

        return new EppyTuple<int, List<PsEpisodeSquare>>(ret, list);
    }

    /// <summary>
    /// QueryAlbumByDate passes its qpId as albumId, so the key matches the one
    /// CreateAlbumByDateCacheKey builds for reads. Empty or null lists are not stored.
    /// </summary>
    public void SaveAlbumByDateToCache(long albumId, string year, string month, List<PsEpisodeSquare> list)
    {
        if (ListUtil.IsEmpty(list))
            return;

        string key = CreateAlbumByDateCacheKey(albumId, year, month);
        if (dictAlbumByDateCache.ContainsKey(key))
        {
            dictAlbumByDateCache[key] = list;
        }
        else
        {
            dictAlbumByDateCache.Add(key, list);
        }
    }
    #endregion


    #region 根据专辑ID和分集ID查分集序号

    /// <summary>
    /// A cached order counts only when above 0. The callback gets QueryEpisodeOrder's last request
    /// code, not whether the episode was found, so NONE can still leave GetEpisodeOrder at 0.
    /// </summary>
    public void PrepareEpisodeOrder(uint token, PrepareDoneCallback callback, long albumId, long qpId)
    {
        bool cacheValid = CheckEpisodeOrderCacheValid(albumId, qpId);
        if (cacheValid)
        {
            if (callback != null)
                callback(token, (int)errorcode.NONE);
        }
        else
        {
            // 放在线程池执行网络请求，保证用到服务器数据也不会阻塞主线程
            Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> OnQueryEpisodeOrder = (VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) =>
            {
                LOG("PrepareEpisodeOrder:OnQueryEpisodeOrder");
                EppyTuple<int, int> ret = threadReturn as EppyTuple<int, int>;
                int val = ret == null ? (int)errorcode.INNER_ERROR : ret.Item1;
                if (callback != null)
                    callback(token, val);
            };

            EppyTuple<long, long> param = new EppyTuple<long, long>(albumId, qpId);
            VRServiceManager.
                GetThreadPoolManagerService().
                QueueUserTask(ThreadPoolType.TVAPI, QueryEpisodeOrder, OnQueryEpisodeOrder, "ProxyServer:PrepareEpisodeOrder", param);
        }
    }

    /// 是否已经缓存，如果没有缓存，返回值无意义，尽量先查询是否缓存，并调用Prepare方法查询
    public int GetEpisodeOrder(long albumId, long qpId)
    {
        // 0 doubles as not cached, since QueryEpisodeOrder numbers episodes from 1.
        if (dictEpisodeOrderCache.TryGetValue(albumId, out Dictionary<long, int> dictOrder)
            && dictOrder != null
            && dictOrder.TryGetValue(qpId, out int res))
        {
            return res;
        }

        return 0;
    }

    bool CheckEpisodeOrderCacheValid(long albumId, long qpId)
    {
        if (dictEpisodeOrderCache.TryGetValue(albumId, out Dictionary<long, int> dictOrder)
            && dictOrder != null
            && dictOrder.TryGetValue(qpId, out int res) && res > 0)
        {
            LOG("CheckEpisodeOrderCacheValid: cache hit, order=" + res);
            return true;
        }

        return false;
    }

    object QueryEpisodeOrder(object param)
    {
        EppyTuple<long, long> queryParam = param as EppyTuple<long, long>;
        long albumId = queryParam.Item1;
        long qpId = queryParam.Item2;

        // The per-album map is created on first use and filled in place as pages arrive, so later
        // calls resume paging from what it already holds.
        dictEpisodeOrderCache.TryGetValue(albumId, out Dictionary<long, int> dictOrder);
        if (dictOrder == null)
        {
            dictOrder = new Dictionary<long, int>();
            dictEpisodeOrderCache.Add(albumId, dictOrder);
        }

        // 每次循环请求pageSize条数据
        const int pageSize = 20;
        // Resumes after the full pages already mapped. Example: 45 mapped ids give pageNo 3 and a
        // starting order of 41; page 3 requests items 41-60 and overwrites the orders of ids
        // already present.
        int pageNo = dictOrder.Count / pageSize + 1;

        int ret = 0;
        int total;
        // Orders count from the first episode of the series, also when paging resumes.
        int order = (pageNo - 1) * pageSize + 1;
        int result = 0;
        // Loops until the target id is found, a page fails or is empty, or the pages cover total.
        // The target is matched per item but the loop test runs only after the page, so the rest
        // of that page is still mapped.
        while (result == 0)
        {
            RequestEpisodes request = new RequestEpisodes(albumId.ToString(), pageNo, pageSize);
            ret = request.Request();
            Episodes episodes = request.Response();

            LOG($"QueryEpisodeOrder: request complete, pageNo={pageNo}, ret={ret}");
            if (ret == (int)errorcode.NONE && episodes != null && ListUtil.IsNotEmpty(episodes.data))
            {
                total = episodes.total;
                LOG($"QueryEpisodeOrder: request success, result count={episodes.data.Count}, total={total}");

                foreach (EpisodeItem item in episodes.data)
                {
                    if (dictOrder.ContainsKey(item.qipuId))
                    {
                        dictOrder[item.qipuId] = order;
                    }
                    else
                    {
                        dictOrder.Add(item.qipuId, order);
                    }

                    if (item.qipuId == qpId)
                    {
                        LOG($"QueryEpisodeOrder: find target, order={order}, pageNo={pageNo}, albumId={albumId}, qpId={qpId}");
                        result = order;
                    }

                    order++;
                }
            }
            else
            {
                LOG($"QueryEpisodeOrder: result empty, pageNo={pageNo}, albumId={albumId}");
                break;
            }

            // Example: total 50 stops after page 3 (60 > 50); total 40 lets page 3 be requested,
            // and its empty response ends the loop.
            if (total > 0 && pageNo * pageSize > total)
            {
                LOG($"QueryEpisodeOrder: no more data, pageNo={pageNo}, total={total}");
                break;
            }

            pageNo++;
        }

        // Item1 is the last request's code, Item2 the found order, or 0 when the target was not
        // reached.
        return new EppyTuple<int, int>(ret, result);
    }

    #endregion


    #region 活动信息

    /// <summary>
    /// loadCache false skips the cache check and always fetches.
    /// </summary>
    public void PrepareIvrMeta(uint token, PrepareDoneCallback callback, long qpId, bool loadCache = true)
    {
        bool cacheValid = loadCache && CheckMetaCacheValid(qpId);
        if (cacheValid)
        {
            LOG($"PrepareIvrMeta: cache hit, qpId=[{qpId}]");
            if (callback != null)
                callback(token, (int)errorcode.NONE);
        }
        else
        {
            // 放在线程池执行网络请求，保证用到服务器数据也不会阻塞主线程
            Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> OnQueryMetaEnd = (VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object result) =>
            {
                LOG("PrepareIvrMeta:OnQueryMetaEnd");
                // The callback gets the request code mapped by QueryIvrMeta, or INNER_ERROR for
                // any other task result; the meta itself is read from the cache afterwards.
                EppyTuple<int, PsIvrMeta> ret = result as EppyTuple<int, PsIvrMeta>;
                int val = (int)errorcode.INNER_ERROR;
                if (ret != null)
                {
                    val = ret.Item1;
                }

                if (callback != null)
                    callback(token, val);
            };

            VRServiceManager.
                GetThreadPoolManagerService().
                QueueUserTask(ThreadPoolType.TVAPI, QueryIvrMeta, OnQueryMetaEnd, "ProxyServer:PrepareIvrMeta", qpId);
        }
    }

    /// <summary>
    /// Returns cached meta when fresh, otherwise the fetched meta; null covers every failure,
    /// including a successful call whose payload was not usable.
    /// </summary>
    public PsIvrMeta RequestIvrMetaSync(long qpId)
    {
        bool cacheValid = CheckMetaCacheValid(qpId);
        if (cacheValid)
        {
            return GetIvrMeta(qpId);
        }
        else
        {
            EppyTuple<int, PsIvrMeta> tuple = QueryIvrMeta(qpId) as EppyTuple<int, PsIvrMeta>;
            return tuple == null ? null : tuple.Item2;
        }
    }

    /// <summary>
    /// 只从缓存中拿数据
    /// </summary>
    bool CheckMetaCacheValid(long qpId)
    {
        // A missing entry is invalid; a present one is valid only while its own cached time is
        // within SECONDS_OUT_OF_DATE seconds.
        if (!_dictMetaCache.TryGetValue(qpId, out PsIvrMeta meta))
        {
            LOG("CheckMetaCacheValid::" + qpId);
            return false;
        }

        TimeSpan ts = DateTime.Now - meta.CachedTime();
        if (ts.TotalSeconds <= SECONDS_OUT_OF_DATE)
        {
            return true;
        }

        return false;
    }

    object QueryIvrMeta(object param)
    {
        // The unboxing cast needs a boxed long exactly; a boxed int would throw
        // InvalidCastException.
        long qpId = (long)param;

        PsIvrMeta lComIvrMeta = null;

        RequestIvrMetaEx request = new RequestIvrMetaEx(qpId.ToString());

        int ret = request.Request();
        // The service's code string is read before ret is checked, so it is also available on the
        // failure path.
        string code_s = request.Response() == null ? string.Empty : request.Response().code;

        if (ret == (int)errorcode.NONE)
        {
            if (request.Response() == null)
            {
                LOG("QueryIvrMeta: request success, request.GetData() is null");
                ret = (int)errorcode.INNER_ERROR;
            }
            else
            {
                IvrMetaInfo ivrMetaInfo = request.Response().data;
                LOG($"QueryIvrMeta: request success, code=[{code_s}], data=[{ivrMetaInfo}]");

                // Only a success code with data builds and caches meta; any other code leaves ret
                // at NONE with null meta, so a Prepare callback sees NONE with nothing cached.
                if (IvrApiConsts.IVR_API_SUCCESS.Equals(code_s) && ivrMetaInfo != null)
                {
                    lComIvrMeta = new PsIvrMeta();
                    lComIvrMeta.SetData(ivrMetaInfo);

                    SaveMetaToCache(lComIvrMeta);
                }
            }
        }
        else
        {
            LOGError($"QueryIvrMeta: ret=[{ret}], code=[{code_s}], qpId=[{qpId}]");
            // A not-order code becomes NOT_ORDER so callers can tell it apart from other failures;
            // every other failure keeps the request's own code.
            if (IvrApiConsts.IVR_API_NOT_ORDER.Equals(code_s))
            {
                ret = (int)errorcode.NOT_ORDER;
            }
        }

        return new EppyTuple<int, PsIvrMeta>(ret, lComIvrMeta);
    }
    #endregion
}
