/*
 * A paged VR list of video download tasks with a downloading tab and a downloaded tab, showing 3
 * or 4 tasks per page through a vertical SlideView. OnCreate wires the behaviour, slide view,
 * scroll bar and buttons once; OnShow and OnBack call InitView, which subscribes to the model's
 * events and requests data; OnHide unsubscribes those model handlers. The model's events drive
 * GetData and OnUIShowChange, which reload _taskList and fill the current page item. Edit mode and
 * selection live on the model, RefreshView pushes them into the behaviour, and the scroll bar's
 * value mirrors the slide view's page index.
 */
using System.Collections.Generic;
using UnityEngine;
using VRStandardAssets.Utils;
using VRStandardAssets.Menu;
using static ValleTra.VideoDownloadService;
using static VRStandardAssets.Utils.VRInput;

namespace ValleTra.YKUI
{
    public class DownloadListView : YKBaseView
    {
        /// <summary>
        /// Component added to viewGameobject in OnCreate; it owns the slide view, both page items,
        /// the scroll bar and the buttons used here.
        /// </summary>
        private DownloadListViewBehaviour _downloadViewBehaviour;
        private SlideView _slideView;
        /// <summary>
        /// Local z position written onto the view's transform at the end of OnCreate.
        /// </summary>
        private const float _posZ = 698f;
        private YKDownloadPageData _downloadModel;
        /// <summary>
        /// Page item now on screen: reset to _slidePrePageItem in GetData and replaced in
        /// OnPreScroll by the panel about to scroll in.
        /// </summary>
        private DownloadPageItem _currentPage;
        /// <summary>
        /// Tasks of the active tab, reloaded in GetData and OnUIShowChange; GetTotalCount and
        /// GetTaskListByPageIndex read it, so it must be loaded before either runs.
        /// </summary>
        private List<VideoDownloadService.VideoDownloadTask> _taskList;

        public override void OnCreate()
        {
            // The model is fetched first because the next lines hand it the behaviour's default
            // resources and page data.
            _downloadModel = GetCurrentPageYKData<YKDownloadPageData>();
            _downloadViewBehaviour = viewGameobject.AddComponent<DownloadListViewBehaviour>();
            _downloadModel.LoadDefaultRes(_downloadViewBehaviour._defaultRes);

            _slideView = _downloadViewBehaviour._slideView;

            _downloadViewBehaviour.SetPageUIData(_downloadModel);

            _slideView.MoveFactor = 28.0f;
            _slideView.FadeOutAlpha = 0.0f;

            _slideView.OnPreScrollCB += OnPreScroll;
            _slideView.OnScrollCB += OnScrollOver;
            _slideView.IsEnabled = true;
            _slideView.SupportDir = SlideDirection.Vertical;
            // Both count delegates return the number of pages, not tasks.
            _slideView.GetCount = GetTotalCount;
            _slideView.GetCountLoaded = GetTotalCount;

            // Swipes only record statistics; the slide view moves itself.
            _slideView._onSwiper = OnSwiper;

            _downloadViewBehaviour._scrollBar.onDownClick = OnScrollBarClickDown;
            _downloadViewBehaviour._scrollBar.onUpClick = OnScrollBarClickUp;
            _downloadViewBehaviour._scrollBar.onScrollValueChange = OnScrollValueChange;

            _downloadViewBehaviour._editButton.SetOnSelected(null, OnClickEditButton);
            _downloadViewBehaviour._selectAllButton.SetOnSelected(null, OnClickSelectAllButton);
            _downloadViewBehaviour._deleteButton.SetOnSelected(null, OnClickDeleteButton);
            _downloadViewBehaviour._closeBtn.SetOnSelected(null, OnClickCloseButton);
            _downloadViewBehaviour._emptyCloseBtn.SetOnSelected(null, OnClickCloseButton);

            Vector3 pagePos = viewTransform.localPosition;
            pagePos.z = _posZ;
            viewTransform.localPosition = pagePos;
            // isrecordUIStatus is false while the view is live; OnHide sets it true and OnKill
            // clears it again.
            _downloadModel.isrecordUIStatus = false;
        }

        public override void OnShow(ViewData data)
        {
            InitView();
        }

        /// <summary>
        /// Keeps the view object hidden and the loading animation running until the model raises
        /// _onTaskListDone, whose handler shows the list.
        /// </summary>
        private void InitView()
        {
            _downloadModel._onTaskListDone += OnTaskListDown;
            _downloadModel._onTaskChange += OnTaskChange;
            _downloadModel._UIShowChange += OnUIShowChange;
            _downloadModel._onTaskSelectChange += OnTaskSelectChange;
            _downloadViewBehaviour._onTabSelect = OnTabSelect;

            RefreshMemorySize();
            // Starting tab; OnTaskListDown replaces it with the model's UIState.
            _downloadViewBehaviour.selectTab = DownloadStateType.downloaded;
            viewGameobject.SetActive(false);
            ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
            
            _downloadModel.GetDownloadData();

            // The cancel handler is registered here and removed in OnHide, matching each show with
            // one hide.
            VRServiceManager.GetMessageService().RegisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
        }

