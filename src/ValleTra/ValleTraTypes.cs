/*
 * Value types for the ValleTra layer: enums for UI, pages, downloads, live, input and content
 * type, listener and control interfaces, button and input delegates, a serializable album summary
 * and structs for native calls. Nothing here holds shared state or runs logic. What a maintainer
 * must keep are the numeric values, because many are cast to and from ints. Several enums start
 * above 0 or at -1, so default(T) may be an unnamed value or a member other than the unknown one.
 * The qv_ structs and CallBackMarshal cross into native code, where field order and marshaling
 * attributes set the layout.
 */
using System;
using System.Runtime.InteropServices;

namespace ValleTra
{
    /// <summary>
    /// DEFAULT is -1, so default(AlbumSourceType) is EPISODE (0). UiAlbumAbstract keeps this value
    /// as an int field, so a cast is needed either way.
    /// </summary>
    public enum AlbumSourceType
    {
        ALBUM_SOURCE_TYPE_DEFAULT = -1,
        ALBUM_SOURCE_TYPE_EPISODE = 0,
        ALBUM_SOURCE_TYPE_SOURCE = 1
    }

    /// <summary>
    /// Internal voice control contract; every member returns void, so results reach callers by
    /// other means.
    /// </summary>
    internal interface AsrCtrl
    {
        void Initialize();
        void ListenVoice();
        void QuitVoice();
        void ResultInstant();
        void SetOverTime(int overtime);
        void Release();
    }

    public enum AuthVideoVipType
    {
        Free = 0,
        Vip = 1,
        Buy = 2,
        Coupon = 3
    }

    public enum BarrageShowType
    {
        Fixed = 0,
        ChangeWithCamera = 1
    }

    /// <summary>
    /// The attribute sets the cdecl calling convention for when this delegate is turned into a
    /// native function pointer; StructData is a ref parameter of the struct type T.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CallBackMarshal<T>(ref T StructData);

    /// <summary>
    /// Starts at 1, so default(CardType) is 0, which names no member; the values run without gaps
    /// from 1 to 21.
    /// </summary>
    public enum CardType
    {
        VideoTopic = 1,
        VideoRes = 2,
        LanlarioRecommend = 3,
        LanlarioChannel = 4,
        VideoTagSearch = 5,
        Entrance = 6,
        GameOperator = 7,
        CameVariety = 8,
        LanlarioVR = 9,
        LanlarioAttentionList = 10,
        UnrealateVideo = 11,
        UnrealateGame = 12,
        PlayList = 13,
        LiveCenterChannel = 14,
        HotPlay = 15,
        UpPlay = 16,
        PlayIndex = 17,
        SportLive = 18,
        Feed = 19,
        SportFeed = 20,
        RecommondPool = 21
    }

    /// <summary>
    /// Unknown is -1, so default(ChannelType) is FirstPage (0), not Unknown.
    /// </summary>
    public enum ChannelType
    {
        Unknown = -1,
        FirstPage = 0,
        Movie = 1,
        TvSeries = 2,
        ThreeDimension = 3,
        Cartoon = 4,
        Panorama = 5,
        Variety = 6,
        NetMovie = 7,
        Game = 8,
        Tech = 9,
        Documentary = 10,
        Auto = 11,
        Music = 12,
        Fashion = 13,
        Finance = 14,
        Travel = 15,
        Comedy = 16,
        Sport = 17,
        Origin = 18,
        Lanlario = 19,
        GameRecommend = 20
    }

    /// <summary>
    /// default(ConfigStatus) is NeedInitialUpdate (0), not UnInitialized (-1); only the first two
    /// members are negative.
    /// </summary>
    public enum ConfigStatus
    {
        UpdateError = -2,
        UnInitialized = -1,
        NeedInitialUpdate = 0,
        NeedUpdate = 1,
        Updating = 2,
        UpdateReady = 3,
        Updated = 4
    }

