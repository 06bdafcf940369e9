/*
 * Holds sport list paging. SportParam bundles the request values, and PsSport collects SportItem
 * pages as PsSportSquare entries in load order. Page 1 restarts the list and later pages append to
 * it. GetRange serves a slice only when all of it is loaded, or when LoadComplete says no more
 * data will come.
 */
using System;
using System.Collections.Generic;

using static ValleTra.DordatorVideo;

/// <summary>
/// Description: 体育相关参数
/// </summary>
internal struct SportParam
{
	public int pageNo;
	public int pageSize;
	public string tagId;
	public bool preview;

	public SportParam(int pageNo, int pageSize, string tagId, bool preview)
	{
		this.pageNo = pageNo;
		this.pageSize = pageSize;
		this.tagId = tagId;
		this.preview = preview;
	}
}

/// <summary>
/// Description: 体育分页数据
/// </summary>
public class PsSport
{
	/// <summary>
	/// 已加载的页码
	/// </summary>
	public int PageNo;
	/// <summary>
	/// 所有数据是否加载完成.
	/// </summary>
	public bool LoadComplete;
	/// <summary>
	/// 上次缓存时间
	/// </summary>
	public DateTime CachedTime;
	public List<PsSportSquare> Data = new List<PsSportSquare>();

	/// <summary>
	/// 向列表添加数据。
	/// </summary>
	/// <param name="pageNo">当前已加载的页码</param>
	/// <param name="data">数据</param>
	public void Append(int pageNo, List<SportItem> data)
	{
		// Page 1 clears earlier data and restamps CachedTime; later pages keep both.
		if (pageNo == 1)
		{
			Data.Clear();
			CachedTime = DateTime.Now;
		}

		// A null page still advances PageNo.
		if (data != null)
		{
			foreach (SportItem item in data)
			{
				Data.Add(new PsSportSquare(item));
			}			
		}		

		PageNo = pageNo;
	}

	public List<PsSportSquare> GetRangeByPage(int pageNo, int pageSize)
	{
		// Example: page 3 with size 10 starts at 20.
		int start = (pageNo - 1) * pageSize;		
		return GetRange(start, pageSize);
	}

	public List<PsSportSquare> GetRange(int start, int count)
	{
		int listSize = Data.Count;
		if (start < 0 || start >= listSize)
		{
			return null;
		}

		int end = start + count - 1;
		// Example: 25 items, start 20 and count 10 give end 29. With LoadComplete the slice
		// shrinks to items 20 to 24; otherwise null asks for more pages.
		if (end >= listSize)
		{
			if (LoadComplete)
			{
				end = listSize - 1;
			}
			else {
				return null;
			}
		}

		return Data.GetRange(start, end - start + 1);
	}

	public void Clear()
	{
		// Resets paging but leaves CachedTime as it was.
		PageNo = 0;
		LoadComplete = false;
		Data.Clear();			
	}
}
