/*
 * Holds string constants naming pages, plus two mutable statics for a previous and a current page.
 * CB_Equipment1st_Pg and CB_equipment1st_pg hold the same value.
 */
namespace ValleTra
{
    class RPAGE
    {
        public const string AUTOMATION = "automation";
        public const string YK_RPAGE_LOGIN = "login_pg";
        public const string YK_RPAGE_SEARCH = "search_pg";
        /// <summary>
        /// The 2D/3D, panorama and sport play pages each have a separate live value, e.g.
        /// "2D_3D_play" beside "2D_3Dlive_play", so the two never compare equal.
        /// </summary>
        public const string YK_rpage_2d3dplay = "2D_3D_play";
        public const string YK_rpage_2d3dliveplay = "2D_3Dlive_play";
        public const string YK_rpage_panorama = "panorama_play";
        public const string YK_rpage_livepanorama = "panoramalive_play";
        public const string YK_rpage_qishowlive_play = "qishowlive_play";
        public const string YK_rpage_sportplay = "sport_play";
        public const string YK_rpage_sportlive_play = "sport_live_play";
        public const string YK_AllChannel_Page = "channel_pg";
        //二级页
        public const string YK_Second_Page = "yk_second_page";
        public const string YK_History_Page = "history_pg";
        public const string YK_Downloading_page = "downloading_pg";
        public const string YK_Downloaded_page = "downloaded_pg";
        /// <summary>
        /// YK_More_Page and YK_Topic carry a {0} slot: string.Format(YK_More_Page, 5) gives
        /// "more_5" and string.Format(YK_Topic, 5) gives "topic01_5"; left unformatted, they keep
        /// the literal braces.
        /// </summary>
        public const string YK_More_Page = "more_{0}";
        public const string YK_Topic = "topic01_{0}";
        public const string YK_rpage_mypage = "mine_pg";
        public const string YK_Virtual_pg = "Virtual_pg";
        public const string YK_rpage_2D3Dbarrage = "2D_3D_barrage";
        public const string YK_rpage_panorama_barrage = "panorama_barrage";
        public const string YK_rpage_Sportbarrage = "sport_barrage";
        public const string YK_SPORT_SECONDARY = "sports_pg";
        public const string sport_chat = "sport_chat";
        public const string YK_RPAGE_STORYLINE2 = "hd_gsx";

        public const string YK_RPAGE_FullPly = "hd_full_ply";
        public const string YK_RPAGE_MultiView = "hd_vr_multiView";

        public const string CB_Home_Pg = "home_pg";
        public const string CB_Equipment1st_Pg = "equipment1st_pg";
        public const string CB_Equipment_Pg = "equipment_pg";
        public const string CB_Mine_Pg = "verticalMine_pg";
        public const string CB_SecurityCenter_Pg = "securityCenter_pg";
        public const string CB_License_Pg = "license_pg";
        public const string CB_Permission_Pg = "permission_pg";
        public const string CB_Warning_Pg = "warning_pg";
        public const string CB_WebView_Pg = "webview_pg";
        /// <summary>
        /// The H5 cashier page values pair with BLOCK's cashier names, e.g. "H5VRvipCashier_pg"
        /// beside the block "VRvipCashier_{0}", but they contain no {0} slot.
        /// </summary>
        public const string CB_H5Login_Pg = "H5Login_pg";
        public const string CB_H5VIP_Pg = "H5VRvipCashier_pg";
        public const string CB_H5VIPPay_Pg = "H5VRvippayCashier_pg";
        public const string CB_H5SportPay_Pg = "H5SportvippayCashier_pg";
        public const string CB_H5DiamVip_Pg = "H5DiamvipCashier_pg";
        public const string CB_H5SportVip_Pg = "H5SportvipCashier_pg";
        public const string CB_splash_pg = "splash_pg";
        public const string CB_legal_pg = "legal_pg";
        public const string CB_equipment1st_pg = "equipment1st_pg";
        public const string CB_checkFail_pg = "checkFail_pg";
        public const string CB_checkWarning_pg = "checkWarning_pg";
        public const string CB_2Dto3D_pg = "2Dto3D_pg";
        public const string CB_3Dwindow_pg = "3Dwindow_pg";

        /// <summary>
        /// Previous_RPAGE and Current_RPAGE are separate fields that both start as "automation";
        /// writing one leaves the other unchanged, so any code that tracks page changes must update
        /// both itself.
        /// </summary>
        public static string Previous_RPAGE = RPAGE.AUTOMATION;
        public static string Current_RPAGE = RPAGE.AUTOMATION;
    } 
}
