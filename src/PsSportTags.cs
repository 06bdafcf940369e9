/*
 * Caches a list of sport tags with the time it was set.
 */
using System;
using System.Collections.Generic;

using static ValleTra.DordatorVideo;

public class PsSportTags
{
	private DateTime _cachedTime;
	private List<SportTagInfo> _data;

	public void SetData(List<SportTagInfo> tags)
	{
		_data = tags;
		_cachedTime = DateTime.Now;
	}

	public List<SportTagInfo> GetData()
	{
		return _data;
	}

	public DateTime CachedTime()
	{
		return _cachedTime;
	}

	public int Total()
	{
		// Total is 0 before SetData or after setting null.
		return _data == null ? 0 : _data.Count;
	}
}
