/*
 * Adapts a RecommendBriefInfo to SquareInterface, reading most values straight from it and
 * returning fixed empty or zero values for the rest. The constructors differ in how they build the
 * pingback record. Each sets the data through SetData, which also derives the square type from the
 * last two digits of the video id. The data and pingback fields are serialized for JsonUtility but
 * the square type is not, so an object filled by JsonUtility.FromJson, as PsNextSquare does, keeps
 * the default square type.
 */
using static ValleTra.DordatorVideo;
using System;
using ValleTra;
using UnityEngine;

/// <summary>
/// Class PsRecommendSquare
/// </summary>
[Serializable]
public class PsRecommendSquare : SquareInterface
{
    [SerializeField] private RecommendBriefInfo _data;
    [SerializeField] private PsPingback _pingback;
    
    /// <summary>
    /// Set only by ParseQpId; an id whose last two digits match no rule leaves the enum default.
    /// </summary>
    PsSquareType _squareType;
    
    public PsRecommendSquare()
    {
            
    }
    
    public PsRecommendSquare(RecommendBriefInfo data)
    {
        SetData(data);
        _pingback = null;
    }
    
    public PsRecommendSquare(Recommend recommend, RecommendBriefInfo data)
    {
        SetData(data);
        SetPingback(recommend, data);
    }
    
    public PsRecommendSquare(string area, RecommendBriefInfo data)
    {
        SetData(data);

        _pingback = new PsPingback();
        this._pingback.Area = area;
    }
    
    /// <summary>
    /// Fills the passed pingback in place, so the caller's object changes; both arguments must be
    /// non-null.
    /// </summary>
    public PsRecommendSquare(PsPingback psPingback, RecommendBriefInfo data)
    {
        SetData(data);
        _pingback = psPingback;
        _pingback.QpId = data.qipuId.ToString();
        _pingback.Rank = data.rank.ToString();
        _pingback.Source = data.sourcePingBack;
        _pingback.ChannelId = data.chnId.ToString();
    }
    
    public RecommendBriefInfo GetData()
    {
        return _data;
    }
    
    public void SetData(RecommendBriefInfo data)
    {
        _data = data;
        ParseQpId(QipuId());
    }

    /// <summary>
    /// Bucket, area and event id come from recommend only when it is present; the video-level
    /// fields always come from data.
    /// </summary>
    private void SetPingback(Recommend recommend, RecommendBriefInfo data)
    {
        _pingback = new PsPingback();
        if (recommend != null)
        {
            _pingback.Bucket = recommend.bkt;
            _pingback.Area = recommend.area;
            _pingback.EventId = recommend.eventId;
        }

        _pingback.QpId = data.qipuId.ToString();
        _pingback.Rank = data.rank.ToString();
        _pingback.Source = data.sourcePingBack;
        _pingback.ChannelId = data.chnId.ToString();
    }

    public PsPingback Pingback
    {
        get { return _pingback; }
    }

    /// <summary>
    /// Uses the last two decimal digits. For example, 202301 % 100 = 1 gives ZhuanJi and 4500023
    /// gives 23, ZhiBoJuJi; 0 or 7 gives JuJi, 8 gives ZhuanJi and 2 gives BoDan. A negative id
    /// gives a negative remainder and matches nothing.
    /// </summary>
    private void ParseQpId(long qpId)
    {
        long last = qpId % 100;
        if (last == 0 || last == 7)
        {
            _squareType = PsSquareType.JuJi;
        }
        else if (last == 1 || last == 8)
        {
            _squareType = PsSquareType.ZhuanJi;
        }
        else if (last == 23)
        {
            _squareType = PsSquareType.ZhiBoJuJi;
        }
        else if (last == 2)
        {
            _squareType = PsSquareType.BoDan;
        }
    }

    public PsSquareType squareType
    {
        get { return _squareType; }
    }

    /// <summary>
    /// Every member that reads _data throws NullReferenceException if the data was never set.
    /// </summary>
    public long QipuId()
    {
        return _data.qipuId;
    }
    public string UserId()
    {
        return String.Empty;
    }
    public string RoomId()
    {
        return String.Empty;
    }
    public int EntranceId()
    {
        return 0;
    }
    public string Name()
    {
        return _data.name;
    }
    public string PayMark()
    {
        return _data.vrVip == null ? String.Empty : _data.vrVip.payMark;
    }
    public int IsInteract()
    {
        return 0;
    }
    public string Live_platform()
    {
        return String.Empty;
    }
    public int Is3D()
    {
        return _data.is3D;
    }
    public int TypeOf3D()
    {
        return 0;
    }
    public SquareType Type()
    {
        return (SquareType)_data.type;
    }
    public int VideoType()
    {
        return _data.videoType;
    }
    public int PanoType()
    {
        return _data.panoType;
    }
    public string PanoPic()
    {
        return String.Empty;
    }
    public int IsExcl()
    {
        return 0;
    }
    public int IsDordatorPro()
    {
        return 0;
    }
    public string VerticalPic()
    {
        return String.Empty;
    }
    public string TvPic()
    {
        return _data.tvPic;
    }
    public string Pic()
    {
        return _data.pic;
    }
    public int TvCount()
    {
        return _data.tvCount;
    }
    public int TvSets()
    {
        return _data.tvsets;
    }
    /// <summary>
    /// Casts the numeric channel id, so an id without a matching ChannelType member still yields a
    /// value.
    /// </summary>
    public ChannelType ChnType()
    {
        return (ChannelType)ChnId();
    }
    public int ChnId()
    {
        return _data.chnId;
    }
    public AlbumSourceType AlbumSourceType()
    {
        return (AlbumSourceType)_data.albumSourceType;
    }
    public string LatestTime()
    {
        return _data.latesttime;
    }
    public int EpisodesNum()
    {
        return _data.episodesNum;
    }
    public string Score()
    {
        return _data.score;
    }
    public string LanlaRioFlv()
    {
        return String.Empty;
    }
    public long LiveStartPlayTime()
    {
        return 0;
    }
    public long LiveStopPlayTime()
    {
        return 0;
    }
    public object RealContentItem()
    {
        return _data;
    }

    public uint Len()
    {
        return (uint)_data.len;
    }

    public uint Order()
    {
        return 0;
    }

    public string Time()
    {
        return String.Empty;
    }

    public string SubordinateTitle()
    {
        return String.Empty;
    }

    public string VerticalPicBig()
    {
        return String.Empty;
    }

    public int IsDolby()
    {
        return 0;
    }

    public string MaxResolution()
    {
        return _data.maxResolution;
    }

    public int InteractionType()
    {
        return _data.interactionType;
    }

    public int IsEnabledInteraction()
    {
        return _data.isEnabledInteraction;
    }

    public int IsInteractive()
    {
        return _data.isInteractive;
    }

    public long MainQpId()
    {
        return _data.mainQpId;
    }
}
