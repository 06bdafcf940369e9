/*
 * Keeps the edit state of the history screen and the set of history squares selected while
 * editing, and notifies listeners through two public delegates. m_onEditModel hears each edit-mode
 * assignment; m_onEditChange hears each change to the selection. The selection is a list without
 * duplicates, changed through the add and remove methods, each of which calls m_onEditChange once
 * per call. Assigning edit mode always empties the selection, and removing squares resets the
 * cleared flag.
 */
namespace ValleTra.YKUI
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 历史浏览界面数据
    /// </summary>
	public class YKHistoryPageData : YkBasePageData
    {
        /// <summary>
        /// Called with the new edit-mode value each time isEditModel is assigned.
        /// </summary>
        public Action<bool> m_onEditModel;
        /// <summary>
        /// Called after each selection change, once per call even for batch adds and removes.
        /// </summary>
        public Action m_onEditChange;
        private bool _isEditModel = false;
        private bool _isEditClear = false;
        private bool _loadData = false;
        /// <summary>
        /// Selected squares in insertion order; AddHistorySquares keeps duplicates out.
        /// </summary>
        private List<PsHistorySquare> _historySquares = new List<PsHistorySquare>();
        /// <summary>
        /// 编辑模式
        /// </summary>
        /// <value></value>
        public bool isEditModel
        {
            get
            {
                return this._isEditModel;
            }
            // Any assignment, even of the current value, clears the selection and fires both
            // delegates. m_onEditModel runs before the Clear, so its listeners still see the old
            // selection; m_onEditChange runs after it and sees an empty list.
            set
            {
                this._isEditModel = value;
                if (m_onEditModel != null)
                {
                    m_onEditModel(this._isEditModel);
                }
                this._historySquares.Clear();
                if (m_onEditChange != null)
                {
                    m_onEditChange();
                }
                // Reset last, after both listeners ran, so a value a listener writes to
                // isEditClear is overwritten here.
                this._isEditClear = false;
            }
        }
        /// <summary>
        /// 是否从编辑清空过
        /// </summary>
        /// <value></value>
        public bool isEditClear
        {
            get
            {
                return this._isEditClear;
            }
            set
            {
                if (this._isEditClear != value)
                {
                    this._isEditClear = value;
                }
            }
        }
        /// <summary>
        /// 登录后 加载请求数据
        /// </summary>
        /// <value></value>
        public bool LoadData
        {
            get
            {
                return this._loadData;
            }
            set
            {
                this._loadData = value;
            }
        }

        /// <summary>
        /// 引导用户启动
        /// </summary>
        /// <value></value>
        public bool _guideMethod
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// 客户端控制时间  截止2020.07.01 00:00:00
        /// </summary>
        /// <value></value>
        private bool _guideTime
        {
            get
            {
                if (YKDebugerConfig.GetInstance().GetDebugKey("debug_historyCtrlTime"))
                {
                    // The debug value may use '&' in place of the space between date and time; it
                    // is swapped back before parsing with the same format as the fixed cutoff.
                    var controlTime = YKDebugerConfig.GetInstance().GetDebugValue("debug_historyCtrlTime");
                    if (!string.IsNullOrEmpty(controlTime)
                     && controlTime.IndexOf('&') != -1)
                    {
                        controlTime = controlTime.Replace('&', ' ');
                    }

                    var timestr = DateUtil.TimeSecondsFrom1970(controlTime, "yyyy-MM-dd hh:mm:ss");
                    var timeNow = CurrentTimeProvider.get().GetTimeStampSeconds();
                    // True while the configured moment is still in the future.
                    return timestr > timeNow;
                }

                // Without the debug key, a fixed cutoff timestamp is compared with the current
                // time.
                return DateUtil.TimeSecondsFrom1970("2020-07-01 00:00:00", "yyyy-MM-dd hh:mm:ss")
                    > CurrentTimeProvider.get().GetTimeStampSeconds();
            }
        }
        /// <summary>
        /// 用户  是否首次启动
        /// </summary>
        /// <value></value>
        private bool _guideUser
        {
            get
            {
                return VRServiceManager.GetSystemInfoService().IsFirstLaunch;
            }
        }
        /// <summary>
        /// 清空数据
        /// </summary>
        public override void OnCreate()
        {
            // Runs when YkDataManager registers this object, so the selection starts empty and
            // edit mode off without firing either delegate.
            this._historySquares.Clear();
            this._isEditModel = false;
            base.OnCreate();
        }
        /// <summary>
        /// 清空数据
        /// </summary>
        public override void OnDestory()
        {
            // Writes the field directly, so neither delegate fires during teardown.
            this._isEditModel = false;
            this._historySquares.Clear();
            base.OnDestory();
        }
        /// <summary>
        /// 是否存在某个元素
        /// </summary>
        /// <param name="psHistorySquare"></param>
        /// <returns></returns>
        public bool Containkey(PsHistorySquare psHistorySquare)
        {
            // Linear search that matches squares through their Equals.
            return this._historySquares.Contains(psHistorySquare);
        }

        public int GetHistorySquaresCount
        {
            get
            {
                return this._historySquares.Count;
            }
        }
        /// <summary>
        /// 对进列表
        /// </summary>
        public List<PsHistorySquare> HistorySquares
        {
            get
            {
                // Returns the live list; changes made through it skip the duplicate check and the
                // delegates.
                return this._historySquares;
            }
        }
        /// <summary>
        /// 添加通过碰撞到的历史元素
        /// </summary>
        /// <param name="psHistorySquare"></param>
        private void AddHistorySquares(PsHistorySquare psHistorySquare)
        {
            // Duplicate guard: by Equals, the list never holds the same square twice.
            if (!this._historySquares.Contains(psHistorySquare))
            {
                this._historySquares.Add(psHistorySquare);
            }
        }


        /// <summary>
        /// 通过碰撞到的历史元素
        /// </summary>
        /// <param name="psHistorySquare"></param>
        public void AddSingleHistorySquares(PsHistorySquare psHistorySquare)
        {
            this.AddHistorySquares(psHistorySquare);
            if (m_onEditChange != null)
            {
                m_onEditChange();
            }
        }
        /// <summary>
        /// 通过碰撞到的历史元素
        /// </summary>
        /// <param name="psHistorySquare"></param>
        public void AddHistorySquares(List<PsHistorySquare> psHistorySquare)
        {
            // A null list throws from foreach; an empty list still fires m_onEditChange once.
            foreach (var s in psHistorySquare)
            {
                this.AddHistorySquares(s);
            }
            if (m_onEditChange != null)
            {
                m_onEditChange();
            }
        }

        /// <summary>
        /// 通过碰撞到的元素
        /// </summary>
        /// <param name="psHistorySquare"></param>
        public void RemoveSingleHistorySquare(PsHistorySquare psHistorySquare)
        {
            this.RemoveHistorySquare(psHistorySquare);
            if (m_onEditChange != null)
            {
                m_onEditChange();
            }
        }

        /// <summary>
        ///  删除某些元素
        /// </summary>
        /// <param name="psHistorySquare"></param>
        public void RemoveHistorySquare(List<PsHistorySquare> psHistorySquare)
        {
            // Each item is removed in turn, then a single notification is sent.
            foreach (var s in psHistorySquare)
            {
                this.RemoveHistorySquare(s);
            }
            if (m_onEditChange != null)
            {
                m_onEditChange();
            }
        }
        /// <summary>
        /// 删除某个元素
        /// </summary>
        /// <param name="psHistorySquare"></param>
        private void RemoveHistorySquare(PsHistorySquare psHistorySquare)
        {
            if (this._historySquares.Contains(psHistorySquare))
            {
                this._historySquares.Remove(psHistorySquare);
            }
            // Set on every call, even when the square was not in the list.
            this._isEditClear = false;
        }
    }
}
