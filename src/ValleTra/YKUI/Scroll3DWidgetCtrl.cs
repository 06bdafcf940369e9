/*
 * Drives a 3D card carousel of pages: it wires callbacks onto a Scroll3DWidgetSingleView, waits
 * until both the view's init callback and OnShow or OnBack have arrived, then asks the page model
 * for the nav list. When the list arrives, the cards are filled one at a time in the slot order
 * held in _initAry, and each card's load-finished callback starts the next. After the last card,
 * the loading animation stops, the sandbox menu is re-enabled and popup data is prepared through
 * ProxyServer. Popup results that arrive while a pop view is open or the cashier flag is set are
 * counted and replayed by a coroutine that checks once per second. Main-card changes keep the
 * title, the sandbox menu and the statistics in step, and sandbox menu picks scroll the carousel
 * by an offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static ValleTra.DordatorVideo;
using UnityEngine;
using static VRStandardAssets.Utils.VRInput;

namespace ValleTra.YKUI
{
    public class Scroll3DWidgetCtrl : YKBaseView
    {
        private Scroll3DWidgetSingleView _scrollView;
        YKSelectFilmPageData _scrollModel;
        YKSelectFilmPage _selectFilmPage;
        /// <summary>
        /// Set from the nav list's page count in OnNavListDataDone; AddViewByStep uses it to decide
        /// whether a card gets a real page or an empty card.
        /// </summary>
        private int mTotalDataCount;
        /// <summary>
        /// Assigned in OnNavListDataDone; every page and index lookup in this class goes through
        /// it.
        /// </summary>
        private Scroll3DData _scrollData;
        /// <summary>
        /// Keeps the last non-null page found for the main card; the title message and the swipe
        /// statistics both read it.
        /// </summary>
        private PsPage _mainPageInfo;

        /// <summary>
        /// One shared ScrollBegin message with content false, reused to hide the title, the guide
        /// and the dislike view.
        /// </summary>
        private UIMessageData hideTitleMsgData;

        /// <summary>
        /// Set by OnUIFinish; together with _dataReady it gates TriggerRequestData.
        /// </summary>
        private bool _uiReady;
        private bool _dataReady;

        /// <summary>
        /// -1 means no main card has been chosen yet; ResetView puts it back to -1 so the next
        /// ShowCard picks a new one.
        /// </summary>
        private int _viewIndex = -1;

        /// <summary>
        /// 当前加载的card index
        /// </summary>
        private int _finishViewIndex = 0;

        /// <summary>
        /// 加载顺序，0，1，2，3，4，从主页1的位置开始，依次是2，3，4，0，1
        /// </summary>
        int[] _initAry = new int[5] {2, 3, 4, 0, 1};
        /// <summary>
        /// Only the first PrepareData call fetches a token and asks ProxyServer to prepare; later
        /// calls reuse _token.
        /// </summary>
        private bool is_First = true;
        /// <summary>
        /// Results are applied only when their token equals this value, so results from other
        /// requests are ignored.
        /// </summary>
        private uint _token;
        /// <summary>
        /// Incremented in OnPrepareHuDongYingXiaoWeiDone when a result must wait, and decremented
        /// by the coroutine each time one is delivered.
        /// </summary>
        int viewPop;// num of view not end
        /// <summary>
        /// Kept so that an older coroutine is stopped before a new one is started.
        /// </summary>
        Coroutine getCoroutine;
        /// <summary>
        /// True while the retry loop runs; it stops a second loop from being started.
        /// </summary>
        bool is_getCoroutine;
        /// <summary>
        /// Updated by the StayCashier message; while true, popup results are deferred.
        /// </summary>
        private bool is_StayCashier;
        public override string AbName
        {
            get { return "yk_scroll3D"; }
        }

        public override string AssetName
        {
            get { return "scroll3DView"; }
        }

        /// <summary>
        /// Registers every view callback before anything else, keeps the object inactive until data
        /// arrives, and looks up the MainPage model and page that later steps use.
        /// </summary>
        public override void OnCreate()
        {
            _scrollView = viewGameobject.AddComponent<Scroll3DWidgetSingleView>();
            
            _scrollView.onViewInit = OnUIFinish;
            
            _scrollView._onPreSelectItem = PreSelectItem;
            _scrollView._onSelectItem = OnSelectItem;
            _scrollView._onSwiper = OnSwiper;
            _scrollView._onClickSwiper = OnClickSwiper;
            viewGameobject.SetActive(false);

            _scrollModel = YkDataManager.GetInstance().GetPageData<YKSelectFilmPageData>(YKPageType.MainPage);
            _selectFilmPage = YKPageManager.GetInstance().GetYKPage<YKSelectFilmPage>(YKPageType.MainPage);

            // Removed only in OnKill, so sandbox selections still reach this controller while it
            // is hidden.
            SandBoxManager.GetInstance._onMenuSelect += OnSelectIndexBySandbox;
            

            hideTitleMsgData = new UIMessageData(MessageKey.ScrollBegin, false);
            

            //视讯首次初始化，创建5个view之后发送消息通知
            UIMessageData create = new UIMessageData(MessageKey.OnCreateScroll3DSuccess, null);
            this.SendMessageToView(YKViewType.PageTitle, create);
        }

        private void OnUIFinish()
        {
            _uiReady = true;
            TriggerRequestData();
        }

        /// <summary>
        /// Whichever of OnUIFinish, OnShow and OnBack arrives second is the one that starts the
        /// request.
        /// </summary>
        private void TriggerRequestData()
        {
            if (_dataReady && _uiReady)
            {
                CheckNetworkState();
            }
        }

        /// <summary>
        /// Fills the card with the page for its target slot before the move animation starts, so
        /// the content is in place during the move.
        /// </summary>
        private void PreSelectItem(Scroll3DItem item, Scroll3DItem.NodeType fromType, Scroll3DItem.NodeType toType, int realIndex)
        {
            SetItemData(item, toType);
            item.OnMoveStart();
        }

        /// <summary>
        /// Looks the page up by the item's own _itemIndex. A missing page gives a placeholder
        /// through SetScrollData(toType, true). ShowPage statistics are sent only for the Main slot
        /// and only when the sandbox menu is not animating.
        /// </summary>
        private void SetItemData(Scroll3DItem item, Scroll3DItem.NodeType toType)
        {
            PsPage pageData = _scrollData.GetPageByIndex(item._itemIndex);
            if (pageData == null)
            {
                item.SetScrollData(toType, true);
                return;
            }

            if (toType == Scroll3DItem.NodeType.Main && !GlobalStatistic.isInSandboxMenuAnimate)
            {
                YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ShowPage(pageData);
            }
            
            item.SetScrollData(pageData, toType);
        }

        /// <summary>
        /// Only an item that ends its move in the Main slot changes the selection.
        /// </summary>
        private void OnSelectItem(Scroll3DItem item, Scroll3DItem.NodeType fromType, Scroll3DItem.NodeType toType, int realIndex)
        {
            item.OnMoveEnd();
            if (toType == Scroll3DItem.NodeType.Main)
            {
                OnMainItem(item, item._itemIndex, realIndex);
            }
        }

        /// <summary>
        /// Wraps the item index into the data range first; for example, index 7 with 5 pages
        /// becomes 2. If the lookup gives null, the previous _mainPageInfo stays. The sandbox menu,
        /// the title and the guide are then all updated from the new _viewIndex.
        /// </summary>
        private void OnMainItem(Scroll3DItem item, int index, int realIndex)
        {
            PsPage pageData = _scrollData.GetPageByIndex(GetCurrentIndex(index));
            if (null != pageData)
            {
                _mainPageInfo = pageData;
            }
            _viewIndex = GetCurrentIndex(index);
            item.OnMain();
            SandBoxManager.GetInstance.SelectMenu(ViewIndex2DataIndex());
            SendMainTitleMsg();

            //选中指引消失动画
            UIMessageData sendMessage = new UIMessageData(MessageKey.ScrollEnd, null);
            this.SendMessageToView(YKViewType.SelectFilmGuide, sendMessage);
        }

        /// <summary>
        /// 获取当前index到data中index的转换，方便后续查询页面
        /// </summary>
        /// <returns></returns>
        private int ViewIndex2DataIndex()
        {
            return _scrollData.GetCurrentIndex(_viewIndex);
        }

        /// <summary>
        /// 滑动事件为向上或向下滑动
        /// </summary>
        private void OnSwiper(SwipeDirection direction)
        {
            // UP is logged as "pageDown" and DOWN as "pageUp". Any other direction logs nothing.
            if (direction == SwipeDirection.UP)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(_mainPageInfo.RPage(), "function", "pageDown",
                               string.Empty);
            }
            else if (direction == SwipeDirection.DOWN)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(_mainPageInfo.RPage(), "function", "pageUp", string.Empty);
            }
        }

        /// <summary>
        /// 点击事件滑动为向上或向下
        /// </summary>
        private void OnClickSwiper(SwipeDirection direction)
        {
            // Same mapping as OnSwiper, with a "_click" suffix to tell click-driven swipes apart.
            if (direction == SwipeDirection.UP)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(_mainPageInfo.RPage(), "function", "pageDown_click",
                               string.Empty);
            }
            else if (direction == SwipeDirection.DOWN)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(_mainPageInfo.RPage(), "function", "pageUp_click", string.Empty);
            }
        }

        /// <summary>
        /// Sends the name of _mainPageInfo to the page title view.
        /// </summary>
        private void SendMainTitleMsg()
        {
            string name = _mainPageInfo.Name();
            UIMessageData uiMessageData = new UIMessageData(MessageKey.UpdateMainTitle, name);
            SendMessageToView(YKViewType.PageTitle, uiMessageData);
        }

        /// <summary>
        /// C# % keeps the sign of the dividend, so a negative remainder is shifted up by the count.
        /// For example, -1 with 5 pages gives -1 % 5 = -1, then 4; 12 gives 2. With an empty list
        /// the index comes back unchanged.
        /// </summary>
        private int GetCurrentIndex(int index)
        {
            int currentIndex;
            if (_scrollData.mPageDataList.Count == 0)
            {
                currentIndex = index;
            }
            else
            {
                currentIndex = index % _scrollData.mPageDataList.Count;
            }
            if (currentIndex < 0)
            {
                currentIndex += _scrollData.mPageDataList.Count;
            }
            return currentIndex;
        }

        /// <summary>
        /// Restarts the card-by-card load from step 0. Pending callbacks are cleared first so that
        /// a finish from an earlier round cannot advance the new counter.
        /// </summary>
        private void RefreshScrollViewData()
        {
            _finishViewIndex = 0;
            for (int i=0; i < _scrollView._scrollItems.Length ; i++)
            {
                _scrollView._scrollItems[i]._onLoadDataFinish = null;
            }
            AddViewByStep();
        }

        /// <summary>
        /// 控制view加载 , 逐步的初始化数据
        /// </summary>
        private void AddViewByStep()
        {
            // All steps are done. Callbacks are cleared, the counter is parked at 99, the loading
            // animation stops, the menu disabled in OnNavListDataDone is enabled again, the scroll
            // animation flag is cleared, and popup preparation starts.
            if (_finishViewIndex >= _scrollView._scrollItems.Length)
            {
                _finishViewIndex = 99;
                for (int i = 0; i < _scrollView._scrollItems.Length; i++)
                {
                    _scrollView._scrollItems[i]._onLoadDataFinish = null;
                }
                ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
                SandBoxManager.GetInstance.SetMenuEnable(true);
                _scrollView._inAnimate = false;
                PrepareData();
            }
            else
            {
                // _initAry maps a step to an item slot; step 0 loads slot 2 and step 3 loads slot
                // 0. A slot whose _itemIndex lies outside [0, mTotalDataCount) gets an empty card.
                // For example, with 3 pages an index of 3 or -1 gets an empty card. Both paths
                // register OnLoadFinish, so the chain keeps going.
                int initStepIdx = _initAry[_finishViewIndex];
                int initIndex = _scrollView._scrollItems[initStepIdx]._itemIndex;
                if (initIndex >= 0 && initIndex < this.mTotalDataCount)
                {
                    ShowCard(initStepIdx);
                }
                else
                {
                    EmptyCard(initStepIdx);
                }
            }
        }

        /// <summary>
        /// The callback is set before SetScrollData, so the item's finish advances the chain even
        /// for an empty card.
        /// </summary>
        private void EmptyCard(int stepIdx)
        {
            _scrollView._scrollItems[stepIdx]._onLoadDataFinish = OnLoadFinish;
            _scrollView._scrollItems[stepIdx].SetScrollData(_scrollView._scrollItems[stepIdx]._nodeType, false);
        }

        /// <summary>
        /// For the Main slot, if no view index is set yet, the current step count is used; a main
        /// card loaded at step 0 gives _viewIndex 0. It then syncs the menu and the title, stops
        /// the shared stopwatch and logs the elapsed milliseconds.
        /// </summary>
        private void ShowCard(int stepIdx)
        {
            _scrollView._scrollItems[stepIdx]._onLoadDataFinish = OnLoadFinish;
            this.SetItemData(_scrollView._scrollItems[stepIdx], _scrollView._scrollItems[stepIdx]._nodeType);
            if (_scrollView._scrollItems[stepIdx]._nodeType == Scroll3DItem.NodeType.Main)
            {
                if (_viewIndex == -1)
                {
                    _viewIndex = _finishViewIndex;
                }
                PsPage page = _scrollData.GetPageByIndex(_viewIndex);
                if (null != page)
                {
                    _mainPageInfo = page;
                }
                SandBoxManager.GetInstance.SelectMenu(ViewIndex2DataIndex());
                SendMainTitleMsg();
                YKDebugerConfig.stopwatch.Stop();
                DordatorLog.LogInfo("UNITY", String.Format("VRApp start end: ({0})", YKDebugerConfig.stopwatch.ElapsedMilliseconds));
            }
            else if (_scrollView._scrollItems[stepIdx]._nodeType == Scroll3DItem.NodeType.Second)
            {
                // Reads the page at _viewIndex, not this card's page, so the title shows the main
                // card's name.
                PsPage page = _scrollData.GetPageByIndex(_viewIndex);
                string name = page.Name();
                UIMessageData uiMessageData = new UIMessageData(MessageKey.UpdateMainTitle, name);
                SendMessageToView(YKViewType.PageTitle, uiMessageData);//选中主页title切至Main
            }
        }

        /// <summary>
        /// The first call hands RegisterInit to ProxyServer as its callback. Later calls run
        /// RegisterInit directly with the stored token and errorCode 0.
        /// </summary>
        private void PrepareData()
        {
            //灰度测试
            if (is_First)
            {
                is_First = false;
                _token = ProxyServer.Inst.GetToken();
                ProxyServer.Inst.PrepareHuDongYingXiaoWeiYunYingTanChuang(_token, RegisterInit);
            }
            else
            {
                RegisterInit(_token, 0);
            }
        }

        /// <summary>
        /// Runs after every PrepareData. It registers the receiver for repeated results, applies
        /// the current result at once, and restarts the retry loop if results are still counted as
        /// waiting.
        /// </summary>
        public void RegisterInit(uint token,int errorCode)
        {
            VRServiceManager.GetMessageService().RegisterMessageReceiver(
                "OnPrepareHuDongYingXiaoWeiPopupWindowDone", OnPrepareHuDongYingXiaoWeiDone);//后续会连续返回多次结果，需要一直监听
            OnPrepareHuDongYingXiaoWei(_token,errorCode);
            if (viewPop > 0 && !is_getCoroutine)//处理进入视讯时无弹窗 进入后立刻有弹窗
            {
                if(getCoroutine!=null)_scrollView.StopCoroutine(getCoroutine);
                getCoroutine = _scrollView.StartCoroutine(GetHuDongYingXiaoWeiDone());
            }
        }

        /// <summary>
        /// Called from OnHide. viewPop is not cleared here, so waiting results are picked up by
        /// RegisterInit on the next visit.
        /// </summary>
        public void UnRegisterInit()
        {
            DordatorLog.LogDebug("OnPrepareHuDongYingXiaoWei","UnRegisterInit");
            if (getCoroutine != null) _scrollView.StopCoroutine(getCoroutine);
            is_getCoroutine = false;
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(
                "OnPrepareHuDongYingXiaoWeiPopupWindowDone", OnPrepareHuDongYingXiaoWeiDone);
        }

        /// <summary>
        /// If a popup is open or the cashier flag is set, the result is only counted and the retry
        /// loop is started if it is not running. Otherwise the result is shown at once.
        /// </summary>
        private void OnPrepareHuDongYingXiaoWeiDone(object progress)
        {
            if (is_StayCashier || YKPageManager.GetInstance().GetCurrentBasePage().HasViewPop())
            {
                viewPop++;
                if (!is_getCoroutine)
                {
                    if (getCoroutine != null) _scrollView.StopCoroutine(getCoroutine);
                    getCoroutine = _scrollView.StartCoroutine(GetHuDongYingXiaoWeiDone());
                }
            }
            else
            {
                OnPrepareHuDongYingXiaoWei(_token, 0);
            }
        }

        /// <summary>
        /// Delivers at most one waiting result per second, and only while nothing blocks. For
        /// example, with viewPop at 2 and nothing open, it delivers one (count 1), waits 1s,
        /// delivers again (count 0) and exits.
        /// </summary>
        private IEnumerator GetHuDongYingXiaoWeiDone()
        {
            is_getCoroutine = true;
            while (viewPop > 0)
            {
                if (!is_StayCashier && !YKPageManager.GetInstance().GetCurrentBasePage().HasViewPop())
                {
                    OnPrepareHuDongYingXiaoWei(_token, 0);
                    viewPop--;
                    if (viewPop == 0)
                    {
                        break;
                    }
                }
                yield return new WaitForSeconds(1f);
            }
            is_getCoroutine = false;
        }

        /// <summary>
        /// Goes on only for errorCode 0 with a matching token; the deferred paths pass _token
        /// itself, so the check passes for them. A failed fetch, a null list or an empty list falls
        /// back to TryShowGetSport. An operation popup that is already shown is closed before the
        /// new list is shown.
        /// </summary>
        private void OnPrepareHuDongYingXiaoWei(uint token, int errorCode)
        {
            if (errorCode == 0 && _token == token)
            {
                List<HuDongYingXiaoWeiProto> huDongs = null;
                bool rst = ProxyServer.Inst.GetHuDongYingXiaoWeiYunYingTanChuang(out huDongs);
                if (!rst || huDongs == null)
                {
                    YKViewHelper.TryShowGetSport();
                    return;
                }
                OperationCtrl operationCtrl = YKViewManager.GetInstance().GetPopView(YKPopViewType.YKOperation) as OperationCtrl;
                if (operationCtrl != null && operationCtrl.popViewStatus == YKPopViewStatus.Show)
                {
                    YKPageManager.GetInstance().GetCurrentBasePage().CloseCurrentAndShowNext(false);
                }
                if (huDongs.Count > 0)
                {
                    DordatorLog.LogInfo("OnPrepareHuDongYingXiaoWei", "Count: " + huDongs.Count);
                    ShowPopView(YKPopViewType.YKOperation, new PopViewData(null, huDongs));
                }
                else
                {
                    YKViewHelper.TryShowGetSport();
                }
            }
            else
            {
                DordatorLog.LogError("OnPrepareHuDongYingXiaoWei", "errorCode: " + errorCode);
                YKViewHelper.TryShowGetSport();
            }
        }

        /// <summary>
        /// Clears the callback of the slot that just finished before moving the counter on, so that
        /// slot cannot advance the chain a second time.
        /// </summary>
        private void OnLoadFinish()
        {
            _scrollView._scrollItems[_initAry[_finishViewIndex]]._onLoadDataFinish = null;
            _finishViewIndex++;
            AddViewByStep();
        }

        /// <summary>
        /// Removes the sandbox subscription added in OnCreate.
        /// </summary>
        public override void OnKill()
        {
            SandBoxManager.GetInstance._onMenuSelect -= OnSelectIndexBySandbox;
        }

        /// <summary>
        /// Undoes the registrations made in OnShow and OnBack, hides the object and makes every
        /// card invisible.
        /// </summary>
        public override void OnHide()
        {
            UnRegisterInit();
            viewGameobject.SetActive(false);
            _scrollModel.onNavListDataDone -= OnNavListDataDone;
            _scrollModel.onNavListDataError -= OnNavListDataError;
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
            _scrollView._inAnimate = false;
            if (_scrollView._scrollItems != null)
            {
                for (int i = 0;i < _scrollView._scrollItems.Length;i++)
                {
                    _scrollView._scrollItems[i].visiable = false;
                }
            }
        }

        /// <summary>
        /// Removing the handlers before adding them keeps a single subscription even if OnShow or
        /// OnBack runs twice without OnHide.
        /// </summary>
        public override void OnShow(ViewData data)
        {
            VRServiceManager.GetMessageService().RegisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
            _scrollModel.onNavListDataDone -= OnNavListDataDone;
            _scrollModel.onNavListDataError -= OnNavListDataError;
            _scrollModel.onNavListDataDone += OnNavListDataDone;
            _scrollModel.onNavListDataError += OnNavListDataError;

            for (int i = 0;i < _scrollView._scrollItems.Length;i++)
            {
                _scrollView._scrollItems[i].visiable = true;
            }
            
            _dataReady = true;
            TriggerRequestData();
        }


        /// <summary>
        /// Registers the same handlers as OnShow. During a jump from a sandbox pick, isJumpAction
        /// is set, so the existing cards are only shown again and no new request is made.
        /// OnSelectIndexBySandbox then scrolls them.
        /// </summary>
        public override void OnBack()
        {
            VRServiceManager.GetMessageService().RegisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
            _scrollModel.onNavListDataDone -= OnNavListDataDone;
            _scrollModel.onNavListDataError -= OnNavListDataError;
            _scrollModel.onNavListDataDone += OnNavListDataDone;
            _scrollModel.onNavListDataError += OnNavListDataError;

            _dataReady = true;

            if (YKStatisticMgr.GetInstance().GetSelectFilmStatistic().isJumpAction)
            {
                viewGameobject.SetActive(true);
                return;
            }
            TriggerRequestData();
        }

        /// <summary>
        /// Back presses are ignored while the dislike guide is shown or a popup is open.
        /// </summary>
        protected void OnGlobalCancel(object obj)
        {
            IYKView view = YKViewManager.GetInstance().GetYKView(YKViewType.BiDislikeGuide);
            if (view.ViewStatus == ViewStatus.Show)
            {
                return;
            }
            if (YKPageManager.GetInstance().GetCurrentBasePage().HasViewPop())
            {
                DordatorLog.LogDebug("当前存在弹窗,不投递");
                return;
            }
            YKStatisticMgr.GetInstance().GetSelectFilmStatistic().OnSelectFilmHandleBack();
        }

        /// <summary>
        /// Starts the loading animation, hides the title and blocks scroll animation. The answer
        /// comes back through the OnNavListDataDone or OnNavListDataError handlers subscribed in
        /// OnShow and OnBack.
        /// </summary>
        private void CheckNetworkState()
        {
            ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
            SendMessageToView(YKViewType.PageTitle, hideTitleMsgData);

            _scrollView._inAnimate = true;

            _scrollModel.GetNavListData();
        }

        /// <summary>
        /// Retry action of the error view; it does nothing unless this view is shown.
        /// </summary>
        private void ReloadData()
        {
            if (ViewStatus != ViewStatus.Show)
            {
                return;
            }
            ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
            HideView(YKViewType.CommonErrorView);
            CheckNetworkState();
        }

        /// <summary>
        /// Stops loading and hides the carousel. It closes any open error view before opening a new
        /// one whose retry action is ReloadData.
        /// </summary>
        void OnNavListDataError(Scroll3DData data, bool reset)
        {
            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
            viewGameobject.SetActive(false);
            // error view
            ErrorInfo errorData = new ErrorInfo(11, ReloadData);
            ViewData viewData = new ViewData(errorData, YKPageType.None, YKViewType.None);
            HideView(YKViewType.CommonErrorView);
            OpenView(YKViewType.CommonErrorView, viewData);
            HideGuideView(); 
        }

        /// <summary>
        /// Ignored unless shown. When reset is true, the scroll view and the page are reset;
        /// otherwise only the item total is updated. The sandbox menu stays disabled until every
        /// card has loaded.
        /// </summary>
        void OnNavListDataDone(Scroll3DData data, bool reset)
        {
            if (ViewStatus != ViewStatus.Show)
            {
                return;
            }
            Scroll3DData navData = data;
            if (navData == null)
            {
                DordatorLog.LogError("UNITY", " Scroll 3d data is null ");
                return;
            }
            // Stored before _scrollData is replaced, because ResetView and ResetTotalNum take this
            // count.
            mTotalDataCount = navData.mPageDataList.Count;

            //navlist 变化
            if (reset)
            {
                DordatorLog.LogInfo("selectfilm", "navlist 缓存过期");
                ResetView();
                _selectFilmPage.ResetPage();
            }
            else
            {
                _scrollView.ResetTotalNum(mTotalDataCount);
            }

            this._scrollData = navData;

            if (YKViewManager.GetInstance().GetYKView(YKViewType.CommonErrorView).ViewStatus == ViewStatus.Show)
            {
                HideView(YKViewType.CommonErrorView);
            }
            viewGameobject.SetActive(true);
            SandBoxManager.GetInstance.SetMenuEnable(false);

            RefreshScrollViewData();

            if (PrefsManager.GetInstance.GetIsFirstEnterSelectFilm())
            {
                OpenView(YKViewType.SelectFilmGuide);
            }
        }

        /// <summary>
        /// The guide view is told to hide only on the first visit; the title and the dislike view
        /// always get the message.
        /// </summary>
        private void HideGuideView()
        {
            if (PrefsManager.GetInstance.GetIsFirstEnterSelectFilm())
            {
                this.SendMessageToView(YKViewType.SelectFilmGuide, hideTitleMsgData);
            }
            this.SendMessageToView(YKViewType.PageTitle, hideTitleMsgData);
            //隐藏不喜欢视图
            this.SendMessageToView(YKViewType.BiDislikeGuide, hideTitleMsgData);
        }

        /// <summary>
        /// RefreshMainPage resets everything and requests the data again. OnDislikeClicked passes
        /// its content to the first card in the Main slot. For StayCashier, the content is unboxed
        /// as bool, so any other content type throws.
        /// </summary>
        public override void OnMessage(UIMessageData messageData)
        {
            if (messageData.messageKey == MessageKey.RefreshMainPage)
            {
                ResetView();
                _selectFilmPage.ResetPage();
                CheckNetworkState();
            }
            else if (messageData.messageKey == MessageKey.OnDislikeClicked)
            {
                foreach (Scroll3DItem item in _scrollView._scrollItems)
                {
                    if (item._nodeType == Scroll3DItem.NodeType.Main)
                    {
                        TitleModuleBiInfo biInfo = messageData.messageContent as TitleModuleBiInfo;
                        item.Dislike(biInfo);
                        break;
                    }
                }
            }
            else if (messageData.messageKey == MessageKey.StayCashier)
            {
                this.is_StayCashier = (bool)messageData.messageContent;
            }
        }

        /// <summary>
        /// With -1, the next Main card loaded by ShowCard picks the view index again.
        /// </summary>
        void ResetView()
        {
            _viewIndex = -1;
            _scrollView.ResetView(mTotalDataCount);
        }

        /// <summary>
        /// On the second, sport or hall page, this marks a jump when the target differs from the
        /// current card, goes back one page and calls itself again. If the page type did not
        /// change, it logs and stops. Otherwise the pageId is mapped to a view index and the
        /// carousel scrolls by the difference; for example, _viewIndex 1 and target 4 give offset
        /// 3.
        /// </summary>
        private void OnSelectIndexBySandbox(int index, int pageId)
        {
            DordatorLog.LogInfo("selectfilm", " from sandbox index=" + index + " pageId=" + pageId);
            if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.SecondPage || YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.SportPage || YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.HallSelectPage)
            {
                if (_scrollData.GetItemAtIndex(index) != this._viewIndex)
                {
                    YKStatisticMgr.GetInstance().GetSelectFilmStatistic().isJumpAction = true;
                }

                YKPageType pageType = YKPageManager.GetInstance().GetCurrentPageType();
                this.SwitchToPreviousPage();
                YKStatisticMgr.GetInstance().GetSelectFilmStatistic().isJumpAction = false;
                if (pageType == YKPageManager.GetInstance().GetCurrentPageType())
                {
                    DordatorLog.LogError("selectfilm", String.Format("当前page = ({0}) 返回上一页为 ({1}),不匹配!!", pageType, YKPageManager.GetInstance().GetCurrentPageType()));
                    return;
                }
                OnSelectIndexBySandbox(index, pageId);
                PrepareData();
                return;
            }

            // The incoming index is replaced by the one looked up from pageId.
            index = _scrollData.GetItemAtIndexByPageId(pageId);

            if (index == _viewIndex)
            {
                return;
            }
            int offsetIndex = index - _viewIndex;
            _scrollView.QuickScrollByOffsetIndex(offsetIndex);
        }

        private WaitForSeconds seconds = new WaitForSeconds(1);
    }
}
