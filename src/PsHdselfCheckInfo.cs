/*
 * Caches one HDSelfCheckInfo with the local time SetData last stored it; before any SetData,
 * GetData returns null and CachedTime returns DateTime.MinValue.
 */
using System;

public class PsHdselfCheckInfo
{
    private DateTime _cachedTime = new DateTime();
    private ValleTra.DordatorVideo.HDSelfCheckInfo _data = null;

    public void SetData(ValleTra.DordatorVideo.HDSelfCheckInfo data)
    {
        _data = data;
        _cachedTime = DateTime.Now;
    }

    public ValleTra.DordatorVideo.HDSelfCheckInfo GetData()
    {
        return _data;
    }
    public DateTime CachedTime()
    {
        return _cachedTime;
    }
}
