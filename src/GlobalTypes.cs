/*
 * Holds the global-namespace delegates, enums and the SquareInterface contract that other modules
 * share. None of it runs logic, so what matters are the numeric values that callers cast to and
 * from ints. Several enums start above zero or include -1, so default(T) is not always a named or
 * empty member. SquareInterface exposes a content item through methods and two properties.
 */
using System.Collections.Generic;

public delegate void ObjectVoidCallBack(object obj);

public delegate void OnDownloadTaskStatusChange(ValleTra.VideoDownloadService.VideoDownloadTask task);

public delegate void OnEntrancePageDone(PsPage page);

public delegate void OnTopicDataDone(int dataCount, List<PsPlayListSquare> dataList);

/// <summary>
/// Values are not in duration order: Hour is 3, after Month, so units are compared by name, never
/// by numeric size.
/// </summary>
public enum PayPeriodUnit
{
    Invalid = 0,
    Day = 1,
    Month = 2,
    Hour = 3
}

public enum PsSquareType
{
    None = 0,
    JuJi = 1,
    ZhuanJi = 2,
    ZhiBoJuJi = 3,
    BoDan = 4,
    LanlaRioZongHe = 5,
    LanlaRioLieBiaoZongHe = 6,
    KuaiSuRuKou = 7,
    ZhiBoZhongXinVR = 8,
    Sport = 9,
    PlayerListSquare = 10,
    HistorySquare = 11,
    FeedBriefProto = 12
}

/// <summary>
/// All is -1, so default(SearchType) is Pano (0), not All.
/// </summary>
public enum SearchType
{
    All = -1,
    Pano = 0,
    _3D = 1
}

public enum SecondPageType
{
    NormalType = 0,
    TopicType = 1,
    EntranceType = 2
}

/// <summary>
/// Most flags, such as Is3D, IsExcl and the interaction flags, come back as int rather than bool,
/// so callers compare them against numbers.
/// </summary>
public interface SquareInterface
{
    long QipuId();
    string UserId();
    string RoomId();
    int EntranceId();
    string Name();
    string PayMark();
    int IsInteract();
    string Live_platform();
    int Is3D();
    int TypeOf3D();
    SquareType Type();
    int VideoType();
    int PanoType();
    string PanoPic();
    int IsExcl();
    int IsDordatorPro();
    string VerticalPic();
    string TvPic();
    string Pic();
    int TvCount();
    int TvSets();
    ValleTra.ChannelType ChnType();
    int ChnId();
    ValleTra.AlbumSourceType AlbumSourceType();
    string LatestTime();
    int EpisodesNum();
    string Score();
    string LanlaRioFlv();
    long LiveStartPlayTime();
    long LiveStopPlayTime();
    /// <summary>
    /// This property is a PsSquareType, while Type() returns SquareType; their values (0 to 12
    /// against 1 to 4) do not line up, so the two are not interchangeable.
    /// </summary>
    PsSquareType squareType { get; }
    uint Len();
    uint Order();
    string Time();
    string SubordinateTitle();
    string VerticalPicBig();
    object RealContentItem();
    int IsDolby();
    string MaxResolution();
    PsPingback Pingback { get; }
    int InteractionType();
    int IsEnabledInteraction();
    int IsInteractive();
}

/// <summary>
/// Starts at 1, so default(SquareType) is 0, which names no member.
/// </summary>
public enum SquareType
{
    VIDEO = 1,
    PREVIEW = 2,
    PIAN_HUA = 3,
    HUA_XUE = 4
}

public enum StartType
{
    coolStart = 1,
    hotStart = 2
}

public delegate void StringVoidCallBack(string value);

public delegate void TaskVoidCallBack(ValleTra.VideoDownloadService.VideoDownloadTaskInfo task);

/// <summary>
/// unlogin is -1, so default(Utype) is the 0 member. Values jump from 8 to 20, 28, 29, 30 and 32,
/// and casting an unlisted int gives an unnamed value without error.
/// </summary>
public enum Utype
{
    unlogin = -1,
    iqiyi = 0,
    baidu = 1,
    sina = 2,
    renren = 3,
    QQ = 4,
    aliPay = 5,
    kaixin = 6,
    lenovo = 7,
    feixin = 8,
    jinli = 20,
    facebook = 28,
    weixin = 29,
    xiaomi = 30,
    google = 32
}

public delegate void VoidCallBack();

public delegate void VoidDelegateFloat(float dt);
