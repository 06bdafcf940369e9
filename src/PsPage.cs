/*
 * Wraps one PageIndexItem from the server and tracks whether it differs from a previously cached
 * copy. Compare checks the page's own fields, then each card in order down to its background, and
 * calls MarkAsNew on any difference. It never clears the flag, so NoChange has to be called
 * separately. Getters return -1, an empty string or null when there is no item. GetCacheDuration
 * asks ProxyServer for the PsCard behind each listed card to find the shortest lifetime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static ValleTra.DordatorVideo;
using ValleTra;

public class PsPage
{
    public DateTime _cachedTime;
    bool _changed;
    PageIndexItem _pageIndexItem;
    public PsPage(PageIndexItem item)
    {
        _cachedTime = DateTime.Now;
        _pageIndexItem = item;
        _changed = false;
    }
    #region = Changed State =
    public bool changed
    {
        get { return _changed; }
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
    public int Id()
    {
        if (_pageIndexItem != null)
            return _pageIndexItem.pageID;
        return -1;
    }

    public string Name()
    {
        if (_pageIndexItem != null)
            return _pageIndexItem.name;
        return string.Empty;
    }

    public string PicUrl()
    {
        if (_pageIndexItem != null)
            return _pageIndexItem.pic;
        return string.Empty;
    }

    public string RPage()
    {
        if (_pageIndexItem != null)
            return _pageIndexItem.rpage;
        return string.Empty;
    }

    public string ModelId()
    {
        if (_pageIndexItem != null)
            return _pageIndexItem.modelId;
        return string.Empty;
    }
    // 从服务器返回的包中解析出正确顺序的cards
    public List<CardItem> GetCardItemList()
    {
        if (_pageIndexItem != null)
            return _pageIndexItem.cards;
        return null;
    }
    /// <summary>
    /// Linear search returning the first card whose cardID matches, or null when the page, its card
    /// list or a match is missing.
    /// </summary>
    public CardItem GetCardItemById(int cardId)
    {
        if (_pageIndexItem != null && _pageIndexItem.cards != null)
        {
            for (int i = 0; i < _pageIndexItem.cards.Count; i++)
            {
                if (_pageIndexItem.cards[i].cardID == cardId)
                {
                    return _pageIndexItem.cards[i];
                }
            }
        }
        return null;
    }

    // 比较模块的下的所有字段
    // -- 除了child
    public void Compare(PsPage oldP)
    {
        if( !Compare_PageIndexItem(this._pageIndexItem, oldP._pageIndexItem))
        {
            MarkAsNew();
        }
    }

    private bool Compare_PageIndexItem(PageIndexItem p1, PageIndexItem p2)
    {
        if(p1 == null && p2 == null)
        {
            return true;
        }
        else if(p1!= null && p2 != null)
        {
            if(p1.pageID == p2.pageID
                && string.Equals(p1.name, p2.name)
                && string.Equals(p1.pic, p2.pic)
                && p1.type == p2.type
                && string.Equals(p1.rpage, p2.rpage)
                && string.Equals(p1.modelId, p2.modelId)
                && string.Equals(p1.customData, p2.customData))
            {
                // A null card list and an empty one both count as 0 cards, so they compare equal.
                int count1 = (p1.cards == null) ? 0 : p1.cards.Count;
                int count2 = (p2.cards == null) ? 0 : p2.cards.Count;
                if(count1 == count2)
                {
                    if (count1 == 0)
                        return true;

                    // Cards are matched by position, so the same cards in a new order count as a
                    // change: [A,B] against [B,A] fails on the first pair.
                    for(int i = 0; i < count1; i++)
                    {
                        if (!Compare_CardItem(p1.cards[i], p2.cards[i]))
                            return false;
                    }
                    return true;
                }
            }
        }
        return false;
    }

    private bool Compare_CardItem(CardItem card1, CardItem card2)
    {
        if(card1 == null && card2 == null)
        {
            return true;
        }
        else if(card1 != null && card2 != null)
        {
            // A card differs if any of these fields or its background differs; a background that
            // is null on one side only is a difference.
            if(Equals(card1.cardID, card2.cardID)
                && string.Equals(card1.name, card2.name)
                && string.Equals(card1.block, card2.block)
                && card1.dataLayout == card2.dataLayout
                && card1.module == card2.module
                && string.Equals(card1.pic, card2.pic)
                && card1.type == card2.type
                && Compare_CardBgInfo(card1.background, card2.background))
            {
                return true;
            }
        }
        return false;
    }

    private bool Compare_CardBgInfo(CardBgInfo c1, CardBgInfo c2)
    {
        if(c1 == null && c2 == null)
        {
            return true;
        }
        else if(c1 != null && c2 != null)
        {
            if( string.Equals(c1.bgColor, c2.bgColor)
                && string.Equals(c1.bgColorSystem, c2.bgColorSystem)
                && string.Equals(c1.bgPic, c2.bgPic)
                && string.Equals(c1.url, c2.url))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts from SECONDS_OUT_OF_DATE and keeps the smallest value among the cards ProxyServer
    /// knows. One live card among default ones therefore gives the page the short lifetime. Cards
    /// for which GetNavCard returns null are skipped, and with none found the default stands.
    /// </summary>
    public int GetCacheDuration()
    {
        List<CardItem> cardlist = _pageIndexItem.cards;
        int duration = ProxyServer.SECONDS_OUT_OF_DATE;
        for (int j = 0; j < cardlist.Count; j++)
        {
            PsCard psCard = ProxyServer.Inst.GetNavCard(cardlist[j].cardID);
            if (psCard != null)
            {
                if (psCard.GetCacheDuration() < duration)
                    duration = psCard.GetCacheDuration();
            }
        }

        return duration;
    }

}