    /// <summary>
    /// Starts at 1, so default(DataSourceType) is 0, which names no member.
    /// </summary>
    public enum DataSourceType
    {
        Recommend = 1,
        BI = 2,
        Auto = 3,
        Search = 4,
        LanlarioLive = 5,
        LiveCenter = 6,
        SportLive = 7,
        Movie = 8
    }

    public enum DialogType
    {
        None = 0,
        Alert = 1,
        Input = 2,
        PushMessage = 3
    }

    public enum DownloadIconStatus
    {
        DownloadClickable = 0,
        Downloading = 1,
        DownloadNot = 2,
        DownloadFinish = 3
    }

    /// <summary>
    /// Values 0 to 4 line up with Idle through Error in VideoDownloadTaskUIStatus. Value 5 is
    /// UNAVAILABLE here but Waiting there, so an int cast between the two is faithful only up to 4.
    /// </summary>
    public enum DownloadState
    {
        DownloadState_IDLE = 0,
        DownloadState_STARTED = 1,
        DownloadState_PAUSED = 2,
        DownloadState_COMPLETE = 3,
        DownloadState_ERROR = 4,
        DownloadState_UNAVAILABLE = 5
    }

    public interface DynamicPage
    {
        void StartUpdate();
    }

    public enum EunZipError
    {
        None = 0,
        ErrorIO = 1
    }

    /// <summary>
    /// Invalid is 1, not 0, so default(FrameFormat) is an unnamed 0 rather than Invalid.
    /// </summary>
    public enum FrameFormat
    {
        FrameFormat_Invalid = 1,
        FrameFormat_I420 = 2,
        FrameFormat_NV12 = 3,
        FrameFormat_FBVC = 4
    }

    /// <summary>
    /// onError carries its code as a string, not a number.
    /// </summary>
    public interface IChatConnectListener
    {
        void onConnected();
        void onError(string code, string message);
        void onRoomClosed();
    }

    /// <summary>
    /// onSend reports success as a bool, with the error code and message as strings.
    /// </summary>
    public interface IChatMessageListener
    {
        void onSend(bool success, string errorCode, string errorMsg);
        void onReceive(string message);
    }

    public enum KeyType
    {
        Charactor = 0,
        Delete = 1,
        Symbol = 2,
        ToUpper = 3,
        ToLower = 4,
        Enter = 5
    }

    public enum KeyboardType
    {
        KeyboardUpperLetter = 0,
        KeyboardLowerLetter = 1,
        KeyboardSymbol = 2,
        KeyboardNumber = 3,
        keyboardBtn = 4
    }

    public enum LiveMode
    {
        Invalid = 0,
        NotStarted = 1,
        Streaming = 2,
        Playback = 3,
        Finished = 4
    }

    /// <summary>
    /// Values are sparse (0, 8, 10 to 12, 15, 16). Unknow is -1, so default(LiveSubtype) is Comic
    /// (0).
    /// </summary>
    public enum LiveSubtype
    {
        Unknow = -1,
        Comic = 0,
        Sport = 8,
        SportFootball = 10,
        SportTennis = 11,
        SportGolf = 12,
        SportFighting = 15,
        SportOthers = 16
    }

    public enum MessageType
    {
        DownloadStateChange = 0,
        CubeError = 1,
        ProgressChange = 2
    }

    /// <summary>
    /// ObjectDelegate and YKButtonEvent share one signature but are distinct delegate types, so an
    /// instance of one cannot be assigned to the other without wrapping.
    /// </summary>
    public delegate void ObjectDelegate(YK_BtnConsoleWidget widget, object parm);

    public delegate void OnInputCallBack(YK_FocusWidget param);

