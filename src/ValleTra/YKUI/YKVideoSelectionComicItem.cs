/*
 * Draws one numbered episode row in a looping episode-selection list and starts playback when the
 * row is clicked; the data source that feeds such rows sits alongside it. The scroll framework
 * calls RefreshItemData with the episode for the row's index. SetData then styles the row as
 * playing or idle, fills in the number, title and corner badge, and reads the download state. The
 * row listens for two download-service messages and redraws only its own badge when an event names
 * its episode in the album being played. Clicks, hover and hover-out do nothing on the row that is
 * already playing.
 */
using System;
using UnityEngine;
using VRStandardAssets.Menu;
using YKLoopScrollRectFrameWork;
using ValleTra.VideoModule;

namespace ValleTra.YKUI
{
    public class YKVideoSelectionComicItem : YKLoopBaseItem
    {
        #region 缓存

        YKVideoPlayPageData _pageData;

        /// <summary>
        /// The page data is fetched from the data manager on first use and then kept. Every
        /// play-state, download and playback query on this row goes through it.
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
        /// Unity's null test also treats a destroyed component as missing, so in that case
        /// GetComponent runs again.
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

        private GSelectionComicOptionItem _item;
        private GameObject _thisGameObject;

        private PsEpisodeSquare _data;

        MenuItemPopout _popOut;

        UnityEngine.UI.Image _bg;
        BoxCollider _boxCollider;

        /// <summary>
        /// Zero-based position in the list. OnClickItem turns it into a 1-based label for
        /// statistics.
        /// </summary>
        int _currnetIndex;

        /// <summary>
        /// Last download state read by RefreshDownloadStatus. OnClickItem lets an offline click
        /// through only when this is DownloadFinish.
        /// </summary>
        YKVideoPlayPageData.YKDownLoadButtonStatus _status;

        #region 回调&赋值
        /// <summary>
        /// The GameObject must carry a GSelectionComicOptionItem whose m_bg exists, because _item
        /// and m_bg are dereferenced right away.
        /// </summary>
        protected override void OnAwake()
        {
            _thisGameObject = gameObject;
            _item = _thisGameObject.GetComponent<GSelectionComicOptionItem>();
            _bg = _item.m_bg.GetComponent<UnityEngine.UI.Image>();
            _boxCollider = _item.m_bg.GetComponent<BoxCollider>();
            _popOut = YK_VideoMoudleTools.GetNullAddComponent<MenuItemPopout>(_thisGameObject);
            // The pop-out gets a small scale step and leaves collider, position and distance
            // fixed. SetData and OnClickItem switch it off for the playing row.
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
        /// If data is not a PsEpisodeSquare, _data keeps the episode it had before and the row
        /// redraws that one. AfterLayout runs ahead of the null check here, so even a row that has
        /// never received an episode resets its pop-out.
        /// </summary>
        public override void RefreshItemData(object data, int dataIndex, int totalCount)
        {
            if (data is PsEpisodeSquare)
                _data = (PsEpisodeSquare)data;

            AfterLayout();

            _currnetIndex = dataIndex;

            if (_data == null)
                return;

            SetData();
        }

        /// <summary>
        /// The play state is read once and drives the pop-out, button freeze, icon and colours
        /// before the text is filled in. The download badge is refreshed last.
        /// </summary>
        private void SetData()
        {
            RegisterDownloadTaskCompleteChanged();
            var isPlay = IsCurrentPlay;

            _popOut.Enabled = !isPlay;
            ItemMenuButton.FreezeMenuButton(isPlay);

            _item.m_play_icon.SetActiveBetter(isPlay);
            _item.txt_numText.SetEnable(!isPlay);
            if (isPlay)
                SwitchToSelected();
            else
                SwitchToNormal();

            // Example: Order 7 is shown as "7.".
            _item.txt_numText.text = string.Format("{0}.", _data.Order().ToString());
            // Falls back to the episode name when the secondary title is null or empty.
            _item.txt_titleText.text = string.IsNullOrEmpty(_data.SubordinateTitle()) ? _data.Name() : _data.SubordinateTitle();
            ViewUtil.SetCorner(_data, _item.m_corner_bg.GetComponent<UnityEngine.UI.Image>(), _item.m_corner_icon_vip.GetComponent<UnityEngine.UI.Image>(), _item.txt_cornerText);
            RefreshDownloadStatus();
        }

        #region 下载状态相关

       

        /// <summary>
        /// DownloadFinish and Downloading both pass the state to the shared badge helper. Every
        /// other state hides the badge image and the in-progress object.
        /// </summary>
        void RefreshDownloadStatus()
        {
            // Passes the current provider's album VR metadata and the episode's Order cast to int.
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

        /// <summary>
        /// 剧集下载状态更新监听
        /// </summary>
        void RegisterDownloadTaskCompleteChanged()
        {
            // Removing the receivers first means a recycled row that is refreshed many times keeps
            // a single receiver per message.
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
            // Unregistering here stops the message service from calling back into a destroyed row.
            UnRegisterDownloadTaskCompleteChanged();
        }

        /// <summary>
        /// Both messages share this handler. It acts only when the event's album is the currently
        /// playing album and its episode is this row's QipuId, so events for other rows are
        /// ignored.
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
        /// Click flow: ignore the click if this row is already playing. If the device is offline
        /// and the episode is not fully downloaded, show a retry/cancel alert. Otherwise mark the
        /// row selected, log statistics, ask the player to play this episode in the current album
        /// context, and raise DetailSelectReqCommon.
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
                        // Retry calls this method again, which checks reachability again. The
                        // alert therefore keeps coming back until the network is reachable or the
                        // user cancels.
                        OnClickItem(null);
                    }
                }, "网络未连接，请重试", "重试", "取消", null);
                return;
            }

            // The row gets the same disabled pop-out and selected colours that SetData gives a
            // playing row.
            _popOut.Enabled = false;
            SwitchToSelected();
            var channelId = StatisticUtil.GetStatisticCurrentPlayVideoType;
            var rseatKey = "episode";
            // Example: the row at index 2 reports "3" and "episodes3".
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
        /// The three states differ only in the status passed to the shared colour setter for title
        /// and background.
        /// </summary>
        void SwitchToNormal()
        {
            YKCommonUISetting.SetConsoleDefinitionColor(_item.txt_titleText, _bg, YKCommonUISetting.Status.Normal);
        }
        void SwitchToSelected()
        {
            YKCommonUISetting.SetConsoleDefinitionColor(_item.txt_titleText, _bg, YKCommonUISetting.Status.Selected);
        }
        void SwitchToFocused()
        {
            YKCommonUISetting.SetConsoleDefinitionColor(_item.txt_titleText, _bg, YKCommonUISetting.Status.Focused);
        }

        #endregion
        /// <summary>
        /// The null check is needed because _popOut is assigned only in OnAwake, and
        /// RefreshItemData calls this method unconditionally.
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
    /// Same list-backed source as YKVideoComicDataSource: indices outside 0 to Count-1 yield null,
    /// and AddRange clears the list before adding.
    /// </summary>
    public class YKVideoVarietyDataSource : YKBaseDataSource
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
