/*
 * Base behaviour for a UI page that owns a set of views and a queue of pop-up views. The page
 * manager drives the lifecycle: OnShow reopens every cached view, OnHide records which views were
 * showing and hides them all, OnBack reshows only those recorded views, and OnClose closes and
 * forgets them. Pop views are queued in _openPopViewList and shown one at a time; _popViewType
 * marks the one on screen, and a layer mask stays enabled while pops are pending. Back navigation
 * first closes pop views, then waits for views still being created.
 */
using ValleTra.Utils;
using ValleTra.YKUI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValleTra.YKUI
{
    public class YKBasePage : IYKPage
    {
        /// <summary>
        /// Fetched from YkDataManager for this page's type on each OnShow, and told OnDestory in
        /// OnClose.
        /// </summary>
        protected IYKData YKData;

        protected YKPageType _pageType = YKPageType.None;

        /// <summary>
        /// Every view type opened through OpenView, in first-open order; each type appears once
        /// because OpenView adds only types not already present.
        /// </summary>
        protected List<YKViewType> _cacheViewList = new List<YKViewType>();
        /// <summary>
        /// Views that were in Show status when the page was last hidden; OnBack reshows only these.
        /// </summary>
        protected List<YKViewType> _recordShowList = new List<YKViewType>();
        /// <summary>
        /// OpenView moves a type already in this list to the end but never adds a type to it.
        /// </summary>
        protected List<YKViewType> _showOrderList = new List<YKViewType>();

        /// <summary>
        /// First-in, first-out queue of pop views waiting to be shown; ShowNextPop always takes
        /// index 0.
        /// </summary>
        protected List<PopViewData> _openPopViewList = new List<PopViewData>();

        /// <summary>
        /// The pop view currently on screen; None means none is shown, which is exactly what
        /// HasViewPop tests.
        /// </summary>
        private YKPopViewType _popViewType = YKPopViewType.None;


        /// <summary>
        /// Reads the page data first, then asks YKViewManager to open every cached view with the
        /// same data, so a page shown again restores all the views it opened before.
        /// </summary>
        public virtual void OnShow(ViewData data)
        {
            YKData = YkDataManager.GetInstance().GetPageData(_pageType);
            for (int i = 0; i < _cacheViewList.Count; i++)
            {
                YKViewManager.GetInstance().OpenView(_cacheViewList[i], data);
            }
        }

        /// <summary>
        /// The record is cleared before the loop so it lists only views showing at this hide;
        /// queued pop views are dropped, and every cached view is hidden whatever its status.
        /// </summary>
        public virtual void OnHide()
        {
            _recordShowList.Clear();

            ClearPopView();

            for (int i = 0; i < _cacheViewList.Count; i++)
            {
                IYKView view = YKViewManager.GetInstance().GetYKView(_cacheViewList[i]);
                if (view.ViewStatus == ViewStatus.Show)
                {
                    _recordShowList.Add(_cacheViewList[i]);
                }
                YKViewManager.GetInstance().HideView(_cacheViewList[i]);
            }
        }

        /// <summary>
        /// Closes every cached view and clears both view lists, so the next OnShow starts with no
        /// cached views until OpenView adds them again.
        /// </summary>
        public virtual void OnClose()
        {
            for (int i = 0; i < _cacheViewList.Count; i++)
            {
                YKViewManager.GetInstance().CloseView(_cacheViewList[i]);
            }
            _cacheViewList.Clear();
            _recordShowList.Clear();

            ClearPopView();

            if (YKData != null)
            {
                YKData.OnDestory();
            }
        }

        /// <summary>
        /// Unlike OnShow, reshows only the views recorded by the last OnHide, so views that were
        /// already hidden then stay hidden.
        /// </summary>
        public virtual void OnBack()
        {
            for (int i = 0; i < _recordShowList.Count; i++)
            {
                YKViewManager.GetInstance().OnBackView(_recordShowList[i]);
            }
        }

        public void SendMessageToCacheView(UIMessageData data)
        {
            for (int i = 0; i < _cacheViewList.Count; i++)
            {
                YKViewManager.GetInstance().SendMessageToView(_cacheViewList[i], data);
            }
        }

        /// <summary>
        /// Both branches open the view through YKViewManager; the first-time branch also caches the
        /// type so later OnShow, OnHide and OnClose calls cover it.
        /// </summary>
        public void OpenView(YKViewType type, ViewData data = null)
        {
            int index = _cacheViewList.IndexOf(type);
            if (index == -1)
            {
                YKViewManager.GetInstance().OpenView(type, data);
                _cacheViewList.Add(type);
                // Example: with _showOrderList [A, B, C], a first open of A turns it into [B, C,
                // A].
                if (_showOrderList.Contains(type))
                {
                    _showOrderList.Remove(type);
                    _showOrderList.Add(type);
                }
            }
            else
            {
                YKViewManager.GetInstance().OpenView(type, data);
            }
        }
        /// <summary>
        /// Set by YKPageManager.AddPage right after construction; it decides which page data OnShow
        /// fetches.
        /// </summary>
        public YKPageType type
        {
            get { return _pageType; }
            set { _pageType = value; }
        }
        /// <summary>
        /// True as soon as any cached view reports Creating; views that YKViewManager returns as
        /// null are skipped.
        /// </summary>
        private bool HasCreatingOrLoadingView()
        {
            for (int i = 0; i < _cacheViewList.Count; i++)
            {
                IYKView view = YKViewManager.GetInstance().GetYKView(_cacheViewList[i]);
                if (view != null && view.ViewStatus == ViewStatus.Creating)
                {
                    DordatorLog.LogInfo("YKBasePage", string.Format("HasCreatingOrLoadingView() have any view in Creating ViewType={0}", view.ViewType));
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 当前页面是否可以退到上一页
        /// </summary>
        /// <returns></returns>
        public virtual bool CanSwitchToPreviousPage(bool usedJoystick = false)
        {
            //判断是否有弹出框打开
            if (HasViewPop())
            {
                // A back press while a pop view is shown only closes that pop and shows the next
                // queued one, so the page stays; repeated presses work through the queue.
                CloseLastPopView(usedJoystick);
                YKPageManager.LogInfo("HasViewPop");
                return false;
            }
            //是否有View正在创建
            if (HasCreatingOrLoadingView())
            {
                YKPageManager.LogInfo("HasCreatingOrLoadingView");
                return false;
            }
            // Only views in Show status are asked, and a single refusal keeps the page.
            for (int i = 0; i < _cacheViewList.Count; i++)
            {
                IYKView view = YKViewManager.GetInstance().GetYKView(_cacheViewList[i]);
                if (view.ViewStatus == ViewStatus.Show && !view.CanSwitchToPreviousPage(usedJoystick))
                {
                    YKPageManager.LogInfo(string.Format("view can back ({0})", view.GetType()));
                    return false;
                }
            }
            return true;
        }

        #region PopView 

        /// <summary>
        /// targetPopView is overwritten with popViewType whatever the data was built with; the data
        /// is queued and shown at once only if no other pop view is on screen.
        /// </summary>
        public void ShowPopView(YKPopViewType popViewType, PopViewData popViewData)
        {
            ScriptManager.GetInstance().DialogBoxController.RefreshRotation();

            popViewData.targetPopView = popViewType;
            _openPopViewList.Add(popViewData);
            ShowNextPop();
        }

        /// <summary>
        /// Order matters: closing first resets _popViewType, which lets ShowNextPop show the next
        /// queued item or, with an empty queue, hide the mask.
        /// </summary>
        public void CloseCurrentAndShowNext(bool useJoystick)
        {
            CloseCurrentPop(useJoystick);
            ShowNextPop();
        }

        /// <summary>
        /// With a pop already on screen and items queued, nothing changes; the queued items wait
        /// for CloseCurrentAndShowNext.
        /// </summary>
        private void ShowNextPop()
        {
            if (_openPopViewList.Count > 0)
            {
                if (!HasViewPop())
                {
                    ShowMask();
                    PopViewData data = _openPopViewList[0];
                    _openPopViewList.RemoveAt(0);
                    _popViewType = data.targetPopView;
                    YKViewManager.GetInstance().ShowPopView(data.targetPopView, data);
                }
            }
            else
            {
                HideMask();
            }
        }

        /// <summary>
        /// _popViewType is reset before HidePopView is called, so HasViewPop already returns false
        /// while the view is being hidden.
        /// </summary>
        private void CloseCurrentPop(bool useJoystick)
        {
            if (_popViewType != YKPopViewType.None)
            {
                YKPopViewType curType = _popViewType;
                _popViewType = YKPopViewType.None;
                YKViewManager.GetInstance().HidePopView(curType, useJoystick);
            }
        }

        private void HideMask()
        {
            YKRootReference.Ins.layerMask.enabled = false;
        }

        private void ShowMask()
        {
            YKRootReference.Ins.layerMask.enabled = true;
        }

        public bool HasViewPop()
        {
            return _popViewType != YKPopViewType.None;
        }

        /// <summary>
        /// Hides the mask, closes the shown pop view and discards every queued one without showing
        /// it; OnHide and OnClose both call this.
        /// </summary>
        protected void ClearPopView()
        {
            HideMask();
            CloseCurrentPop(false);
            _openPopViewList.Clear();
        }

        private void CloseLastPopView(bool useJoystick)
        {
            CloseCurrentAndShowNext(useJoystick);
        }
        #endregion
    }

    /// <summary>
    /// Payload for opening a view: arbitrary content plus the page and view it came from, both None
    /// by default.
    /// </summary>
    public class ViewData
    {
        public object content;
        public YKPageType fromPageType;
        public YKViewType fromViewType;

        public ViewData(object data = null, YKPageType page = YKPageType.None, YKViewType view = YKViewType.None)
        {
            this.content = data;
            this.fromPageType = page;
            this.fromViewType = view;
        }
    }
    /// <summary>
    /// Data for one pop view: closeCall and joystickCloseCall are stored for the pop view, and
    /// YKBasePage.ShowPopView sets targetPopView again.
    /// </summary>
    public class PopViewData
    {
        public YKPopViewType targetPopView;
        public ObjectVoidCallBack closeCall;
        public VoidCallBack joystickCloseCall;
        public object param;

        public PopViewData(ObjectVoidCallBack onCloseCall, object param = null)
        {
            closeCall = onCloseCall;
            this.param = param;
        }

        public PopViewData(ObjectVoidCallBack onCloseCall, VoidCallBack joystickCall, object param)
        {
            closeCall = onCloseCall;
            joystickCloseCall = joystickCall;
            this.param = param;
        }

        public PopViewData(YKPopViewType popType, ObjectVoidCallBack onCloseCall, object param)
        {
            targetPopView = popType;
            closeCall = onCloseCall;
            this.param = param;
        }
    }

    /// <summary>
    /// Pop data for a generic alert, adding message and button texts; autoClose and focuseColor
    /// default to true in both constructors.
    /// </summary>
    public class CommonAlertPopData : PopViewData
    {
        public string content = string.Empty;
        public string okText = string.Empty;
        public string cancelText = string.Empty;
        public bool autoClose = true;
        public bool focuseColor = true;

        public CommonAlertPopData(ObjectVoidCallBack onCloseCall, object param, string content, string okText, string cancelText, bool autoClose = true, bool focuseColor = true)
            : base(onCloseCall, param)
        {
            this.content = content;
            this.okText = okText;
            this.cancelText = cancelText;
            this.autoClose = autoClose;
            this.focuseColor = focuseColor;
        }
        public CommonAlertPopData(ObjectVoidCallBack onCloseCall, VoidCallBack joystickCall, object param, string content, string okText, string cancelText, bool autoClose = true, bool focuseColor = true)
            : base(onCloseCall, joystickCall, param)
        {
            this.content = content;
            this.okText = okText;
            this.cancelText = cancelText;
            this.autoClose = autoClose;
            this.focuseColor = focuseColor;
        }
    }
}
