/*
 * Holds shared constants: mark and type codes that callers compare against, and the user-facing
 * text shown in tips, dialogs and buttons. Several text entries are composite format strings with
 * {0}, {1} or {2} placeholders that callers fill through string.Format. Some carry \n line breaks
 * or rich-text colour tags, which only render as intended in a text component that honours them.
 * Several different names hold identical text, so code that compares tip text by value cannot tell
 * which constant was used.
 */
using UnityEngine;
using UnityEngine.Events;
using LitJson;

namespace ValleTra
{
    /// <summary>
    /// Marks are compared as whole strings. The tennis, fun and sports variants all begin with
    /// PAY_MARK_ while the plain ones do not, so a prefix test on PAY_MARK_ matches only those
    /// variants.
    /// </summary>
    public class PayMarkValue
    {
        /// <summary>
        /// NONE_MARK is a real non-empty value, so a missing mark has to be tested for separately
        /// from NONE.
        /// </summary>
        public const string NONE = "NONE_MARK";
        public const string VIP = "VIP_MARK";
        public const string PAY = "PAY_ON_DEMAND_MARK";
        public const string COUPONS = "COUPONS_ON_DEMAND_MARK";
        public const string TENNIS_VIP = "PAY_MARK_TENNIS_VIP_MARK";
        public const string TENNIS_PAY = "PAY_MARK_TENNIS_PAY_ON_DEMAND_MARK";
        public const string TENNIS_COUPONS = "PAY_MARK_TENNIS_COUPONS_ON_DEMAND_MARK";
        public const string FUN_VIP = "PAY_MARK_FUN_VIP_MARK";
        public const string SPORTS_VIP = "PAY_MARK_SPORTS_VIP_MARK";
        public const string SPORTS_PAY = "PAY_MARK_SPORTS_TICKETS_MARK";
    }

    /// <summary>
    /// Every member is a const string written in Chinese, so the text is fixed at build time and
    /// cannot be switched to another language at run time from here.
    /// </summary>
    public class TipContent
    {
        public const string NoHistory = "暂无观看记录";

        public const string NoNetwork = "网络未连接";

        public const string NoNetwork2 = "网络无法连接";

        public const string BadNetwork = "网络状况不理想，请检查";

        public const string BadNetwork2 = "网络状况不理想，努力加载中";

        public const string AvailableNetwork = "连接到网络";

        public const string UpdateFailTryAgain = "更新失败请重试";



        /// <summary>
        /// The trailing ellipsis is part of the value, so a caller that appends its own would show
        /// it twice.
        /// </summary>
        public const string LoadingData = "数据加载中...";

        public const string PlayErrorDefault = "播放失败";

        public const string PlayErrorCannotPlay = "无法播放";

        public const string PlayErrorAuthAreaRestricted = "本地区无法观看";

        public const string ApplicationExit = "再按一次退出";
        public const string DonotReturnButton = "暂不退出";
        /// <summary>
        /// ReturnNow and DoReturnButton hold the same text.
        /// </summary>
        public const string ReturnNow = "立即退出";
        public const string DoReturnButton = "立即退出";

        public const string NoNetworkTryAgain = "请检查网络连接后重试";
        public const string NoNetworkPleaseCheck = "网络异常，请检查";
        public const string NoNetworkPleaseCheckVoice = "网络异常，请检查网络后重试";
        /// <summary>
        /// The number of seconds is literal text; nothing in these constants ties it to a timer.
        /// </summary>
        public const string ReturnTip = "5秒将退出VR模式，请将手机拿出";

        //水平频道
        public const string PlayVideoCellularUsageWarning = "当前正使用手机流量播放，是否继续观看？";
        public const string PlayVideoFailed2RetryMessage = "播放失败，请重试";
        public const string PlayVideoFailed2RetryMessageNetwork = "播放失败，请检查网络连接后重新起播";
        public const string PlayVideoActionContinue = "继续播放";
        public const string PlayVideoActionRetry = "重试播放";
        public const string PlayVideoActionQuit = "退出播放";

        //播放
        public const string BADLINK = "链接错误";
        public const string RequestInteractNetError = "出现异常，无法为您正常播放";
        public const string RequestInteractDiskFullError = "存储空间不足，无法完成视频文件解压";
        /// <summary>
        /// Has the same first line as RequestInteractNetError, with a second line after the \n.
        /// </summary>
        public const string RequestInteractNeedCustomer = "出现异常，无法为您正常播放\n联系客服反馈问题视频";
        public const string RequestInteractVersionError = "该影片需要更高阶的互动能力，当前版本无法支持";

