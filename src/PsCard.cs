/*
 * Holds one card's squares as pages arrive from the server, together with the ContentsItem that
 * describes the card. Append records the page number and item and adds the new squares at the end.
 * For BI-sourced cards it also rebuilds the pingback. Eat prepends squares from an older instance,
 * and Copy forks the list. Reads such as Id, CardName, DataLayout and ServerSquareCount go through
 * the last appended item and fall back to fixed values before any Append. LoadCompleted is only a
 * flag for callers: Append resets it to false and nothing here sets it true.
 */
using UnityEngine;
using System.Collections.Generic;
using static ValleTra.DordatorVideo;
using ValleTra;

public class PsCard
{
    public int serverPage;
    public List<PsSquare> sequenceSquare = new List<PsSquare>();

    private ContentsItem card = null;

    private bool loadCompleted = false;
    public bool LoadCompleted
    {
        get
        {
            return loadCompleted;
        }
        set
        {
            loadCompleted = value;
        }
    }

    public PsPingback Pingback = null;

    public PsCard()
    {

    }

    // svrPage 服务端返回的pageNo
    public void Append(int svrPage, ContentsItem item, List<PsSquare> listSquares)
    {
        loadCompleted = false;
        // server page number 起始为0
        if (this.serverPage == 0 && svrPage > 0 )
        {
            this.sequenceSquare.Clear();
        }
        this.serverPage = svrPage;
        card = item;
        this.sequenceSquare.AddRange(listSquares);

        // Pingback is replaced only for BI sources; for any other source it keeps whatever an
        // earlier Append set, or null.
        if (item.dataSourceType == (int)ValleTra.DataSourceType.BI)
        {
            ParsePingback(item);
        }
    }

    private void ParsePingback(ContentsItem ci)
    {
        this.Pingback = new PsPingback
        {
            Bucket = ci.bucket,
            Area = ci.area,
            EventId = ci.eventId,
            ThemeId = ci.pCardId
        };
    }

    public bool ExistedSquareAt(int index)
    {
        if (this.sequenceSquare != null && index >= 0 && index < this.sequenceSquare.Count && this.sequenceSquare[index] != null)
        {
            return true;
        }
        return false;
    }

    public PsSquare GetSquare(int index)
    {
        if (ExistedSquareAt(index))
        {
            return sequenceSquare[index];
        }
        return null;
    }

    /// <summary>
    /// Only trims: with 8 squares, SetCount(5) removes the last 3, while a larger cnt leaves the
    /// list unchanged.
    /// </summary>
    public void SetCount(int cnt)
    {
        int count = sequenceSquare.Count;
        if ( count > cnt)
        {
            sequenceSquare.RemoveRange(cnt, count - cnt);
        }
    }

    public int SquareCount()
    {
        if (sequenceSquare == null)
            return 0;
        return sequenceSquare.Count;
    }

    public void FixServerCount(int count)
    {
        if (card != null)
        {
            card.total = count;
        }
    }
    
    /// <summary>
    /// Reads total from the stored ContentsItem, so a value written by FixServerCount shows up
    /// here; 0 before any Append.
    /// </summary>
    public int ServerSquareCount()
    {
        if (card != null)
        {
            return card.total;
        }
        return 0;
    }

    /// <summary>
    /// False only for a video-layout card with a Recommend source; with no card yet it is true.
    /// </summary>
    public bool IsExactlyTotal()
    {
        if (card != null)
        {
            if (card.dataLayout == (int)dataLayoutType.videoType && card.dataSourceType == (int)ValleTra.DataSourceType.Recommend)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when indexS..indexE is a non-empty range fully inside the list: with 5 squares, (2,4)
    /// passes and (3,5) or (4,2) fail. Null entries are not checked here.
    /// </summary>
    public bool Contains(int indexS, int indexE)
    {
        int count = SquareCount();
        if (indexS >= 0 && indexS <= indexE && indexE < count)
        {
            return true;
        }
        return false;
    }

    public void Eat(PsCard old)
    {
        // The old squares go in front of the current ones in their own order; old's list is not
        // emptied.
        this.sequenceSquare.InsertRange(0, old.sequenceSquare);
    }

    /// <summary>
    /// A copy with its own square list, so pages appended to it leave this card as it is.
    /// </summary>
    public PsCard Copy()
    {
        // MemberwiseClone shares card and Pingback with the source, so FixServerCount on either
        // instance writes the same ContentsItem; only the list is new.
        PsCard copy = (PsCard)MemberwiseClone();
        copy.sequenceSquare = new List<PsSquare>(sequenceSquare);
        return copy;
    }

    public int Id()
    {
        if (this.card != null)
            return this.card.cardID;
        return -1;
    }

    public string CardName()
    {
        if (this.card != null)
            return this.card.name;
        return null;
    }

    // 配置文件入口小图
    public string EntrancePic()
    {
        return (this.card != null) ? this.card.icon : string.Empty;
    }

    // 体育app card 推荐图片
    public string SportDefaultPic()
    {
        return (this.card != null) ? this.card.pic : string.Empty;
    }

    /// <summary>
    /// 品类的顶部tag
    /// </summary>
    public string SportTagId()
    {
        return (this.card != null) ? this.card.sportTag : string.Empty;
    }


    public ContentsItem Data()
    {
        return card;
    }
    // 布局类型
    public dataLayoutType DataLayout()
    {
        // Before any Append the card counts as videoType, which GetCacheDuration then maps to the
        // default lifetime.
        if (card != null)
            return (dataLayoutType)card.dataLayout;
        else
        {
            return dataLayoutType.videoType;
        }
    }
    // 数据来源类型
    public DataSourceType DataSourceType()
    {
        if (card != null)
        {
            return (DataSourceType)card.dataSourceType;
        }
        else
        {
            // default of the enum is its zero value, whether or not a member is named for it.
            return default(ValleTra.DataSourceType);
        }
    }

    public void ClearSquares()
    {
        serverPage = 0;
        sequenceSquare.Clear();
    }

    /// <summary>
    /// Live, anchor and lanlario layouts get the short lifetime, Sport the medium one, everything else
    /// the default.
    /// </summary>
    public int GetCacheDuration()
    {
        switch(DataLayout())
        {
            case dataLayoutType.vrLiveType:
            case dataLayoutType.attentionAnchorType:
            case dataLayoutType.lanlarioType:
                return ProxyServer.SECONDS_OUT_OF_DATE_SHORT;
            case dataLayoutType.Sport: return ProxyServer.SECONDS_OUT_OF_DATE_MEDIUM;
            default:
                return ProxyServer.SECONDS_OUT_OF_DATE;
        }
    }
}
