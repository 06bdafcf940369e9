/*
 * Keeps in-memory caches for a playlist, keyword search results, hot words, search history, sport
 * tags and tagged sports lists, and fills each cache from paged server requests. Most Prepare*
 * methods check their cache first. On a miss they queue a Query* worker on the TVAPI thread pool.
 * The worker returns an EppyTuple holding a result code and data, and a completion delegate stores
 * the data and calls the PrepareDoneCallback with the caller's token and that code. Get* methods
 * only read the caches, so a caller runs the matching Prepare method and waits for its callback
 * before reading. Playlist and search loaders resume paging after the last cached server page
 * until start+count items are available, while sports lists are kept in separate started and
 * preview dictionaries keyed by tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Eppy;
using ValleTra;
using static ValleTra.DordatorVideo;
using UnityEngine;
using VRThreadPool;

public partial class ProxyServer : MonoBehaviour
{
	//------------------ Playlist ------------------
	private ValleTra.DordatorVideo.RequestPlayList _requestPlayList;
	private ValleTra.DordatorVideo.PlayList _playList;
	
	/// <summary>
	/// * If range exist, then return range data, else request server.
	/// * From Server:
	/// *      Range exsit? True Return : Request from Server and then check range again.
	/// * 
	/// * @param qipuId 
	/// * @param start Start index. the first is 0.
	/// * @param count The count of data you want to query from cache.
	/// * 
	/// * @return Playlist square who match the range condition.
	/// */
	private object QueryPlaylist(object param) 
	{
		LOG("QueryPlaylist");
		// The parameter must be an EppyTuple<long,int,int> of (qipuId, start, count); any other
		// type leaves t null and the next line throws.
		EppyTuple<long, int, int> t = param as EppyTuple<long, int, int>;
		long qipuId = t.Item1;
		int start = t.Item2;
		int count = t.Item3;

		// pl collects only the pages fetched by this call; an existing cache entry is combined
		// with it after the loop.
		PsPlaylist pl = new PsPlaylist(qipuId);
		// Without a cache entry, paging starts at page 1 and serverCount/serverMaxPage stay -1
		// until the first response supplies the total.
		int serverPageNo = 1;//{1..n}, and we request deserve page from server.
		int cachedCount = 0;//cached data count.
		int serverCount = -1;
		int serverMaxPage = -1;
		PsPlaylist playlist = null;
		if(_dictPlaylist.TryGetValue(qipuId, out playlist))
		{
			// Resumes on the page after the last one already cached.
			serverPageNo = playlist.serverPage + 1;
			cachedCount = playlist.ElementCount();
			serverCount = playlist.ServerElementCount();
			// Ceiling division: with a page size of 20, a total of 45 gives 3 pages and a total of
			// 40 gives 2.
			serverMaxPage = (serverCount % ProxyServer.SERVER_PAGE_SIZE == 0) ? (serverCount / ProxyServer.SERVER_PAGE_SIZE) : (serverCount / ProxyServer.SERVER_PAGE_SIZE + 1);
		}
		
		// sizeToGet is how many items beyond the cache are needed. For example, start 10, count 20
		// and 25 cached gives 30 - 25 = 5. It can be zero or negative, yet the loop below still
		// fetches one page before it checks.
		int reqCount = (start + count);
		int sizeToGet = reqCount - cachedCount;
		string log = string.Format("startServerPage=[{0}]serverTotal=[{1}]serverMaxPage=[{2}]requestCount=[{3}]deltaCount=[{4}]", serverPageNo, serverCount, serverMaxPage, reqCount, sizeToGet);
		LOG("QueryPlaylist:" + log);

		int result = 0;
		// This can only be true when a cache entry existed. If every server page is already
		// cached, the method returns code 5 with an empty pl and leaves the cache unchanged.
		if(serverMaxPage >= 0 && serverPageNo > serverMaxPage)
		{
			LOG("QueryPlaylist: Couldnot Start by page error");
			result = 5;
			return new EppyTuple<int, PsPlaylist>(result, pl);
		}
		//request until range data satisfied condition.
		while(true) 
		{
			ValleTra.DordatorVideo.RequestPlayList request = new ValleTra.DordatorVideo.RequestPlayList("" + qipuId, serverPageNo, "" + ProxyServer.SERVER_PAGE_SIZE, ValleTra.DordatorVideo.ModuleType.MODULE_ALL);
			result = request.Request();
			ValleTra.DordatorVideo.PlayList plResponse = request.Response();
			if (result == 0 && plResponse != null) 
			{
				// The total is taken from the first successful response only when no cache entry
				// supplied it.
				if(serverCount < 0)
				{
					serverCount = plResponse.total;
					serverMaxPage = (serverCount % ProxyServer.SERVER_PAGE_SIZE == 0) ? (serverCount / ProxyServer.SERVER_PAGE_SIZE) : (serverCount / ProxyServer.SERVER_PAGE_SIZE + 1);
					string initLog = string.Format("init serverTotal=[{0}]serverMaxPage=[{1}]", serverCount, serverMaxPage);
					LOG("QueryPlaylist:" + initLog);
				}
				pl.Append(serverPageNo, serverMaxPage, plResponse);
				LOG("QueryPlaylist:elementCount="+pl.ElementCount()+":page:"+serverPageNo);

				// On the last server page the counts are reconciled. deltaCount is how many items
				// the server should have beyond the cached ones. If more were fetched, pl is
				// trimmed with SetCount. If fewer were fetched, the server count is lowered to the
				// number that actually exists.
				if(serverPageNo == serverMaxPage)
				{
					int deltaCount = serverCount - cachedCount;
					int count2 = pl.ElementCount();
					if(count2 > deltaCount) 
					{
						LOG("QueryPlaylist: fix local count, local count=" + (pl.ElementCount() + cachedCount) + ", server count=" + serverCount + ", pageNo=" + serverPageNo);
						pl.SetCount(deltaCount);
					}
					else if(count2 < deltaCount)
					{
						LOG("QueryPlaylist: fix server count, local count=" + (pl.ElementCount() + cachedCount) + ", server count=" + serverCount + ", pageNo=" + serverPageNo);
						pl.FixServerCount(pl.ElementCount() + cachedCount);
					}
				}

				// The page number advances only after a successful response.
				serverPageNo++;
			}
			else
			{
				// A failed request leaves result nonzero, so the pages fetched in this call are
				// returned in pl but not stored in _dictPlaylist.
				LOGError("QueryPlaylist:Request Error:" + result);
				break;
			}
			// Because this test comes after a fetch, every call that passes the page check
			// requests at least one page.
			if(pl.ElementCount() >= sizeToGet)
			{
				LOG("QueryPlaylist:enough square");
				break;
			}
			else if(serverPageNo > serverMaxPage)
			{
				LOG("QueryPlaylist: Not enough but page error");
				break;
			}
		}

		// An existing entry is passed to pl.Eat and then pl replaces it, so the newly built object
		// becomes the cached entry.
		if(result == 0) 
		{
			PsPlaylist cached;
			if(_dictPlaylist.TryGetValue(pl.Id(), out cached))
			{
				pl.Eat(cached);
				_dictPlaylist[pl.Id()] = pl;
			}
			else
			{
				_dictPlaylist.Add(pl.Id(), pl);
			}
		}
		return new EppyTuple<int, PsPlaylist>(result, pl);
	}

	/// <summary>
	/// Reads only the cache and never requests data. Items are read from startIndex up to
	/// startIndex + min(count, ElementCount) and reading stops at the first null square. For
	/// example, startIndex 30, count 10 and 35 elements reads indices 30..39 until a null is
	/// returned. If no playlist is cached, the result is an empty list.
	/// </summary>
	public List<PsPlayListSquare> GetPlayListSquareList(long qipuId, int startIndex, int count) 
	{
		PsPlaylist playlist = GetPlaylist(qipuId);
		List<PsPlayListSquare> ps = new List<PsPlayListSquare>();
		if(playlist != null)
		{
			int maxCount = Math.Min(count, playlist.ElementCount());
			for(int i=startIndex; i<startIndex+maxCount; ++i)
			{
				PsPlayListSquare square = playlist.GetPlayListSquareAt(i);
				if(square == null)
					break;
				ps.Add(square);
			}
		}
		return ps;
	}

	public PsPlaylist GetPlaylist(long qipuId)
	{
		PsPlaylist playlist = null;
		if(_dictPlaylist.TryGetValue(qipuId, out playlist))
		{
			return playlist;
		}
		return null;
	}

	public void RemovePlaylist(long qipuId)
	{
		_dictPlaylist.Remove(qipuId);
	}

	public void RemoveAllPlaylist()
	{
		_dictPlaylist.Clear();
	}

	/// <summary>
	/// Returns the instance stored by Awake and is null until a ProxyServer component has run
	/// Awake.
	/// </summary>
	public static ProxyServer Inst {
		get {
			return _inst;
		}
	}

	private void Awake(){
		_inst = this; 
	}

	/// <summary>
	/// Gets the token, distinguish the async calls.
	/// </summary>
	/// <returns>The token.</returns>
	public uint GetToken()
	{
		// Each call returns one more than the previous call, so tokens let callbacks be matched to
		// their requests. The counter is a uint and wraps around in an unchecked context.
		uint curToken = ++_tokenInc;
		LOG("GetToken:"+curToken);
		return curToken;
	}

	/// <summary>
	/// All three log helpers tag messages with "UNITY" and prefix them with _logPrefix.
	/// </summary>
	private void LOG(string log)
	{
        DordatorLog.LogDebug("UNITY", string.Format("[{0}]{1}", _logPrefix, log));
    }

    private void LOGInfo(string log) {
        DordatorLog.LogInfo("UNITY", string.Format("[{0}]{1}", _logPrefix, log));
    }

    private void LOGError(string log) {
        DordatorLog.LogError("UNITY", string.Format("[{0}]{1}", _logPrefix, log), false);
    }

	//------------------ Search 影库搜索 ------------------
	
	/// <summary>
	/// Search with keywords
	/// * 
	/// * @param keyword 
	/// * @param start Search result start index. the first is 0.
	/// * @param count The count of data you want to query from cache.
	/// * 
	/// */
	/// </summary>
	public void PrepareSearch(uint token, PrepareDoneCallback callback, string keyword, int start, int count, SearchType type)
	{
		// The key combines keyword and tab type, so the same keyword on different tabs is cached
		// separately.
		string cacheKey = CreateSearchCacheKey(keyword, type);
		bool hit = CheckSearchResultCacheValid(cacheKey, start, count);
		// Age is checked only when the request starts at index 0, so later pages are served from
		// the cache however old it is. A stale entry is cleared in place and stays in _searchDict
		// until the fetch result replaces it.
		if (hit && start == 0) 
        {
			PsSearchResult result = GetSearchResult(keyword, type);
			if((DateTime.Now - result.CachedTime()).TotalSeconds > SECONDS_OUT_OF_DATE)
			{
				result.Clear();
				hit = false;
			}
		}
		if (hit) 
		{
			// On a hit the callback runs synchronously on the calling thread with code 0.
			LOG(string.Format("PrepareSearch: cache hit, keyword=[{0}], tabType=[{1}]", keyword, type));
			if (callback != null) {
				callback(token, 0);
			}
		}
		else
		{
			// ret defaults to 1 when the worker returns no tuple. On success the fetched result
			// absorbs the existing entry through Eat and replaces it. Only a brand-new key can
			// push the cache over its size limit, so eviction runs only in that branch.
			Action<ClientHandle, TaskStatus, object> result = delegate(ClientHandle handle, TaskStatus status, object threadReturn) 
			{
				LOG("PrepareSearch:OnSearchEnd");
				EppyTuple<int, PsSearchResult> tuple = threadReturn as EppyTuple<int, PsSearchResult>;
				int ret = 1;
				if (tuple != null) {
					ret = tuple.Item1;
					PsSearchResult rst = tuple.Item2;
					if (ret == 0 && rst != null) {
						PsSearchResult cached;
						if (_searchDict.TryGetValue(cacheKey, out cached))
						{
							rst.Eat(cached);
							_searchDict[cacheKey] = rst;
						}
						else
						{
							_searchDict.Add(cacheKey, rst);
							CleanCacheOverThreshold();
						}
					}
				}
				
				if (callback != null) {
					callback(token, ret);
				}
			};
			// SearchByKeyword runs on the worker and only reads _searchDict; storing its result
			// happens in the delegate above.
			SearchParams param = new SearchParams(keyword, start, count, type);
			VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, SearchByKeyword, result, "ProxyServer:PrepareSearch", param);
		}
		
		// The keyword is saved to history on every call, whether or not the cache was hit.
		_storageSearchHistory.Save(keyword);
	}

	private bool CheckSearchResultCacheValid(string cacheKey, int start, int count)
    {
		PsSearchResult result;
		if (!_searchDict.TryGetValue(cacheKey, out result))
        {
			LOG("CheckSearchResultCacheValid::" + cacheKey);
            return false;
        }
		// The range is inclusive, so start 0 and count 20 checks indices 0..19.
		int end = start + count - 1;
		return result.Contains(start, end);
				
	}

	private string CreateSearchCacheKey(string key, SearchType type)
    {
		// For example, keyword "abc" with a type whose ToString is "X" gives the key "abc_X".
		return key + "_" + type.ToString();
    }

	/// <summary>
	/// Each pass scans all entries and removes the one with the earliest CachedTime, repeating
	/// until the count is at most SEARCH_CACHE_MAX.
	/// </summary>
	private void CleanCacheOverThreshold() 
	{
		while (_searchDict.Count > SEARCH_CACHE_MAX)
		{
			DateTime maxValue = DateTime.MaxValue;
			string willRemoveKey = null;
			ICollection keys = _searchDict.Keys;
			foreach (string key in keys)
			{
				DateTime curValue = _searchDict[key].CachedTime();
				if(curValue < maxValue)
				{
					maxValue = curValue;
					willRemoveKey = key;
				}
			}
			_searchDict.Remove(willRemoveKey);
		}
	}

	private object SearchByKeyword(object param)
	{
		// The parameter must be a SearchParams, because the cast throws on any other type.
		SearchParams p = (SearchParams)param;
		string keyword = p.keyword;
		int start = p.start;
		int count = p.count;
		SearchType tabType = p.tabType;
        LOG(string.Format("SearchByKeyword: keyword={0}, start={1}, count={2}, tabType={3}", keyword, start, count, tabType));
		// Stays null until the first successful response, so a failed first request or an early
		// page check returns null data.
		PsSearchResult cachedResult = null;

		int serverPageNo = 1;//{1..n}, and we request deserve page from server.
		int cachedDataCount = 0;//cached data count.
		int serverCount = -1;
		int serverMaxPage = -1;

		PsSearchResult result2;
		// Only reads the cached entry to resume paging. Fetched pages go into a new PsSearchResult
		// that PrepareSearch's delegate merges.
		if (_searchDict.TryGetValue(CreateSearchCacheKey(keyword, tabType), out result2))
		{
            serverPageNo = result2.PageNo() + 1;
            cachedDataCount = result2.DataCount();
            serverCount = result2.ServerCount();
            serverMaxPage = (serverCount % ProxyServer.SERVER_PAGE_SIZE == 0) ? (serverCount / ProxyServer.SERVER_PAGE_SIZE) : (serverCount / ProxyServer.SERVER_PAGE_SIZE + 1);
		}
		
		int requestCount = start + count;
		int sizeToGet = requestCount - cachedDataCount;
		string log = string.Format("startServerPage=[{0}]serverTotal=[{1}]serverMaxPage=[{2}]requestCount=[{3}]deltaCount=[{4}]", serverPageNo, serverCount, serverMaxPage, requestCount, sizeToGet);
		LOG("SearchByKeyword:" + log);

		int result = 0;
		// Returns code 5 when every server page is already cached, mirroring QueryPlaylist.
		if(serverMaxPage >= 0 && serverPageNo > serverMaxPage)
		{
			LOG("SearchByKeyword: Couldnot Start by page error");
			result = 5;
			return new EppyTuple<int, PsSearchResult>(result, cachedResult);
		}
		//request until range data satisfied condition.
		while(true) 
		{
            RequestSearchEx request = new RequestSearchEx(keyword, serverPageNo, ProxyServer.SERVER_PAGE_SIZE, (int)tabType, 1);
			result = request.Request();
			Search search = request.Response();
			if(result == 0 && search != null) 
			{
				if(cachedResult == null)
					cachedResult = new PsSearchResult();
				if(serverCount < 0)
				{
					serverCount = search.total;
					serverMaxPage = (serverCount % ProxyServer.SERVER_PAGE_SIZE == 0) ? (serverCount / ProxyServer.SERVER_PAGE_SIZE) : (serverCount / ProxyServer.SERVER_PAGE_SIZE + 1);
					string initLog = string.Format("init serverTotal=[{0}]serverMaxPage=[{1}]", serverCount, serverMaxPage);
					LOG("SearchByKeyword:" + initLog);
				}
				cachedResult.Append(serverPageNo, search);
				LOG("SearchByKeyword: DataCount=" + cachedResult.DataCount() + ", startServerPage="+serverPageNo);
				
				// Same last-page reconciliation as in QueryPlaylist. Trimming or lowering the
				// server total keeps the cached count consistent with the server total.
				if(serverPageNo == serverMaxPage)
				{
					int deltaCount = serverCount - cachedDataCount;
					int count2 = cachedResult.DataCount();
					if(count2 > deltaCount) 
					{
						LOG("SearchByKeyword: fix local count, local count=" + (cachedResult.DataCount() + cachedDataCount) + ", server count=" + serverCount + ", pageNo=" + serverPageNo);
						cachedResult.SetCount(deltaCount);
					}
					else if(count2 < deltaCount)
					{
						LOG("SearchByKeyword: fix server count, local count=" + (cachedResult.DataCount() + cachedDataCount) + ", server count=" + serverCount + ", pageNo=" + serverPageNo);
						cachedResult.FixServerCount(cachedResult.DataCount() + cachedDataCount);
					}
				}

				serverPageNo++;
			}
			else
			{
				LOGError("SearchByKeyword:Request Error:" + result);
				break;
			}
			// cachedResult is non-null here because a failed request breaks out of the loop above.
			if(cachedResult.DataCount() >= sizeToGet)
			{
				LOG("SearchByKeyword:enough square");
				break;
			}
			else if(serverPageNo > serverMaxPage)
			{
				LOG("SearchByKeyword: Not enough but page error");
				break;
			}
		}
        
		return new EppyTuple<int, PsSearchResult>(result, cachedResult);
	}

	public PsSearchResult GetSearchResult(string keyword, SearchType tabType)
	{
		PsSearchResult result = null;
		if (_searchDict.TryGetValue(CreateSearchCacheKey(keyword, tabType), out result))
		{
			return result;
		}
		return null;
	}

	//------------------ HotWord 热搜词 ------------------
	public void PrepareHotWords(uint token, PrepareDoneCallback callback)
	{
		// A single PsHotWord object is the whole cache. It stays valid while its age is at most
		// SECONDS_OUT_OF_DATE.
		bool hit = CheckHotWordsCacheValid();
		if(hit)
        {
            LOG(string.Format("PrepareHotWords: cache hit, hotWords size=[{0}]", _hotWordsCache.Total()));
            if(callback!=null){
				callback(token, 0);
			}
		}
        else
		{
			// _hotWordsCache is replaced only on success, so a failed refresh keeps the previous,
			// stale object.
			Action<ClientHandle, TaskStatus, object> result = delegate(ClientHandle handle, TaskStatus status, object threadReturn) 
			{
				LOG("PrepareHotWords:OnQueryHotWordsEnd");
				EppyTuple<int, PsHotWord> tuple = threadReturn as EppyTuple<int, PsHotWord>;
				int ret = 1;
				if(tuple != null) {
					ret = tuple.Item1;
					if(ret == 0 && tuple.Item2 != null) 
					{
						_hotWordsCache = tuple.Item2;
					}
				}		
				
				if(callback!=null){
					callback(token, ret);
				}
			};
			VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QueryHotWords, result, "ProxyServer:PrepareHotWords", null);
		}
	}

	private bool CheckHotWordsCacheValid() 
	{
		if (_hotWordsCache == null) 
        {
			return false;
		}
		if((DateTime.Now - _hotWordsCache.CachedTime()).TotalSeconds<=SECONDS_OUT_OF_DATE)
        {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ignores param. The PsHotWord is built only when the request returns 0 with a response;
	/// otherwise the tuple carries null.
	/// </summary>
	private object QueryHotWords(object param)
	{
		RequestHotWords request = new RequestHotWords();
		int ret = request.Request();
		PsHotWord hotWord = null;
		if(ret == 0 && request.Response() != null)
		{
			hotWord = new PsHotWord(request.Response());
		}
		return new EppyTuple<int, PsHotWord>(ret, hotWord);
	}

	public List<HotWordsItem> GetHotWords() 
	{
		// Returns null until the first successful PrepareHotWords.
		return _hotWordsCache == null ? null : _hotWordsCache.GetData();
	}

	//------------------ Search History 搜索历史 ------------------
    public void PrepareSearchHistory(uint token, PrepareDoneCallback callback)
    {
        // There is no freshness check, so each call reloads history from storage on the worker.
        Action<ClientHandle, TaskStatus, object> result = delegate(ClientHandle handle, TaskStatus status, object threadReturn) 
        {
            LOG("PrepareSearchHistory:OnQuerySearchHistoryEnd");
            EppyTuple<int, List<PsSearchHistory>> tuple = threadReturn as EppyTuple<int, List<PsSearchHistory>>;
            int ret = 1;
            if (tuple != null) 
            {
                ret = tuple.Item1;
                if (ret == 0 && tuple.Item2 != null) 
                {
                    // The list is cleared and refilled in place, so a list reference obtained
                    // earlier from GetSearchHistory sees the new content.
                    _searchHistoryCache.Clear();
                    _searchHistoryCache.AddRange(tuple.Item2);
                }
            }

            if (callback != null) 
            {
                callback(token, ret);
            }
        };
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QuerySearchHistory, result, "ProxyServer:PrepareSearchHistory", null);
    }

    private object QuerySearchHistory(object param) 
    {
        // The result code is always 0 because the storage read returns no status.
        List<PsSearchHistory> rst = _storageSearchHistory.FindAll();
        return new EppyTuple<int, List<PsSearchHistory>>(0, rst);
    }

    public List<PsSearchHistory> GetSearchHistory()
    {
        // Returns the field itself, so the contents change when PrepareSearchHistory completes.
        return _searchHistoryCache;
    }

    public int DeleteSearchHistory(string keyword)
    {
        // Only storage is changed. _searchHistoryCache keeps the keyword until
        // PrepareSearchHistory runs again, and the method always returns 0.
        _storageSearchHistory.Delete(keyword);
        return 0;
    }

    public int ClearSearchHistory()
    {
        _storageSearchHistory.Clear();
        return 0;
    }

    public void PrepareSportTags(uint token, PrepareDoneCallback callback)
    {
        // Valid only when the tag list is non-empty and strictly younger than SECONDS_OUT_OF_DATE.
        bool hit = CheckSportTagsCacheValid();
        if(hit)
        {
            LOG("PrepareSportTags: cache hit");
            if(callback!=null){
				callback(token, 0);
			}
		}
        else
		{
			Action<ClientHandle, TaskStatus, object> result = delegate(ClientHandle handle, TaskStatus status, object threadReturn) 
			{
				LOG("PrepareSportTags:OnQueryEnd");
				EppyTuple<int, List<SportTagInfo>> tuple = threadReturn as EppyTuple<int, List<SportTagInfo>>;
				int ret = 1;
				if(tuple != null) 
                {
					ret = tuple.Item1;
					List<SportTagInfo> tags = tuple.Item2;
					// An empty or null tag list is not stored, but its result code is still passed
					// to the callback, so ret 0 can arrive with no tags cached.
					if(tags!= null && tags.Count>0) 
					{
						_sportTagsCache.SetData(tags);
					}
				}		
				
				if(callback!=null){
					callback(token, ret);
				}
			};
			VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QuerySportTags, result, "ProxyServer:PrepareSportTags", null);
		}
    }

    public List<SportTagInfo> GetSportTags() 
	{
		return _sportTagsCache.GetData();
	}

    /// <summary>
    /// Linear search by id. Returns null when tags are not loaded, when tagId is empty or when no
    /// tag matches.
    /// </summary>
    public SportTagInfo GetSportTag(string tagId) 
    {
        if (_sportTagsCache.GetData() == null || StringUtil.IsEmpty(tagId)) {
            return null;
        }
        foreach (SportTagInfo it in _sportTagsCache.GetData()) {
            if (it.id.Equals(tagId)) {
                return it;
            }
        }
        return null;
    }

    private bool CheckSportTagsCacheValid() 
	{
		if (ListUtil.IsEmpty(_sportTagsCache.GetData())) 
        {
			return false;
		}
		if((DateTime.Now - _sportTagsCache.CachedTime()).TotalSeconds < SECONDS_OUT_OF_DATE)
        {
			return true;
		}
		return false;
	}

	private object QuerySportTags(object param)
	{
        LOG("QuerySportTags");
        RequestSportTags request = new RequestSportTags();
		int ret = request.Request();
        SportTags response = request.Response();
        LOG(string.Format("QuerySportTags: on post request, ret={0}, count={1}", ret, response == null || response.data == null ? -1 : response.data.Count));
        List<SportTagInfo> tags = null;
		if(ret == 0 && response != null)
		{
			tags = response.data;
		}
		return new EppyTuple<int, List< SportTagInfo>>(ret, tags);
	}

	/// <summary>
	/// The Started and Preview wrappers differ only in the preview flag, which selects the started
	/// or preview dictionary.
	/// </summary>
	public void PrepareSportStarted(uint token, PrepareDoneCallback callback, string tagId, int pageNo, int pageSize) 
	{
		PrepareSportsByTag(token, callback, tagId, pageNo, pageSize, false);
	}

	public List<PsSportSquare> GetSportStarted(string tagId, int pageNo, int pageSize)
	{
		return GetSportsByTag(tagId, pageNo, pageSize, false);
	}

    public int GetSportStartedCount(string tagId) 
    {
        return GetSportsCountByTag(tagId, false);
    }

	public void PrepareSportPreview(uint token, PrepareDoneCallback callback, string tagId, int pageNo, int pageSize) 
	{
		PrepareSportsByTag(token, callback, tagId, pageNo, pageSize, true);
	}

	public List<PsSportSquare> GetSportPreview(string tagId, int pageNo, int pageSize)
	{
		return GetSportsByTag(tagId, pageNo, pageSize, true);
	}

    public int GetSportPreviewCount(string tagId) 
    {
        return GetSportsCountByTag(tagId, true);
    }
	
	public void PrepareSportsByTag(uint token, PrepareDoneCallback callback, string tagId, int pageNo, int pageSize, bool preview) 
	{
        LOG(string.Format("PrepareSportsByTag: tagId={0}, pageNo={1}, pageSize={2}, preview={3}", tagId, pageNo, pageSize, preview));
        // A zero page number or page size is rejected synchronously with code 3 and nothing is
        // queued.
        if (pageNo == 0 || pageSize == 0) {
            LOGError(string.Format("PrepareSportsByTag: pageNo or pageSize cannot be zero, pageNo={0}, pageSize={1}", pageNo, pageSize));
            if (callback != null) {
                callback(token, 3);
            }
            return;
        }

        // The tag id is normalized to its cache key before every lookup, so invalid ids share the
        // TAG_ALL entry.
        tagId = GetSportCacheKey(tagId);
        bool expired;
        bool hit = CheckSportsCache(tagId, pageNo, pageSize, preview, out expired);
        if (hit) {
            // An expired hit reports 700002 and removes the entry. The data is not refreshed, so
            // the caller must call Prepare again to reload it.
            int ret = expired ? 700002 : 0;
            LOG("PrepareSportsByTag: cache hit! expired=" + expired);
            if (expired) {
                RemoveSportCache(tagId, preview);
            }
            if (callback != null) {
                callback(token, ret);
            }
        }
        else
        {
			// The delegate only forwards the result code, because QuerySport writes the caches
			// itself on the worker.
			Action<ClientHandle, TaskStatus, object> result = delegate(ClientHandle handle, TaskStatus status, object threadReturn) 
			{
                EppyTuple<int, PsSport> tuple = threadReturn as EppyTuple<int, PsSport>;
				int ret = 1;
				if(tuple != null) 
                {
					ret = tuple.Item1;
				}
				LOG("PrepareSportsByTag:OnQueryEnd, ret=" + ret);
				if(callback != null)
				{
					callback(token, ret);
				}
			};
			var param = new SportParam(pageNo, pageSize, tagId, preview);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QuerySport, result, "ProxyServer:PrepareSportsByTag", param);
		}
	}

    public int GetSportsCountByTag(string tagId, bool preview) 
    {
        tagId = GetSportCacheKey(tagId);
        PsSport item;
        if (!GetSportCache(preview).TryGetValue(tagId, out item))
        {
            LOG("GetSportsByTag: PsSport NotExist:" + tagId);
            return 0;
        }
		// Counts every cached item for the tag, not just one page.
		return item.Data.Count;
    }

	public List<PsSportSquare> GetSportsByTag(string tagId, int pageNo, int pageSize, bool preview)
    {
        tagId = GetSportCacheKey(tagId);
        PsSport item;
        if (!GetSportCache(preview).TryGetValue(tagId, out item))
        {
            LOG("GetSportsByTag: PsSport NotExist:" + tagId);
            return null;
        }
		// Returns null when the tag has no cache entry; paging within the entry is done by
		// GetRangeByPage.
		return item.GetRangeByPage(pageNo, pageSize);
    }

    private static string GetSportCacheKey(string tagId) {
        // Maps an id that StringUtil rejects to the shared TAG_ALL key.
        return StringUtil.IsNotValid(tagId) ? TAG_ALL : tagId;
    }

    private static string GetSportRawTagId(string tagId) {
        // Reverses the mapping for requests: TAG_ALL or null becomes an empty tag id.
        return tagId == null || TAG_ALL.Equals(tagId) ? string.Empty : tagId;
    }

    private Dictionary<string, PsSport> GetSportCache(bool preview) 
    {
        return preview ? _dictSportPreviewCache : _dictSportStartedCache;
    }

    private void RemoveSportCache(string tagId, bool preview) 
    {
        var cache = GetSportCache(preview);
        if (cache.ContainsKey(tagId)) {
            cache.Remove(tagId);
        }
    }

    private bool CheckSportsCache(string tagId, int pageNo, int pageSize, bool preview, out bool expired) {
        // expired starts as true, so every miss also reports expired.
        expired = true;
        LOG(string.Format("CheckSportItemsCache: tagId={0}, pageNo={1}, pageSize={2}", tagId, pageNo, pageSize));
        var cache = GetSportCache(preview);
        PsSport item;
        if (!cache.TryGetValue(tagId, out item)) {
            LOG("CheckSportItemsCache: PsSport NotExist:" + tagId);
            return false;
        }
        var list = item.GetRangeByPage(pageNo, pageSize);
        // A cached tag counts as a hit only if the requested page has items.
        if (ListUtil.IsEmpty(list)) {
            return false;
        }

        var delta = DateTime.Now - item.CachedTime;
        // Sports lists use the SECONDS_OUT_OF_DATE_MEDIUM limit instead of SECONDS_OUT_OF_DATE.
        expired = delta.TotalSeconds > SECONDS_OUT_OF_DATE_MEDIUM;
        LOG("CheckSportItemsCache: existed, expired: " + expired);
            
        return true;
    }

	private object QuerySport(object param)
    {
        // The parameter must be a SportParam, because the cast throws on any other type.
        SportParam p = (SportParam)param;
		string tagId = p.tagId;
		int pageNo = p.pageNo;
        int pageSize = p.pageSize;
        bool preview = p.preview;
        // A request for page 1 always fetches server page 1 again first. That refreshes the
        // requested kind and fills both caches before paging continues.
        if(pageNo == 1) 
        {
            int ret = QuerySportFirstPage(tagId, pageNo, preview);
            if(ret != 0) 
            {
                return new EppyTuple<int, PsSport>(ret, null);
            }
        }
        return QuerySportsByTag(tagId, pageNo, pageSize, preview);
    }

	private int QuerySportFirstPage(string tagId, int pageNo, bool preview)
	{
        int ret;
        // ret carries the request status. A null list can mean either an error or an empty page,
        // and only ret tells them apart.
        var list = QuerySportByPage(tagId, pageNo, out ret);
        LOG(string.Format("QuerySportFirstPage: tagId=[{0}], pageNo=[{1}], preview=[{2}], ret=[{3}]", tagId, pageNo, preview, ret));
        if (ret != 0) 
        {
            return ret;
        }

        // 已开始的
        var arrayStarted = new List<SportItem>();
        // 未开始的
        var arrayPreview = new List<SportItem>();
        if(list != null) 
        {
            foreach (var it in list) 
            {
                // Items with state "0" go to the preview list; every other state, null included,
                // goes to started.
                if ("0".Equals(it.state)) {
                    arrayPreview.Add(it);
                }
                else {
                    arrayStarted.Add(it);
                }
            }
            RebuildSportData(arrayStarted, false);
            RebuildSportData(arrayPreview, true);
        }
        
        // Only the requested kind is overwritten when an entry already exists. The other kind's
        // cache gets page 1 only if it has no entry yet. If the page came back empty, empty lists
        // are stored.
        AddSportFirstPageToCache(_dictSportStartedCache, tagId, arrayStarted, !preview);
        AddSportFirstPageToCache(_dictSportPreviewCache, tagId, arrayPreview, preview);

		return ret;
	}

    /// <summary>
    /// A new entry is built outside the lock and then inserted under _sportLocker. An existing
    /// entry is cleared and refilled only when clearIfExisted is true.
    /// </summary>
    private void AddSportFirstPageToCache(Dictionary<string, PsSport> cache, string tagId, List<SportItem> list, bool clearIfExisted) {
        PsSport item;
        if (!cache.TryGetValue(tagId, out item))
        {
            item = new PsSport();
            item.Append(1, list);
            lock (_sportLocker) {
                if (cache.ContainsKey(tagId)) {
                    cache[tagId] = item;
                } else {
                    cache.Add(tagId, item);
                }
            } 
        }
        else if (clearIfExisted) 
        {
            item.Clear();
            item.Append(1, list);
        }
    }

    private List<SportItem> QuerySportByPage(string tagId, int pageNo, out int ret) 
    {
        LOG(string.Format("QuerySportsByTag: tagId=[{0}], pageNo=[{1}]", tagId, pageNo));
        // Requests always use the raw tag id, so the TAG_ALL key goes to the server as an empty
        // id.
        string realTagId = GetSportRawTagId(tagId);
        var request = new RequestSportsByTagId(pageNo, realTagId);
        ret = request.Request();
        var response = request.Response();
        if (ret != 0) {
            LOGError("QuerySportByPage: Request Error:" + ret);
            return null;
        }
        if (response == null || ListUtil.IsEmpty(response.data)) 
        {
            LOG(string.Format("QuerySportByPage: no more data, current serverPageNo={0}", pageNo));
            return null;
        }
        return response.data;
    }

    private static int GetNextPageNo(int pageNo, bool preview) {
        //  预告视频第一个播单的数据为1, 往后翻页越来越大
        // 往期精彩第一个播单的数据为-1, 往返翻页, 数据越来越小.
        if (preview) {
            return pageNo + 1;
        } else {
            // Preview pages run 1, 2, 3 and started pages run 1, -1, -2, -3. For example,
            // GetNextPageNo(1, false) is -1 and GetNextPageNo(-1, false) is -2.
            return pageNo == 1 ? -1 : pageNo - 1;
        }
    }

    private object QuerySportsByTag(string tagId, int pageNo, int pageSize, bool preview)
    {
        string strLog = preview ? "QuerySportsPreviewByTag" : "QuerySportsStartedByTag";
        LOG(string.Format("{0}: tagId={1}, pageNo={2}, pageSize={3}, preview={4}", strLog, tagId, pageNo, pageSize, preview));
        var cache = GetSportCache(preview);
        PsSport f;
        // The entry is normally created by QuerySportFirstPage. Without one the method returns
        // code 1.
        cache.TryGetValue(tagId, out f);

        if (f == null) {
            LOGError(strLog + ": sport is null");
            return new EppyTuple<int, PsSport>(1, null);
        }

        // Resumes with the server page after the last appended one, f.PageNo.
        int currPageNo = GetNextPageNo(f.PageNo, preview);
        int cachedCount = f.Data.Count;
        // At least SPORT_PAGE_SIZE items are targeted. For example, pageNo 2 and pageSize 10 need
        // 20 items, or SPORT_PAGE_SIZE if that is larger.
        int requestCount = Math.Max(pageNo * pageSize, SPORT_PAGE_SIZE);
        if (cachedCount >= requestCount) {
            LOG(string.Format("{0}: enough data, return, cachedCount={1}, requestCount={2}", strLog, cachedCount, requestCount));
            return new EppyTuple<int, PsSport>(0, f);
        }

        LOG(string.Format("{0}: serverPageNo=[{1}], cachedCount=[{2}], requestCount=[{3}]", strLog, currPageNo, cachedCount, requestCount));
        // LoadComplete records that an earlier empty page ended the list, so no further requests
        // are made.
        if (f.LoadComplete) {
            LOG(string.Format("{0}: all data has loaded, return, serverPageNo=[{1}], count=[{2}]", strLog, f.PageNo, f.Data.Count));
            return new EppyTuple<int, PsSport>(0, f);
        }

        int ret;
        while (true)
        {
            var list = QuerySportByPage(tagId, currPageNo, out ret);
            if (ret != 0) {
                LOGError(strLog + ": Request Error:" + ret);
                break;
            }

            // Filtering happens before the empty check. A started page whose items are all
            // filtered out therefore marks the tag LoadComplete.
            RebuildSportData(list, preview);
            if(ListUtil.IsEmpty(list))
            {
                f.LoadComplete = true;
                LOG(string.Format("{0}: no more data, current serverPageNo={1}", strLog, currPageNo));
                break;
            }

            f.Append(currPageNo, list);
            if (f.Data.Count >= requestCount)
            {
                LOG(string.Format("{0}: enough data, current serverPageNo={1}", strLog, currPageNo));
                break;
            }
            currPageNo = GetNextPageNo(currPageNo, preview);
        }

        // ret is 0 on success. On a request error, the error code is returned together with the
        // data appended so far.
        return new EppyTuple<int, PsSport>(ret, f);
    }

    /// <summary>
    /// Preview lists keep the server order. Started lists are reversed and then keep only "match"
    /// items whose playtime falls between 100 days before today and 366 days after the start of
    /// today.
    /// </summary>
    private void RebuildSportData(List<SportItem> list, bool preview)
    {
        if (ListUtil.IsEmpty(list)) 
        {
            return;
        }
        // 预告
        if (preview) 
        {
            // 排序按照接口返回的顺序来的, 不需要再处理
        }
        // 精彩
        else 
        {
            // 排序
            list.Reverse();

            long start = DateUtil.BeginOfToday.AddDays(-100).Ticks;
            long end = DateUtil.BeginOfToday.AddDays(366).Ticks;
            // The loop runs from the end so that RemoveAt does not shift items that have not been
            // checked yet.
            for (int i = list.Count - 1; i >= 0; i--) {
                if ("match".Equals(list[i].displayModel) && BetweenSportDuration(list[i], start, end)) {
                    continue;
                }
                list.RemoveAt(i);
            }
        }
    }

    private bool BetweenSportDuration(SportItem sport, long start, long end)
    {
        DateTime time;
        // A playtime that does not parse with this exact format returns false, so that item is
        // dropped. Both range bounds are inclusive.
        if(DateUtil.TryParse(sport.playtime, "yyyy-MM-dd mm:ss", out time))
        {
            return time.Ticks >= start && !(time.Ticks > end);
        }
        return false;
    }
}
