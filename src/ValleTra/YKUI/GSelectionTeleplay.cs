/*
 * Shows a TV series' episode list as a scrolling list split into range tabs of 50 episodes, with
 * the tabs paged three at a time behind left and right arrows or swipes. Awake fills the UI fields
 * from a GameObjectData slot list, OnInit caches components and subscribes to three EventMgr
 * events, and OnKill removes those subscriptions. SetData starts an event chain: it requests the
 * current video detail, OnGetCurrentVideoDetail records that video's order and requests the first
 * episode, and OnGetFirstEpisode builds the tabs and selects the one holding that order. Choosing
 * a tab requests its range, and RefreshTelePlay fills the list only when the reply matches the
 * album and the selected tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using VRStandardAssets.Utils;
using static VRStandardAssets.Utils.VRInput;
using DG.Tweening;
using DordatorLog = ValleTra.DordatorLog;
using ArrowButton = ValleTra.YKUI.ArrowButton;

/* 电视剧的选集数据 */

namespace ValleTra.YKUI
{
    public class GSelectionTeleplay : MonoBehaviour
    {
        /// <summary>
        /// Set by SetData; every later step reads detail, first-episode and list data from it, so
        /// SetData must run before the EventMgr callbacks can do useful work.
        /// </summary>
        private YKVideoPlayPageData _pageData;

        //电视剧数据源
        private YKVideoTeleplayDataSource _scrollViewData = new YKVideoTeleplayDataSource();
        private LoopVerticalScrollRect _scrollView;

        private PsIvrMeta _detailData = new PsIvrMeta();
        private DordatorVideo.IvrMetaInfo _ivrMetaInfo = new DordatorVideo.IvrMetaInfo();
        private VRInteractiveItem _interactiveItem;

        [HideInInspector]
        public GameObject btn_left;
        [HideInInspector]
        public GameObject btn_right;
        [HideInInspector]
        public GameObject m_no_data;
        [HideInInspector]
        public GameObject[] m_radiobtns;
        [HideInInspector]
        public GameObject m_radiobtnsObj;
        [HideInInspector]
        public GameObject m_scrollbar;
        [HideInInspector]
        public GameObject m_scrollView;
        [HideInInspector]
        public GameObject m_tab_btn_root;
        [HideInInspector]
        public GameObject txt_no_data_dest;
        [HideInInspector]
        public Text txt_no_data_destText;
        [HideInInspector]
        public GameObject txt_title;
        [HideInInspector]
        public Text txt_titleText;

        private GameObject _thisGameObject;
        private ArrowButton _leftArrowButton;
        private ArrowButton _rightArrowButton;
        /// <summary>
        /// Order of the current video, taken in OnGetCurrentVideoDetail; it decides which tab is
        /// selected when the tabs are first built.
        /// </summary>
        private int _initOrder = 0;
        /// <summary>
        /// Number of tab pages of three buttons each, the ceiling of the tab count over three.
        /// </summary>
        private int _tabPageCount;
        /// <summary>
        /// Zero-based page of three tabs currently shown on the radio buttons.
        /// </summary>
        private int _currentTabPageIndex;
        /// <summary>
        /// Zero-based index into _teleplayTabItems of the selected tab, across all pages;
        /// RefreshTelePlay compares index + 1 with the reply's page number.
        /// </summary>
        private int _currentSelectIndex;
        /// <summary>
        /// Episodes per tab; tab ranges are built on multiples of this value.
        /// </summary>
        private int _videoCountSpace = 50;
        private int lastplay = -1;

        private RectTransform _scrollViewRectTransform;
        private RectTransform _scrollBarRectTransform;
        private RectTransform _btnRootRectTransform;
        private RectTransform _level2RootRectTransform;
        private RectTransform _scrollColliderRectTransform;
        private BoxCollider _scrollCollider;

        private Vector3 _defaultScrollViewPos;
        private Vector3 _defaultScrollBarPos;
        private Vector2 _defaultContentSize;
        private Vector2 _defaultBarSize;
        /// <summary>
        /// Height by which the list is moved up and enlarged when the tab row is hidden.
        /// </summary>
        private float _btnRootSpace = 35;

        public object context;

        /// <summary>
        /// One episode-range tab. begin and end are inclusive 1-based episode orders, PageSize is
        /// end - begin + 1, and in the list built by SetTabItemsData, PageNo is index + 1.
        /// </summary>
        class TeleplayTabItem
        {
            public string title;
            public int index;
            public int count;

