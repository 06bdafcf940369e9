/*
 * Controls the download detail view. On create it caches the selection components, the radio
 * buttons and the two definition panels and wires their handlers. On show or back it resets the
 * loading and guide state, subscribes to the download detail events once for each visible period,
 * and asks the download data to prepare the detail and definition data. The definition callback
 * then fills the episode panel for albums or the movie panel otherwise. A counter of outstanding
 * detail requests drives the loading object, and OnHide removes what was subscribed while shown
 * and clears the callback.
 */
using UnityEngine;
using VRStandardAssets.Menu;
using LibDordatorPlayerTypes;

namespace ValleTra.YKUI
{
    //视频下载详情控制
    public class YKVideoDetailDownLoadViewCtrl : YKBaseView
    {
        /// <summary>
        /// Copied from the download data in InitDetailSelection; decides which branch
        /// OnClickDownLoad opens.
        /// </summary>
        private bool _isHasSelect;
        private YKVideoDownloadData _pageData;

        /// <summary>
        /// Selection page type from the download data; it decides which selection component
        /// receives data and is shown.
        /// </summary>
        private int _currentSelectionPage;
        /// <summary>
        /// Equal to the selection page when there is a selection and DETAIL otherwise; set back to
        /// 0 on hide.
        /// </summary>
        private int _currentPageType;

        private GDetailedSelectionDownLoad _detailedSelection;
        private GSelectionComicDownload _gSelectionComic;
        private GSelectionVarietyDownload _gSelectionVariety;
        private GSelectionTeleplayDownload _gSelectionTeleplay;
        private RadioButton3D _detailRadioButton;
        private RadioButton3D _selectRadioButton;
        private RadioButton3D _detailOnlyRadioButton;
        private VRStandardAssets.Menu.MenuButton _btnNoNet;
        private VRStandardAssets.Menu.MenuButton _btnTryDownLoad;
        
        
        VRStandardAssets.Menu.MenuButton _btnCloseDefination;
        private YKVideoDefinationPanel m_MovieDefinationPanel;
        private YKVideoEpisodeDefinationPanel m_AlbumDefinePanel;

        public override string AbName
        {
            get
            {
                return YKVideoDetailDownloadConfig.AbName;
            }
        }

        public override string AssetName
        {
            get
            {
                return YKVideoDetailDownloadConfig.AssetName;
            }
        }

        /// <summary>
        /// True from the first OnShow until OnHide. It keeps repeated shows or backs from adding
        /// the event handlers twice, and lets OnHide remove only what was added.
        /// </summary>
        private bool isOnShow = false;

        public override void OnCreate()
        {
            // Every component below is read from the GDetailedSelectionDownLoad on the view root,
            // so that lookup has to come first.
            OnCreateWithUIAlign();
            _pageData = Singleton<YKVideoDownloadData>.Ins;

            _detailedSelection = viewTransform.GetComponent<GDetailedSelectionDownLoad>();
            _detailRadioButton = _detailedSelection.btn_radio_detailed.GetComponent<RadioButton3D>();
            _selectRadioButton = _detailedSelection.btn_radio_selection.GetComponent<RadioButton3D>();
            _detailOnlyRadioButton = _detailedSelection.btn_radio_detailed_only.GetComponent<RadioButton3D>();
            
            _btnNoNet = _detailedSelection.btn_no_net.GetComponent<VRStandardAssets.Menu.MenuButton>();
            _gSelectionComic = _detailedSelection.m_selection_comic;
            _gSelectionVariety = _detailedSelection.m_selection_variety;
            _gSelectionTeleplay = _detailedSelection.m_selection_teleplay;

            _detailRadioButton.OnValueChanged = ShowDetail;
            _selectRadioButton.OnValueChanged = ShowSelection;
            _btnNoNet.SetOnSelected(null,OnClickNoNet);
            _detailedSelection.btn_no_net.SetActiveBetter(false);
            _gSelectionComic.OnInit();
            _gSelectionVariety.OnInit();
            _gSelectionTeleplay.OnInit();
            _gSelectionComic.gameObject.SetActiveBetter(true);
            _gSelectionVariety.gameObject.SetActiveBetter(true);
            _gSelectionTeleplay.gameObject.SetActiveBetter(true);
            _detailedSelection.m_no_net.SetActiveBetter(false);
            _detailOnlyRadioButton.SetBtnEnable(false);


            _btnCloseDefination = _detailedSelection.m_definationandepisodeCloseBg.GetComponent<VRStandardAssets.Menu.MenuButton>();
            _btnCloseDefination.SetOnSelected(null, OnClickCloseDefination);


            // The popout is added to the close background before the background is hidden; it
            // stays hidden until ShowCloseButton(true).
            YKViewHelper.AddMenuItemPopoutComponent(_detailedSelection.m_definationandepisodeCloseBg, 0.1f);

            _detailedSelection.m_definationandepisodeCloseBg.SetActive(false);


            m_MovieDefinationPanel = _detailedSelection.m_definitionmoviePanel.GetComponent<YKVideoDefinationPanel>();
            m_AlbumDefinePanel = _detailedSelection.m_definitionepisodePanel.GetComponent<YKVideoEpisodeDefinationPanel>();

            VRStandardAssets.Menu.MenuButton btn = _detailedSelection.m_SelectionGuide.transform.Find("SelectionGuideBgBtn").GetComponent<VRStandardAssets.Menu.MenuButton>();
            btn.SetOnSelected(null, OnClickKnowToCloseGuide);

            // Removed before being added so the handler is not registered a second time.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoNeedRefreshUIPosition, OnDORDATORVideoNeedRefreshUIPosition);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoNeedRefreshUIPosition, OnDORDATORVideoNeedRefreshUIPosition);

            // Subscribed for the life of the view and removed in OnKill; the handler reports only
            // while isOnShow is set.
            EventMgr.ShowDownLoadBlock += ShowDownLoadBlock;
        }