        //互动电影
        public const string InteractWaitForSurprise = "别着急有惊喜";
        public const string InteractTipsForStoreLine = "故事线可回看";

        public const string VipMultipleDevices = "您的账号正在被多设备同时使用，请关闭其他设备播放或立即修改密码";
        public const string ChangePassword = "修改密码";
        public const string ReLogin = "重新登录";
        public const string LogOut = "退出登录";
        public const string TryAgain = "重试";

        public const string VipMultipleUsers = "检测到您的账号正在被多人共享，会员服务已暂停，请立即修改密码后可正常使用。";

        public const string VipMultipleUsersGearVR = "请前往示例视频网页/APP修改密码";

        public const string NoticeToReLogin = "您的密码已修改，请重新登录";

        /// <summary>
        /// Same wording as VipMultipleDevices but split across two lines with \n;
        /// New_vipMultipleUserUse does the same for VipMultipleUsers.
        /// </summary>
        public const string New_vipMultipleUser = "您的账号正在被多设备同时使用，\n请关闭其他设备播放或立即修改密码";

        public const string New_vipMultipleUserUse = "检测到您的账号正在被多人共享，\n会员服务已暂停，请立即修改密码后可正常使用。";

        public const string New_LiveNotStart = "直播未开始";

        public const string New_LiveOver = "直播已结束";

        public const string New_LiveNotStartTitle = "直播开始时间";

        public const string LiveStatusError = "暂无法播放，请稍后再试";

        /// <summary>
        /// The \n splits the message into two lines when shown.
        /// </summary>
        public const string VipStopService = "检测到您的账号被严重分享，多次警告无效，\n根据《示例视频会员服务协议》该账号已被永久封禁。";

        public const string PlayErrorVideoRemoved = "该节目已下线";

        public const string PlayErrorVideoRemovedForCopyRight = "由于版权原因，该节目已下线";

        public const string PlayErrorChannelRemoved = "该频道已下线";

        public const string PlayErrorAuthAreaRestrictedCommon = "该视频在本地区暂时无法观看";
        public const string PlayErrorAuthAreaRestrictedChina = "仅支持中国大陆地区使用";

        public const string PlayErrorLoading = "播放器加载中...";

        public const string PlayCommonCancel = "取消";
        public const string PlayIKnow = "知道了";

        public const string PopupTipDRM = "本片受版权方约束，需要使用DRM码流播放\n请登录示例视频手机客户端/iPad客户端进行观看";

        public const string PlayErrorAuthAreaRestricted2 = "您所在地区无法播放本视频";

        public const string AlbumInfoError = "获取数据失败";


        /// <summary>
        /// The leading spaces are part of the value and push the title right when rendered, so
        /// trimming it changes the layout.
        /// </summary>
        public const string HealthTipTitle = "         健康安全使用贴士";
        /// <summary>
        /// Five numbered lines joined by \n. The last item refers back to the first four, so adding
        /// or removing an item means editing that line too.
        /// </summary>
        public const string HealthTipContent = "1. 使用时请保持坐姿或静止。\n2. 避免快速转动头部减少眩晕。\n3. 若身体出现不适请停止使用。\n4. 13岁以下的儿童请勿使用。\n5. 忘掉以上4条，进入VR世界！";
        public const string HealthTipBtnText = "盯住这里确认并继续";

        //空页面
        public const string EmptyPageNoNetwork = "oops,你的网络好像有问题..";
        public const string EmptyPageNoContent = "啊咧 这里还没有内容呦";

