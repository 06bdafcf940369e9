/*
 * Feeds the task list into the LoopScrollRect on the same object. Each AddTaskItem call replaces
 * the stored tasks and claim callback and rebuilds the data source. Each task is wrapped into a
 * TaskItemData with the sprite table and callback, then the prefab and count are set and the cells
 * refilled from index 0. Awake builds the first empty list.
 */
using static ValleTra.DordatorVideo;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YKLoopScrollRectFrameWork;

namespace ValleTra.YKUI
{
    /// <summary>
    /// 启动ScrollRect
    ///<list type="bullet">
    ///<item><description>m_loopRect.SetDataSource();</description></item>
    ///<item><description>m_loopRect.RefillCells(0);</description></item>
    ///</list>
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.LoopScrollRect))]
    [DisallowMultipleComponent]
    public class YKScrollTask : MonoBehaviour
    {
        public GameObject tempGameObject;
        public TaskIcoTable giftBagSpriteTable;
        private List<LanlarioTaskListInfo> currentTask = new List<LanlarioTaskListInfo>();
        private LoopScrollRect m_loopRect;
        private Action<LanlarioTaskListInfo, Action<bool>> itemSelectCall;

        #region 生命周期
        void Awake()
        {
            m_loopRect = GetComponent<LoopScrollRect>();
            // currentTask starts empty, so the first fill shows zero cells.
            SetRefresh();
        }

        /// <summary>
        /// 添加所有Item
        /// </summary>
        /// <param name="_task_Infos">任务列表.</param>
        /// <param name="mItemSelectCall">领取回调.</param>
        public void AddTaskItem(List<LanlarioTaskListInfo> _task_Infos, Action<LanlarioTaskListInfo, Action<bool>> mItemSelectCall = null)
        {
            // _task_Infos must not be null, because SetRefresh enumerates it.
            currentTask = _task_Infos;
            itemSelectCall = mItemSelectCall;
            SetRefresh();
        }

        private void SetRefresh()
        {
            // A new source each time, so old items don't carry over into the new list.
            TaskDataSource m_dataSource = new TaskDataSource();
            foreach (var mqv in currentTask)
            {
                TaskItemData mTaskItemData = new TaskItemData(mqv, giftBagSpriteTable, itemSelectCall);
                m_dataSource.Insert(mTaskItemData);
            }
            m_loopRect.SetDataSource(m_dataSource);
            m_loopRect.m_itemSource.m_sourcePrefab = tempGameObject;
            // The count comes from the list itself, so it matches the number of items inserted.
            m_loopRect.totalCount = currentTask.Count;
            m_loopRect.RefillCells(0);
        }

        public void ShutDown()
        {
            m_loopRect.ShutDownScrollView();
        }
        #endregion
    }
}
