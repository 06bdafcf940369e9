/*
 * Holds string constants for rseat values grouped by screen, plus three mutable statics tracking
 * previous and current seats. Values are plain case-sensitive strings, and many repeat under
 * several names, so a recorded value alone does not show which constant was used. Some carry a {0}
 * slot for string.Format and some end in an underscore to take a suffix; the rest are used as they
 * are.
 */
namespace ValleTra
{
    /// <summary>
    /// The class has no access modifier, so it is internal and its constants are visible only
    /// within this assembly.
    /// </summary>
    class RSEAT
    {
        // 首页推荐
        public const string YK_suggest_topic = "topic";
        /// <summary>
        /// These two, like YK_suggest_topic above, equal YK_RELATIVE, YK_SUGGEST and YK_TOPIC
        /// further down, so either set of names gives the same text.
        /// </summary>
        public const string YK_suggest_relative = "relative";
        public const string YK_suggest_suggest = "suggest";

        //登录弹窗
        public const string YK_loginDialog_cancel = "cancel";

        // 退出app
        public const string YK_logoutDialog_control_cancel = "control_cancel";
        /// <summary>
        /// Holds "logout", the same text as CB_Mine_Logout and BLOCK.CB_Logout.
        /// </summary>
        public const string YK_logoutDialog_logout = "logout";

        // 播放页
        public const string YK_detail_tab = "tabDetail";
        /// <summary>
        /// The same "episodes" is held by YK_DOWNLOAD_EPISODES and BLOCK.YK_Download_Episodes, so a
        /// seat and a block can carry identical text.
        /// </summary>
        public const string YK_episode_s = "episodes"; // 选集，s代表复数，对应function块下的选集键

        // ufo播控台
        public const string YK_ufo_focus = "Focus";
        /// <summary>
        /// These ufo values all start with "vr_" and mix case, e.g. "vr_Audiopost" beside
        /// "vr_audio"; YK_ufo_focus above is the exception, "Focus" with a capital F.
        /// </summary>
        public const string YK_ufo_listening = "vr_listening";
        public const string YK_ufo_audiopost = "vr_Audiopost";
        public const string YK_ufo_clear = "vr_clear";
        public const string YK_ufo_quick = "vr_quick";
        public const string YK_ufo_quickPost = "vr_Quickpost";
        public const string YK_ufo_audio = "vr_audio";
        public const string YK_ufo_switch = "vr_switch";
        public const string YK_ufo_shutDown = "vr_shutdown";
        //login

        public const string YK_rseat_login = "logIn";
        /// <summary>
        /// YK_rseat_login above holds "logIn", which differs in case from the "login" held by
        /// YK_LOGIN, YK_Cashier_login and CB_Mine_Login, so the two spellings never compare equal.
        /// </summary>
        public const string YK_rseat_loginSuc = "loginSuccess";
        public const string YK_rseat_lnputBox = "inputBox";
        public const string YK_rseat_clear = "clear";
        public const string YK_rseat_region = "region";
        public const string YK_rseat_vcode = "vcode";
        public const string YK_rseat_loginRefresh = "refresh";
        public const string YK_rseat_account = "account";

        //use by statistic js
        public const string YK_rseat_text = "text";
        public const string YK_rseat_select = "select";
        /// <summary>
        /// The same "cancel" is held by YK_loginDialog_cancel, YK_DOWNLOAD_CANCEL,
        /// YK_Cashier_cancel and CB_Cancel; YK_rseat_select above equals YK_DOWNLOAD_SELECT.
        /// </summary>
        public const string YK_rseat_cancel = "cancel";
        /// <summary>
        /// Each control_ value here is its plain counterpart with "control_" in front, e.g.
        /// control_cancel beside cancel, control_VRvip beside VRvip and control_hd_gb beside hd_gb;
        /// the two forms never compare equal.
        /// </summary>
        public const string YK_rseat_control_cancel = "control_cancel";
        public const string YK_rseat_save = "save";
        /// <summary>
        /// Same value as YK_CONTROL_SHUTDOWN. YK_rseat_loginShutDown and YK_SHUTDOWN share
        /// "shutdown", while YK_System_Shutdown and YK_ufo_shutDown hold further distinct values.
        /// </summary>
        public const string YK_rseat_control_shutdown = "control_shutdown";
        public const string YK_rseat_ok = "ok";
        public const string YK_rseat_verifySuccess = "verifySuccess";
        public const string YK_rseat_bind = "bind";
        public const string YK_rseat_bindSuccess = "bindSuccess";
        public const string YK_rseat_agree = "agree";
        public const string YK_rseat_disagree = "disagree";
        public const string YK_rseat_control_disagree = "control_disagree";
        /// <summary>
        /// The six keyboard values share the "keyboard" prefix followed by a capitalised part, e.g.
        /// "keyboardNum" and "keyboardDel".
        /// </summary>
        public const string YK_rseat_loginKbNum = "keyboardNum";
        public const string YK_rseat_loginKbSymbol = "keyboardSymbol";
        public const string YK_rseat_loginKbMain = "keyboardMain";
        public const string YK_rseat_loginKbCut = "keyboardCut";
        public const string YK_rseat_loginKbDel = "keyboardDel";
        public const string YK_rseat_loginKbEnt = "keyboardEnt";
        public const string YK_rseat_loginShutDown = "shutdown";

