/*
 * DbCardInfo keeps one growing list of loaded content cards, filled either by whole batches or by
 * numbered pages, and DbPageInfo holds a cached page index together with the time it was stored.
 * The Set overloads merge each response's data into sequenceSquare and pad skipped page positions
 * with null. That lets ExistedSquareAt tell a loaded slot from a gap, while Contains checks a
 * range only against the list length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static ValleTra.DordatorVideo;

public class DbCardInfo
{
    /// <summary>
    /// Only the three-argument Set writes this; the paged overload leaves it unchanged.
    /// </summary>
    public int serverPage;

    //不管是批量还是分页加载，ContentsItem字段都是返回当前批量/当前页数据
    //card和sequenceSquare同时包含所有加载的Items
    public ContentsItem card;

    //序列化的方块队列，批量加载和分页加载的方式根据serverpage/size/count三者决定
    public List<ContentsCardItem> sequenceSquare;

    //批量加载
    public void Set(ContentsItem item, int page, bool batch)
    {
        this.card = item;
        this.serverPage = page;
        if (batch)
        {
            // The response's own list is assigned, so sequenceSquare and item.data are one
            // instance and a later AddRange here also grows item.data.
            this.sequenceSquare = item.data;
        }
        else
        {
            if (this.sequenceSquare == null)
                this.sequenceSquare = new List<ContentsCardItem>();
            this.sequenceSquare.AddRange(item.data);

            //获取到当前方块大小大于记录的总数时，移除多余方块
            int tempSize = this.sequenceSquare.Count - this.card.total;
            if (tempSize > 0)
                this.sequenceSquare.RemoveRange(this.card.total, tempSize);
        }
    }

    //分页加载
    public void Set(ContentsItem item, int page, int pageSize, bool batch)
    {
        card = item;

        int total = item.total;
        if (batch)
        {
            if (this.sequenceSquare == null)
            {
                this.sequenceSquare = new List<ContentsCardItem>();
            }
            int size = sequenceSquare.Count;
            if (size > total)
            {
                // A cached list longer than the new total is discarded and rebuilt from this
                // response alone.
                sequenceSquare.Clear();
            }
            size = sequenceSquare.Count;
            if (size == 0)
            {
                this.sequenceSquare = item.data;
            }
            else if (size <= item.data.Count)
            {
                this.sequenceSquare = item.data;
            }
            else
            {
                // Only the head is overwritten and the tail is kept: 30 cached with 10 new items
                // replaces entries 0 to 9 and the count stays 30.
                this.sequenceSquare.RemoveRange(0, item.data.Count);
                this.sequenceSquare.InsertRange(0, item.data);
            }
        }
        else
        {
            // Pages are 1-based: page 3 with pageSize 10 gives start 20 and end 29, and a 4-item
            // last page pulls end back to 23.
            int start = (page - 1) * pageSize;
            int end = start + Mathf.Max(0, pageSize - 1);
            if (item.data.Count != pageSize)
            {
                end = start + Mathf.Max(0, item.data.Count - 1);
            }
            if (end >= total)
                end = Mathf.Max(start, total - 1);
            if (start >= total)
                return;
            if (this.sequenceSquare == null)
                this.sequenceSquare = new List<ContentsCardItem>();
            int sequSize = sequenceSquare.Count;
            if (start >= sequSize)
            {
                // Gaps before start become null placeholders: with 10 cached and start 20, nulls
                // fill 10 to 19 before the page is appended.
                for (int i = sequSize; i < start; i++)
                {
                    sequenceSquare.Add(null);
                }
                sequenceSquare.AddRange(item.data);
            }
            else
            {
                // The removal count is clipped to what exists past start, so it never runs beyond
                // the list's end; the inserted page can be longer than what was removed.
                sequenceSquare.RemoveRange(start, Mathf.Min(end - start + 1, sequSize - start));
                sequenceSquare.InsertRange(start, item.data);
            }
        }

    }

    //指定位置是否已加载方块
    public bool ExistedSquareAt(int index)
    {
        // A slot counts as loaded only when it is inside the list and is not a null placeholder.
        if (this.sequenceSquare != null && index < this.sequenceSquare.Count && this.sequenceSquare[index] != null)
        { return true; }
        return false;
    }

    //总的已加载方块个数
    public int SquareCount()
    {
        if (this.sequenceSquare == null)
            return 0;
        return this.sequenceSquare.Count;
    }

    /// <summary>
    /// Checks bounds only; null placeholders inside the range still return true.
    /// </summary>
    public bool Contains(int indexS, int indexE)
    {
        int size = this.SquareCount();
        if (indexS >= 0 && indexS <= indexE && indexE < size)
            return true;
        return false;
    }
}


[Serializable]
public class DbPageInfo
{
    [SerializeField]
    public PageIndexItem _pageIndexItem = null;
    [SerializeField]
    public DateTime _cachedTime = DateTime.MinValue;

    public void Set(PageIndexItem item)
    {
       _pageIndexItem = item;
        // Stores local time, and the field stays DateTime.MinValue until Set is first called.
        _cachedTime = DateTime.Now;
    }
}
