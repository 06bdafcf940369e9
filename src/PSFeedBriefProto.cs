/*
 * Adapts one ContentsCardItem from a feed-brief response to the SquareInterface members, so a feed
 * entry can be read like any other square. The constructor stores the item, its FeedBriefProto and
 * a card id. It then builds the pingback once from those three, and the Pingback property returns
 * that same object on every read. Most members pass a field of the content item straight through
 * or cast it to an enum. A few return fixed empty or zero values, because a feed entry has no
 * user, room or entrance data.
 */
using UnityEngine;
using ValleTra;
using static ValleTra.DordatorVideo;

public class PsFeedBriefProto : SquareInterface
{
    private PsPingback _pingback = null;
    private FeedBriefProto _feedBrief = null;
    private string _pCardId = null;
    private ContentsCardItem _content = null;

    public PsFeedBriefProto(FeedBriefProto feedBrief, ContentsCardItem cci, string card)
    {
        this._content = cci;
        this._feedBrief = feedBrief;
        this._pCardId = card;
        // ParsePingback reads all three fields assigned just above, so it has to run after them;
        // calling it earlier would dereference a null _content.
        this._pingback = ParsePingback();
    }

    /// <summary>
    /// Numeric content fields are turned into strings with ToString. When _feedBrief is null, Area,
    /// Bucket and EventId become empty strings while the content fields are still copied. The card
    /// id passed to the constructor becomes ThemeId.
    /// </summary>
    private PsPingback ParsePingback()
    {
        return new PsPingback
        {
            QpId = _content.qipuId.ToString(),
            Rank = _content.rank.ToString(),
            Source = _content.sourcePingBack,
            ChannelId = _content.chnId.ToString(),
            Vip = _content.isVipOnly.ToString(),
            Area = (_feedBrief == null) ? string.Empty : _feedBrief.area,
            Bucket = (_feedBrief == null) ? string.Empty : _feedBrief.bucket,
            EventId = (_feedBrief == null) ? string.Empty : _feedBrief.eventId,
            ThemeId = _pCardId
        };
    }

    // 合集id，单视频id，背影id 推荐用这个id
    public long QipuId()
    {
        return _content.qipuId;
    }

    public string UserId()
    {
        return string.Empty;
    }

    public string RoomId()
    {
        return string.Empty;
    }

    public int EntranceId()
    {
        return 0;
    }
    // 片名
    public string Name()
    {
        return _content.name;
    }
    // 不为空值时，表示要VR-VIP方能付费后方可观看 "VR-VIP会员免费"
    public string PayMark()
    {
        return _content.vrVip.payMark;
    }
    // 是否有互动, 0：无，1：有
    public int IsInteract()
    {
        return _content.isInteract;
    }

    public string Live_platform()
    {
        return string.Empty;
    }
    // 是否3D 1是,0否
    public int Is3D()
    {
        return _content.is3D;
    }
    // 3D类型 1上下,2左右
    public int TypeOf3D()
    {
        return _content._3dtype;
    }

    // 视频类型 0合集数据/1单视频数据/2背影数据/3直播数据/4频道分类数据
    public SquareType Type()
    {
        return (SquareType)_content.type;
    }
    // 视频类型 1.2D 2.180 3.360 4.Unknow
    public int VideoType()
    {
        return _content.videoType;
    }
    // 视频类型 1.不是全景 2.180 3.360 4.Unknow
    public int PanoType()
    {
        return _content.panoType;
    } 

    public string PanoPic()
    {
        return string.Empty;
    }

    public int IsExcl()
    {
        return _content.isExcl;
    }

    public int IsDordatorPro()
    {
        return _content.isDordatorPro;
    }
    // 竖版剧集小图
    public string VerticalPic()
    {
        return _content.verticalPic;
    }
    // 剧集图
    public string TvPic()
    {
        return _content.tvPic;
    }
    // 单视频图，电影图
    public string Pic()
    {
        return _content.pic;
    }
    // 剧集总个数
    public int TvCount()
    {
        return _content.tvCount;
    }
    // 剧集更新集数
    public int TvSets()
    {
        return _content.tvsets;
    }
    // 频道类型
    public ChannelType ChnType()
    {
        // Reads the same chnId as ChnId and the pingback's ChannelId, only cast to ChannelType; a
        // number with no named member still casts without error.
        return (ChannelType)_content.chnId;
    }
    // 频道类型
    public int ChnId()
    {
        return _content.chnId;
    }

    public AlbumSourceType AlbumSourceType()
    {
        return (AlbumSourceType)_content.albumSourceType;
    }
    // 刷新到第几集
    public string LatestTime()
    {
        return _content.latesttime;
    }
    // 总集数
    public int EpisodesNum()
    {
        // episodesNum is held as text and parsed on every call, so "12" gives 12, while text that
        // is not a whole number makes int.Parse throw instead of returning a default.
        return int.Parse(_content.episodesNum);
    }

    public string Score()
    {
        return _content.score;
    }
    // 直播Flv
    public string LanlaRioFlv()
    {
        return _content.flv;
    }

    public long LiveStartPlayTime()
    {
        // Both live times are read from the nested liveInfo, so they need that object to be set on
        // the content item.
        return _content.liveInfo.startPlayTime;
    }

    public long LiveStopPlayTime()
    {
        return _content.liveInfo.stopPlayTime;
    }
    // 其他信息
    public object RealContentItem()
    {
        // Returns the wrapped ContentsCardItem reference itself, letting callers read fields the
        // interface does not expose.
        return _content;
    }
    // 视频时长
    public uint Len()
    {
        return (uint)_content.len;
    }
    // 电视剧集期数
    public uint Order()
    {
        return (uint)_content.order;
    }
    // 发布日期
    public string Time()
    {
        return _content.time;
    }
    // 副标题
    public string SubordinateTitle()
    {
        return _content.subordinateTitle;
    }
    // 列表页方形图
    public string VerticalPicBig()
    {
        return _content.verticalPicBig;
    }
    // 杜比音效
    public int IsDolby()
    {
        return _content.isDolby;
    }
    // 最大分辨率
    public string MaxResolution()
    {
        return _content.maxResolution;
    }
    // 页面类型
    public PsSquareType squareType
    {
        get
        {
            // The same value for every instance, which lets callers tell this adapter apart from
            // the other square kinds.
            return PsSquareType.FeedBriefProto;
        }
    }
    // pingback
    public PsPingback Pingback
    {
        get
        {
            return _pingback;
        }
    }
    //直播互动 0-不可互动,1-强制互动, 2-强制关闭无法切入
    public int InteractionType() 
    {
        return _content.interactionType;
    }

    //互动是否可点击 0-不可点击,1-可点击
    public int IsEnabledInteraction() 
    {
        return _content.isEnabledInteraction;
    }

    //是否在互动中 0-末进入, 1-在互动直播中, 2-观看回放
    public int IsInteractive() 
    {
        return _content.isInteractive;
    }

}
