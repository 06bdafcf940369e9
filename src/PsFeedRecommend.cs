/*
 * Caches one recommended feed card: the FeedBriefProto, its numeric and API card ids, and one
 * PsFeedBriefProto wrapper per data entry. Each wrapper gets the API card id as its pingback
 * theme. The changed flag starts false and is set or cleared only through MarkAsNew and NoChange.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static ValleTra.DordatorVideo;
using ValleTra;


public class PsFeedRecommend
{
    public DateTime _cachedTime;
    bool _changed;
    int _cardId;
    string _apiCardId;
    FeedBriefProto _proto;
    public List<PsFeedBriefProto> _feedContentList;
    public PsFeedRecommend(int cardId,string apiCardId, FeedBriefProto item)
    {
        _cachedTime = DateTime.Now;
        _cardId =  cardId;
        _apiCardId = apiCardId;
        _proto = item;
        _changed = false;
        // With no data the list stays null rather than empty.
        if (item.data != null)
        {
            _feedContentList = new List<PsFeedBriefProto>();
            for (int i = 0; i < item.data.Count; i++)
            {
                _feedContentList.Add(new PsFeedBriefProto(item, item.data[i], _apiCardId));
            }
        }
	}
	#region = Changed State =
	public bool changed
	{
		get{return _changed;}
	}
	
	public void MarkAsNew()
	{
		_changed = true;
	}
	
	public void NoChange()
	{
		_changed = false;
	}
	#endregion
	// -----------------------------
	public int CardId()
	{
		if (_proto != null)
			return _cardId;
		return -1;
	}
	
	public string ApiCardId()
	{
		if(_proto != null)
			return _apiCardId;
		return string.Empty;
	}
	
	public FeedBriefProto GetProto()
	{
		return _proto;
	}



}
