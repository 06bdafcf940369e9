/*
 * Draws one thumbnail row for an episode in a selection list and plays that episode on click.
 * RefreshItemData stores the episode and index. SetData then loads a small landscape picture,
 * showing a tinted placeholder while there is none, fills in the title, corner badge and a dated
 * subtitle, styles the row as playing or idle, and reads the download state. Like the other
 * selection rows, it listens for download-service messages and redraws its own badge when its
 * episode in the playing album changes state. The selected, normal and focused styles each
 * recolour the background, title, subtitle and icon, and only the selected style shows the play
 * mask.
 */
using System;
using UnityEngine;
using VRStandardAssets.Menu;
using YKLoopScrollRectFrameWork;
using UnityEngine.UI;
using ValleTra.VideoModule;

namespace ValleTra.YKUI
{
    /// <summary>
    /// 综艺和电影
    /// </summary>
    public class YKVideoSelectionVarietyItem : YKLoopBaseItem
    {
        /// <summary>
        /// Placeholder tint for the thumbnail while no picture is loaded. SetTextureSuccess turns
        /// it back to white.
        /// </summary>
        Color _deaultColor = new Color(0.169f, 0.161f, 0.22f, 0.925f);

        #region 缓存

        YKVideoPlayPageData _pageData;

        /// <summary>
        /// The page data is fetched from the data manager on first use and then reused for
        /// play-state, download and playback queries.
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

        MenuButton _menuButton;

        /// <summary>
        /// Unity's null test also counts a destroyed component as missing, so the lookup runs again
        /// in that case.
        /// </summary>
        MenuButton ItemMenuButton
        {
            get
            {
                if (!_menuButton)
                {
                    _menuButton = GetComponent<MenuButton>();
                }
                return _menuButton;
            }
        }

        #endregion

        private GSelectionVarietyOptionItem _item;
        private GameObject _thisGameObject;

        private RawImage _showRawImage;
        private Image _defaultImage;

        private PsEpisodeSquare _data;

        MenuItemPopout _popOut;

        /// <summary>
        /// Zero-based list position. It is reported as a 1-based index when the row is clicked.
        /// </summary>
        int _currnetIndex;

        /// <summary>
        /// Download state cached by RefreshDownloadStatus. An offline click is allowed only when
        /// this is DownloadFinish.
        /// </summary>
        YKVideoPlayPageData.YKDownLoadButtonStatus _status;



        #region 回调&赋值
        /// <summary>
        /// The GameObject must carry a GSelectionVarietyOptionItem with m_photo and m_defaultLogo,
        /// because they are dereferenced at once.
        /// </summary>
        protected override void OnAwake()
        {
            _thisGameObject = gameObject;
            _item = _thisGameObject.GetComponent<GSelectionVarietyOptionItem>();
            _showRawImage = _item.m_photo.GetComponent<RawImage>();
            _defaultImage = _item.m_defaultLogo.GetComponent<Image>();
            _popOut = YK_VideoMoudleTools.GetNullAddComponent<MenuItemPopout>(gameObject);
            // The pop-out is set up the same way as in the other selection rows. SetData and
            // OnClickItem disable it for the playing row.
            _popOut.Scale = 0.05f;
            _popOut.ScaleSpeed = 1f;
            _popOut.ResizeCollider = false;
            _popOut.ChangePosition = false;
            _popOut.PopoutDistence = Vector3.zero;
        }

        protected override void FindWidgets()
        {
            base.FindWidgets();

        }

        /// <summary>
        /// Unlike the comic row, the null check comes before AfterLayout, so a row with no episode
        /// leaves its pop-out untouched. A non-episode argument keeps the earlier episode in _data.
        /// </summary>
        public override void RefreshItemData(object data, int dataIndex, int totalCount)
        {
            if (data is PsEpisodeSquare)
                _data = (PsEpisodeSquare)data;
            _currnetIndex = dataIndex;
            if (_data == null)
                return;

            AfterLayout();
            SetData();
        }

        /// <summary>
        /// Passed to ViewUtil.SetTexturePic as the fallback callback. It dims the raw image with
        /// the default tint and shows the default logo over it.
        /// </summary>
        void SetDefaultTexture()
        {
            _showRawImage.color = _deaultColor;
            _defaultImage.enabled = true;
        }

        /// <summary>
        /// Passed as the success callback. Plain white lets the loaded texture show its own
        /// colours, and the default logo is hidden.
        /// </summary>
        void SetTextureSuccess()
        {
            _showRawImage.color = Color.white;
            _defaultImage.enabled = false;
        }

