/*
 * Adapts a PlaylistBriefInfo entry to the SquareInterface members so playlist items can be shown
 * like other squares. Fields the brief info carries are passed through or cast to enums. The rest,
 * such as user, room, 3D type, episode pictures, release time and live times, return fixed empty
 * strings or zeros. These squares have no pingback, and their square type is always
 * PlayerListSquare.
 */
using UnityEngine;
using ValleTra;
using static ValleTra.DordatorVideo;

public class PsPlayListSquare : SquareInterface
{
    public PlaylistBriefInfo _briefInfo = null;
    PsSquareType _squareType = PsSquareType.PlayerListSquare;
    public PsPlayListSquare(PlaylistBriefInfo briefInfo)
    {
        this._briefInfo = briefInfo;
    }
    /// <summary>
    /// Static factory equivalent to the constructor; PsPlaylist.Append creates its squares through
    /// it.
    /// </summary>
    public static PsPlayListSquare CreatePlayerListSquare(PlaylistBriefInfo briefInfo)
    {
        return new PsPlayListSquare(briefInfo);
    }

    //实现
    public long QipuId()
    {
        return _briefInfo.qipuId;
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

    public string Name()
    {
        return _briefInfo.name;
    }
    // 不为空值时，表示要VR-VIP方能付费后方可观看 "VR-VIP会员免费"
    public string PayMark()
    {
        // A missing vrVip reads as an empty pay mark instead of being dereferenced.
        if (_briefInfo.vrVip != null)
            return _briefInfo.vrVip.payMark;
        return string.Empty;
    }
    // 是否有互动, 0：无，1：有
    public int IsInteract()
    {
        // Fixed at 0, so playlist items are never reported as interactive through this member,
        // even though the interaction fields below are read from the brief info.
        return 0;
    }
    public string Live_platform()
    {
        return string.Empty;
    }
    // 是否3D 1是,0否
    public int Is3D()
    {
        return _briefInfo.is3D;
    }
    // 3D类型 1上下,2左右
    public int TypeOf3D()
    {
        return 0;
    }
    // 视频类型 1.2D 2.180 3.360 4.Unknow
    public int VideoType()
    {
        return _briefInfo.videoType;
    }
    // 视频类型 1.不是全景 2.180 3.360 4.Unknow
    public int PanoType()
    {
        return _briefInfo.panoType;
    }
    public string PanoPic()
    {
        return string.Empty;
    }
    public int IsExcl()
    {
        return _briefInfo.isExcl;
    }

    public int IsDordatorPro()
    {
        return _briefInfo.isDordatorPro;
    }
    // 竖版剧集小图
    public string VerticalPic()
    {
        return string.Empty;
    }
    // 剧集图
    public string TvPic()
    {
        return string.Empty;
    }
    // 单视频图，电影图
    public string Pic()
    {
        return _briefInfo.pic;
    }
    // 剧集总个数
    public int TvCount()
    {
        return 0;
    }
    public int TvSets()
    {
        return _briefInfo.tvsets;
    }
    public ChannelType ChnType()
    {
        // Goes through ChnId, so both members always agree on the channel.
        return (ChannelType)ChnId();
    }
    public int ChnId()
    {
        return _briefInfo.chnId;
    }

    public AlbumSourceType AlbumSourceType()
    {
        return (AlbumSourceType)_briefInfo.albumSourceType;
    }
    // 刷新到第几集
    public string LatestTime()
    {
        return _briefInfo.latesttime;
    }
    // 总集数
    public int EpisodesNum()
    {
        // Unlike the feed adapter, episodesNum is already a number here and is returned without
        // parsing.
        return _briefInfo.episodesNum;
    }
    public string Score()
    {
        return _briefInfo.score;
    }

    public object RealContentItem()
    {
        return _briefInfo;
    }
    public PsSquareType squareType
    {
        get
        {
            return _squareType;
        }
    }


    public string LanlaRioFlv()
    {
        return string.Empty;
    }

    public long LiveStartPlayTime()
    {
        return 0;
    }
    public long LiveStopPlayTime()
    {
        return 0;
    }
    // 视频时长
    public uint Len()
    {
        return (uint)_briefInfo.len;
    }
    // 电视剧集期数
    public uint Order()
    {
        return (uint)_briefInfo.order;
    }
    // 发布日期
    public string Time()
    {
        return string.Empty;
    }
    public string SubordinateTitle()
    {
        return string.Empty;
    }


    // 合集id，单视频id，背影id
    public SquareType Type()
    {
        return (SquareType)_briefInfo.type;
    }

    // 列表页方形图
    public string VerticalPicBig()
    {
        return string.Empty;
    }

    public int IsDolby()
    {
        return _briefInfo.isDolby;
    }
    public string MaxResolution()
    {
        return _briefInfo.maxResolution;
    }
    public PsPingback Pingback
    {
        get
        {
            // Always null, so callers reading Pingback from a playlist square get no pingback
            // data.
            return null;
        }
    }
    //     直播互动 0-不可互动,1-强制互动, 2-强制关闭无法切入
    public int InteractionType()
    {
        return _briefInfo.interactionType;
    }

    //     互动是否可点击 0-不可点击,1-可点击
    public int IsEnabledInteraction()
    {
        return _briefInfo.isEnabledInteraction;
    }

    //     是否在互动中 0-末进入, 1-在互动直播中, 2-观看回放
    public int IsInteractive()
    {
        return _briefInfo.isInteractive;
    }
}
