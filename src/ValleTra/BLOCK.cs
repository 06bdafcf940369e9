/*
 * Holds string constants naming UI blocks, grouped by screen, and one mutable static that
 * remembers a previous block. The classes here have no access modifier, so they are internal to
 * this assembly. Several constants share one value, so a recorded string cannot tell which
 * constant produced it.
 */
namespace ValleTra
{
    class BLOCK
    {
        public const string AUTOMATION = "automation";
        //公共
        public const string YK_NAVBAR = "navbar";
        /// <summary>
        /// YK_FUNCTION, YK_LOGINFUNCTION, CB_Function and CB_function all hold "function"; choosing
        /// between them changes nothing in the text.
        /// </summary>
        public const string YK_FUNCTION = "function";
        public const string YK_SANDTABLE_NAVBAR = "sandTable_navbar";
        public const string YK_LOGOUTDIALOG = "logoutDialog";

        public const string YK_LOGINDIALOG = "loginDialog";
        /// <summary>
        /// "Keyboard" starts with a capital letter, and ordinary string comparison is
        /// case-sensitive, so it does not equal "keyboard".
        /// </summary>
        public const string YK_LOGINKEYBOARD = "Keyboard";
        public const string YK_LOGINFUNCTION = "function";
        public const string YK_DISLIKE_DIALOG = "unlikeDialog";

        // 首页推荐
        public const string YK_TOPICLIST = "topicList";

        // 搜索
        public const string YK_SEARCHLISTEN = "searchListen";
        public const string YK_SEARCHRESULT = "searchResult";
        // 历史页
        public const string YK_HISTORYLIST = "historyList";
        // 2d3d 播放页
        public const string YK_2d3dPlay_console = "play_control";
        //UFO
        public const string YK_UFOLive = "vr_ufo";

        // 二级页
        public const string YK_MoreList = "list_{0}";
        public const string YK_DownloadingList = "downloadingList";
        public const string YK_DownloadedList = "downloadedList";

        //下载 选集 引导
        public const string YK_Download_Episodes = "episodes";
        public const string YK_Download_Guide = "showDList";

        //相关影片
        public const string rec_suggest = "rec_suggest";
        public const string rec_relative = "rec_relative";
        public const string rec_periphery = "rec_periphery";
        public const string rec_topic = "rec_topic";

        //聊天页
        public const string chatBoard = "chatBoard";
        public const string chatInput = "chatInput";
        #region 详情页，模块
        public const string YK_DETAIL = "detail";
        public const string YK_EPISODE = "episode";
        public const string YK_DOWNLOAD = "download";
        public const string YK_DOWNLOAD_DOWNDELETE = "downDelete"; // 缓存页、下载页用
        #endregion
        public const string YK_LOGINFORM = "loginForm";
        /// <summary>
        /// Both values extend YK_LOGINFORM with a suffix: "loginForm_text" and "loginForm_bind".
        /// </summary>
        public const string YK_LoginForm_Text = "loginForm_text";
        public const string YK_LoginForm_Bind = "loginForm_bind";
        public const string YK_Mail_Verify = "mail_verify";
        // 区号选择页，模块
        public const string YK_Region = "region";
        // 密码选择页，模块
        public const string YK_SignUp = "signUp";

        // 我的页，模块
        public const string YK_MyPageMine = "mine";
        public const string YK_MyVip = "vip";
        public const string YK_VipCashier = "vipCashier";
        public const string YK_VideoCashier = "payCashier"; 

        //拉取不到视频详情
        public const string YK_virtualBlock = "virtualBlock";
        public const string YK_BarrageInput = "barrageInput";
        public const string YK_SPORT_SECONDARY_TAGS = "sports_tab";
        public const string YK_SPORT_SECONDARY_STARTED = "sports_play";
        public const string YK_SPORT_SECONDARY_PREVIEW = "sports_notice";

        // AB 测 职业化vip优惠券的弹窗
        public const string YK_VRvipCashier = "VRvipCashier_{0}";
        public const string YK_SportvipCashier = "SportvipCashier";
        /// <summary>
        /// Like YK_VRvipCashier above and YK_MoreList, this holds a {0} slot:
        /// string.Format(YK_DiamondvipCashier, 2) gives "DiamvipCashier_2", while the unformatted
        /// constant keeps the literal braces. The two Sport variants carry no slot.
        /// </summary>
        public const string YK_DiamondvipCashier = "DiamvipCashier_{0}";

        //AB 测 职业化VR视频优惠券的弹窗
        public const string YK_VRvippayCashier = "VRvippayCashier_{0}";
        public const string YK_SportvippayCashier = "SportvippayCashier";

        //操作提示模块
        public const string YK_Operation_OPAlert = "OPAlert";
        // 单行清晰度档位块
        public const string YK_SingleLine = "single_line";
        public const string YK_lagTips = "lagTips";
        public const string YK_Channel_Select = "channel_select";

        /// <summary>
        /// CB_Link, CB_Step, CB_EquipList and CB_Function each have a twin below whose name differs
        /// only in case and whose value is identical, so either name records the same string.
        /// </summary>
        public const string CB_Link = "link";
        public const string CB_Function = "function";
        public const string CB_Handle = "handle";
        /// <summary>
        /// CB_Home_Upgrade holds "update", the same text as RSEAT.YK_update, while YK_updateDialogt
        /// holds "updateDialog".
        /// </summary>
        public const string CB_Home_Upgrade = "update";
        public const string CB_EquipList = "equipList";

        public const string CB_Step = "step";
        public const string CB_saveChange = "saveChange";
        public const string CB_Status = "status";
        public const string CB_Logout = "logout";
        public const string CB_SecurityCenter_List = "securityCenter_list";
        public const string CB_Permission_List = "permission_list";
        public const string CB_agreement = "agreement";
        /// <summary>
        /// agreement_2 is a separate value from agreement, so the two never compare equal.
        /// </summary>
        public const string CB_agreement_2 = "agreement_2";

        public const string CB_equipList = "equipList";
        public const string CB_step = "step";
        public const string CB_link = "link";
        public const string CB_function = "function";


        public const string YK_Auto2D = "auto2D";
        public const string YK_LoginHistory = "loginHistory";
        public const string YK_HistoryDelete = "historyDelete";

        public const string YK_answer_sheet = "answer_sheet";
        public const string YK_waring_alter = "waring_alter";
        public const string YK_map_view = "map_view";
        public const string YK_updateDialogt = "updateDialog";

        /// <summary>
        /// A process-wide mutable value that any code can overwrite; it reads "automation" until
        /// first written, then keeps the last block written for as long as the program runs.
        /// </summary>
        public static string Previous_BLOCK = BLOCK.AUTOMATION;
    }
}