        /// <summary>
        /// The play state is read once and drives the pop-out, play icon, button freeze, mask and
        /// colours. Text and badge come after, and the download badge is refreshed last.
        /// </summary>
        private void SetData()
        {
            RegisterDownloadTaskCompleteChanged();
            var isPlay = IsCurrentPlay;
            _popOut.Enabled = !isPlay;
            // The picture request is started before the rest of the row is styled. Its callbacks
            // only touch the raw image and the default logo.
            ViewUtil.SetTexturePic(_showRawImage, _data, ImageUtils.ImageType.SmallLandscape, SetDefaultTexture, SetTextureSuccess);


            _item.m_play_icon.SetActiveBetter(isPlay);

            ItemMenuButton.FreezeMenuButton(isPlay);
            // The mask follows the play state here, and SwitchToSelected or SwitchToNormal just
            // below set it again to the same value.
            _item.m_plat_mask.SetActiveBetter(isPlay);

            if (isPlay)
                SwitchToSelected();
            else
                SwitchToNormal();
            ViewUtil.SetLableText(_item.txt_titleText, _data.Name());
            ViewUtil.SetCorner(_data, _item.m_corner_bg.GetComponent<UnityEngine.UI.Image>(), _item.m_corner_icon.GetComponent<UnityEngine.UI.Image>(), _item.txt_cornerText);

            // Subtitle text comes from a localized format filled with the episode time as
            // formatted by GetDateMM_DD.
            _item.txt_subtitleText.text = LanguageUtil.GetString(13, ViewUtil.GetDateMM_DD(_data.Time()));
            RefreshDownloadStatus();
        }

        #region 下载状态相关      

      

        /// <summary>
        /// 剧集下载状态更新监听
        /// </summary>
        void RegisterDownloadTaskCompleteChanged()
        {
            // Removing first keeps one receiver per message when a recycled row is refreshed
            // repeatedly.
            UnRegisterDownloadTaskCompleteChanged();
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnDownloadTaskCompleted", OnDownloadTaskCompleteChanged);
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnDownloadTaskAddSuccess", OnDownloadTaskCompleteChanged);
        }

        void UnRegisterDownloadTaskCompleteChanged()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("OnDownloadTaskCompleted", OnDownloadTaskCompleteChanged);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("OnDownloadTaskAddSuccess", OnDownloadTaskCompleteChanged);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unregistering on destroy stops the message service from calling a row that no longer
            // exists.
            UnRegisterDownloadTaskCompleteChanged();
        }