        // 3D模型视频  点击播放
        public const string YK_PLAY = "play";
        /// <summary>
        /// YK_PLAY above equals YK_DOWNLOAD_PLAY. YK_CLICK holds a plain "click", while
        /// YK_BABEL_CLICK holds the format string "click{0}".
        /// </summary>
        public const string YK_CLICK = "click";
        /// <summary>
        /// Also the initial value of Previous_RSEAT and Babel_Previous_RSEAT, and equal to
        /// RPAGE.AUTOMATION and BLOCK.AUTOMATION.
        /// </summary>
        public const string AUTOMATION = "automation";

        // 3D模型视频 点击退出
        public const string YK_BACK = "back";

        // 3D模型视频 滚动简介
        public const string YK_SCROLL = "scroll";

        //向下翻页
        public const string YK_PAGEDOWN = "pageDown";

        //向上翻页
        public const string YK_PAGEUP = "pageUp";
        /// <summary>
        /// Each _click value is its page value with "_click" appended, e.g. "pageDown" and
        /// "pageDown_click"; pageUp, pageRight and pageLeft follow the same rule.
        /// </summary>
        public const string YK_PAGEDOWN_CLICK = "pageDown_click";
        public const string YK_PAGEUP_CLICK = "pageUp_click";

        // 登录
        public const string YK_LOGIN = "login";
        /// <summary>
        /// YK_DOWNLOAD below equals YK_DOWNLOAD_START and BLOCK.YK_DOWNLOAD. YK_MINE equals
        /// CB_Home_Mine and BLOCK.YK_MyPageMine.
        /// </summary>
        public const string YK_SEARCH = "search";
        public const string YK_HISTORY = "history";
        public const string YK_DOWNLOAD = "download";
        public const string YK_MINE = "mine";

        // 搜索页
        public const string YK_SEERCH_STOPLISTEN = "stopListen";
        public const string YK_SEARCH_HISTORY = "searchHistory";
        public const string YK_SEARCH_HOT = "searchHot";
        /// <summary>
        /// Uses an underscore, unlike the camel-case search values around it.
        /// </summary>
        public const string YK_SEARCH_QUERY = "search_query";
        public const string YK_SEARCH_CLEAR = "searchClear";
        public const string YK_SEARCH_SEARCHALL = "searchAll";
        public const string YK_SEARCH_SEARCH3D = "search3D";
        public const string YK_SEARCH_SEARCHPANO = "searchPano";


        // 搜索重试
        public const string YK_SEARCH_SEARCHAGAIN = "searchAgain";
        public const string YK_SEARCH_SEARCHLIST = "searchList";


        // 社务模块
        public const string YK_FROMST_TAB = "fromST_tab{0}";
        /// <summary>
        /// string.Format(YK_FROMST_TAB, 2) gives "fromST_tab2", and
        /// string.Format(YK_FROMST_TAB_FOCUS, 2) gives "fromST_tab2_focus".
        /// </summary>
        public const string YK_FROMST_TAB_FOCUS = "fromST_tab{0}_focus";
        public const string YK_FROMST_SOCIAL = "fromST_social";
        public const string YK_ST_Avatar = "ST_avatar";

        //历史、下载tab
        public const string YK_TAB = "tab{0}";
        /// <summary>
        /// string.Format(YK_TAB, 1) gives "tab1" and string.Format(YK_TAB_CLICK, 1) gives
        /// "tab1_click"; left unformatted, both keep the literal braces.
        /// </summary>
        public const string YK_TAB_CLICK = "tab{0}_click";

