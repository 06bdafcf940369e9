/*
 * Controls the search result screen: it creates the panel view, wires its buttons and the paged
 * swiper to handlers, and fetches results one page at a time. Each fetch, from OnSearch on show,
 * tab change or retry, or from OnPreScroll while paging, takes a fresh token from ProxyServer,
 * sets the offset to page index times _pageSize and calls PrepareSearch. PrepareSearchDoneCallback
 * accepts only the reply whose token matches the latest one and either fills the current page and
 * updates the page count and scroll bar, or shows the empty or network error state. mCurIndex is
 * the page shown for the active tab, and _curIndexs keeps each tab's page so switching back
 * resumes there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using DG.Tweening;
using ValleTra.YKUI;

namespace ValleTra.GALDELOR
{
    public class SearchResultListCtrl : YKBaseView
    {
        private SearchResultListView _searchView;
        private SearchType _searchType = SearchType.All;
        /// <summary>
        /// Items per page; both the request offset and the slicing in PrepareSearchDoneCallback use
        /// it.
        /// </summary>
        private int _pageSize = 4;
        /// <summary>
        /// Page count reported to the SlideView and scroll bar; only PrepareSearchDoneCallback sets
        /// it.
        /// </summary>
        private int _pageCount;
        /// <summary>
        /// Query sent with paging requests; OnSearch copies _searchText into it.
        /// </summary>
        private string _searchResultText;
        private string _searchText = string.Empty;
        /// <summary>
        /// Page that receives the next result data; set by OnSearch and OnPreScroll.
        /// </summary>
        private SearchPageItem _curSwiperPage;
        private int mCurIndex = 0;
        /// <summary>
        /// Token of the latest request; replies carrying any other token are ignored.
        /// </summary>
        private uint _token;
        private Color _normalColor;
        private Color _foucsColor;

        /// <summary>
        /// Last page index per tab, indexed like the tab buttons; OnShow resets all three to 0.
        /// </summary>
        private int[] _curIndexs = new int[3];

        public SearchResultListCtrl()
        {
        }

        /// <summary>
        /// Statistics name per tab index; any index outside 0 to 2 gives an empty string.
        /// </summary>
        private string GetTabRseat(int index)
        {
            switch (index)
            {
                case 0:
                    return "searchAll";
                case 1:
                    return "search3D";
                case 2:
                    return "searchPano";
            }
            return string.Empty;
        }

        /// <summary>
        /// All handlers here use _searchView, so OnCreate must run before any of them. The swiper's
        /// close button routes to the same back handler as the empty page's close button.
        /// _normalColor is read once the view exists so hover-out can restore the title's original
        /// color.
        /// </summary>
        public override void OnCreate()
        {
            _searchView = viewGameobject.AddComponent<SearchResultListView>();
            _searchView._searchBtn.SetOnSelected(_searchView._searchBtn, OnReSearch);
            _searchView._closeBtn.SetOnSelected(_searchView._closeBtn, OnBackPressed);
            _searchView._swiperView._closeBtn.SetOnSelected(_searchView._closeBtn, OnBackPressed);

            for (int i = 0; i < _searchView._tabBtnList.Count; i++)
            {
                _searchView._tabBtnList[i].SetOnSelected(_searchView._tabBtnList[i], OnTab);
                _searchView._tabBtnList[i].SetOnOver(_searchView._tabBtnList[i], OnTabOver);
                _searchView._tabBtnList[i].SetOnOut(_searchView._tabBtnList[i], OnTabOut);
            }

            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnBackBarClicked, OnBackPressed);
            InitSwiperView();
            _searchView.emptyVisiable = false;
            _searchView._searchEffect.SetOnOut(null, OnOutSearch);
            _searchView._searchEffect.SetOnOver(null, OnOverSearch);
            _normalColor = _searchView._searchBg.color;
            _foucsColor = ColorUtil.ParseColor("#FFFFFF99");
        }

        /// <summary>
        /// Sets the view depth, configures the SlideView for vertical paging and supplies page
        /// counts through callbacks; the swiper stays inactive until a search returns data.
        /// </summary>
        private void InitSwiperView()
        {
            SearchSwiperView mSwiperView = _searchView._swiperView;
            Vector3 localPos = viewTransform.localPosition;
            localPos.z = 698;
            viewTransform.localPosition = localPos;
            mSwiperView.slideView.MoveFactor = 28.0f;
            mSwiperView.slideView.FadeOutAlpha = 0.0f;
            mSwiperView.slideView.OnPreScrollCB += OnPreScroll;
            mSwiperView.slideView.OnScrollCB += OnScrollOver;
            mSwiperView.slideView.IsEnabled = true;
            mSwiperView.slideView.SupportDir = SlideDirection.Vertical;
            // Both count callbacks return _pageCount, so the SlideView treats every page as
            // already loaded.
            mSwiperView.slideView.GetCount = GetTotalCount;
            mSwiperView.slideView.GetCountLoaded = GetLoadCount;
            mSwiperView._scrollBar.onDownClick = OnScrollBarClickDown;
            mSwiperView._scrollBar.onUpClick = OnScrollBarClickUp;
            mSwiperView._scrollBar.onScrollValueChange = OnScrollValueChange;
            mSwiperView.slideView._onSwiper = OnSwiper;

            mSwiperView._cachedGo.SetActive(false);
        }

        /// <summary>
        /// Statistics only: an upward swipe is logged as page down and a downward one as page up,
        /// matching the scroll-bar buttons below.
        /// </summary>
        private void OnSwiper(VRInput.SwipeDirection direction)
        {
            if (direction == VRInput.SwipeDirection.UP)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("search_pg", "function", "pageDown", string.Empty);
            }
            else if (direction == VRInput.SwipeDirection.DOWN)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("search_pg", "function", "pageUp", string.Empty);
            }
        }

        /// <summary>
        /// Queries longer than 12 characters are cut to the first 7 and last 4 around an ellipsis,
        /// e.g. the 15-character abcdefghijklmno becomes abcdefg...lmno; 12 or fewer are shown
        /// whole.
        /// </summary>
        private void SetSearchText(string content)
        {
            _searchView._searchOtherText.text = "搜点别的";
            string searchContent = string.Empty;
            if (content.Length > 12)
            {
                searchContent = string.Format("{0}...{1}",
                    content.Substring(0, 7),
                    content.Substring(content.Length - 4,
                        4));
            }
            else
            {
                searchContent = content;
            }
            _searchView.searchText = searchContent;
        }

        /// <summary>
        /// Undoes every change OnOverSearch makes; OnHide also calls it so the screen does not
        /// reopen in the hover state.
        /// </summary>
        private void OnOutSearch(System.Object obj)
        {
            _searchView._searchOtherText.enabled = false;
            _searchView._searchText.enabled = true;
            _searchView._searchBg.color = _normalColor;
            _searchView._gradient.enabled = false;
        }

        /// <summary>
        /// Hover on the title swaps in the alternative text, switches the background to the focus
        /// color and enables the gradient.
        /// </summary>
        private void OnOverSearch(System.Object obj)
        {
            _searchView._searchOtherText.enabled = true;
            _searchView._searchText.enabled = false;
            _searchView._searchBg.color = _foucsColor;
            _searchView._gradient.enabled = true;
        }

        /// <summary>
        /// The down button moves with SwipeDirection.UP, the same direction an upward swipe logs as
        /// page down.
        /// </summary>
        private void OnScrollBarClickDown()
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("search_pg", "function", "pageDown_click", string.Empty);
            _searchView._swiperView.slideView.MoveByButtonQuick(VRInput.SwipeDirection.UP);
        }

        private void OnScrollBarClickUp()
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("search_pg", "function", "pageUp_click", string.Empty);
            _searchView._swiperView.slideView.MoveByButtonQuick(VRInput.SwipeDirection.DOWN);
        }

        /// <summary>
        /// Jumps to a page from the scroll bar by setting CurIndex one step short of the target,
        /// then making one move toward it, so the SlideView's normal move path loads the target.
        /// E.g. from page 1 to 4, CurIndex becomes 3 and an UP move lands on 4; from 4 to 1,
        /// CurIndex becomes 2 and a DOWN move lands on 1.
        /// </summary>
        private void OnScrollValueChange(int value)
        {
            SlideView slideView = _searchView._swiperView.slideView;
            if (value == slideView.CurIndex)
            {
                return;
            }
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("search_pg", "function", "scroll", string.Empty);
            if (value > slideView.CurIndex)
            {
                slideView.CurIndex = (uint)(value - 1);
                slideView.MoveByButtonQuick(VRInput.SwipeDirection.UP);
            }
            else
            {
                slideView.CurIndex = (uint)(value + 1);
                slideView.MoveByButtonQuick(VRInput.SwipeDirection.DOWN);
            }
        }

        /// <summary>
        /// maxValue is the last page index, e.g. 5 pages give 4. This version also activates the
        /// bar, while RefreshScrollValue only updates the values after a scroll finishes.
        /// </summary>
        private void RefreshScrollBar()
        {
            _searchView._swiperView._scrollBar._cachedGo.SetActive(true);
            _searchView._swiperView._scrollBar.maxValue = _pageCount - 1;
            _searchView._swiperView._scrollBar.scrollValue = mCurIndex;
        }

        private void RefreshScrollValue()
        {
            _searchView._swiperView._scrollBar.maxValue = _pageCount - 1;
            _searchView._swiperView._scrollBar.scrollValue = mCurIndex;
        }

        /// <summary>
        /// Runs before the SlideView moves to a panel: it hides the previous page if it is a
        /// different panel, makes the new one current and requests its data, e.g. startIndex 2 with
        /// page size 4 asks for offset 8.
        /// </summary>
        private void OnPreScroll(SlideView.SlidePanel panel, uint startIndex)
        {
            if (_curSwiperPage != null && _curSwiperPage != panel as SearchPageItem)
            {
                _curSwiperPage.SetVisible(false);
            }
            _curSwiperPage = panel as SearchPageItem;
            _curSwiperPage.SetVisible(true);
            mCurIndex = (int)startIndex;

            ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);

            // A new token per request means a reply to an earlier page request is dropped by
            // PrepareSearchDoneCallback.
            _token = ProxyServer.Inst.GetToken();
            int offset = mCurIndex * _pageSize;
            ProxyServer.Inst.PrepareSearch(_token, PrepareSearchDoneCallback, _searchResultText, offset, _pageSize, _searchType);
        }

        protected void OnScrollOver(SlideView.SlidePanel panel, uint startIndex)
        {
            RefreshScrollValue();
        }

        private uint GetTotalCount()
        {
            return (uint)_pageCount;
        }

        private uint GetLoadCount()
        {
            return (uint)_pageCount;
        }

        private void OnBackPressed(System.Object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("search_pg", "function", "shutdown", string.Empty);
            SwitchToPreviousPage();
        }

        /// <summary>
        /// Search again: hides this view and opens the searching view.
        /// </summary>
        private void OnReSearch(System.Object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("search_pg", "searchResult", "searchAgain", string.Empty);
            HideView(YKViewType.SearchResultView);
            OpenView(YKViewType.SearchingView, null);
        }

        /// <summary>
        /// Maps a tab index to its search type; an index outside 0 to 2 falls back to All.
        /// </summary>
        private SearchType GetSearchTypeByTabIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return SearchType.All;
                case 1:
                    return SearchType._3D;
                case 2:
                    return SearchType.Pano;
            }
            return SearchType.All;
        }

        /// <summary>
        /// Inverse of GetSearchTypeByTabIndex; an unmatched type falls back to tab 0.
        /// </summary>
        private int GetTabIndexBySearchType(SearchType type)
        {
            switch (type)
            {
                case SearchType.All:
                    return 0;
                case SearchType._3D:
                    return 1;
                case SearchType.Pano:
                    return 2;
            }
            return 0;
        }

        /// <summary>
        /// Searches the tab whose button is param; if param matches no tab button, index stays 0
        /// and the All tab is used. OnTab passes isStatistic true, while OnShow, ReloadData and
        /// BackloadData pass false so they are not logged as tab clicks.
        /// </summary>
        private void OnSearch(System.Object param, bool isStatistic = true, int _curIndex = 0)
        {
            int index = 0;
            for (int i = 0; i < _searchView._tabBtnList.Count; i++)
            {
                MenuButton button = param as MenuButton;
                if (_searchView._tabBtnList[i] == button)
                {
                    index = i;
                    break;
                }
            }
            if (isStatistic)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("search_pg", "searchResult", GetTabRseat(index), string.Empty);
            }

            _searchView._launcherLineTransform.DOMoveX(_searchView._tabBtnList[index].transform.position.x, 0.2f);
            _searchView._tabTextList[index].DOFade(1f, 0.2f);
            _searchType = GetSearchTypeByTabIndex(index);
            // Reset comes before GetShowItem so the page taken as current is the one shown after
            // the reset.
            _searchView._swiperView.slideView.Reset();
            _searchResultText = _searchText;

            mCurIndex = _curIndex;
            _curSwiperPage = _searchView._swiperView.slideView.GetShowItem() as SearchPageItem;
            ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);

            _token = ProxyServer.Inst.GetToken();

            int offset = mCurIndex * _pageSize;
            ProxyServer.Inst.PrepareSearch(_token, PrepareSearchDoneCallback, _searchResultText, offset, _pageSize, _searchType);
        }

        /// <summary>
        /// Ignores a tap on the tab already active. Otherwise it stores the old tab's page in
        /// _curIndexs, dims its text to 0.68 and searches the new tab from its stored page, e.g.
        /// leaving All on page 3 and later returning to it resumes at page 3.
        /// </summary>
        private void OnTab(System.Object param)
        {
            MenuButton button = param as MenuButton;
            int newIndex = _searchView._tabBtnList.IndexOf(button);
            int index = GetTabIndexBySearchType(_searchType);
            if (newIndex == index)
            {
                return;
            }
            _curIndexs[index] = mCurIndex;
            _searchView._tabTextList[index].DOFade(0.68f, 0.2f);

            mCurIndex = _curIndexs[newIndex];
            OnSearch(param, true, mCurIndex);
        }

        /// <summary>
        /// Moves the focus highlight under the hovered tab and brings its text to full alpha.
        /// </summary>
        private void OnTabOver(System.Object param)
        {
            for (int i = 0; i < _searchView._tabBtnList.Count; i++)
            {
                MenuButton button = param as MenuButton;
                if (_searchView._tabBtnList[i] == button)
                {
                    _searchView._searchResultTextFocussedBgTransfrom.localPosition = _searchView._tabBtnList[i].transform.localPosition;
                    _searchView.searchResultTextFocussedVisiable = true;
                    _searchView._tabTextList[i].DOFade(1f, 0.2f);
                    break;
                }
            }
        }

        /// <summary>
        /// Hides the highlight and dims the tab the pointer left back to 0.68, unless it is the
        /// active tab, which keeps full alpha.
        /// </summary>
        private void OnTabOut(System.Object param)
        {
            int index = GetTabIndexBySearchType(_searchType);
            MenuButton curButton = _searchView._tabBtnList[index];
            _searchView.searchResultTextFocussedVisiable = false;
            for (int i = 0; i < _searchView._tabBtnList.Count; i++)
            {
                MenuButton button = param as MenuButton;
                if (_searchView._tabBtnList[i] == button && i != index)
                {
                    _searchView._tabTextList[i].DOFade(0.68f, 0.2f);
                    break;
                }
            }
        }

        /// <summary>
        /// Handles the reply to PrepareSearch. Replies arriving after the view is hidden are
        /// dropped. A reply with a token that is not the latest is ignored.
        /// </summary>
        private void PrepareSearchDoneCallback(uint token, int ret)
        {
            if (this.ViewStatus != ViewStatus.Show)
            {
                return;
            }
            if (_token == token)
            {
                // ret 0 is success, 11 leads to the network error page, and any other code shows
                // the empty page.
                if (ret == 0)
                {
                    ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
                    bool isLastPage = false;
                    // The result is looked up by _searchText and _searchType. Its list is indexed
                    // from the first result, which is why the page is sliced out of it by absolute
                    // position below.
                    PsSearchResult res = ProxyServer.Inst.GetSearchResult(_searchText, _searchType);
                    List<PsSearchSquare> albumList = null;
                    if (res != null)
                    {
                        albumList = res.Data();
                    }
                    if (albumList != null && albumList.Count > 0)
                    {
                        // For page 2 with page size 4, curStart is 8 and curEnd 11, so at least 12
                        // items are needed for a full page.
                        int curStart = mCurIndex * _pageSize;
                        int curEnd = curStart + _pageSize - 1;

                        int currentPageMaxCount = curEnd + 1;
                        // Fewer items than that marks the last page: the count comes from the
                        // items held, rounded up, and the index snaps to the last page. E.g. 10
                        // items give 10 / 4 = 2 plus 1 for the remainder = 3 pages, mCurIndex 2,
                        // curStart 8, curEnd 9. This also pulls an index past the end back to the
                        // last existing page.
                        if (albumList.Count < currentPageMaxCount)
                        {
                            //当前最后一个，
                            //判断道理和搜索界面一样:是最后一个页面

                            isLastPage = true;


                            _pageCount = albumList.Count / _pageSize;
                            if ((albumList.Count % _pageSize) != 0)
                            {
                                _pageCount++;
                            }

                            mCurIndex = _pageCount - 1;
                            curStart = mCurIndex * _pageSize;
                            curEnd = -1 + albumList.Count;
                        }
                        else
                        {
                            // Otherwise the page count comes from the server's total, rounded up
                            // the same way, e.g. a total of 17 gives 5 pages.
                            _pageCount = res.ServerCount() / _pageSize;
                            if ((res.ServerCount() % _pageSize) != 0)
                            {
                                _pageCount++;
                            }
                        }
                        SearchPageData pageData = new SearchPageData();
                        pageData.startIndex = curStart;
                        // contentNum is 4 for a full page and the remainder on a short last page,
                        // 2 in the example above.
                        pageData.contentNum = curEnd - curStart + 1;
                        pageData.moduleId = 10002;
                        pageData._type = ModuleType.List;
                        pageData.albumInfoList = new List<SquareInterface>();
                        for (int i = curStart; i <= curEnd; ++i)
                        {
                            PsSearchSquare _item = albumList[i];
                            pageData.albumInfoList.Add(_item);
                        }
                        _curSwiperPage.InitData(pageData);
                        _curSwiperPage.SetColliderEnable(true);
                        _curSwiperPage.SetAlpha(1);

                        _searchView._swiperView._cachedGo.SetActive(true);
                        _searchView.emptyVisiable = false;
                        RefreshScrollBar();
                        // The SlideView is told the new position only when the index was snapped,
                        // so its CurIndex matches the page now shown.
                        if (isLastPage)
                        {
                            _searchView._swiperView.slideView.CurIndex = (uint)mCurIndex;
                        }
                    }
                    else
                    {
                        ShowEmptyPage();
                    }
                }
                else if (ret == 11)
                {
                    ShowNetErrorPage();
                }
                else
                {
                    ShowEmptyPage();
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Only stops the loading animation when the panel is inactive, such as after the network
        /// error page has hidden it. For All the tab row is hidden; for 3D and Pano it stays
        /// visible so another tab can still be chosen.
        /// </summary>
        private void ShowEmptyPage()
        {
            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
            if (!_searchView._cachedGo.activeSelf)
            {
                return;
            }
            _searchView.emptyVisiable = true;
            string textRes = string.Empty;
            switch (_searchType)
            {
                case SearchType.All:
                    textRes = "没有找到\"\u00A0{0}\" 视频，换个搜索词试试\u00A0";
                    _searchView.menuVisiable = false;
                    break;
                case SearchType._3D:
                    textRes = "没有找到3D\"\u00A0{0}\" 视频\u00A0";
                    _searchView.menuVisiable = true;
                    break;
                case SearchType.Pano:
                    textRes = "没有找到全景\"\u00A0{0}\" 视频\u00A0";
                    _searchView.menuVisiable = true;
                    break;
            }
            // {0} is filled with the full query, not the shortened title text.
            _searchView._emptyText.text = string.Format(textRes, _searchText);
            _searchView._swiperView._cachedGo.SetActive(false);
        }

        /// <summary>
        /// Hides the swiper and the whole panel and opens the common error view with code 11 and
        /// ReloadData as its retry action.
        /// </summary>
        private void ShowNetErrorPage()
        {
            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
            if (!_searchView._cachedGo.activeSelf)
            {
                return;
            }
            _searchView._swiperView._cachedGo.SetActive(false);
            ErrorInfo errorData = new ErrorInfo(11, ReloadData);
            ViewData data = new ViewData(errorData, YKPageType.None, YKViewType.None);
            OpenView(YKViewType.CommonErrorView, data);

            _searchView._cachedGo.SetActive(false);
        }

        /// <summary>
        /// Retry from the error view: reactivates the panel, closes the error view and searches the
        /// active tab again from page 0.
        /// </summary>
        private void ReloadData()
        {
            _searchView._cachedGo.SetActive(true);
            HideView(YKViewType.CommonErrorView);
            OnSearch(_searchView._tabBtnList[GetTabIndexBySearchType(_searchType)], false);
        }

        /// <summary>
        /// Same as ReloadData but resumes at mCurIndex; OnBack uses it when returning to this
        /// screen.
        /// </summary>
        private void BackloadData()
        {
            _searchView._cachedGo.SetActive(true);
            HideView(YKViewType.CommonErrorView);
            OnSearch(_searchView._tabBtnList[GetTabIndexBySearchType(_searchType)], false, mCurIndex);
        }

        /// <summary>
        /// Clears the hover state, hides the panel, dims every tab text and closes any error view.
        /// It also removes the joystick cancel receiver that OnShow and OnBack register.
        /// </summary>
        public override void OnHide()
        {
            OnOutSearch(null);
            _searchView._cachedGo.SetActive(false);
            for (int i = 0; i < _searchView._tabBtnList.Count; i++)
            {
                _searchView._tabTextList[i].DOFade(0.68f, 0.2f);
            }
            HideView(YKViewType.CommonErrorView);

            VRServiceManager.GetMessageService().UnregisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
        }

        /// <summary>
        /// Logs a control shutdown only when no view is popped over the current page.
        /// </summary>
        private void OnGlobalCancel(System.Object obj)
        {
            if (YKPageManager.GetInstance().GetCurrentBasePage().HasViewPop())
            {
                return;
            }
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("search_pg", "function", "control_shutdown", string.Empty);
        }

        /// <summary>
        /// Resets the screen for the query in data.content and searches the All tab from page 0
        /// without logging a tab click. The per-tab pages are cleared after that search starts;
        /// OnSearch does not read them, so the order does not change the first request.
        /// </summary>
        public override void OnShow(ViewData data)
        {
            _searchView._cachedGo.SetActive(true);
            _searchView.emptyVisiable = false;
            VRServiceManager.GetMessageService().RegisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("searchResult", string.Empty, string.Empty);
            // data.content must be a string, since the cast throws for any other type.
            _searchText = (string)data.content;
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClickWithToken("search_pg", "searchListen", "search_query", _searchText);
            mCurIndex = 0;
            _searchView._swiperView.Reset();
            SetSearchText(_searchText);
            _searchView.menuVisiable = true;
            _searchView.searchResultTextFocussedVisiable = false;
            _searchView._swiperView.slideView.Reset();
            _searchView._swiperView.slideView.CurIndex = (uint)mCurIndex;
            _searchView._swiperView._cachedGo.SetActive(false);
            OnSearch(_searchView._tabBtnList[0], false);

            for (int i = 0; i < _curIndexs.Length; i++)
            {
                _curIndexs[i] = 0;
            }
        }

        /// <summary>
        /// Returning to this screen reloads the active tab at the page last shown.
        /// </summary>
        public override void OnBack()
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("searchResult", string.Empty, string.Empty);
            VRServiceManager.GetMessageService().RegisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
            BackloadData();
        }

        public override void OnMessage(UIMessageData messageData)
        {

        }

        public override string AbName
        {
            get { return "yk_searchWidget"; }
        }

        public override string AssetName
        {
            get { return "searchResultView"; }
        }
    }
}
