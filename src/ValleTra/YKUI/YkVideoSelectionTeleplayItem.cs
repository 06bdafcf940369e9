/*
 * Draws one numbered tile in a looping episode grid and plays its episode on click; the
 * list-backed data source for those tiles sits alongside it. RefreshItemData stores the episode
 * and index. SetData then freezes or enables the tile according to the play state, shows the play
 * icon instead of the number for the playing episode, fills in the number and corner badge, and
 * reads the download state. Download-service messages about this tile's episode in the playing
 * album redraw its badge. The three colour states restyle only the number text and the background.
 */
using System;
using UnityEngine;
using YKLoopScrollRectFrameWork;
using VRStandardAssets.Menu;
using ValleTra.VideoModule;

namespace ValleTra.YKUI
{
    public class YkVideoSelectionTeleplayItem : YKLoopBaseItem
    {
        #region 缓存

        YKVideoPlayPageData _pageData;

        /// <summary>
        /// The page data is looked up from the data manager once and cached for all play-state,
        /// download and playback queries.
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
        /// Unity's null test also treats a destroyed component as missing, so GetComponent runs
        /// again in that case.
        /// </summary>
        MenuButton ItemMenuButton
        {
            get
            {
                if (!_menuButton)
                {
                    _menuButton= GetComponent<MenuButton>();
                }
                return _menuButton;
            }
        }

        #endregion

        private GSelectionTeleplayOptionItem _item;
        private GameObject _thisGameObject;

        private PsEpisodeSquare _data;

        MenuItemPopout _popOut;

        UnityEngine.UI.Image _bg;

        /// <summary>
        /// Zero-based list position, reported as a 1-based index on click.
        /// </summary>
        int _currnetIndex;

        /// <summary>
        /// Last download state from RefreshDownloadStatus. An offline click goes through only when
        /// this is DownloadFinish.
        /// </summary>
        YKVideoPlayPageData.YKDownLoadButtonStatus _status;

        #region 回调&赋值
        /// <summary>
        /// The GameObject must carry a GSelectionTeleplayOptionItem with an m_bg, because both are
        /// dereferenced right away.
        /// </summary>
        protected override void OnAwake()
        {
            _thisGameObject = gameObject;
            _item = _thisGameObject.GetComponent<GSelectionTeleplayOptionItem>();
            _bg = _item.m_bg.GetComponent<UnityEngine.UI.Image>();
            _popOut = YK_VideoMoudleTools.GetNullAddComponent<MenuItemPopout>(_thisGameObject);
            _popOut.Scale = 0.05f;
            // The scale speed is 0.2 here, against 1 in the comic and variety rows. The other
            // pop-out settings match theirs.
            _popOut.ScaleSpeed = 0.2f;
            _popOut.ResizeCollider = false;
            _popOut.ChangePosition = false;
            _popOut.PopoutDistence = Vector3.zero;
        }

        protected override void FindWidgets()
        {
            base.FindWidgets();            
        }

        /// <summary>
        /// If data is not a PsEpisodeSquare, the earlier episode stays in _data and is drawn again.
        /// A row that has never received an episode returns before AfterLayout.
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

        void CancelPlay()
        {
            
        }

        /// <summary>
        /// The play state is read once and drives the pop-out, freeze, icon, number visibility and
        /// colours. The number and corner badge come next, and the download badge last.
        /// </summary>
        private void SetData()
        {
            RegisterDownloadTaskCompleteChanged();
            var isPlay = IsCurrentPlay;

            _popOut.Enabled = !isPlay;
            ItemMenuButton.FreezeMenuButton(isPlay);

            _item.m_play_icon.SetActiveBetter(isPlay);
            // The number is hidden while the play icon shows for the playing episode.
            _item.txt_numberText.SetEnable(!isPlay);
            if (isPlay)
                SwitchToSelected();
            else
                SwitchToNormal();

            // Example: Order 12 is shown as "12", with no trailing dot, unlike the comic row.
            _item.txt_numberText.text = _data.Order().ToString();
            ViewUtil.SetCorner(_data, _item.m_corner_bg.GetComponent<UnityEngine.UI.Image>(), _item.m_corner_icon.GetComponent<UnityEngine.UI.Image>(), _item.txt_cornerText);
            RefreshDownloadStatus();
        }

        #region 下载状态相关

