/*
 * Wraps an up/down vote item with its creation time; Like and Unlike add to the up and down totals
 * in place.
 */
using System;

using static ValleTra.DordatorVideo;

/// <summary>
/// Description: 点赞数
/// </summary>
public class PsLikeCount
{
	private DateTime _cachedTime;
	private UpDownQudbItem _data;

	public PsLikeCount(){}

	public PsLikeCount(UpDownQudbItem data)
	{
		_data = data;
		_cachedTime = DateTime.Now;
	}

	public DateTime CachedTime()
	{
		return _cachedTime;
	}

	public void Like(int count)
	{
		// Zero or negative counts are ignored, so the totals only grow.
		if (count > 0)
		{
			_data.up += count;
		}
	}

	public void Unlike(int count)
	{
		if (count > 0)
		{
			_data.down += count;
		}
	}

	public int LikeCount()
	{
		// Without an item, both counts read as 0.
		return _data != null ? _data.up : 0;
	}

	public int UnlikeCount()
	{
		return _data != null ? _data.down : 0;
	}

	public UpDownQudbItem GetData()
	{
		return _data;
	}
}