        //下载
        public const string DownloadUsingCellularNetwork = "当前正在使用手机流量，是否下载";
        /// <summary>
        /// These download button texts repeat some general button texts such as PlayCommonCancel,
        /// but they are separate constants, so changing one leaves the others as they are.
        /// </summary>
        public const string DownloadCancel = "取消";
        public const string DownloadDelete = "删除";
        public const string DownloadConfirmToDownload = "确认";
        public const string DownloadOK = "知道了";
        public const string DownloadRetry = "重试";
        public const string DownloadConfirm = "确认下载";
        public const string DownloadCleanStorage = "清理空间";
        public const string DownloadCheckNetwork = "检查网络情况";
        public const string DownloadCheckStorage = "空间不足无法下载，请清理后重试";
        /// <summary>
        /// The size limit is written into the text; it is not read from any setting here.
        /// </summary>
        public const string NewDownloadCheckStorage = "空间不足100M，无法下载";
        public const string NewNeedCouponToDownload = "使用电影点播券可下载本片";
        /// <summary>
        /// Takes the remaining coupon count as {0}; if the text is shown without string.Format, the
        /// braces appear literally. NewDownloadVipDlgPayCoupon holds the same text.
        /// </summary>
        public const string NewVipHasCouponToDownload = "当前剩余{0}张电影点播券，下载本片需使用1张";
        public const string NewBuyVipGiveCoupon = "开通会员送电影点播券";
        public const string NewUseCouponToDownload = "用券下载";
        public const string DownloadCannot = "该视频无法下载";
        public const string DownloadVipDlgNeedBuy = "购买本片后可下载，是否前往购买";
        public const string DownloadVipDlgNeedBuyQidian = "奇点账户余额不足，请先充值";
        public const string DownloadVipDlgNeedBuyFillQidian = "充值";
        /// <summary>
        /// {0} is the account balance, inserted before the unit text.
        /// </summary>
        public const string DownloadVipDlgNeedQiDianPaySummary = "使用奇点账户支付，当前余额：{0}奇点";
        public const string DownloadVipDlgNeedQiDianPayOK = "确认支付";
        public const string DownloadVipDlgNeedQiDianPayCancel = "取消";
        public const string DownloadSportVip = "开通体育会员可下载观看";
        public const string DownloadSportBuy = "本场为体育付费内容，购买可下载观看全场";
        public const string DownloadGetSportVip = "开通体育会员";
        public const string DownloadBuySportVod = "立刻购买";
        public const string DownloadPayDownload = "购买本片后可下载，请前往购买";
        public const string DownloadVipDlgFreeMovie = "本片会员免费下载，请开通会员";
        public const string DownLoadHasNoDolbyTips = "《{0}》无杜比音效，已下载普通版本";
        public const string DownloadVipDlgFreeSeria = "本集会员免费下载，请开通会员";
        public const string DownloadVipDlgFreeSeriaOnlyBuy = "本集会员免费下载，请开通会员";
        public const string DownloadVipDlgPayCounpon = "下载需要使用1张点播劵";
        public const string DownloadVipDlgPayNoCoupon = "您当前的电影点播券已用完，下载本片需购买";
        public const string NewDownloadVipDlgPayCoupon = "当前剩余{0}张电影点播券，下载本片需使用1张";
        public const string DownloadVipDlgPayFailed = "购买失败";
        public const string DownloadVipDlgConfirm = "确认";
        public const string DownloadVipDlgConfirmBuy = "购买影片";
        public const string DownloadVipDlgCancel = "取消";
        public const string DownloadVipDlgLogin = "登录";
        public const string DownloadVipRegister = "开通会员";
        public const string DownloadTaskCreateFailed = "下载任务创建失败！";
        public const string DownloadTaskCreated = "已加入下载列表";
        /// <summary>
        /// {0} is the title, placed inside the title marks.
        /// </summary>
        public const string DownloadTaskCreated_SingleMovie = "《{0}》已加入下载列表";
        public const string DownloadPageCheckStorage = "空间不足无法下载，清理后重试";
        public const string DownloadPageNetworkError = "网络异常，无法下载";
        public const string DownloadPageNoNetworkError = "网络未连接，请检查";
        public const string DownloadPausedByNetwork = "网络已断开，已停止视频下载";
        public const string DownloadPausedBySpace = "空间不足，已停止视频下载";
        public const string DownloadDeleteConfirm = "确认要删除选中的视频吗?";
        /// <summary>
        /// Each of these three takes arguments {0} to {2}, and string.Format throws FormatException
        /// if fewer are supplied. The first two hold identical text, and the third differs only in
        /// lacking the final question mark.
        /// </summary>
        public const string DownloadDefinitinNotExist = "{0}没有{1}清晰度，是否下载{2}清晰度?";
        public const string DownloadDefinitinNotSourceExist = "{0}没有{1}清晰度，是否下载{2}清晰度?";
        public const string DownloadMovieDefinitionNotExist = "{0}没有{1}清晰度，是否下载{2}清晰度";
        public const string DownloadGearVRVipRegisterVIP = "请前往示例视频网站/App开通VIP";
        public const string DownloadGearVRVipRegisterPurchase = "请前往示例视频网站/APP购买本片";
        public const string DownloadIOSDlgTitle = "登录示例视频购买，可跨平台享受会员权益，直接购买，会为当前设备开通会员";
        public const string DownloadIOSLogin = "登录购买";
        public const string DownloadIOSVisitor = "游客购买";
        public const string LookUpToResetViewTip = "向上看可视角复位";