            public int PageNo;
            public int PageSize;

            public int begin;
            public int end;


        }

        /// <summary>
        /// Filled by SetTabItemsData in ascending range order; GetBtnIndex and inPage rely on that
        /// order and on the ranges not overlapping.
        /// </summary>
        List<TeleplayTabItem> _teleplayTabItems = new List<TeleplayTabItem>();

        /// <summary>
        /// 刷新Cell
        /// </summary>
        public void RefreshCells()
        {
            DordatorLog.LogInfo("YKVideoDetailViewCtrl", "GSelectionTeleplay RefreshCells");
            // Redraws the existing cells through RefreshCellsIgnoreEnabled without rebuilding the
            // data source.
            this._scrollView.RefreshCellsIgnoreEnabled();
        }

        public void OnInit()
        {
            // Caches components, records the default layout that RefreshScrollPos later offsets,
            // and subscribes to the page-data events. It reads the fields that Awake assigns, so
            // it depends on Awake having run.
            this._thisGameObject = this.gameObject;

            this._scrollView = this.m_scrollView.GetComponent<LoopVerticalScrollRect>();
            StatisticUtil.OnRegisterUpDownStatistic(this._scrollView, "episode");
            this._leftArrowButton = this.btn_left.GetComponent<ArrowButton>();
            this._rightArrowButton = this.btn_right.GetComponent<ArrowButton>();


            this._interactiveItem = this.m_tab_btn_root.GetComponent<VRInteractiveItem>();
            this._interactiveItem.OnSwipe += OnSwipe;
            this._leftArrowButton.OnClick = this.OnClickLeft;
            this._rightArrowButton.OnClick = this.OnClickRight;

            this._scrollViewRectTransform = this._scrollView.GetComponent<RectTransform>();
            this._scrollBarRectTransform = this.m_scrollbar.GetComponent<RectTransform>();
            this._scrollColliderRectTransform = this._scrollView.m_scrollColliderWidget.rectTransform;
            this._scrollCollider = this._scrollColliderRectTransform.GetComponent<BoxCollider>();
            this._btnRootRectTransform = this.m_tab_btn_root.GetComponent<RectTransform>();

            // These defaults are the base for every RefreshScrollPos call, so they must be
            // captured before any offset is applied.
            this._defaultScrollViewPos = this._scrollViewRectTransform.anchoredPosition;
            this._defaultScrollBarPos = this._scrollBarRectTransform.anchoredPosition;
            this._defaultContentSize = this._scrollViewRectTransform.sizeDelta;
            this._defaultBarSize = this._scrollBarRectTransform.sizeDelta;


            this.m_no_data.SetActiveBetter(false);
            EventMgr.RefreshTelePlay += this.RefreshTelePlay;
            EventMgr.CurrentVideoDetail += this.OnGetCurrentVideoDetail;
            EventMgr.GetFirstEpisode += this.OnGetFirstEpisode;
        }

        public void OnShow()
        {
            // Hides the no-data panel on show when the network is reachable; SetCurrentView shows
            // it again if the next list comes back empty.
            if (m_no_data.activeSelf && PlatformManager.NetworkReachable())
            {
                this.m_no_data.SetActiveBetter(false);
            }

        }
        public void OnHide()
        {

        }
        public void OnKill()
        {
            // Removes the same three handlers OnInit added, so a killed instance no longer reacts
            // to list or detail events.
            EventMgr.RefreshTelePlay -= this.RefreshTelePlay;
            EventMgr.CurrentVideoDetail -= this.OnGetCurrentVideoDetail;
            EventMgr.GetFirstEpisode -= this.OnGetFirstEpisode;
            this.Clear();
            this._scrollView.ShutDownScrollView();
            this._interactiveItem.OnSwipe -= OnSwipe;
        }