        /// <summary>
        /// 剧集下载状态更新监听
        /// </summary>
        void RegisterDownloadTaskCompleteChanged()
        {
            // Removing first keeps a single receiver per message when a recycled tile is refreshed
            // many times.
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
            // Unregistering on destroy stops the message service from calling back into a
            // destroyed tile.
            UnRegisterDownloadTaskCompleteChanged();
        }

        /// <summary>
        /// Shared by both messages. The badge is redrawn only when the event's album is the
        /// currently playing album and its episode is this tile's QipuId.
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
        /// DownloadFinish and Downloading both go to the shared badge helper. Any other state hides
        /// the badge image and the in-progress object.
        /// </summary>
        void RefreshDownloadStatus()
        {
            // Sends the current provider's album VR metadata and the episode's Order cast to int.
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
        /// Click flow: ignore the tile that is already playing. If the device is offline and the
        /// episode is not downloaded, offer retry or cancel. Otherwise select the tile, record
        /// statistics, start album playback for this episode and raise DetailSelectReqCommon.
        /// </summary>
        protected override void OnClickItem(object param)
        {
            if (IsCurrentPlay)
                return;

            if(Application.internetReachability ==  NetworkReachability.NotReachable && _status != YKVideoPlayPageData.YKDownLoadButtonStatus.DownloadFinish)
            {
                YKViewHelper.ShowCommonAlert((obj) => {
                    bool isTry = (bool)obj;
                    if (isTry)
                    {
                        // Retry re-enters this method and checks reachability again, so the alert
                        // keeps appearing until the network is back or the user cancels.
                        OnClickItem(null);
                    }
                }, "网络未连接，请重试", "重试", "取消", null);
                return;
            }

            // Disabling the pop-out and showing selected colours gives the tile the look SetData
            // gives a playing tile.
            _popOut.Enabled = false;
            SwitchToSelected();
            var channelId = StatisticUtil.GetStatisticCurrentPlayVideoType;
            var rseatKey = "episode";
            // Example: the tile at index 4 reports "5" and "episodes5".
            var currentIndex = (_currnetIndex + 1).ToString();
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().RefreshVideoPlayStatisticInput("play_episodes", channelId, rseatKey, string.Empty, "episodes", string.Format("{0}{1}", "episodes", currentIndex), currentIndex, _data.ChnId(), string.Empty, string.Empty, StatisticDict.VideoSourceL2.Default, _data.QipuId().ToString());
            YKVideoPlayBoot.Ins.TryPlayVideoForAlbum(_data, PageData.GetDetailQpId, PageData.SubjectQpId, PageData.SubjectName, VideoWhereSourceType.UnKnown, AutoPlayType.None);

            EventMgr.TriggerEvent(EventMgr.DetailSelectReqCommon, 0);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClickWithQipuId(StatisticUtil.GetStatisticCurrentPlayVideoType, rseatKey, "episodes", _data.QipuId().ToString());
        }

        /// <summary>
        /// Focus colours apply only while the option widget's GameObject is active. OnHoverOut uses
        /// the same guard to go back to normal.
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
        /// The three states pass the number text rather than a title to the shared colour setter,
        /// and differ only in the status.
        /// </summary>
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
        #endregion

        /// <summary>
        /// The null check is needed because _popOut is assigned only in OnAwake.
        /// </summary>
        public void AfterLayout()
        {
            if (_popOut != null)
            {
                _popOut.ResetIsPrevSetted();
            }
        }

    }


    /// <summary>
    /// Out-of-range indices return null instead of throwing. AddRange clears the list first, so a
    /// list of 10 refilled with 4 holds 4.
    /// </summary>
    public class YKVideoTeleplayDataSource : YKBaseDataSource
    {
        public System.Collections.Generic.List<PsEpisodeSquare> list = new System.Collections.Generic.List<PsEpisodeSquare>();

        public override void ProvideData(Transform transform, int dataIndex)
        {

        }

        public override int GetDataCount()
        {
            return list.Count;
        }

        public override object GetProvideData(int idx)
        {
            if (idx >= 0 && idx < list.Count)
            {
                return list[idx];
            }

            return null;
        }

        public void AddRange(System.Collections.Generic.List<PsEpisodeSquare> dataList)
        {
            list.Clear();
            list.AddRange(dataList);           
        }

        public void Clear()
        {
            list.Clear();
        }

    }
}
