using System;

/// <summary>
/// Cache holder for headset adapt data. The time stays MinValue until data is set.
/// </summary>
public class PsHeadAdaptData
{
    private DateTime _cachedTime = new DateTime();
    private ValleTra.DordatorVideo.HeadadaptData _data = null;

    public void SetData(ValleTra.DordatorVideo.HeadadaptData data)
    {
        _data = data;
        _cachedTime = DateTime.Now;
    }

    public ValleTra.DordatorVideo.HeadadaptData  GetData()
    {
        return _data;
    }
    public DateTime CachedTime()
    {
        return _cachedTime;
    }
}