        //下载视图
        public const string DownloadFaild = "《{0}》下载失败>_<";
        public const string DownloadComplete = "《{0}\u00A0{1}》已下载完成";
        public const string DownloadDoCashier = "开通会员";
        /// <summary>
        /// Each price argument goes in after a currency sign that is already in the text, so
        /// callers pass only the number. The two OriginBuy forms differ only by the colon.
        /// </summary>
        public const string DownloadVipBuy = "开通会员￥{0}购买";
        public const string DownloadVipOriginBuy = "会员￥{0}购买:（原价￥{1}）";
        public const string DownloadVipOriginBuyWithOutColon = "会员￥{0}购买（原价￥{1}）";
        public const string DownloadNormalBuy = "￥{0}购买";
        public const string DownloadSwitchBuy = "购买";
        public const string DownloadingCallLogin = "该视频仅会员可下载，请登录会员账号";
        public const string DownloadedCallLogin = "该视频仅会员可下载播放，请登录会员账号";
        public const string DownloadingCallCashier = "该视频仅会员可下载，请开通会员";
        public const string DownloadedCallCashier = "该视频仅会员可下载播放，请开通会员";
        public const string DownloadingCallBuyCashier = "该视频需购买后下载，请购买";
        public const string DownloadedCallBuyCashier = "该视频需购买后下载播放，请购买";
        public const string DownloadingCallLoginWithPay = "该视频需购买后下载，请登录已购买账号";
        public const string DownloadedCallLoginWithPay = "该视频需购买后下载播放，请登录已购买账号";
        public const string OfflinePlaySwitch = "后续未下载完成，是否继续播放？";
        public const string OfflinePlaySwitchContinue = "继续播放";
        public const string OfflinePlaySwitchQuit = "退出";

        //退出影厅
        public const string ExitVrPlugin = "确认后将退出VR影厅，请取出手机";

        // iCloud
        public const string iCloudStreamError = "该视频保存在iCloud中，无法播放";

        //升级文案
        public const string UpdateAppTipTitle = "发现新版本 升级后继续使用";
        public const string UpdateAppNow = "立即升级";
        public const string UpdateAppKnow = "知道了";
        public const string UpdateAppCannel = "下次再说";
        public const string IgnoreUpdateApp = "忽略";
        public const string InstallApp = "安装";
        public const string ExitApp = "退出";

        public const string NowWatch = "立即观看";
        public const string ContentOffline = "内容已下线";
        public const string LoginSuc = "登录成功";
        public const string LogOutSuc = "成功登出";
        public const string GetVideoParamFail = "内容异常，换一个看看";

        //切换
        public const string BitStreamSwitchToDolbyStart = "会员尊享杜比音效开启中...";
        public const string BitStreamSwitchToDolbyDone = "会员尊享杜比音效已开启";
        public const string BitStreamSwitchToNoDolbyStart = "杜比音效关闭中...";
        public const string BitStreamSwitchToNoDolbyDone = "杜比音效已关闭";
        public const string BitStreamStartOnlyDolby = "会员尊享杜比音效已开启";
        /// <summary>
        /// {0} is inserted on the second line, after the \n; BitStreamVipWithoutDolbyStart and
        /// mSwitchBitStreamDoneVipText follow the same pattern.
        /// </summary>
        public const string BitStreamVipWithDolbyStart = "为您播放会员尊享\n{0}杜比码流";
        public const string BitStreamVipWithoutDolbyStart = "为您播放会员尊享\n{0}码流";
        public const string mSwitchingBitStreamStartText = "码流切换中...";
        public const string mSwitchingBitStreamDoneText = "切换成功";
        public const string mSwitchBitStreamDoneVipText = "切换成功，为您播放会员尊享\n{0}码流";

