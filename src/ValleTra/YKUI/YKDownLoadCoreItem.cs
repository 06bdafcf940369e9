/*
 * Drives one attempt to add a video to the download list through a chain of callbacks. The chain
 * runs a storage check, a network check and three buy-information requests, then makes an
 * authorization decision that may show a VIP, purchase or coupon dialog, then picks a bit stream
 * and audio track, and ends with AddDownloadTask. TryPrepareToTriggerDownload starts the chain,
 * each step calls the next from its callback, and ShutDown ends it by setting mCurStatus to
 * ShutDown, which several later callbacks check before going on. Fields such as mAuthType,
 * mIsSportFlow, the user flags and the prices are filled early and read by the dialog and cashier
 * handlers. After a cashier close or a coupon payment the chain restarts at the network check
 * through RetryToDownload.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using galriLia;
using brariVio;
using LibDordatorPlayerTypes;
using static ValleTra.VideoDownloadService;
using brariVio.Tools;
using Passport;
using static ValleTra.DordatorVideo;

namespace ValleTra.YKUI
{
    /// <summary>
    /// One instance per download attempt. It keeps the request data, the user's login and VIP
    /// flags, the prices and the dialog setup between the asynchronous steps, and passes itself to
    /// YKVideoDownloadManager.ShutDownItem when it stops.
    /// </summary>
    public class YKDownLoadCoreItem
    {
        /// <summary>
        /// Records which check OnCashierClose must redo when the cashier closes. CheckVip re-reads
        /// the VIP flags, CheckBuy and CheckVipAndBuy re-query the purchase status, and None leaves
        /// OnCashierClose doing nothing but refreshing the login flags.
        /// </summary>
        public enum CheckAuthToRetryDownload
        {
            None,
            CheckVip,
            CheckBuy,
            CheckVipAndBuy
        }

        /// <summary>
        /// ReadyToUse is the default value until TryPrepareToTriggerDownload sets InTheRoad.
        /// ShutDown is set inside ShutDown and makes the guarded callbacks return early.
        /// </summary>
        public enum DownloadCoreStatus
        {
            ReadyToUse,
            InTheRoad,
            ShutDown
        }

        /// <summary>
        /// Action attached to each of the three auth-dialog buttons. It is stored as an int in
        /// ButtonInfo.mButtonDo and dispatched by OnClickAuthButton, which has no branch for None,
        /// so None does nothing.
        /// </summary>
        public enum ButtonDo
        {
            None,
            Cancel,
            OpenVRVipCashier,
            OpenVRVodBuyCashier,
            OpenSportVipCashier,
            OpenSportVodBuyCashier,
            OpenAlertUseCouponConfirm
        }

        /// <summary>
        /// Reason tags passed to the loading-animation helpers and to ShutDown, used for logging.
        /// ShutDown also uses ForceShutDown and StepOverWithBreak to decide whether to skip the
        /// ExitDownloadMode message.
        /// </summary>
        public enum DownloadStepStatus
        {
            JustHideLoading,
            CheckNetWorkAndStorage,
            RetriveBuyInfo,
            PrepareToDownloadBitStream,
            DownLoadBitStreamFail,
            SuggestDefination,
            RealTryDownload,
            ShutDown,
            PayByCouponFail,
            PayCoupon,
            PayBuyFail,
            PayCheckOver,
            VipCheckOver,
            StepOver,
            StepOverWithBreak,
            PopCancle,
            ForceShutDown,
            ForceShutDownAutoCloseAlert
        }
        /// <summary>
        /// The three finish flags are set by the coupon, purchase-status and price requests in
        /// RetrieveBuyInfo. LoadDownloadDataDone goes on only once all three are true, and
        /// StartToReceiveBuyInfo clears them before each round.
        /// </summary>
        private bool mCouponOrTicketCheckFinish;

        private bool mPurchedCheckFinish;

        private bool mBuyInfoCheckFinish;

        /// <summary>
        /// Coupon count from PrepareVrCouponCount. It stays 0 when the user is not logged in or the
        /// content is sport, and 0 means no use-coupon button is offered.
        /// </summary>
        private uint mCouponCount;

        private UInt32 mQiDian;

        /// <summary>
        /// True when CheckBuyStatus returned 0. When it is set, the VIP, buy and coupon branches
        /// skip their dialogs and go straight to PrepareToTriggerDownload.
        /// </summary>
        private bool mVideoAuthorized;

        private string mPid = string.Empty;

        private string mAid = string.Empty;

        private string mVideoName = string.Empty;

        private string mValidTime = string.Empty;

        private bool mIsVodBuy;

        /// <summary>
        /// Price reply from PrepareVideoPrice. It is null when no price check ran or the check
        /// failed, and RefreshAuthData then falls back to zero prices and an empty product code.
        /// </summary>
        public VideoPurchaseProto mCurPayInfo;

        /// <summary>
        /// Dialog setup built by StartGetDownloadAuthStatusAndDoDownload and read by OpenAuthDialog
        /// and by its button callbacks at click time.
        /// </summary>
        private ButtonInfo mButtonInfo = new ButtonInfo();

        /// <summary>
        /// Set when the Dolby version was wanted but missing and a toast already said so.
        /// TriggerDownloadStatusChange then skips its own added-to-list toast.
        /// </summary>
        private bool mHasTipsNotHaveDolby = false;

        private bool mGetCouponDone;

        private bool mGetPurchasedDone;

        private bool mGetBuyInfoDone;

        /// <summary>
        /// Describes the auth dialog. Slot 0 is the first action button, slot 1 the optional second
        /// action and slot 2 the cancel button, each with a ButtonDo code and a label.
        /// </summary>
        public class ButtonInfo
        {
            public bool mInUse; 
            public string mMainTips = string.Empty;
            /// <summary>
            /// Three underscore-separated digits. OpenAuthDialog only acts on 1_1_1 (all three
            /// slots) and 1_0_1 (slots 0 and 2), so the middle digit says whether slot 1 is shown,
            /// and the reset value 0_0_0 shows nothing.
            /// </summary>
            public string mButtonStatus = "0_0_0";
            public int[] mButtonDo = new int[3];
            public string[] mButtonText = new string[] { string.Empty, string.Empty, string.Empty };

            public ButtonInfo()
            {

            }

            /// <summary>
            /// Called before every authorization decision, so labels or actions from an earlier
            /// round cannot leak into a dialog that fills fewer slots.
            /// </summary>
            public void ResetButtonInfo()
            {
                mMainTips = string.Empty;
                mButtonStatus = "0_0_0";
                mButtonDo[0] = mButtonDo[1] = mButtonDo[2] = 0;
                mButtonText[0] = mButtonText[1] = mButtonText[2] = string.Empty;
                mInUse = false;
            }

            /// <summary>
            /// Casts each stored int back to ButtonDo, so the log shows action names instead of
            /// numbers.
            /// </summary>
            public override string ToString()
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendFormat("\n DownloadButtonInfo MainTips={0} \n mButtonStatus={1} \n do1={2} \n do2={3} \n do3={4} \n t1={5} \n t2={6} \n t3={7} \n inUse={8}", mMainTips, mButtonStatus, (ButtonDo)mButtonDo[0], (ButtonDo)mButtonDo[1], (ButtonDo)mButtonDo[2], mButtonText[0], mButtonText[1], mButtonText[2], mInUse);
                return builder.ToString();
            }
        }

        private TryDownloadItemInputData mTryDownloadItemData;

        /// <summary>
        /// Invoked with true by PrepareToTriggerDownload when mNeedBreakCheck is set. It runs in
        /// place of bit-stream selection and task creation.
        /// </summary>
        private Action<bool> OnBeforeLastStep;

        /// <summary>
        /// When true, the chain stops once the authorization checks pass and hands control to
        /// OnBeforeLastStep.
        /// </summary>
        private bool mNeedBreakCheck;

        private DownloadCoreStatus mCurStatus;

        /// <summary>
        /// Download authorization type of the episode, compared by CheckNeedVip, CheckNeedPayBuy
        /// and CheckNeedCoupon. A value none of them match leads straight to
        /// PrepareToTriggerDownload.
        /// </summary>
        private AuthVideoVipType mAuthType;

        private bool mHasLogin;

        private bool mIsSportFlow;

        private bool mIsVRVipUser;

        private bool mIsSportVip;

        private bool mIsSuperSportVip;

        /// <summary>
        /// Prices in currency units, converted from the cent values of mCurPayInfo in
        /// RefreshAuthData. OnClickAuthButton converts them back to cents for the cashier.
        /// </summary>
        private float mVIPPrice;

        private float mUserBuyPrice;

        private float mOriginPrice;

        /// <summary>
        /// Set alongside each dialog in StartGetDownloadAuthStatusAndDoDownload and reset to None
        /// at the start of that method.
        /// </summary>
        private CheckAuthToRetryDownload mCheckAuthToRetryDownload;

        /// <summary>
        /// needCheck and beforeLastStep are used only by PrepareToTriggerDownload. Nothing starts
        /// until TryPrepareToTriggerDownload is called.
        /// </summary>
        public YKDownLoadCoreItem(TryDownloadItemInputData data, bool needCheck = false, Action<bool> beforeLastStep = null)
        {
            OnBeforeLastStep = beforeLastStep;
            mTryDownloadItemData = data;
            mNeedBreakCheck = needCheck;
        }

        public TryDownloadItemInputData ItemData
        {
            get
            {
                return mTryDownloadItemData;
            }
        }

        /// <summary>
        /// Last step before the task is added. It asks the download service for the SDK's bit
        /// streams of this album and episode, then picks one that matches the requested definition
        /// or offers a fallback through an alert, and passes the choice to GetDefinationDone. A
        /// failed reply or an empty stream list ends in ShutDown with DownLoadBitStreamFail.
        /// </summary>
        private void RetriveIfDegradebsRate()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "RetriveIfDegradebsRate() Enter Download Last Step");
            int mediaType = mTryDownloadItemData.GetSDKMediaType();
            AuthVideoVipType vt = DORDATORDataUtil.GetAuthVideoVipType(mTryDownloadItemData.mEpisodeMeta);
            // Free episodes send 0; every other authorization type sends 1.
            int allow = vt == AuthVideoVipType.Free ? 0 : 1;
            long albumID = mTryDownloadItemData.mAlbumMeta.QipuId();
            long tvID = mTryDownloadItemData.mEpisodeMeta.QipuId();
            int tryDownloadStream = mTryDownloadItemData.mUserRealDownloadStreamData.mDefinition;
            // Equal album and episode ids select exact definition matching below. Different ids
            // use CheckSameDefinitionRange, which also weighs the codec and the page's panorama,
            // 3D and live flags.
            bool isAlbum = albumID != tvID;
            DoShowLoadingAnimation(DownloadStepStatus.PrepareToDownloadBitStream);
            VRServiceManager.GetVideoDownloadService().GetSDKDownloadBitStream(albumID.ToString(), tvID.ToString(), mediaType, allow, (IBitStreamDownLoad bitStreamData) =>
            {
                // The user may have cancelled while the request was pending; in that case nothing
                // further is shown.
                if (mCurStatus == DownloadCoreStatus.ShutDown)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "RetriveIfDegradebsRate() UserBreak Download");
                    return;
                }
                YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                VRServiceManager.GetGameObjectService().RegisterEventAction(0, (object p) =>
                {
                    YKVideoDownloadManager.Ins.UpdateVideoStreamAndAudioList(bitStreamData);
                    // A null reply or any non-empty SdkError counts as failure. The chain is shut
                    // down, the error's main code is parsed from SdkError, and a toast is chosen
                    // from its server code.
                    if (bitStreamData == null || !string.IsNullOrEmpty(bitStreamData.SdkError))
                    {
                        DoHideLoadingAnimation(DownloadStepStatus.PrepareToDownloadBitStream);
                        ShutDown(DownloadStepStatus.DownLoadBitStreamFail);
                        brariVio.DownloadError error = new brariVio.DownloadError();
                        string sdkError = bitStreamData != null ? bitStreamData.SdkError : null;
                        if (bitStreamData != null)
                        {
                            error.ParseMainCode(sdkError);
                        }
                        // Q00501 gets its own message; Q00311, Q00312 and every other code show
                        // the same account-problem toast.
                        if (string.Equals(error.serverCode, "Q00501"))
                        {
                            new Toast(YKPageType.None).Show("此账号已多端登录，请前往主站修改密码");
                        }
                        else if (string.Equals(error.serverCode, "Q00311"))
                        {
                            new Toast(YKPageType.None).Show("您的账号异常，请检查");
                        }
                        else if (string.Equals(error.serverCode, "Q00312"))
                        {
                            new Toast(YKPageType.None).Show("您的账号异常，请检查");
                        }
                        else
                        {
                            // other
                            new Toast(YKPageType.None).Show("您的账号异常，请检查");
                        }
                        DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, string.Format("RetriveIfDegradebsRate() Get Bit Stream Is Fail DownloadProgressError:{0}", sdkError));
                    }
                    else
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "RetriveIfDegradebsRate() Get Bit Stream Is Success Check BitStream.");
                        bool selectBitStream = false;
                        IVideoStream bsi = null;
                        // The loop stops at the first matching stream, and selectBitStream is true
                        // after the loop only if a match was found.
                        foreach (IVideoStream s in bitStreamData.videoStreamList)
                        {
                            if (!isAlbum)
                            {
                                if (s.definition == tryDownloadStream)
                                {
                                    selectBitStream = true;
                                }
                            }
                            else
                            {
                                selectBitStream = VideoPlayTools.CheckSameDefinitionRange(s.definition, (VideoStream.CodecType)s.codecType, tryDownloadStream, mTryDownloadItemData.mUserRealDownloadStreamData.mCodecType, pageData.IsPanorama, pageData.Is3DVideo, pageData.IsLive);
                            }
                            if (selectBitStream)
                            {
                                bsi = s;
                                break;
                            }
                        }
                        if (selectBitStream)
                        {
                            GetDefinationDone(bsi);
                        }
                        else
                        {
                            // Fallback: take the first stream whose definition is below the
                            // requested one, or else the list's first entry. Example: a request
                            // for 5 against definitions [10, 8, 4, 2] picks 4; against [10, 8]
                            // nothing is lower, so 10 is offered.
                            if (bitStreamData.videoStreamList.Count > 0)
                            {
                                bsi = bitStreamData.videoStreamList[0];
                                for (int i = 0; i < bitStreamData.videoStreamList.Count; ++i)
                                {
                                    if (bitStreamData.videoStreamList[i].definition < tryDownloadStream)
                                    {
                                        bsi = bitStreamData.videoStreamList[i];
                                        break;
                                    }
                                }
                                DoHideLoadingAnimation(DownloadStepStatus.SuggestDefination);
                                DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, string.Format("RetriveIfDegradebsRate can't find now PlayStream={0},Try to select one bitstream={1}", tryDownloadStream, bsi.definition));
                                string name = brariVio.Tools.VideoPlayTools.GetVideoStreamName((brariVio.VideoStream.CodecType)bsi.codecType, bsi.definition, pageData.IsPanorama, pageData.Is3DVideo, pageData.IsLive);
                                string alertInfo = "{0}没有{1}清晰度，是否下载{2}清晰度?";
                                alertInfo = string.Format(alertInfo, GetDownLoadTipsVideoName(), mTryDownloadItemData.mUserRealDownloadStreamData.mShowName, name);
                                // Confirm downloads the suggested stream, cancel shuts down with
                                // SuggestDefination, and the alert's auto-close path goes to
                                // OnAutoBackCloseAlert.
                                YKViewHelper.ShowCommonAlertWithJoystick((obj) =>
                                {
                                    bool bl = (bool)obj;
                                    if (bl)
                                    {
                                        GetDefinationDone(bsi);
                                    }
                                    else
                                    {
                                        ShutDown(DownloadStepStatus.SuggestDefination);
                                    }
                                },
                                () =>
                              {
                                  OnAutoBackCloseAlert();
                              }, alertInfo, "确认", "取消", null);
                            }
                            else
                            {
                                // A successful reply that holds no streams at all is treated like
                                // a failed request.
                                DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, string.Format("RetriveIfDegradebsRate SDK BitStream Count is Zero"));
                                ShutDown(DownloadStepStatus.DownLoadBitStreamFail);
                            }
                        }
                    }
                },null,false);
            });
        }

        /// <summary>
        /// Episode downloads are named by the episode (videoNumInfo, or videoShortName when
        /// useShort is true); all other downloads are named by the album.
        /// </summary>
        private string GetDownLoadTipsVideoName(bool useShort = false)
        {
            if (mTryDownloadItemData.mDownloadEpisode)
            {
                if (!useShort)
                {
                    return mTryDownloadItemData.videoNumInfo;
                }
                else
                {
                    return mTryDownloadItemData.videoShortName;
                }
            }
            return mTryDownloadItemData.mAlbumMeta.Name();
        }

        /// <summary>
        /// Writes the chosen SDK stream into mUserRealDownloadStreamData, picks the audio track,
        /// sets the render type for the high definitions and calls TrigerDownLoad. A definition of
        /// -1 after conversion ends the chain instead.
        /// </summary>
        private void GetDefinationDone(IVideoStream bsi)
        {
            VideoStreamData.ConvertFromSDK(bsi, mTryDownloadItemData.mUserRealDownloadStreamData, false);
            YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("RetriveIfDegradebsRate Check Dolby Video definition={0},IfShowDownloadDolbySwitchButton={1},GetLocalDownloadDolbyEnabledStatus={2}", bsi.definition, pageData.IfShowDownloadDolbySwitchButton, pageData.GetLocalDownloadDolbyEnabledStatus));
            AudioStreamData curAudioData = pageData.CurVideoAudioStreamData;
            // First looks for the non-Dolby track that matches the audio now playing. If that is
            // missing it takes the first non-Dolby download track, and if that is missing too it
            // only logs.
            AudioStreamData curDownloadAudio = YKVideoDownloadManager.Ins.FindAudioStreamWithDolby(curAudioData, false);
            if (curDownloadAudio == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "Current Video AudioStream Not in Current Download AudioStream List Just use First Download AudioStream");
                curDownloadAudio = YKVideoDownloadManager.Ins.FindFirstNoDolbyAudioStream();
                if (curDownloadAudio == null)
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "Fatal Error Current Video AudioStream Not in Current Download AudioStream List Can't Find Right AudioStream For Download");
                }
            }
            // The audio data is reset before copying, so no field from an earlier attempt
            // survives.
            mTryDownloadItemData.mUserRealDownloadAudioData.ResetData();
            AudioStreamData.CopyFromSrc(curDownloadAudio, mTryDownloadItemData.mUserRealDownloadAudioData);
            bool mCheckDolbyDownloadVideo = true;
            // Album videos always check for Dolby, while other videos check only when the page
            // shows the Dolby download switch. Switching to Dolby also needs the user's local
            // Dolby download setting.
            if (!pageData.IsAlbumVideo)
            {
                mCheckDolbyDownloadVideo = pageData.IfShowDownloadDolbySwitchButton;
            }
            if (mCheckDolbyDownloadVideo && pageData.GetLocalDownloadDolbyEnabledStatus)
            {
                curDownloadAudio = YKVideoDownloadManager.Ins.FindAudioStreamWithDolby(curAudioData, true);
                // A Dolby match overwrites the non-Dolby choice copied above. Without one, the
                // non-Dolby track stays and a toast using the short video name tells the user.
                if (curDownloadAudio != null)
                {
                    AudioStreamData.CopyFromSrc(curDownloadAudio, mTryDownloadItemData.mUserRealDownloadAudioData);
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("RetriveIfDegradebsRate Switch To Dolby Video audioType{0}", mTryDownloadItemData.mUserRealDownloadAudioData.ToString()));
                }
                else
                {
                    string name = brariVio.Tools.VideoPlayTools.GetVideoStreamName((brariVio.VideoStream.CodecType)bsi.codecType, bsi.definition, pageData.IsPanorama, pageData.Is3DVideo, pageData.IsLive);
                    string mNotHaveDolbyTips = "《{0}》无杜比音效，已下载普通版本";
                    mNotHaveDolbyTips = string.Format(mNotHaveDolbyTips, GetDownLoadTipsVideoName(true));
                    new Toast(YKPageType.None).Show(mNotHaveDolbyTips);
                    mHasTipsNotHaveDolby = true;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("RetriveIfDegradebsRate Can't Switch To Dolby Video Tips={0}", mNotHaveDolbyTips));
                }
            }
            // A definition of -1 means the conversion produced no usable stream, so the attempt
            // fails here.
            if (mTryDownloadItemData.mUserRealDownloadStreamData.mDefinition != -1)
            {
                // The extra data is reset first, so any definition other than the four listed
                // keeps the reset render type.
                mTryDownloadItemData.mUserRealdDownloadExtraData.ResetData();
                uint mRealDefination = (uint)mTryDownloadItemData.mUserRealDownloadStreamData.mDefinition;
                // Definitions 80 and 82 get render type 8K, and 60 and 62 get 6K.
                if (mRealDefination == 80 || mRealDefination == 82)
                {
                    mTryDownloadItemData.mUserRealdDownloadExtraData.mRenderType = "8K";
                }
                else if (mRealDefination == 62 || mRealDefination == 60)
                {
                    mTryDownloadItemData.mUserRealdDownloadExtraData.mRenderType = "6K";
                }
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("RetriveIfDegradebsRate success Try to add download task download Info={0},RenderType={1}", mTryDownloadItemData.mUserRealDownloadStreamData.ToString(), mTryDownloadItemData.mUserRealdDownloadExtraData.mRenderType));
                TrigerDownLoad();
            }
            else
            {
                DoHideLoadingAnimation(DownloadStepStatus.PrepareToDownloadBitStream);
                ShutDown(DownloadStepStatus.DownLoadBitStreamFail);
                DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "RetriveIfDegradebsRate Fatal Error Try to download is fail.");
            }
        }

        /// <summary>
        /// Reads login, VR VIP, sport VIP and super sport VIP state from the login and passport
        /// services. It runs before buy info is fetched and again inside RefreshAuthData.
        /// </summary>
        private void RefreshUserInfor()
        {
            mHasLogin = VRServiceManager.GetLoginService().IsLogin();
            mIsVRVipUser = PassportUtil.IsVipUser();
            mIsSportVip = VRServiceManager.GetLoginService().GetPassportUser().IsSportNormalVip();
            mIsSuperSportVip = VRServiceManager.GetLoginService().GetPassportUser().IsSportSuperVip();
        }

        /// <summary>
        /// Derives the display prices, product code, episode id, valid time and video name that the
        /// dialog labels and OpenCashierBuy use.
        /// </summary>
        private void RefreshAuthData()
        {
            RefreshUserInfor();
            int tmpValue = mCurPayInfo != null ? mCurPayInfo.vipPrice : 0;
            // Server prices are in cents, so a vipPrice of 990 becomes 9.9. A null pay info gives
            // 0 for all three prices.
            mVIPPrice = tmpValue * 0.01f;
            tmpValue = mCurPayInfo != null ? mCurPayInfo.userPrice : 0;
            mUserBuyPrice = tmpValue * 0.01f;
            tmpValue = mCurPayInfo != null ? mCurPayInfo.price : 0;
            mOriginPrice = tmpValue * 0.01f;
            // The user price is shown only when it is above the VIP price; otherwise the original
            // price replaces it. Example: vip 990, user 990 and price 1500 give an mUserBuyPrice
            // of 15.
            if (mUserBuyPrice <= mVIPPrice)
            {
                mUserBuyPrice = mOriginPrice;
            }
            mPid = mCurPayInfo != null ? mCurPayInfo.productCode : string.Empty;
            mAid = mTryDownloadItemData.mEpisodeMeta.QipuId().ToString();
            mValidTime = galriLia.UtilityTools.GetValidTime(mCurPayInfo);
            mVideoName = string.Format("{0}", mTryDownloadItemData.mAlbumMeta.Name());
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("RefreshAuthData()-> \n mHasLogin={0} \n VipUser={1} \n VipPrice={2} \n NormalPrice={3} \n OrginPrice={4} \n Aid={5} \n VideoName={6} \n ValidTime={7} \n mIsVodBuy={8} \n mCounponCount={9} \n mPid={10} \n IsSportVip={11} \n IsSuperSportVip={12} \n", mHasLogin, mIsVRVipUser, mVIPPrice, mUserBuyPrice, mOriginPrice, mAid, mVideoName, mValidTime, mIsVodBuy, mCouponCount, mPid, mIsSportVip, mIsSuperSportVip));
        }

        /// <summary>
        /// True for VOD, coupon or buy content. In that case OnCashierClose retries the download
        /// after a VIP_LOGIN close instead of shutting down.
        /// </summary>
        private bool NeedCheckAuthAfterVIPCashierLogin()
        {
            if (mIsVodBuy || CheckNeedCoupon() || CheckNeedPayBuy())
            {
                return true;
            }
            return false;
        }

        private string GetNormalBuyStr()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("￥{0}购买", mUserBuyPrice);
            return builder.ToString();
        }

        private string GetVipBuyStr()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("开通会员￥{0}购买", mVIPPrice);
            return builder.ToString();
        }

        /// <summary>
        /// needcolon only adds a colon after the VIP part. The colon form labels the single buy
        /// button of 1_0_1 dialogs, and the plain form labels the second button of coupon dialogs.
        /// </summary>
        private string GetVipAndOriginBuyStr(bool needcolon)
        {
            StringBuilder builder = new StringBuilder();
            if (needcolon)
            {
                builder.AppendFormat("会员￥{0}购买:（原价￥{1}）", mVIPPrice, mOriginPrice);
            }
            else
            {
                builder.AppendFormat("会员￥{0}购买（原价￥{1}）", mVIPPrice, mOriginPrice);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Decides, once the buy info is in, whether the download may go on. VIP, buy and coupon
        /// content first check mVideoAuthorized and proceed if it is set; otherwise a dialog is
        /// built in mButtonInfo and opened, and mCheckAuthToRetryDownload tells OnCashierClose what
        /// to re-check. Content that needs none of these goes straight to PrepareToTriggerDownload.
        /// </summary>
        private void StartGetDownloadAuthStatusAndDoDownload()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "StartGetDownloadAuthStatusAndDoDownload()");
            // Refreshed here so the labels use this round's prices and user flags.
            RefreshAuthData();
            bool needVip = CheckNeedVip();
            mButtonInfo.ResetButtonInfo();
            mCheckAuthToRetryDownload = CheckAuthToRetryDownload.None;
            if (needVip)
            {
                if (CheckVideoAuthorized())
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "StartGetDownloadAuthStatusAndDoDownload()->CheckVideoAuthorized()->PrepareToTriggerDownload()");
                    PrepareToTriggerDownload();
                }
                else if (!mIsSportFlow)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "StartGetDownloadAuthStatusAndDoDownload() CheckVRVip");
                    // True for a logged-out user or a logged-in non-VIP; a logged-in VR VIP
                    // proceeds without a dialog.
                    if (!mHasLogin || (mHasLogin && !mIsVRVipUser))
                    {
                        mButtonInfo.mMainTips = mTryDownloadItemData.mDownloadEpisode ? "本集会员免费下载，请开通会员" : "本片会员免费下载，请开通会员";
                        // The middle digit follows mIsVodBuy. VOD content gives 1_1_1 with the buy
                        // button, while other content gives 1_0_1, which hides slot 1 even though
                        // its action and label are set.
                        mButtonInfo.mButtonStatus = string.Format("1_{0}_1", mIsVodBuy ? 1 : 0);
                        mButtonInfo.mButtonText[0] = "开通会员";
                        mButtonInfo.mButtonDo[0] = (int)ButtonDo.OpenVRVipCashier;
                        mButtonInfo.mButtonDo[1] = (int)ButtonDo.OpenVRVodBuyCashier;
                        mButtonInfo.mButtonText[1] = GetNormalBuyStr();
                        mButtonInfo.mButtonDo[2] = (int)ButtonDo.Cancel;
                        mButtonInfo.mButtonText[2] = "取消";
                        mButtonInfo.mInUse = true;
                        if (mIsVodBuy)
                        {
                            // VOD content can be unlocked by VIP or by purchase, so the purchase
                            // status is re-queried after the cashier closes.
                            mCheckAuthToRetryDownload = CheckAuthToRetryDownload.CheckVipAndBuy;
                        }
                        else
                        {
                            mCheckAuthToRetryDownload = CheckAuthToRetryDownload.CheckVip;
                        }
                        OpenAuthDialog();
                    }
                    else
                    {
                        PrepareToTriggerDownload();
                    }
                }
                else
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "StartGetDownloadAuthStatusAndDoDownload() CheckSportVip");
                    // Either sport VIP level is enough. Sport VIP dialogs have no buy button.
                    bool isSportValidUser = mIsSportVip || mIsSuperSportVip;
                    if (!mHasLogin || (mHasLogin && !isSportValidUser))
                    {
                        mButtonInfo.mMainTips = "开通体育会员可下载观看";
                        mButtonInfo.mButtonStatus = "1_0_1";
                        mButtonInfo.mButtonText[0] = "开通体育会员";
                        mButtonInfo.mButtonDo[0] = (int)ButtonDo.OpenSportVipCashier;
                        mButtonInfo.mButtonDo[2] = (int)ButtonDo.Cancel;
                        mButtonInfo.mButtonText[2] = "取消";
                        mButtonInfo.mInUse = true;
                        if (mIsVodBuy)
                        {
                            mCheckAuthToRetryDownload = CheckAuthToRetryDownload.CheckVipAndBuy;
                        }
                        else
                        {
                            mCheckAuthToRetryDownload = CheckAuthToRetryDownload.CheckVip;
                        }
                        OpenAuthDialog();
                    }
                    else
                    {
                        PrepareToTriggerDownload();
                    }
                }

            }
            else if (CheckNeedPayBuy())
            {
                // Buy content uses this dialog text unless the sport branch below replaces it.
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "StartGetDownloadAuthStatusAndDoDownload() CheckBuy VR Buy");
                mButtonInfo.mMainTips = "购买本片后可下载，请前往购买";
                if (CheckVideoAuthorized())
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "StartGetDownloadAuthStatusAndDoDownload() CheckBuy CheckVideoAuthorized() Pass");
                    PrepareToTriggerDownload();
                }
                else if (!mIsSportFlow)
                {
                    // Non-VIPs get a VIP-price button and a normal-price button; VR VIPs get a
                    // single buy button that shows the VIP and original prices.
                    if (!mHasLogin || (mHasLogin && !mIsVRVipUser))
                    {
                        mButtonInfo.mButtonStatus = "1_1_1";
                        mButtonInfo.mButtonDo[0] = (int)ButtonDo.OpenVRVipCashier;
                        mButtonInfo.mButtonText[0] = GetVipBuyStr();
                        mButtonInfo.mButtonDo[1] = (int)ButtonDo.OpenVRVodBuyCashier;
                        mButtonInfo.mButtonText[1] = GetNormalBuyStr();
                        mButtonInfo.mButtonDo[2] = (int)ButtonDo.Cancel;
                        mButtonInfo.mButtonText[2] = "取消";
                        mButtonInfo.mInUse = true;
                        mCheckAuthToRetryDownload = CheckAuthToRetryDownload.CheckBuy;
                        OpenAuthDialog();
                    }
                    else if (mHasLogin && mIsVRVipUser)
                    {
                        mButtonInfo.mButtonStatus = "1_0_1";
                        mButtonInfo.mButtonDo[0] = (int)ButtonDo.OpenVRVodBuyCashier;
                        mButtonInfo.mButtonText[0] = GetVipAndOriginBuyStr(true);
                        mButtonInfo.mButtonDo[2] = (int)ButtonDo.Cancel;
                        mButtonInfo.mButtonText[2] = "取消";
                        mButtonInfo.mInUse = true;
                        mCheckAuthToRetryDownload = CheckAuthToRetryDownload.CheckBuy;
                        OpenAuthDialog();
                    }
                }
                else
                {
                    // Sport buy content offers only a buy button, whatever the user's VIP state.
                    mButtonInfo.mMainTips = "本场为体育付费内容，购买可下载观看全场";
                    mButtonInfo.mButtonStatus = "1_0_1";
                    mButtonInfo.mButtonText[0] = "立刻购买";
                    mButtonInfo.mButtonDo[0] = (int)ButtonDo.OpenSportVodBuyCashier;
                    mButtonInfo.mButtonDo[2] = (int)ButtonDo.Cancel;
                    mButtonInfo.mButtonText[2] = "取消";
                    mButtonInfo.mInUse = true;
                    mCheckAuthToRetryDownload = CheckAuthToRetryDownload.CheckBuy;
                    OpenAuthDialog();
                }
            }
            else if (CheckNeedCoupon())
            {
                // Coupon content. Sport content has no coupon path and only logs here.
                if (CheckVideoAuthorized())
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "StartGetDownloadAuthStatusAndDoDownload() CheckCoupon CheckVideoAuthorized() Pass");
                    PrepareToTriggerDownload();
                }
                else if (mIsSportFlow)
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "Fatal Error Sport's Download Hasn't Coupon Flow");
                }
                else
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "StartGetDownloadAuthStatusAndDoDownload() CheckCoupon");
                    // Any logged-in user with coupons left, VIP or not, gets use-coupon as the
                    // first button and a buy option beside it.
                    if (mHasLogin && mCouponCount > 0)
                    {
                        mButtonInfo.mMainTips = string.Format("当前剩余{0}张电影点播券，下载本片需使用1张", mCouponCount);
                        mButtonInfo.mButtonStatus = "1_1_1";
                        mButtonInfo.mButtonDo[0] = (int)ButtonDo.OpenAlertUseCouponConfirm;
                        mButtonInfo.mButtonText[0] = "用券下载";
                        mButtonInfo.mButtonDo[1] = (int)ButtonDo.OpenVRVodBuyCashier;
                        mButtonInfo.mButtonText[1] = GetVipAndOriginBuyStr(false);
                        mButtonInfo.mButtonDo[2] = (int)ButtonDo.Cancel;
                        mButtonInfo.mButtonText[2] = "取消";
                        mButtonInfo.mInUse = true;
                        mCheckAuthToRetryDownload = CheckAuthToRetryDownload.CheckBuy;
                        OpenAuthDialog();
                    }
                    else if (!mHasLogin || (mHasLogin && !mIsVRVipUser))
                    {
                        // A user with no coupons who is not a VR VIP gets a first button that
                        // opens the VIP cashier and a second one that buys.
                        mButtonInfo.mMainTips = "使用电影点播券可下载本片";
                        mButtonInfo.mButtonStatus = "1_1_1";
                        mButtonInfo.mButtonDo[0] = (int)ButtonDo.OpenVRVipCashier;
                        mButtonInfo.mButtonText[0] = "开通会员送电影点播券";
                        mButtonInfo.mButtonDo[1] = (int)ButtonDo.OpenVRVodBuyCashier;
                        mButtonInfo.mButtonText[1] = GetNormalBuyStr();
                        mButtonInfo.mButtonDo[2] = (int)ButtonDo.Cancel;
                        mButtonInfo.mButtonText[2] = "取消";
                        mButtonInfo.mInUse = true;
                        mCheckAuthToRetryDownload = CheckAuthToRetryDownload.CheckBuy;
                        OpenAuthDialog();
                    }
                    else if (mHasLogin && mIsVRVipUser)
                    {
                        if (mCouponCount > 0)
                        {
                            DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "Never Happened There");
                            mButtonInfo.mMainTips = string.Format("当前剩余{0}张电影点播券，下载本片需使用1张", mCouponCount);
                            mButtonInfo.mButtonStatus = "1_1_1";
                            mButtonInfo.mButtonDo[0] = (int)ButtonDo.OpenAlertUseCouponConfirm;
                            mButtonInfo.mButtonText[0] = "用券下载";
                            mButtonInfo.mButtonDo[1] = (int)ButtonDo.OpenVRVodBuyCashier;
                            mButtonInfo.mButtonText[1] = GetVipAndOriginBuyStr(false);
                            mButtonInfo.mButtonDo[2] = (int)ButtonDo.Cancel;
                            mButtonInfo.mButtonText[2] = "取消";
                            mButtonInfo.mInUse = true;
                            mCheckAuthToRetryDownload = CheckAuthToRetryDownload.CheckBuy;
                        }
                        else
                        {
                            // A VR VIP with no coupons left can only buy.
                            mButtonInfo.mMainTips = "您当前的电影点播券已用完，下载本片需购买";
                            mButtonInfo.mButtonStatus = "1_0_1";
                            mButtonInfo.mButtonDo[0] = (int)ButtonDo.OpenVRVodBuyCashier;
                            mButtonInfo.mButtonText[0] = GetVipAndOriginBuyStr(true);
                            mButtonInfo.mButtonDo[2] = (int)ButtonDo.Cancel;
                            mButtonInfo.mButtonText[2] = "取消";
                            mButtonInfo.mInUse = true;
                            mCheckAuthToRetryDownload = CheckAuthToRetryDownload.CheckBuy;
                        }
                        OpenAuthDialog();
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "Fatal Error Not In Product Flow");
                    }
                }
            }
            else
            {
                // None of the VIP, buy or coupon requirements matched, so no dialog is shown.
                PrepareToTriggerDownload();
            }
        }

        /// <summary>
        /// Shows the auth alert built in mButtonInfo, with gold style for VR content and green for
        /// sport. Each button callback reads the ButtonDo in its slot at click time, and the
        /// auto-close callback is OnAutoBackCloseAlert.
        /// </summary>
        private void OpenAuthDialog()
        {
            // A round that built no dialog leaves mInUse false, so nothing is shown.
            if (!mButtonInfo.mInUse)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "OpenAuthDialog() InUse=" + mButtonInfo.mInUse);
                return;
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("OpenAuthDialog() info={0}", mButtonInfo.ToString()));
            if (mButtonInfo.mButtonStatus.Equals("1_1_1"))
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowDownloadAuthBlock();
                YKViewHelper.ShowAuthAlertWithJoyStick(mIsSportFlow ? AuthDialogBoxStyleEnum.Green : AuthDialogBoxStyleEnum.Gold, mButtonInfo.mMainTips, OnAutoBackCloseAlert, mButtonInfo.mButtonText[0], () => {
                    OnClickAuthButton((ButtonDo)mButtonInfo.mButtonDo[0]);
                },
                    mButtonInfo.mButtonText[1],
                    () => {
                        OnClickAuthButton((ButtonDo)mButtonInfo.mButtonDo[1]);
                },
                mButtonInfo.mButtonText[2],
                    () => {
                        OnClickAuthButton((ButtonDo)mButtonInfo.mButtonDo[2]);
                });
            }
            else if (mButtonInfo.mButtonStatus.Equals("1_0_1"))
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowDownloadAuthBlock();
                // Two-button form: slot 0 comes first and the cancel slot second, with an empty
                // third label and no third action.
                YKViewHelper.ShowAuthAlertWithJoyStick(mIsSportFlow ? AuthDialogBoxStyleEnum.Green : AuthDialogBoxStyleEnum.Gold, mButtonInfo.mMainTips, OnAutoBackCloseAlert, mButtonInfo.mButtonText[0], () => {
                    OnClickAuthButton((ButtonDo)mButtonInfo.mButtonDo[0]);
                },mButtonInfo.mButtonText[2],
                    () => {
                        OnClickAuthButton((ButtonDo)mButtonInfo.mButtonDo[2]);
                },string.Empty,null );
            }
        }

        /// <summary>
        /// Routes a dialog button. VIP actions open the VIP cashier and buy actions open the video
        /// cashier, both returning through OnCashierClose; use-coupon pays directly; cancel shuts
        /// down. Each click is counted in statistics first.
        /// </summary>
        private void OnClickAuthButton(ButtonDo bd) 
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("OnClickAuthButton() buttonDo={0},NeedCheckAuthAfterCashierLogin={1},Aid={2},mCheckAuthToRetryDownload={3}", bd.ToString(), NeedCheckAuthAfterVIPCashierLogin(), mAid, mCheckAuthToRetryDownload));
            if (bd == ButtonDo.OpenVRVipCashier || bd == ButtonDo.OpenSportVipCashier)
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadAuth(YKVideoPlayStatistic.VideoAuthAndDownloadAuthRseat.vip);
                OpenCashierVip();
            }
            else if (bd == ButtonDo.OpenVRVodBuyCashier || bd == ButtonDo.OpenSportVodBuyCashier)
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadAuth(YKVideoPlayStatistic.VideoAuthAndDownloadAuthRseat.pay);
                // Prices go back to cents here. RoundToInt absorbs float error, so 9.9 times 100,
                // which may not come out as exactly 990 in float, still gives 990.
                OpenCashierBuy(OnCashierClose, mValidTime, Mathf.RoundToInt(mVIPPrice * 100), Mathf.RoundToInt(mOriginPrice * 100), Mathf.RoundToInt(mUserBuyPrice * 100), mVideoName, mAid, mPid, CashierSMSPara.FC_Type.VIDEO_DOWNLOAD_POPUP);
            }
            else if (bd == ButtonDo.OpenAlertUseCouponConfirm)
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadAuth(YKVideoPlayStatistic.VideoAuthAndDownloadAuthRseat.coupon);
                DoShowLoadingAnimation(DownloadStepStatus.PayCoupon);
                YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                // The coupon is charged against the currently playing video's id. On success the
                // chain restarts from the network check and the restart message is sent.
                pageData.TryPayCoupon(
                    (bool suc) =>
                    {
                        // Stops the loading animation directly rather than through
                        // DoHideLoadingAnimation, so no reason is logged.
                        ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
                        if (suc)
                        {
                            RetryToDownload();
                            NeedToReStartVideo();
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "TryConsumeCoupon() Suc Restart Video");
                        }
                        else
                        {
                            ShutDown(DownloadStepStatus.PayByCouponFail);
                            string tips = "购买失败";
                            new Toast(YKPageType.None).Show(tips);
                            DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "TryConsumeCoupon() Fail");
                        }
                    }, pageData.CurPlayVideoQpid);
            }
            else if (bd == ButtonDo.Cancel)
            {
                // Cancel ends the attempt, and since PopCancle is not one of the two excluded
                // steps, ExitDownloadMode is sent.
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadAuth(YKVideoPlayStatistic.VideoAuthAndDownloadAuthRseat.cancel);
                ShutDown(DownloadStepStatus.PopCancle);
            }

        }

        /// <summary>
        /// Sport content opens the sport VIP cashier and all other content the VR VIP cashier;
        /// OnCashierClose runs when it closes.
        /// </summary>
        public void OpenCashierVip()
        {
            CashierType tp = mIsSportFlow ? CashierType.SPORT_VIP_CASHIER : CashierType.VIP_CASHIER;
            CashierSMSPara.FC_Type fc = CashierSMSPara.FC_Type.VIP_DOWNLOAD_POPUP;
            CashierAgent.instance.OpenVipCashier(tp, fc, OnCashierClose, mAid);
        }

        /// <summary>
        /// Prices arrive in cents. The video name is wrapped in title brackets for the display name
        /// and used plain as the title, and the pop-up rotation comes from the play page.
        /// </summary>
        public void OpenCashierBuy(ObjectVoidCallBack callBack, string validTime, int vipPrice, int commonPrice, int userPrice, string videoName, string aid, string pid, CashierSMSPara.FC_Type fc)
        {
            CashierType cashierType = mIsSportFlow ? CashierType.SPORT_VIDEO_CASHIER : CashierType.VIDEO_CASHIER;
            CashierData data = new CashierData(callBack);
            data.tp = cashierType;
            data.validTime = validTime;
            data.commonPrice = commonPrice;
            data.vipPrice = vipPrice;
            data.userPrice = userPrice;
            data.videoname = string.Format("《{0}》", videoName);
            data.title = string.Format("{0}", videoName);
            data.isLive = false;
            data.aid = aid;
            data.pid = pid;
            data.fc = fc;
            YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            data.initRotation = pageData.CurPopUIRotation;
            CashierAgent.instance.OpenVideoCashier(data);
        }

        /// <summary>
        /// Handles every cashier close. The login and VIP flags are re-read because the cashier may
        /// have changed them, and mCheckAuthToRetryDownload then decides whether to restart the
        /// chain, re-query the purchase, or shut down. obj must be an ECashierStep, because it is
        /// cast directly.
        /// </summary>
        public void OnCashierClose(object obj)
        {
            ECashierStep buttonType = (ECashierStep)obj;

            mHasLogin = VRServiceManager.GetLoginService().IsLogin();
            mIsVRVipUser = PassportUtil.IsVipUser();
            mIsSportVip = VRServiceManager.GetLoginService().GetPassportUser().IsSportNormalVip();
            mIsSuperSportVip = VRServiceManager.GetLoginService().GetPassportUser().IsSportSuperVip();
            bool isSportVipUser = mIsSportVip || mIsSuperSportVip;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("OnCashierClose() \n buttonType={0} \n mHasLogin={1} \n mIsVipUser={2} \n mCheckAuthToRetryDownload={3} \n Sport={4} \n SuperSport={5} \n", buttonType.ToString(), mHasLogin, mIsVRVipUser, mCheckAuthToRetryDownload.ToString(), mIsSportVip, mIsSuperSportVip));
            // A VIP check passes only when the VIP kind matches the flow: a VR VIP for non-sport
            // content, or a sport or super sport VIP for sport content.
            if (mCheckAuthToRetryDownload == CheckAuthToRetryDownload.CheckVip)
            {
                if (mHasLogin && mIsVRVipUser && !mIsSportFlow)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "UserIsVip Need to Restart Video");
                    RetryToDownload();
                    RefreshVideoAuthDialog();
                    NeedToReStartVideo();
                }
                else if (mHasLogin && isSportVipUser && mIsSportFlow)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "UserIsSport Need to Restart Video");
                    RetryToDownload();
                    RefreshVideoAuthDialog();
                    NeedToReStartVideo();
                }
                else
                {
                    ShutDown(DownloadStepStatus.VipCheckOver);
                }
            }
            else if (mCheckAuthToRetryDownload == CheckAuthToRetryDownload.CheckBuy || mCheckAuthToRetryDownload == CheckAuthToRetryDownload.CheckVipAndBuy)
            {
                if (mHasLogin)
                {
                    YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                    // The purchase status is re-queried on every buy close. A ret of 0 marks the
                    // play page as authorized for download and restarts the chain.
                    pageData.CheckBuyStatus((ret) =>
                    {
                        VRServiceManager.GetGameObjectService().RegisterEventAction(0, (object p) =>
                        {
                            if (ret == 0)
                            {
                                pageData.SetDownloadUserGetAuthen(pageData.CurPlayVideoQpid);
                                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "UserHasBuy this Video Need to Restart Video");
                                RetryToDownload();
                                NeedToReStartVideo();
                            }
                            else
                            {
                                // Not bought: a close at the VIP_LOGIN step on VOD, coupon or buy
                                // content retries the whole chain, which fetches buy info and
                                // coupons again; any other close shuts down with PayBuyFail.
                                if (NeedCheckAuthAfterVIPCashierLogin() && (buttonType == ECashierStep.VIP_LOGIN))
                                {
                                    RetryToDownload();
                                }
                                else
                                {
                                    ShutDown(DownloadStepStatus.PayBuyFail);
                                }
                                RefreshVideoAuthDialog();
                            }
                        }, null, false);
                    }, mTryDownloadItemData.mEpisodeMeta.QipuId().ToString());
                }
                else
                {
                    // No purchase query is made for a logged-out user; the attempt ends as
                    // PayBuyFail.
                    ShutDown(DownloadStepStatus.PayBuyFail);
                }

            }
        }

        /// <summary>
        /// Only VR VIPs trigger a refresh of the play view's auth dialog, and nothing happens if
        /// the view or its play manager is missing.
        /// </summary>
        private void RefreshVideoAuthDialog()
        {
            if (mIsVRVipUser)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "UserIsVip this Video Need to RefreshAuthDialogScreen");
                YKVideoPlayView playView = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay) as YKVideoPlayView;
                if (playView != null && playView.CurVideoPlayManager != null)
                {
                    playView.CurVideoPlayManager.RefreshAuthDialogScreen(true);
                }
            }
        }

        /// <summary>
        /// Broadcasts DownloadVideoAuthChangeToRestartVideo with no payload after a successful VIP,
        /// purchase or coupon change.
        /// </summary>
        private void NeedToReStartVideo()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "VideoAuth Changed NeedToReStartVideo()");
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DownloadVideoAuthChangeToRestartVideo, null);
        }

        /// <summary>
        /// Restarts from the network check and skips the storage check, so buy info, coupons and
        /// authorization are all fetched again.
        /// </summary>
        private void RetryToDownload()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "RetryToDownload()");
            CheckNetWork();
        }

        private bool CheckVideoAuthorized()
        {
            return mVideoAuthorized;
        }

        /// <summary>
        /// Entry point of the chain. It sends EnterDownloadMode, marks the attempt InTheRoad and
        /// reads the episode's download auth type, sport flag and VOD or package flag, which all
        /// later steps use, then continues with CheckStorage.
        /// </summary>
        public void TryPrepareToTriggerDownload()
        {
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.EnterDownloadMode, null);
            mCurStatus = DownloadCoreStatus.InTheRoad;
            mAuthType = DORDATORDataUtil.GetAuthVideoDownloadVipType(mTryDownloadItemData.mEpisodeMeta);
            mIsSportFlow = DORDATORDataUtil.IsSportVod(mTryDownloadItemData.mEpisodeMeta);
            // VOD or package content (isVod or isPkg equal to 1) sets mIsVodBuy. This adds the buy
            // button to VIP dialogs and makes their cashier close re-check the purchase.
            mIsVodBuy = (mTryDownloadItemData.mEpisodeMeta.GetData().vrVip.isVod == 1) || (mTryDownloadItemData.mEpisodeMeta.GetData().vrVip.isPkg == 1);
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("Begin TryPrepareToTriggerDownload() mAuthType={0},mIsVod={1},isSportFlow={2}", mAuthType, mIsVodBuy, mIsSportFlow));
            CheckStorage();
        }

        /// <summary>
        /// Reached once authorization is settled; it returns if the attempt has already been shut
        /// down.
        /// </summary>
        private void PrepareToTriggerDownload()
        {
            if (mCurStatus == DownloadCoreStatus.ShutDown)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "PrepareToTriggerDownload() UserBreak Download");
                return;
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("PrepareToTriggerDownload() to check Bitstream Now!!! NeedBreak={0}", mNeedBreakCheck));
            // With the break flag set, the attempt ends here as StepOverWithBreak, which skips
            // ExitDownloadMode, and the caller's OnBeforeLastStep(true) takes over.
            if (mNeedBreakCheck)
            {
                ShutDown(DownloadStepStatus.StepOverWithBreak);
                DoHideLoadingAnimation(DownloadStepStatus.PrepareToDownloadBitStream);
                if (OnBeforeLastStep != null)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "PrepareToTriggerDownload() Call OnBeforeLastStep");
                    OnBeforeLastStep(true);
                }
                else
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "PrepareToTriggerDownload() Call OnBeforeLastStep=null");
                }
            }
            else
            {
                RetriveIfDegradebsRate();
            }
        }

        /// <summary>
        /// Shows the loading animation and adds the task through YKDownloadTaskManager. Its
        /// callback passes the resulting task to TriggerDownloadStatusChange.
        /// </summary>
        private void TrigerDownLoad()
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(0, (object p) =>
            {
                DoShowLoadingAnimation(DownloadStepStatus.RealTryDownload);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "TrigerDownLoad() called");
                YKDownloadTaskManager.GetInstance.AddDownloadTask(mTryDownloadItemData, null, (task, obj) =>
                {
                    TriggerDownloadStatusChange(task);
                }, null);
            }, null, false);
        }

        #region Download

        /// <summary>
        /// Ends the attempt as StepOver whatever the outcome. A null task means the add failed, and
        /// only a log is written; otherwise statistics, a toast, a refresh of the page's task list
        /// and a DownloadStatusChangeForUI message carrying the task follow.
        /// </summary>
        public void TriggerDownloadStatusChange(VideoDownloadTask task)
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(0, (object p) =>
            {
                ShutDown(DownloadStepStatus.StepOver);
                DoHideLoadingAnimation(DownloadStepStatus.RealTryDownload);
                if (task == null)
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "TrigerDownLoad() Try Add to Download Fail");
                }
                else
                {
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadControl(YKVideoPlayStatistic.DownLoadRseat.downloadAdded);
                    // Skipped when GetDefinationDone has already shown the no-Dolby toast.
                    if (!mHasTipsNotHaveDolby)
                    {
                        string tips = mTryDownloadItemData.mDownloadEpisode ? "已加入下载列表" : string.Format("《{0}》已加入下载列表", mTryDownloadItemData.mAlbumMeta.Name());
                        new Toast(YKPageType.YKVideoPlayPage).Show(tips, true);
                    }
                    // An ERROR state only changes the log level; the refresh and UI message below
                    // are still sent.
                    if (task.GetTaskInfo().DataStatus == DownloadState.DownloadState_ERROR)
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "TrigerDownLoad() Download CallBack UiStatus=" + task.GetTaskInfo().UiStatus.ToString());
                    }
                    else
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "TrigerDownLoad() Download CallBack UiStatus=" + task.GetTaskInfo().UiStatus.ToString());
                    }
                    YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                    pageData.GetVideoDownloadTasks();
                    VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DownloadStatusChangeForUI, task);
                }
            }, null, false);
        }

        /// <summary>
        /// Each of the three checks compares mAuthType with a single value, so at most one of them
        /// is true.
        /// </summary>
        private bool CheckNeedCoupon()
        {
            return mAuthType == AuthVideoVipType.Coupon;
        }

        private bool CheckNeedPayBuy()
        {
            return mAuthType == AuthVideoVipType.Buy;
        }

        private bool CheckNeedVip()
        {
            return mAuthType == AuthVideoVipType.Vip;
        }

        /// <summary>
        /// Clears the results of a previous round, including the pay info and the Dolby-tip flag,
        /// so a retry starts from empty values.
        /// </summary>
        private void StartToReceiveBuyInfo()
        {
            mCouponOrTicketCheckFinish = false;
            mPurchedCheckFinish = false;
            mBuyInfoCheckFinish = false;
            mCouponCount = 0;
            mQiDian = 0;
            mVideoAuthorized = false;
            mPid = string.Empty;
            mCurPayInfo = null;
            mHasTipsNotHaveDolby = false;
        }

        /// <summary>
        /// Starts three independent checks and calls callback once LoadDownloadDataDone finds all
        /// three finished: the coupon count, the purchase status and the video price. Each check
        /// finishes either at once or from a service callback; the user flags are refreshed and the
        /// finish flags cleared beforehand.
        /// </summary>
        private void RetrieveBuyInfo(Action callback)
        {
            RefreshUserInfor();
            DoShowLoadingAnimation(DownloadStepStatus.RetriveBuyInfo);
            StartToReceiveBuyInfo();
            // For the Common login type, the user info is refreshed with the stored auth cookie;
            // its result is not awaited.
            if (VRServiceManager.GetLoginService().GetLoginType() == LoginService.LoginType.Common)
            {
                VRServiceManager.GetLoginService().UpdateUserInfo(VRServiceManager.GetLoginService().GetAuthCookie(),null);
            }
            bool hasLogin = VRServiceManager.GetLoginService().IsLogin();
            if (hasLogin)
            {
                PassportUser pu = VRServiceManager.GetLoginService().GetPassportUser();
                // Only non-sport content fetches the coupon count; for sport content both branches
                // finish the check at once.
                if (!mIsSportFlow)
                {
                    pu.PrepareVrCouponCount(ProxyServer.Inst.GetToken(), (token, ret, count) =>
                    {
                        mCouponCount = (uint)count;
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("RetrieveBuyInfo User CouponCount={0}", mCouponCount));
                        mCouponOrTicketCheckFinish = true;
                        LoadDownloadDataDone(callback);
                    });
                }
                else
                {
                    if (mIsSportFlow && (mIsSportVip || mIsSuperSportVip))
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "RetrieveBuyInfo() No Use Sport Download");
                        mCouponOrTicketCheckFinish = true;
                        LoadDownloadDataDone(callback);
                    }
                    else
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "RetrieveBuyInfo() Not VrVip Or Sport Or Super Vip Needn't Get Ticket or Coupon");
                        mCouponOrTicketCheckFinish = true;
                        LoadDownloadDataDone(callback);
                    }
                }
            }
            else
            {
                mCouponOrTicketCheckFinish = true;
                LoadDownloadDataDone(callback);
            }

            if (hasLogin)
            {
                // A ret of 0 means authorized, and the play page is also marked for the current
                // video. A logged-out user is never authorized.
                YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                pageData.CheckBuyStatus((ret) =>
                {
                    mVideoAuthorized = ret == 0;
                    if (mVideoAuthorized)
                    {
                        pageData.SetDownloadUserGetAuthen(pageData.CurPlayVideoQpid);
                    }
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "CheckBuyStatus mVideoAuthorized=" + mVideoAuthorized);
                    mPurchedCheckFinish = true;
                    LoadDownloadDataDone(callback);
                }, mTryDownloadItemData.mEpisodeMeta.QipuId().ToString());
            }
            else
            {
                mVideoAuthorized = false;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "User Not Login mVideoAuthorized=" + mVideoAuthorized);
                mPurchedCheckFinish = true;
                LoadDownloadDataDone(callback);
            }

            // Price info is only fetched for VOD or package content, and never for sport content.
            bool needBuyCheck = mTryDownloadItemData.mEpisodeMeta.VipInfo.IsVod() || mTryDownloadItemData.mEpisodeMeta.VipInfo.IsPkg();

            if (!needBuyCheck)
            {
                mBuyInfoCheckFinish = true;
                LoadDownloadDataDone(callback);
            }
            else if (!mIsSportFlow)
            {
                long videoQipuId = mTryDownloadItemData.mEpisodeMeta.QipuId();
                uint inputToken = ProxyServer.Inst.GetToken();
                VRServiceManager.GetLoginService().GetPassportUser().PrepareVideoPrice(inputToken, videoQipuId.ToString(), (token, status, data) =>
                {
                    // A reply whose token differs from the one sent is ignored and leaves
                    // mBuyInfoCheckFinish unset. A failed reply still finishes the check and
                    // leaves mCurPayInfo null.
                    if (inputToken == token)
                    {
                        bool suc = status == 0;
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoRequest, "AcquireVideoInfoPurchase() ret=" + status);
                        if (suc)
                        {
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoRequest, "AcquireVideoInfoPurchase() Suc");
                            DordatorVideo.VideoPurchaseProto proto = data as DordatorVideo.VideoPurchaseProto;
                            mCurPayInfo = proto;
                        }
                        else
                        {
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoRequest, "AcquireVideoInfoPurchase() Fail");
                        }
                        mBuyInfoCheckFinish = true;
                        LoadDownloadDataDone(callback);
                    }
                });
            }
            else
            {
                mBuyInfoCheckFinish = true;
                LoadDownloadDataDone(callback);
            }
        }

        /// <summary>
        /// Join point of RetrieveBuyInfo. Calls made while a flag is still false do nothing; once
        /// all three are true it hides the loading animation in a registered action and runs the
        /// callback unless the attempt was shut down in the meantime.
        /// </summary>
        private void LoadDownloadDataDone(Action callBack)
        {
            if (mCouponOrTicketCheckFinish && mPurchedCheckFinish && mBuyInfoCheckFinish)
            {
                VRServiceManager.GetGameObjectService().RegisterEventAction(0, (object p) =>
                {
                    DoHideLoadingAnimation(DownloadStepStatus.RetriveBuyInfo);
                    if (mCurStatus == DownloadCoreStatus.ShutDown)
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "LoadDownloadDataDone() UserBreak Download");
                        return;
                    }
                    if (callBack != null)
                    {
                        callBack();
                    }
                }, null, false);
            }
        }

        /// <summary>
        /// While the network is unreachable, shows a retry or cancel alert: retry runs this method
        /// again and cancel shuts down. With a network present it fetches buy info and then makes
        /// the authorization decision.
        /// </summary>
        private void CheckNetWork()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "Step CheckNetWork()");
            DoShowLoadingAnimation(DownloadStepStatus.CheckNetWorkAndStorage);
            if (!PlatformManager.NetworkReachable())
            {
                DoHideLoadingAnimation(DownloadStepStatus.CheckNetWorkAndStorage);
                YKViewHelper.ShowCommonAlertWithJoystick((obj) =>
                {
                    bool bl = (bool)obj;
                    if (bl)
                    {
                        DoShowLoadingAnimation(DownloadStepStatus.CheckNetWorkAndStorage);
                        CheckNetWork();
                    }
                    else
                    {
                        DoHideLoadingAnimation(DownloadStepStatus.CheckNetWorkAndStorage);
                        ShutDown(DownloadStepStatus.CheckNetWorkAndStorage);
                    }
                }, () => {
                    OnAutoBackCloseAlert();
                }, "网络未连接，请检查", "重试", "取消", null);
            }
            else
            {
                DoHideLoadingAnimation(DownloadStepStatus.CheckNetWorkAndStorage);
                RetrieveBuyInfo(() =>
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "Storage And NetWork Check Success Try to GetBuyInfo to Check Download");
                    StartGetDownloadAuthStatusAndDoDownload();
                });
            }
        }

        /// <summary>
        /// Needs more than 100 * 1024 * 1024 = 104,857,600 bytes free. At or below that an alert is
        /// shown and its confirm button shuts down; otherwise the network check follows.
        /// </summary>
        private void CheckStorage()
        {
            DoShowLoadingAnimation(DownloadStepStatus.CheckNetWorkAndStorage);
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "Step CheckStorage()");
            if (Util.GetPhoneSpaceLeft() <= 100 * 1024 * 1024)
            {
                DoHideLoadingAnimation(DownloadStepStatus.CheckNetWorkAndStorage);
                YKViewHelper.ShowCommonAlertWithJoystick((obj) =>
                {
                    bool bl = (bool)obj;
                    if (bl)
                    {
                        DoHideLoadingAnimation(DownloadStepStatus.CheckNetWorkAndStorage);
                        ShutDown(DownloadStepStatus.CheckNetWorkAndStorage);
                    }
                }, () => {
                    OnAutoBackCloseAlert();
                },"空间不足100M，无法下载", "知道了", string.Empty, null);

            }
            else
            {
                CheckNetWork();
            }
        }

        /// <summary>
        /// Both loading helpers drive ScriptManager's OpeningController animation and log the
        /// reason; the step value only appears in the log.
        /// </summary>
        private void DoHideLoadingAnimation(DownloadStepStatus reason)
        {
            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("DoHideLoadingAnimation() Reason={0}", reason.ToString()));
        }

        private void DoShowLoadingAnimation(DownloadStepStatus reason)
        {
            ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(true);
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("DoShowLoadingAnimation() Reason={0}", reason.ToString()));
        }

        /// <summary>
        /// Ends the attempt inside a registered action. It passes the item to ShutDownItem, hides
        /// the loading animation, sets mCurStatus to ShutDown and sends ExitDownloadMode for every
        /// step except ForceShutDown and StepOverWithBreak.
        /// </summary>
        public void ShutDown(DownloadStepStatus step)
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(0, (object p) =>
            {
                YKVideoDownloadManager.Ins.ShutDownItem(this);

                DoHideLoadingAnimation(DownloadStepStatus.ShutDown);
                mCurStatus = DownloadCoreStatus.ShutDown;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("ShutDown From Step={0},AlbumQpId={1},EpisodeQpId={2},TileDes={3}", step.ToString(), mTryDownloadItemData.mAlbumMeta.QipuId(), mTryDownloadItemData.mEpisodeMeta.QipuId(), mTryDownloadItemData.Desc()));
                if (step != DownloadStepStatus.ForceShutDown && step != DownloadStepStatus.StepOverWithBreak)
                {
                    VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ExitDownloadMode, null);
                }
            }, null, false);
        }

        /// <summary>
        /// Auto-close callback of every alert and auth dialog in this class. It counts a
        /// control_cancel click and shuts down with ForceShutDownAutoCloseAlert, which still sends
        /// ExitDownloadMode.
        /// </summary>
        public void OnAutoBackCloseAlert()
        {
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadAuth(YKVideoPlayStatistic.VideoAuthAndDownloadAuthRseat.control_cancel);
            ShutDown(DownloadStepStatus.ForceShutDownAutoCloseAlert);
        }

        #endregion
    }

}
