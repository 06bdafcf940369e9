/*
 * Lays out one page of the download slide view as a fixed grid of cards. RefreshItem picks the
 * downloaded or downloading mode and finds that mode's card components on first use.
 * SetDownloadTask then fills the cards from the given task list, with list item i going to card i
 * and any card without a task set empty. A show statistic is reported for each filled card.
 * SetDownloadTask uses the card array chosen by RefreshItem, so RefreshItem must run first for the
 * same mode. Alpha, position, visibility and collider calls come from the slide view that owns the
 * page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static ValleTra.VideoDownloadService;

namespace ValleTra.YKUI
{
    public class DownloadPageItem : MonoBehaviour, SlideView.SlidePanel
    {
        /// <summary>
        /// 覆盖全局透明度
        /// </summary>
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// 控制位置
        /// </summary>
        private RectTransform _rect;

        /// <summary>
        /// 滑动管理父类
        /// </summary>
        private SlideView _slideView;

        /// <summary>
        /// 下载中,下载完成页管理
        /// </summary>
        private DownloadStateType _downloadState;


        public void SetSlideView(SlideView slide)
        {
            _slideView = slide;
        }

        /// <summary>
        /// 下载完成界面列表
        /// </summary>
        private DownloadCardElement[] _downloadFinishItems;

        /// <summary>
        /// 下载中界面列表
        /// </summary>
        private DownloadingCardElement[] _downloadingItems;



        /// <summary>
        /// Records the last value passed to SetColliderEnable; it stays true until that method is
        /// first called with false.
        /// </summary>
        private bool _isEnable = true;

        /// <summary>
        /// Requires a CanvasGroup and a RectTransform on the same object, because SetAlpha, SetPos
        /// and getRectTransform use these cached references directly.
        /// </summary>
        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _rect = GetComponent<RectTransform>();
        }

        public void SetAlpha(float alpha)
        {
            _canvasGroup.alpha = alpha;
        }

        public void SetColliderEnable(bool enable)
        {
            if (enable)
            {
                gameObject.EnableCollider();
            }
            else
            {
                gameObject.DisableCollider();
            }
            _isEnable = enable;
        }

        public void SetVisible(bool show)
        {
            gameObject.SetActive(show);
        }

        public RectTransform getRectTransform
        {
            get
            {
                return _rect;
            }
        }

        /// <summary>
        /// 位置设置
        /// </summary>
        /// <param name="pos"></param>
        public void SetPos(Vector3 pos)
        {
            _rect.anchoredPosition = pos;
        }

        /// <summary>
        /// 1,是下载中还是已完成状态
        /// 2,初始化相关item
        /// </summary>
        /// <param name="type"></param>
        public void RefreshItem(DownloadStateType type)
        {
            // The stored state decides which card array RefreshEditShow and SetDownloadTask use
            // until the next RefreshItem call.
            _downloadState = type;
            //已经完成
            if (type == DownloadStateType.downloaded)
            {
                if (_downloadFinishItems == null)
                {
                    // Passing true also collects cards on inactive children. Each array is filled
                    // once and then reused, so a page that switches modes keeps both arrays, and
                    // cards added later are not picked up.
                    _downloadFinishItems = GetComponentsInChildren<DownloadCardElement>(true);
                }
            }
            else if (type == DownloadStateType.downloading)
            {
                if (_downloadingItems == null)
                {
                    _downloadingItems = GetComponentsInChildren<DownloadingCardElement>(true);
                }
            }
        }

        /// <summary>
        /// 编辑状态变更
        /// </summary>
        public void RefreshEditShow()
        {
            //已经完成
            if (_downloadState == DownloadStateType.downloaded)
            {
                if (_downloadFinishItems != null)
                {
                    for (int i = 0; i < _downloadFinishItems.Length; i++)
                    {
                        _downloadFinishItems[i].RefreshEditView();
                    }
                }
            }
            else if (_downloadState == DownloadStateType.downloading)
            {
                if (_downloadingItems != null)
                {
                    for (int i = 0; i < _downloadingItems.Length; i++)
                    {
                        _downloadingItems[i].RefreshEditView();
                    }
                }
            }
        }


        /// <summary>
        /// 设置任务数据
        /// </summary>
        /// <param name="tasklist"></param>
        /// <param name="startIndex"></param>
        public void SetDownloadTask(List<VideoDownloadTask> tasklist, int startIndex)
        {
            // Any state other than downloaded falls to the downloading branch, which needs
            // _downloadingItems to have been filled by RefreshItem.
            if (_downloadState == DownloadStateType.downloaded)
            {
                for (int i = 0; i < _downloadFinishItems.Length; i++)
                {
                    // The list is read from index 0 for every page, so the caller passes only this
                    // page's tasks. Cards beyond tasklist.Count are blanked.
                    if (i < tasklist.Count)
                    {
                        _downloadFinishItems[i].SetEmpty(false);
                        // The absolute position is page × cards per page + slot. For example, with
                        // 6 cards, startIndex 2 and i = 1 this gives 13, and the statistic label
                        // below becomes "play14".
                        _downloadFinishItems[i].SetDownloadedData(tasklist[i], startIndex * _downloadFinishItems.Length + i);
                        YKStatisticMgr.GetInstance().GetStatisticBase().OnActionShowContent("downloaded_pg"
                            , "downloadedList", string.Format("play{0}", startIndex * _downloadFinishItems.Length + i + 1), -1, tasklist[i].GetTaskInfo().albumId.ToString(), string.Empty, null);
                    }
                    else
                    {
                        _downloadFinishItems[i].SetEmpty(true);
                    }
                }
            }
            else
            {
                for (int i = 0; i < _downloadingItems.Length; i++)
                {
                    if (i < tasklist.Count)
                    {
                        _downloadingItems[i].SetEmpty(false);
                        // Downloading cards receive the page index itself, not the absolute slot
                        // that the downloaded branch computes. The statistic label still uses the
                        // slot formula.
                        _downloadingItems[i].SetDownloadingData(tasklist[i], startIndex);
                        YKStatisticMgr.GetInstance().GetStatisticBase().OnActionShowContent("downloading_pg"
                            , "downloadingList", string.Format("play{0}", startIndex * _downloadingItems.Length + i + 1), -1, tasklist[i].GetTaskInfo().albumId.ToString(), string.Empty, null);
                    }
                    else
                    {
                        _downloadingItems[i].SetEmpty(true);
                    }
                }
            }
        }

        public void PlayAnimation(bool is_Playing)
        {

        }
    }

}