        // 关机
        public const string YK_SHUTDOWN = "shutdown";

        // 确认退出控制台
        public const string YK_CONTROL_SHUTDOWN = "control_shutdown";
        /// <summary>
        /// Pairs with YK_BACK and CB_function_Back, which both hold "back".
        /// </summary>
        public const string YK_CONTROL_BACK = "control_back";

        //更多
        public const string YK_MORE = "more";
        /// <summary>
        /// Holds "unlike", while the matching block BLOCK.YK_DISLIKE_DIALOG holds "unlikeDialog".
        /// </summary>
        public const string YK_DISLIKE = "unlike";

        // 进入下载页--下载tab
        public const string YK_DOWNLOADED = "downloaded";

        // 进入下载页--下载中tab
        public const string YK_DOWNLOADING = "downloading";

        // 暂停下载
        public const string YK_DOWNLOAD_PAUSE = "pause";

        // 开始下载
        public const string YK_DOWNLOAD_START = "download";

        // 下载成功
        public const string YK_DOWNLOAD_SUCCESS = "downloadSuccess";

        // 点击选择
        public const string YK_DOWNLOAD_SELECT = "select";

        // 点击编辑
        public const string YK_DOWNLOAD_EDIT = "edit";

        // 点击取消选择
        public const string YK_DOWNLOAD_CANCEL = "cancel";

        // 点击全选
        public const string YK_DOWNLOAD_SELECTALL = "selectAll";

        // 点击删除
        public const string YK_DOWNLOAD_DELETE = "delete";

        // 点击播放
        public const string YK_DOWNLOAD_PLAY = "play";

        // 点击选集
        public const string YK_DOWNLOAD_EPISODES = "episodes";

        // alert OK按钮
        public const string YK_DOWNLOAD_OK = "ok";
        public const string YK_lowerStream = "lowerStream";

        /// <summary>
        /// An on/off pair: the same prefix ending in "_on" or "_off", like the permission pairs
        /// further down.
        /// </summary>
        public const string YK_DOWNLOAD_DOLBY_SWITCH_ON = "dolby_switch_on";
        public const string YK_DOWNLOAD_DOLBY_SWITCH_OFF = "dolby_switch_off";

        /// <summary>
        /// These four repeat the YK_suggest_ values near the top, except YK_PERIPHERY, which has no
        /// such twin.
        /// </summary>
        public const string YK_TOPIC = "topic";
        public const string YK_RELATIVE = "relative";
        public const string YK_SUGGEST = "suggest";
        public const string YK_PERIPHERY = "periphery";

        //追聊页
        public const string hold = "hold";
        public const string unhold = "unhold";
        /// <summary>
        /// The identifier is newChat, but the value is just "new".
        /// </summary>
        public const string newChat = "new";

        // 选集 子标签
        public const string YK_TABEPISODE = "tabEpisode";

        // 创作
        public const string YK_CREATOR = "creator";

        // 翻页向右
        public const string YK_PAGERIGHT = "pageRight";

        // 翻页向左
        public const string YK_PAGELEFT = "pageLeft";
        /// <summary>
        /// These are the _click twins of "pageRight" and "pageLeft".
        /// </summary>
        public const string YK_PAGERIGHT_CLICK = "pageRight_click";
        public const string YK_PAGELEFT_CLICK = "pageLeft_click";

        // 点赞
        public const string YK_PRAISE = "praise";
        public const string YK_language = "language";
        /// <summary>
        /// "retry" is also held by YK_Barrageretry, YK_ChatInputretry and CB_Retry.
        /// </summary>
        public const string YK_RETRY = "retry";

        public const string YK_EPISODERANGE = "episodeRange";