        public override void OnHide()
        {
            // Leaving the page drops edit mode so the next show starts in normal mode.
            _downloadModel.isEditModel = false;
            viewGameobject.SetActive(false);
            _downloadModel._onTaskListDone -= OnTaskListDown;
            _downloadModel._onTaskChange -= OnTaskChange;
            _downloadModel._onTaskSelectChange -= OnTaskSelectChange;
            _downloadModel._UIShowChange -= OnUIShowChange;

            VRServiceManager.GetMessageService().UnregisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);

            _downloadModel.isrecordUIStatus = true;
        }
        public override void OnKill()
        {
            _downloadModel.isrecordUIStatus = false;
            base.OnKill();
        }
        /// <summary>
        /// Ignored while a pop view is open; otherwise it only records a statistic.
        /// </summary>
        protected void OnGlobalCancel(object obj)
        {
            if (YKPageManager.GetInstance().GetCurrentBasePage().HasViewPop())
            {
                return;
            }

            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnFunctionRseatClick("control_shutdown");
        }

        public override void OnBack()
        {
            InitView();
        }

        #region 任务

        private void OnTaskListDown()
        {
            // The tab follows the model's UIState before GetData runs, because GetTotalCount
            // branches on the behaviour's selectTab.
            _downloadViewBehaviour.selectTab = _downloadModel.UIState;
            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
            GetData();
        }
        private void GetData()
        {
            // A list that arrives after the view was hidden is not drawn.
            if(this.ViewStatus != ViewStatus.Show)
            {
                return;
            }
            viewGameobject.SetActive(true);
            // Each reload starts again at page 0 with the pre page item shown fully and the next
            // item hidden and not clickable.
            _downloadViewBehaviour._slideView.Reset();
            _taskList = _downloadModel.GetTaskList();
            _currentPage = _downloadViewBehaviour._slidePrePageItem;
            _currentPage.SetAlpha(1);
            _downloadViewBehaviour._slideNextPageItem.SetVisible(false);
            _downloadViewBehaviour._slideNextPageItem.SetColliderEnable(false);

            ShowStatistic();

            if (_taskList == null || _taskList.Count == 0)
            {
                _downloadViewBehaviour.ShowEmptyView();
                // The empty case sets the scroll bar to 0 and 0 directly, since RefreshScrollBar
                // would give a max of -1 for zero pages.
                _downloadViewBehaviour._scrollBar.scrollValue = 0;
                _downloadViewBehaviour._scrollBar.maxValue = 0;
            }
            else
            {
                // A fresh non-empty list always leaves edit mode.
                _downloadModel.isEditModel = false;
                _downloadViewBehaviour.emptyVisiable = false;
                _currentPage.SetDownloadTask(GetTaskListByPageIndex(0),0);
                _currentPage.SetColliderEnable(true);
                RefreshView();
                RefreshScrollBar();
            }
        }

        private void ShowStatistic()
        {
            YKStatisticMgr.GetInstance().GetDownloadStatistic().ShowDownloadPage();
            YKStatisticMgr.GetInstance().GetDownloadStatistic().ShowListBlock();
        }

        /// <summary>
        /// Only a task reaching the complete state refreshes the list; in the downloading tab an
        /// open episode-list pop view is refreshed too.
        /// </summary>
        private void OnTaskChange(VideoDownloadTask task)
        {
            VideoDownloadTaskInfo taskInfo = task.GetTaskInfo();
            if (taskInfo.DataStatus == DownloadState.DownloadState_COMPLETE)
            {
                OnUIShowChange();
                if (_downloadModel.UIState == DownloadStateType.downloading)
                {
                    DownloadContentEpisodeListView view = YKViewManager.GetInstance().GetPopView(YKPopViewType.YKDownloadEpisodeList) as DownloadContentEpisodeListView;
                    if (view != null && view.popViewStatus == YKPopViewStatus.Show)
                    {
                        view.RefreshList();
                    }
                }
            }
        }

        /// <summary>
        /// Reloads tasks while keeping the current page if it still exists. Example: 9 downloaded
        /// tasks make 3 pages; on page 2, deleting one task leaves 8 tasks and 2 pages, so CurIndex
        /// drops to 1. With no pages left it shows the empty view and returns before the refreshes.
        /// </summary>
        private void OnUIShowChange()
        {
            ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);

