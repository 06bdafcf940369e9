/*
 * Holds the data behind a video download page. It pulls the task list from the download service
 * and splits it into unfinished and completed groups. It also keeps a selected flag per task for
 * bulk selection and deletion. GetDownloadData asks the service for tasks; the DownLoadTaskList
 * callback clears and refills the task collections, hooks OnStatusChanged onto unfinished tasks,
 * and queues the list-done callback. Completed episodes are grouped by album id, and each album
 * shows as a single row; UIState picks which group the list and selection methods work on. A
 * second part checks whether a video may be downloaded or played and, on refusal, opens a login,
 * VIP or purchase popup whose outcome reruns the check.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using galriLia;
using Passport;
namespace ValleTra.YKUI
{

    /// <summary>
    /// Implements YKLoginManage.IYKLogin so OpenLogin can pass this object to YKLoginManage and get
    /// the login result back through LoginSuccessfulExit.
    /// </summary>
    public class YKDownloadPageData : YkBasePageData, YKLoginManage.IYKLogin
    {
        public static bool DebugDownloadModel = false;
        /// <summary>
        /// Tag passed as the first argument of the LogInfo calls in this class.
        /// </summary>
        public const string LOG_TAG = "yk download";
        /// <summary>
        /// Assigned in OnCreate, so GetDownloadData and DelectSelectedTaskItem need OnCreate to
        /// have run first.
        /// </summary>
        VideoDownloadService _downloadService;
        
        /// <summary>
        /// Filled by LoadDefaultRes from sprites on child Images and read by GetDefaultRes; a later
        /// sprite for the same key replaces the earlier one.
        /// </summary>
        private Dictionary<DownloadResKey, UnityEngine.Object> _defaultResource = new Dictionary<DownloadResKey, UnityEngine.Object>();

        //第一组
        List<VideoDownloadService.VideoDownloadTask> _taskProgressList = new List<VideoDownloadService.VideoDownloadTask>();
        /// <summary>
        /// Selected flag for each unfinished task, false when added; AddToDownloadingList and
        /// RemoveFromDownloadingList keep it in step with _taskProgressList.
        /// </summary>
        Dictionary<VideoDownloadService.VideoDownloadTask,  bool> _taskProgressUIStatusDic = new Dictionary<VideoDownloadService.VideoDownloadTask,  bool>();

        //第二组
        List<VideoDownloadService.VideoDownloadTask> _taskFinishList = new List<VideoDownloadService.VideoDownloadTask>();
        /// <summary>
        /// Selected flag for every completed task, including each episode of an album, not just the
        /// tasks shown as rows.
        /// </summary>
        Dictionary<VideoDownloadService.VideoDownloadTask, bool> _taskFinishUIStatusDic = new Dictionary<VideoDownloadService.VideoDownloadTask, bool>();
        /// <summary>
        /// Rows shown in the downloaded state: one per single video plus one per album, represented
        /// by the first episode added for it, kept sorted by createTime.
        /// </summary>
        List<VideoDownloadService.VideoDownloadTask> _taskFinishUIList = new List<VideoDownloadService.VideoDownloadTask>();
        /// <summary>
        /// Album id to its completed episodes; only tasks whose episodeId differs from albumId are
        /// stored here.
        /// </summary>
        Dictionary<long,List<VideoDownloadService.VideoDownloadTask>> _taskEpisodeDict = new Dictionary<long, List<VideoDownloadService.VideoDownloadTask>>();

		/// <summary>
		/// When true, DownLoadTaskList keeps the current UIState instead of recomputing it from the
		/// task counts.
		/// </summary>
		public bool isrecordUIStatus = false;

        //外部的任务数据
        public Dictionary<VideoDownloadService.VideoDownloadTask, bool> TaskUiStatusDic
        {
            // Returns the dictionary itself, not a copy, so writes by callers change the selection
            // held here.
            get { return _taskProgressUIStatusDic; }
        }

        //外部接口
        public List<VideoDownloadService.VideoDownloadTask> GetTaskList()
        {
            // Returns the live list for the current state, so callers see later additions and
            // removals.
            if (UIState == DownloadStateType.downloading)
            {
                return _taskProgressList;
            }
            else
            {
                return _taskFinishUIList;
            }
        }

        /// <summary>
        /// Asynchronous: the tasks arrive later in DownLoadTaskList, and the null is handed back to
        /// it as its param.
        /// </summary>
        public void GetDownloadData()
        {
                   DordatorLog.LogInfo(LOG_TAG, string.Format("点击进入下载页 GetDownloadData"));
            _downloadService.GetTasks(DownLoadTaskList, null);
        }

        /// <summary>
        /// Returns the stored list after sorting it in place, so the caller holds the same instance
        /// kept in _taskEpisodeDict. Returns null for single videos and for albums with no
        /// completed episodes.
        /// </summary>
        public List<VideoDownloadService.VideoDownloadTask> GetEpisodeContentData(long albumId)
        {
            if (_taskEpisodeDict.ContainsKey(albumId))
            {
                var eList = _taskEpisodeDict[albumId];
                eList.Sort(SortEpisodesTaskList);
                return eList;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Counts selected episodes of an album, e.g. three episodes with flags true, false, true
        /// give 2. An album with no grouped episodes gives 0.
        /// </summary>
        public int GetEpisodeContentSelectTotal(long albumId)
        {
            int selectTotal = 0;
            var list = GetEpisodeContentData(albumId);
            if (list == null) return 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (_taskFinishUIStatusDic.ContainsKey(list[i]) && _taskFinishUIStatusDic[list[i]])
                {
                    ++selectTotal;
                }
            }
            return selectTotal;
        }

        //内部方法
        void DownLoadTaskList(VideoDownloadService.VideoDownloadTask[] tasks, object param)
            {
                    // Receives the full task set from GetTasks. All six collections are cleared
                    // first, so the previous selection flags are discarded on every reload.
                    DordatorLog.LogInfo(LOG_TAG, string.Format("点击进入下载页 进入完成"));
                        _taskProgressList.Clear();
                        _taskProgressUIStatusDic.Clear();
                        _taskFinishList.Clear();
                        _taskFinishUIStatusDic.Clear();
                        _taskEpisodeDict.Clear();
                        _taskFinishUIList.Clear();
                
                        // Completed tasks go through AddToFinishList for album grouping.
                        // Unfinished ones get OnStatusChanged as their callback, so each can move
                        // to the finished group when it completes.
                        for (int i = 0; i < tasks.Length; i++)
                        {
                            var task = tasks[i];
                            if (task.GetTaskInfo().DataStatus == DownloadState.DownloadState_COMPLETE)
                            {
                                AddToFinishList(task);
                            }
                            else
                            {
                                _taskProgressList.Add(task);
                                task.SetCallback(OnStatusChanged);
                                _taskProgressUIStatusDic.Add(task, false);
                            }
                        }

                        // With isrecordUIStatus false, the state is recomputed, e.g. 0 finished
                        // and 2 unfinished give downloading.
                        if (!isrecordUIStatus)
                        {
                            UIState = GetState();
                        }

                        // Statistics receive the state only after it may have been recomputed
                        // above.
                        YKStatisticMgr.GetInstance().GetDownloadStatistic().SetStateType(UIState);

                        // The list-done callback is not called directly; it is passed to
                        // RegisterEventAction with id 0, so when it runs depends on that service.
                        VRServiceManager.GetGameObjectService().RegisterEventAction(0, par =>
                        {
                            if (_onTaskListDone != null)
                            {
                                _onTaskListDone();
                            }
                        });
            }
            /// <summary>
            /// 获取当前状态
            /// </summary>
            /// <returns></returns>
            DownloadStateType GetState()
            {
                // Downloading only when nothing is finished and something is still in progress.
                // E.g. 1 finished and 5 unfinished give downloaded, and an empty task set also
                // gives downloaded.
                if (_taskFinishList.Count == 0 && _taskProgressList.Count > 0)
                {
                    return DownloadStateType.downloading;
                }
                else
                {
                    return DownloadStateType.downloaded;
                }
            }

            /// <summary>
            /// Contains checks keep the finish list and the flag dictionary free of duplicates when
            /// a task is added again.
            /// </summary>
            void AddToFinishList(VideoDownloadService.VideoDownloadTask task)
            {
                if (!_taskFinishList.Contains(task))
                {
                    _taskFinishList.Add(task);
                }

                if (!_taskFinishUIStatusDic.ContainsKey(task))
                {
                    _taskFinishUIStatusDic.Add(task, false);
                }

                var tInfo = task.GetTaskInfo();

                //不同的专辑和剧集
                if (tInfo.episodeId != tInfo.albumId)
                {
                    // A task whose episodeId differs from its albumId is an episode. Only the
                    // first episode added for an album goes into the shown list, so the album
                    // appears as one row represented by that task.
                    if (_taskEpisodeDict.ContainsKey(tInfo.albumId))
                    {
                        _taskEpisodeDict[tInfo.albumId].Add(task);
                    }
                    else
                    {
                        _taskEpisodeDict.Add(tInfo.albumId, new List<VideoDownloadService.VideoDownloadTask>());
                        _taskEpisodeDict[tInfo.albumId].Add(task);
                        if (!_taskFinishUIList.Contains(task))
                        {
                            _taskFinishUIList.Add(task);
                            // Re-sorted after each insert so rows stay in ascending createTime
                            // order.
                            _taskFinishUIList.Sort(SortTaskListByCreateTime);
                        }
                    }
                }
                else
                {
                    // A single video, with episodeId equal to albumId, is shown as its own row.
                    if (!_taskFinishUIList.Contains(task))
                    {
                        _taskFinishUIList.Add(task);
                        _taskFinishUIList.Sort(SortTaskListByCreateTime);
                    }
                }
            }

            /// <summary>
            /// Undoes AddToFinishList. Each removal is guarded, so a task missing from a collection
            /// is skipped.
            /// </summary>
            void RemoveFromFinishList(VideoDownloadService.VideoDownloadTask task)
            {
                if (_taskFinishList.Contains(task))
                {
                    _taskFinishList.Remove(task);
                }

                if (_taskFinishUIStatusDic.ContainsKey(task))
                {
                    _taskFinishUIStatusDic.Remove(task);
                }

                var tInfo = task.GetTaskInfo();

                //不同的专辑和剧集
                if (tInfo.episodeId != tInfo.albumId)
                {
                    if (_taskEpisodeDict.ContainsKey(tInfo.albumId) && _taskEpisodeDict[tInfo.albumId].Contains(task))
                    {
                        _taskEpisodeDict[tInfo.albumId].Remove(task);
                        // The album row is removed only when the album's last episode goes. The
                        // search matches by albumId, not by task, because the row is whichever
                        // episode was added first, not necessarily the one removed here.
                        if (_taskEpisodeDict[tInfo.albumId].Count == 0)
                        {
                            _taskEpisodeDict.Remove(tInfo.albumId);
                            for (int i = 0; i < _taskFinishUIList.Count; i++)
                            {
                                if (_taskFinishUIList[i].GetTaskInfo().albumId == tInfo.albumId)
                                {
                                    _taskFinishUIList.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (_taskFinishUIList.Contains(task))
                    {
                        _taskFinishUIList.Remove(task);
                    }
                }
            }

            /// <summary>
            /// Contains checks keep the list and the flag dictionary free of duplicates; a new task
            /// starts unselected.
            /// </summary>
            void AddToDownloadingList(VideoDownloadService.VideoDownloadTask task)
            {
                if (!_taskProgressList.Contains(task))
                {
                    _taskProgressList.Add(task);
                }

                if (!_taskProgressUIStatusDic.ContainsKey(task))
                {
                    _taskProgressUIStatusDic.Add(task, false);
                }
            }

            /// <summary>
            /// Each removal is guarded, so a task absent from either collection is skipped without
            /// error.
            /// </summary>
            void RemoveFromDownloadingList(VideoDownloadService.VideoDownloadTask task)
            {
                if (_taskProgressList.Contains(task))
                {
                    _taskProgressList.Remove(task);
                }

                if (_taskProgressUIStatusDic.ContainsKey(task))
                {
                    _taskProgressUIStatusDic.Remove(task);
                }
            }

            /// <summary>
            /// Set on unfinished tasks by DownLoadTaskList. A task that is no longer in the
            /// in-progress dictionary, for example after deletion, is logged and ignored. When a
            /// task completes, it moves to the finished group. The change callback is queued for
            /// every status change, not only for completion.
            /// </summary>
            void OnStatusChanged(VideoDownloadService.VideoDownloadTask task)
            {
                if (!_taskProgressUIStatusDic.ContainsKey(task))
                {
                    DordatorLog.LogError("the task have removed, albumId is " + task.GetTaskInfo().albumId);
                    return;
                }
                if (task.GetTaskInfo().DataStatus == DownloadState.DownloadState_COMPLETE)
                {
                    DordatorLog.LogInfo(LOG_TAG, string.Format("({0}) 任务下载完成", task.GetTaskInfo().episodeId));
                    RemoveFromDownloadingList(task);
                    AddToFinishList(task);
                }
                VRServiceManager.GetGameObjectService().RegisterEventAction(0, par =>
                {
                    if (_onTaskChange != null)
                    {
                        _onTaskChange(task);
                    }
                });
            }

            /// <summary>
            /// Comparer for ascending createTime: the difference is cast to int, e.g. 100 against
            /// 250 gives -150, so a sorts before b.
            /// </summary>
            int SortTaskListByCreateTime(VideoDownloadService.VideoDownloadTask a, VideoDownloadService.VideoDownloadTask b)
            {
                var taskInfoA = a.GetTaskInfo();
                var taskInfoB = b.GetTaskInfo();
                return (int)(taskInfoA.createTime - taskInfoB.createTime);
            }

            /// <summary>
            /// The branch depends only on a's sourceCode. 0 sorts by ascending order, e.g. 3
            /// against 1 gives 2, so a goes after b. 1 compares the time strings with b first, so
            /// later times come first. Any other code treats the pair as equal.
            /// </summary>
            int SortEpisodesTaskList(VideoDownloadService.VideoDownloadTask a, VideoDownloadService.VideoDownloadTask b)
            {
                var taskInfoA = a.GetTaskInfo();
                var taskInfoB = b.GetTaskInfo();

                if (taskInfoA.sourceCode == 0)
                {
                    return (int)(taskInfoA.order - taskInfoB.order);
                }
                else if (taskInfoA.sourceCode == 1)
                {
                    return string.Compare(taskInfoB.time,taskInfoA.time);
                }
                return 0;
            }

            // 选择
            public bool IsSellectAll()
            {
                // True when every flag in the current group is true; an empty group also gives
                // true.
                if (UIState == DownloadStateType.downloading)
                {
                    foreach (var item in _taskProgressUIStatusDic)
                    {
                        if (!item.Value)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    foreach (var item in _taskFinishUIStatusDic)
                    {
                        if (!item.Value)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// Only the group chosen by UIState changes. Keys are copied to a list first because
            /// changing values while enumerating the dictionary can throw InvalidOperationException
            /// on older .NET runtimes.
            /// </summary>
            public void SelectAllTaskItem(bool selected = true)
            {
                if (_taskProgressUIStatusDic == null || _taskFinishUIStatusDic == null) return;

                if (UIState == DownloadStateType.downloading)
                {
                    var taskProgressUIStatusKeys = _taskProgressUIStatusDic.Keys.ToList();
                    for (int i = 0; i < taskProgressUIStatusKeys.Count; i++)
                    {
                        _taskProgressUIStatusDic[taskProgressUIStatusKeys[i]] = selected;
                    }
                }
                else
                {
                    var taskFinishUIStatusKeys = _taskFinishUIStatusDic.Keys.ToList();
                    for (int i = 0; i < taskFinishUIStatusKeys.Count; i++)
                    {
                        _taskFinishUIStatusDic[taskFinishUIStatusKeys[i]] = selected;
                    }
                }
                if (_onTaskSelectChange != null)
                {
                    _onTaskSelectChange();
                }

            }

            /// <summary>
            /// Builds a new list in dictionary enumeration order. In the downloaded state it holds
            /// every selected episode, not only the shown rows.
            /// </summary>
            public List<VideoDownloadService.VideoDownloadTask> GetSelectTaskItemList()
            {
                var taskList = new List<VideoDownloadService.VideoDownloadTask>();
                if (UIState == DownloadStateType.downloading)
                {
                    foreach (var item in _taskProgressUIStatusDic)
                    {
                        if (item.Value)
                        {
                            taskList.Add(item.Key);
                        }
                    }
                }
                else
                {
                    foreach (var item in _taskFinishUIStatusDic)
                    {
                        if (item.Value)
                        {
                            taskList.Add(item.Key);
                        }
                    }
                }
                return taskList;
            }

            /// <summary>
            /// The service removes the tasks first, then the local collections. Both local removals
            /// run for each task because it may be in either group. The view-change callback fires
            /// afterwards.
            /// </summary>
            public void DelectSelectedTaskItem()
            {
                var tList = GetSelectTaskItemList();
                _downloadService.RemoveTasks(tList.ToArray());
                for (int i = 0; i < tList.Count; i++)
                {
                    RemoveFromDownloadingList(tList[i]);
                    RemoveFromFinishList(tList[i]);
                }
                tList.Clear();
                CallViewChange();
            }

            /// <summary>
            /// In the downloaded state an album row counts as selected only when all its episodes
            /// are. E.g. three episodes with one false give false. A row with no grouped episodes
            /// uses its own flag, and an unknown task gives false.
            /// </summary>
            public bool IsSelectedTaskItem(VideoDownloadService.VideoDownloadTask taskData)
            {
                if (taskData == null)
                {
                    return false;
                }
                if (UIState == DownloadStateType.downloading)
                {
                    if (_taskProgressUIStatusDic.ContainsKey(taskData))
                    {
                        return _taskProgressUIStatusDic[taskData];
                    }
                }
                else
                {
                    var list = GetEpisodeContentData(taskData.GetTaskInfo().albumId);
                    if (list != null && list.Count > 0)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (_taskFinishUIStatusDic.ContainsKey(list[i]) && !_taskFinishUIStatusDic[list[i]])
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                    else
                    {
                        if (_taskFinishUIStatusDic.ContainsKey(taskData))
                        {
                            return _taskFinishUIStatusDic[taskData];
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// In the downloaded state, choosing an album row sets the flag on all its episodes.
            /// That branch reads taskData's info, so callers pass a task, not null. The
            /// select-change callback fires in both states.
            /// </summary>
            public void SelectedTaskItem(VideoDownloadService.VideoDownloadTask taskData, bool isSelected)
            {
                if (UIState == DownloadStateType.downloaded)
                {
                    var list = GetEpisodeContentData(taskData.GetTaskInfo().albumId);
                    if (list != null && list.Count > 0)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (_taskFinishUIStatusDic.ContainsKey(list[i]))
                            {
                                _taskFinishUIStatusDic[list[i]] = isSelected;
                            }
                        }
                    }
                    else
                    {
                        if (_taskFinishUIStatusDic.ContainsKey(taskData))
                        {
                            _taskFinishUIStatusDic[taskData] = isSelected;
                        }
                    }
                }
                else
                {
                    if (_taskProgressUIStatusDic.ContainsKey(taskData))
                    {
                        _taskProgressUIStatusDic[taskData] = isSelected;
                    }
                }

                if (_onTaskSelectChange != null)
                {
                    _onTaskSelectChange();
                }
            }

            /// <summary>
            /// Holds a copy of one album's episode flags so they can be edited and then either
            /// applied with ApplySelectInfoFromTemp or discarded with ClearTaskTemp.
            /// </summary>
            Dictionary<VideoDownloadService.VideoDownloadTask, bool> _taskTempEpisodeUIStatusDic = new Dictionary<VideoDownloadService.VideoDownloadTask, bool>();

            /// <summary>
            /// Cleared first, so the copy holds only this album's episodes; an album with no
            /// grouped episodes leaves it empty.
            /// </summary>
            public void CreateTaskTemp(long albumId)
            {
                _taskTempEpisodeUIStatusDic.Clear();
                var list = GetEpisodeContentData(albumId);
                if (list == null) return;

                for (int i = 0; i < list.Count; i++)
                {
                    if (_taskFinishUIStatusDic.ContainsKey(list[i]))
                    {
                        _taskTempEpisodeUIStatusDic.Add(list[i], _taskFinishUIStatusDic[list[i]]);
                    }
                }
            }

            /// <summary>
            /// Tasks not in the copy read as unselected.
            /// </summary>
            public bool GetSelect(VideoDownloadService.VideoDownloadTask task)
            {
                if (_taskTempEpisodeUIStatusDic.ContainsKey(task))
                {
                    return _taskTempEpisodeUIStatusDic[task];
                }
                return false;
            }

            /// <summary>
            /// Adds a task not yet in the copy instead of failing.
            /// </summary>
            public void SetSelect(VideoDownloadService.VideoDownloadTask task, bool select)
            {
                if (_taskTempEpisodeUIStatusDic.ContainsKey(task))
                {
                    _taskTempEpisodeUIStatusDic[task] = select;
                }
                else
                {
                    _taskTempEpisodeUIStatusDic.Add(task, select);
                }
            }

            /// <summary>
            /// Copies flags back only for tasks still in the finished flag dictionary. The copy is
            /// cleared by default; pass false to keep editing it after applying.
            /// </summary>
            public void ApplySelectInfoFromTemp(bool isClearTemp = true)
            {
                var tempTaskKeys = _taskTempEpisodeUIStatusDic.Keys.ToList();
                for (int i = 0; i < tempTaskKeys.Count; i++)
                {
                    if (_taskFinishUIStatusDic.ContainsKey(tempTaskKeys[i]))
                    {
                        _taskFinishUIStatusDic[tempTaskKeys[i]] = _taskTempEpisodeUIStatusDic[tempTaskKeys[i]];
                    }
                }

                if (_onTaskSelectChange != null)
                {
                    _onTaskSelectChange();
                }

                if (isClearTemp)
                {
                    ClearTaskTemp();
                }
            }

            public void ClearTaskTemp()
            {
                _taskTempEpisodeUIStatusDic.Clear();
            }

            /// <summary>
            /// Fires the view-change callback; only DelectSelectedTaskItem calls it here.
            /// </summary>
            void CallViewChange()
            {
                if (_UIShowChange != null)
                {
                    _UIShowChange();
                }
            }

            /// <summary>
            /// Tries DownloadResKey values 0 to 9, using each value's ToString as a child name.
            /// Children that are missing, have no Image, or have a null sprite are skipped.
            /// </summary>
            public void LoadDefaultRes(Transform trans)
            {
                for (int i = 0; i < 10; i++)
                {
                    var resKey = (DownloadResKey)i;
                    var target = trans.Find(resKey.ToString());
                    if (target != null)
                    {
                        var image = target.GetComponent<Image>();
                        if (image != null)
                        {
                            AddToDict<Sprite>(resKey, image.sprite);
                        }
                    }
                }
            }

            /// <summary>
            /// With Unity's overloaded ==, a destroyed object also counts as null here and is not
            /// stored.
            /// </summary>
            void AddToDict<T>(DownloadResKey key, T obj) where T : UnityEngine.Object
            {
                if (obj == null) return;

                if (_defaultResource.ContainsKey(key))
                {
                    _defaultResource[key] = obj;
                }
                else
                {
                    _defaultResource.Add(key, obj);
                }
            }

            /// <summary>
            /// A stored object that is not a T makes the cast throw InvalidCastException; a missing
            /// key is logged and gives null.
            /// </summary>
            public T GetDefaultRes<T>(DownloadResKey key) where T :UnityEngine.Object
            {
                if (_defaultResource.ContainsKey(key))
                {
					return (T)_defaultResource[key];
                }
                DordatorLog.LogError("Mrq Download", string.Format("type of ({0} res is null )", key), false);
                return null;
            }

        #region 主界面显示的数据用接口设置

        ////===========================编辑状态主页面=====================================
        bool _isEditModel = false; //是否处于编辑状态(在每次使用前重置此参数防止有使用部分)
        public bool isEditModel
        {
            get
            {
                return _isEditModel;
            }
            set
            {
                _isEditModel = value;
            }
        }

        DownloadStateType _UIState;//编辑的物体状态类型(显示已下载还是正在下载)
        /// <summary>
        /// Picks the group used by GetTaskList and the selection methods; DownLoadTaskList sets it
        /// unless isrecordUIStatus is true.
        /// </summary>
        public DownloadStateType UIState
        {
            get
            {
                return _UIState;
            }
            set
            {
                _UIState = value;
            }
        }

        /// <summary>
        /// Callbacks for the view: list-done after a reload, task change after each status change,
        /// select change after selection edits, and UI change after deletion. Each is null-checked
        /// before use.
        /// </summary>
        public VoidCallBack _onTaskListDone;
        public OnDownloadTaskStatusChange _onTaskChange;
        public VoidCallBack _onTaskSelectChange;
        public VoidCallBack _UIShowChange;

        #endregion

        #region 事件

        /// <summary>
        /// 页面创建时被调用
        /// </summary>
        public override void OnCreate()
        {
            // Must run before GetDownloadData or deletion, since both use the service fetched
            // here.
            _downloadService = VRServiceManager.GetVideoDownloadService();
        }

        /// <summary>
        /// 页面销毁时被调用
        /// </summary>
        public override void OnDestory()
        {
            base.OnDestory();
        }
        #endregion
        #region 鉴权下载

        /// <summary>
        /// Holds the pending success callback of a check. A new OffLinePlayCheck replaces it, and
        /// it is cleared once it has run.
        /// </summary>
        TaskVoidCallBack _checkOkCallBack;

        /// <summary>
        /// 下载相关鉴权，下载成功回调
        /// </summary>
        /// <param name="taskInfo"></param>
        /// <param name="checkOkBack"></param>
        public void OffLinePlayCheck(ValleTra.VideoDownloadService.VideoDownloadTaskInfo taskInfo, 
            TaskVoidCallBack checkOkBack)
        {
            // Stored before any check because OnCheckResult, and the rechecks it starts later,
            // read this field.
            _checkOkCallBack = checkOkBack;

            //如果是免费视频下载鉴权
            if (taskInfo.GetEpisodeVipType() == AuthVideoVipType.Free)
            {
                // A free video still downloading with streamisVip 0 or isMemberOnlyDown 1 needs
                // the user to be a VR VIP; otherwise code 1 is reported. All other free cases pass
                // with code 0.
                if (taskInfo.DataStatus != DownloadState.DownloadState_COMPLETE && 
                    (taskInfo.streamisVip == 0 || taskInfo.isMemberOnlyDown == 1))
                {
                    if (!VRServiceManager.GetLoginService().GetPassportUser().IsVRVip())
                    {
                        DordatorLog.LogInfo(LOG_TAG, "下载鉴权:本视频是下载中的,视频是免费的(但是要求vip码流或者仅vip可下载)");
                        OnCheckResult(1, taskInfo);
                        return;
                    }
                }
                //或者已下载的免费视频查看都不需要鉴权
                DordatorLog.LogInfo(LOG_TAG, "下载鉴权:该视频为免费，无需鉴权");
                OnCheckResult(0, taskInfo);
                return;
            }

            //判断当前账户是否已经登陆
            LoginService ls = VRServiceManager.GetLoginService();
            // A paid video needs a login. If logged in, a batch auth runs on the episode id with a
            // fresh token and its result code goes to OnCheckResult; otherwise code 1 is reported
            // at once.
            if (ls.IsLogin())
            {
                long tmpAid = taskInfo.episodeId;
                uint _authToken = ProxyServer.Inst.GetToken();
                VRServiceManager.GetLoginService().GetPassportUser().PrepareBatchAuth(_authToken, tmpAid.ToString(),
                    (uint tokenIndex, int ret) => { OnCheckResult(ret, taskInfo); });
            }
            else
            {
                DordatorLog.LogInfo(LOG_TAG, "下载相关鉴权:本视频不是免费的,账户未登陆");
                OnCheckResult(1, taskInfo);
            }
        }

        //VIP弹窗
        public void OnCheckResult(int code, ValleTra.VideoDownloadService.VideoDownloadTaskInfo task)
        {
            DordatorLog.LogInfo(LOG_TAG, "鉴权结果 = [" + code + "]");
            // Code 0 runs the success callback once and clears it; any other code leads to a popup
            // or a toast.
            if (code == 0) //允许播放
            {
                if (_checkOkCallBack != null)
                {
                    _checkOkCallBack(task);
                    _checkOkCallBack = null;
                }
            }
            else //弹出提示界面 需要要登陆
            {
                CommonAlertPopData alert = null;
                LoginService ls = VRServiceManager.GetLoginService();
                if (ls.IsLogin())
                {
                    // Code 61 for a logged-in user shows a toast and returns without a popup.
                    if (code == 61)
                    {
                        new Toast(YKPageType.None).Show("账户异常,请检查", false);
                        return;
                    }
                    else
                    {
                        // Runs when the cashier closes. A paid single video that is still
                        // downloading makes the service reset the task and drops the success
                        // callback. Any other paid step reruns OffLinePlayCheck with the same
                        // callback. Other steps do nothing.
                        ObjectVoidCallBack onCashierClose = (object obj) =>
                        {
                            ECashierStep step = (ECashierStep)obj;
                            DordatorLog.LogInfo(LOG_TAG, "收银弹窗回调成功 (" + step + ")");
                            if (step == ECashierStep.VIP_PAID || step == ECashierStep.VIDEO_PAID)
                            {
                                if (step == ECashierStep.VIDEO_PAID && task.DataStatus != DownloadState.DownloadState_COMPLETE)
                                {
                                    VRServiceManager.GetVideoDownloadService().ResetByTaskInfo(task);
                                    _checkOkCallBack = null;//下载的回调不再向上触发
                                }
                                else
                                {
                                    OffLinePlayCheck(task, _checkOkCallBack);
                                }
                            }
                            //第二步若购买则触发重新鉴权 取消则关闭弹窗
                        };

                        // With an empty vipType, the sport check falls back to comparing chnId;
                        // otherwise DORDATORDataUtil decides.
                        bool isSport = System.String.IsNullOrEmpty(task.vipType) ? (task.chnId == 17) :
                            DORDATORDataUtil.IsSportContent((int)task.chnId, task.vipType);

                        AuthVideoVipType vipType = task.GetEpisodeVipType();
                        // Uses the same free-video condition as OffLinePlayCheck to lead to the
                        // VIP cashier, choosing the sport variant when isSport. Buy or Coupon
                        // types go to the single-purchase path instead, and the text depends on
                        // whether the download is complete.
                        if (vipType == AuthVideoVipType.Vip || (vipType == AuthVideoVipType.Free && 
                            (task.streamisVip == 0 || task.isMemberOnlyDown == 1)))
                        {
                            CashierType cT = isSport ? CashierType.SPORT_VIP_CASHIER : CashierType.VIP_CASHIER;
                            alert = new CommonAlertPopData((obj) =>
                            {
                                bool valid = (bool)obj;
                                if (valid)
                                {
                                    CashierAgent.instance.OpenVipCashier(cT, CashierSMSPara.FC_Type.VIP_DOWNLOAD_BUY_VIDEO, onCashierClose);
                                }
                            }, null, task.DataStatus == DownloadState.DownloadState_COMPLETE ? "该视频仅会员可下载播放，请开通会员" : "该视频仅会员可下载，请开通会员"
                            , "开通会员", "取消");
                        }
                        else if (vipType == AuthVideoVipType.Buy || vipType == AuthVideoVipType.Coupon)
                        {
                            alert = new CommonAlertPopData((obj) =>
                            {
                                bool valid = (bool)obj;
                                if (valid)
                                {
                                    if (isSport)
                                    {
                                        PreparePayInfoForSport(task, onCashierClose);
                                    }
                                    else
                                    {
                                        PreparePayInfo(task, onCashierClose);
                                    }
                                }
                            }, null, task.DataStatus == DownloadState.DownloadState_COMPLETE ? "该视频需购买后下载播放，请购买" : "该视频需购买后下载，请购买"
                            , "购买", "取消");
                        }
                    }
                }
                else
                {
                    // Not logged in: confirming opens the login flow, and its success reruns the
                    // check with the stored callback.
                    alert = new CommonAlertPopData((obj) =>
                                    {
                                        bool valid = (bool)obj;
                                        if (valid)
                                        {
                                            OpenLogin(task, (t) =>
                                            {
                                                DordatorLog.LogInfo(LOG_TAG, "下载完成页面 登录弹窗回调成功");
                                                OffLinePlayCheck(task, _checkOkCallBack);
                                            });
                                        }
                                    }, null, task.GetEpisodeVipType() == AuthVideoVipType.Vip ? "该视频仅会员可下载播放，请登录会员账号" : "该视频需购买后下载播放，请登录已购买账号"
                    , "登录", "取消");
                }
                // Reached for every nonzero code except 61 for a logged-in user.
                YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, alert);
            }

        }

        /// <summary>
        /// One pending login request: the callback and target task are held here until
        /// LoginSuccessfulExit uses them.
        /// </summary>
        TaskVoidCallBack _taskVoidCallBack;
        public VideoDownloadService.VideoDownloadTaskInfo _targetTask;
        /// <summary>
        /// The login result comes back through this object's IYKLogin methods, not as a return
        /// value.
        /// </summary>
        public void OpenLogin(VideoDownloadService.VideoDownloadTaskInfo targetTask, TaskVoidCallBack resultBack)
        {
            _taskVoidCallBack = resultBack;
            _targetTask = targetTask;
            YKLoginManage loginMgr = new YKLoginManage(null, this);
            loginMgr.StarAction();
        }

        #region 登录接口

        /// <summary>
        /// This interface method and the next three are empty; they take no action on those login
        /// events.
        /// </summary>
        public void NotLogin()
        {
        }

        public void HasLogin()
        {
        }

        public void LoginFailed(object param)
        {
        }

        public void LoginSuccessful(object param)
        {
        }

        /// <summary>
        /// Runs the stored callback once with its task, then clears both, so a second exit does
        /// nothing.
        /// </summary>
        public void LoginSuccessfulExit(object param)
        {
            if (_taskVoidCallBack != null && _targetTask != null)
            {
                _taskVoidCallBack(_targetTask);
                _taskVoidCallBack = null;
                _targetTask = null;
            }
        }
        #endregion

        /// <summary>
        /// Token of the latest price request; PreparePayInfoDone ignores replies with another
        /// token, so only the newest request opens a cashier.
        /// </summary>
        uint _token;
        VideoDownloadService.VideoDownloadTaskInfo _taskInfo;
        ObjectVoidCallBack _resultBack;
        /// <summary>
        /// Stores the task and callback for PreparePayInfoDone, then requests the episode's price
        /// with a new token.
        /// </summary>
        public void PreparePayInfo(VideoDownloadService.VideoDownloadTaskInfo taskInfo, ObjectVoidCallBack resultBack)
        {
            _taskInfo = taskInfo;
            _resultBack = resultBack;
            _token = ProxyServer.Inst.GetToken();
            VRServiceManager.GetLoginService().GetPassportUser().PrepareVideoPrice(_token, taskInfo.episodeId.ToString(), PreparePayInfoDone);
        }

        /// <summary>
        /// Sport content skips the price lookup and opens the sport video cashier directly with the
        /// episode's name and id.
        /// </summary>
        public void PreparePayInfoForSport(VideoDownloadService.VideoDownloadTaskInfo taskInfo, ObjectVoidCallBack resultBack)
        {
            _taskInfo = taskInfo;
            _resultBack = resultBack;
            CashierData data = new CashierData(_resultBack, null);
            data.tp = CashierType.SPORT_VIDEO_CASHIER;
            data.videoname = string.Format("《{0}》", _taskInfo.episodeShortName);
            data.title = string.Format("{0}", _taskInfo.episodeShortName);
            data.aid = _taskInfo.episodeId.ToString();
            data.fc = CashierSMSPara.FC_Type.VIDEO_DOWNLOAD_SINGLE_BUY;
            CashierAgent.instance.OpenVideoCashier(data);
        }


        /// <summary>
        /// A token mismatch returns silently. If the status is 0 but data is not a
        /// VideoPurchaseProto, nothing opens. A success fills the cashier from the returned prices
        /// and product code; a nonzero status shows a toast.
        /// </summary>
        void PreparePayInfoDone(uint token, int status, object data)
        {
            if (_token != token)
            {
                return;
            }
            if (status == 0)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoRequest, "AcquireVideoInfoPurchase() Suc");
                DordatorVideo.VideoPurchaseProto vpp = data as DordatorVideo.VideoPurchaseProto;
                if (vpp == null)
                {
                    return;
                }
                
                CashierData cData = new CashierData(_resultBack, null);
                cData.tp = CashierType.VIDEO_CASHIER;
                cData.validTime = UtilityTools.GetValidTime(vpp);
                cData.commonPrice = vpp.price;
                cData.vipPrice = vpp.vipPrice;
                cData.userPrice = vpp.userPrice;
                cData.videoname = string.Format("《{0}》", _taskInfo.episodeShortName);
                cData.title = string.Format("{0}", _taskInfo.episodeShortName);
                cData.aid = _taskInfo.episodeId.ToString();
                cData.pid = vpp.productCode;
                cData.fc = CashierSMSPara.FC_Type.VIDEO_DOWNLOAD_SINGLE_BUY;
                CashierAgent.instance.OpenVideoCashier(cData);
            }
            else
            {
                new Toast(YKPageType.None).Show("获取支付信息失败!", false);
            }
        }

        /// <summary>
        /// Delegates to PassportUtil.IsVipUserAndVipValid.
        /// </summary>
        public bool IsVip()
        {
            return PassportUtil.IsVipUserAndVipValid();
        }

        #endregion
    }
}
