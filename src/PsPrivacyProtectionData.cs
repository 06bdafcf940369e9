/*
 * Caches one PrivacyProtectionData with the local time SetData last stored it; before any SetData,
 * GetData returns null and CachedTime returns DateTime.MinValue.
 */
using System;

public class PsPrivacyProtectionData
{
    private DateTime _cachedTime = new DateTime();
    private ValleTra.DordatorVideo.PrivacyProtectionData _data = null;

    public void SetData(ValleTra.DordatorVideo.PrivacyProtectionData data)
    {
        _data = data;
        _cachedTime = DateTime.Now;
    }

    public ValleTra.DordatorVideo.PrivacyProtectionData GetData()
    {
        return _data;
    }
    public DateTime CachedTime()
    {
        return _cachedTime;
    }
}