        // 我的页，档位
        public const string YK_Mine_VRvipCode = "VRvipCode";
        /// <summary>
        /// These hold "VRvipNew" and "VRvipRenew", with the VR prefix in the value but not in the
        /// identifier.
        /// </summary>
        public const string YK_Mine_VipNew = "VRvipNew";
        public const string YK_Mine_VipRenew = "VRvipRenew";
        public const string YK_Mine_VRvipRights = "VRvipRights";
        public const string YK_Mine_Sportvip = "Sportvip";
        public const string YK_Mine_control_Sportvip = "control_Sportvip";
        public const string YK_Mine_getFree = "getFree";
        public const string YK_Mine_VRARManage = "VRARManage";
        public const string YK_Mine_SportVipNew = "SportvipNew";
        public const string YK_Mine_SporVipRenew = "SportvipRenew";
        public const string YK_Mine_SportvipRights = "SportvipRights";
        public const string YK_Mine_VRvip = "VRvip";
        public const string YK_Mine_control_VRvip = "control_VRvip";
        public const string YK_Mine_LogOut = "logOut";
        public const string YK_homeScene = "homeScene";
        // 弹幕页，档位
        public const string YK_Barragecolor = "color";
        public const string YK_BarrageVIPcolor = "VIPcolor";
        public const string YK_BarrageAnother = "Another";
        /// <summary>
        /// "send" and "retell" are shared with YK_ChatInputsend and YK_ChatInputretell below.
        /// </summary>
        public const string YK_Barragesend = "send";
        public const string YK_Barrageretell = "retell";
        public const string YK_Barrageretry = "retry";
        public const string YK_BarrageASR = "ASR";

        //聊天页--档位
        public const string YK_ChatInputsend = "send";
        public const string YK_ChatInputretell = "retell";
        public const string YK_ChatInputretry = "retry";
        // 弹窗页
        public const string YK_DISLIKE_CONTROL_OK = "control_ok";
        public const string YK_DISLIKE_OK = "ok";
        public const string YK_System_Shutdown = "system_shutdown";

        public const string YK_SportvipTab = "SportvipTab";

        public const string YK_VRvipTab = "VRvipTab";

        /// <summary>
        /// The identifier says Diamond, while the value uses "Diam", matching
        /// BLOCK.YK_DiamondvipCashier and BlcTmplt.BT_DIAMVIPCASHIER.
        /// </summary>
        public const string YK_DiamondvipTab = "DiamvipTab";

        public const string YK_Cashier_login = "login";

        public const string YK_Cashier_bind = "bind";
        public const string YK_OPTips = "OPTips";
        public const string YK_Cashier_getSMS = "getSMS";

        /// <summary>
        /// Both G and H are capitals, so the value does not equal "gotoH5" or "gotoh5".
        /// </summary>
        public const string YK_Cashier_gotoH5 = "GotoH5";

        public const string YK_Cashier_cancel = "cancel";
        public const string YK_Cashier_control_cancel = "control_cancel";
        public const string YK_reSend = "reSend";
        /// <summary>
        /// "ok" is also held by YK_rseat_ok, YK_DOWNLOAD_OK, YK_DISLIKE_OK, CB_Ok, CB_Home_OK and
        /// CB_ok.
        /// </summary>
        public const string YK_Cashier_ok = "ok";
        public const string YK_cancelPay = "cancelPay";

        public const string YK_control_cancelPay = "control_cancelPay";

        public const string YK_Cashier_Stay = "stay";

        public const string YK_Cashier_Quit = "quit";

        /// <summary>
        /// These duplicate the values of YK_PAGELEFT and YK_PAGERIGHT.
        /// </summary>
        public const string YK_pageLeft = "pageLeft";
        public const string YK_pageRight = "pageRight";
        public const string YK_alertDetail = "alertDetail";
        /// <summary>
        /// Ends in "_Focus" with a capital F, like the "Focus" of YK_ufo_focus.
        /// </summary>
        public const string YK_alertDetail_Focus = "alertDetail_Focus";

        #region Storyline
        /// <summary>
        /// The two prefixes end in an underscore, so appending "1" to YK_StoryLine_Block gives
        /// "hd_gsx_jh_1".
        /// </summary>
        public const string YK_StoryLine_Block = "hd_gsx_jh_";
        public const string YK_StoryLine_Video = "hd_gsx_sp_";
        /// <summary>
        /// Pairs with YK_StoryLine_control_Close, which holds the same text with "control_" in
        /// front.
        /// </summary>
        public const string YK_StoryLine_Close = "hd_gb";
        public const string YK_StoryLine_tcNo = "hd_tc_no";
        public const string YK_StoryLine_tcYes = "hd_tc_yes";
        public const string YK_StoryLine_control_Close = "control_hd_gb";
        #endregion
        public const string YK_tryAgain = "tryAgain";
        public const string YK_submit = "submit";
        public const string YK_display = "display";
        public const string YK_hide = "hide";
        public const string YK_view_qpid = "view_qpid";
        public const string YK_FromST_Left = "fromST_left";
        public const string YK_FromST_Right = "fromST_right";
        public const string YK_Channel_All = "channel_all";

