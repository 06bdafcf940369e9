/*
 * Keeps search keywords newest first, both in memory and in one storage file as a single
 * comma-joined line. The lone instance loads the file lazily through CheckCache on the first Save,
 * Delete or FindAll. After that it edits the list and rewrites the whole file. Save moves a
 * repeated keyword to the front instead of adding it twice. FindAll hands out the cached list
 * itself, so changes a caller makes to it show up in later calls.
 */
using System;
using System.Text;
using System.Collections.Generic;
using ValleTra;
using static ValleTra.DordatorVideo;

public class SearchHistoryStorage
{
	private const string TAG = "SearchHistoryStorage";
	private static SearchHistoryStorage instance = new SearchHistoryStorage();
	private const string DB_NAME = "SEARCH_HISTORY.DAT";
	private List<PsSearchHistory> _searchHistory;
	private string _dbPath;

	private SearchHistoryStorage()
	{
		_dbPath = StorageFileUtils.GetPath(DB_NAME);
		DordatorLog.LogDebug(TAG, "SearchHistoryStorage(): _dbPath=" + _dbPath);
	}

	public static SearchHistoryStorage Inst { get { return instance; } }

	public void Save(string keyword)
    {
        CheckCache();
		DordatorLog.LogDebug(TAG, "Save: keyword=" + keyword);
		// Removes an earlier copy without writing, so the single write below covers both steps.
		Delete(keyword, false);
		_searchHistory.Insert(0, new PsSearchHistory(keyword));
        string data = ListToDbData(_searchHistory);
		StorageFileUtils.Write(_dbPath, data, false);
		DordatorLog.LogDebug(TAG, "Save: after save, count=" + _searchHistory.Count);
    }

    public void Delete(string keyword)
    {
        Delete(keyword, true);
    }

    private void Delete(string keyword, bool writeToDb)
    {
        CheckCache();
		DordatorLog.LogDebug(TAG, "Delete: keyword=" + keyword);

		// Stops at the first match; Save keeps keywords unique, so there is at most one.
		for (int i = 0; i < _searchHistory.Count; i++)
		{
			PsSearchHistory search = _searchHistory[i];
			if (search.keyword == keyword)
			{
				_searchHistory.RemoveAt(i);
				DordatorLog.LogDebug(TAG, "Delete: existed, index=" + i);
				break;
			}
		}

		if (writeToDb)
		{
			// An emptied history removes the file rather than writing an empty line.
			if (_searchHistory.Count == 0)
			{
				StorageFileUtils.Delete(_dbPath);
			}
			else {
				string data = ListToDbData(_searchHistory);
				StorageFileUtils.Write(_dbPath, data, false);
			}
		}
    }

	private string ListToDbData(List<PsSearchHistory> list)
	{
		if (list == null || list.Count == 0)
		{
			return null;
		}

		StringBuilder str = new StringBuilder();
		foreach (PsSearchHistory search in list)
		{
			// Example: [b, a] builds ",b,a", and dropping the first character gives "b,a".
			str.Append(",").Append(search.keyword);
		}
		if (str.Length > 0)
		{
			str = str.Remove(0, 1);
		}

		return str.ToString();
	}

    /// <summary>
    /// 清空历史记录
    /// </summary>
    public void Clear()
    {
        if (_searchHistory != null)
        {
            _searchHistory.Clear();
        }
		// The file is deleted even if the cache was never loaded; the next CheckCache then finds
		// no file and starts empty.
		StorageFileUtils.Delete(_dbPath);
		DordatorLog.LogDebug(TAG, "Clear");
    }

    /// <summary>
    /// 获取所有历史记录
    /// </summary>
    public List<PsSearchHistory> FindAll()
    {
        CheckCache();
		DordatorLog.LogDebug(TAG, "FindAll: count=" + _searchHistory.Count);
        return _searchHistory;
    }
	
	private void CheckCache()
	{
		if (_searchHistory == null)
		{
			_searchHistory = new List<PsSearchHistory>();
			List<string> lines = StorageFileUtils.Read(_dbPath);
			if (lines != null && lines.Count > 0)
			{
				// Only the first line is read, matching the single line Save writes.
				string line = lines[0];
				string[] datas = line.Split(',');
				if (datas == null || datas.Length == 0)
				{
					return;
				}

				foreach (string data in datas)
				{
                    _searchHistory.Add(new PsSearchHistory(data));
				}
			}
			DordatorLog.LogDebug(TAG, "CheckCache: init DB, count=" + _searchHistory.Count);
		}
	}
}