        public void SetData(YKVideoPlayPageData pageData, bool isSameAlbumId = false)
        {
            // A new album clears the cells and resets lastplay; the same album only hides the
            // cells, so the existing list can be reused when new data arrives.
            if (isSameAlbumId == false)
            {
                lastplay = -1;
                this._scrollView.ClearCells();
            }
            else
            {
                this._scrollView.HideCells();
            }

            this._pageData = pageData;
            this._detailData = this._pageData.DetailData;
            this._ivrMetaInfo = this._detailData.GetData();

            this.SetTitleData();
            // The tab row stays hidden until OnGetFirstEpisode knows how many tabs exist.
            this.m_tab_btn_root.SetActiveBetter(false);
            // Starts the chain: the CurrentVideoDetail event leads to OnGetCurrentVideoDetail,
            // then to OnGetFirstEpisode, then to ChooseTab and RefreshTelePlay.
            pageData.PrepareCurrentVideoDetailData(YKVideoPlayPageData.Teleplay);
        }

        void OnGetCurrentVideoDetail(long qipuId, int videoType)
        {
            // The events are shared with other video types, so replies that are not for a teleplay
            // are ignored.
            if (videoType != YKVideoPlayPageData.Teleplay)
            {
                return;
            }

            this._initOrder = this._pageData.CurrentVideoDetailData.GetData().order;
            this._pageData.PrepareFirstEpisode(YKVideoPlayPageData.Teleplay);
        }

        void OnGetFirstEpisode(long qipuId, int videoType)
        {
            if (videoType != YKVideoPlayPageData.Teleplay)
            {
                return;
            }

            // Tabs can only be built now, because SetTabItemsData needs FirstEpisodeSquare and
            // SetChooseTabPageData needs _initOrder.
            this.SetTabBtnsData();
            // Must follow SetTabBtnsData, because the layout depends on whether SetTabLevel1Active
            // has just shown or hidden the tab row.
            this.RefreshScrollPos();
        }

        /// <summary>
        /// 选择选集栏Tab
        /// </summary>
        /// <param name="index"></param>
        public void ChooseTab(int index)
        {
            // The index is stored before the range check, so an out-of-range call still changes
            // the selection but sends no request.
            _currentSelectIndex = index;
            if (index < 0 || index >= this._teleplayTabItems.Count)
            {
                return;
            }
            TeleplayTabItem tabItem = this._teleplayTabItems[index];

            // begin - 1 turns the tab's 1-based first order into a zero-based offset; for the tab
            // 51–100 the request is PageNo 2, offset 50, size 50.
            this._pageData.PrepareTeleplayList(this._detailData.QipuId(), tabItem.PageNo,
                tabItem.begin - 1, tabItem.PageSize);
        }

        /// <summary>
        /// 设置单个页面数据
        /// </summary>
        private void RefreshTelePlay(long qipuId, int pageNo, int PageSize)
        {
            // Drops replies for another album, for example one that arrives after SetData has
            // switched albums.
            if (qipuId != this._detailData.QipuId())
            {
                return;
            }

            // Drops replies for a tab that is no longer selected. This works because each tab's
            // PageNo is its index + 1, so a quick change of tab ignores the older reply.
            if (this._currentSelectIndex + 1 != pageNo)
            {
                return;
            }
            SetCurrentView();
        }

        private void SetCurrentView()
        {
            // Picks the text for the no-data panel from the list request's status; three specific
            // status values get network messages, and any other value gets the empty-range
            // message. The text is set even when the list has items, because the panel is only
            // shown when it is empty.
            if (this._pageData.GetTeleplayListStatus == 11)
            {
                this.txt_no_data_destText.text = "当前网络异常";
            }
            else if (this._pageData.GetTeleplayListStatus == 13)
            {
                this.txt_no_data_destText.text = "网络请求超时";
            }
            else if (this._pageData.GetTeleplayListStatus == 36)
            {
                this.txt_no_data_destText.text = "当前网络异常";
            }
            else
            {
                this.txt_no_data_destText.text = "当前选集区间没有数据";
            }


            // The data source is rebuilt from TeleplayItems, then the list is refilled so that the
            // playing episode's index is scrolled into place.
            int playingIndex = this._pageData.GetPlayingTeleplayIndex();
            DordatorLog.LogInfo("GSelectionTeleplay.playingIndex:" + playingIndex);
            this._scrollViewData.Clear();
            this._scrollViewData.AddRange(this._pageData.TeleplayItems);
            _scrollView.SetDataSource(this._scrollViewData);
            _scrollView.RefillWithCoroutine(playingIndex);
            this.m_no_data.SetActiveBetter(this._pageData.TeleplayItems.Count <= 0);
            lastplay = this._initOrder;
        }

