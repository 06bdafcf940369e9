/*
 * Decides which purchase or login prompt a video player shows, and runs the login, cashier or
 * confirm-dialog step that a prompt button asks for. It then decides whether playback restarts.
 * GetCommonBuyDialogStatus copies the current user and video state from the bound data interface
 * into fields. It then picks a flow by the video's AuthVideoVipType and by the sport, live and
 * interactive flags, and fills one of two reused status objects: in most flows the top bar while a
 * preview is still running, and the full-screen layer otherwise. ExecVideoAuthProgress takes the
 * pressed button and execute type, pauses when needed, records a restart mode, and opens login, a
 * cashier or an alert. When login or a cashier finishes, ExecuteOver re-reads the state and, by
 * the recorded mode, restarts the video, checks purchase status or refreshes the prompt.
 * BindAuthDataInterface must run before any of these, since they all read the bound interface and
 * executer.
 */
using IVG.Protocol;
using ValleTra.YKUI;
using static ValleTra.YKUI.YKVideoPlayStatistic;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// Keeps a snapshot of the viewer's auth state in fields. RefreshCommonBuyDialogStatus rebuilds
    /// it on each entry and again in ExecuteOver. The instance passes itself to the login manager
    /// as its IYKLogin, so login results come back to LoginFailed and LoginSuccessfulExit here.
    /// </summary>
    public class YKVideoAuthenticationController : IVideoAuthControllerInterface, YKLoginManage.IYKLogin
    {
        /// <summary>
        /// Restart mode recorded before a login or cashier opens and read by ExecuteOver once it
        /// closes. The two login modes restart only for a logged-in user. The three vip modes go
        /// through CheckRestartVip to a vip check, CheckCoupon and CheckBuy query purchase status,
        /// and None makes ExecuteOver only log an error. ExecVideoAuthProgress resets it to None on
        /// every call.
        /// </summary>
        public enum AfterAuthCheckVideoRestart
        {
            None,
            ErrorLoginRestart,
            LoginRestart,
            CheckVip,
            CheckVRVip,
            CheckSportVip,
            CheckCoupon,
            CheckBuy
        }

        /// <summary>
        /// Top-bar preview texts keyed by VideoAuthenType, where each {0} takes mPreviewStr, the
        /// formatted preview length. In the flows below the _01 entries are used for logged-out
        /// users and the _02 entries for logged-in ones. Sport_Pay_Preview_Live_03 is used when a
        /// logged-in user holds at least one sport ticket.
        /// </summary>
        private Dictionary<VideoAuthenType, string> mDicPreviewTips = new Dictionary<VideoAuthenType, string>()
        {
            {VideoAuthenType.Vip_Preview_01,"可试看{0}，观看完整版请开通会员，已是会员请登录"},
            {VideoAuthenType.Vip_Preview_02,"可试看{0}，观看完整版请开通会员"},
            {VideoAuthenType.Pay_Preview_01,"可试看{0}，观看完整版请购买影片，已购买请登录"},
            {VideoAuthenType.Pay_Preview_02,"可试看{0}，观看完整版请购买影片"},
            {VideoAuthenType.Coupon_Preview_01,"可试看{0}，观看完整版请用电影点播券，已购买请登录"},
            {VideoAuthenType.Coupon_Preview_02,"可试看{0}，观看完整版请购买影片"},

            {VideoAuthenType.Sport_Vip_Preview_01,"可试看{0}，观看完整节目请开通体育会员"},
            {VideoAuthenType.Sport_Vip_Preview_02,"可试看{0}，观看完整节目请开通体育会员"},
            {VideoAuthenType.Sport_Pay_Preview_01,"可试看{0}，观看完整节目请购买，已购买请登录"},
            {VideoAuthenType.Sport_Pay_Preview_02,"可试看{0}，观看完整节目请购买"},

            {VideoAuthenType.Sport_Vip_Preview_Live_01,"可试看{0}，观看完整节目请开通体育会员"},
            {VideoAuthenType.Sport_Vip_Preview_Live_02,"可试看{0}，观看完整节目请开通体育会员"},
            {VideoAuthenType.Sport_Pay_Preview_Live_01,"可试看{0}，观看完整直播请购买，已购买请登录"},
            {VideoAuthenType.Sport_Pay_Preview_Live_02,"可试看{0}，观看完整直播请购买"},
            {VideoAuthenType.Sport_Pay_Preview_Live_03, "可试看{0}，使用一张观看券可看完整直播"},
        };

        /// <summary>
        /// 购买影片
        /// </summary>
        string s_buyVideo = "购买《{0}》";

        /// <summary>
        /// 观看《影片名称》
        /// </summary>
        string s_watchVideo = "观看《{0}》";

        /// <summary>
        /// 观看本片需使用1张电影点播券\n目前剩余0张，请购买后观看
        /// </summary>
        string s_watchVideo_noCoupon = "观看本片需使用1张电影点播券\n目前剩余0张，请购买后观看";

        /// <summary>
        /// 观看本片需使用1张电影点播券\n目前剩余{0}张，点播后观影有效期{1}
        /// </summary>
        string s_watchVideo_hasCoupon = "观看本片需使用1张电影点播券\n目前剩余{0}张，点播后观影有效期{1}";

        /// <summary>
        /// 观看《影片名称》\n可用观赛券{0}张，使用1张
        /// </summary>
        string s_sport_watchVideo_hasCoupon = "观看《{0}》\n可用观赛券{1}张，使用1张";

        /// <summary>
        /// 观看付费节目《影片名称》
        /// </summary>
        string s_sport_buy = "观看付费节目《{0}》";

        /// <summary>
        /// 观看付费直播《影片名称》
        /// </summary>
        string s_sport_live_buy = "观看付费直播《{0}》";

        /// <summary>
        /// Full-screen tip texts keyed by flow and state. s_0 keys serve the VR vip flow, s_1 the
        /// VR pay flow, s_2 the coupon flow and s_3 the interactive vip case; the digit after the
        /// flow is 1 when the video has a preview. Coupon keys add _1_0 or _1_1 for a logged-in
        /// user with zero or some coupons and are built with string.Format. For example, a
        /// previewed video and 3 coupons give s_2_1_1_1 with {0} filled by 3.
        /// </summary>
        Dictionary<string, string> mDicVRVipScreenFixedTips = new Dictionary<string, string>()
        {
            {"s_0_0","尊敬的用户：\n本片为星幕付费影片，观看请开通会员。"},
            {"s_0_1","尊敬的用户：\n试看已结束。本片为星幕付费影片，观看完整版请开通会员。"},
            {"s_1_0","尊敬的用户：\n由于版权方要求，本片需购买后观看。"},
            {"s_1_1","尊敬的用户：\n试看已结束。由于版权方要求，观看完整版需购买。"},
            {"s_2_0_0","尊敬的用户：\n由于版权方要求，本片需使用电影点播券观看。"},
            {"s_2_1_0","尊敬的用户：\n试看已结束。由于版权方要求，观看完整版需使用电影点播券。"},
            {"s_2_0_1_0","尊敬的用户：\n由于版权方要求，本片需使用电影点播券观看。\n您当前剩余电影点播券数量为0"},
            {"s_2_1_1_0","尊敬的用户：\n试看已结束。由于版权方要求，观看完整版需使用电影点播券。\n您当前剩余电影点播券数量为0"},
            {"s_2_0_1_1","尊敬的用户：\n由于版权方要求，本片需使用电影点播券观看。\n您当前剩余电影点播券数量为{0}，需使用1张"},
            {"s_2_1_1_1","尊敬的用户：\n试看已结束。由于版权方要求，观看完整版需使用电影点播券。\n您当前剩余电影点播券数量为{0}，需使用1张"},
            {"s_3_0","您选择了星幕付费剧情，观看完整版请开通会员。"},
        };

        /// <summary>
        /// Sport full-screen tips chosen by login, preview and ticket state. Each pair differs only
        /// by whether a preview existed and has ended, and the ticket variants fill {0} with
        /// mTicketCount.
        /// </summary>
        string sport_hasno_preview = "尊敬的用户：\n本场为体育会员专享，观看请开通体育会员。";
        string sport_has_previewOver = "尊敬的用户：\n试看已结束。本场为体育会员专享，观看全场请开通体育会员。";
        string sport_pay_hasno_preview = "尊敬的用户：\n本场为体育付费节目，购买观看全场。";
        string sport_pay_has_previewOver = "尊敬的用户：\n试看已结束。本场为体育付费节目，购买观看全场。";
        string sport_paylive_hasno_preview = "尊敬的用户：\n本场为体育付费直播，购买观看全场。";
        string sport_paylive_has_previewOver = "尊敬的用户：\n试看已结束。本场为体育付费直播，购买观看全场。";
        string sport_login_nopreview_noticket = "尊敬的用户：\n本场为体育付费直播，购买观看全场。\n可用观赛券数量为0";
        string sport_login_haspreview_noticket = "尊敬的用户：\n试看已结束。本场为体育付费直播，购买观看全场。\n可用观赛券数量为0";
        string sport_login_preview_ticket = "尊敬的用户：\n试看已结束。本场为体育付费直播，购买观看全场。\n可用观赛券{0}张，使用1张";
        string sport_login_nopreview_ticket = "尊敬的用户：\n本场为体育付费直播，购买观看全场。\n可用观赛券{0}张，使用1张";



        /// <summary>
        /// Button labels. Those with {0} or {1} are filled with integer prices multiplied by 0.01f,
        /// so a price of 1990 shows as 19.9 after the currency sign.
        /// </summary>
        string s_btn_buyvip = "开通会员";
        string s_btn_login = "登录";
        string s_btn_buyvideo = "购买影片";
        string s_btn_buysportvideo = "立刻购买";
        string s_btn_usecoupon = "用券观看";
        string s_btn_buymoney = "¥{0}购买";
        string s_btn_vipbuymoney = "会员¥{0}购买";
        string s_btn_vipbuymoneygetvip = "开通会员￥{0}购买";
        string s_btn_cancel = "取消";
        string s_btn_confirm = "确定";
        string s_btn_vipbuyorginmoney = "会员￥{0}购买（原价￥{1}）";
        string s_btn_vipbuyorginmoney_withMark = "会员￥{0}购买:（原价￥{1}）";
        string s_btn_buyvipusecoupon = "开通会员用券免费看";
        string s_btn_hasbevip = "已是会员，请登录";
        string s_btn_hasbesport = "已是体育会员，请登录";
        string s_btn_hasbeorbuysport = "已是体育会员或已购买，请登录";
        string s_btn_bevipgivecoupon = "开通会员立即送电影点播券";
        string s_btn_hasgetvip = "已是会员或已购买，请登录";
        string s_btn_hasbuy = "已购买，请登录";


        string s_btn_backtostoryline = "去故事线重选";
        string s_btn_backtomainvideo = "返回主视频";

        /// <summary>
        /// The two failure toasts share one text; the first follows a failed coupon payment and the
        /// second a failed sport ticket payment.
        /// </summary>
        string s_payCouponFail = "购买失败";
        string s_paySportTicketFail = "购买失败";

        /// <summary>
        /// These two status objects are reused on every call. GetCommonBuyDialogStatus resets both
        /// and returns one of them, so a caller holding an earlier result sees it change on the
        /// next call. The flows fill the buy status for the full-screen layer and the top-bar
        /// status for the in-preview bar.
        /// </summary>
        [SerializeField]
        FixedScreenBuyDialogStatus mFixed_Buy_Status = new FixedScreenBuyDialogStatus();

        FixedBarBuyDialogStatus mFixed_TopBar_Status = new FixedBarBuyDialogStatus();

        /// <summary>
        /// Set only by BindAuthDataInterface. Most methods dereference them directly; only
        /// GetCommonBuyDialogStatus checks the data interface for null.
        /// </summary>
        IVideoAuthenticationDataInterface mVideoAuthInterface = null;
        IVideoAuthExecuter mVideoAuthExecuter = null;

        /// <summary>
        /// Cached copies of the data interface, overwritten as a group by
        /// RefreshCommonBuyDialogStatus. Flows, alerts and cashier requests read these fields
        /// rather than the interface, so they are only as fresh as the last refresh.
        /// </summary>
        bool mHasPreview = false;
        bool mIsPreviewOver = false;

        int mPreviewDuration = 0;
        string mPreviewStr = string.Empty;
        bool mIsLogin = false;
        bool mIsSportFlow = false;
        bool mIsLive = false;
        public IXVAFENInteractMode mInteractMode = IXVAFENInteractMode.None;
        bool mIsVRVip = false;
        bool mIsSportVip = false;
        bool mIsSuperSportVip = false;
        bool mIsVodBuy = false;
        uint mUserCoupon = 0;
        uint mTicketCount = 0;
        string mValidTime = string.Empty;
        string mVideoName = string.Empty;
        string mAid = string.Empty;
        string mPid = string.Empty;
        /// <summary>
        /// Prices are integers in hundredths of the displayed unit. mBuyPrice may be replaced by
        /// mOriginPrice during refresh.
        /// </summary>
        int mBuyPrice = 0;
        int mVipPrice = 0;
        int mOriginPrice = 0;
        /// <summary>
        /// Per-action state. ExecVideoAuthProgress sets the step and the input types, and the end
        /// of ExecuteOver clears them. The restart mode is cleared only at the start of the next
        /// ExecVideoAuthProgress.
        /// </summary>
        UserVideoAuthStepNow mVideoAuthStepNow = UserVideoAuthStepNow.None;
        AfterAuthCheckVideoRestart mVideoCheckOverRestart = AfterAuthCheckVideoRestart.None;
        AuthenButtonsType mInputBtnType = AuthenButtonsType.None;
        AuthenExecuteType mInputExecuteType = AuthenExecuteType.None;

        /// <summary>
        /// A later call replaces both references, and the next refresh reads from the new pair.
        /// </summary>
        public void BindAuthDataInterface(IVideoAuthenticationDataInterface di,IVideoAuthExecuter exe)
        {
            mVideoAuthInterface = di;
            mVideoAuthExecuter = exe;
        }
        /// <summary>
        /// Pulls every auth input from the data interface in one pass, adjusts the buy price,
        /// rebuilds the preview text and logs the whole snapshot. GetCommonBuyDialogStatus,
        /// ExecVideoAuthProgress and ExecuteOver call it first. ExecuteOver compares mIsLogin
        /// before and after this call to detect a fresh login.
        /// </summary>
        private void RefreshCommonBuyDialogStatus()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "RefreshCommonBuyDialogStatus()");
            //preview 
            mHasPreview = mVideoAuthInterface.HasPreview;
            mIsPreviewOver = mVideoAuthInterface.IsPreviewOver;
            mPreviewDuration = mVideoAuthInterface.GetVideoPreviewDuration;

            mIsLogin = mVideoAuthInterface.HasLogin;
            mIsVRVip = mVideoAuthInterface.IsVRVipUser;
            mIsSportVip = mVideoAuthInterface.IsNormalSportVipUser;
            mIsSuperSportVip = mVideoAuthInterface.IsSuperSportVipUser;
            mIsLive = mVideoAuthInterface.IsLive;
            mIsSportFlow = mVideoAuthInterface.IsSportFlow;
            //interact mode
            mInteractMode = mVideoAuthInterface.CurInteractMode;

            mIsVodBuy = mVideoAuthInterface.GetIfPayVideo;
            mUserCoupon = mVideoAuthInterface.GetUserCouponCount;
            mTicketCount = mVideoAuthInterface.GetUserSportTicketCount;
            mVideoName = mVideoAuthInterface.GetVideoName;
            mValidTime = mVideoAuthInterface.GetVideoValidTime;
            mAid = mVideoAuthInterface.GetBuyInfoAid;
            mPid = mVideoAuthInterface.GetBuyInfoPid;

            mVipPrice = mVideoAuthInterface.GetVipPrice;
            mBuyPrice = mVideoAuthInterface.GetBuyPrice;
            mOriginPrice = mVideoAuthInterface.GetOriginPrice;

            // When the buy price does not exceed the vip price, it is replaced by the original
            // price. Buy 1000 and vip 1000 with origin 1500 leave mBuyPrice at 1500, while buy
            // 1200 and vip 1000 keep 1200. Later buttons, alerts and the cashier request read this
            // adjusted value.
            if (mBuyPrice <= mVipPrice)
            {
                mBuyPrice = mOriginPrice;
            }

            // Must follow the duration read above, since the text is built from mPreviewDuration.
            RefreshPreviewStr();

            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, string.Format("\n Input \n HasPreview={0} \n PreviewOver={1} \n PreviewDuration={2} \n IsLogin={3} \n IsVRVip={4} \n VodBuy={5} \n AuthVideoType={6} \n UserCoupon={7} \n Aid={8} \n Pid={9} \n VipPrice={10} \n OriginPrice={11} \n BuyPrice={12} \n IsSportVip={13} \n IsSuperSportVip={14} \n Ticket={15} \n mIsSportFlow={16} \n mIsLive={17}", mHasPreview, mIsPreviewOver, mPreviewDuration, mIsLogin, mIsVRVip, mIsVodBuy, mVideoAuthInterface.GetVideoVipType.ToString(), mUserCoupon, mAid, mPid, mVipPrice, mOriginPrice, mBuyPrice, mIsSportVip, mIsSuperSportVip, mTicketCount, mIsSportFlow, mIsLive));
        }
        /// <summary>
        /// Turns the preview duration in milliseconds into text. Below 60000 it shows whole
        /// seconds, otherwise whole minutes, and the int cast truncates both. For example, 45000
        /// gives 45 with the seconds unit, 90000 gives 1.5 minutes cut to 1, and 0 gives 0 seconds.
        /// </summary>
        private void RefreshPreviewStr()
        {
            StringBuilder sb = new StringBuilder();
            if (mPreviewDuration < 60000)
            {
                sb.AppendFormat("{0}秒", (int)((mPreviewDuration) * 0.001f));
            }
            else
            {
                sb.AppendFormat("{0}分钟", (int)((mPreviewDuration) / 60000f));
            }
            mPreviewStr = sb.ToString();
        }

        /// <summary>
        /// Returns the prompt to show for the current video, or null when none applies. Both shared
        /// status objects are reset before anything else, including before the early return on a
        /// missing data interface.
        /// </summary>
        public CommonBuyDialogStatus GetCommonBuyDialogStatus()
        {
            mFixed_Buy_Status.ResetStatus();
            mFixed_TopBar_Status.ResetStatus();

            if (mVideoAuthInterface == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorScreenDialogUI, "GetCommonBuyDialogStatus() mVideoAuthInterface is null", false);
                return null;
            }

            RefreshCommonBuyDialogStatus();

            // These flags are copied onto both statuses before any flow runs. Only the buy status
            // also carries the interactive mode.
            mFixed_Buy_Status.mIsSport = mIsSportFlow;
            mFixed_Buy_Status.mIsLive = mIsLive;
            mFixed_Buy_Status.mInteractiveMode = mInteractMode;

            mFixed_TopBar_Status.mIsSport = mIsSportFlow;
            mFixed_TopBar_Status.mIsLive = mIsLive;

            // The flow is picked by this type. Vip splits on the sport flow, Buy splits on sport
            // and then on live, and Coupon exists only outside the sport flow. Free returns null
            // at once, and any other value leaves result null.
            AuthVideoVipType authType = mVideoAuthInterface.GetVideoVipType;

            // Free means the video needs no prompt, and callers get null.
            if (authType == AuthVideoVipType.Free)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "GetCommonBuyDialogStatus() AuthVideoType=" + authType.ToString());
                return null;
            }

            CommonBuyDialogStatus result = null;
            DordatorLog.LogInfo(ValleTra.YKDebugLogPrefix.s_refactorScreenDialogUI, "authType:" + authType);
            if (authType == AuthVideoVipType.Vip)
            {
                // Sport videos use the sport vip flow whatever the interactive mode; only the VR
                // vip flow looks at mInteractMode.
                result = this.mIsSportFlow ? this.CheckSportVipFlow() : this.CheckVRVipFlow();
                DordatorLog.LogInfo(ValleTra.YKDebugLogPrefix.s_refactorScreenDialogUI, new object[]
                {
                    "AuthVideoVipType.Vip",
                    result
                });
            }
            else
            {
                if (authType == AuthVideoVipType.Buy)
                {
                    if (mIsSportFlow)
                    {
                        // Sport Buy splits by live. The live prompt weighs sport tickets and sport
                        // vip status, and the recorded one does not.
                        result = mIsLive ? CheckSportLivePayFlow() : CheckSportPayFlow();
                    }
                    else
                    {
                        result = CheckVRPayFlow();
                    }
                    DordatorLog.LogInfo(ValleTra.YKDebugLogPrefix.s_refactorScreenDialogUI, string.Format("AuthVideoVipType.Buy,IsSportFlow={0},ds={1}", this.mIsSportFlow, result));
                }
                else
                {
                    if (authType == AuthVideoVipType.Coupon)
                    {
                        if (mIsSportFlow)
                        {
                            // A sport video marked Coupon has no flow, so result stays null and
                            // the unsupported-condition error below is logged as well.
                            DordatorLog.LogError(YKDebugLogPrefix.s_refactorScreenDialogUI, "GetCommonBuyDialogStatus() Fatal Error Sport Hasn't Coupon Flow", false);
                        }
                        else
                        {
                            result = this.CheckVRCouponFlow();
                        }
                        DordatorLog.LogInfo(ValleTra.YKDebugLogPrefix.s_refactorScreenDialogUI, string.Format("AuthVideoVipType.Coupon{0},{1}", this.mIsSportFlow, result));
                    }
                }
            }
            // The auth type is stamped onto the returned status. RefreshCheckOverRestart later
            // reads it from the status passed back as cbds to choose the restart mode.
            if (result != null)
            {
                result.mVideoAuthVipType = authType;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, result.GetDebugString());
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorScreenDialogUI, "GetCommonBuyDialogStatus() UnSupported Buy Dialog Status Condition", false);
            }

            return result;
        }
        /// <summary>
        /// Chooses the VR vip prompt. Any interactive mode is handled first and gives the
        /// full-screen layer even during a preview. Otherwise, users with no preview time left get
        /// the full-screen layer and users inside a preview get the top bar. A logged-in VR vip
        /// matches no branch and gets null.
        /// </summary>
        private CommonBuyDialogStatus CheckVRVipFlow()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, string.Format("mHasPreview:{0},mIsLogin:{1},mIsPreviewOver:{2},mIsVRVip:{3}", this.mHasPreview, this.mIsLogin, this.mIsPreviewOver, this.mIsVRVip));
            // In an interactive mode the third slot depends on the mode: AlbumMode offers the
            // storyline, ExploreMode offers the main video, and other modes leave that slot as
            // reset.
            if (mInteractMode != IXVAFENInteractMode.None)
            {
                string key = "s_3_0";
                mFixed_Buy_Status.mMainTips = mDicVRVipScreenFixedTips[key];
                this.mFixed_Buy_Status._button[0] = 3;
                this.mFixed_Buy_Status._buttonText[0] = this.s_btn_buyvip;
                this.mFixed_Buy_Status._button[1] = 2;
                mFixed_Buy_Status._buttonText[1] = this.s_btn_hasbevip;
                if (this.mInteractMode == IXVAFENInteractMode.AlbumMode)
                {
                    this.mFixed_Buy_Status._button[2] = 13;
                    mFixed_Buy_Status._buttonText[2] = s_btn_backtostoryline;
                }
                else
                {
                    if (this.mInteractMode == IXVAFENInteractMode.ExploreMode)
                    {
                        this.mFixed_Buy_Status._button[2] = 14;
                        this.mFixed_Buy_Status._buttonText[2] = s_btn_backtomainvideo;
                    }
                }
                bool flag = mInteractMode == IVG.Protocol.IXVAFENInteractMode.BlackCatMode;
                // The first digit is always 1, the second is 1 when not logged in, and the third
                // is 1 unless the mode is BlackCatMode. For example, a logged-out user in
                // AlbumMode gives 1_1_1.
                mFixed_Buy_Status.mBtnStatus = $"{1}_{((mIsLogin == false) ? 1 : 0)}_{((flag == false) ? 1 : 0)}";
                mFixed_Buy_Status.mNode = "vip互动区间会员开通引导层 - 3";
                return this.mFixed_Buy_Status;
            }
            // The clauses overlap and reduce to: not logged in, and either no preview or the
            // preview is over. The key then picks the no-preview text or the preview-over text.
            if ((!mHasPreview && !mIsLogin) || (mHasPreview && mIsPreviewOver && !mIsLogin && !mIsVRVip) || (!mHasPreview && !mIsLogin && !mIsVRVip) || (mHasPreview && mIsPreviewOver && !mIsLogin && !mIsVRVip) || (mHasPreview && mIsPreviewOver && !mIsLogin))
            {
                string key = !mHasPreview ? "s_0_0" : "s_0_1";
                mFixed_Buy_Status.mMainTips = mDicVRVipScreenFixedTips[key];
                this.mFixed_Buy_Status._button[0] = 3;
                this.mFixed_Buy_Status._buttonText[0] = this.s_btn_buyvip;
                this.mFixed_Buy_Status._button[1] = 2;
                mFixed_Buy_Status._buttonText[1] = this.s_btn_hasbevip;
                // The third slot gets an action only for pay-on-demand videos, and its digit in
                // mBtnStatus follows the same flag. This logged-out branch labels it with the
                // original price, while the logged-in branch below uses the adjusted buy price.
                this.mFixed_Buy_Status._button[2] = this.mIsVodBuy ? 4 : 0;
                this.mFixed_Buy_Status._buttonText[2] = string.Format(this.s_btn_buymoney, (float)this.mOriginPrice * 0.01f);
                mFixed_Buy_Status.mBtnStatus = $"{1}_{1}_{(mIsVodBuy ? 1 : 0)}";
                mFixed_Buy_Status.mNode = "会员开通引导层 - 1";
                return this.mFixed_Buy_Status;
            }
            // Logged-out users were all taken above, so this reduces to: a logged-in non-VR-vip
            // with no preview or a finished preview. The second slot stays as reset, and its
            // status digit is 0.
            if ((mIsLogin && !mIsVRVip && !mHasPreview) || (mHasPreview && mIsPreviewOver && mIsLogin && !mIsVRVip))
            {
                string key = !mHasPreview ? "s_0_0" : "s_0_1";
                mFixed_Buy_Status.mMainTips = this.mDicVRVipScreenFixedTips[key];
                this.mFixed_Buy_Status._button[0] = 3;
                this.mFixed_Buy_Status._buttonText[0] = this.s_btn_buyvip;
                this.mFixed_Buy_Status._button[2] = this.mIsVodBuy ? 4 : 0;
                this.mFixed_Buy_Status._buttonText[2] = string.Format(this.s_btn_buymoney, (float)this.mBuyPrice * 0.01f);
                mFixed_Buy_Status.mBtnStatus = $"{1}_{0}_{(mIsVodBuy ? 1 : 0)}";
                mFixed_Buy_Status.mNode = "会员开通引导层 - 2";
                return this.mFixed_Buy_Status;
            }
            // Preview still running. A logged-out user gets the vip and login buttons; a logged-in
            // non-vip gets the next branch with only the vip button.
            if (mHasPreview && !mIsPreviewOver && !mIsLogin)
            {
                this.mFixed_TopBar_Status.mMainTips = string.Format(this.mDicPreviewTips[VideoAuthenType.Vip_Preview_01], this.mPreviewStr);
                this.mFixed_TopBar_Status._button[0] = 3;
                this.mFixed_TopBar_Status._buttonText[0] = this.s_btn_buyvip;
                this.mFixed_TopBar_Status._button[1] = 2;
                this.mFixed_TopBar_Status._buttonText[1] = this.s_btn_login;
                this.mFixed_TopBar_Status.mBtnStatus = "1_1";
                mFixed_TopBar_Status.mNode = "会员影片试看提示 - 1";
                return this.mFixed_TopBar_Status;
            }
            if (mHasPreview && !mIsPreviewOver && mIsLogin && !mIsVRVip)
            {
                this.mFixed_TopBar_Status.mMainTips = string.Format(this.mDicPreviewTips[VideoAuthenType.Vip_Preview_02], this.mPreviewStr);
                this.mFixed_TopBar_Status._button[0] = 3;
                this.mFixed_TopBar_Status._buttonText[0] = this.s_btn_buyvip;
                this.mFixed_TopBar_Status.mBtnStatus = "1_0";
                mFixed_TopBar_Status.mNode = "会员影片试看提示 - 2";
                return this.mFixed_TopBar_Status;
            }
            return null;
        }

        /// <summary>
        /// Chooses the VR pay prompt. The full-screen tip is written first on every path, even
        /// though the in-preview branches return the top bar instead. Those in-preview branches
        /// ignore vip status. After them, every combination of login and vip status reaches a
        /// full-screen branch.
        /// </summary>
        private CommonBuyDialogStatus CheckVRPayFlow()
        {
            string key = (mHasPreview) ? "s_1_1" : "s_1_0";
            this.mFixed_Buy_Status.mMainTips = this.mDicVRVipScreenFixedTips[key];
            if (mHasPreview && !mIsPreviewOver && !mIsLogin)
            {
                mFixed_TopBar_Status.mNode = "付费影片试看提示-1";
                mFixed_TopBar_Status.mMainTips = string.Format(this.mDicPreviewTips[VideoAuthenType.Pay_Preview_01], this.mPreviewStr);
                this.mFixed_TopBar_Status._button[0] = 8;
                this.mFixed_TopBar_Status._buttonText[0] = this.s_btn_buyvideo;
                this.mFixed_TopBar_Status._button[1] = 2;
                this.mFixed_TopBar_Status._buttonText[1] = this.s_btn_login;
                this.mFixed_TopBar_Status.mBtnStatus = "1_1";
                return this.mFixed_TopBar_Status;
            }
            if (mHasPreview && !mIsPreviewOver && mIsLogin)
            {
                mFixed_TopBar_Status.mNode = "付费影片试看提示-2";
                mFixed_TopBar_Status.mMainTips = string.Format(mDicPreviewTips[VideoAuthenType.Pay_Preview_02], mPreviewStr);
                this.mFixed_TopBar_Status._button[0] = 8;
                this.mFixed_TopBar_Status._buttonText[0] = this.s_btn_buyvideo;
                this.mFixed_TopBar_Status.mBtnStatus = "1_0";
                return this.mFixed_TopBar_Status;
            }
            // Logged-out user with no preview time left: a vip-price button, an already-bought
            // login button and a button at the full original price. With vip 1000 and origin 1500,
            // the labels show 10 and 15.
            if ((mHasPreview && !mIsLogin && mIsPreviewOver) || (!mHasPreview && !mIsLogin))
            {
                mFixed_Buy_Status.mNode = "影片购买引导层-1";
                this.mFixed_Buy_Status.mBtnStatus = "1_1_1";
                this.mFixed_Buy_Status._button[0] = 3;
                this.mFixed_Buy_Status._buttonText[0] = string.Format(this.s_btn_vipbuymoney, (float)this.mVipPrice * 0.01f);
                this.mFixed_Buy_Status._button[1] = 2;
                mFixed_Buy_Status._buttonText[1] = s_btn_hasbuy;
                this.mFixed_Buy_Status._button[2] = 4;
                this.mFixed_Buy_Status._buttonText[2] = string.Format(this.s_btn_buymoney, (float)this.mOriginPrice * 0.01f);
                return this.mFixed_Buy_Status;
            }
            // A logged-in non-vip sees the vip price and the adjusted buy price instead of the
            // original, with no login button.
            if ((mHasPreview && mIsLogin && mIsPreviewOver && !mIsVRVip) || (!mHasPreview && mIsLogin && !mIsVRVip))
            {
                mFixed_Buy_Status.mNode = "影片购买引导层-2";
                this.mFixed_Buy_Status.mBtnStatus = "1_0_1";
                this.mFixed_Buy_Status._button[0] = 3;
                this.mFixed_Buy_Status._buttonText[0] = string.Format(this.s_btn_vipbuymoney, (float)this.mVipPrice * 0.01f);
                this.mFixed_Buy_Status._button[2] = 4;
                this.mFixed_Buy_Status._buttonText[2] = string.Format(this.s_btn_buymoney, (float)this.mBuyPrice * 0.01f);
                return this.mFixed_Buy_Status;
            }
            // A logged-in VR vip gets a single button that pays the vip price, with the original
            // price shown beside it.
            if ((mHasPreview && mIsLogin && mIsVRVip && mIsPreviewOver) || (!mHasPreview && mIsLogin && mIsVRVip))
            {
                mFixed_Buy_Status.mNode = "影片购买引导层-3";
                mFixed_Buy_Status.mBtnStatus = "1_0_0";
                mFixed_Buy_Status._button[0] = 4;
                mFixed_Buy_Status._buttonText[0] = string.Format(this.s_btn_vipbuyorginmoney, (float)this.mVipPrice * 0.01f, (float)this.mOriginPrice * 0.01f);
                return this.mFixed_Buy_Status;
            }
            return null;
        }
        /// <summary>
        /// Chooses the coupon prompt, and the order of branches matters. A logged-in user with
        /// coupons reaches the use-coupon layer before the non-vip check, so a coupon holder never
        /// sees the non-vip offer. A VR vip without coupons falls through to the last branch.
        /// </summary>
        private CommonBuyDialogStatus CheckVRCouponFlow()
        {
            string key = !this.mHasPreview ? "s_2_0_0" : "s_2_1_0";
            this.mFixed_Buy_Status.mMainTips = this.mDicVRVipScreenFixedTips[key];
            if (this.mHasPreview && !this.mIsPreviewOver && !this.mIsLogin)
            {
                mFixed_TopBar_Status.mNode = "用券影片试看提示-1";
                mFixed_TopBar_Status.mMainTips = string.Format(mDicPreviewTips[VideoAuthenType.Coupon_Preview_01], mPreviewStr);
                this.mFixed_TopBar_Status._button[0] = 10;
                this.mFixed_TopBar_Status._buttonText[0] = this.s_btn_usecoupon;
                this.mFixed_TopBar_Status._button[1] = 2;
                this.mFixed_TopBar_Status._buttonText[1] = this.s_btn_login;
                this.mFixed_TopBar_Status.mBtnStatus = "1_1";
                return this.mFixed_TopBar_Status;
            }
            if (this.mHasPreview && !this.mIsPreviewOver && this.mIsLogin)
            {
                mFixed_TopBar_Status.mNode = "用券影片试看提示-2";
                this.mFixed_TopBar_Status.mBtnStatus = "1_0";
                this.mFixed_TopBar_Status._buttonText[0] = this.s_btn_usecoupon;
                this.mFixed_TopBar_Status.mMainTips = string.Format(mDicPreviewTips[VideoAuthenType.Coupon_Preview_02], mPreviewStr);
                // During a preview for a logged-in user, the button's action depends on whether
                // any coupon remains, while its label stays the same.
                if (this.mUserCoupon > 0u)
                {
                    this.mFixed_TopBar_Status._button[0] = 11;
                }
                else
                {
                    this.mFixed_TopBar_Status._button[0] = 10;
                }
                return this.mFixed_TopBar_Status;
            }
            // Logged out with no preview time left: a become-vip-and-get-coupon button, a login
            // button and the full original price.
            if ((!this.mIsLogin && !this.mHasPreview) || (!this.mIsLogin && this.mHasPreview && this.mIsPreviewOver))
            {
                mFixed_Buy_Status.mNode = "影片用券引导层-1";
                this.mFixed_Buy_Status.mBtnStatus = "1_1_1";
                this.mFixed_Buy_Status._button[0] = 3;
                this.mFixed_Buy_Status._buttonText[0] = this.s_btn_bevipgivecoupon;
                this.mFixed_Buy_Status._button[1] = 2;
                mFixed_Buy_Status._buttonText[1] = this.s_btn_hasgetvip;
                this.mFixed_Buy_Status._button[2] = 4;
                this.mFixed_Buy_Status._buttonText[2] = string.Format(this.s_btn_buymoney, (float)this.mOriginPrice * 0.01f);
                return this.mFixed_Buy_Status;
            }
            // The count is a uint, so > 0 means at least one coupon. For example, 2 coupons after
            // a finished preview give key s_2_1_1_1 with {0} set to 2.
            if (this.mIsLogin && this.mUserCoupon > 0u)
            {
                if ((!mHasPreview) || (mHasPreview && mIsPreviewOver))
                {
                    key = string.Format("s_2_{0}_1_1", this.mHasPreview ? 1 : 0);
                    this.mFixed_Buy_Status.mMainTips = string.Format(this.mDicVRVipScreenFixedTips[key], this.mUserCoupon);
                    mFixed_Buy_Status.mNode = "影片用券引导层-4";
                    this.mFixed_Buy_Status.mBtnStatus = "1_0_1";
                    this.mFixed_Buy_Status._button[2] = 4;
                    this.mFixed_Buy_Status._buttonText[2] = string.Format(this.s_btn_vipbuyorginmoney, (float)this.mVipPrice * 0.01f, (float)this.mOriginPrice * 0.01f);
                    this.mFixed_Buy_Status._button[0] = 11;
                    this.mFixed_Buy_Status._buttonText[0] = this.s_btn_usecoupon;
                    return this.mFixed_Buy_Status;
                }
            }
            // A non-vip with zero coupons gets the vip offer and the adjusted buy price.
            if ((this.mIsLogin && !this.mIsVRVip && !mHasPreview) || (this.mIsLogin && !this.mIsVRVip && this.mHasPreview && this.mIsPreviewOver))
            {
                mFixed_Buy_Status.mNode = "影片用券引导层-2";
                this.mFixed_Buy_Status.mBtnStatus = "1_0_1";
                this.mFixed_Buy_Status._button[0] = 3;
                this.mFixed_Buy_Status._buttonText[0] = this.s_btn_bevipgivecoupon;
                this.mFixed_Buy_Status._button[2] = 4;
                this.mFixed_Buy_Status._buttonText[2] = string.Format(this.s_btn_buymoney, (float)this.mBuyPrice * 0.01f);
                return this.mFixed_Buy_Status;
            }
            // On a uint, <= 0 is exactly the zero case. The first slot gets action 0 with the
            // use-coupon label, and mBtnStatus starts with 2 here.
            if (this.mIsLogin && this.mIsVRVip && this.mUserCoupon <= 0u)
            {
                if ((!mHasPreview) || (mHasPreview && mIsPreviewOver))
                {
                    key = string.Format("s_2_{0}_1_0", this.mHasPreview ? 1 : 0);
                    this.mFixed_Buy_Status.mMainTips = this.mDicVRVipScreenFixedTips[key];
                    mFixed_Buy_Status.mNode = "影片用券引导层-3";
                    this.mFixed_Buy_Status.mBtnStatus = "2_0_1";
                    this.mFixed_Buy_Status._button[2] = 4;
                    this.mFixed_Buy_Status._buttonText[2] = string.Format(this.s_btn_vipbuyorginmoney, (float)this.mVipPrice * 0.01f, (float)this.mOriginPrice * 0.01f);
                    this.mFixed_Buy_Status._button[0] = 0;
                    this.mFixed_Buy_Status._buttonText[0] = this.s_btn_usecoupon;
                    return this.mFixed_Buy_Status;
                }
            }
            return null;
        }
        /// <summary>
        /// Sport vip prompt. While a preview is running it returns the top bar; otherwise it
        /// returns the full-screen layer, with a login button only for logged-out users. Sport vip
        /// status is not consulted. Every combination of preview, preview-over and login reaches a
        /// branch before the final null.
        /// </summary>
        private CommonBuyDialogStatus CheckSportVipFlow()
        {
            if (mHasPreview && !mIsLogin && !mIsPreviewOver)
            {
                mFixed_TopBar_Status.mNode = "体育会员影片试看提示-1";
                mFixed_TopBar_Status.mMainTips = string.Format(mDicPreviewTips[VideoAuthenType.Sport_Vip_Preview_01], mPreviewStr);
                mFixed_TopBar_Status._button[0] = 5;
                mFixed_TopBar_Status._buttonText[0] = s_btn_buyvip;
                mFixed_TopBar_Status._button[1] = 2;
                mFixed_TopBar_Status._buttonText[1] = s_btn_login;
                mFixed_TopBar_Status.mBtnStatus = "1_1";
                return this.mFixed_TopBar_Status;
            }
            if (mHasPreview && mIsLogin && !mIsPreviewOver)
            {
                mFixed_TopBar_Status.mNode = "体育会员影片试看提示-2";
                mFixed_TopBar_Status.mMainTips = string.Format(mDicPreviewTips[VideoAuthenType.Sport_Vip_Preview_02], mPreviewStr);
                mFixed_TopBar_Status._button[0] = 5;
                mFixed_TopBar_Status._buttonText[0] = s_btn_buyvip;
                mFixed_TopBar_Status.mBtnStatus = "1_0";
                return this.mFixed_TopBar_Status;
            }
            // Once the two preview branches fail, the inner condition always holds. In the else,
            // mIsLogin is always true.
            if (!mIsLogin)
            {
                //没有登录
                if ((!mHasPreview) || (mHasPreview && mIsPreviewOver))
                {
                    mFixed_Buy_Status.mNode = "会员开通引导层-1";
                    mFixed_Buy_Status.mMainTips = !mHasPreview ? sport_hasno_preview : sport_has_previewOver;
                    mFixed_Buy_Status._button[0] = 5;
                    mFixed_Buy_Status._buttonText[0] = s_btn_buyvip;
                    mFixed_Buy_Status._button[1] = 2;
                    mFixed_Buy_Status._buttonText[1] = s_btn_hasbesport;
                    mFixed_Buy_Status.mBtnStatus = "1_1_0";
                    return this.mFixed_Buy_Status;
                }
            }
            else if (mIsLogin)
            {
                if ((!mHasPreview) || (mHasPreview && mIsPreviewOver))
                {
                    mFixed_Buy_Status.mNode = "会员开通引导层-2";
                    mFixed_Buy_Status.mMainTips = !mHasPreview ? sport_hasno_preview : sport_has_previewOver;
                    mFixed_Buy_Status._button[0] = 5;
                    mFixed_Buy_Status._buttonText[0] = s_btn_buyvip;
                    mFixed_Buy_Status.mBtnStatus = "1_0_0";
                    return this.mFixed_Buy_Status;
                }
            }
            return null;
        }
        /// <summary>
        /// Same structure as the sport vip flow, but with buy buttons. After the preview branches,
        /// both the logged-out and the logged-in case return the full-screen layer with
        /// mShowSportTips turned off.
        /// </summary>
        private CommonBuyDialogStatus CheckSportPayFlow()
        {
            //影片可点播，单独购买
            if (mHasPreview && !mIsLogin && !mIsPreviewOver)
            {
                mFixed_TopBar_Status.mNode = "点播付费影片试看提示-1";
                mFixed_TopBar_Status.mMainTips = string.Format(mDicPreviewTips[VideoAuthenType.Sport_Pay_Preview_01], mPreviewStr);
                mFixed_TopBar_Status._button[0] = 6;
                mFixed_TopBar_Status._buttonText[0] = s_btn_buysportvideo;
                mFixed_TopBar_Status._button[1] = 2;
                mFixed_TopBar_Status._buttonText[1] = s_btn_login;
                mFixed_TopBar_Status.mBtnStatus = "1_1";
                return this.mFixed_TopBar_Status;
            }
            if (mHasPreview && mIsLogin && !mIsPreviewOver)
            {
                mFixed_TopBar_Status.mNode = "点播付费影片试看提示-2";
                mFixed_TopBar_Status.mMainTips = string.Format(mDicPreviewTips[VideoAuthenType.Sport_Pay_Preview_02], mPreviewStr);
                mFixed_TopBar_Status._button[0] = 6;
                mFixed_TopBar_Status._buttonText[0] = s_btn_buysportvideo;
                mFixed_TopBar_Status.mBtnStatus = "1_0";
                return this.mFixed_TopBar_Status;
            }
            if (!mIsLogin)
            {
                mFixed_Buy_Status.mNode = "点播影片付费引导层-1";
                if (mHasPreview && mIsPreviewOver)
                {
                    mFixed_Buy_Status.mMainTips = sport_pay_has_previewOver;
                }
                else
                {
                    mFixed_Buy_Status.mMainTips = sport_pay_hasno_preview;
                }
                mFixed_Buy_Status.mShowSportTips = false;
                mFixed_Buy_Status._button[0] = 6;
                mFixed_Buy_Status._buttonText[0] = s_btn_buysportvideo;
                mFixed_Buy_Status._button[1] = 2;
                mFixed_Buy_Status._buttonText[1] = s_btn_hasbeorbuysport;
                mFixed_Buy_Status.mBtnStatus = "1_1_0";
                return this.mFixed_Buy_Status;
            }
            else if (mIsLogin)
            {
                mFixed_Buy_Status.mNode = "点播影片付费引导层-2";
                if (mHasPreview && mIsPreviewOver)
                {
                    mFixed_Buy_Status.mMainTips = sport_pay_has_previewOver;
                }
                else
                {
                    mFixed_Buy_Status.mMainTips = sport_pay_hasno_preview;
                }
                mFixed_Buy_Status._button[0] = 6;
                mFixed_Buy_Status._buttonText[0] = s_btn_buysportvideo;
                mFixed_Buy_Status.mBtnStatus = "1_0_0";
                mFixed_Buy_Status.mShowSportTips = false;
                return this.mFixed_Buy_Status;
            }
            return null;
        }
        /// <summary>
        /// Picks the action for a sport live buy button; callers cast the result to int and store
        /// it in a button slot. Logged-out users, and logged-in users who are neither normal nor
        /// super sport vip, go to the sport vip cashier for buying. Sport vips go to the sport vod
        /// buy cashier.
        /// </summary>
        private AuthenExecuteType CheckIfOpenSportBuyOrVipCashier()
        {
            if (!mIsLogin)
            {
                return AuthenExecuteType.OpenSportVipCashierForBuy;
            }
            else if (mIsSportVip || mIsSuperSportVip)
            {
                return AuthenExecuteType.OpenSportVodBuyCashier;
            }
            else
            {
                return AuthenExecuteType.OpenSportVipCashierForBuy;
            }
        }
        //首次登陆,全场没有试看,都提示开通会员
        //首次登陆,有试看时间,但播放时间没有超过试看时间,
        //首次登陆,有试看时间,播放时间超过试看时间,
        //已登陆,可申领观赛券
        //已登陆,不可申领观赛券,
        private CommonBuyDialogStatus CheckSportLivePayFlow()
        {
            if (mHasPreview && !mIsPreviewOver && !mIsLogin)
            {
                mFixed_TopBar_Status.mNode = "直播付费影片试看提示-1";
                mFixed_TopBar_Status.mMainTips = string.Format(mDicPreviewTips[VideoAuthenType.Sport_Pay_Preview_Live_01], mPreviewStr);
                mFixed_TopBar_Status._button[0] = (int)CheckIfOpenSportBuyOrVipCashier();
                mFixed_TopBar_Status._buttonText[0] = s_btn_buysportvideo;
                mFixed_TopBar_Status._button[1] = 2;
                mFixed_TopBar_Status._buttonText[1] = s_btn_login;
                mFixed_TopBar_Status.mBtnStatus = "1_1";
                return this.mFixed_TopBar_Status;
            }
            if (mHasPreview && !mIsPreviewOver && mIsLogin)
            {
                mFixed_TopBar_Status.mNode = "直播付费影片试看提示-2";
                // mTicketCount is a uint, so this means at least one ticket; the label reuses the
                // use-coupon text.
                if (this.mTicketCount > 0u)
                {
                    mFixed_TopBar_Status.mMainTips = string.Format(mDicPreviewTips[VideoAuthenType.Sport_Pay_Preview_Live_03], mPreviewStr);
                    this.mFixed_TopBar_Status._button[0] = 12;
                    this.mFixed_TopBar_Status._buttonText[0] = this.s_btn_usecoupon;
                }
                else
                {
                    mFixed_TopBar_Status.mMainTips = string.Format(mDicPreviewTips[VideoAuthenType.Sport_Pay_Preview_Live_02], mPreviewStr);
                    this.mFixed_TopBar_Status._button[0] = (int)CheckIfOpenSportBuyOrVipCashier();
                    this.mFixed_TopBar_Status._buttonText[0] = s_btn_buysportvideo;
                }
                mFixed_TopBar_Status.mBtnStatus = "1_0";
                return this.mFixed_TopBar_Status;
            }
            if (!mIsLogin)
            {
                mFixed_Buy_Status.mNode = "直播影片付费引导层-1";
                if (mHasPreview && mIsPreviewOver)
                {
                    mFixed_Buy_Status.mMainTips = sport_paylive_has_previewOver;
                }
                else
                {
                    mFixed_Buy_Status.mMainTips = sport_paylive_hasno_preview;
                }
                mFixed_Buy_Status.mShowSportTips = false;
                this.mFixed_Buy_Status._button[0] = (int)CheckIfOpenSportBuyOrVipCashier();
                this.mFixed_Buy_Status._buttonText[0] = s_btn_buysportvideo;//影片
                this.mFixed_Buy_Status._button[1] = 2;
                this.mFixed_Buy_Status._buttonText[1] = s_btn_hasbeorbuysport;
                mFixed_Buy_Status.mBtnStatus = "1_1_0";
                return this.mFixed_Buy_Status;
            }
            else if (mIsLogin)
            {
                //有申领观赛券资格
                if (this.mTicketCount > 0u)
                {
                    // A ticket holder gets use-ticket in the first slot and buy in the third, and
                    // the tip shows the count. For example, 2 tickets fill {0} with 2.
                    mFixed_Buy_Status.mNode = "直播影片付费引导层-4";
                    if (mHasPreview && mIsPreviewOver)
                    {
                        mFixed_Buy_Status.mMainTips = string.Format(sport_login_preview_ticket, mTicketCount);
                    }
                    else
                    {
                        mFixed_Buy_Status.mMainTips = string.Format(sport_login_nopreview_ticket, mTicketCount);
                    }
                    this.mFixed_Buy_Status._button[0] = 12;
                    this.mFixed_Buy_Status._buttonText[0] = this.s_btn_usecoupon;
                    this.mFixed_Buy_Status._button[2] = (int)CheckIfOpenSportBuyOrVipCashier();
                    this.mFixed_Buy_Status._buttonText[2] = s_btn_buysportvideo;//影片
                    mFixed_Buy_Status.mBtnStatus = "1_0_1";
                    return this.mFixed_Buy_Status;
                }
                //没有申领观赛券资格,是体育会员
                if (this.mIsSportVip || mIsSuperSportVip)
                {
                    // Sport vip without tickets: a zero-ticket tip, action 6 with the use-coupon
                    // label in the first slot, buy in the third slot, and status 2_0_1.
                    mFixed_Buy_Status.mNode = "直播影片付费引导层-3";
                    if (mHasPreview && mIsPreviewOver)
                    {
                        mFixed_Buy_Status.mMainTips = this.sport_login_haspreview_noticket;
                    }
                    else
                    {
                        mFixed_Buy_Status.mMainTips = this.sport_login_nopreview_noticket;
                    }
                    this.mFixed_Buy_Status._button[0] = 6;
                    this.mFixed_Buy_Status._buttonText[0] = s_btn_usecoupon;
                    this.mFixed_Buy_Status._button[2] = (int)CheckIfOpenSportBuyOrVipCashier();
                    this.mFixed_Buy_Status._buttonText[2] = s_btn_buysportvideo;//影片
                    mFixed_Buy_Status.mBtnStatus = "2_0_1";
                    return this.mFixed_Buy_Status;
                }
                //非体育会员 && 没有申领观赛券资格
                {
                    // Logged-in non-vip without tickets: only the buy button. Its action here is
                    // always the sport vip cashier for buying.
                    mFixed_Buy_Status.mNode = "直播影片付费引导层-2";
                    if (mHasPreview && mIsPreviewOver)
                    {
                        mFixed_Buy_Status.mMainTips = this.sport_paylive_has_previewOver;
                    }
                    else
                    {
                        mFixed_Buy_Status.mMainTips = this.sport_paylive_hasno_preview;
                    }
                    this.mFixed_Buy_Status._button[0] = (int)CheckIfOpenSportBuyOrVipCashier();
                    this.mFixed_Buy_Status._buttonText[0] = s_btn_buysportvideo;//影片
                    mFixed_Buy_Status.mBtnStatus = "1_0_0";
                    return this.mFixed_Buy_Status;
                }
            }
            return null;
        }

        /// <summary>
        /// Step of the action in progress. ExecVideoAuthProgress sets it only for the two login
        /// actions, and it returns to None at the end of ExecuteOver.
        /// </summary>
        public UserVideoAuthStepNow GetUserAuthStep
        {
            get
            {
                return this.mVideoAuthStepNow;
            }
        }
        /// <summary>
        /// Records a click statistic for the prompt's button, but only for ScrollBar, which reports
        /// a preview-bar click, and Pay, which reports a purchase-screen click. The execute type
        /// maps to a category. OpenSportVipCashierForBuy counts as pay rather than vip, and types
        /// outside the switch record nothing.
        /// </summary>
        void DoPingBack(AuthenButtonsType btnType, AuthenExecuteType exectuteType, CommonBuyDialogStatus cbds)
        {
            if (btnType == AuthenButtonsType.ScrollBar || btnType == AuthenButtonsType.Pay)
            {
                string value = string.Empty;
                switch (exectuteType)
                {
                    case AuthenExecuteType.OpenLogin:
                        {
                            value = VideoAuthAndDownloadAuthRseat.login;
                        }
                        break;
                    case AuthenExecuteType.OpenAlertSportUseTicketConfirm:
                    case AuthenExecuteType.OpenAlertUseCouponConfirm:
                    case AuthenExecuteType.OpenAlertCouponPayConfirm:
                        {
                            value = VideoAuthAndDownloadAuthRseat.coupon;
                        }
                        break;
                    case AuthenExecuteType.OpenVRVipCashier:
                    case AuthenExecuteType.OpenSportVipCashier:
                        {
                            value = VideoAuthAndDownloadAuthRseat.vip;
                        }
                        break;
                    case AuthenExecuteType.OpenSportVipCashierForBuy:
                        {
                            value = VideoAuthAndDownloadAuthRseat.pay;
                        }
                        break;
                    case AuthenExecuteType.OpenVRVodBuyCashier:
                    case AuthenExecuteType.OpenSportVodBuyCashier:
                    case AuthenExecuteType.OpenAlertBoxPayConfirm:
                    case AuthenExecuteType.OpenAlertBoxSportPayConfirm:
                        {
                            value = VideoAuthAndDownloadAuthRseat.pay;
                        }
                        break;
                    default:
                        break;
                }
                if (!string.IsNullOrEmpty(value))
                {
                    if (btnType == AuthenButtonsType.ScrollBar)
                    {
                        YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickPreviewBar(value);
                    }
                    else
                    {
                        YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickPurchaseScreen(value);
                    }
                }
            }
        }
        /// <summary>
        /// Entry point for vip-only features outside the prompt. BarrageColorVip always opens the
        /// VR vip cashier. ConsoleDolbyVip and ConsoleBitStreamVip open the sport or the VR vip
        /// cashier by the current flow. Any other button type only logs an error. No status is
        /// passed, and RefreshCheckOverRestart does not need one for these button types.
        /// </summary>
        public void DoVideoModuleAuthByType(System.Action<ECashierStep> callBack, AuthenButtonsType authType)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, string.Format("DoVideoModuleAuthByType() authType={0}", authType.ToString()));
            AuthenExecuteType executeType = AuthenExecuteType.None;
            bool isSport = mVideoAuthInterface.IsSportFlow;
            switch (authType)
            {
                case AuthenButtonsType.BarrageColorVip:
                    executeType = AuthenExecuteType.OpenVRVipCashier;
                    break;
                case AuthenButtonsType.ConsoleDolbyVip:
                case AuthenButtonsType.ConsoleBitStreamVip:
                    executeType = isSport ? AuthenExecuteType.OpenSportVipCashier : AuthenExecuteType.OpenVRVipCashier;
                    break;
                default:
                    break;
            }
            if (executeType == AuthenExecuteType.None)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorScreenDialogUI, "DoVideoModuleAuthByType() aet == AuthenExecuteType.None", false);
            }
            else
            {
                this.ExecVideoAuthProgress(authType, executeType, null, callBack, null);
            }
        }
        /// <summary>
        /// True for the listed feature and login buttons and for any live stream. A Pay or
        /// ErrorToReLogin press on a non-live video starts auth without the save-and-pause call.
        /// </summary>
        bool NeedPauseVideoEnterAuth(AuthenButtonsType btnType)
        {
            if (btnType == AuthenButtonsType.ScrollBar
                || btnType == AuthenButtonsType.ConsoleDolbyVip
                || btnType == AuthenButtonsType.BarrageColorVip
                || btnType == AuthenButtonsType.ConsoleBitStreamVip
                || btnType == AuthenButtonsType.ConsoleLogin
                || mVideoAuthExecuter.IsLive()
                || btnType == AuthenButtonsType.NormalLogin)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the action for a pressed button. Per-action state is set before dispatch: the
        /// restart mode is cleared, both callbacks are replaced, state is refreshed so alert texts
        /// and prices are current, and the button and execute types are kept for WhenCancelAlert
        /// and ExecuteOver. Login and cashier paths end in ExecuteOver through IYKLogin or
        /// OnCashierClose. Alert paths wait for the user's choice.
        /// </summary>
        public void ExecVideoAuthProgress(AuthenButtonsType btnType, AuthenExecuteType executeType, CommonBuyDialogStatus cbds = null, System.Action<ECashierStep> callback = null, YKLoginManage.IYKLogin loginCallBack = null)
        {
            this.mVideoCheckOverRestart = AfterAuthCheckVideoRestart.None;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, string.Format("ExecVideoAuthProgress() btnType={0},exectuteType={1}", btnType.ToString(), executeType.ToString()));
            // Replaced even with null, so an earlier caller stops getting login results once a new
            // action passes none.
            _LoginCallBack = loginCallBack;
            DoPingBack(btnType, executeType, cbds);
            _CallBackOfCashier = callback;
            RefreshCommonBuyDialogStatus();
            mInputBtnType = btnType;
            mInputExecuteType = executeType;
            if (NeedPauseVideoEnterAuth(btnType))
            {
                mVideoAuthExecuter.NotifySaveCurVideoStatusToPause();
            }

            // Only this exact pair counts as an error re-login. ReLogin with another button type
            // matches no branch and does nothing beyond the setup above.
            if (btnType == AuthenButtonsType.ErrorToReLogin && executeType == AuthenExecuteType.ReLogin)
            {
                mVideoAuthStepNow = UserVideoAuthStepNow.ErrorToReLogin;
                this.mVideoCheckOverRestart = AfterAuthCheckVideoRestart.ErrorLoginRestart;
                this.OpenLogin();
            }
            else if (executeType == AuthenExecuteType.OpenLogin)
            {
                // The restart mode is set before the login opens. Console and normal login buttons
                // give LoginRestart, and any other button takes its mode from the status's auth
                // type.
                RefreshCheckOverRestart(cbds, btnType);
                this.mVideoAuthStepNow = UserVideoAuthStepNow.Login;
                this.OpenLogin();
            }
            else if (executeType == AuthenExecuteType.OpenVRVipCashier || executeType == AuthenExecuteType.OpenSportVipCashier)
            {
                // The sport flag selects the sport vip cashier. Here the restart mode is derived
                // after the cashier call.
                bool ChekVipSport = executeType == AuthenExecuteType.OpenSportVipCashier;
                this.OpenVRCashierVip(btnType, ChekVipSport);
                RefreshCheckOverRestart(cbds, btnType);

            }
            else if (executeType == AuthenExecuteType.OpenSportVipCashierForBuy)
            {
                // Always the sport cashier. The restart mode is CheckBuy rather than a vip check,
                // so closing the cashier leads to a purchase-status check.
                bool ChekVipSport = true;//可售卖的vip收银台，返回值必须作为buy的判断
                this.OpenVRCashierVip(btnType, ChekVipSport);
                this.mVideoCheckOverRestart = AfterAuthCheckVideoRestart.CheckBuy;
            }
            else if (executeType == AuthenExecuteType.OpenVRVodBuyCashier || executeType == AuthenExecuteType.OpenSportVodBuyCashier)
            {
                // The VR and sport vod buy cashiers both end with a purchase-status check.
                bool ChekVipSport = executeType == AuthenExecuteType.OpenSportVodBuyCashier;
                this.OpenVRCashierBuy(btnType, ChekVipSport);
                this.mVideoCheckOverRestart = AfterAuthCheckVideoRestart.CheckBuy;
            }
            else if (executeType == AuthenExecuteType.OpenAlertBoxSportPayConfirm)
            {
                StringBuilder sb = new StringBuilder();
                // Sport buy confirm. The title uses the live or the recorded template with the
                // video name. Confirming records the click, sets the restart mode from cbds and
                // opens the sport buy cashier; cancelling goes through OnUserCancel.
                sb.AppendFormat(mIsLive ? this.s_sport_live_buy : this.s_sport_buy, this.mVideoName);
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowVideoAuthBlock();

                // The dialog colour follows the sport flag. OnAutoBackCloseAlert is handed over as
                // the dialog's VoidCallBack, and it also ends in WhenCancelAlert.
                YKViewHelper.ShowAuthAlertWithJoyStick(mIsSportFlow ? AuthDialogBoxStyleEnum.Green : AuthDialogBoxStyleEnum.Gold, sb.ToString(), new VoidCallBack(this.OnAutoBackCloseAlert), s_btn_buysportvideo, delegate
                    {
                        this.DoPingBack(executeType);
                        this.RefreshCheckOverRestart(cbds, AuthenButtonsType.None);
                        this.OpenVRCashierBuy(btnType, true);
                    }, s_btn_cancel, delegate
                    {
                        OnUserCancel();
                    });
            }
            else if (executeType == AuthenExecuteType.OpenAlertBoxPayConfirm || executeType == AuthenExecuteType.OpenAlertCouponPayConfirm)
            {
                StringBuilder sb = new StringBuilder();
                // A logged-in VR vip gets a one-button dialog that pays the vip price with the
                // original price shown. For the coupon variant, the text is the zero-coupon
                // message.
                if (this.mIsLogin && this.mIsVRVip)
                {
                    if (executeType == AuthenExecuteType.OpenAlertBoxPayConfirm)
                    {
                        sb.AppendFormat(this.s_buyVideo, this.mVideoName);
                    }
                    else
                    {
                        sb.Append(this.s_watchVideo_noCoupon);
                    }
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowVideoAuthBlock();

                    YKViewHelper.ShowAuthAlertWithJoyStick(mIsSportFlow ? AuthDialogBoxStyleEnum.Green : AuthDialogBoxStyleEnum.Gold, sb.ToString(), new VoidCallBack(OnAutoBackCloseAlert), string.Format(this.s_btn_vipbuyorginmoney_withMark, (float)this.mVipPrice * 0.01f, (float)this.mOriginPrice * 0.01f), () =>
                    {
                        DoPingBack(executeType);
                        this.RefreshCheckOverRestart(cbds, AuthenButtonsType.None);
                        this.OpenVRCashierBuy(btnType, false);
                    }, s_btn_cancel, () => { OnUserCancel(); });


                }
                else
                {
                    // In this else the condition always holds. The dialog offers the vip cashier,
                    // labelled with the vip price for a pay confirm or with the vip-with-coupon
                    // text for a coupon confirm, and a purchase at the adjusted buy price. The vip
                    // button records its own vip statistic instead of going through DoPingBack.
                    if (!this.mIsLogin || (this.mIsLogin && !this.mIsVRVip))
                    {
                        if (executeType == AuthenExecuteType.OpenAlertBoxPayConfirm)
                        {
                            sb.AppendFormat(this.s_buyVideo, this.mVideoName);
                        }
                        else
                        {
                            sb.AppendFormat(this.s_watchVideo, this.mVideoName);
                        }
                        YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowVideoAuthBlock();
                        string text = executeType == AuthenExecuteType.OpenAlertBoxPayConfirm ? string.Format(this.s_btn_vipbuymoneygetvip, (float)this.mVipPrice * 0.01f) : this.s_btn_buyvipusecoupon;
                        YKViewHelper.ShowAuthAlertWithJoyStick(mIsSportFlow ? AuthDialogBoxStyleEnum.Green : AuthDialogBoxStyleEnum.Gold, sb.ToString(), new VoidCallBack(OnAutoBackCloseAlert), text, delegate
                            {
                                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickVideoAuth(VideoAuthAndDownloadAuthRseat.vip);
                                this.RefreshCheckOverRestart(cbds, AuthenButtonsType.None);
                                this.OpenVRCashierVip(btnType, false);
                            }, string.Format(this.s_btn_buymoney, (float)this.mBuyPrice * 0.01f), delegate
                                {
                                    this.DoPingBack(executeType);
                                    this.RefreshCheckOverRestart(cbds, AuthenButtonsType.None);
                                    this.OpenVRCashierBuy(btnType, false);
                                }, s_btn_cancel, delegate
                                {
                                    OnUserCancel();
                                });
                    }
                }
            }
            else if (executeType == AuthenExecuteType.OpenAlertSportUseTicketConfirm)
            {
                StringBuilder sb = new StringBuilder();
                // {0} is the video name and {1} the sport ticket count from the last refresh.
                sb.AppendFormat(this.s_sport_watchVideo_hasCoupon, ValleTra.YKUI.ViewUtil.GetStringReplaceNonBreakingSpace(this.mVideoName), this.mTicketCount);

                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowVideoAuthBlock();

                YKViewHelper.ShowAuthAlertWithJoyStick(mIsSportFlow ? AuthDialogBoxStyleEnum.Green : AuthDialogBoxStyleEnum.Gold, sb.ToString(), new VoidCallBack(OnAutoBackCloseAlert), s_btn_confirm, new System.Action(() =>
                {
                    this.DoPingBack(executeType);
                    // Confirming spends a ticket for the current qpid behind a loading animation.
                    // Success restarts the video directly, without ExecuteOver or the restart
                    // mode. Failure shows a toast and refreshes the prompt fully.
                    ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(true);
                    YKVideoPlayPageData yKVideoPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                    yKVideoPlayPageData.TryPaySportTicket(delegate (bool suc)
                    {
                        ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();

                        if (suc)
                        {
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "TryPaySportTicket() Suc Restart Video");
                            mVideoAuthExecuter.TryReStartVideo();
                        }
                        else
                        {
                            string msg = s_paySportTicketFail;
                            new Toast(YKPageType.None).Show(msg, false, ToastStyleEnum.Normal);

                            this.AuthOverRefreshDialogScreen(true);
                            DordatorLog.LogError(YKDebugLogPrefix.s_refactorScreenDialogUI, "TryPaySportTicket() Fail", false);
                        }
                    }, yKVideoPlayPageData.CurPlayVideoQpid);
                }), s_btn_cancel, () => { OnUserCancel(); });
            }
            else if (executeType == AuthenExecuteType.OpenAlertUseCouponConfirm)
            {
                StringBuilder sb = new StringBuilder();
                // {0} is the coupon count and {1} the valid-time text from the last refresh.
                sb.AppendFormat(this.s_watchVideo_hasCoupon, this.mUserCoupon, this.mValidTime);

                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowVideoAuthBlock();

                YKViewHelper.ShowAuthAlertWithJoyStick(mIsSportFlow ? AuthDialogBoxStyleEnum.Green : AuthDialogBoxStyleEnum.Gold, sb.ToString(), new VoidCallBack(OnAutoBackCloseAlert), s_btn_confirm, new System.Action(() =>
                {
                    this.DoPingBack(executeType);
                    // Same sequence as the ticket path, but it spends a coupon. On success the
                    // video restarts directly; on failure a toast is shown and the prompt is
                    // refreshed.
                    ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(true);
                    YKVideoPlayPageData yKVideoPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                    yKVideoPlayPageData.TryPayCoupon(delegate (bool suc)
                    {
                        ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
                        if (suc)
                        {
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "TryConsumeCoupon() Suc Restart Video");
                            mVideoAuthExecuter.TryReStartVideo();
                        }
                        else
                        {
                            //播放器有时会遇到请求coupon失败的情况，如果遇到这种情况，根据产品提示
                            //监控体验过程中果断出现请求coupon失败现象，产品让加这个提示
                            string msg = s_payCouponFail;
                            new Toast(YKPageType.None).Show(msg, false, ToastStyleEnum.Normal);

                            this.AuthOverRefreshDialogScreen(true);
                            DordatorLog.LogError(YKDebugLogPrefix.s_refactorScreenDialogUI, "TryConsumeCoupon() Fail", false);
                        }
                    }, yKVideoPlayPageData.CurPlayVideoQpid);
                }), s_btn_cancel, () =>
                {
                    OnUserCancel();
                });
            }
            else if (executeType == AuthenExecuteType.OpenStoryLine)
            {
                // Interactive navigation records the click and hands off to the executer. No
                // restart mode is set, and ExecuteOver is not involved.
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControlWithIVG(ConsoleWidgetType.hdBackStory);
                mVideoAuthExecuter.OpenInteractStoryLine();
            }
            else if (executeType == AuthenExecuteType.BackToMainVideo)
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControlWithIVG(ConsoleWidgetType.hdBackMv);
                mVideoAuthExecuter.TryReturnMajorVideo();
            }
        }
        /// <summary>
        /// Sets the restart mode, with the button type taking precedence over the status. Login
        /// buttons give LoginRestart, ConsoleDolbyVip and ConsoleBitStreamVip give CheckVip, and
        /// BarrageColorVip gives CheckVRVip. Only other buttons consult cbds, mapping Vip, Buy and
        /// Coupon to CheckVip, CheckBuy and CheckCoupon. A null cbds or another type leaves the
        /// mode as it was. For example, ConsoleLogin with a Buy status still gives LoginRestart.
        /// </summary>
        void RefreshCheckOverRestart(CommonBuyDialogStatus cbds, AuthenButtonsType btnType = AuthenButtonsType.None)
        {
            if (btnType == AuthenButtonsType.ConsoleLogin || btnType == AuthenButtonsType.NormalLogin)
            {
                this.mVideoCheckOverRestart = AfterAuthCheckVideoRestart.LoginRestart;
            }
            else if (btnType == AuthenButtonsType.ConsoleDolbyVip || btnType == AuthenButtonsType.ConsoleBitStreamVip)
            {
                this.mVideoCheckOverRestart = AfterAuthCheckVideoRestart.CheckVip;
            }
            else if (btnType == AuthenButtonsType.BarrageColorVip)
            {
                this.mVideoCheckOverRestart = AfterAuthCheckVideoRestart.CheckVRVip;
            }
            else
            {
                if (cbds == null)
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_refactorScreenDialogUI, "RefreshCheckOverRestart() cbds==null", false);
                    return;
                }

                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, string.Format("RefreshCheckOverRestart() PosterMark={0},VodPay={1}", cbds.mVideoAuthVipType.ToString(), this.mIsVodBuy));
                if (cbds.mVideoAuthVipType == AuthVideoVipType.Vip)
                {
                    this.mVideoCheckOverRestart = AfterAuthCheckVideoRestart.CheckVip;
                }
                else
                {
                    if (cbds.mVideoAuthVipType == AuthVideoVipType.Buy)
                    {
                        this.mVideoCheckOverRestart = AfterAuthCheckVideoRestart.CheckBuy;
                    }
                    else
                    {
                        if (cbds.mVideoAuthVipType == AuthVideoVipType.Coupon)
                        {
                            this.mVideoCheckOverRestart = AfterAuthCheckVideoRestart.CheckCoupon;
                        }
                    }
                }
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, string.Format("RefreshCheckOverRestart() mVideoCheckOverRestart={0}", mVideoCheckOverRestart.ToString()));
        }
        /// <summary>
        /// Confirm-button statistic for alerts. Both pay confirms and the coupon-pay confirm count
        /// as pay, the use-coupon and use-ticket confirms count as coupon, and other types record
        /// nothing.
        /// </summary>
        void DoPingBack(AuthenExecuteType exectuteType)
        {
            string value = string.Empty;
            if (exectuteType == AuthenExecuteType.OpenAlertBoxPayConfirm
                || exectuteType == AuthenExecuteType.OpenAlertBoxSportPayConfirm)
            {
                value = VideoAuthAndDownloadAuthRseat.pay;
            }
            else if (exectuteType == AuthenExecuteType.OpenAlertCouponPayConfirm)
            {
                value = VideoAuthAndDownloadAuthRseat.pay;
            }
            else if (exectuteType == AuthenExecuteType.OpenAlertUseCouponConfirm
                || exectuteType == AuthenExecuteType.OpenAlertSportUseTicketConfirm)
            {
                value = VideoAuthAndDownloadAuthRseat.coupon;
            }

            if (!string.IsNullOrEmpty(value))
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickVideoAuth(value);
            }
        }
        /// <summary>
        /// The cancel button records its statistic and then runs WhenCancelAlert.
        /// OnAutoBackCloseAlert does the same two steps in the opposite order, with its own
        /// category.
        /// </summary>
        void OnUserCancel()
        {
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickVideoAuth(VideoAuthAndDownloadAuthRseat.cancel);
            this.WhenCancelAlert();
        }
        public void OnAutoBackCloseAlert()
        {
            this.WhenCancelAlert();
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickVideoAuth(VideoAuthAndDownloadAuthRseat.control_cancel);
        }
        /// <summary>
        /// Decides whether a dismissed alert refreshes the prompt, using the button type kept by
        /// ExecVideoAuthProgress. Scroll-bar, feature and console-login buttons always refresh; Pay
        /// refreshes only on a sport live stream; other buttons leave the screen as it is.
        /// Cancelling does not run ExecuteOver, so the input types stay set until the next action.
        /// </summary>
        void WhenCancelAlert()
        {
            //没有购买，没有鉴权
            if (this.mInputBtnType == AuthenButtonsType.ScrollBar
                 || this.mInputBtnType == AuthenButtonsType.ConsoleDolbyVip
                 || this.mInputBtnType == AuthenButtonsType.ConsoleBitStreamVip
                 || this.mInputBtnType == AuthenButtonsType.BarrageColorVip
                   || this.mInputBtnType == AuthenButtonsType.ConsoleLogin)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "WhenCancelAlert()->RefreshAuthDialogScreen()");
                this.AuthOverRefreshDialogScreen(true);
            }
            else
            {
                if (this.mInputBtnType == AuthenButtonsType.Pay && mIsLive && mIsSportFlow)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "WhenCancelAlert()->RefreshAuthDialogScreen() Sport Live");
                    this.AuthOverRefreshDialogScreen(true);
                }
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "WhenCancelAlert() mInputBtnType=" + this.mInputBtnType.ToString());
        }
        /// <summary>
        /// Starts a login manager with this object as its IYKLogin, so results arrive at
        /// LoginFailed and LoginSuccessfulExit. It then turns the popup to the page's current
        /// pop-up rotation and tells the executer that auth has begun.
        /// </summary>
        void OpenLogin()
        {
            YKLoginManage yKLoginManage = new YKLoginManage(null, this);
            yKLoginManage.StarAction();
            YKVideoPlayPageData yKVideoPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            LoginHelp.ChangeParentRotation(Vector3.zero, yKVideoPlayPageData.CurPopUIRotation);
            this.mVideoAuthExecuter.DoVideoAuth();
        }
        public void NotLogin()
        {

        }
        public void HasLogin()
        {

        }
        /// <summary>
        /// ExecuteOver runs before the caller's callback, so the caller sees the refreshed state
        /// and the restart decision already made. The callback is not cleared here; it stays until
        /// the next ExecVideoAuthProgress replaces it.
        /// </summary>
        public void LoginFailed(object param)
        {
            this.ExecuteOver();
            if (_LoginCallBack != null)
                _LoginCallBack.LoginFailed(param);
        }

        public void LoginSuccessful(object param)
        {
        }

        /// <summary>
        /// Same order as LoginFailed. ExecuteOver detects the new login by comparing the cached
        /// login flag before and after its refresh.
        /// </summary>
        public void LoginSuccessfulExit(object param)
        {
            ExecuteOver();
            if (_LoginCallBack != null)
                _LoginCallBack.LoginSuccessfulExit(param);
        }
        /// <summary>
        /// Maps the button to a cashier source code. ScrollBar and Pay split by vip or buy cashier,
        /// and the three feature buttons have fixed codes. Any other button falls back to
        /// VIP_PLAY_START with an error log. For example, Pay with a buy cashier gives
        /// VIDEO_PLAY_FIXEDSCREEN.
        /// </summary>
        CashierSMSPara.FC_Type GetFc(AuthenButtonsType btnType, bool isVipCashier)
        {
            CashierSMSPara.FC_Type fc = CashierSMSPara.FC_Type.VIP_PLAY_START;
            if (btnType == AuthenButtonsType.ScrollBar)
            {
                if (isVipCashier)
                {
                    fc = CashierSMSPara.FC_Type.VIP_PLAY_BRAND;
                }
                else
                {
                    fc = CashierSMSPara.FC_Type.VIDEO_PLAY_BRAND;
                }
            }
            else if (btnType == AuthenButtonsType.ConsoleDolbyVip)
            {
                fc = CashierSMSPara.FC_Type.VIP_CONSOLE_DOLBY;
            }
            else if (btnType == AuthenButtonsType.BarrageColorVip)
            {
                fc = CashierSMSPara.FC_Type.VIP_PLAY_BARRAGECOLOR;
            }
            else if (btnType == AuthenButtonsType.ConsoleBitStreamVip)
            {
                fc = CashierSMSPara.FC_Type.VIP_CONSOLE_BITSTREAM;
            }
            else if (btnType == AuthenButtonsType.Pay)
            {
                if (isVipCashier)
                {
                    fc = CashierSMSPara.FC_Type.VIP_PLAY_FIXEDSCREEN;
                }
                else
                {
                    fc = CashierSMSPara.FC_Type.VIDEO_PLAY_FIXEDSCREEN;
                }
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorScreenDialogUI, " Fc Error Can't find Fc for " + btnType.ToString(), false);
            }
            return fc;
        }
        /// <summary>
        /// 打开收银台——购买
        /// </summary>
        void OpenVRCashierBuy(AuthenButtonsType btnType, bool isSport)
        {
            // Fills the cashier request from the cached fields. The prices go as the stored
            // integers, so userPrice is the adjusted buy price. The name is wrapped in title marks
            // for videoname but left plain for title. OnCashierClose is the close callback, which
            // leads to ExecuteOver.
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, string.Format("OpenVRCashierBuy() btnType={0},isSport={1}", btnType.ToString(), isSport));
            CashierData dt = new CashierData(OnCashierClose, null);
            dt.tp = isSport ? CashierType.SPORT_VIDEO_CASHIER : CashierType.VIDEO_CASHIER;
            dt.isLive = mIsLive;
            dt.fc = GetFc(btnType, false);
            dt.videoname = string.Format("《{0}》", this.mVideoName);
            dt.validTime = this.mValidTime;
            dt.commonPrice = this.mOriginPrice;
            dt.userPrice = this.mBuyPrice;
            dt.vipPrice = this.mVipPrice;
            dt.aid = this.mAid;
            dt.pid = this.mPid;
            dt.title = string.Format("{0}", this.mVideoName);
            YKVideoPlayPageData yKVideoPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            dt.initRotation = yKVideoPlayPageData.CurPopUIRotation;
            CashierAgent.instance.OpenVideoCashier(dt);

            // The executer is told auth has started right after the cashier opens, as in
            // OpenVRCashierVip and OpenLogin.
            this.mVideoAuthExecuter.DoVideoAuth();
        }
        /// <summary>
        /// 打开收银台——Vip会员
        /// </summary>
        void OpenVRCashierVip(AuthenButtonsType btnType, bool isSport)
        {
            // Opens the sport or the regular vip cashier with the source code GetFc gives for a
            // vip cashier; the first fc value is overwritten right away.
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, string.Format("OpenVRCashierVip() btnType={0},isCheckVipSport={1}", btnType.ToString(), isSport));

            CashierType cashierType = isSport ? CashierType.SPORT_VIP_CASHIER : CashierType.VIP_CASHIER;
            CashierSMSPara.FC_Type fc = CashierSMSPara.FC_Type.VIP_PLAY_BRAND;
            fc = GetFc(btnType, true);
            CashierAgent.instance.OpenVipCashier(cashierType, fc, OnCashierClose);

            this.mVideoAuthExecuter.DoVideoAuth();
        }
        private void OnCashierClose(object obj)
        {
            // obj must be a boxed ECashierStep. The caller's callback runs once and is cleared,
            // and then ExecuteOver decides on a restart using the mode recorded when the cashier
            // opened.
            ECashierStep cashierStep = (ECashierStep)obj;
            if (_CallBackOfCashier != null)
            {
                _CallBackOfCashier(cashierStep);
                _CallBackOfCashier = null;
            }
            this.ExecuteOver();
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, string.Format("OnCashierClose() bt={0},mVideoCheckOverRestart={1}", cashierStep.ToString(), mVideoCheckOverRestart.ToString()));
        }
        /// <summary>
        /// True only for the three vip restart modes; ExecuteOver uses it to send them to the vip
        /// check.
        /// </summary>
        bool CheckRestartVip(AfterAuthCheckVideoRestart auth)
        {
            bool isCheckVip = false;
            switch (auth)
            {
                case AfterAuthCheckVideoRestart.CheckVip:
                case AfterAuthCheckVideoRestart.CheckVRVip:
                case AfterAuthCheckVideoRestart.CheckSportVip:
                    {
                        isCheckVip = true;
                    }
                    break;
                default:
                    break;
            }
            return isCheckVip;
        }
        /// <summary>
        /// Finishes a login or cashier action. It refreshes state, notes whether the user has just
        /// logged in, and acts on the restart mode recorded when the action began. The step and
        /// input types are cleared at the end, after every branch has used them.
        /// </summary>
        void ExecuteOver()
        {
            //是否已经登录
            bool isUserLoginBefore = mIsLogin;
            //鉴权
            this.RefreshCommonBuyDialogStatus();
            //用户是否刚执行完登陆
            bool userLoginInProgress = mIsLogin && !(mIsLogin == isUserLoginBefore);
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, string.Format("ExecuteOver() btnType={0},ExecuteType={1},AuthStep={2},CheckOverRestart={3},preLogin={4},userMakeLoginInWhenInProgress={5}", mInputBtnType.ToString(), mInputExecuteType.ToString(), mVideoAuthStepNow.ToString(), mVideoCheckOverRestart.ToString(), isUserLoginBefore, userLoginInProgress));
            // The login modes ask the login service directly rather than the cached flag. If
            // logged in, the video restarts and the executer hears success for the current step.
            // If not, only LoginRestart calls AuthOverRefreshDialogScreen(false);
            // ErrorLoginRestart does nothing more.
            if (this.mVideoCheckOverRestart == AfterAuthCheckVideoRestart.ErrorLoginRestart
                    || this.mVideoCheckOverRestart == AfterAuthCheckVideoRestart.LoginRestart)
            {
                //开启播放
                if (VRServiceManager.GetLoginService().IsLogin())
                {
                    this.mVideoAuthExecuter.TryReStartVideo();
                    this.mVideoAuthExecuter.OnVideoAuthOver(this.mVideoAuthStepNow, true);
                }
                else
                {
                    if (this.mVideoCheckOverRestart == AfterAuthCheckVideoRestart.LoginRestart)
                    {
                        //鉴权取消后，刷新面板
                        this.AuthOverRefreshDialogScreen(false);
                    }
                }
            }
            else
            {
                if (this.CheckRestartVip(this.mVideoCheckOverRestart))
                {
                    AuthDoneCheckVipToRestartVideo(userLoginInProgress, mVideoCheckOverRestart);
                }
                else
                {
                    // CheckCoupon and CheckBuy share one purchase-status check. A mode still at
                    // None, for example after an action whose cbds was null, only logs an error.
                    if (this.mVideoCheckOverRestart == AfterAuthCheckVideoRestart.CheckCoupon
                        || this.mVideoCheckOverRestart == AfterAuthCheckVideoRestart.CheckBuy)
                    {
                        AuthDoneCheckBuyOrCouponToRestartVideo(userLoginInProgress);
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_refactorScreenDialogUI, "ExecuteOver() Fatal Error mVideoCheckOverRestart=None", false);
                    }
                }
            }
            // Cleared after use. mVideoCheckOverRestart keeps its value until the next
            // ExecVideoAuthProgress.
            mInputBtnType = AuthenButtonsType.None;
            mInputExecuteType = AuthenExecuteType.None;
            mVideoAuthStepNow = UserVideoAuthStepNow.None;
        }
        /// <summary>
        /// Per-action callbacks set by ExecVideoAuthProgress. OnCashierClose clears the cashier
        /// callback after one use; the login callback stays until it is replaced.
        /// </summary>
        private System.Action<ECashierStep> _CallBackOfCashier = null;
        private YKLoginManage.IYKLogin _LoginCallBack = null;

        /// <summary>
        /// Checks vip status after a vip-related action. An empty passport uid refreshes the
        /// prompt. CheckVip checks the VR vip outside the sport flow and the sport vip inside it,
        /// CheckVRVip always checks the VR vip, and CheckSportVip always checks the sport vip,
        /// where either normal or super counts. Returns true only when a restart was requested.
        /// </summary>
        private bool AuthDoneCheckVipToRestartVideo(bool userLoginInProgress, AfterAuthCheckVideoRestart checkVipType)
        {

            bool suc = false;
            if (string.IsNullOrEmpty(VRServiceManager.GetLoginService().GetPassportUser().GetUserUid()))
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "AuthDoneCheckVipToRestartVideo() RefreshAuthDialogScreen() UserUid=Null");
                AuthOverRefreshDialogScreen(true);
            }
            else
            {
                bool isVip = false;
                bool checkVRVip = false;
                if (checkVipType == AfterAuthCheckVideoRestart.CheckVip)
                {
                    checkVRVip = !mIsSportFlow;
                }
                else if (checkVipType == AfterAuthCheckVideoRestart.CheckVRVip)
                {
                    checkVRVip = true;
                }
                else if (checkVipType == AfterAuthCheckVideoRestart.CheckSportVip)
                {
                    checkVRVip = false;
                }

                if (checkVRVip)
                {
                    isVip = Passport.PassportUtil.IsVipUser();
                }
                else
                {
                    isVip = VRServiceManager.GetLoginService().GetPassportUser().IsSportSuperVip()
                        || VRServiceManager.GetLoginService().GetPassportUser().IsSportNormalVip();
                }

                if (isVip)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "AuthDoneCheckVipToRestartVideo() TryReStartVideo()");

                    // After a ConsoleDolbyVip or ConsoleBitStreamVip action, the page's toast
                    // counter is set to zero before the restart.
                    if (mInputBtnType == AuthenButtonsType.ConsoleDolbyVip
                        || mInputBtnType == AuthenButtonsType.ConsoleBitStreamVip)
                    {
                        YKVideoPlayPageData yKVideoPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                        yKVideoPlayPageData.VipDolbyStreamToastFlagCount = 0;
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "AuthDoneCheckVipToRestartVideo() User Click Dolby Or Stream SetFlagTo Zero!!!");
                    }

                    mVideoAuthExecuter.TryReStartVideo();
                    suc = true;
                }
                else
                {
                    // A non-vip who has just logged in on a pay-on-demand video may already own
                    // it, so the purchase check runs. Otherwise the prompt is refreshed, fully
                    // only when a login has just happened.
                    if (mIsVodBuy && userLoginInProgress)
                    {
                        //刚登陆完成是vip,进入点播流程
                        AuthDoneCheckBuyOrCouponToRestartVideo(userLoginInProgress);
                    }
                    else
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "AuthDoneCheckVipToRestartVideo() RefreshAuthDialogScreen() userLoginInProgress=" + userLoginInProgress);
                        AuthOverRefreshDialogScreen(userLoginInProgress);
                    }
                }
            }
            return suc;
        }

        /// <summary>
        /// When logged in, asks the page data for the purchase status of the current qpid, and a
        /// return code of 0 counts as bought. The result is handled through an event action
        /// registered with the game-object service rather than inside the status callback. A
        /// logged-out user is treated as not bought at once.
        /// </summary>
        private void AuthDoneCheckBuyOrCouponToRestartVideo(bool userMakeLoginInProgress = false)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "AuthDoneCheckBuyOrCouponToRestartVideo()");
            if (mIsLogin)
            {
                YKVideoPlayPageData yKVideoPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                // 要发播放信令 由于用户发送播控需要几件时间，会话建立时根本不会校验通过，因为服务器还不知道
                yKVideoPlayPageData.CheckBuyStatus(delegate (int ret)
                {
                    VRServiceManager.GetGameObjectService().RegisterEventAction(0, delegate (object p)
                    {
                        OnAuthCheckBuyOrCouponDone(ret == 0, userMakeLoginInProgress);
                    });
                }, yKVideoPlayPageData.CurPlayVideoQpid.ToString());
            }
            else
            {
                OnAuthCheckBuyOrCouponDone(false, false);
            }

        }

        /// <summary>
        /// Bought restarts the video. Not bought still restarts a live stream right after a fresh
        /// login; any other case refreshes the prompt fully.
        /// </summary>
        private void OnAuthCheckBuyOrCouponDone(bool suc, bool userMakeLoginInProgress = false)
        {
            if (suc)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "AuthDoneCheckBuyOrCouponToRestartVideo()->TryReStartVideo() Has Auth");
                this.mVideoAuthExecuter.TryReStartVideo();
            }
            else
            {
                if (mVideoAuthExecuter.IsLive() && userMakeLoginInProgress)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, string.Format("AuthDoneCheckBuyOrCouponToRestartVideo()->TryReStartVideo() userMakeLoginInProgress={0}", userMakeLoginInProgress));
                    this.mVideoAuthExecuter.TryReStartVideo();
                }
                else
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "AuthDoneCheckBuyOrCouponToRestartVideo()->RefreshAuthDialogScreen()");
                    AuthOverRefreshDialogScreen(true);
                }
            }
        }
        /// <summary>
        /// Always tells the executer that the current step ended without success, then asks it to
        /// refresh the prompt, passing needRefresh through. Inside ExecuteOver the step is still
        /// set here, since it is cleared only at the end.
        /// </summary>
        void AuthOverRefreshDialogScreen(bool needRefresh = true)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "AuthDoneCheckBuyOrCouponToRestartVideo() NeedRefresh=" + needRefresh);
            this.mVideoAuthExecuter.OnVideoAuthOver(this.mVideoAuthStepNow, false);
            if (needRefresh)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "AuthDoneCheckBuyOrCouponToRestartVideo()->Real RefreshAuthDialogScreen()");
                this.mVideoAuthExecuter.RefreshAuthDialogScreen(true);
            }
            else
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, "AuthDoneCheckBuyOrCouponToRestartVideo()->Needn't RefreshAuthDialogScreen()");
                this.mVideoAuthExecuter.RefreshAuthDialogScreen(false);
            }
        }
    }
}