        /// <summary>
        /// Both download messages land here. The badge is refreshed only when the event's album is
        /// the one currently playing and its episode is this row's QipuId.
        /// </summary>
        void OnDownloadTaskCompleteChanged(System.Object obj)
        {
            VideoDownloadService.VideoDownloadTaskInfo taskInfo = obj as VideoDownloadService.VideoDownloadTaskInfo;
            YKVideoPlayPageData m_pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            if (obj != null && taskInfo.albumId == m_pageData.CurPlayAlbumQpid && taskInfo.episodeId == _data.QipuId())
            {
                RefreshDownloadStatus();
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownload, string.Format("OnDownloadTaskCompleteChanged() qpid={0},tvid={1}", taskInfo.albumId, taskInfo.episodeId));
            }
        }

        /// <summary>
        /// DownloadFinish and Downloading both go to the shared badge helper. Every other state
        /// hides the badge image and the in-progress object.
        /// </summary>
        void RefreshDownloadStatus()
        {
            // The episode's Order is cast to int and sent with the current provider's album VR
            // metadata.
            _status = PageData.GetEpisodeItemDownloadStatus(_data, PageData.CurVideoDataProvider.GetAlbumVrMeta, (int)_data.Order());
            if (_status == YKVideoPlayPageData.YKDownLoadButtonStatus.DownloadFinish)
            {
                YKVideoDownloadTools.RefreshDownloadStatusButton(_status, _item.img_downloadstatusImage);
            }
            else if (_status == YKVideoPlayPageData.YKDownLoadButtonStatus.Downloading)
            {
                YKVideoDownloadTools.RefreshDownloadStatusButton(_status, _item.img_downloadstatusImage);
            }
            else
            {
                _item.img_downloadstatusImage.enabled = false;
                _item.m_downloadling.SetActiveBetter(false);
            }
        }

        #endregion

        bool IsCurrentPlay
        {
            get
            {
                return PageData.CheckQpidPlaying(_data.QipuId());

            }
        }

        #endregion

        #region 功能

        /// <summary>
        /// Click flow: skip the row that is already playing. If the device is offline and the
        /// episode is not downloaded, show a retry/cancel alert. Otherwise select the row, record
        /// statistics, start album playback for this episode and raise DetailSelectReqCommon.
        /// </summary>
        protected override void OnClickItem(object param)
        {
            if (IsCurrentPlay)
                return;

            if (Application.internetReachability == NetworkReachability.NotReachable && _status != YKVideoPlayPageData.YKDownLoadButtonStatus.DownloadFinish)
            {
                YKViewHelper.ShowCommonAlert((obj) => {
                    bool isTry = (bool)obj;
                    if (isTry)
                    {
                        // Retry calls this method again, so reachability is checked again and the
                        // alert repeats until the network returns or the user cancels.
                        OnClickItem(null);
                    }
                }, "网络未连接，请重试", "重试", "取消", null);
                return;
            }

            _popOut.Enabled = false;
            SwitchToSelected();
            var channelId = StatisticUtil.GetStatisticCurrentPlayVideoType;
            var rseatKey = "episode";
            // Example: the row at index 0 reports "1" and "episodes1".
            var currentIndex = (_currnetIndex + 1).ToString();
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().RefreshVideoPlayStatisticInput("play_episodes", channelId, rseatKey, string.Empty, "episodes", string.Format("{0}{1}", "episodes", currentIndex), currentIndex, _data.ChnId(), string.Empty, string.Empty, StatisticDict.VideoSourceL2.Default, _data.QipuId().ToString());
            YKVideoPlayBoot.Ins.TryPlayVideoForAlbum(_data, PageData.GetDetailQpId, PageData.SubjectQpId, PageData.SubjectName, VideoWhereSourceType.UnKnown, AutoPlayType.None);

            EventMgr.TriggerEvent(EventMgr.DetailSelectReqCommon, 0);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClickWithQipuId(StatisticUtil.GetStatisticCurrentPlayVideoType, rseatKey, "episodes", _data.QipuId().ToString());
        }

        /// <summary>
        /// Hover restyling happens only while the option widget's GameObject is active. OnHoverOut
        /// uses the same guard.
        /// </summary>
        protected override void OnHover(object param)
        {
            if (IsCurrentPlay)
                return;

            if (_item.gameObject.activeSelf)
            {
                SwitchToFocused();
            }
        }

        protected override void OnHoverOut(object param)
        {
            if (IsCurrentPlay)
                return;
            if (_item.gameObject.activeSelf)
            {
                SwitchToNormal();
            }
        }

        /// <summary>
        /// The selected style uses one text colour for title, subtitle and icon, and it is the only
        /// style that shows the play mask.
        /// </summary>
        void SwitchToSelected()
        {
            YKCommonUISetting.SetZongyiDetailItemBgColor(YKCommonUISetting.Status.Selected, _item.m_bg.GetComponent<UnityEngine.UI.Image>());
            Color color = YKCommonUISetting.GetTextDetailPageZongyiColor(YKCommonUISetting.Status.Selected);
            _item.txt_titleText.color = color;
            _item.txt_subtitleText.color = color;
            _item.m_subtitle_icon.GetComponent<Image>().color = color;
            _item.m_plat_mask.SetActiveBetter(true);
        }

        /// <summary>
        /// The normal style gives the subtitle and its icon the time colour, separate from the
        /// title colour, and hides the mask.
        /// </summary>
        void SwitchToNormal()
        {
            YKCommonUISetting.SetZongyiDetailItemBgColor(YKCommonUISetting.Status.Normal, _item.m_bg.GetComponent<UnityEngine.UI.Image>());
            Color color = YKCommonUISetting.GetTextDetailPageZongyiColor(YKCommonUISetting.Status.Normal);
            _item.txt_titleText.color = color;
            color = YKCommonUISetting.GetTextTimeColor(YKCommonUISetting.Status.Normal);
            _item.txt_subtitleText.color = color;
            _item.m_subtitle_icon.GetComponent<Image>().color = color;
            _item.m_plat_mask.SetActiveBetter(false);
        }

        /// <summary>
        /// The focused style splits title and subtitle colours like the normal style, using the
        /// focused status.
        /// </summary>
        void SwitchToFocused()
        {
            YKCommonUISetting.SetZongyiDetailItemBgColor(YKCommonUISetting.Status.Focused, _item.m_bg.GetComponent<UnityEngine.UI.Image>());
            Color color = YKCommonUISetting.GetTextDetailPageZongyiColor(YKCommonUISetting.Status.Focused);
            _item.txt_titleText.color = color;
            color = YKCommonUISetting.GetTextTimeColor(YKCommonUISetting.Status.Focused);
            _item.txt_subtitleText.color = color;
            _item.m_subtitle_icon.GetComponent<Image>().color = color;

            var oldColor = 210f / 255f;
            color = new Color(oldColor, oldColor, oldColor);
            color.a = 0.86f;
            // The mask is hidden while focused, so only the selected or playing state shows it.
            _item.m_plat_mask.SetActiveBetter(false);
        }

        #endregion

        /// <summary>
        /// The null check is needed because _popOut exists only after OnAwake has run.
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