        public const string mSwitchingLanguageStartText = "语言版本切换中...";
        public const string mSwitchingLanguageDoneText = "语言版本切换成功";

        //播放下一个视频
        public const string StartToNextVideo = "即将播放{0}";

        public const string CloseBarrageWhenError = "播放中断，弹幕面板自动关闭";

        /// <summary>
        /// {0} marks the resume position within the text.
        /// </summary>
        public const string HistoryPlayVideoTips = "即将从{0}处进行续播";

        public const string CashierNetErrorTips = "短信发送失败，请检查网络后重试";

        public const string ClickCardLiveEnd = "直播已结束";
        public const string ClickCardContentError = "内容未上线稍后再试";

        // 故事线导航节点点击对话框
        public const string StoryLineNodeClick = "忘掉现在，回到过去？";
        public const string ClickYes = "是";
        public const string ClickNo = "否";

        // 故事线开头推荐返回起点
        public const string StoryLineStartText = "起点";

        //权限问题
        public const string PermissionNoStorage = "请在手机系统开启存储权限";
        public const string PermissionNoStorage2 = "VR模式下，下载需要使用手机存储";
        public const string PermissionNoMic = "请在手机系统开启麦克风权限";
        public const string PermissionNoMic2 = "语音搜索，请在手机系统开启麦克风权限";
        public const string PermissionNoMic3 = "VR模式下语音搜索、弹幕需要使用麦克风";

        //登录注册支付
        public const string NetError1 = "Oops，网络好像断开了";
        public const string NetError2 = "Oops，网络异常请检查后重试";
        public const string NetError3 = "Oops，网络超时请重试";
        /// <summary>
        /// The colour tags use Unity rich-text syntax and appear as literal tags in a text
        /// component with rich text turned off.
        /// </summary>
        public const string AliPayInstallError = "请先安装<color=#449EF8ff>支付宝</color>客户端";
        public const string WeChatInstallError = "请先安装<color=#449EF8ff>微信</color>客户端";
        public const string QQInstallError = "请先安装<color=#449EF8ff>QQ</color>客户端";

        //改变手柄模型颜色  DisconnectTip
        public const string  CbSelectDevices = "是否保存修改？";
        public const string  CbExitLogin = "确认退出登录吗？";
        public const string  ControllerDisconnectedTips = "手柄已断开";
        public const string  ControllerConnectedTips = "手柄已连接";
        public const string  ControllerDisconnectedInfoYkTips = "您未连接手柄，可能无法正常使用";

        //支付
        public const string CBCashierNetErrorTips = "请检查网络后重试";

        public const string InteractionGuideToast= "点击空白处，查看你的任务";

        public const string  InteractionProblemAllRightTips = "你似乎找到了真相，结局即将揭晓";

        public const string  InteractionProblemWrongTips = "回答错误，不要遗漏剧情中的任何细节";

        public const string  InteractionProblemRetry = "我再想想";
    }

    /// <summary>
    /// Codes are strings, not numbers, so compare them with string equality: the number 1 will not
    /// match "1". Only the codes listed here are named.
    /// </summary>
    public class SportType
    {
        public const string Invalid = "0";
        public const string Football = "1";
        public const string Tennis = "2";
        public const string Golf = "3";
        public const string Fighting = "6";
        public const string Others = "9";
    }

    /// <summary>
    /// These are string codes as well, compared by string equality like SportType.
    /// </summary>
    public class LiveType
    {
        public const string Qishow = "3";
        public const string Sport = "7";
    }

    /// <summary>
    /// Plain int codes. 0 and 1 have no name here, so any value outside 2 to 9 maps to no member.
    /// </summary>
    public class DrmType
    {
        public const int Fms = 2;
        public const int InterTrust = 3;
        public const int Vcinema = 4;
        public const int IqiyiChina = 5;
        public const int Irdeto = 6;
        public const int Widevine = 7;
        public const int Playready = 8;
        public const int Fairplay = 9;
    }

    /// <summary>
    /// Holds two network messages kept apart from TipContent.
    /// </summary>
    public class PrimaryRecommendConfig
    {
        //oops, 当前无网络连接请检查
        public const string NetworkNotReachable = "Oops, 当前无网络连接请检查";
        //Oops, 网络异常请重试
        public const string NetworkIssue = "Oops, 网络异常请重试";
    }
}
