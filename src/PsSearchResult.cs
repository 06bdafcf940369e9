/*
 * Accumulates paged search results as PsSearchSquare items, along with the last server page, the
 * server-reported total and the time of the last append. Pages are appended as they arrive, and
 * another result's items can be put in front. The list can be truncated to a count or emptied.
 * Clear resets the page number, which changes how the next append behaves.
 */
using System;
using System.Collections.Generic;
using ValleTra;
using static ValleTra.DordatorVideo;
using UnityEngine;

public class PsSearchResult
{

    public PsSearchResult()
    {

    }

    public DateTime CachedTime()
    {
        return _cachedTime;
    }

    public int PageNo()
    {
        return _pageNo;
    }

    public int ServerCount()
    {
        return _serverTotal;
    }

    public int DataCount()
    {
        return _data == null ? 0 : _data.Count;
    }

    public List<PsSearchSquare> Data()
    {
        return _data;
    }

    public bool Contains(int start, int end)
    {
        int serverCount = ServerCount();
        // Clamps the requested end to the last index the server has; for example, serverCount 10
        // and end 15 gives end 9, so a short final page still counts as loaded.
        if (serverCount > 0 && serverCount - 1 < end) {
            end = serverCount - 1;
        }

        int dataCount = DataCount();
        if (start >= 0 && start <= end && end < dataCount)
        {
            return true;
        }

        return false;
    }

    public void Append(int serverPage, Search data)
    {
        _cachedTime = DateTime.Now;
        _serverTotal = data.total;

        if (_data == null)
        {
            _data = new List<PsSearchSquare>();
        }

        // If the recorded page is still 0 and a page above 0 arrives, any items already held are
        // dropped before the new ones are added.
        if (_pageNo == 0 && serverPage > 0)
        {
            _data.Clear();
        }

        _pageNo = serverPage;

        if (data.data != null)
        {
            foreach (SearchItem s in data.data)
            {
                _data.Add(new PsSearchSquare(s));
            }
        }
    }

    public void FixServerCount(int count)
    {
        _serverTotal = count;
    }

    public void Eat(PsSearchResult result)
    {
        if (_data != null && result != null && result.DataCount() > 0)
        {
            // The other result's items end up ahead of this one's.
            _data.InsertRange(0, result.Data());
        }
    }

    public void SetCount(int cnt)
    {
        if (_data == null)
        {
            return;
        }

        int c = _data.Count;

        if (c > cnt)
        {
            _data.RemoveRange(cnt, c - cnt);
        }
    }

    public void Clear()
    {
        _pageNo = 0;
        if (_data != null)
        {
            _data.Clear();
        }
    }

    private int _pageNo = 0;
    private DateTime _cachedTime;
    private int _serverTotal;
    private List<PsSearchSquare> _data;
}