        public void SetTitleData()
        {
            // Compares the total set count with the episode count and chooses one of three
            // localized title formats: total above, total below, or both equal.
            int totalNum = this._detailData.TvSets();
            int mainNum = this._detailData.EpisodesNum();
            if (totalNum > mainNum)
            {
                this.txt_titleText.text = LanguageUtil.GetString(33, totalNum);
            }
            else if (totalNum < mainNum)
            {
                this.txt_titleText.text = LanguageUtil.GetString(31, new object[] { totalNum, mainNum });
            }
            else
            {
                this.txt_titleText.text = LanguageUtil.GetString(32, mainNum);
            }
        }

        /// <summary>
        /// The order matters: tabs must exist before the row visibility and the selection are set,
        /// the selection must exist before the buttons are labelled and the first list request is
        /// sent, and the page index must be known before the arrows are enabled.
        /// </summary>
        public void SetTabBtnsData()
        {
            SetTabItemsData();
            SetTabLevel1Active();
            SetChooseTabPageData();
            SetTabPage();
            RefreshLevel1ArrowBtn();

        }

        private void SetTabItemsData()
        {
            this._teleplayTabItems.Clear();

            // Tabs cover episodes from the first episode's order up to TvSets plus prevueNum.
            int allSets = this._detailData.TvSets();
            int prevueNum = this._ivrMetaInfo.prevueNum;

            int maxIndex = allSets + prevueNum;

            // With no first-episode data, counting starts at episode 1.
            int currentIndex = _pageData.FirstEpisodeSquare == null ? 1 : (int)_pageData.FirstEpisodeSquare.Order();


            // Ceiling division gives the group of 50 that holds currentIndex: currentIndex 60
            // gives (60 + 49) / 50 = 2.
            int minTabPage = ((currentIndex + _videoCountSpace) - 1) / _videoCountSpace;

            int minTabPageNum = minTabPage;
            int maxTabPageNum = (maxIndex + _videoCountSpace - 1) / _videoCountSpace;

            // Example: currentIndex 60 and maxIndex 120 give groups 2 and 3, so two tabs are
            // built: index 0 covering 60–100 (PageNo 1, size 41) and index 1 covering 101–120
            // (PageNo 2, size 20). If maxIndex is 0, no tabs are built.
            for (int currentTabPageNum = minTabPageNum; currentTabPageNum < maxTabPageNum + 1; currentTabPageNum++)
            {
                TeleplayTabItem item = new TeleplayTabItem();
                item.index = currentTabPageNum - minTabPageNum;
                item.PageNo = currentTabPageNum - minTabPageNum + 1;

                int begin = (currentTabPageNum - 1) * _videoCountSpace + 1;
                // The first tab is clipped so that it starts at currentIndex, not at the group
                // boundary.
                item.begin = begin > currentIndex ? begin : currentIndex;

                int end = currentTabPageNum * _videoCountSpace;
                // The last tab is clipped to maxIndex.
                item.end = end < maxIndex ? end : maxIndex;

                item.PageSize = item.end - item.begin + 1;

                item.title = LanguageUtil.GetString(25, item.begin, item.end);

                this._teleplayTabItems.Add(item);
            }
        }

        private void SetTabLevel1Active()
        {
            // One tab or none needs no range buttons, so the row is hidden and RefreshScrollPos
            // later gives its space to the list.
            if (this._teleplayTabItems.Count > 1)
            {
                this.m_tab_btn_root.SetActiveBetter(true);
            }
            else
            {
                this.m_tab_btn_root.SetActiveBetter(false);
            }
        }

        private void SetChooseTabPageData()
        {
            // Ceiling of count / 3: 7 tabs give 3 pages, 3 tabs give 1 page, and 0 tabs give 0
            // pages.
            this._tabPageCount = (this._teleplayTabItems.Count + 2) / 3;
            // Selects the tab holding the current video's order, or tab 0 if none holds it, then
            // shows the page that contains that tab.
            _currentSelectIndex = GetBtnIndex(this._initOrder);
            _currentTabPageIndex = GetBtnPageIndex(_currentSelectIndex);
        }