        private void ShowDownLoadBlock()
        {
            // Reports the download block as shown only while the view is visible.
            if (isOnShow)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("download");
            }
        }
        
        void OnDORDATORVideoNeedRefreshUIPosition(object msg)
        {
            RefreshPosition();
        }

        void OnClickDownLoad(object obj)
        {
            // With a selection, opens the selection page and the episode definition panel; without
            // one, sets the page to NONE and opens the movie definition panel. Both branches show
            // the close background.
            if (_isHasSelect)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownload, "Click to try download album");
                ShowSelection(true);
                ShowCloseButton(true);
                _detailedSelection.m_definitionepisodePanel.SetActive(true);
            }
            else
            {
                ShowDetail(false);
                ShowCloseButton(true);
                _detailedSelection.m_definitionmoviePanel.SetActive(true);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownload, "Click to try download single movie");
            }
        }
        void OnHoverDownLoad(object obj)
        {

        }
        void OnHoverOutDownLoad(object obj)
        {

        }

        public bool InDefinationGuideNow()
        {
            // True only when the guide object exists and is itself active; a null component gives
            // false.
            if (null != _detailedSelection && null != _detailedSelection.m_SelectionGuide)
            {
                if (_detailedSelection.m_SelectionGuide.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }

        //关闭清晰度面板的逻辑，按引导框是否显示分别统计
        void OnClickCloseDefination(object obj)
        {
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ClickDetailDownloadBtnClose, null);
            // The shutdown click counts as a control click normally, and as a list click while the
            // guide is showing.
            if (!_detailedSelection.m_SelectionGuide.activeSelf)
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().
                    ClickDownloadControl(YKVideoPlayStatistic.DownLoadRseat.shutdown);
            }
            else
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().
                    ClickDownloadDList(YKVideoPlayStatistic.DownLoadRseat.shutdown);
            }
        }

        //关闭引导框的逻辑,点击关闭逻辑
        void OnClickKnowToCloseGuide(object obj)
        {
            // Closing the guide sends the same close message as the close background and records
            // an ok click on the list.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ClickDetailDownloadBtnClose, null);

            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
                StatisticUtil.GetStatisticCurrentPlayVideoType, "showDList", "ok");
        }

        void ShowCloseButton(bool show)
        {
            _detailedSelection.m_definationandepisodeCloseBg.SetActive(show);
        }

        //上次的位置是存储在页面数据上。
        private void OnShow()
        {
            // Runs on both OnShow and OnBack. It realigns the rotation, registers the
            // first-success guide listener again, zeroes the loading counter, hides both
            // definition panels and the guide, and installs the definition callback before
            // PrepareDefination.
            RefreshPosition();
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ShowDownloadFirstSucGuide, OnShowDownloadFirstSucGuide);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ShowDownloadFirstSucGuide, OnShowDownloadFirstSucGuide);

            ClearReqCountRef();

            if (!isOnShow)
            {
                _gSelectionComic.OnShow();
                _gSelectionVariety.OnShow();
                _gSelectionTeleplay.OnShow();
                
                EventMgr.DownloadInitDetailSelect += InitDetailSelection;
                EventMgr.DownloadDetailSelectReqCommon += DetailSelectReqCommon;
                EventMgr.DownloadDetailSelectResCommon += DetailSelectResCommon;
                EventMgr.DownloadDetailSelectNoNet += DetailSelectNoNet;
                isOnShow = true;
            }

            m_MovieDefinationPanel.Hide();
            m_AlbumDefinePanel.Hide();

            _pageData.PrepareDetailData();
            // Set before PrepareDefination so the definition result reaches this view; OnHide
            // clears it.
            YKVideoDownLoadEvent.DownloadDefinationCallBack = OnDownloadDefinationCallBack;
            _detailedSelection.m_no_net.SetActiveBetter(false);
            _pageData.PrepareDefination();
            _detailedSelection.m_SelectionGuide.SetActive(false);
        }

        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
            OnShow();
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("download");
        }

        public override void OnBack()
        {
            base.OnBack();
            OnShow();
        }

        public void RefreshPosition()
        {
            // Copies the console plane rotation from the play page data onto the view, and does
            // nothing if either one is missing.
            YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            if (pageData != null && viewTransform != null)
            {
                viewTransform.rotation = pageData.CurConsolePlaneRotation;
            }
        }

        private void OnShowDownloadFirstSucGuide(object param)
        {
            // Switches the view to the guide: the close background is on, the detail page is set
            // to NONE and both definition panels are hidden.
            ShowCloseButton(true);
             ShowDetail(false);
             ShowSelection(false);
            _detailedSelection.m_definitionmoviePanel.SetActive(false);
            _detailedSelection.m_definitionepisodePanel.SetActive(false);
            _detailedSelection.m_SelectionGuide.SetActive(true);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("showDList");
            
        }

        //返回的码率信息是最初选中的清晰度，在这里进入两个面板的处理逻辑中。
        void OnDownloadDefinationCallBack(IBitStreamDownLoad bitstreamData, bool success)
        {
            // Stops the loading animation and shows the close background whatever the result; the
            // no-network object appears only on failure.
            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
            ShowCloseButton(true);
            _detailedSelection.m_no_net.SetActiveBetter(!success);
            if (success)
            {
                // For albums, the passed bitstream data is replaced by a predefined album list
                // built from the panorama, 3D and sport flags. That list also updates the
                // manager's stream and audio lists before the episode panel reads it. Movies use
                // the data as passed, and isMovie is true only for the movie panel.
                bool isAlbum = _pageData.IsAlbumVideo();
                if (isAlbum)
                {
                    DordatorLog.LogInfo("[download]:", " OnDownloadDefinationCallBack success");
                    bitstreamData = YKVideoDownloadManager.Ins.GetPreDefinedAlbumDownloadBitstreamList(
                        _pageData.PageData.IsPanorama,
                        _pageData.PageData.Is3DVideo,
                        _pageData.PageData.IsSportVideoNow);
                    YKVideoDownloadManager.Ins.UpdateVideoStreamAndAudioList(bitstreamData);

                    m_AlbumDefinePanel.SetBitStreamData(bitstreamData
                        , _pageData.CurPlayerStream
                        , _pageData.CurPlayerStreamCodecType
                        , false, _pageData.PageData.IsPanorama
                        , _pageData.PageData.Is3DVideo
                        , _pageData.PageData.IsLive
                        , _pageData.GetCurPlayerStreamVip);
                    m_AlbumDefinePanel.Show();
                    m_AlbumDefinePanel.Expand(false);
                }
                else
                {
                    m_MovieDefinationPanel.SetBitStreamData(bitstreamData
                        , _pageData.CurPlayerStream
                        , _pageData.CurPlayerStreamCodecType
                        , true, _pageData.PageData.IsPanorama
                        , _pageData.PageData.Is3DVideo
                        , _pageData.PageData.IsLive
                        , _pageData.GetCurPlayerStreamVip);
                    m_MovieDefinationPanel.Show();
                }

            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore,
                    "Fatal Error OnDownloadDefinationCallBack() Fail");
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "OnDownloadDefinationCallBack() called success=" + success);
        }

        private void DetailSelectNoNet(int arg)
        {
            _detailedSelection.m_no_net.SetActiveBetter(true);
        }

        private int reqCountRef = 0;
        /// <summary>
        /// Each request raises the counter and shows the loading object; each response lowers it
        /// and hides the object once it reaches zero or below. Example: two requests then one
        /// response leave the count at 1 and loading still visible.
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

        private void ClearReqCountRef()
        {
            // Used on every show and by the no-network button, so counts left over from earlier
            // requests don't keep loading visible.
            reqCountRef = 0;
            _detailedSelection.m_loading.SetActiveBetter(false);
        }

        public override void OnHide()
        {
            // Always removes the guide listener, but removes the event handlers and resets the
            // selection components and page state only if OnShow added them.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ShowDownloadFirstSucGuide, OnShowDownloadFirstSucGuide);
            base.OnHide();

            if (isOnShow)
            {
                EventMgr.DownloadInitDetailSelect -= InitDetailSelection;
                EventMgr.DownloadDetailSelectReqCommon -= DetailSelectReqCommon;
                EventMgr.DownloadDetailSelectResCommon -= DetailSelectResCommon;
                EventMgr.DownloadDetailSelectNoNet -= DetailSelectNoNet;
                _gSelectionComic.OnHide();
                _gSelectionTeleplay.OnHide();
                _gSelectionVariety.OnHide();
                isOnShow = false;
                _currentSelectionPage = 0;
                _currentPageType = 0;
                // Selection components are left active after hide, as after creation; ChoosePage
                // decides which one is visible the next time it runs.
                _gSelectionComic.gameObject.SetActiveBetter(true);
                _gSelectionTeleplay.gameObject.SetActiveBetter(true);
                _gSelectionVariety.gameObject.SetActiveBetter(true);
            }
            YKVideoDownLoadEvent.DownloadDefinationCallBack = null;
        }

        public override void OnKill()
        {
            // Releases the selection components and the block event subscription made in OnCreate.
            base.OnKill();
            _gSelectionComic.OnKill();
            _gSelectionTeleplay.OnKill();
            _gSelectionVariety.OnKill();
            EventMgr.ShowDownLoadBlock -= ShowDownLoadBlock;
        }

        private void InitDetailSelection()
        {
            // Runs on DownloadInitDetailSelect. It gives the download data to the component
            // matching the selection page and enables only the detail-only radio button. It then
            // shows that page for albums, or hides all three pages otherwise.
            _detailedSelection.m_no_net.SetActiveBetter(false);
            _isHasSelect = _pageData.IsHasSelect;
            _currentSelectionPage = _pageData.SelectionPage;
            // Example: with no selection this becomes DETAIL even when the selection page is
            // COMIC.
            _currentPageType = _isHasSelect ? _currentSelectionPage : (int)SelectionType.DETAIL;
            switch ((SelectionType)_currentSelectionPage)
            {
                case SelectionType.VARIETY:
                    _gSelectionVariety.SetData(_pageData);
                    break;
                case SelectionType.COMIC:
                    _gSelectionComic.SetData(_pageData);
                    break;
                case SelectionType.TELEPLAY:
                    _gSelectionTeleplay.SetData(_pageData);
                    break;
                default:
                    break;
            }
            
            InitRadioBtn();
            if (_pageData.IsAlbumVideo())
            {
                ChoosePage(_currentSelectionPage);
            }
            else
            {
                ChoosePage((int)SelectionType.NONE);
            }
        }

        private void ShowSelection(bool obj)
        {

            if (obj)
            {
                _pageData.SetCurrentShowPage(_currentSelectionPage);
                ChoosePage(_currentSelectionPage);
            }
        }

        private void ShowDetail(bool obj)
        {
            // Both branches store the page on the download data; false stores NONE, which hides
            // all three selection components.
            if (obj)
            {
                _pageData.SetCurrentShowPage((int)SelectionType.DETAIL);
                ChoosePage((int)SelectionType.DETAIL);
            }
            else
            {
                _pageData.SetCurrentShowPage((int)SelectionType.NONE);
                ChoosePage((int)SelectionType.NONE);
            }
        }

        //决定按钮在何种情况下允许点击
        private void InitRadioBtn()
        {
            // Only the detail-only button is clickable; the detail and selection radio buttons are
            // disabled regardless of the data.
            _detailRadioButton.SetBtnEnable(false);
            _selectRadioButton.SetBtnEnable(false);
            _detailOnlyRadioButton.SetBtnEnable(true);
        }

        private void ChoosePage(int pageType)
        {
            // Activates only the component whose type equals pageType; DETAIL, NONE and any other
            // value hide all three.
            _detailedSelection.m_selection_comic.gameObject.SetActiveBetter((int)SelectionType.COMIC == pageType);
            _detailedSelection.m_selection_teleplay.gameObject.SetActiveBetter((int)SelectionType.TELEPLAY == pageType);
            _detailedSelection.m_selection_variety.gameObject.SetActiveBetter((int)SelectionType.VARIETY == pageType);
        }

        private void Clear()
        {
            ClearReqCountRef();
        }

        private void OnClickNoNet(object o)
        {
            Clear();
        }
    }

}
