/// <summary>
/// Holds the base address of each backend service in public static fields that other code reads.
/// Most of them stay empty until ReSetUrl copies the private constants into them. It picks release
/// or debug hosts by eClientUse and plain or secure HTTP by isHttps, so set those two flags first
/// and call ReSetUrl again after any change. StandIn maps a non-file Uri onto a server named by an
/// environment variable, keeping only its path and query.
/// </summary>
public class DomainUtils
{
    /// <summary>
    /// Read only inside ReSetUrl, so changing it has no effect on the URL fields until ReSetUrl
    /// runs again.
    /// </summary>
    public static bool isHttps = true;
    public static string VrServerUrl = string.Empty;
    public static string PassportServerUrl = string.Empty;
    public static string BossServerUrl = string.Empty;
    public static string BossVipServerUrl = string.Empty;
    public static string BossApiServerUrl = string.Empty;
    public static string BossActServerUrl = string.Empty;
    public static string SportServerUrl = string.Empty;
    public static string HistoryServerUrl = string.Empty;
    /// <summary>
    /// ReSetUrl never assigns the two security URLs or VrUpvideo, so they keep these initial values
    /// in both modes.
    /// </summary>
    public static string SecurityServerUrl = "https://verify.vrvideo.example";
    public static string SecurityServerUrl2 = "https://verify-backup.vrvideo.example";
    public static string LanlaRioServerUrl = string.Empty;
    public static string LanlaRioP2ServerUrl = string.Empty;
    public static string VrFeedUrl = string.Empty;
    public static string VrUpvideo = "http://upload.vrvideo.example";

    // ********************* 测试域名 *********************************** //
    private static readonly string VR_SERVER_DBG = "http://203.0.113.10:35000";
    private static readonly string VR_SERVER_REL = "http://api.vrvideo.example";
    // Https
    private static readonly string VR_SERVER_REL_HTTPS = "https://vr-api.vrvideo.example";
    // 登录以及手机验证
    private static readonly string PASSPORT_SERVER_REL_HTTPS = "https://passport.vrvideo.example";

    // 会员Boss
    private static readonly string BOSS_SERVER_REL = "http://serv.vip.vrvideo.example";
    // HTTPS 协议
    private static readonly string BOSS_VIP_SERVER_REL_HTTPS = "https://vinfo.vip.vrvideo.example";
    private static readonly string BOSS_API_SERVER_REL = "http://api.vip.vrvideo.example";

    // 推荐字典接口
    private static readonly string BOSS_ACT_SERVER_REL = "http://act.vip.vrvideo.example";
    
    // 体育赛事服务器
    private static readonly string SPORT_SERVER_REL = "http://cooperation.sportspartner.example";

    // 猜你喜欢接口
    private static readonly string HISTORY_SERVER_REL = "http://l.rcd.vrvideo.example/apis/mbd";
    private static readonly string HISTORY_SERVER_REL_HTTPS = "https://l-rcd.vrvideo.example/apis/mbd";

    // 恰秀
    private static readonly string LANLARIO_SERVER_DBG_HTTPS = "https://test-m.liveshow.example";
    private static readonly string LANLARIO_SERVER_REL_HTTPS = "https://m.liveshow.example";
    // 恰秀P2     
    private static readonly string LANLARIO_P2_SERVER_DBG = "http://test-m2.liveshow.example";
    private static readonly string LANLARIO_P2_SERVER_REL = "http://m2.liveshow.example";

    /// 互动服务
    private static readonly string Interactive_SERVER_REL = "http://iface2.vrvideo.example";
    private static readonly string Interactive_SERVER_DBG = "http://203.0.113.99";

    // VR Feed联调接口
    private static readonly string VR_Feed_DBG = "http://feed-test.vrvideo.example";  // test 
    private static readonly string VR_Feed_REL = "http://feed.vrvideo.example";

    // ********************* 接口使用 ************************* //

    public static EnumClientUse eClientUse = EnumClientUse.Gold;

    /// <summary>
    /// The server setting: the environment variable STANDIN_SERVER_URL names the server that
    /// stands in for every host; an address keeps its path and query and goes there. Without it
    /// no address is reachable. A file address stays on the disk.
    /// </summary>
    public static System.Uri StandIn(System.Uri address)
    {
        // File addresses come back unchanged before the environment is read, so they work even
        // when the variable is unset.
        if (address.IsFile)
        {
            return address;
        }
        // Read on every call, so a change to the variable takes effect on the next address.
        string server = System.Environment.GetEnvironmentVariable("STANDIN_SERVER_URL");
        if (string.IsNullOrEmpty(server))
        {
            throw new System.Net.WebException("STANDIN_SERVER_URL is not set");
        }
        // PathAndQuery begins with a slash, so it replaces any path in the server value: only the
        // server's scheme, host and port are kept, and the fragment of the original address is
        // dropped.
        return new System.Uri(new System.Uri(server), address.PathAndQuery);
    }
    /// <summary>
    /// Unlike the other URL fields it has no initializer, so it is null, not empty, until ReSetUrl
    /// runs.
    /// </summary>
    public static string InteractiveServerUrl;

    /// <summary>
    /// Only the VR, feed, LanlaRio, LanlaRio P2 and interactive URLs change with eClientUse. isHttps
    /// affects VrServerUrl only in release, and HistoryServerUrl in both modes.
    /// </summary>
    public static void ReSetUrl()
    {
        if (eClientUse == EnumClientUse.Gold)
        {

            VrServerUrl = (isHttps ? VR_SERVER_REL_HTTPS : VR_SERVER_REL);
            VrFeedUrl = VR_Feed_REL;
        }
        else
        {
            // The debug VR host is plain HTTP whatever isHttps says.
            VrServerUrl = VR_SERVER_DBG;
            VrFeedUrl = VR_Feed_DBG;
        }
        // These six hosts do not depend on eClientUse.
        PassportServerUrl = PASSPORT_SERVER_REL_HTTPS;
        BossServerUrl = BOSS_SERVER_REL;
        BossVipServerUrl = BOSS_VIP_SERVER_REL_HTTPS;
        BossApiServerUrl = BOSS_API_SERVER_REL;
        BossActServerUrl = BOSS_ACT_SERVER_REL;
        SportServerUrl = SPORT_SERVER_REL;
        // The history host depends on isHttps only, in both modes.
        HistoryServerUrl = isHttps ? HISTORY_SERVER_REL_HTTPS : HISTORY_SERVER_REL;
        if (eClientUse == EnumClientUse.Gold)
        {
            LanlaRioServerUrl = LANLARIO_SERVER_REL_HTTPS;
            LanlaRioP2ServerUrl = LANLARIO_P2_SERVER_REL;
            InteractiveServerUrl = Interactive_SERVER_REL;
        }
        else
        {

            // In debug the LanlaRio host is still HTTPS, while its P2 and interactive hosts are
            // plain HTTP.
            LanlaRioServerUrl = LANLARIO_SERVER_DBG_HTTPS;
            LanlaRioP2ServerUrl = LANLARIO_P2_SERVER_DBG;
            InteractiveServerUrl = Interactive_SERVER_DBG;
        }
    }
}
