/*
 * Holds a person's id, name and picture. The id, name and picture fields are serialized so the
 * record survives a JsonUtility round trip, while the source PeopleInfo and the cache time live
 * only in memory and are set by SetData.
 */
using System;
using UnityEngine;
using static ValleTra.DordatorVideo;

[Serializable]
public class PsPersonInfo
{
    [SerializeField] private string _id;
    [SerializeField] private string name;
    [SerializeField] private string pic;
    private PeopleInfo _data;
    private DateTime _cachedTime;

    public PsPersonInfo(string id, PeopleInfo data)
    {
        SetData(id, data);
    }
    
    public string GetId()
    {
        return _id;
    }

    public string Name()
    {
        return name;
    }

    public string Pic()
    {
        return pic;
    }

    /// <summary>
    /// Inserts _80_80 before the extension, e.g. "p/a.jpg" becomes "p/a_80_80.jpg". pic must
    /// contain a '.', and Replace acts on every occurrence of the part before the extension.
    /// </summary>
    public string PicPortrait()
    {
        string result = string.Empty;
        if (string.IsNullOrEmpty(pic))
        {
            return result;
        }
        result = pic.Substring(0, pic.LastIndexOf('.'));
        result = pic.Replace(result, result + "_80_80");

        return result;
    }

    public void SetData(string id, PeopleInfo data)
    {
        _id = id;
        _data = data;
        if (data != null)
        {
            name = data.name;
            pic = data.pic;
        }
        _cachedTime = DateTime.Now;
    }

    public PeopleInfo GetData()
    {
        return _data;
    }

    public DateTime CachedTime()
    {
        return _cachedTime;
    }
}
