/*
 * Wraps the item list from a HotWords response and records the local time it was captured.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValleTra;
using static ValleTra.DordatorVideo;
public class PsHotWord
{
    public PsHotWord(HotWords hotWords)
    {
        _data = hotWords.data;
        // Set once here and never refreshed.
        _cachedTime = DateTime.Now;
    }

    public List<HotWordsItem> GetData()
    {
        return _data;
    }

    public DateTime CachedTime()
    {
        return _cachedTime;
    }
    public int Total()
    {
        return _data == null ? 0 : _data.Count;
    }

    private DateTime _cachedTime;

    private List<HotWordsItem> _data;
}
