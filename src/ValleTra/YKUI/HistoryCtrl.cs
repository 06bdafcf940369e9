/*
 * Drives the watch-history screen. OnShow and OnBack bind the page-data callbacks and messages,
 * reset to page 0 and call PrepareData. PrepareData either asks ProxyServer for up to
 * MAX_RECORD_COUNT records or finishes at once. PrepareDataDone reads the total count and picks
 * the empty view or the record view. RefreshRecordView then requests the current page's range and
 * passes it to the shown HistoryPageItem. Each request carries a token, and replies with an older
 * token are dropped. Edit mode and the selection live in YKHistoryPageData, which reports back
 * through OnEditModel and OnEditChange. Deletes end with a forced reload.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;


namespace ValleTra.YKUI
{
    public class HistoryCtrl : YKBaseView, YKLoginManage.IYKLogin
    {
        private HistoryView _historyView;
        /// <summary>
        /// Total record count from the last accepted PrepareDataDone; the page count and the empty
        /// or record choice come from it.
        /// </summary>
        private int _curShowCount;
        private Vector3 _defaultPos = new Vector3(0, 0, 698);
        /// <summary>
        /// Records per page: RefreshRecordView shows indexes page*4 through page*4+3.
        /// </summary>
        private const int TOTAL_PAGE_NUM = 4;
        /// <summary>
        /// Upper limit passed to PrepareRecordHistory; also decides between clearing and deleting.
        /// </summary>
        private const int MAX_RECORD_COUNT = 100;
        private int _currentPageIndex;
        /// <summary>
        /// The page item currently on screen; it is replaced on every pre-scroll and on every
        /// reset.
        /// </summary>
        private HistoryPageItem _swiperPage;

        private YKHistoryPageData pageData {set; get;}
        public YKHistoryPageData PageData
        {
            get
            {
                if (pageData == null)
                {
                    pageData = YkDataManager.GetInstance().GetPageData(YKPageType.HistoryPage) as YKHistoryPageData; 
                }
                return pageData;
            }
        }
        private List<SquareInterface> _nowPageInfos = new List<SquareInterface>();
        /// <summary>
        /// Token of the latest full-list or delete request; PrepareDataDone and
        /// PrepareDeleteDataDone act only on replies carrying it.
        /// </summary>
        private uint _token;
        /// <summary>
        /// Token of the latest page range request; replies carrying any other token are ignored.
        /// </summary>
        private uint _pageToken;

        string _logTag = "UNITY";

        public override string AbName { get { return "yk_historyView"; } }

        public override string AssetName { get { return "historyView"; } }

        /// <summary>
        /// GetCount and GetCountLoaded both report the page count. The view starts inactive, and
        /// PrepareDataDone activates it once data has arrived.
        /// </summary>
        public override void OnCreate()
        {
            _historyView = viewGameobject.GetComponent<HistoryView>();
            _historyView.transform.localPosition = _defaultPos;
            SlideView slideView = _historyView._slideView;
            slideView.MoveFactor = 28;
            slideView.FadeOutAlpha = 0;
            slideView.OnPreScrollCB += OnPreScroll;
            slideView.OnScrollCB += OnScrollOver;
            slideView.IsEnabled = true;
            slideView.SupportDir = SlideDirection.Vertical;
            slideView.GetCount = GetTotalCount;

            slideView.GetCountLoaded = GetTotalCount;
            slideView._onSwiper = OnSwiper;
            slideView.Reset();
            _historyView._scrollBar.onDownClick = OnScrollBarClickDown;
            _historyView._scrollBar.onUpClick = OnScrollBarClickUp;
            
            _historyView._closeBtn.SetOnSelected(_historyView._closeBtn, OnClickClose);
            YKViewHelper.AddYKButtonPopUpEffect(_historyView._closeBtnGameobj);
            _historyView._closeEmptyBtn.SetOnSelected(_historyView._closeEmptyBtn, OnClickClose);
            YKViewHelper.AddYKButtonPopUpEffect(_historyView._closeEmptyGameObject);

            //编辑观看历史
            _historyView._historyViewEditBtn.SetOnSelected(null, OnEditeBtn);

            _historyView._historyViewEditSelectAllBtn.SetOnSelected(null, OnEditSelectAllBtn);

            _historyView._historyViewEditDeleteBtn.SetOnSelected(null, OnEditDeleteBtn);
            _swiperPage = slideView.GetShowItem() as HistoryPageItem;
            _historyView.gameObject.SetActive(false);
        }

         /// <summary>
         /// The statistic logs "edit" or "cancel" from the mode before the toggle. When logged in,
         /// the toggle happens at once. Otherwise a login prompt is shown, and the login method
         /// gets two callbacks: one flips edit mode directly, and the other resets the view and
         /// reloads.
         /// </summary>
         private void OnEditeBtn(object btn)
        {
            if (!PageData.isEditModel)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "function", "edit", string.Empty);
            }
            else
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "function", "cancel", string.Empty);
            }
            if (VRServiceManager.GetLoginService().IsLogin())
            {
                PageData.isEditModel = !PageData.isEditModel;
            }
            else
            {
                //去登录
                CommonAlertPopData commonAlertPopData = new CommonAlertPopData
                (
                    (obj) =>
                    {
                        if ((bool)obj)
                        {
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "loginHistory", "login", string.Empty);
                            YKLoginManage ykLoginManage = new YKLoginManage(null, new YKLoginMethod
                            (
                                null,
                                () => { PageData.isEditModel = !PageData.isEditModel; },
                                null,
                                null,
                                (param) => 
                                { 
                                    ReFreshUi();
                                    // ReFreshUi has just set edit mode to false, so the flip on
                                    // completion turns it on, and only when records exist.
                                    PrepareData(false, (int ret)=>
                                    {
                                        if(ProxyServer.Inst.GetTotalRecordAlbumCount() > 0)
                                        {
                                            PageData.isEditModel = !PageData.isEditModel;
                                        }
                                    });
                                }
                            ));
                            ykLoginManage.StarAction(false);
                        }
                        else
                        {
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "loginHistory", "ok", string.Empty);
                        }
                    },
                    null,
                    "为保证您的数据和隐私安全，请先登录再管理",
                    "登录",
                    "取消",
                    true,
                    true
                );
                YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("loginHistory", string.Empty, string.Empty);
                YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, commonAlertPopData);
            }
        }

        //删除观看记录
        private void OnEditDeleteBtn(object btn)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "function", "delete", string.Empty);
            CommonAlertPopData commonAlertPopData = new CommonAlertPopData
            (
                (obj) =>
                {
                    if ((bool)obj)
                    {
                        _token = ProxyServer.Inst.GetToken();                        
                        // Clearing is used only when every record is selected and there are fewer
                        // than 100. For example, 37 selected of 37 clears, 37 of 50 deletes the
                        // selection, and 100 of 100 also deletes the selection.
                        if(PageData.GetHistorySquaresCount < MAX_RECORD_COUNT && PageData.GetHistorySquaresCount == ProxyServer.Inst.GetTotalRecordAlbumCount())
                        {
                            YKPageManager.LogInfo("PrepareClear");
                            ProxyServer.Inst.PrepareClearHistory(_token, PrepareDeleteDataDone);
                        }else
                        {
                            YKPageManager.LogInfo("PrepareDeleteHistory");
                            ProxyServer.Inst.PrepareDeleteHistory(_token, PrepareDeleteDataDone, PageData.HistorySquares);
                        }
                        
                        YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "historyDelete", "delete", string.Empty);
                    }
                    else
                    {
                        YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "historyDelete", "cancel", string.Empty);
                    }
                },
                null,
                "选择的观看历史将从云端删除，并同步多设备，是否确认删除",
                "删除",
                "取消",
                true,
                false
            );
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("historyDelete", string.Empty, string.Empty);
            YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, commonAlertPopData);
        }

        /// <summary>
        /// Replies for an older token, or that arrive while hidden, are ignored. On success the
        /// view is reset and a network reload is forced so the list reflects the deletion. Any
        /// nonzero code shows a failure toast.
        /// </summary>
        private void PrepareDeleteDataDone(uint token, int errorCode)
        {
            if(_token == token && ViewStatus == ViewStatus.Show)
            {
                if(errorCode == 0)
                {
                    ReFreshUi();
                    PrepareData(true);
                }
                else
                {
                    new Toast(YKPageType.HistoryPage).Show("删除失败，请检查网络后再试", false, ToastStyleEnum.Normal);
                }
            }
        }

        private void OnEditSelectAllBtn(object btn)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "function", "selectAll", string.Empty);
            // If fewer than all are selected, every record is added and isEditClear is set.
            // Otherwise all are removed, so pressing it twice deselects everything.
            if (PageData.GetHistorySquaresCount < ProxyServer.Inst.GetTotalRecordAlbumCount())
            {
                PageData.isEditClear = true;
                PageData.AddHistorySquares(ProxyServer.Inst.GetAllRecordHistory());
            }else
            {
                PageData.isEditClear = false;
                PageData.RemoveHistorySquare(ProxyServer.Inst.GetAllRecordHistory());
            }
        }


        public override void OnShow(ViewData data)
        {
            // Callbacks and messages are bound before the reset and load so that the edit-state
            // changes and the sync reply they trigger reach this controller.
            BindData(true);
            ReFreshUi();
            MyStatistics();
            PrepareData(false);
            // The prompt appears only when not logged in and the page data's _guideMethod is set;
            // a login started from it reports back through this class's IYKLogin methods.
            if(!VRServiceManager.GetLoginService().IsLogin() && PageData._guideMethod)
            {
                // 弹出登录提示对话框
                CommonAlertPopData commonAlertPopData = new CommonAlertPopData
                (
                    (obj) =>
                    {
                        if ((bool)obj)
                        {
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "loginHistory", "login", string.Empty);
                            YKLoginManage ykLoginManage = new YKLoginManage(null, this);
                            ykLoginManage.StarAction(false);
                        }
                        else
                        {
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "loginHistory", "ok", string.Empty);
                        }
                    },
                    null,
                    "为保证您的数据和隐私安全，<color=#1B9EFFFF>2020年7月1日起</color>，播放历史需<color=#1B9EFFFF>登录后</color>才可见",
                    "登录",
                    "知道了",
                    true,
                    true
                );
                YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("loginHistory", string.Empty, string.Empty);
                YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, commonAlertPopData);
            }
        }

        private void OnSyncRecordsDone(object data)
        {
            if(ViewStatus != ViewStatus.Show)
            {
                return;
            }
            // Passes the current _token so the token check in PrepareDataDone succeeds and the
            // counts are re-read.
            PrepareDataDone(_token, 0);
        }

        /// <summary>
        /// Hiding and then showing the page item resets its cards and edit toggles before page 0 is
        /// selected. Edit mode is then turned off and the count is refreshed from the selection.
        /// </summary>
        void ReFreshUi()
        {

            _historyView._slideView.Reset();
            _swiperPage = _historyView._slideView.GetShowItem() as HistoryPageItem;
            _swiperPage.SetVisible(false);
            _swiperPage.SetVisible(true);
            _swiperPage.SetColliderEnable(true);
            _swiperPage.SetAlpha(1);
            _currentPageIndex = 0;
            _historyView._slideView.CurIndex = 0;
            PageData.isEditModel = false;
            _historyView.editNum = PageData.GetHistorySquaresCount;

        }

        /// <summary>
        /// OnShow and OnBack bind, and OnHide unbinds, so callbacks and messages reach this
        /// controller only while it is shown.
        /// </summary>
        private void BindData(bool is_Bind)
        {
            if (is_Bind)
            {
               PageData.m_onEditModel = OnEditModel;
               PageData.m_onEditChange = OnEditChange;
               VRServiceManager.GetMessageService().RegisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
               VRServiceManager.GetMessageService().RegisterMessageReceiver("SyncRecordsDone", OnSyncRecordsDone);
            }
            else
            {
                PageData.m_onEditModel = null;
                PageData.m_onEditChange = null;
               VRServiceManager.GetMessageService().UnregisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
               VRServiceManager.GetMessageService().UnregisterMessageReceiver("SyncRecordsDone", OnSyncRecordsDone);
            }
        }

        private void MyStatistics()
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("historyList", string.Empty, string.Empty);
        }

        public void OnEditModel(bool model)
        {
            _historyView.editVisiable = model;
            _swiperPage.SetVisible(true);
        }

        /// <summary>
        /// The select-all button shows as selected exactly when the selection count equals the
        /// server total.
        /// </summary>
        public void OnEditChange()
        {
            _historyView.editNum = PageData.GetHistorySquaresCount;
            var re = PageData.GetHistorySquaresCount == ProxyServer.Inst.GetTotalRecordAlbumCount();
            _historyView._historyViewEditSelectAllBtn.IsSelect = re;
            _swiperPage.ReFreshEdite();
        }

        public override void OnInactive()
        {

        }
        public override void OnActive()
        {

        }
        /// <summary>
        /// Page count is ceil(count / 4): 9 records give 3 pages, and 0 records give 0.
        /// </summary>
        private uint GetTotalCount()
        {
            return (uint)Mathf.CeilToInt(_curShowCount / (float)TOTAL_PAGE_NUM);
        }
        private void OnPreScroll(SlideView.SlidePanel panel, uint startIndex)
        {
            _swiperPage = (HistoryPageItem)panel;
            _swiperPage.SetVisible(true);
            // The slide view's start index is used as the page index, which RefreshRecordView
            // turns into a record range.
            _currentPageIndex = (int)startIndex;            
            RefreshRecordView();
        }
        protected void OnScrollOver(SlideView.SlidePanel panel, uint startIndex)
        {
            RefreshScrollValue();
        }

        void RefreshScrollBar()
        {
            int pageCount = Mathf.CeilToInt(_curShowCount / (float)TOTAL_PAGE_NUM);
            // With zero or one page the bar stays at 0.
            if (pageCount > 1)
            {
                _historyView._scrollBar.value = _currentPageIndex;
            }
            else
            {
                _historyView._scrollBar.value = 0;
            }
        }

        void RefreshScrollValue()
        {
            _historyView._scrollBar.value = _currentPageIndex;
        }
        private void OnSwiper(VRInput.SwipeDirection direction)
        {
            // UP is logged as pageDown, matching OnScrollBarClickDown, which moves the slide view
            // UP.
            if (direction == VRInput.SwipeDirection.UP)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "function", "pageDown", string.Empty);
            }
            else if (direction == VRInput.SwipeDirection.DOWN)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "function", "pageUp", string.Empty);
            }
        }
        void OnScrollBarClickDown()
        {
            _historyView._slideView.MoveByButtonQuick(VRInput.SwipeDirection.UP);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "function", "pageDown_click", string.Empty);
        }

        void OnScrollBarClickUp()
        {
            _historyView._slideView.MoveByButtonQuick(VRInput.SwipeDirection.DOWN);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "function", "pageUp_click", string.Empty);
        }

        void OnScrollValueChange(int value)
        {
            if (value == _historyView._slideView.CurIndex)
            {
                return;
            }
            if (value > _historyView._slideView.CurIndex)
            {
                _historyView._slideView.CurIndex = (uint)(value - 1);
                _historyView._slideView.MoveByButtonQuick(VRInput.SwipeDirection.UP);
            }
            else
            {
                _historyView._slideView.CurIndex = (uint)(value + 1);
                _historyView._slideView.MoveByButtonQuick(VRInput.SwipeDirection.DOWN);
            }
        }
        void OnClickClose(object btn)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "function", "shutdown", string.Empty);
            SwitchToPreviousPage();
        }
        /// <summary>
        /// Does nothing while a pop view is open; otherwise it only logs the statistic.
        /// </summary>
        protected void OnGlobalCancel(object msg)
        {
            if (YKPageManager.GetInstance().GetCurrentBasePage().HasViewPop())
            {
                return;
            }
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "function", "control_shutdown", string.Empty);
        }
        public override void OnHide()
        {
            _historyView.gameObject.SetActive(false);
            BindData(false);
        }

        public override void OnBack()
        {
            BindData(true);
            ReFreshUi();
            MyStatistics();
            PrepareData(false);
        }
        public override void OnMessage(UIMessageData messageData)
        { }
        void ShowEmptyView()
        {
            _historyView.emptyVisiable = true;
            _historyView._slideView.gameObject.SetActive(false);
        }

        void ShowRecordView()
        {
            _historyView.emptyVisiable = false;
            _historyView._slideView.gameObject.SetActive(true);
            RefreshScrollBar();
            RefreshRecordView();
        }

        void RefreshRecordView()
        {
            // Inclusive range: page 2 asks for indexes 8 to 11.
            int indexS = _currentPageIndex * TOTAL_PAGE_NUM;
            int indexE = indexS + TOTAL_PAGE_NUM - 1;

            // The loading animation is started and stopped around the request call in this method,
            // not around its reply.
            ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);

            _pageToken = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareHistorySquareRange(_pageToken,
            (uint token, int status) =>
            {
                // A reply with a nonzero status, or for a page the user has already left, is
                // dropped, so it cannot overwrite the newer page.
                if (status == 0 && token == _pageToken)
                {

                    List<PsHistorySquare> tempHistorys = ProxyServer.Inst.GetHistorySquareRange(indexS, indexE);
                    _nowPageInfos.Clear();
                    if (tempHistorys != null)
                    {
                        foreach (PsHistorySquare tempHistory in tempHistorys)
                        {
                            _nowPageInfos.Add(tempHistory);
                        }
                    }

                    _swiperPage.InitData(tempHistorys, indexS);
                }
            },
              indexS, indexE);

            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
        }

        System.Action<int> prepareDataAction = null;

        /// <summary>
        /// The callback is stored in a field, replacing any earlier pending one. True forces a new
        /// request with a fresh token. False with LoadData set only shows loading and leaves
        /// completion to a later PrepareDataDone call, such as the one from OnSyncRecordsDone.
        /// Otherwise it completes at once with the current token.
        /// </summary>
        void PrepareData(bool _Refersh, System.Action<int> prepareDataAction = null)
        {
            this.prepareDataAction = prepareDataAction;
            if (_Refersh)
            {
                ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
                _token = ProxyServer.Inst.GetToken();
                ProxyServer.Inst.PrepareRecordHistory(_token, PrepareDataDone, MAX_RECORD_COUNT);
            }
            else
            {
                if (pageData.LoadData)
                {
                    ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
                }
                else
                {
                    PrepareDataDone(_token, 0);
                }
            }
        }

        /// <summary>
        /// Does nothing while hidden. The pending callback runs and is cleared before the token
        /// check, so it runs even for a stale reply. The view is rebuilt only when the token
        /// matches.
        /// </summary>
        void PrepareDataDone(uint token, int ret)
        {
            if (ViewStatus != ViewStatus.Show)
            {
                return;
            }

            if (prepareDataAction != null)
            {
                prepareDataAction.Invoke(ret);
                prepareDataAction = null;
            }

            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
            
            if (_token == token)
            {
                _nowPageInfos.Clear();
                _curShowCount = ProxyServer.Inst.GetTotalRecordAlbumCount();
                DordatorLog.LogDebug(_logTag, string.Format("history debug : GetTotalRecordAlbumCount count ({0})", _curShowCount));
                _historyView.gameObject.SetActive(true);
                if (_curShowCount > 0)
                {
                    ShowRecordView();
                }
                else
                {
                    ShowEmptyView();
                }

                if (prepareDataAction != null)
                {
                    prepareDataAction.Invoke(ret);
                }
            }
        }
        
        /// <summary>
        /// These login results need no handling here.
        /// </summary>
        public void NotLogin(){}

        public void HasLogin(){}

        public void LoginFailed(object param){}

        public void LoginSuccessful(object param){}

        /// <summary>
        /// Shows a syncing toast and reloads from the cached state without forcing a network
        /// request.
        /// </summary>
        public void LoginSuccessfulExit(object param)
        {
            new Toast(YKPageType.HistoryPage).Show("正在为您同步播放历史", false, ToastStyleEnum.Normal);
            PrepareData(false);
        }
        
        public override void OnKill()
        {
            base.OnKill();
        }
    }
}