            uint currentIndex = _slideView.CurIndex;
            _taskList = _downloadModel.GetTaskList();
            // CurIndex is a page index, compared with the page count.
            if (GetTotalCount() > currentIndex)
            {
                _downloadViewBehaviour.emptyVisiable = false;
                _currentPage.SetDownloadTask(GetTaskListByPageIndex((int)currentIndex), (int)currentIndex);
            }
            else
            {
                if (GetTotalCount() == 0)
                {
                    _downloadViewBehaviour.ShowEmptyView();
                    _slideView.CurIndex = 0;
                    ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
                    return;
                }
                else
                {
                    _downloadViewBehaviour.emptyVisiable = false;
                    _slideView.CurIndex = GetTotalCount() - 1;
                    currentIndex = _slideView.CurIndex;
                    _currentPage.SetDownloadTask(GetTaskListByPageIndex((int)currentIndex), (int)currentIndex);
                }
            }

            RefreshSelectInfo();
            RefreshScrollBar();
            RefreshView();
            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
        }

        private void OnTaskSelectChange()
        {
            RefreshSelectInfo();
        }
        #endregion
        private void RefreshMemorySize()
        {
            // Free and total space come from Util and are shown with each RefreshView.
            float leftDisk = Util.GetPhoneSpaceLeft();
            float totalDisk = Util.GetPhoneTotalSpace();
            _downloadViewBehaviour.SetTotalMemorySize(leftDisk, totalDisk);
        }

        /// <summary>
        /// Picking the tab already shown is ignored. Otherwise edit mode and all selections are
        /// cleared first, the statistic records the tab being left because UIState is not yet
        /// updated, and GetData then reloads for the new tab.
        /// </summary>
        private void OnTabSelect(int selectTab)
        {
            if ((int)_downloadModel.UIState == selectTab)
            {
                return;
            }
            _downloadModel.isEditModel = false;
            _downloadModel.SelectAllTaskItem(false);
            RefreshView();
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnDownloadingRseatClick(_downloadModel.UIState == DownloadStateType.downloading ? "downloading" : "downloaded");
            _downloadViewBehaviour.selectTab = (DownloadStateType)selectTab;
            _downloadModel.UIState = (DownloadStateType)selectTab;
            YKStatisticMgr.GetInstance().GetDownloadStatistic().SetStateType((DownloadStateType)selectTab);
            GetData();
        }

        private void OnClickEditButton(object obj)
        {
            // Toggles edit mode; leaving it clears all selections so none carry into normal mode.
            _downloadModel.isEditModel = !_downloadModel.isEditModel;
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnFunctionRseatClick(_downloadModel.isEditModel ? "edit" : "cancel");

            if (!_downloadModel.isEditModel)
            {
                _downloadModel.SelectAllTaskItem(false);
            }

            RefreshView();
        }

        private void OnClickSelectAllButton(object obj)
        {
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnFunctionRseatClick("selectAll");
            // Acts as a toggle: when all tasks are already selected, it deselects them all.
            _downloadModel.SelectAllTaskItem(!_downloadModel.IsSellectAll());
        }

        private void OnClickDeleteButton(object obj)
        {
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnFunctionRseatClick("delete");
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnShowBlock("downDelete", string.Empty, string.Empty);
            // The confirm callback gets a bool; on confirm the selected tasks are deleted and edit
            // mode is flipped, which from edit mode leaves it and clears selections.
            CommonAlertPopData data = new CommonAlertPopData((_obj) =>
            {
                bool sure = (bool)_obj;
                if (sure)
                {
                    YKStatisticMgr.GetInstance().GetDownloadStatistic().OnDownDeleteRseatClick("delete");
                    _downloadModel.DelectSelectedTaskItem();
                    _downloadModel.isEditModel = !_downloadModel.isEditModel;
                    if (!_downloadModel.isEditModel)
                    {
                        _downloadModel.SelectAllTaskItem(false);
                    }
                    RefreshView();
                }
                else
                {
                    YKStatisticMgr.GetInstance().GetDownloadStatistic().OnDownDeleteRseatClick("cancel");
                }
            }, null, "确认要删除选中的视频吗?", "删除", "取消", true, false);
            YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, data);
        }

        private void OnClickCloseButton(object obj)
        {
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnFunctionRseatClick("shutdown");
            SwitchToPreviousPage();
        }

        /// <summary>
        /// Pushes disk space, edit mode and selection state into the behaviour and the current
        /// page.
        /// </summary>
        private void RefreshView()
        {
            RefreshMemorySize();
            _downloadViewBehaviour.editModel = _downloadModel.isEditModel;
            _currentPage.RefreshEditShow();
            RefreshSelectInfo();
        }

        /// <summary>
        /// Fills the incoming panel before it moves; startIndex is the page index it will show.
        /// </summary>
        private void OnPreScroll(SlideView.SlidePanel panel, uint startIndex)
        {
            _currentPage = panel as DownloadPageItem;
            _currentPage.SetDownloadTask(GetTaskListByPageIndex((int)startIndex), (int)startIndex);
            _currentPage.RefreshEditShow();
        }



        /// <summary>
        /// Page count is ceil(task count / totalNum): 7 downloading tasks give ceil(7/3) = 3 pages,
        /// 7 downloaded tasks give ceil(7/4) = 2.
        /// </summary>
        private uint GetTotalCount()
        {
            if (_downloadViewBehaviour.selectTab == DownloadStateType.downloading)
            {
                int number = Mathf.CeilToInt((float)_taskList.Count / totalNum);
                return (uint)number;
            }

            int totalPage = Mathf.CeilToInt((float)_taskList.Count / totalNum);
            return (uint)totalPage ;
        }

        /// <summary>
        /// Tasks per page: 3 in the downloading tab, 4 otherwise, taken from the model's UIState.
        /// </summary>
        private int totalNum
        {
            get
            {
                return _downloadModel.UIState == DownloadStateType.downloading ? 3 : 4;
            }
        }

        /// <summary>
        /// Slices one page from _taskList. Example: 7 tasks, page 1, 4 per page gives showNum =
        /// min(4, 7 - 4) = 3, so indices 4 to 6. A page past the end gives a negative showNum and
        /// an empty list.
        /// </summary>
        private List<VideoDownloadService.VideoDownloadTask> GetTaskListByPageIndex(int pageIndex)
        {
            List<VideoDownloadService.VideoDownloadTask> items = new List<VideoDownloadTask>();
            int showNum = Mathf.Min(totalNum, _taskList.Count - pageIndex * totalNum);
            for (int i = pageIndex * totalNum; i < showNum + pageIndex * totalNum; i++)
            {
                items.Add(_taskList[i]);
            }

            return items;
        }

        /// <summary>
        /// After a scroll settles, the scroll bar is moved to the new page.
        /// </summary>
        protected void OnScrollOver(SlideView.SlidePanel panel, uint startIndex)
        {
            RefreshScrollBar();
            _currentPage.RefreshEditShow();
        }
        /// <summary>
        /// An UP swipe is logged as pageDown, so UP means the next page.
        /// </summary>
        private void OnSwiper(SwipeDirection direction)
        {
            if (direction == SwipeDirection.UP)
            {
                YKStatisticMgr.GetInstance().GetDownloadStatistic().OnFunctionRseatClick("pageDown");
            }
            else if (direction == SwipeDirection.DOWN)
            {
                YKStatisticMgr.GetInstance().GetDownloadStatistic().OnFunctionRseatClick("pageUp");
            }
        }
        private void OnScrollBarClickDown()
        {
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnFunctionRseatClick("pageDown_click");
            // The down button moves the list with an UP swipe, matching OnSwiper's mapping.
            _slideView.MoveByButtonQuick(SwipeDirection.UP);
        }

        private void OnScrollBarClickUp()
        {
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnFunctionRseatClick("pageUp_click");
            _slideView.MoveByButtonQuick(SwipeDirection.DOWN);
        }

        /// <summary>
        /// To jump to any page, CurIndex is set one step short of the target so the single quick
        /// move in that direction ends on value. Example: from page 0 to 3, CurIndex becomes 2 and
        /// the list moves UP once.
        /// </summary>
        private void OnScrollValueChange(int value)
        {
            if (value == _slideView.CurIndex)
            {
                return;
            }
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnFunctionRseatClick("scroll");
            if (value > _slideView.CurIndex)
            {
                _slideView.CurIndex = (uint)value - 1;
                _slideView.MoveByButtonQuick(SwipeDirection.UP);
            }
            else
            {
                _slideView.CurIndex = (uint)value + 1;
                _slideView.MoveByButtonQuick(SwipeDirection.DOWN);
            }
        }

        private void RefreshScrollBar()
        {
            // The max value is the last page index, page count minus one.
            _downloadViewBehaviour._scrollBar.maxValue = (int)GetTotalCount() - 1;
            _downloadViewBehaviour._scrollBar.scrollValue = (int)_slideView.CurIndex;
        }

        /// <summary>
        /// Outside edit mode no selection counts are shown, so nothing is refreshed.
        /// </summary>
        private void RefreshSelectInfo()
        {
            if (!_downloadModel.isEditModel)
            {
                return;
            }
            _downloadViewBehaviour.selectedAll = _downloadModel.IsSellectAll();
            _downloadViewBehaviour.selectNum = _downloadModel.GetSelectTaskItemList().Count;
            _currentPage.RefreshEditShow();
        }

        /// <summary>
        /// Asset bundle and asset names used to load this view's prefab.
        /// </summary>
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
                return "downloadEdit";
            }
        }
    }
}
