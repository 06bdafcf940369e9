/*
 * Holds the playlist squares for one qipu id, page by page as the server returns them. Append
 * converts each PlayList entry into a PsPlayListSquare and stores the page numbers and the
 * reported total. Eat puts squares from an older instance in front, and SetCount trims the tail.
 * _cachedTime is set once at construction and Append does not refresh it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static ValleTra.DordatorVideo;
using ValleTra;

public class PsPlaylist
{
    public DateTime _cachedTime;
    public int serverPage;
    public int maxServerPage;
    private int serverElementCount;    // jsut for show total
    private long _qipuId;

    public List<PsPlayListSquare> sequenceList = new List<PsPlayListSquare>();

    public PsPlaylist(long qipuid)
    {
        _qipuId = qipuid;
        _cachedTime = DateTime.Now;
    }

	public void Append(int svrPage, int maxSvrPage, PlayList list)
    {
        // server page number 起始为0
        if (this.serverPage == 0 && svrPage > 0)
        {
            this.sequenceList.Clear();
        }
        this.serverPage = svrPage;
        this.maxServerPage = maxSvrPage;
        for(int i = 0; i < list.data.Count; i++)
        {
            sequenceList.Add(PsPlayListSquare.CreatePlayerListSquare(list.data[i]));
        }
        // Each Append overwrites the total with the latest page's value, replacing anything set
        // earlier through FixServerCount or FixServerElementCount.
        serverElementCount = list.total;
    }

    public bool ExistedAt(int index)
    {
        // Unlike PsCard.ExistedSquareAt, a null entry still counts as present.
        if(this.sequenceList != null && index >= 0 && index < this.sequenceList.Count)
        {
            return true;
        }
        return false;
    }

    public void SetCount(int cnt)
    {
        int count = sequenceList.Count;
        if (count > cnt)
        {
            sequenceList.RemoveRange(cnt, count - cnt);
        }
    }

    public int ElementCount()
    {
        if (sequenceList == null)
            return 0;
        return sequenceList.Count;
    }

    // just for show total 只对合集数据有效
    public void FixServerCount(int count)
    {
        serverElementCount = count;
    }
    // only for album
    public int ServerElementCount()
    {
        return serverElementCount;
    }

    public void FixServerElementCount(int count)
    {
        serverElementCount = count;
    }

    public bool Contains(int indexS, int indexE)
    {
        int count = ElementCount();
        if (indexS >= 0 && indexS <= indexE && indexE < count)
        {
            return true;
        }
        return false;
    }
    public PsPlayListSquare GetPlayListSquareAt(int index)
    {
        if (ExistedAt(index))
        {
            return sequenceList[index];
        }
        return null;
    }
    // 消耗某个cardId下的旧元素, 并入到列表的前面。
    public void Eat(PsPlaylist old)
    {
        this.sequenceList.InsertRange(0, old.sequenceList);
    }

    public long Id()
    {
        return _qipuId;
    }
}