        // 巴别塔 值
        public const string CB_function_Back = "back";
        /// <summary>
        /// The CB_ values reuse plain words already present among the YK_ values, e.g. CB_Cancel
        /// "cancel" and CB_Retry "retry", so the seat text alone does not show which group a value
        /// came from.
        /// </summary>
        public const string CB_Cancel = "cancel";
        public const string CB_Ok = "ok";
        public const string CB_Retry = "retry";
        /// <summary>
        /// Same value as CB_autoClick further down.
        /// </summary>
        public const string CB_AutoClick = "autoClick";
        public const string CB_Close = "close";

        public const string CB_Guide = "guide";
        public const string CB_Home_Mine = "mine";
        public const string CB_Home_Vr = "vr";
        public const string CB_Home_SystemBluetooth = "systemBluetooth";
        public const string CB_Home_Equip = "equip";
        public const string CB_Home_Check = "check";
        public const string CB_Home_Handle = "handle";
        /// <summary>
        /// "updateNow" differs from YK_update and BLOCK.CB_Home_Upgrade, which both hold "update".
        /// </summary>
        public const string CB_Home_UpgradeNow = "updateNow";

        public const string CB_Home_OK = "ok";
        public const string CB_equipment_Url = "url";
        public const string CB_equipment_Save = "save";
        public const string CB_equipment_Next = "next";

        public const string CB_Mine_Login = "login";
        public const string CB_Mine_Vip = "vip";
        public const string CB_Mine_Logout = "logout";
        public const string CB_Mine_QA = "QA";
        public const string CB_Mine_SecurityCenter = "securityCenter";
        public const string CB_Mine_License = "license";
        public const string CB_Mine_VRARManage = "VRARManage";
        public const string CB_SecurityCente_PrivacyPolicy = "privacyPolicy";
        public const string CB_SecurityCente_Agreement = "agreement";
        public const string CB_SecurityCente_Permission = "permission";
        public const string CB_SecurityCente_Cancellation = "cancellation";

        /// <summary>
        /// Each permission has an on/off pair that differs only in the "_on" or "_off" ending.
        /// </summary>
        public const string CB_Permission_MicroOn = "micro_on";
        public const string CB_Permission_MicroOff = "micro_off";
        public const string CB_Permission_FileStorageOn = "fileStorage_on";
        public const string CB_Permission_FileStorageOff = "fileStorage_off";

        /// <summary>
        /// These are lowercase-named twins. CB_agree and CB_disagree equal YK_rseat_agree and
        /// YK_rseat_disagree, CB_ok equals CB_Ok, CB_next equals CB_equipment_Next, CB_quit equals
        /// YK_Cashier_Quit, CB_equip equals CB_Home_Equip and CB_autoClick equals CB_AutoClick.
        /// </summary>
        public const string CB_disagree = "disagree";
        public const string CB_agree = "agree";
        public const string CB_ok = "ok";
        public const string CB_next = "next";
        public const string CB_quit = "quit";
        /// <summary>
        /// Takes its value from CB_function_Back at compile time, so editing CB_function_Back
        /// changes both.
        /// </summary>
        public const string CB_back = CB_function_Back;
        public const string CB_equip = "equip";
        public const string CB_autoClick = "autoClick";

        public const string YK_update = "update";

        /// <summary>
        /// string.Format(YK_BABEL_PLAY, 1) gives "play1", and YK_BABEL_CLICK below works the same
        /// way; left unformatted, both keep the literal braces.
        /// </summary>
        public const string YK_BABEL_PLAY = "play{0}";

        public const string YK_BABEL_CLICK = "click{0}";

        /// <summary>
        /// Process-wide mutable values that any code can overwrite. Both start as "automation" and
        /// are independent, so writing one leaves the other unchanged.
        /// </summary>
        public static string Previous_RSEAT = RSEAT.AUTOMATION;
        public static string Babel_Previous_RSEAT = RSEAT.AUTOMATION;
        /// <summary>
        /// Starts as String.Empty rather than "automation", unlike the two fields above.
        /// </summary>
        public static string Current_Rseat = string.Empty;
    }
}