    /// <summary>
    /// Min (4001) and Max (4999) bound the page values 4002 to 4011. The video page values sit
    /// below Min and LoadingAnimation and Opening sit above Max, so a range test against Min and
    /// Max leaves them out.
    /// </summary>
    public enum OverlayValue
    {
        None = 0,
        VideoPageDefault = 2999,
        VideoPageHigh = 3000,
        Min = 4001,
        MP_TAB_CHANNEL = 4002,
        MP_TAB_CHANNEL_SUB = 4003,
        HistoryTabPoster = 4004,
        SubMainPagePoster = 4005,
        HISTORY_TITLE = 4006,
        ListPagePoster = 4007,
        ListPageCornor = 4008,
        LocalVideoPage = 4009,
        DetailedPageTextStatic = 4010,
        DetailedPageTextDynamic = 4011,
        Max = 4999,
        LoadingAnimation = 5000,
        Opening = 5001
    }

    /// <summary>
    /// default(PageDataStatus) is None; LoadingImageError is the only negative value.
    /// </summary>
    public enum PageDataStatus
    {
        LoadingImageError = -1,
        None = 0,
        Uninitialized = 1,
        LoadingAsset = 2,
        LoadingAssetDone = 3,
        Initialized = 4,
        LoadingData = 5,
        LoadingDataDone = 6,
        LoadingImage = 7,
        LoadingImageDone = 8,
        ImageDestroyed = 9
    }

    public enum PageVisibleStatus
    {
        None = 0,
        Invisible = 1,
        ShouldShow = 2,
        Visible = 3
    }

    /// <summary>
    /// Starts at 1, so default(PanoType) is 0, which names no member.
    /// </summary>
    public enum PanoType
    {
        Normal = 1,
        AllPanorama = 2,
        PartialParanorama = 3
    }

    public enum PluginPlayType
    {
        Online = 0,
        OfflineDownloaded = 1,
        OfflineDownloading = 2
    }

    /// <summary>
    /// The values are sequential rather than bit flags and there is no [Flags] attribute, so OR-ing
    /// them collides: ImageFromUrl | LoadingTexutre gives 3, which reads back as ImageFromLocal.
    /// </summary>
    public enum PosterImageFlag
    {
        None = 0,
        ImageFromUrl = 1,
        LoadingTexutre = 2,
        ImageFromLocal = 3,
        ImageFromCache = 4
    }

    /// <summary>
    /// Plain sequential values as in PosterImageFlag, so Vip | FunVip yields 3, which reads back as
    /// Charge.
    /// </summary>
    public enum PosterMarkFlag
    {
        None = 0,
        Vip = 1,
        FunVip = 2,
        Charge = 3,
        Coupon = 4,
        ThreeD = 5,
        Panorama = 6,
        ThreeDPanorama = 7,
        SportVip = 8,
        SportPay = 9
    }

    /// <summary>
    /// Invalid (0) is the default, and the three interactive kinds are 8 to 10.
    /// </summary>
    public enum DordatorStaticVideoType
    {
        Invalid = 0,
        Normal2d3d = 1,
        NormalPanorama = 2,
        Live2d3d = 3,
        LivePanorama = 4,
        NormalSport = 5,
        SportLive = 6,
        LanlaRio = 7,
        NormalInteract = 8,
        PanoramaInteract = 9,
        BlackCatInteract = 10
    }

    /// <summary>
    /// Only 1, 3 and 100 are named. default(QxLivePlatform) is 0, which names no member, and a cast
    /// from 2 gives an unnamed value.
    /// </summary>
    public enum QxLivePlatform
    {
        PCLive = 1,
        AppLive = 3,
        VRLive = 100
    }

    /// <summary>
    /// Both is its own value, 2, not Vertical | Horizon; that OR would give 1 and read back as
    /// Horizon.
    /// </summary>
    public enum SlideDirection
    {
        Vertical = 0,
        Horizon = 1,
        Both = 2
    }

