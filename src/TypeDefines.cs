using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

using ValleTra;
using static ValleTra.VideoDownloadService;

/// <summary>
/// The steps of the cashier flow are grouped as VIP, video and cancel-dialog steps. The values are
/// implicit, so inserting an entry renumbers every entry after it.
/// </summary>
public enum ECashierStep
{
    VIP_CANCEL,                 //点击vip取消
    VIP_CANCEL_HANDLE,          //vip取消处理

    VIP_BINDPHONE,              //vip绑定手机号
    VIP_LOGIN,                  //vip登陆
    VIP_GETSMS,                 //vip获取验证码
    VIP_PAID,                   //vip支付
    VIP_PAID_WITH_SPORT,        //开通colorful vip返回sport的结果回调
    VIP_OPEN_H5,                //打开h5开通vip


    VIDEO_CANCEL,               //点击视频取消
    VIDEO_CANCEL_HANDLE,        //视频取消处理

    VIDEO_BINDPHONE,            //视频绑定手机号
    VIDEO_LOGIN,                //视频登陆
    VIDEO_GETSMS,               //视频获取验证码
    VIDEO_PAID,                 //视频支付
    VIDEO_OPEN_H5,              //打开h5购买视频


    SMS_CANCEL,                 //短信取消
    CANCEL_WITH_CONFIRM,        //收银台取消确认框
    CANCEL_ROAD_TO_H5,          //点击取消之后的前往H5的框
    VIP_PAID_RENEW
}

public enum CashierType
{
    VIP_CASHIER = 1,
    VIDEO_CASHIER,
    SPORT_VIP_CASHIER,
    SPORT_VIDEO_CASHIER
}

public enum CashierAction
{
    OpenVip = 0,
    RenewVip = 1
}

public enum CashierLink
{
    none = 0,
    Vr=1,
    Sport=2,
    Diamond=3
}

public enum AuthDialogBoxStyleEnum
{
    Normal = 0,
    Green, 
    Gold
}

/// <summary>
/// The values are not contiguous and may match external codes, so keep the explicit numbers when
/// adding entries.
/// </summary>
public enum EnumVipType
{
    NotVip = 0,
    GoldVip = 1,
    SilverVip = 3,
    GemVip = 4,
    StudentVip = 16,
    SportNormalVip = 14,
    SportSuperVip = 18,
    VRVip=50,
}

/// <summary>
/// -1 means the user is not a VIP; 0 is a valid status code, not a default.
/// </summary>
public enum EnumVipStatus
{
    NotVip = -1,
    BlockTemporary = 0,
    Valid = 1,
    BlockForever = 2,
    Overdue = 3
}


/// <summary>
/// 网络类型
/// </summary>
public enum NetWorkType
{
    unknow = -1,
    //无网络
    //用户需联网时 需进行相应处理
    noNetwork,//0
    //WIFI
    WIFI,//1
    //GPRS
    GPRS,//2
    DEGE,//3
    UMTS, //4

    HSDPA, //5
    HSUPA,  //6
    HSPA,    //7

    CDMA,//8
    EVDO_0, //9
    EVDO_A,//10
    NET_1xRTT,//11
    HSPAP,//12
    Ethernet,//13
    LTE,//14
    mobileNetWork,

    Net2G,
    Net3G,
    Net4G,
    Net5G,
}
public interface IUfoManager
{
    void mUfoMenuBtn();
    void mUfoMenuOver();
    void mUfoMenuOut();
}

//用来区分唯一的视频资源 确定播放状态
public enum EnumClientUse
{
    Gold = 0,//白银  黄金
    QA1 = 1  //nba
}
//热度显示方式 播放量 热度 不显示
public enum HotDisplayType
{
    PlayCount = 0,
    Hot = 1,
    None = 2
}
public delegate void IntVoidCallBack(int value);
public delegate void IntBoolVoidCallBack(int value1, bool value2);
public delegate void IntIntVoidCallBack(int value1, int value2);
public delegate void LongLongVoidCallBack(long value1, long value2);
public delegate void IntTaskVoidCallBack(int value1, VideoDownloadTaskInfo task);
public delegate void IntIntTaskVoidCallBack(int value1, int value2, VideoDownloadTaskInfo task);



/// <summary>
/// 资源播放大类型
/// </summary>
public enum ModuleType
{
    None = 0,
    Page = 1,//节目页
    List = 2,//二级列表
    FixedList = 3//横向固定列表
}
public enum NextSquareType
{
    NONE,//无处理
    ALBUM,//专辑--节目页
    PERIPHERAL,//周边--节目页
    TOPIC,//专题--二级
    SUPER,//势能热点--二级
    RECOMMEND//猜你喜欢--横向
}
public interface IHVRHoverHandle : IEventSystemHandler
{
    void OnHvrPointerHover(PointerEventData eventData);
}
/// <summary>
/// 交互视频控制逻辑
/// </summary>
public interface IYkVideoInteractiveCtrl
{
    void Show(InterBaseData data);
    void Hide();
    bool IsShow();
    void Clear();
    IVG.Protocol.IXVAFENIndexInteractBlock GetCurInteractBlock();

}
public interface IYKLoadable {
    string AbName {
        get;
    }
    string AssetName {
        get;
    }
}

struct GifImageDesc
{
    /// <summary>
    /// 帧显示时间
    /// </summary>
    public int Delay;
    /// <summary>
    /// 处理方式
    /// </summary>
    public DisposalMethod Dispose;
    /// <summary>
    /// 透明色的字节
    /// </summary>
    public int Transparent;

    public int Left;

    public int Top;
    /// <summary>
    /// 图像的宽
    /// </summary>
    public int Width;
    /// <summary>
    /// 图像的高
    /// </summary>
    public int Height;

    public byte[] ColorMap;
    /// <summary>
    /// 图像数据
    /// </summary>
    public byte[] ImageData;
}

internal enum DisposalMethod
{
    /// <summary>
    /// 无动作
    /// </summary>
    NONE = 0,
    /// <summary>
    /// 继续绘制
    /// </summary>
    LEAVE = 1,
    /// <summary>
    /// 背景色填充
    /// </summary>
    BACKGND = 2,
    /// <summary>
    /// 恢复
    /// </summary>
    RESTORE = 3
}

/// <summary>
/// 初始化状态
/// </summary>
public enum InitType
{
    /// <summary>
    /// 正常启动
    /// </summary>
    Normal,
    /// <summary>
    /// 恢复状态
    /// </summary>
    Resume,
    /// <summary>
    /// 链接启动状态
    /// </summary>
    Link
}

public enum ControllerIndex
{
    NONE = 0,
    RIGHT_CONTROLLER = 1,
    LEFT_CONTROLLER = 2
}
public enum EnumLifeCycle
{
    Enter = 0,
    Exit = 1
}
