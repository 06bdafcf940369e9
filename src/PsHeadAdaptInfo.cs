/*
 * Caches one HeadadaptsInfo with the local time SetData last stored it; before any SetData,
 * GetData returns null and CachedTime returns DateTime.MinValue.
 */
using System;

public class PsHeadAdaptInfo
{
    private DateTime _cachedTime = new DateTime();
    private ValleTra.DordatorVideo.HeadadaptsInfo _data = null;

    public void SetData(ValleTra.DordatorVideo.HeadadaptsInfo data)
    {
        _data = data;
        _cachedTime = DateTime.Now;
    }

    public ValleTra.DordatorVideo.HeadadaptsInfo GetData()
    {
        return _data;
    }
    public DateTime CachedTime()
    {
        return _cachedTime;
    }
}
