/*
 * Drives the popup that lists one album's episodes for download selection. On show it opens a
 * temporary task selection for the album and fills the scroll panel from the download page data.
 * It then picks the one- or two-button layout from the edit-model flag. OK applies the temporary
 * selection, the other buttons only close the popup, and hiding always clears the temporary
 * selection. Button presses and scrolls are also reported to the download statistics.
 */
using ValleTra.YKUI;
using System.Collections.Generic;
using UnityEngine;
using static ValleTra.VideoDownloadService;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class DownloadContentEpisodeListView : YKBasePopView
    {
        private DownloadContentEpisodeListViewBehaviour _view;

        private YKLoopScrollEpisodeListSource _data;

        private long _albumId;

        private YKDownloadPageData _downloadPageData;

        private Vector3 _defaultPos = new Vector3(0, -53, 600);

        public override string AbName
        {
            get
            {
                return "yk_downloadEdit";
            }
        }

        public override string AssetName
        {
            get
            {
                return "downloadEditTips";
            }
        }

        /// <summary>
        /// The left and right buttons share one handler and are told apart by their registered
        /// flag: false for cancel, true for OK. The template item is hidden and the panel emptied
        /// before any list is built.
        /// </summary>
        protected override void OnCreate()
        {
            _view = popViewTransform.GetComponent<DownloadContentEpisodeListViewBehaviour>();
            if (_data == null)
            {
                _data = new YKLoopScrollEpisodeListSource();
            }
            _downloadPageData = YkDataManager.GetInstance().GetPageData<YKDownloadPageData>(YKPageType.DownloadPage);
            _view._leftCancelButton.SetOnSelected(false, OnCancelOrOKClick);
            _view._rightOKButton.SetOnSelected(true, OnCancelOrOKClick);
            _view._centerCancelButton.SetOnSelected(false, OnOKClick);
            _view._episodeItem.SetActive(false);
            _view._downloadEditTipScrollPanel.Clear();
            _view._downloadEditTipsScrollView.onScrollEndEvent = OnScroll;
            _view._downloadEditTipsScrollView.onSwiperingEvent = OnScroll;
        }

        protected override void OnPopHide()
        {
            _downloadPageData.ClearTaskTemp();
            popViewGameobject.SetActive(false);
        }

        /// <summary>
        /// toRight is not read. A downward scroll is reported as "pageUp" and any other as
        /// "pageDown".
        /// </summary>
        public void OnScroll(bool toRight, bool toDown)
        {
            if (toDown)
            {
                YKStatisticMgr.GetInstance().GetDownloadStatistic().OnEpisodesRseatClick("pageUp");
            }
            else
            {
                YKStatisticMgr.GetInstance().GetDownloadStatistic().OnEpisodesRseatClick("pageDown");
            }
        }

        /// <summary>
        /// param must hold a boxed long, or the unboxing cast throws. An album id of zero or below
        /// leaves the popup untouched. The "episodes" block is reported only when RefreshList found
        /// episodes and made the popup visible.
        /// </summary>
        protected override void OnPopShow(PopViewData data)
        {
            _albumId = (long)data.param;
            if (_albumId <= 0)
                return;
            _downloadPageData.CreateTaskTemp(_albumId);

            if (!RefreshList())
                return;
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnShowBlock("episodes");
        }

        /// <summary>
        /// Returns false and leaves the popup inactive when the album has no episodes, whether the
        /// list is null or empty. Otherwise the source list is replaced, the panel is rebuilt for
        /// list.Count cells filled by FillCell, and the button layout is updated.
        /// </summary>
        public bool RefreshList()
        {
            List<VideoDownloadTask> list = _downloadPageData.GetEpisodeContentData(_albumId);

            if (list != null && list.Count > 0)
            {
                _data.SetEpisodeList(list);
                _view._downloadEditTipScrollPanel.Clear();
                _view._downloadEditTipScrollPanel.Reset(list.Count, FillCell);

                popViewGameobject.SetActive(true);

                RefreshView();

                return true;
            }
            return false;
        }

        /// <summary>
        /// The scroll panel calls this for each cell it builds. index is the cell's position in the
        /// list set by RefreshList, and the total count is passed along with it.
        /// </summary>
        private void FillCell(GameObject go, int index)
        {
            DownloadEpisodeListElement element = go.GetComponentInChildren<DownloadEpisodeListElement>();
            element.RefreshItemData(_data.GetProvideData(index), index, _data.GetDataCount());
        }

        /// <summary>
        /// Only OK copies the temporary selection into the real one. Both paths then move on to the
        /// next popup.
        /// </summary>
        private void OnCancelOrOKClick(object obj)
        {
            bool isOK = (bool)obj;
            if (isOK)
            {
                YKStatisticMgr.GetInstance().GetDownloadStatistic().OnEpisodesRseatClick("ok");
                _downloadPageData.ApplySelectInfoFromTemp(true);
            }
            else
            {
                YKStatisticMgr.GetInstance().GetDownloadStatistic().OnEpisodesRseatClick("cancel");
            }
            TriggerNextPop();
        }

        private void OnOKClick(object obj)
        {
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnEpisodesRseatClick("shutdown");
            DordatorLog.LogDebug("弹窗点击返回");
            TriggerNextPop();
        }

        /// <summary>
        /// In edit model both Cancel and OK are shown; otherwise only the centre button is shown.
        /// </summary>
        private void RefreshView()
        {
            _view.DoubleButton = _downloadPageData.isEditModel;
        }

        /// <summary>
        /// The controller's back press is only logged and reported here.
        /// </summary>
        protected override void OnJoystickClick()
        {
            DordatorLog.LogDebug("弹窗手柄返回");
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClick("episodes", "control_shutdown");
        }
    }
}
