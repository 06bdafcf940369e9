/*
 * Keeps a hot-display type and count with the time they were last set; SetData, also used by the
 * constructor, updates all three together.
 */
using System;
using ValleTra;
using UnityEngine;

[Serializable]
public class PsHotDisplay
{
	[SerializeField] private HotDisplayType _displayType;
	[SerializeField] private Int64 _count;
	/// <summary>
	/// Has no SerializeField, so Unity's serializer skips it and a deserialized copy carries the
	/// default time.
	/// </summary>
	private DateTime _cachedTime;

	public PsHotDisplay(HotDisplayType displayType, Int64 count)
	{
        SetData(displayType, count);
	}

	public void SetData(HotDisplayType displayType, Int64 count)
	{
		_displayType = displayType;
		_count = count;
		_cachedTime = DateTime.Now;
	}

	public HotDisplayType GetDisplayType()
	{
		return _displayType;
	}

	public Int64 GetCount()
	{
		return _count;
	}

	public DateTime CachedTime()
	{
		return _cachedTime;
	}
}
