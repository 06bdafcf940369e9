/*
 * Caches one HeadAdaptData with the local time SetData last stored it; before any SetData, GetData
 * returns null and CachedTime returns DateTime.MinValue.
 */
using System;

public class PsHeadAdaptData
{
    private DateTime _cachedTime = new DateTime();
    private ValleTra.DordatorVideo.HeadAdaptData _data = null;

    public void SetData(ValleTra.DordatorVideo.HeadAdaptData data)
    {
        _data = data;
        _cachedTime = DateTime.Now;
    }

    public ValleTra.DordatorVideo.HeadAdaptData  GetData()
    {
        return _data;
    }
    public DateTime CachedTime()
    {
        return _cachedTime;
    }
}