        public void SetTabBtns()
        {
            for (int AddIndex = 0; AddIndex < this.m_radiobtns.Length; AddIndex++)
            {
                RadioButton radioBtn = this.m_radiobtns[AddIndex].GetComponent<RadioButton>();
                // Maps a button slot to a global tab index: slot 1 on page 2 is tab 7. Slots past
                // the last tab are hidden.
                int index = AddIndex + _currentTabPageIndex * 3;
                if (index < this._teleplayTabItems.Count)
                {
                    TeleplayTabItem item = this._teleplayTabItems[index];
                    this.m_radiobtns[AddIndex].SetActiveBetter(true);

                    radioBtn.SetTitle(item.title);
                    // The handler is cleared before isChecked is set, so any callback raised by
                    // that assignment cannot reach the previous handler. The new handler is
                    // attached afterwards.
                    radioBtn.OnValueChanged = null;
                    radioBtn.isChecked = index == this._currentSelectIndex;
                    // index is declared inside the loop body, so each button's lambda keeps its
                    // own tab index.
                    radioBtn.OnValueChanged = (b) =>
                    {
                        if (b)
                        {
                            this.ChooseTab(index);
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType,
                            "episode", "episodeRange", string.Empty);
                        }
                    };
                }
                else
                {
                    this.m_radiobtns[AddIndex].SetActiveBetter(false);
                }
            }
        }

        private void SetTabPage()
        {
            this.SetTabBtns();
            this.ChooseTab(_currentSelectIndex);
        }

        private void ChooseTabPage(int index)
        {
            // Changing page always selects that page's first tab and requests its range.
            this._currentTabPageIndex = index;
            this._currentSelectIndex = this._currentTabPageIndex * 3;
            this.SetTabBtns();
            this.ChooseTab(_currentSelectIndex);
        }

        public void OnClickLeft(GameObject go)
        {
            this.OnLeft(go);
            StatisticUtil.OnLeftRightClickStatistic(true, "episode");
        }

        public void OnClickRight(GameObject go)
        {
            this.OnRight(go);
            StatisticUtil.OnLeftRightClickStatistic(false, "episode");
        }

