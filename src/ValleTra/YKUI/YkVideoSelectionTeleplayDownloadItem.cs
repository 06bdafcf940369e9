/*
 * Renders one row of the teleplay-style episode download list, which shows only the episode number
 * and a corner badge. RefreshItemData binds a PsEpisodeSquare and calls SetData, which registers
 * message receivers, fills the row and calls RefreshDownloadStatus. That method asks the play page
 * data for the episode's download state, sets the icon and enables or freezes clicks from it. An
 * enabled row starts a download on click and broadcasts ClickEpisodeTryDownload; hover switches
 * the number and background between normal and focused colours.
 */
using UnityEngine;
using VRStandardAssets.Menu;
using UnityEngine.UI;
using System;
using ValleTra.YKUI;

namespace ValleTra.YKUI
{
    public class YkVideoSelectionTeleplayDownloadItem : YKLoopScrollRectFrameWork.YKLoopBaseItem
    {
        private GSelectionDownloadTeleplayItem _item;
        private UnityEngine.GameObject _thisGameObject;
        private PsEpisodeSquare _data;
        private MenuItemPopout _popOut;
        private UnityEngine.UI.Image _bg;
        private YKVideoPlayPageData _pageData;
        /// <summary>
        /// Set by each RefreshDownloadStatus; false blocks OnClickItem and is the value until the
        /// first refresh.
        /// </summary>
        private bool mEnableCollider;
        private Image mDownloadImage;
        /// <summary>
        /// Looked up lazily and cached; a null result is looked up again on the next access.
        /// </summary>
        YKVideoPlayPageData PageData
        {
            get
            {
                if (_pageData == null)
                {
                    _pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                }
                return _pageData;
            }
        }

        /// <summary>
        /// Unregisters the receivers added in SetData so no messages reach a destroyed row.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnRegisterDownloadTaskCompleteChanged();

        }

        void RefreshDownloadStatus(System.Object obj)
        {
            RefreshDownloadStatus();
        }

        /// <summary>
        /// The popout scales by 0.05 at speed 40 and neither moves the row nor resizes its
        /// collider.
        /// </summary>
        protected override void OnAwake()
        {
            _thisGameObject = this.gameObject;
            _item = _thisGameObject.GetComponent<GSelectionDownloadTeleplayItem>();
            _bg = _item.m_bg.GetComponent<UnityEngine.UI.Image>();
            _popOut = _thisGameObject.GetNullAddComponent<MenuItemPopout>();
            _popOut.Scale = 0.05f;
            _popOut.ScaleSpeed = 40;
            _popOut.ResizeCollider = false;
            _popOut.ChangePosition = false;
            _popOut.PopoutDistence = Vector3.zero;
        }

        protected override void FindWidgets()
        {
            base.FindWidgets();
        }

        /// <summary>
        /// Non-episode data keeps the previously bound episode. With no episode bound at all the
        /// method returns before AfterLayout, unlike the comic row.
        /// </summary>
        public override void RefreshItemData(object data, int dataIndex, int totalCount)
        {
            if (data is PsEpisodeSquare)
            {
                this._data = (PsEpisodeSquare)data;
            }

            if (_data == null)
            {
                return;
            }
            this.AfterLayout();
            this.SetData();
        }

        void SetData()
        {
            // Unregistering inside the register call keeps one receiver per message across
            // repeated rebinds of a recycled row.
            RegisterDownloadTaskCompleteChanged();
            _item.m_play_icon.SetActiveBetter(false);
            _item.txt_numberText.SetEnable(true);
            SwitchToNormal();
            // Only the order number is shown, e.g. 12 shows as "12".
            _item.txt_numberText.text = this._data.Order().ToString();
            ViewUtil.SetCornerDownload(_data, _item.m_corner_bg.GetComponent<Image>(), _item.m_corner_icon.GetComponent<Image>(), _item.txt_cornerText);
            RefreshDownloadStatus();
        }

