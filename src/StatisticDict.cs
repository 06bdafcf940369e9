/// <summary>
/// Holds the fixed keys used when recording statistics: error and performance event ids, app
/// lifecycle event ids, page and control names, and video source levels. The integer category ids 0
/// to 7 also serve as indexes into PageHome and PageList. Those two arrays and CtrlRelated stay
/// null until Initialize runs, so it must be called before anything indexes them.
/// ChannelId2CategoryId turns a channel id into one of these category ids, and the event and error
/// id strings are the keys StatisticEntity uses to look up numeric pingback types and error codes.
/// </summary>
public class StatisticDict
{
    // 错误
    public const string ErrorCrashCSharp = "Internal_ErrorCrashCSharp";
    public const string ErrorRegister = "TVApi_Register_Fail";
    public const string ErrorRecommend2D = "TVApi_Recommend2D_Fail";
    // 性能
    public const string TechDuration = "Tech_Duration";


    // 事件的埋点类型的开始结束
    public const string EventAppStartupBegin = "Internal_EventAppStartupBegin"; // 启动开始
    public const string EventAppStartupEnd = "Internal_EventAppStartupEnd"; // 启动结束
    public const string EventAppDuration = "Internal_EventAppDuration"; // 应用时长
    public const string VideoPlayDuration = "Internal_VideoPlayDuration"; // 视频播放时长
    // ============ 页面统一 ====================
    // 一级页面标示
    public const int CategoryFirstPage = 0; // 首页
    public const int CategoryPanorama = 1; // 全景
    public const int CategoryTV = 2; // 电视剧
    public const int CategoryMovie = 3; // 电影
    public const int CategoryCartoon = 4; // 动漫
    public const int CategoryVariety = 5; // 综艺
    public const int Category3D = 6; // 3D
    /// <summary>
    /// Private fallback category for channels of no known type; its slot in PageHome and PageList
    /// holds an empty string.
    /// </summary>
    private const int CategoryUnknown = 7;
    /// <summary>
    /// Eight slots: the seven public categories 0 to 6 plus unknown. Used as the array length below
    /// so that every category id, unknown included, is a valid index.
    /// </summary>
    private const int CategoryCount = CategoryUnknown + 1;

    // 一级页面标示名字
    public static string[] PageHome;

    public static string[] PageList;

    // 控件名定义
    public const string CtrlBackVirtualBtn = "vrbtn_backv";
    public const string CtrlBackBtn = "vrbtn_backr";
    public const string CtrlPlayButton = "vr_playpg_play";
    public const string CtrlPauseButton = "vr_playpg_pause";
    public const string CtrlProgressBar = "vr_playpg_drag";
    public const string CtrlVideoStream = "vr_clarity_change";
    public const string CtrlVideoEpisode = "vr_playpg_album";
    public static string[] CtrlRelated;
    public const string CtrlUpdate = "vr_updt_bgn";

    // 页面名定义
    public static string PageHistory = "vr_history";
    public static string PageDescription = "vr_videodetail"; // 选集页(TV剧)/影片详情(电影)
    public static string PageVideo = "vr_videoplay";

    public static void Initialize()
    {
        // Entries follow category id order, so PageHome[CategoryMovie] (index 3) is the movie page
        // name. Reordering the entries breaks that mapping, and index 7 stays empty for
        // CategoryUnknown.
        PageHome = new string[CategoryCount]
        {
            "vr_hmpg_firstpage", // 首页
            "vr_hmpg_fullview", // 全景
            "vr_hmpg_tvplay", // 电视剧
            "vr_hmpg_movie", // 电影
            "vr_hmpg_cartoon", // 动漫
            "vr_hmpg_variety", // 综艺
            "vr_hmpg_3d", // 3D
            string.Empty // 无
        };

        // Same length and order as PageHome, giving the list page name for each category id.
        PageList = new string[CategoryCount]
        {
            "vr_list_firstpage", // 首页
            "vr_list_fullview", // 全景
            "vr_list_tvplay", // 电视剧
            "vr_list_movie", // 电影
            "vr_list_cartoon", // 动漫
            "vr_list_variety", // 综艺
            "vr_list_3d", // 3D
            string.Empty // 无
        };

        // Fixed at three control names, kept in the order written, so valid indexes are 0 to 2.
        CtrlRelated = new string[3]
        {
            "vr_playpg_bnnr3",
            "vr_playpg_bnnr2",
            "vr_palypg_bnnr1"
        };
    }


    /// <summary>
    /// Sends the enum's numeric value as text, e.g. VideoSourceL1.TwoD gives "2".
    /// </summary>
    public static string GetVideoSourceL1Str(VideoSourceL1 videoSourceL1)
    {
        return ((int)videoSourceL1).ToString();
    }

    public enum VideoSourceL1
    {
        Plugin = 1, // 插件
        TwoD = 2, // 2d
        ThreeD = 3, // 3d
    }

    public enum VideoSourceL2
    {
        Default = 0, // 默认
        ver_home_recommend = 1, // 版本首页推荐合辑
        ver_channel_list = 2, // 版本频道列表
        ver_topicdetail = 3, // 版本专题详情
        ver_search_list = 4, // 版本搜索列表
        split_home_recommend = 5, // 独立包首页推荐合辑
        split_channel_list = 6, // 独立包频道列表
        split_history_list = 7, // 独立包播放历史列表
        split_download_list = 8, // 独立包已下载列表
        split_play_episodes = 9, // 独立包播放页选集推荐
        split_related_suggestion = 10, // 独立包播放页相关专辑推荐
        continue_to_play = 11, // 继续播放
        home = 12, // 首页
        channel = 13, // 频道列表
        search_list = 14, // 搜索列表
        history_list = 15, // 历史播放列表
        play_change = 16, // 换一组推荐合辑
        play_suggest = 17, // 播放页相关推荐
        play_episodes = 18, // 播放页选集推荐
        autoplay = 19, // 自动播片
    }

    /// <summary>
    /// Takes a string rather than a VideoSourceL2 and returns it unchanged.
    /// </summary>
    public static string GetVideoSourceL2Str(string videoSourceL2)
    {
        return videoSourceL2;
    }

    // 根据频道的Id来判断是属于哪个一级页面
    public static int ChannelId2CategoryId(uint channelId)
    {
        // The channel type comes from TVApiUtil. Each listed type maps to its category, e.g.
        // Panorama gives 1 and Movie gives 3, and any other type falls to CategoryUnknown (7),
        // whose page names are empty strings.
        ValleTra.ChannelType channelType = ValleTra.TVApiUtil.GetChannelType(channelId);
        int categoryType = CategoryUnknown;
        switch (channelType)
        {
            case ValleTra.ChannelType.Panorama:
                categoryType = CategoryPanorama;
                break;
            case ValleTra.ChannelType.ThreeDimension:
                categoryType = Category3D;
                break;
            case ValleTra.ChannelType.TvSeries:
                categoryType = CategoryTV;
                break;
            case ValleTra.ChannelType.Movie:
                categoryType = CategoryMovie;
                break;
            case ValleTra.ChannelType.Cartoon:
                categoryType = CategoryCartoon;
                break;
            case ValleTra.ChannelType.Variety:
                categoryType = CategoryVariety;
                break;
            default:
                categoryType = CategoryUnknown;
                break;
        }
        return categoryType;
    }

    /// <summary>
    /// Home page indexes are used as category ids unchanged, so this holds only while the home tab
    /// order matches the Category constants.
    /// </summary>
    public static int HomePageIdx2CategoryId(int homePageIdx)
    {
        return homePageIdx;
    }
}
