/*
 * Builds the download definition buttons from the download manager's current stream list, and also
 * runs a separate VIP-gated toggle whose state is stored on the video play page data.
 * SetBitStreamData reuses the radio buttons already under the panel, hiding the extra ones or
 * cloning the first one until there is one per stream. It then wires each button's selection gate
 * and value callback. Choosing a button makes that stream the download manager's selected item,
 * starts a download and registers for DownloadStatusChangeForUI; that handler removes itself and
 * broadcasts either the first-success guide or the close message. OnOver and OnOut switch the
 * toggle's four state objects according to IsSelect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using LibDordatorPlayerTypes;
using brariVio;
using AppCtrlType = brariVio.VideoStream.AppCtrlType;
using Passport;

namespace ValleTra.YKUI
{
    // 下载详情中的清晰度面板
    public class YKVideoDefinationPanel : MonoBehaviour
    {
        /// <summary>
        /// Pairs one stream entry with the radio button that shows it and with the display name
        /// copied from that stream.
        /// </summary>
        public class YKBitStreamItemUIData
        {
            public VideoStreamData mBitData;
            public DownLoadDefinationRadioBtn mButton;
            public string mName;
        }

        public GameObject mPrefab;
        public VerticalLayoutGroup mVerticleLayoutGroup;
        /// <summary>
        /// Rebuilt on each SetBitStreamData call, with entry i built from streamList[i], so the
        /// button callbacks can find their stream through a captured index.
        /// </summary>
        protected List<YKBitStreamItemUIData> mUIDatas = new List<YKBitStreamItemUIData>();
        /// <summary>
        /// Buttons in use: the panel's children, then trimmed from the front or extended with
        /// clones until there is one per stream.
        /// </summary>
        protected List<DownLoadDefinationRadioBtn> mMenuButtons = new List<DownLoadDefinationRadioBtn>();
        /// <summary>
        /// Looked up from the data manager on the first read and cached in _pageData; if the lookup
        /// or the cast gives null, the next read tries again.
        /// </summary>
        public YKVideoPlayPageData PageData
        {
            get
            {
                if (null == _pageData)
                {
                    _pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                }
                return _pageData;
            }
        }

        /// <summary>
        /// Reads and writes the stored toggle state on the page data; the setter also redraws the
        /// toggle through OnOut so the visuals follow the stored value.
        /// </summary>
        public bool IsSelect
        {
            get
            {
                return PageData.GetLocalDownloadDolbyEnabledStatus;
            }
            set
            {
                PageData.SaveLocalDownloadDolbyEnabledStatus(value);
                OnOut(null);
            }
        }
        /// <summary>
        /// Set while a cashier opened by OnPointerClick is pending, so further clicks return early
        /// instead of opening it again; OnCloseVipLoginCallback clears it.
        /// </summary>
        protected bool isOpenVipCashier = false;
        public MenuButton _menuButton;
        protected GameObject _menuButtonGameObject;
        public GameObject normal;
        public GameObject normalFocused;
        public GameObject seletct;
        public GameObject seletctFocused;
        public Image DobiVipiImage;
        void Awake()
        {
            // Cached so SetBitStreamData can show or hide the toggle button directly.
            _menuButtonGameObject = _menuButton.gameObject;
        }

        public virtual void Show()
        {
            gameObject.SetActiveBetter(true);
        }
        public virtual void Hide()
        {
            gameObject.SetActiveBetter(false);
        }


        protected virtual void OnEnable()
        {

        }

        protected virtual void OnDisable()
        {
            // Removes the download status listener in case the panel is disabled before
            // OnDownloadStatusChangeForUI has run and removed it.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DownloadStatusChangeForUI, OnDownloadStatusChangeForUI);
        }

        private YKVideoPlayPageData _pageData = null;
        /// <summary>
        /// The buttons are built from YKVideoDownloadManager.Ins.CurVideoStreamListData;
        /// defaultPlayerStream chooses the preselected entry and isMovie chooses which statistic
        /// each click reports.
        /// </summary>
        public virtual void SetBitStreamData(IBitStreamDownLoad bitDatasss, uint defaultPlayerStream, brariVio.VideoStream.CodecType currentCodecType, bool isMovie, bool isPanorama
            , bool is3d, bool isLive, bool defaultIsVip)
        {
            // The toggle button appears only when the page data allows it; its three handlers are
            // bound again on each call, and OnOut(null) draws its current state.
            _menuButtonGameObject.SetActiveBetter(PageData.IfShowDownloadDolbySwitchButton);
            _menuButton.SetOnSelected(null, OnPointerClick);
            _menuButton.SetOnOut(null, OnOut);
            _menuButton.SetOnOver(null, OnOver);
            ViewUtil.SetVipConner(PageData.IsSportVideoNow ? AppCtrlType.SportVip : AppCtrlType.VRVip, DobiVipiImage);
            OnOut(null);

            mUIDatas.Clear();
            // Passing true includes inactive children, so buttons hidden by an earlier call are
            // found and reused.
            DownLoadDefinationRadioBtn[] childBtns = GetComponentsInChildren<DownLoadDefinationRadioBtn>(true);
            List<VideoStreamData> streamList = YKVideoDownloadManager.Ins.CurVideoStreamListData;

            int realCount = streamList.Count;
            // Example: 5 streams and 3 child buttons give diffcount 2, so two clones are added; 2
            // streams and 3 buttons give -1, so one button is hidden and removed from the front of
            // the list.
            int diffcount = realCount - childBtns.Length;

            mMenuButtons.Clear();
            mMenuButtons.AddRange(childBtns);
            if (diffcount < 0)
            {
                diffcount = Mathf.Abs(diffcount);
                for (int i = 0; i < diffcount; i++)
                {
                    mMenuButtons[0].gameObject.SetActive(false);
                    mMenuButtons.RemoveAt(0);
                }
            }
            else
            {
                for (int i = 0; i < diffcount; i++)
                {
                    // The first child is the template, so the panel needs at least one
                    // DownLoadDefinationRadioBtn child whenever there are more streams than
                    // buttons; clones go under the layout group so it positions them.
                    GameObject clonedObj = Instantiate(childBtns[0].gameObject, mVerticleLayoutGroup.transform);
                    clonedObj.SetActive(true);
                    DownLoadDefinationRadioBtn btn = clonedObj.GetComponent<DownLoadDefinationRadioBtn>();
                    btn.UseSelectionFreeze = false;
                    mMenuButtons.Add(btn);
                }
            }
            // Stays null unless a stream's mDefinition equals defaultPlayerStream; in that case
            // the first stream is used as the fallback below.
            VideoStreamData standDefData = null;
            for (int index = 0; index < realCount; index++)
            {
                // Copied so each lambda captures its own index rather than the shared loop
                // variable.
                int curIndex = index;
                mMenuButtons[index].gameObject.SetActive(true);
                YKBitStreamItemUIData dt = new YKBitStreamItemUIData();
                dt.mButton = mMenuButtons[index];
                dt.mBitData = streamList[index];
                dt.mName = streamList[index].mShowName;
                mUIDatas.Add(dt);
                if (streamList[index].mDefinition == (int)defaultPlayerStream)
                {
                    standDefData = streamList[index];
                    OnChangeDefinationName(mUIDatas[curIndex].mName);
                }
                DownLoadDefinationRadioBtn downloadBtn = mUIDatas[index].mButton;
                mUIDatas[index].mButton.SetTitle(dt.mName);
                // When displayEightStr is off, entries whose name contains 6K or 8K get a suffix
                // on their title and are made non-interactable; when it is on, Interactable is not
                // touched here.
                if (!PosterTextAndSizeUtils.displayEightStr)
                {
                    if (dt.mName.Contains("6K") || dt.mName.Contains("8K"))
                    {
                        mUIDatas[index].mButton.SetTitle($"{dt.mName}(暂不支持)");
                        downloadBtn.Interactable = false;
                    }
                    else
                    {
                        downloadBtn.Interactable = true;
                    }
                }
                
                mUIDatas[index].mButton.VipTip.SetActiveBetter(streamList[index].mIsVip);
                ViewUtil.SetVipConner(PageData.IsSportVideoNow ? AppCtrlType.SportVip : AppCtrlType.VRVip, mUIDatas[index].mButton.VipTip.GetComponent<Image>());
                // Read once per entry while the panel is built, so the VIP gate uses these values
                // as they were then; IsLogin and IsVip are read at click time.
                bool hasAuthen = PageData.HasSwitchBitStreamAuthen;
                bool isPayVideo = PageData.IsNeedAuthVideo;
                

                // VIP streams gate selection: the click is always reported to statistics, and
                // selection is then allowed for a logged-in VIP, or for a logged-in user with
                // bitstream authorization on a video that needs authorization; anyone else gets
                // the cashier and the selection is refused.
                if (streamList[index].mIsVip)
                {
                    downloadBtn.canSelectDelegate = () =>
                    {
                        if (isMovie)
                        {
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                                        StatisticUtil.GetStatisticCurrentPlayVideoType, "download", "download");
                        }
                        else
                        {
                            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadControl(
                                        YKVideoPlayStatistic.DownLoadRseat.clarifySelected);
                        }
                        if ((IsLogin && IsVip) || (IsLogin && hasAuthen && isPayVideo))
                        {
                            return true;
                        }
                        else
                        {
                            // On payment the callback clicks the same button again, which runs
                            // this gate a second time; cancel does nothing.
                            CashierAgent.instance.OpenVipCashier(PageData.IsSportVideoNow ? CashierType.SPORT_VIP_CASHIER : CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_DOWNLOAD_BITSTREAM, (btn) =>
                            {
                                if ((ECashierStep)btn == ECashierStep.VIP_CANCEL)
                                {
                                    return;
                                }
                                else if ((ECashierStep)btn == ECashierStep.VIP_PAID)
                                {
                                    // 开通成功后直接下载
                                    downloadBtn.OnPointerClick(null);
                                }
                            });
                            return false;
                        }
                    };
                }
                else
                {
                    // Non-VIP streams only report the click and always allow selection.
                    downloadBtn.canSelectDelegate = () =>
                    {
                        if (isMovie)
                        {
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                                        StatisticUtil.GetStatisticCurrentPlayVideoType, "download", "download");
                        }
                        else
                        {
                            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadControl(
                                        YKVideoPlayStatistic.DownLoadRseat.clarifySelected);
                        }
                        return true;
                    };
                }
                downloadBtn.isChecked = false;
                // When the button becomes checked, the stream found through the captured index
                // becomes the manager's selected stream, the download starts and the name goes to
                // OnChangeDefinationName; unchecking does nothing.
                downloadBtn.OnValueChanged = (b) =>
                {
                    if (b)
                    {
                        YKVideoDownloadManager.Ins.SetCurSelectedStreamItemData(mUIDatas[curIndex].mBitData);
                        OnChangeDefinationToDownLoad(mUIDatas[curIndex]);
                        OnChangeDefinationName(mUIDatas[curIndex].mName);
                    }
                };
            }

            // If no stream matched defaultPlayerStream, the first stream becomes the default; only
            // an empty list leaves it null and logs an error.
            if (null == standDefData && streamList.Count > 0)
            {
                standDefData = streamList[0];
            }

            if (null == standDefData)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoDownload, "YKVideoDefinationPanel::SetBitStreamData Fatal Error Can't find defination in current video list defalutPlayerStream=" + defaultPlayerStream);
            }
            else
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownload, string.Format("YKVideoDefinationPanel::SetBitStreamData Find Defalut Stream={0}", defaultPlayerStream));
                // The default is stored in the manager without checking any button and without
                // starting a download.
                YKVideoDownloadManager.Ins.SetCurSelectedStreamItemData(standDefData);
                OnChangeDefinationName(standDefData.mShowName);
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownload, "YKVideoDefinationPanel::SetBitStreamData Panel RealCount=" + realCount);
        }

        protected virtual void OnDownloadStatusChangeForUI(object obj)
        {
            // Removes itself first, so it handles one status change per registration. It then
            // sends the first-success guide message when IsFirstDownloadSuc is set, or the close
            // message otherwise.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DownloadStatusChangeForUI, OnDownloadStatusChangeForUI);
            if (YKVideoDownloadManager.Ins.IsFirstDownloadSuc)
            {
                YKVideoDownloadManager.Ins.IsFirstDownloadSuc = true;
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ShowDownloadFirstSucGuide, null);
            }
            else
            {
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ClickDetailDownloadBtnClose, null);
            }
        }

        // 点击清晰度切换码率或者切下载的逻辑
        protected virtual void OnChangeDefinationToDownLoad(YKBitStreamItemUIData uidata)
        {
            // Every album field is passed empty, score and price are passed as zero, and the first
            // argument is 0.
            string strAlbumId = string.Empty;
            string strDownLoadAlbumBigPic = string.Empty;
            string strTvId = string.Empty;
            string strShowName = string.Empty;
            string strVideoName = string.Empty;
            float fScore = 0;
            float fPrice = 0;

            YKVideoDownloadManager.Ins.TryDownloadVideoFormVideoPlayPage(0, strAlbumId, strDownLoadAlbumBigPic, strTvId, strShowName, strVideoName, fScore, fPrice);
            // Registered after each download request and removed by OnDownloadStatusChangeForUI or
            // OnDisable.
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DownloadStatusChangeForUI, OnDownloadStatusChangeForUI);
        }

        /// <summary>
        /// Empty hook for subclasses that show the chosen definition name; it is called for a
        /// matched default, for the fallback default and for each user choice.
        /// </summary>
        protected virtual void OnChangeDefinationName(string definationName)
        {
        }

        public bool IsVip
        {
            get
            {
                // Uses sport VIP status while a sport video is playing, and regular VIP status
                // otherwise.
                if (PageData.IsSportVideoNow)
                {
                    return PassportUtil.IsSportVipUser();
                }
                else
                {
                    return PassportUtil.IsVipUser();
                }
               
            }
        }
        public bool IsLogin
        {
            get
            {
                return VRServiceManager.GetLoginService().IsLogin();
            }
        }

        public void OnPointerClick(object arg)
        {
            // The off or on statistic is chosen from the state before any change. A logged-in VIP
            // flips IsSelect; anyone else gets one cashier at a time, and for them the toggle
            // changes only in OnCloseVipLoginCallback.
            if (IsSelect)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                    StatisticUtil.GetStatisticCurrentPlayVideoType, "download", "dolby_switch_off");
            }
            else
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                    StatisticUtil.GetStatisticCurrentPlayVideoType, "download", "dolby_switch_on");
            }
            if (IsVip && IsLogin)
            {
                IsSelect = !IsSelect;
                OnOut(null);
            }
            else
            {
                if (isOpenVipCashier)
                {
                    return;
                }

                isOpenVipCashier = true;
                CashierAgent.instance.OpenVipCashier(PageData.IsSportVideoNow ? CashierType.SPORT_VIP_CASHIER : CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_DOWNLOAD_DOLBY, OnCloseVipLoginCallback);
            }
        }

        void OnCloseVipLoginCallback(object obj)
        {
            // Clears the pending flag whatever the outcome. Both a payment and a login switch the
            // toggle on without checking VIP status again; cancel and any other step leave it as
            // it was.
            isOpenVipCashier = false;
            ECashierStep step = (ECashierStep)obj;
            if (step == ECashierStep.VIP_CANCEL)
                return;
            else if (step == ECashierStep.VIP_PAID)
            {
                IsSelect = true;
                OnOut(null);
            }
            else if (step == ECashierStep.VIP_LOGIN)
            {
                IsSelect = true;
                OnOut(null);
            }
        }

        public void OnOver(object arg)
        {
            // Hover shows the focused variant of the current state and OnOut shows the unfocused
            // one; after either call exactly one of the four objects is active.
            if (IsSelect)
            {
                normal.SetActiveBetter(false);
                normalFocused.SetActiveBetter(false);
                seletct.SetActiveBetter(false);
                seletctFocused.SetActiveBetter(true);
            }
            else
            {
                normal.SetActiveBetter(false);
                normalFocused.SetActiveBetter(true);
                seletct.SetActiveBetter(false);
                seletctFocused.SetActiveBetter(false);
            }
        }
        public void OnOut(object arg)
        {
            if (IsSelect)
            {
                normal.SetActiveBetter(false);
                normalFocused.SetActiveBetter(false);
                seletct.SetActiveBetter(true);
                seletctFocused.SetActiveBetter(false);
            }
            else
            {
                normal.SetActiveBetter(true);
                normalFocused.SetActiveBetter(false);
                seletct.SetActiveBetter(false);
                seletctFocused.SetActiveBetter(false);
            }
        }
    }
}
