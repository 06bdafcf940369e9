/*
 * Fills one recycled cell of a looping scroll list of variety-show episodes for downloading.
 * RefreshItemData takes a PsEpisodeSquare, resets the pop-out and calls SetData, which draws
 * thumbnail, title, date and corner badge, registers message receivers for download updates and
 * computes the download status. That status decides mEnableCollider, which both freezes the menu
 * button and gates OnClickItem, where the download request is started with titles and view angles
 * taken from the page data and the episode. Hover changes only colours, and receivers are dropped
 * again on destroy.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    /// <summary>
    /// 综艺版播放详情页 剧集列表 下载版本 Item
    /// </summary>
    public class YKVideoSelectionVarietyDownloadItem : YKLoopScrollRectFrameWork.YKLoopBaseItem
    {
        private GSelectionDownloadVarietyItem _item;
        private GameObject _thisGameObject;
        private RawImage _showRawImage;
        private Image _defaultImage;
        private PsEpisodeSquare _data;
        private MenuItemPopout m_popOut;
        private YKVideoPlayPageData _pageData;
        private bool mEnableCollider;
        private Image mDownloadImage;//操作图标

        /// <summary>
        /// Looked up lazily from YkDataManager on first use and then cached for the item's
        /// lifetime.
        /// </summary>
        private YKVideoPlayPageData PageData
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
        /// Dark tint put on the thumbnail while the default logo is shown.
        /// </summary>
        Color _deaultColor = new Color(0.169f, 0.161f, 0.22f, 0.925f);

        protected override void OnAwake()
        {
            _thisGameObject = gameObject;
            _item = _thisGameObject.GetComponent<GSelectionDownloadVarietyItem>();
            _showRawImage = _item.m_photo.GetComponent<RawImage>();
            _defaultImage = _item.m_defaultLogo.GetComponent<Image>();
            // The pop-out is tuned to scale only: 0.05 scale at speed 40, no collider resize, no
            // position change and a zero pop distance.
            m_popOut = gameObject.GetNullAddComponent<MenuItemPopout>();
            m_popOut.Scale = 0.05f;
            m_popOut.ScaleSpeed = 40f;
            m_popOut.ResizeCollider = false;
            m_popOut.ChangePosition = false;
            m_popOut.PopoutDistence = Vector3.zero;
        }

        protected override void FindWidgets()
        {
            base.FindWidgets();
        }




        public override void RefreshItemData(object data, int dataIndex, int totalCount)
        {
            // Data of any other type leaves _data as it was, so the item redraws its previous
            // episode; it returns only while no episode has ever been given.
            if (data is PsEpisodeSquare)
            {
                _data = (PsEpisodeSquare)data;
            }

            if (_data == null)
            {
                return;
            }

            // The pop-out is reset before filling because a recycled cell may carry pop-out state
            // from its previous data.
            AfterLayout();
            SetData();
        }

        private void RefreshDownloadStatus(object obj)
        {
            RefreshDownloadStatus();
        }

        private void SetDefaultTexture()
        {
            _showRawImage.color = _deaultColor;
            _defaultImage.enabled = true;
        }

        private void SetTextureSuccess()
        {
            _showRawImage.color = Color.white;
            _defaultImage.enabled = false;
        }

        private void SetData()
        {
            // Registration is repeated on every refresh, so recycled items keep listening while
            // they show a new episode.
            RegisterDownloadTaskCompleteChanged();
            // SetDefaultTexture and SetTextureSuccess are passed as callbacks that switch between
            // the tinted placeholder with logo and the plain white image.
            ViewUtil.SetTexturePic(_showRawImage, _data, ImageUtils.ImageType.SmallLandscape,
                SetDefaultTexture,
                SetTextureSuccess);


            _item.m_play_icon.SetActiveBetter(false);
            _item.m_plat_mask.SetActiveBetter(false);
            // Starts in the Normal colours so a recycled cell does not keep a hover look from its
            // previous episode.
            SwitchToNormal();
            ViewUtil.SetLableText(_item.txt_titleText, _data.Name());
          
            ViewUtil.SetCornerDownload(_data, _item.m_corner_bg.GetComponent<Image>(), _item.m_corner_icon.GetComponent<Image>(), _item.txt_cornerText);
            //不显示集数
            _item.txt_subtitleText.text = LanguageUtil.GetString(13, new object[] { ViewUtil.GetDateMM_DD(_data.Time()) });

            RefreshDownloadStatus();
        }

        /// <summary>
        /// 刷新下载状态对应的图标和点击状态
        /// </summary>
        private void RefreshDownloadStatus()
        {
            if (mDownloadImage == null)
            {
                mDownloadImage = _item.m_downloadstatus.GetComponent<Image>();
            }

            // Cleared before the query so clicks stay disabled unless the status button reports it
            // can be enabled.
            mEnableCollider = false;
            // The status depends on the episode, the album's VR meta from the current data
            // provider and the episode order cast to int.
            YKVideoPlayPageData.YKDownLoadButtonStatus status = PageData.GetEpisodeItemDownloadStatus(_data, PageData.CurVideoDataProvider.GetAlbumVrMeta, (int)_data.Order());
            mEnableCollider = YKVideoDownloadTools.RefreshDownloadStatusButton(status, mDownloadImage);
            if (status != YKVideoPlayPageData.YKDownLoadButtonStatus.CanDownload)
            {
                // Any status other than CanDownload drops hover colours immediately, since the
                // item will be frozen below.
                OnHoverOut(null);
            }
            FreezeMenuButton(!mEnableCollider);
        }

        /// <summary>
        /// 注册下载完成监听
        /// </summary>
        private void RegisterDownloadTaskCompleteChanged()
        {
            // Unregistering first means each refresh starts from no registration of these two
            // handlers before adding them again.
            UnRegisterDownloadTaskCompleteChanged();
            //注册下载状态变更事件监听
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DownloadStatusChangeForUI, RefreshDownloadStatus);
            // 注册下载完成更新事件监听
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnDownloadTaskCompleted", OnDownloadTaskCompleteChanged);
        }

        /// <summary>
        /// 反注册下载完成监听
        /// </summary>
        private void UnRegisterDownloadTaskCompleteChanged()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("OnDownloadTaskCompleted", OnDownloadTaskCompleteChanged);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DownloadStatusChangeForUI, RefreshDownloadStatus);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // 反注册下载进度发生变化事件监听
            UnRegisterDownloadTaskCompleteChanged();
        }

        /// <summary>
        /// 下载完成，刷新状态
        /// </summary>
        /// <param name="obj">Object.</param>
        private void OnDownloadTaskCompleteChanged(object obj)
        {
            // Only completions for this item's episode within the album currently playing refresh
            // the row; other tasks are ignored.
            VideoDownloadService.VideoDownloadTaskInfo taskInfo = obj as VideoDownloadService.VideoDownloadTaskInfo;
            YKVideoPlayPageData ykVideoPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            if (obj != null && taskInfo.albumId == ykVideoPlayPageData.CurPlayAlbumQpid &&
                 taskInfo.episodeId == _data.QipuId()) //qpid和pgid相同，说明是当前列表的下载任务数据
            {
                // The enum value is boxed into the object overload, which discards it and queries
                // the status again from PageData.
                RefreshDownloadStatus(YKVideoPlayPageData.YKDownLoadButtonStatus.DownloadFinish);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownload, string .Format( "OnDownloadTaskCompleteChanged() qpid={0},tvid={1}", taskInfo.albumId, taskInfo.episodeId));
            }
        }

        protected override void OnClickItem(object param)
        {
            // Frozen items still receive clicks through this override, so this guard is what
            // blocks downloads for non-downloadable statuses.
            if (!mEnableCollider)
            {
                return;
            }
            string subTitle = PageData.DetailData.SubordinateTitle();
            string title = PageData.DetailData.Name();
            string episodeSubTitle = _data.SubordinateTitle();
            string episodeTitle = _data.Name();
            // The period label is the MM_DD date text of the episode followed by 期, matching the
            // date shown in the subtitle.
            string episodePeriods = string.Format("{0}期", ViewUtil.GetDateMM_DD(_data.Time()));

            float downloadAngleH = _data.GetData().viewAngleX;
            float downloadAngleV = _data.GetData().viewAngleY;

            // The statistic is recorded before the download attempt, so it counts clicks whether
            // or not the manager accepts the request.
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadControl(YKVideoPlayStatistic.DownLoadRseat.download);
            YKVideoDownloadManager.Ins.TryDownloadVideoFormVideoPlayPage(_data.QipuId(), subTitle, title, episodeSubTitle, episodeTitle, episodePeriods, downloadAngleH, downloadAngleV);

            // Broadcast after the request so other listeners can react to the click.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ClickEpisodeTryDownload);

        }

        protected override void OnHover(object param)
        {
            // Colour changes are skipped while the item object is inactive.
            if (_item.gameObject.activeSelf)
            {
                SwitchToFocused();
            }
        }

        protected override void OnHoverOut(object param)
        {
            if (_item.gameObject.activeSelf)
            {
                SwitchToNormal();
            }
        }

        /// <summary>
        /// Selected uses one colour for title, subtitle and icon and shows the mask, whereas Normal
        /// and Focused take the subtitle and icon colour from the time-colour table and hide the
        /// mask.
        /// </summary>
        void SwitchToSelected()
        {
            YKCommonUISetting.SetZongyiDetailItemBgColor(YKCommonUISetting.Status.Selected, _item.m_bg.GetComponent<Image>());
            Color col = YKCommonUISetting.GetTextDetailPageZongyiColor(YKCommonUISetting.Status.Selected);
            _item.txt_titleText.color = col;
            _item.txt_subtitleText.color = col;
            _item.m_subtitle_icon.GetComponent<Image>().color = col;
            _item.m_plat_mask.SetActiveBetter(true);
        }

        void SwitchToNormal()
        {
            YKCommonUISetting.SetZongyiDetailItemBgColor(YKCommonUISetting.Status.Normal, _item.m_bg.GetComponent<Image>());
            Color col = YKCommonUISetting.GetTextDetailPageZongyiColor(YKCommonUISetting.Status.Normal);
            _item.txt_titleText.color = col;
            col = YKCommonUISetting.GetTextTimeColor(YKCommonUISetting.Status.Normal);
            _item.txt_subtitleText.color = col;
            _item.m_subtitle_icon.GetComponent<Image>().color = col;
            _item.m_plat_mask.SetActiveBetter(false);
        }

        void SwitchToFocused()
        {
            YKCommonUISetting.SetZongyiDetailItemBgColor(YKCommonUISetting.Status.Focused, _item.m_bg.GetComponent<Image>());
            Color col = YKCommonUISetting.GetTextDetailPageZongyiColor(YKCommonUISetting.Status.Focused);
            _item.txt_titleText.color = col;
            col = YKCommonUISetting.GetTextTimeColor(YKCommonUISetting.Status.Focused);
            _item.txt_subtitleText.color = col;
            _item.m_subtitle_icon.GetComponent<Image>().color = col;
            _item.m_plat_mask.SetActiveBetter(false);
        }

        /// <summary>
        /// Public so the list can also reset the pop-out after it lays items out; the null check
        /// covers a call arriving before OnAwake.
        /// </summary>
        public void AfterLayout()
        {
            if (m_popOut != null)
            {
                m_popOut.ResetIsPrevSetted();
            }
        }
    }

}
