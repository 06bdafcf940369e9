/*
 * Drives the detail and episode-selection panel shown next to the video player. OnCreate wires the
 * buttons and sub-panels once; OnShow subscribes to EventMgr and message-service events, and
 * OnHide unsubscribes them. On each show and each video start, the cached album id and
 * played-video id are compared with the page data. The result decides whether to only refresh the
 * active episode list, push new data into it, or reset and call PrepareDetailData;
 * InitDetailSelection then runs when EventMgr raises InitDetailSelect. Page values 1 (detail), 2
 * (variety), 3 (comic) and 4 (teleplay) pick the visible sub-panel and are shared by the tab
 * handlers, statistics and ChoosePage. The panel also loads a marketing banner, counts outstanding
 * requests for the loading spinner, and keeps the download button's markers, label and the like
 * row's offset matched to the download status.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using static ValleTra.DordatorVideo;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using UIEffectTools_QY;
using ValleTra.VideoModule;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Keeps two page numbers: _currentSelectionPage is the kind of episode list the album has, and
    /// _currentPageType is the page being shown now, so switches on the first pick which list to
    /// refresh.
    /// </summary>
    public class YKVideoDetailViewCtrl : YKBaseView
    {
        #region Vals
        /// <summary>
        /// Copied from _pageData.IsHasSelect in InitDetailSelection; InitRadioBtn uses it to choose
        /// between the two radio tabs and the single detail-only button.
        /// </summary>
        private bool _isHasSelect;
        private YKVideoPlayPageData _pageData;
        /// <summary>
        /// Episode-list kind from the page data: 2 variety, 3 comic, 4 teleplay. It is reset to 0
        /// on an album change, and while it is 0 every refresh switch in this class does nothing.
        /// </summary>
        private int _currentSelectionPage;
        /// <summary>
        /// Page being displayed: 0 means none chosen yet, 1 is detail, and 2 to 4 are selection
        /// pages. OnShow can preset it from int ViewData content, and InitDetailSelection only
        /// overrides it while it is still 0.
        /// </summary>
        private int _currentPageType;

        private GDetailedSelection _detailedSelection;
        private GDtailed _gDtailed;
        private GSelectionComic _gSelectionComic;
        private GSelectionVariety _gSelectionVariety;
        private GSelectionTeleplay _gSelectionTeleplay;
        private MenuButton _btnNoNet;
        private MenuButton _btnDownload;
        private Transform InitParent;
        /// <summary>
        /// Guards the event subscriptions so that a repeated OnShow does not subscribe twice, and
        /// OnHide removes only what OnShow added.
        /// </summary>
        private bool isOnShow;
        /// <summary>
        /// Album id seen on the last show or video start. It is compared with GetDetailQpId to
        /// detect a new album, and set to 0 by retry and OnKill so that the next comparison forces
        /// a reload.
        /// </summary>
        private long _currentDetailId;
        /// <summary>
        /// Played-video id from the last show or video start. Within the same album it decides
        /// between a light RefreshCells and a full SetData on the episode list.
        /// </summary>
        private long _currentPlatVideoId;
        private YK_FocusWidget _focusWidget;
        private Image _btnDownloadImage;
        private UIGradientAdvantance _uIGradient;
        /// <summary>
        /// The like row is shifted left according to the download status; see
        /// OnSetDownloadButtonStatus.
        /// </summary>
        private RectTransform _likeRectTransform;

        #endregion

        public override string AbName
        {
            get { return YKVideoDetailConfig.AbName; }
        }

        public override string AssetName
        {
            get { return YKVideoDetailConfig.AssetName; }
        }

        public override void OnCreate()
        {
            this.OnCreateWithUIAlign();

            // Shared page data for the player page; RefreshPosition checks it for null, but the
            // other handlers read it directly.
            _pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;

            _detailedSelection = viewTransform.GetComponent<GDetailedSelection>();

            _btnNoNet = _detailedSelection.btn_no_net.GetComponent<MenuButton>();

            _focusWidget = _detailedSelection.m_bg.GetComponent<YK_FocusWidget>();
            _likeRectTransform = _detailedSelection.m_detailed.m_detailedLike_root.GetComponent<RectTransform>();
            // The base position is captured once, before any status change, so each status sets
            // the position from this base instead of adding offsets on top of earlier ones.
            _likeDefaultPos = _likeRectTransform.anchoredPosition;
            _focusWidget.InitWidget(0, 0, false);

            _gDtailed = _detailedSelection.m_detailed;
            _gSelectionComic = _detailedSelection.m_selection_comic;
            _gSelectionVariety = _detailedSelection.m_selection_variety;
            _gSelectionTeleplay = _detailedSelection.m_selection_teleplay;

            _btnDownload = _gDtailed.btn_download.GetComponent<MenuButton>();
            _btnDownloadImage = _btnDownload.GetComponent<Image>();
            _uIGradient = _btnDownload.GetComponent<UIGradientAdvantance>();
            _btnDownload.SetOnSelected(null, OnClickDownload);
            _btnDownload.SetOnOver(null, OnHoverDownLoad);
            _btnDownload.SetOnOut(null, OnHoverOutDownLoad);

            // All download-status markers stay hidden until a status arrives through
            // OnSetDownloadButtonStatus.
            _gDtailed.m_downloading.SetActive(false);
            _gDtailed.m_candownload.SetActive(false);
            _gDtailed.m_cannotdownload.SetActive(false);

            _detailedSelection.ykbtn_radio_detailedYKButton.SetOnSelected(null, ShowDetail);
            _detailedSelection.ykbtn_radio_selectionYKButton.SetOnSelected(null, ShowSelection);

            _btnNoNet.SetOnSelected(null, OnClickNoNet);

            _gDtailed.OnInit();
            _gSelectionComic.OnInit();
            _gSelectionVariety.OnInit();
            _gSelectionTeleplay.OnInit();

            // The sub-panels start hidden; ChoosePage later decides which one is visible.
            _gDtailed.gameObject.SetActiveBetter(false);
            _gSelectionComic.gameObject.SetActiveBetter(false);
            _gSelectionTeleplay.gameObject.SetActiveBetter(false);

            _detailedSelection.m_no_net.SetActiveBetter(false);

            _detailedSelection.btn_radio_detailed_only.SetActiveBetter(false);
            this.InitParent = viewTransform.parent;

            _focusWidget.SetCallBack(HoverCallBack, OutCallBack);
            // Removing the receiver before adding it keeps a single registration of this handler,
            // even when the view is created again.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoNeedRefreshUIPosition, OnDORDATORVideoNeedRefreshUIPosition);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoNeedRefreshUIPosition, OnDORDATORVideoNeedRefreshUIPosition);
            // The retry subscription lives for the whole life of the view: OnKill removes it,
            // OnHide does not.
            EventMgr.OnClickReTryCallBack += OnClickReTryCallBack;
        }

        /// <summary>
        /// Zeroing both ids makes the next OnShow or VideoStart treat the album as new, so it calls
        /// PrepareDetailData again.
        /// </summary>
        private void OnClickReTryCallBack()
        {
            _currentDetailId = 0;
            _currentPlatVideoId = 0;
        }

        private void OnDORDATORVideoNeedRefreshUIPosition(object msg)
        {
            RefreshPosition();

        }

        /// <summary>
        /// Forwards focus leaving the panel background as a global event for other UI to react to.
        /// </summary>
        private void OutCallBack(YK_FocusWidget param)
        {
            EventMgr.TriggerEvent(EventMgr.OutDetailSelection);
        }

        private void HoverCallBack(YK_FocusWidget param)
        {
            EventMgr.TriggerEvent(EventMgr.EnterDetailSelection);
        }

        /// <summary>
        /// The order of steps matters: the ids cached at the end of the previous show decide which
        /// branch runs, and they are updated only after the branch has run.
        /// </summary>
        public override void OnShow(ViewData data)
        {
            // The download-complete listener is registered on every show; the register method
            // removes any earlier registration first, so listeners do not stack.
            RegisterDownloadTaskCompleteChanged();
            base.OnShow(data);
            // Only boxed int content sets the page type; any other content leaves the previous
            // value in place.
            if (data != null && data.content != null && data.content.GetType() == typeof (int))
            {
                _currentPageType = (int) data.content;
            }
            // Clears the request counter so that requests left unanswered by an earlier show
            // cannot keep the spinner visible.
            ClearReqCountRef();

            if (!isOnShow)
            {
                _gDtailed.OnShow();
                _gSelectionComic.OnShow();
                _gSelectionVariety.OnShow();
                _gSelectionTeleplay.OnShow();

                EventMgr.InitDetailSelect += InitDetailSelection;

                EventMgr.DetailSelectReqCommon += DetailSelectReqCommon;
                EventMgr.DetailSelectResCommon += DetailSelectResCommon;
                EventMgr.DetailSelectNoNet += DetailSelectNoNet;
                EventMgr.DetailSelectNoData += DetailSelectNoData;

                VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, VideoStart);
                VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, VideoStart);
                isOnShow = true;
            }
            // The marketing banner is requested again on every show, whatever branch follows.
            RequestYingXiao();
            // Peripheral videos load no detail data: only the current episode list is refreshed.
            // The early return skips the download status and the id caching, so the cached ids
            // keep their earlier values.
            if (_pageData.CurVideoWhereSourceType == VideoWhereSourceType.PeripheralVideo)
            {
                DordatorLog.LogInfo("YKVideoDetailViewCtrl:onShow", "当前为周边视频，不请求数据");
                switch (_currentSelectionPage)
                {
                    case 2:
                        _gSelectionVariety.RefreshCells();
                        break;
                    case 3:
                        _gSelectionComic.RefreshCells();
                        break;
                    case 4:
                        _gSelectionTeleplay.RefreshCells();
                        break;
                }
                YKStatisticShow();
                RefreshPosition();
                return;
            }
            // Same album as last time. A same video only needs the cells refreshed, while a
            // different episode gets the data pushed again with true as the second argument for
            // comic and teleplay.
            if (_currentDetailId == _pageData.GetDetailQpId)
            {
                DordatorLog.LogInfo("YKVideoDetailViewCtrl:onShow", "当前播放的专辑id相同，不请求数据 _currentDetailId = " + _currentDetailId);
                if (_currentPlatVideoId == _pageData.CurPlayVideoQpid)
                {
                    switch (_currentSelectionPage)
                    {
                        case 2:
                            _gSelectionVariety.RefreshCells();
                            break;
                        case 3:
                            _gSelectionComic.RefreshCells();
                            break;
                        case 4:
                            _gSelectionTeleplay.RefreshCells();
                            break;
                    }
                }
                else
                {
                    switch (_currentSelectionPage)
                    {
                        case 2:
                            _gSelectionVariety.SetData(_pageData);
                            break;
                        case 3:
                            _gSelectionComic.SetData(_pageData, true);
                            break;
                        case 4:
                            _gSelectionTeleplay.SetData(_pageData, true);
                            break;
                    }
                }
                YKStatisticShow();

            }
            else
            {
                // New album: status markers are hidden and both page numbers reset to 0, so that
                // InitDetailSelection chooses the pages again once the requested detail data
                // arrives.
                _gDtailed.m_downloading.SetActive(false);
                _gDtailed.m_candownload.SetActive(false);
                _gDtailed.m_cannotdownload.SetActive(false);
                _currentSelectionPage = 0;
                _currentPageType = 0;
                _pageData.PrepareDetailData();
            }

            // Runs for both the same-album and new-album branches; the result comes back through
            // OnSetDownloadButtonStatus.
            _pageData.PrepareDownloadButtonStatus(OnSetDownloadButtonStatus);


            // Caching the ids here means the next show compares against the album and video that
            // were just handled.
            _currentDetailId = _pageData.GetDetailQpId;
            _currentPlatVideoId = _pageData.CurPlayVideoQpid;
            YKVideoPlayPageData pg = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            pg.GetVideoDownloadTasks();
            // Called last, so the panel faces the console plane's current rotation on every path.
            RefreshPosition();
        }
        /// <summary>
        /// 刷新UI选集角度
        /// </summary>
        public void RefreshPosition()
        {
            // Comparing with false uses Unity's object bool conversion, which also treats a
            // destroyed transform as missing.
            if (viewTransform == false)
            {
                DordatorLog.LogInfo("YKVideoDetailViewCtrl", "viewTransform is null");
                return;
            }
            if (_pageData == null)
            {
                DordatorLog.LogInfo("YKVideoDetailViewCtrl", "_pageData is null");
                return;
            }
            DordatorLog.LogInfo("YKVideoDetailViewCtrl", $"_pageData.CurConsolePlaneRotation:{_pageData.CurConsolePlaneRotation}");
            // The rotation is copied outright, not added, so calling this again after a
            // console-plane change simply replaces the previous facing.
            viewTransform.rotation = _pageData.CurConsolePlaneRotation;
        }
        #region Yingxiao

        /// <summary>
        /// The banner is hidden first and shown again only after both the request and the texture
        /// load succeed, so a failed load leaves it hidden.
        /// </summary>
        private void RequestYingXiao()
        {
            _detailedSelection.m_vipExtension.gameObject.SetActiveBetter(false);
            var token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareHuDongYingXiaoWeiXiangQingMianBan(token,
                (token1, status) =>
                {
                    // The token comparison drops responses that belong to an earlier request, for
                    // example from a previous show.
                    if (token1 == token)
                    {
                        if (status == 0)
                        {
                            DordatorLog.LogInfo("YKVideoDetailViewCtrl", "RequestXingXiao Suc:");
                            List<HuDongYingXiaoWeiProto> protos = null;
                            if (ProxyServer.Inst.GetHuDongYingXiaoWeiXiangQingMianBan(out protos))
                            {
                                // Only the first proto and its first image URL are used; an empty
                                // list, or a first entry without URLs, keeps the banner hidden.
                                if (ListUtil.IsNotEmpty(protos) && ListUtil.IsNotEmpty(protos.First().imgUrlList))
                                {
                                    string url = protos.First().imgUrlList.First();
                                    string imgName = ImageUtils.GetImageUrlName(url);
                                    var token2 = ImageMgrMono.Inst.GetToken();
                                    // The texture callback also reports intermediate states:
                                    // LoadingTexutre and None return without action, and the code
                                    // waits for a later call that carries a loaded texture.
                                    ImageMgrMono.Inst.PrepareTexture(token2, imgName, url, (Token, imageRef, flag, obj) =>
                                    {
                                        if (token2 != Token)
                                        {
                                            return;
                                        }
                                        if (flag == PosterImageFlag.LoadingTexutre)
                                        {
                                            return;
                                        }
                                        else if (flag == PosterImageFlag.None)
                                        {
                                            return;
                                        }
                                        if (imageRef == null)
                                        {
                                            return;
                                        }
                                        var readTexture = imageRef.Ref();
                                        if (readTexture != null)
                                        {
                                            // The statistics key is built from the interface,
                                            // strategy and cover codes joined with "_" separators;
                                            // "_block" is appended for the show report and
                                            // "_rseat" for the click report in OnClickYingXiao.
                                            var infoData = StringUtil.JonitWithNull(protos.First().interfaceCode, "_",
                                                protos.First().strategyCode, "_", protos.First().coverCode);
                                            string from = StringUtil.JonitWithNull(infoData, "_block");
                                            YKStatisticMgr.GetInstance().GetPopStatistic().ShowPopBlockWithCustomAndBSTP(from, YkStatisticConfig.custom, "56", "bt_Marketing_");
                                            _detailedSelection.m_vipExtension.texture = readTexture;
                                            _detailedSelection.m_vipExtension.gameObject.SetActiveBetter(true);
                                            // The first proto is passed as the click parameter, so
                                            // OnClickYingXiao sees the same entry that provided
                                            // the image.
                                            _detailedSelection.m_vipExtensionBtn.SetOnSelected(protos.First(),
                                                OnClickYingXiao);
                                            // The button is enabled only when the entry has a jump
                                            // target other than None, and the collider follows
                                            // IsEable, so a banner with no target cannot be
                                            // activated.
                                            _detailedSelection.m_vipExtensionBtn.SetEnable(protos.First().jump !=
                                                                                           HuDongYingXiaoWeiProto.JumpTo
                                                                                               .None);
                                            _detailedSelection.m_vipExtensionBtn.gameObject
                                                .GetComponent<BoxCollider>().enabled =
                                                _detailedSelection.m_vipExtensionBtn.IsEable;
                                        }
                                    }, null);
                                }
                            }
                        }
                        else
                        {
                            DordatorLog.LogInfo("YKVideoDetailViewCtrl", "RequestXingXiao Error:" + status);
                        }
                    }
                });
        }
        private static System.Action<bool> yw;
        private static System.Action<bool> yx;
        /// <summary>
        /// Reports the click, then opens the diamond or VR VIP cashier depending on the jump
        /// target. For any other jump value it only reports and notifies. In every case it sends
        /// OpenYingXiao to the cached play-page view; OnCloseYingXiao is the cashier's close
        /// callback and sends CloseYingXiao.
        /// </summary>
        private void OnClickYingXiao(object param)
        {
            HuDongYingXiaoWeiProto yingXiao = param as HuDongYingXiaoWeiProto;
            if (yingXiao != null)
            {
                var infoData = StringUtil.JonitWithNull(yingXiao.interfaceCode, "_", yingXiao.strategyCode, "_", yingXiao.coverCode);
                string from = StringUtil.JonitWithNull(infoData, "_block");
                string from2 = StringUtil.JonitWithNull(infoData, "_rseat");
                YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClickWithCustomAndBSTP(from, from2, YkStatisticConfig.custom, "56");
                switch (yingXiao.jump)
                {
                    case HuDongYingXiaoWeiProto.JumpTo.DiamVip:
                        CashierAgent.instance.OpenDiamondCashier(CashierSMSPara.FC_Type.VIP_DETAIL_BUY_VIDEO, OnCloseYingXiao, yingXiao.fc);
                        break;
                    case HuDongYingXiaoWeiProto.JumpTo.VrVip:
                        CashierAgent.instance.OpenVipCashier(CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_DETAIL_BUY_VIDEO, OnCloseYingXiao, yingXiao.fc, CashierAction.OpenVip);
                       
                        break;
                    default:
                        break;
                }
                YKPageManager.GetInstance().GetYKPage<YKVideoPlayPage>(YKPageType.YKVideoPlayPage).SendMessageToCacheView(new UIMessageData(MessageKey.OpenYingXiao, null));
            }
        }

        private void OnCloseYingXiao(object param)
        {
            YKPageManager.GetInstance().GetYKPage<YKVideoPlayPage>(YKPageType.YKVideoPlayPage).SendMessageToCacheView(new UIMessageData(MessageKey.CloseYingXiao, null));
        }
        #endregion
        /// <summary>
        /// Page type 0 reports nothing, 1 reports the "detail" block, and any other value, such as
        /// 2 to 4, reports "episode".
        /// </summary>
        public void YKStatisticShow()
        {
            if (_currentPageType == 0)
            {
                return;
            }
            if (_currentPageType == 1)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock(
                    "detail",
                    string.Empty,
                    string.Empty
                    );
            }
            else
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock(
                    "episode",
                    string.Empty,
                    string.Empty
                    );
            }
        }

        private void DetailSelectNoData(bool isHas)
        {
            
        }
        #region 立即下载

        // 立即下载
        void OnClickDownload(object obj)
        {
            // Everything runs inside the storage and network check callback; a failed check only
            // logs.
            YKVideoDownloadManager.Ins.CheckStorageAndNetWork(suc =>
            {
                if (suc)
                {
                    YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "Storage and Network Check Pass To Open Download Panel Now IsMovie=" + !pageData.IsAlbumVideo);

                    string orderSource = string.Empty;
                    string frBlock = string.Empty;
                    //用户id
                    string userid = string.Empty;
                    //是否月会员
                    string vipLevel = string.Empty;
                    // 是否错峰
                    string notIsPeakShaving = string.Empty;
                    float latitude = 0.0f;
                    float longitude = 0.0f;
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                        StatisticUtil.GetStatisticCurrentPlayVideoType,
                        "detail",
                        "download",
                        string.Empty);
                     
                    // For a non-album video this always yields 0, and that is the value passed to
                    // TryDownloadVideoFormVideoPlayPage.
                    long qpid = pageData.IsAlbumVideo ? pageData.CurPlayVideoQpid : 0;
                    // Only a non-album video starts a download here, and ClickDetailDownloadBtn is
                    // sent from its result callback. For albums the message is sent right away and
                    // no download is started in this method.
                    if (!pageData.IsAlbumVideo)
                    {
                      
                        YKVideoDownloadManager.Ins.TryDownloadVideoFormVideoPlayPage(qpid, orderSource, frBlock, userid,
                            vipLevel, notIsPeakShaving, latitude, longitude, true, (res) =>
                            {
                                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ClickDetailDownloadBtn, null);
                            
                        });
                    }
                    else
                    {
                        VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ClickDetailDownloadBtn, null);
                       
                    }
                   
                }
                else
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "Storage and Network Error UserCancleDownload");
                }
            });

        }

        void OnHoverDownLoad(object obj)
        {
        }

        void OnHoverOutDownLoad(object obj)
        {
        }
        /// <summary>
        /// Unregistering first keeps a single receiver, even though OnShow calls this on every
        /// show.
        /// </summary>
        private void RegisterDownloadTaskCompleteChanged()
        {
            UnRegisterDownloadTaskCompleteChanged();
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnDownloadTaskCompleted", OnDownloadTaskCompleteChanged);

        }
        private void UnRegisterDownloadTaskCompleteChanged()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("OnDownloadTaskCompleted", OnDownloadTaskCompleteChanged);


        }
        /// <summary>
        /// Marks the button finished only for a single-video task (album id equal to episode id)
        /// that matches the playing album and video. Example: a task 100/100 while album 100, video
        /// 100 is playing sets DownloadFinish, while an episode task 100/101 is only logged.
        /// </summary>
        private void OnDownloadTaskCompleteChanged(object obj)
        {

            var taskInfo = obj as VideoDownloadService.VideoDownloadTaskInfo;
            YKVideoPlayPageData ygcPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;

            if (obj != null)
            {
                var bMovie = taskInfo.albumId == taskInfo.episodeId;
                if (taskInfo.albumId == ygcPageData.CurPlayAlbumQpid && taskInfo.episodeId == ygcPageData.CurPlayVideoQpid && bMovie)
                {
                    OnSetDownloadButtonStatus(YKVideoPlayPageData.YKDownLoadButtonStatus.DownloadFinish);
                }
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownload, string.Format("OnDownloadTaskCompleteChanged() qpid={0},tvid={1}", taskInfo.albumId, taskInfo.episodeId));
            }
        }

        /// <summary>
        /// Late callbacks after the view is destroyed are ignored. Otherwise exactly one of the
        /// four markers is active for a known status, and the button is frozen, with its gradient
        /// and image disabled, unless the status is CanDownload.
        /// </summary>
        private void OnSetDownloadButtonStatus(YKVideoPlayPageData.YKDownLoadButtonStatus status)
        {
            if (this.ViewStatus == ValleTra.YKUI.ViewStatus.Destroy)
            {
                return;
            }
            _gDtailed.m_downloading.SetActive(status == YKVideoPlayPageData.YKDownLoadButtonStatus.Downloading);
            _gDtailed.m_candownload.SetActive(status == YKVideoPlayPageData.YKDownLoadButtonStatus.CanDownload);
            _gDtailed.m_cannotdownload.SetActive(status == YKVideoPlayPageData.YKDownLoadButtonStatus.CanNotDownload);
            _gDtailed.m_downloadfinish.SetActive(status == YKVideoPlayPageData.YKDownLoadButtonStatus.DownloadFinish);
            _btnDownload.FreezeMenuButton(status != YKVideoPlayPageData.YKDownLoadButtonStatus.CanDownload);
            _uIGradient.SetEnable(status == YKVideoPlayPageData.YKDownLoadButtonStatus.CanDownload);
            _btnDownloadImage.SetEnable(status == YKVideoPlayPageData.YKDownLoadButtonStatus.CanDownload);
            if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.CanDownload)
            {
                _gDtailed.txt_downloadTextText.text = "下载";
            }
            else if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.Downloading)
            {
                _gDtailed.txt_downloadTextText.text = "下载中";
            }
            else if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.CanNotDownload)
            {
                _gDtailed.txt_downloadTextText.text = "不可下载";
            }
            else if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.DownloadFinish)
            {
                _gDtailed.txt_downloadTextText.text = "下载完成";
            }
            // With offset (-12, 0) and a default position of (300, 0), Downloading moves the like
            // row to (288, 0), CanDownload to (276, 0), and any other status back to (300, 0).
            if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.Downloading)
            {
                _likeRectTransform.anchoredPosition = _likeDefaultPos + (_likePosOffset);
            }
            else if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.CanDownload)
            {
                _likeRectTransform.anchoredPosition = _likeDefaultPos + (_likePosOffset * 2);
            }
            else
            {
                _likeRectTransform.anchoredPosition = _likeDefaultPos;
            }
        }

        #endregion

        /// <summary>
        /// The no-net overlay is hidden again by InitDetailSelection or by the retry button.
        /// </summary>
        private void DetailSelectNoNet(int arg)
        {
            _detailedSelection.m_no_net.SetActiveBetter(true);
        }

        /// <summary>
        /// Number of outstanding detail requests; the spinner is shown while the count is above
        /// zero.
        /// </summary>
        private int reqCountRef = 0;

        /// <summary>
        /// Example: two requests raise the count to 2; after the first response it is 1 and the
        /// spinner stays, after the second it is 0 and the spinner hides. Extra responses push the
        /// count below zero, and the spinner then stays hidden until requests bring it back above
        /// zero.
        /// </summary>
        private void DetailSelectReqCommon(int arg)
        {
            reqCountRef++;
            if (reqCountRef > 0)
            {
                _detailedSelection.m_loading.SetActiveBetter(true);
            }
        }

        private void DetailSelectResCommon(int arg)
        {
            reqCountRef--;
            if (reqCountRef <= 0)
            {
                _detailedSelection.m_loading.SetActiveBetter(false);
            }
        }

        /// <summary>
        /// Used on show and on retry to drop any pending count and hide the spinner immediately.
        /// </summary>
        private void ClearReqCountRef()
        {
            reqCountRef = 0;
            _detailedSelection.m_loading.SetActiveBetter(false);
        }

        #region Pos

        private Vector2 _likeDefaultPos = Vector2.zero;
        /// <summary>
        /// Moves the like row 12 units left for each step; CanDownload uses two steps.
        /// </summary>
        private Vector2 _likePosOffset = new Vector2(-12f, 0);

        #endregion

        #region ButtonAction

        /// <summary>
        /// Only what OnShow subscribed is removed; the download-complete listener and the retry
        /// callback stay registered.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();

            if (isOnShow)
            {
                EventMgr.InitDetailSelect -= InitDetailSelection;

                EventMgr.DetailSelectReqCommon -= DetailSelectReqCommon;
                EventMgr.DetailSelectResCommon -= DetailSelectResCommon;
                EventMgr.DetailSelectNoNet -= DetailSelectNoNet;
                EventMgr.DetailSelectNoData -= DetailSelectNoData;

                VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, VideoStart);
                _gDtailed.OnHide();
                _gSelectionComic.OnHide();
                _gSelectionTeleplay.OnHide();
                _gSelectionVariety.OnHide();
                isOnShow = false;
            }
        }

        /// <summary>
        /// Reacts only to the Start status of a video-info change. It follows the same album and
        /// video comparison as OnShow, but a same-video start changes nothing. A new album resets
        /// the page numbers and requests detail data without touching the download markers.
        /// </summary>
        private void VideoStart(object msg)
        {
            var eppyTuple = msg as Eppy.EppyTuple<brariVio.VideoInfoStatus, object>;
            if (eppyTuple != null && eppyTuple.Item1 == brariVio.VideoInfoStatus.Start)
            {
                if (_pageData.CurVideoWhereSourceType == VideoWhereSourceType.PeripheralVideo)
                {
                    return;
                }
                if (_currentDetailId == _pageData.GetDetailQpId)
                {
                    if (_currentPlatVideoId == _pageData.CurPlayVideoQpid)
                    {
                        //切换traiel时不进行列表radio更新
                    }
                    else
                    {
                        switch (_currentSelectionPage)
                        {
                            case 2:
                                _gSelectionVariety.SetData(_pageData);
                                break;
                            case 3:
                                _gSelectionComic.SetData(_pageData, true);
                                break;
                            case 4:
                                _gSelectionTeleplay.SetData(_pageData, true);
                                break;
                        }
                    }
                }
                else
                {

                    _currentSelectionPage = 0;
                    _currentPageType = 0;
                    _pageData.PrepareDetailData();

                }

                _currentDetailId = _pageData.GetDetailQpId;
                _currentPlatVideoId = _pageData.CurPlayVideoQpid;
                YKVideoPlayPageData pg = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                pg.GetVideoDownloadTasks();
            }
        }
        /// <summary>
        /// Returns before base.OnKill when the panel component is gone. Otherwise each surviving
        /// sub-panel is killed, the retry callback is removed, and all cached state is zeroed so
        /// that a recreated view reloads everything.
        /// </summary>
        public override void OnKill()
        {
            if (!_detailedSelection)
            {
                return;
            }
            base.OnKill();

            if (_gDtailed)
            {
                _gDtailed.OnKill();
            }
            if (_gSelectionComic)
            {
                _gSelectionComic.OnKill();
            }
            if (_gSelectionTeleplay)
            {
                _gSelectionTeleplay.OnKill();
            }
            if (_gSelectionVariety)
            {
                _gSelectionVariety.OnKill();
            }

            EventMgr.OnClickReTryCallBack -= OnClickReTryCallBack;

            _currentSelectionPage = 0;
            _currentPageType = 0;
            _currentDetailId = 0;
            _currentPlatVideoId = 0;
        }

        /// <summary>
        /// Handles the InitDetailSelect event: it hides the no-net overlay, reads the selection
        /// flag and page, chooses a page when none is set yet, fills the detail panel and the
        /// matching episode list, then sets up the tabs and shows the page.
        /// </summary>
        private void InitDetailSelection()
        {
            _detailedSelection.m_no_net.SetActiveBetter(false);
            _isHasSelect = _pageData.IsHasSelect;


            _currentSelectionPage = _pageData.SelectionPage;
            if (_currentPageType == 0)
            {
                // Example: with IsHasSelect true, SelectionPage 4 and no page chosen yet, the page
                // type becomes 4 and the teleplay list is shown; without a selection it becomes 1,
                // the detail page.
                _currentPageType = _isHasSelect ? _currentSelectionPage : 1;
            }

            _gDtailed.SetData(_pageData);

            switch (_currentSelectionPage)
            {
                case 2:
                    _gSelectionVariety.SetData(_pageData);
                    break;
                case 3:
                    // Initial fill passes false, whereas OnShow and VideoStart pass true when they
                    // update an album that is already loaded.
                    _gSelectionComic.SetData(_pageData, false);
                    break;
                case 4:
                    _gSelectionTeleplay.SetData(_pageData, false);
                    break;
            }

            InitRadioBtn();
            ChoosePage(_currentPageType);
            YKStatisticShow();
        }

        /// <summary>
        /// Does nothing if the selection page is already shown. Otherwise it records the page,
        /// swaps the panels, reports the click and switches the tabs' Interactable flags, leaving
        /// the active tab non-interactable.
        /// </summary>
        private void ShowSelection(object obj)
        {
            if (_currentPageType == _currentSelectionPage)
            {
                return;
            }

            _pageData.SetCurrentShowPage(_currentSelectionPage);
            ChoosePage(_currentSelectionPage);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                StatisticUtil.GetStatisticCurrentPlayVideoType,
                "detail",
                "tabEpisode",
                string.Empty);
            YKStatisticShow();

            _detailedSelection.ykbtn_radio_detailedYKButton.Interactable = true;
            _detailedSelection.ykbtn_radio_selectionYKButton.Interactable = false;
        }

        /// <summary>
        /// Mirror of ShowSelection for the detail page; it also clears the focus state on both
        /// tabs.
        /// </summary>
        private void ShowDetail(object obj)
        {
            if (_currentPageType == 1)
            {
                return;
            }

            _pageData.SetCurrentShowPage(1);
            ChoosePage(1);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                StatisticUtil.GetStatisticCurrentPlayVideoType,
                "episode",
                "tabDetail",
               string.Empty);
            YKStatisticShow();

            _detailedSelection.ykbtn_radio_detailedYKButton.IsFocus = false;
            _detailedSelection.ykbtn_radio_selectionYKButton.IsFocus = false;
            _detailedSelection.ykbtn_radio_detailedYKButton.Interactable = false;
            _detailedSelection.ykbtn_radio_selectionYKButton.Interactable = true;
        }

        #endregion

        #region Actions

        /// <summary>
        /// With a selection, both tabs are shown and the selection tab starts non-interactable, the
        /// same state ShowSelection leaves behind. Without one, only the detail-only button is
        /// shown.
        /// </summary>
        private void InitRadioBtn()
        {
            if (_isHasSelect)
            {
                _detailedSelection.ykbtn_radio_detailed.SetActiveBetter(true);
                _detailedSelection.ykbtn_radio_selection.SetActiveBetter(true);
                _detailedSelection.btn_radio_detailed_only.SetActiveBetter(false);
                _detailedSelection.ykbtn_radio_selectionYKButton.Interactable = false;
                _detailedSelection.ykbtn_radio_detailedYKButton.Interactable = true;
            }
            else
            {
                _detailedSelection.ykbtn_radio_detailed.SetActiveBetter(false);
                _detailedSelection.ykbtn_radio_selection.SetActiveBetter(false);
                _detailedSelection.btn_radio_detailed_only.SetActiveBetter(true);
            }
        }

        /// <summary>
        /// Exactly one sub-panel is active for values 1 to 4; any other value, such as 0, hides all
        /// four.
        /// </summary>
        private void ChoosePage(int pageType)
        {
            _currentPageType = pageType;
            _detailedSelection.m_detailed.gameObject.SetActiveBetter(pageType == 1);
            _detailedSelection.m_selection_comic.gameObject.SetActiveBetter(pageType == 3);
            _detailedSelection.m_selection_teleplay.gameObject.SetActiveBetter(pageType == 4);
            _detailedSelection.m_selection_variety.gameObject.SetActiveBetter(pageType == 2);
        }

        #endregion


        private void Clear()
        {
            ClearReqCountRef();
        }

        /// <summary>
        /// Retry: the spinner count is reset, the click is reported under "detail" when page type
        /// is 1 and "episode" otherwise, the overlay is hidden, and detail data is requested again.
        /// </summary>
        private void OnClickNoNet(object o)
        {
            Clear();
            string blockName = _currentPageType == 1 ? "detail" : "episode";
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                StatisticUtil.GetStatisticCurrentPlayVideoType,
                blockName,
                "retry",
                string.Empty);

            _detailedSelection.m_no_net.SetActiveBetter(false);
            _pageData.PrepareDetailData();
        }
    }
}