        void RefreshDownloadStatus()
        {
            if(mDownloadImage == null){
                mDownloadImage = _item.m_downloadstatus.GetComponent<Image>();
            }
            mEnableCollider = false;
            YKVideoPlayPageData.YKDownLoadButtonStatus eDownloadStatus =  PageData.GetEpisodeItemDownloadStatus(_data,PageData.CurVideoDataProvider.GetAlbumVrMeta,(int)_data.Order());
            // The helper sets the icon for the state and returns whether the row may be clicked.
            mEnableCollider = YKVideoDownloadTools.RefreshDownloadStatusButton(eDownloadStatus,mDownloadImage);
            // Rows not in the CanDownload state are reset to normal colours so no focus highlight
            // lingers.
            if(eDownloadStatus != YKVideoPlayPageData.YKDownLoadButtonStatus.CanDownload){
                OnHoverOut(null);
            }
            // Clicking is frozen whenever the status disallows it.
            FreezeMenuButton(!mEnableCollider);
        }
        void RegisterDownloadTaskCompleteChanged()
        {
            UnRegisterDownloadTaskCompleteChanged();
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DownloadStatusChangeForUI, RefreshDownloadStatus);
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnDownloadTaskCompleted", OnDownloadTaskCompleteChanged);
        }
        void UnRegisterDownloadTaskCompleteChanged()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("OnDownloadTaskCompleted", OnDownloadTaskCompleteChanged);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DownloadStatusChangeForUI, RefreshDownloadStatus);
        }
        /// <summary>
        /// Refreshes only for a completed task in the page's current album whose episode is this
        /// row's; the status argument is ignored by the object overload, which re-reads the state.
        /// </summary>
        void OnDownloadTaskCompleteChanged(System.Object obj)
        {
            VideoDownloadService.VideoDownloadTaskInfo info = obj as VideoDownloadService.VideoDownloadTaskInfo;
            YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData (YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            if (obj != null && info.albumId == pageData.CurPlayAlbumQpid && info.episodeId == this._data.QipuId())
            {
                RefreshDownloadStatus(YKVideoPlayPageData.YKDownLoadButtonStatus.DownloadFinish);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownload, string.Format("OnDownloadTaskCompleteChanged() qpid={0},tvid={1}", info.albumId,info.episodeId));
            }
        }

        bool IsCurrentPlay {
            get {
                return PageData.CheckQpidPlaying(_data.QipuId());
            }
        }

        protected override void OnClickItem(System.Object param)
        {
            // The click is dropped when the last status refresh disabled the row.
            if(mEnableCollider == false){
                return;
            }
            string albumTitle = PageData.DetailData.SubordinateTitle();
            string albunName = PageData.DetailData.Name();
            string epsTitle = this._data.SubordinateTitle();
            string epsName = this._data.Name();
            // Episode label for the download task, e.g. order 5 gives "第5集".
            string episodeNumInfo = string.Format("第{0}集", this._data.Order());
            float viewAngleX = this._data.GetData().viewAngleX;
            float viewAngleY = this._data.GetData().viewAngleY;
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadControl(YKVideoPlayStatistic.DownLoadRseat.download);
            YKVideoDownloadManager.Ins.TryDownloadVideoFormVideoPlayPage(_data.QipuId(),albumTitle, albunName, epsTitle, epsName, episodeNumInfo, viewAngleX, viewAngleY,false, null);
            // Broadcast so the quality panel re-arms its one-shot status listener.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ClickEpisodeTryDownload, null);
        }

        protected override void OnHover(System.Object param)
        {
            // Colours change only while the item's object is active.
            if (_item.gameObject.activeSelf)
            {
                SwitchToFocused();
            }
        }

        protected override void OnHoverOut(System.Object param)
        {
            if (_item.gameObject.activeSelf)
            {
                SwitchToNormal();
            }
        }

        void SwitchToNormal()
        {
            YKCommonUISetting.SetConsoleDefinitionColor(_item.txt_numberText, _bg, YKCommonUISetting.Status.Normal);
        }

        void SwitchToSelected()
        {
            YKCommonUISetting.SetConsoleDefinitionColor(_item.txt_numberText, _bg, YKCommonUISetting.Status.Selected);
        }

        void SwitchToFocused()
        {
            YKCommonUISetting.SetConsoleDefinitionColor(_item.txt_numberText, _bg, YKCommonUISetting.Status.Focused);
        }

        /// <summary>
        /// Clears the popout's previous-state flag on each rebind; it does nothing until OnAwake
        /// has created the popout.
        /// </summary>
        public void AfterLayout()
        {
            if (_popOut != null)
            {
                _popOut.ResetIsPrevSetted();
            }
        }
    }
}
