/// <summary>
/// Carries the parameters of a payment message whose kind is an EnumBizType value stored as an int.
/// Each static factory sets type and only the fields that kind uses, and leaves every other string
/// field null. The VR VIP, paid-video and diamond VIP factories also stamp fv with FV_VALUE.
/// Because it is a struct, every copy is independent, so changing a field after it is passed along
/// does not affect the receiver's copy.
/// </summary>
public struct SendPayMsgParam
{
    public const string PID = "YOUR_PID";
    public const string FV_VALUE = "YOUR_FV_VALUE";

    public enum EnumBizType
    {
        OpenGoldVip = 1,    // 开通金币
        PayVideo = 2,       // 购买影片
        OpenVrVip = 3,      // 开通VR会员
        OpenSportVip = 4,   // 开通体育会员
        PaySportVideo = 5,  // 购买体育影片
		ActivationCode = 6, // 激活会员
		AutoRenew = 7,      // 订阅VR会员
        OpenDiamondVip = 8, // 开通钻石VIP会员
    }

    /// <summary>
    /// Holds the int value of EnumBizType. For example, CreateVrVip stores 3 and CreateDiamondVip
    /// stores 8.
    /// </summary>
    public int type;
    public string fc;
    public string aid;
    public string pid;
    public string title;
    // 体育
    public string cid;
    public string isLive;   // 0非直播 1直播

    public string uuid;

    public string fv;

    public static SendPayMsgParam CreateVrVip(string fcStr, string uuidStr) {
        return new SendPayMsgParam {
            type = (int)EnumBizType.OpenVrVip,
            fc = fcStr,
            fv = FV_VALUE,
            uuid = uuidStr,
        };
    }

    /// <summary>
    /// Only type is set, so fc, fv and every other field stay null.
    /// </summary>
    public static SendPayMsgParam CreateSportVip() {
        return new SendPayMsgParam {
            type = (int)EnumBizType.OpenSportVip,
        };
    }

    /// <summary>
    /// pid is taken from the productCode argument; the PID constant is not used here.
    /// </summary>
    public static SendPayMsgParam CreatePayVideo(string fcStr, string qpId, string titleStr, string productCode) {
        return new SendPayMsgParam {
            type = (int)EnumBizType.PayVideo,
            fc = fcStr,
            fv = FV_VALUE,
            aid = qpId,
            pid = productCode,
            title = titleStr,
        };
    }

    /// <summary>
    /// The sport video id goes into cid, not aid, and isLive is encoded as the string "1" or "0"
    /// instead of a bool.
    /// </summary>
    public static SendPayMsgParam CreatePaySportVideo(string qpId, bool isLiveVideo) {
        return new SendPayMsgParam {
            type = (int) EnumBizType.PaySportVideo,
            cid = qpId,
            isLive = isLiveVideo ? "1" : "0",
        };
    }

    public static SendPayMsgParam CreateActivationCode() {
        return new SendPayMsgParam {
            type = (int) EnumBizType.ActivationCode
        };
    }

    public static SendPayMsgParam CreateAutoRenew()
    {
        return new SendPayMsgParam
        {
            type = (int)EnumBizType.AutoRenew
        };
    }

    /// <summary>
    /// 开通钻石vip
    /// </summary>
    public static SendPayMsgParam CreateDiamondVip(string fcStr)
    {
        return new SendPayMsgParam
        {
            type = (int)EnumBizType.OpenDiamondVip,
            fc = fcStr,
            fv = FV_VALUE
        };
    }
}