        public void OnLeft(GameObject go)
        {
            // Bounded at the first page, so nothing happens, not even the scroll sound, when
            // already on page 0.
            if (this._currentTabPageIndex > 0)
            {
                this._currentTabPageIndex--;
                this.ChooseTabPage(this._currentTabPageIndex);

                this.RefreshLevel1ArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        public void OnRight(GameObject go)
        {
            // Bounded at the last page. When _tabPageCount is 0, the bound is -1, so the guard
            // never passes.
            if (this._currentTabPageIndex < this._tabPageCount - 1)
            {
                this._currentTabPageIndex++;
                this.ChooseTabPage(this._currentTabPageIndex);
                this.RefreshLevel1ArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }

        }

        void OnSwipe(SwipeDirection direction)
        {
            // A right swipe goes to the previous page and a left swipe to the next. Any other
            // direction is only logged.
            if (direction == SwipeDirection.RIGHT)
            {
                OnLeft(null);
            }
            else if (direction == SwipeDirection.LEFT)
            {
                OnRight(null);
            }

            StatisticUtil.OnLeftRightStatistic(direction, "episode");
        }

        private void RefreshLevel1ArrowBtn()
        {
            // The arrows use the same bounds as OnLeft and OnRight, so a disabled arrow matches a
            // click that would do nothing.
            _leftArrowButton.SetInteractable(this._currentTabPageIndex > 0);
            _rightArrowButton.SetInteractable(this._currentTabPageIndex < this._tabPageCount - 1);
        }

        public void Clear()
        {
        }

        private void RefreshScrollPos()
        {
            float posHeight;
            // With the tab row visible, the defaults are restored. With it hidden, the list is
            // moved up by _btnRootSpace and made taller by the same amount, so it fills the freed
            // row.
            if (this.m_tab_btn_root.activeSelf)
            {
                posHeight = 0;
            }
            else
            {
                posHeight = this._btnRootSpace;
            }

            var moveVector = new Vector3(0, posHeight, 0);
            var moveVector2D = new Vector2(0, posHeight);



            this._scrollViewRectTransform.anchoredPosition = this._defaultScrollViewPos + moveVector;
            this._scrollBarRectTransform.anchoredPosition = this._defaultScrollBarPos + moveVector;
            this._scrollViewRectTransform.sizeDelta = this._defaultContentSize + moveVector2D;
            // The content, the collider widget, its BoxCollider and the scrollbar are all resized
            // by the same offset, so the hit area and the bar match the visible list.
            this._scrollView.content.sizeDelta = this._defaultContentSize + moveVector2D;
            this._scrollColliderRectTransform.sizeDelta = this._defaultContentSize + moveVector2D;
            this._scrollCollider.size = this._defaultContentSize + moveVector2D;
            this._scrollView.m_scrollColliderWidget.rectTransform.sizeDelta = this._defaultContentSize + moveVector2D;
            this._scrollView.m_scrollColliderWidget.rectTransform.sizeDelta = this._defaultContentSize + moveVector2D;
            this._scrollBarRectTransform.sizeDelta = this._defaultBarSize + moveVector2D;
        }

        private int GetBtnIndex(int order)
        {
            // Returns the first tab whose inclusive range holds order; 0 when none does, for
            // example for order 0 or an order past the last tab.
            for (int i = 0; i < this._teleplayTabItems.Count; i++)
            {
                if (order >= this._teleplayTabItems[i].begin && order <= this._teleplayTabItems[i].end)
                {
                    return i;
                }
            }

            return 0;
        }

        //把特定范围分成连续的若干组		
        List<TeleplayTabItem> GetTabItemsData(int beginEpisode, int endEpisode, int space)
        {
            List<TeleplayTabItem> items = new List<TeleplayTabItem>();

            // Splits beginEpisode..endEpisode into groups aligned on multiples of space, with
            // PageNo set to the absolute group number. Example: 60..130 with space 50 gives PageNo
            // 2 covering 60–100 and PageNo 3 covering 101–130.
            int count = (endEpisode - beginEpisode) + 1;

            //最小选集下标（从1开始）
            int minTabPage = ((beginEpisode + space) - 1) / space;

            //对外显示的第一个和最后一个序号
            int minTabPageNum = minTabPage;
            int maxTabPageNum = (endEpisode + space - 1) / space;

            for (int currentTabPageNum = minTabPageNum; currentTabPageNum < maxTabPageNum + 1; currentTabPageNum++)
            {
                TeleplayTabItem item = new TeleplayTabItem();
                item.PageNo = currentTabPageNum;

                int begin = (currentTabPageNum - 1) * space + 1;
                item.begin = begin > beginEpisode ? begin : beginEpisode;

                int end = currentTabPageNum * space;
                item.end = end < endEpisode ? end : endEpisode;

                item.PageSize = item.end - item.begin + 1;

                item.title = LanguageUtil.GetString(25, item.begin, item.end);

                items.Add(item);
            }
            return items;
        }

        private int GetBtnPageIndex(int index)
        {
            // Three tab buttons per page, so tab 5 is on page 1.
            return index / 3;
        }

        /**当前order是否在ScrollView和Btn_Root显示范围内**/
        private bool inPage(int order)
        {
            // Returns false when the selected index is past the end of the tab list, for example
            // when no tabs exist.
            if (this._teleplayTabItems.Count <= this._currentSelectIndex)
            {
                return false;
            }
            TeleplayTabItem item = this._teleplayTabItems[this._currentSelectIndex];

            if (order >= item.begin && order <= item.end)
            {
                return true;
            }
            return false;
        }

        public void Awake()
        {

            // Fields are filled by position from the GameObjectData slots, 0 to 8, so the slot
            // order on the object must match these assignments. Slot 3 supplies both the radio
            // button list and its root object.
            GameObjectData tmp_data = this.gameObject.GetComponent<GameObjectData>();

            this.btn_left = tmp_data.GameObjects[0].gameObject;
            this.btn_right = tmp_data.GameObjects[1].gameObject;
            this.m_no_data = tmp_data.GameObjects[2].gameObject;
            this.m_radiobtns = (tmp_data.GameObjects[3].gameObject.GetComponent<UIGameObjectList>()).objects;
            this.m_radiobtnsObj = tmp_data.GameObjects[3].gameObject;
            this.m_scrollbar = tmp_data.GameObjects[4].gameObject;
            this.m_scrollView = tmp_data.GameObjects[5].gameObject;
            this.m_tab_btn_root = tmp_data.GameObjects[6].gameObject;
            this.txt_no_data_dest = tmp_data.GameObjects[7].gameObject;
            this.txt_no_data_destText = (this.txt_no_data_dest.GetComponent<Text>());
            this.txt_title = tmp_data.GameObjects[8].gameObject;
            this.txt_titleText = (this.txt_title.GetComponent<Text>());

        }
    }
}
