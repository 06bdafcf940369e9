using System;
using ValleTra;
using static ValleTra.DordatorVideo;

/// <summary>
/// One watch-history entry: what was watched, where playback stopped and when. It is what the
/// history page shows and what WatchHistoryStorage keeps on disk.
/// </summary>
public class PsHistorySquare : SquareInterface
{
    /// <summary>
    /// The stored part of an entry (play time in seconds, add time in Unix seconds).
    /// </summary>
    [Serializable]
    public class HistoryData
    {
        public long qpId;
        public long albumId;
        public string name;
        public string pic;
        public int type = (int)SquareType.VIDEO;
        public string payMark;
        public int playTime;
        public long addTime;
    }

    private readonly HistoryData _record;

    public PsHistorySquare(HistoryData record)
    {
        _record = record;
    }

    /// <summary>
    /// An entry already stored, with the new play position and time.
    /// </summary>
    public PsHistorySquare(HistoryUploadItem item, HistoryData record, SquareType type, string payMark)
    {
        _record = new HistoryData
        {
            qpId = item.rid, albumId = record.albumId, name = record.name, pic = record.pic,
            type = (int)type, payMark = payMark, playTime = item.videoPlayTime, addTime = item.addtime
        };
    }

    /// <summary>
    /// An entry from the server's history list.
    /// </summary>
    public PsHistorySquare(HistoryRecord item)
    {
        _record = new HistoryData
        {
            qpId = item.v.id, albumId = item.v.albumId, name = item.v.videoName, pic = item.v.videoImageUrl,
            playTime = item.v.videoPlayTime, addTime = item.v.addtime
        };
    }

    /// <summary>
    /// A new entry, named from the video's meta (and its album's, when it is an episode).
    /// </summary>
    public PsHistorySquare(HistoryUploadItem item, PsIvrMeta meta, PsIvrMeta albumMeta)
    {
        _record = new HistoryData { qpId = item.rid, playTime = item.videoPlayTime, addTime = item.addtime };
        if (meta != null && meta.GetData() != null)
        {
            _record.name = meta.Name();
            _record.pic = meta.Pic();
            _record.type = (int)meta.Type();
            _record.payMark = meta.PayMark();
        }
        if (albumMeta != null && albumMeta.GetData() != null)
        {
            _record.albumId = albumMeta.QipuId();
            _record.name = albumMeta.Name();
            _record.pic = albumMeta.Pic();
        }
    }

    /// <summary>
    /// History keeps videos only: ids whose two low bits are 00.
    /// </summary>
    public static bool IsSupport(long qpId)
    {
        return qpId > 0 && (qpId & 0x03) == 0;
    }

    public bool IsSupport() => IsSupport(_record.qpId);
    public HistoryData Record => _record;
    public string PayMark_Value => _record.payMark;
    public long RawAlbumId() => _record.albumId;
    public int PlayTime() => _record.playTime;
    public int PlayTimeMs() => _record.playTime * 1000;
    public long AddTime() => _record.addTime;
    public HistoryUploadItem ToUploadItem() => new HistoryUploadItem { rid = _record.qpId, videoPlayTime = _record.playTime, addtime = _record.addTime };
    public HistoryDeleteItem ToDeletItem() => new HistoryDeleteItem { rid = _record.qpId };

    public PsSquareType squareType => PsSquareType.HistorySquare;
    public PsPingback Pingback => null;
    public long QipuId() => _record.qpId;
    public string UserId() => string.Empty;
    public string RoomId() => string.Empty;
    public int EntranceId() => 0;
    public string Name() => _record.name;
    public string PayMark() => _record.payMark;
    public int IsInteract() => 0;
    public string Live_platform() => string.Empty;
    public int Is3D() => 0;
    public int TypeOf3D() => 0;
    public SquareType Type() => (SquareType)_record.type;
    public int VideoType() => 0;
    public int PanoType() => 0;
    public string PanoPic() => string.Empty;
    public int IsExcl() => 0;
    public int IsDordatorPro() => 0;
    public string VerticalPic() => string.Empty;
    public string TvPic() => string.Empty;
    public string Pic() => _record.pic;
    public int TvCount() => 0;
    public int TvSets() => 0;
    public ValleTra.ChannelType ChnType() => (ValleTra.ChannelType)0;
    public int ChnId() => 0;
    public ValleTra.AlbumSourceType AlbumSourceType() => (ValleTra.AlbumSourceType)0;
    public string LatestTime() => string.Empty;
    public int EpisodesNum() => 0;
    public string Score() => string.Empty;
    public string LanlaRioFlv() => string.Empty;
    public long LiveStartPlayTime() => 0;
    public long LiveStopPlayTime() => 0;
    public uint Len() => 0;
    public uint Order() => 0;
    public string Time() => string.Empty;
    public string SubordinateTitle() => string.Empty;
    public string VerticalPicBig() => string.Empty;
    public object RealContentItem() => _record;
    public int IsDolby() => 0;
    public string MaxResolution() => string.Empty;
    public int InteractionType() => 0;
    public int IsEnabledInteraction() => 0;
    public int IsInteractive() => 0;}