    public enum ThreadPoolType
    {
        PosterImage = 0,
        TVAPI = 1,
        IO = 2,
        AssetDownload = 3,
        Login = 4,
        PrimaryHistory = 5,
        VideoPlay = 6,
        Single = 7,
        MetaDownload = 8
    }

    public enum ToastStyleEnum
    {
        Normal = 0,
        Green = 1,
        Gold = 2
    }

    public enum UFOSubPageNames
    {
        None = 0,
        UFOLogin = 1
    }

    /// <summary>
    /// A serializable value type, so every assignment or by-value pass copies all of its fields.
    /// Many ids here are ulong and many flags uint, while SquareInterface returns long and int, so
    /// converting needs casts. A ulong above long.MaxValue turns negative under an unchecked cast
    /// to long.
    /// </summary>
    [Serializable]
    public struct UiAlbumAbstract
    {
        public uint isLanlarioAb;
        public uint chnId;
        public ulong qpId;
        public string name;
        public string pic;
        public string tvPic;
        public string resPic;
        public string verticalPic;
        public uint panoType;
        public uint videoType;
        public uint tvCount;
        public string topicMovieHallId;
        public string topicDynamicHallId;
        public string payMark;
        public uint is3D;
        public int typeof3D;
        public uint len;
        public string score;
        public string time;
        public ulong ugcUploaderId;
        public string icon;
        public string nickname;
        public string latestTime;
        public int albumSourceType;
        public int isDown;
        public int isSubscribe;
        public ulong freetime;
        public ulong offtime;
        public ulong trailers;
        public uint isLive;
        public ulong liveStartPlayTime;
        public ulong liveStopPlayTime;
        public ulong liveMaxPlayBackPeriod;
        public ulong liveVodId;
        public ulong liveChnId;
        public string liveFOV;
        public string liveModels;
        public string movieHallID;
        public string promptDesc;
        public uint episodesNum;
        public uint tvsets;
        public uint isInteract;
        public ulong roomId;
        public int roomIsEnable;
        public int roomShouldDisplay;
        public ulong qxUserId;
        public string qxNickName;
        public uint qxRoomId;
        public uint qxIsLive;
        public uint qxIsFullLive;
        public uint qxTotalNum;
        public string qxFlv;
        public int qxIsVrAnchor;
        public string qxUserIcon;
        public int qxLive_platform;
        public uint qxLivePlatform;
        public string qxLiveImage11;
        public string qxRecImage11;
        public string qxLiveImage34;
        public string qxImageWideBig;
        public string qxImageSquareBig;
        public string qxImageSquareSmall;
        public string qxRecImage34;
        public string qxCategoryName;
        public long aiVideo;
        public long introVideo;
        /// <summary>
        /// Both of these are bool here, while SquareInterface exposes IsDordatorPro and IsExcl as
        /// int.
        /// </summary>
        public bool isDordatorPro;
        public bool isExcl;
        /// <summary>
        /// SecondPageType is declared in the global namespace, not in ValleTra.
        /// </summary>
        public SecondPageType _pageType;
        public string rpage;
        public ulong parentQpId;
        public string parentAlbumName;
        public bool isEntity;
    }

    /// <summary>
    /// The non-error outcomes are 0 to 2 and the errors start at 100, so the two groups are apart
    /// by value.
    /// </summary>
    public enum UiStatus
    {
        UiStatusOK = 0,
        UiStatusOKNoData = 1,
        UiStatusAppQuit = 2,
        UiStatusError = 100,
        UiStatusErrorNotReady = 101,
        UiStatusErrorInvalidParamter = 102,
        UiStatusErrorInvalidKeyInput = 103,
        UiStatusErrorTimeout = 104,
        UiStatusErrorConnectionLost = 105,
        UiStatusErrorServerInvalid = 106,
        UiStatusErrorVideoPlayFailed = 107
    }

    public enum VRInputType
    {
        None = 0,
        ReticleIntact = 1,
        Controller = 2,
        TouchPad = 3,
        Voice = 4,
        GamePad = 5
    }

