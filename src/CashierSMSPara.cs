/// <summary>
/// 计费短信-短厅--支付调起SDK传入参数类
/// </summary>
public class CashierSMSPara
{
    /// <summary>
    /// Sixteen entries, indexed by the VIP FC_Type value minus one, so VIP_PERSONAL_INFO (1) reads
    /// index 0 and VIP_VIDEO_SCENE (16) reads index 15.
    /// </summary>
    private static readonly string[] m_VipFC = 
    {
        "9a70af51ff8758ec",
        "a4af6afd4543f063",
        "a4af6afd4543f063",
        "bf45d07949500e3c",
        "9765a98885ac3786",
        "b2098ffb4dec7eca",
        "bfd9bb531ecdcfe5",
        "9fb41c71aa751449",
        "9faa67a2a927fbab",
        "a8652f5e009db224",
        "af8fa2db060dbefc",
        "bac20a79aa94711b",
        "9652768688adca4b",
        "8d3f059a27101e00",
        "902bb4766fd283ad",
        "b06ee71bd1c98602"
    };

    /// <summary>
    /// Five entries, indexed by the VIDEO FC_Type value minus 101, so VIDEO_PLAY_BRAND (101) reads
    /// index 0 and VIDEO_DOWNLOAD_SINGLE_BUY (105) reads index 4.
    /// </summary>
    private static readonly string[] m_VideoFC =
    {
        "947038f63caab656",
        "947038f63caab656",
        "bb2dbc6a30586ba2",
        "9fe5d41f2ed9e975",
        "af2b5eb49359e451"
    };
	
    /// <summary>
    /// The two groups are numbered apart, VIP values counting up from 0 and VIDEO values from 100,
    /// and GetFC uses that split to choose a table.
    /// </summary>
    public enum FC_Type
    {
        VIP_PLAY_START = 0, //vip开始播放前的浮层
        VIP_PERSONAL_INFO,
        VIP_PLAY_BRAND,
        VIP_PLAY_POPUP,
        VIP_PLAY_FIXEDSCREEN,
        VIP_CONSOLE_DOLBY,
        VIP_CONSOLE_BITSTREAM,
        VIP_DOWNLOAD_DOLBY,
        VIP_DOWNLOAD_BITSTREAM,
        VIP_DOWNLOAD_POPUP,
        VIP_RECOMMEND_POPUP,
        VIP_PLAY_BARRAGECOLOR,
        VIP_PLAY_UFO,
        VIP_DOWNLOAD_BUY_VIDEO,
        VIP_DETAIL_BUY_VIDEO,
        VIP_RECOMMEND_BUY_VIDEO,
        VIP_VIDEO_SCENE,

        VIDEO_PLAY_START = 100, //单片开始播放前的浮层
        VIDEO_PLAY_BRAND,
        VIDEO_PLAY_POPUP,
        VIDEO_PLAY_FIXEDSCREEN,
        VIDEO_DOWNLOAD_POPUP,
        VIDEO_DOWNLOAD_SINGLE_BUY
    };

    /// <summary>
    /// Chooses the table by comparing the enum's integer value with VIDEO_PLAY_START: values above
    /// it read m_VideoFC and the rest read m_VipFC, each shifted so the member right after its
    /// group's start value lands on index 0.
    /// </summary>
    public static string GetFC(FC_Type tp)
    {
        return ((int)tp > (int)FC_Type.VIDEO_PLAY_START)
            ? m_VideoFC[(int)tp - (int)FC_Type.VIDEO_PLAY_START - 1]
            : m_VipFC[(int)tp - 1];
    }
}
