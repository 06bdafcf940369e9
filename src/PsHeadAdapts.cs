/*
 * Caches a HeadadaptsBriefInfo list by reference with the local time SetData stored it, so later
 * changes to that list show through GetData. Before SetData, GetData is null and CachedTime is
 * DateTime.MinValue.
 */
using static ValleTra.DordatorVideo;
using System;
using System.Collections.Generic;

public class PsHeadAdapts
{
    private DateTime _cachedTime = new DateTime();
    private List<ValleTra.DordatorVideo.HeadadaptsBriefInfo> _data = null;

    public void SetData(List<ValleTra.DordatorVideo.HeadadaptsBriefInfo> data)
    {
        _data = data;
        _cachedTime = DateTime.Now;
    }

    public List<ValleTra.DordatorVideo.HeadadaptsBriefInfo> GetData()
    {
        return _data;
    }
    public DateTime CachedTime()
    {
        return _cachedTime;
    }
}