    /// <summary>
    /// Shares names with VideoDownloadTaskUIStatus but not numbers: ScTaskNull is 2 here and 10
    /// there, so casting VideoDownloadRet_ScTaskNull to the UI enum gives Paused.
    /// </summary>
    public enum VideoDownloadRet
    {
        VideoDownloadRet_Succ = 0,
        VideoDownloadRet_ScError = 1,
        VideoDownloadRet_ScTaskNull = 2,
        VideoDownloadRet_DownloaderMgrNull = 3,
        VideoDownloadRet_BitStreamNotFoundDefinition = 4,
        VideoDownloadRet_BitStreamNotFoundAudioType = 5,
        VideoDownloadRet_InvalidParam = 6
    }

    public enum VideoDownloadTaskUIStatus
    {
        Idle = 0,
        Started = 1,
        Paused = 2,
        Complete = 3,
        Error = 4,
        Waiting = 5,
        Checking = 6,
        AddTaskFaile = 7,
        OnlyVipAllow = 8,
        EmptyBitStream = 9,
        ScTaskNull = 10,
        DownloaderMgrNull = 11,
        InvalidParam = 12,
        VipBitStream = 13
    }

    /// <summary>
    /// Normal is 0 and the default here, while in PanoType Normal is 1, so the two enums do not
    /// share numbering.
    /// </summary>
    public enum VideoType
    {
        Normal = 0,
        Panorama360 = 1,
        Panorama180 = 2,
        WideAngle = 3
    }

    public delegate void VoidDelegate();

    public delegate void YKButtonEvent(YK_BtnConsoleWidget widget, object param);

    public enum YKTimeDebugType
    {
        None = 0,
        PrepareVideoData = 1,
        SDKInit = 2,
        DataReq = 3,
        Prepare = 4,
        PreStart = 5,
        Start = 6,
        FirstFrame = 7,
        InVideoReq = 8,
        PlayVideoTotal = 9
    }

    public interface YK_ControlInterface
    {
        string GetParamsString();
    }

    public enum dataLayoutType
    {
        videoType = 0,
        lanlarioType = 1,
        gameOperationType = 2,
        gameListType = 3,
        quickEntryType = 4,
        vrLiveType = 5,
        attentionAnchorType = 6,
        otherType = 7,
        liveCenterVR = 8,
        Sport = 9
    }

    public enum historyRecordType
    {
        fromNet = 0,
        fromLocal = 1
    }

    /// <summary>
    /// Single uint field; as a struct it defaults to sequential layout like the other qv_ structs.
    /// </summary>
    public struct qv_count
    {
        public uint count;
    }

    public enum qv_pageQuery
    {
        unturn_page = 0,
        turn_page = 1
    }

    /// <summary>
    /// Holds a raw pointer to native characters. Reading the text takes a Marshal call such as
    /// PtrToStringAnsi, and the struct does nothing to free the memory.
    /// </summary>
    public struct qv_pchar_wrapper
    {
        public IntPtr pchar;
    }

    /// <summary>
    /// default(qv_queryMode) is common_query (0).
    /// </summary>
    public enum qv_queryMode
    {
        common_query = 0,
        cache_query = 1,
        serverAllCount_query = 2,
        allQueriedCount_query = 3
    }

    /// <summary>
    /// Structs default to sequential layout, so the field order here is the native field order.
    /// Each LPStr field is marshaled as a null-terminated single-byte char string.
    /// </summary>
    public struct qv_request_param
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string url;
        [MarshalAs(UnmanagedType.LPStr)]
        public string header;
        [MarshalAs(UnmanagedType.LPStr)]
        public string method;
        [MarshalAs(UnmanagedType.LPStr)]
        public string payload;
        public int st;
        /// <summary>
        /// The native response pointer is left as a raw pointer.
        /// </summary>
        public IntPtr respPtr;
    }
}
