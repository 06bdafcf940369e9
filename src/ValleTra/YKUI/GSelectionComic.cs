/*
 * Drives a two-level episode picker for a comic video: first-level tabs each cover up to 100
 * episodes, second-level tabs split the selected first-level range into blocks of 20, and a
 * looping scroll list shows the chosen block. Loading is a chain of events. SetData asks the page
 * data for the current video detail, CurrentVideoDetail stores the playing order and asks for the
 * first episode, and GetFirstEpisode builds both tab levels. The chosen second-level tab requests
 * its comic list, and RefreshComic fills the list when a matching page arrives. Arrow buttons,
 * swipes and radio buttons all move the page and tab indices that this state shares.
 */
using System;
using System.Collections.Generic;
using static ValleTra.DordatorVideo;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace ValleTra.YKUI
{
    public class GSelectionComic : MonoBehaviour
    {
        /// <summary>
        /// One tab at either level. begin and end are inclusive episode orders, and PageSize is end
        /// - begin + 1. index is only filled for first-level tabs.
        /// </summary>
        private class ComicTabItem
        {
            public string title;
            public int index;
            public int tabLevel;
            /// <summary>
            /// For second-level tabs this is the absolute 20-episode page number, counted from
            /// episode 1. RefreshComic compares it with incoming pages, so it has to stay unique
            /// for each block.
            /// </summary>
            public int PageNo;
            public int PageSize;
            public int begin;
            public int end;
        }

        private YKVideoPlayPageData _pageData;

        private LoopVerticalScrollRect _scrollView;

        private PsIvrMeta _detailData = new PsIvrMeta();
        private IvrMetaInfo _ivrMetaInfo = new IvrMetaInfo();

        private ArrowButton _leftArrowLevel1Button;
        private ArrowButton _rightArrowLevel1Button;
        private ArrowButton _leftArrowLevel2Button;
        private ArrowButton _rightArrowLevel2Button;

        private YKVideoComicDataSource _scrollViewData = new YKVideoComicDataSource();

        private List<ComicTabItem> _tabLevel1Items = new List<ComicTabItem>();
        private List<ComicTabItem> _tabLevel2Items = new List<ComicTabItem>();

        /// <summary>
        /// Order of the currently playing episode, read when the CurrentVideoDetail event arrives.
        /// It picks the initially selected tab at both levels.
        /// </summary>
        private int _initOrder;

        private VRInteractiveItem _interactiveItemLevel1;
        private VRInteractiveItem _interactiveItemLevel2;

        /// <summary>
        /// Episodes per first-level tab. Tab ranges are aligned to multiples of this value, for
        /// example 1-100 and 101-200.
        /// </summary>
        private int _level1Space = 100;
        /// <summary>
        /// Episodes per second-level tab, also aligned to multiples, so the blocks inside 101-200
        /// are 101-120, 121-140 and so on.
        /// </summary>
        private int _level2Space = 20;

        private bool isrefreshdata = false;

        //当前 选集标签 索引0-n
        private int _currentTabLevel1Index;

        //当前 视频列表 索引0-n
        private int _currentTabLevel2Index;

        //level1 activeBtn页码总数 
        private int _tabLevel1PageCount;

        //level1 当前选中激活页 索引 index0-1-2 不能超上限
        private int _currentLevel1PageIndex;

        //level2 activeBtn页码总数 
        private int _tabLevel2PageCount;

        //level2 当前选中激活页 索引 index0-1-2 不能超上限
        private int _currentLevel2PageIndex;

        private RectTransform _scrollViewRectTransform;

        private RectTransform _scrollBarRectTransform;

        private RectTransform _level1RootRectTransform;

        private RectTransform _level2RootRectTransform;

        private RectTransform _scrollColliderRectTransform;

        private BoxCollider _scrollCollider;

        private Vector3 _defaultBtn1RootPos;

        private Vector3 _defaultBtn2RootPos;

        private Vector3 _defaultScrollViewPos;

        private Vector3 _defaultScrollBarPos;

        private Vector2 _defaultContentSize;

        private Vector2 _defaultBarSize;

        [HideInInspector] public GameObject btn_left_level1;
        [HideInInspector] public GameObject btn_left_level2;
        [HideInInspector] public GameObject btn_right_level1;
        [HideInInspector] public GameObject btn_right_level2;
        [HideInInspector] public GameObject[] m_level1_radiobtns;
        [HideInInspector] public GameObject m_level1_radiobtnsObj;
        [HideInInspector] public GameObject m_level1_root;
        [HideInInspector] public GameObject[] m_level2_radiobtns;
        [HideInInspector] public GameObject m_level2_radiobtnsObj;
        [HideInInspector] public GameObject m_level2_root;
        [HideInInspector] public GameObject m_no_data;
        [HideInInspector] public GameObject m_scrollbar;
        [HideInInspector] public GameObject m_scrollView;
        [HideInInspector] public GameObject txt_no_data_dest;
        [HideInInspector] public Text txt_no_data_destText;
        [HideInInspector] public GameObject txt_title;
        [HideInInspector] public Text txt_titleText;

        public object context;

        /// <summary>
        /// Vertical offset added for each hidden tab row in RefreshScrollPos: 0, 35 or 70.
        /// </summary>
        private Vector2 _contenSize = Vector2.one;

        /// <summary>
        /// -1 means nothing has been shown yet. The first tab begins at episode 1 or later, so
        /// inPage(-1) is false and the next list load does a full refill.
        /// </summary>
        private float _btnRootSpace = 35.0f;

        //记录上一次 播放到的位置
        private int lastplay = -1;

        //记录上一次 播放分页 从那里开始
        private int lastPageBegain = -1;

        /// <summary>
        /// Caches components and default layout values, then subscribes to swipe, click and
        /// event-manager callbacks. It reads the fields filled in Awake, so Awake must have run
        /// first. OnKill undoes each subscription made here.
        /// </summary>
        public void OnInit()
        {
            _scrollView = m_scrollView.GetComponent<LoopVerticalScrollRect>();
            StatisticUtil.OnRegisterUpDownStatistic(_scrollView, "episode");

            _leftArrowLevel1Button = btn_left_level1.GetComponent<ArrowButton>();
            _rightArrowLevel1Button = btn_right_level1.GetComponent<ArrowButton>();
            _leftArrowLevel2Button = btn_left_level2.GetComponent<ArrowButton>();
            _rightArrowLevel2Button = btn_right_level2.GetComponent<ArrowButton>();
            _interactiveItemLevel1 = m_level1_root.GetComponent<VRInteractiveItem>();
            _interactiveItemLevel2 = m_level2_root.GetComponent<VRInteractiveItem>();
            _interactiveItemLevel1.OnSwipe += OnSwipeLevel1;
            _interactiveItemLevel2.OnSwipe += OnSwipeLevel2;

            _leftArrowLevel1Button.OnClick = OnClickLevel1Left;
            _rightArrowLevel1Button.OnClick = OnClickLevel1Right;

            _leftArrowLevel2Button.OnClick = OnClickLevel2Left;
            _rightArrowLevel2Button.OnClick = OnClickLevel2Right;

            _scrollViewRectTransform = _scrollView.GetComponent<RectTransform>();
            _scrollBarRectTransform = m_scrollbar.GetComponent<RectTransform>();
            _level1RootRectTransform = m_level1_root.GetComponent<RectTransform>();
            _level2RootRectTransform = m_level2_root.GetComponent<RectTransform>();
            _scrollColliderRectTransform = _scrollView.m_scrollColliderWidget.rectTransform;
            _scrollCollider = _scrollColliderRectTransform.GetComponent<BoxCollider>();

            // The default positions and sizes are captured once here, and RefreshScrollPos always
            // offsets from these values. Calling it repeatedly therefore does not accumulate
            // shifts.
            _defaultBtn1RootPos = _level1RootRectTransform.anchoredPosition;
            _defaultBtn2RootPos = _level2RootRectTransform.anchoredPosition;
            _defaultScrollViewPos = _scrollViewRectTransform.anchoredPosition;
            _defaultScrollBarPos = _scrollBarRectTransform.anchoredPosition;
            _defaultContentSize = _scrollViewRectTransform.sizeDelta;
            _defaultBarSize = _scrollBarRectTransform.sizeDelta;

            m_no_data.SetActiveBetter(false);


            EventMgr.RefreshComic += RefreshComic;
            EventMgr.CurrentVideoDetail += CurrentVideoDetail;
            EventMgr.GetFirstEpisode += GetFirstEpisode;
        }

        /// <summary>
        /// Hides a visible no-data panel again once the network is reachable, so a stale error does
        /// not stay on screen.
        /// </summary>
        public void OnShow()
        {
            if (m_no_data.activeSelf && PlatformManager.NetworkReachable())
            {
                m_no_data.SetActiveBetter(false);
            }
        }

        public void OnHide()
        {
        }

        /// <summary>
        /// Unsubscribes the same event-manager and swipe handlers that OnInit attached. Without
        /// this, a destroyed panel could still receive callbacks.
        /// </summary>
        public void OnKill()
        {
            EventMgr.RefreshComic -= RefreshComic;
            EventMgr.CurrentVideoDetail -= CurrentVideoDetail;
            EventMgr.GetFirstEpisode -= GetFirstEpisode;

            _scrollView.ShutDownScrollView();
            _interactiveItemLevel1.OnSwipe -= OnSwipeLevel1;
            _interactiveItemLevel2.OnSwipe -= OnSwipeLevel2;

            Clear();
        }


        /// <summary>
        /// Runs for every video detail event but ignores any type other than comic. It records the
        /// playing episode order before asking for the first episode, because tab selection later
        /// depends on _initOrder.
        /// </summary>
        private void CurrentVideoDetail(long qipuId, int videoType)
        {
            if (videoType != YKVideoPlayPageData.Comic)
                return;

            _initOrder = _pageData.CurrentVideoDetailData.GetData().order;

            _pageData.PrepareFirstEpisode(YKVideoPlayPageData.Comic);
        }


        /// <summary>
        /// Builds the tab rows once the first episode is known, since SetTabLevel1ItemsData starts
        /// the first-level ranges at that episode's order. It then repositions the list to fit
        /// whichever tab rows ended up visible.
        /// </summary>
        private void GetFirstEpisode(long qipuId, int videoType)
        {
            if (videoType != YKVideoPlayPageData.Comic)
                return;

            SetLevel1();
            RefreshScrollPos();
        }

        /// <summary>
        /// Resets lastplay and clears the cells only when the album changes. For the same album,
        /// lastplay is kept so that SetCurrentView can refresh in place. Both tab roots are hidden
        /// until GetFirstEpisode rebuilds them.
        /// </summary>
        public void SetData(YKVideoPlayPageData pageData, bool isSameAlbumId = false)
        {
            if (isSameAlbumId)
            {
            }
            else
            {
                lastplay = -1;

                _scrollView.ClearCells();
            }

            _pageData = pageData;
            _detailData = _pageData.DetailData;
            _ivrMetaInfo = _detailData.GetData();

            SetTitleData();
            m_level1_root.SetActiveBetter(false);
            m_level2_root.SetActiveBetter(false);

            pageData.PrepareCurrentVideoDetailData(YKVideoPlayPageData.Comic);
        }

        /// <summary>
        /// Ignores results for other videos and for pages other than the selected second-level
        /// tab's PageNo. A response for a tab the user has already left therefore cannot overwrite
        /// the list.
        /// </summary>
        private void RefreshComic(long qipuId, int pageNo, int PageSize)
        {
            if (qipuId != _detailData.QipuId())
                return;

            var _tabLevel2Item = _tabLevel2Items[_currentTabLevel2Index];

            if (_tabLevel2Item.PageNo != pageNo)
                return;

            SetCurrentView();
        }

        public void RefreshCells()
        {
            DordatorLog.LogInfo(nameof(YKVideoDetailViewCtrl), "GSelectionComic RefreshCells");
            _scrollView.RefreshCellsIgnoreEnabled();
        }

        /// <summary>
        /// If the previously shown order is still inside the same block, data exists and no error
        /// panel is up, the cells are refreshed without resetting the scroll. Any other case
        /// rebinds the data source and refills from cell 0. lastplay and lastPageBegain are updated
        /// afterwards, so they describe what is now shown.
        /// </summary>
        private void SetCurrentView()
        {
            if (inPage(lastplay) && _pageData.ComicItems.Count > 0 && !m_no_data.activeSelf)
            {
                _scrollViewData.Clear();
                _scrollViewData.AddRange(_pageData.ComicItems);
                _scrollView.RefreshCells(false);
            }
            else
            {
                // Chooses the no-data message from the list status. Statuses 11 and 36 share a
                // message, and any status other than 11, 13 or 36 gets the generic empty-range
                // text.
                if (_pageData.GetComicListStatus == 11)
                {
                    txt_no_data_destText.text = "当前网络异常";
                }
                else if (_pageData.GetComicListStatus == 13)
                {
                    txt_no_data_destText.text = "网络请求超时";
                }
                else if (_pageData.GetComicListStatus == 36)
                {
                    txt_no_data_destText.text = "当前网络异常";
                }
                else
                {
                    txt_no_data_destText.text = "当前选集区间没有数据";
                }

                _scrollViewData.Clear();
                _scrollViewData.AddRange(_pageData.ComicItems);
                _scrollView.SetDataSource(_scrollViewData);
                _scrollView.RefillCells(0);
                // The panel is only shown when the list is empty. The message chosen above is kept
                // but not displayed when items exist.
                m_no_data.SetActiveBetter(_pageData.ComicItems.Count <= 0);
            }

            lastplay = _initOrder;
            var _tabLevel2Item = _tabLevel2Items[_currentTabLevel2Index];
            lastPageBegain = _tabLevel2Item.begin;
        }


        public void HasDatas()
        {
        }

        //设置电影标题
        public void SetTitleData()
        {
            // Picks one of three localized title formats. With a known total it uses the first key
            // while fewer episodes are available than the total and the second once all are; with
            // no total it uses the third key with the available count.
            int epCount = _detailData.TvSets();
            int allEpCount = _detailData.EpisodesNum();
            if (allEpCount > 0)
            {
                if (epCount < allEpCount)
                    txt_titleText.text = LanguageUtil.GetString(31, epCount, allEpCount);
                else
                {
                    txt_titleText.text = LanguageUtil.GetString(32, allEpCount);
                }
            }
            else
            {
                txt_titleText.text = LanguageUtil.GetString(33, epCount);
            }
        }


        //第一级分页
        public void SetLevel1()
        {
            // The order matters: items must exist before the visibility check, the page data must
            // exist before the buttons, and the buttons before the arrows. InitLevel2 runs last
            // because it reads the selected first-level tab.
            SetTabLevel1ItemsData();
            SetTabLevel1Active();
            SetChooseTabLevel1PageData();
            SetTabLevel1Page();
            RefreshLevel1ArrowBtn();

            InitLevel2();
        }

        /// <summary>
        /// Builds first-level ranges from the first available episode to epCount + prevueNum.
        /// Example with 250 episodes, no prevues and a first order of 150: firstTabLevel1Order =
        /// 249/100 = 2 and totalPageCount = 349/100 = 3. The loop then runs i = 2..3, giving
        /// 150-200 (begin clamped from 101) and 201-250 (end clamped from 300).
        /// </summary>
        private void SetTabLevel1ItemsData()
        {
            _tabLevel1Items.Clear();
            var epCount = _detailData.TvSets();
            var prevueNum = _ivrMetaInfo.prevueNum;
            var allEpCount = epCount + prevueNum;

            var firstSquare = _pageData.FirstEpisodeSquare;

            // When no first-episode square exists, the ranges start at episode 1.
            int firstOrder = firstSquare == null ? 1 : (int) firstSquare.Order();

            var firstTabLevel1Order = (firstOrder + _level1Space - 1) / _level1Space;

            var totalPageCount = (epCount + prevueNum + _level1Space - 1) / _level1Space;

            int indexOffset = firstTabLevel1Order;

            for (int i = indexOffset; i < totalPageCount + 1; i++)
            {
                var comicTabItem = new ComicTabItem();
                comicTabItem.index = i - indexOffset;

                // PageNo and index count from the first generated tab, not from episode 1. Tabs
                // before the first available episode are skipped entirely.
                comicTabItem.PageNo = i - indexOffset + 1;
                var begin = (i - 1) * _level1Space + 1;
                comicTabItem.begin = begin > firstOrder ? begin : firstOrder;
                var end = i * _level1Space;
                comicTabItem.end = end < allEpCount ? end : allEpCount;
                comicTabItem.PageSize = comicTabItem.end - comicTabItem.begin + 1;
                comicTabItem.title = LanguageUtil.GetString(25, comicTabItem.begin, comicTabItem.end);
                _tabLevel1Items.Add(comicTabItem);
            }
        }


        /// <summary>
        /// A single first-level range needs no row of its own, so the row is only shown when there
        /// are at least two.
        /// </summary>
        private void SetTabLevel1Active()
        {
            if (_tabLevel1Items.Count > 1)
            {
                m_level1_root.SetActiveBetter(true);
            }
            else
            {
                m_level1_root.SetActiveBetter(false);
            }
        }

        //获取选集分页信息
        private void SetChooseTabLevel1PageData()
        {
            // Three radio buttons make up one visible page, so (Count + 2) / 3 is the page count
            // rounded up; for example, 7 tabs give 3 pages. The selected tab is the one containing
            // _initOrder, or tab 0 if none contains it.
            _tabLevel1PageCount = (_tabLevel1Items.Count + 2) / 3;
            _currentTabLevel1Index = GetLevel1Index(_initOrder);
            _currentLevel1PageIndex = GetLevel1PageIndex(_currentTabLevel1Index);
        }

        private void SetTabLevel1Page()
        {
            SetLevel1TabBtns();
        }

        //第二级分页
        public void InitLevel2()
        {
            SetTabLevel2ItemsData();
            SetTabLevel2Active();

            _tabLevel2PageCount = (_tabLevel2Items.Count + 2) / 3;
            _currentTabLevel2Index = GetLevel2Index(_initOrder);
            _currentLevel2PageIndex = GetLevel2PageIndex(_currentTabLevel2Index);
            SetLevel2TabBtns();

            ChooseTabLevel2(_currentTabLevel2Index);
            RefreshLevel2ArrowBtn();
        }

        /// <summary>
        /// Maps the three visible buttons to tabs at page offset _currentLevel1PageIndex * 3 and
        /// hides buttons past the last tab. The handler is cleared before isChecked is set and
        /// reattached afterwards, so a handler from a previous page is dropped. index is declared
        /// inside the loop, so each lambda captures its own value.
        /// </summary>
        public void SetLevel1TabBtns()
        {
            for (int i = 0; i < m_level1_radiobtns.Length; i++)
            {
                RadioButton radioButton = m_level1_radiobtns[i].GetComponent<RadioButton>();
                int index = i + _currentLevel1PageIndex * 3;
                if (index < _tabLevel1Items.Count)
                {
                    var comicTabItem = _tabLevel1Items[index];
                    m_level1_radiobtns[i].SetActiveBetter(true);
                    radioButton.SetTitle(comicTabItem.title);
                    radioButton.OnValueChanged = null;
                    radioButton.isChecked = index == _currentTabLevel1Index;
                    radioButton.OnValueChanged = (b) =>
                    {
                        if (b)
                        {
                            ChooseTabLevel1(index);
                            YKStatisticMgr.GetInstance().GetStatisticBase()
                                .OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "episode", "episodeRange", string.Empty);
                        }
                    };
                }
                else
                {
                    m_level1_radiobtns[i].SetActiveBetter(false);
                }
            }
        }

        /// <summary>
        /// Turning a page also selects the first tab on that page. The second level is rebuilt and
        /// new data is requested as well.
        /// </summary>
        private void ChooseTabLevel1Page(int index)
        {
            _currentLevel1PageIndex = index;
            _currentTabLevel1Index = _currentLevel1PageIndex * 3;
            SetLevel1TabBtns();
            ChooseTabLevel1(_currentTabLevel1Index);
        }

        /// <summary>
        /// Selecting a first-level tab rebuilds the whole second level, which resets it to its
        /// first tab and requests that tab's list.
        /// </summary>
        private void ChooseTabLevel1(int index)
        {
            _currentTabLevel1Index = index;
            SetLevel2();
        }

        public void OnClickLevel1Left(GameObject go)
        {
            OnLevel1Left(go);
            StatisticUtil.OnLeftRightClickStatistic(true, "episode");
        }

        public void OnClickLevel1Right(GameObject go)
        {
            OnLevel1Right(go);
            StatisticUtil.OnLeftRightClickStatistic(false, "episode");
        }

        /// <summary>
        /// Does nothing on the first page, so no sound plays and no data is reloaded at the
        /// boundary. OnLevel1Right mirrors this check at the last page.
        /// </summary>
        public void OnLevel1Left(GameObject go)
        {
            if (_currentLevel1PageIndex > 0)
            {
                _currentLevel1PageIndex--;
                ChooseTabLevel1Page(_currentLevel1PageIndex);
                RefreshLevel1ArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        public void OnLevel1Right(GameObject go)
        {
            if (_currentLevel1PageIndex < _tabLevel1PageCount - 1)
            {
                _currentLevel1PageIndex++;
                ChooseTabLevel1Page(_currentLevel1PageIndex);
                RefreshLevel1ArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        /// <summary>
        /// Arrow states follow directly from the page index, so they must be refreshed after every
        /// page change.
        /// </summary>
        private void RefreshLevel1ArrowBtn()
        {
            _leftArrowLevel1Button.SetInteractable(_currentLevel1PageIndex > 0);
            _rightArrowLevel1Button.SetInteractable(_currentLevel1PageIndex < _tabLevel1PageCount - 1);
        }

        //设置二级分页
        public void SetLevel2()
        {
            SetTabLevel2ItemsData();
            SetTabLevel2Active();
            SetChooseTabLevel2PageData();
            ChooseTabLevel2Page(0);
            RefreshLevel2ArrowBtn();
        }

        /// <summary>
        /// Splits the selected first-level range into 20-episode blocks, replacing the previous
        /// list.
        /// </summary>
        private void SetTabLevel2ItemsData()
        {
            _tabLevel2Items.Clear();
            var level1Data = _tabLevel1Items[_currentTabLevel1Index];
            _tabLevel2Items = GetTabItemsData(level1Data.begin, level1Data.end, _level2Space);
        }

        /// <summary>
        /// The row stays visible whenever first-level tabs exist, even if the range yields only one
        /// block. It is hidden only when both levels have a single tab.
        /// </summary>
        private void SetTabLevel2Active()
        {
            if (_tabLevel2Items.Count > 1)
            {
                m_level2_root.SetActiveBetter(true);
            }
            else if (_tabLevel1Items.Count > 1)
            {
                m_level2_root.SetActiveBetter(true);
            }
            else
            {
                m_level2_root.SetActiveBetter(false);
            }
        }

        private void SetChooseTabLevel2PageData()
        {
            _tabLevel2PageCount = (_tabLevel2Items.Count + 2) / 3;
            _currentLevel2PageIndex = 0;
            _currentTabLevel2Index = 0;
        }

        /// <summary>
        /// Works the same way as SetLevel1TabBtns for the second row. Checking a button requests
        /// that block's list through ChooseTabLevel2.
        /// </summary>
        public void SetLevel2TabBtns()
        {
            for (int i = 0; i < m_level2_radiobtns.Length; i++)
            {
                RadioButton radioButton = m_level2_radiobtns[i].GetComponent<RadioButton>();
                int index = i + _currentLevel2PageIndex * 3;
                if (index < _tabLevel2Items.Count)
                {
                    var comicTabItem = _tabLevel2Items[index];
                    m_level2_radiobtns[i].SetActiveBetter(true);
                    radioButton.SetTitle(comicTabItem.title);
                    radioButton.OnValueChanged = null;
                    radioButton.isChecked = index == _currentTabLevel2Index;
                    radioButton.OnValueChanged = (b) =>
                    {
                        if (b)
                        {
                            ChooseTabLevel2(index);
                            YKStatisticMgr.GetInstance().GetStatisticBase()
                                .OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "episode", "episodeRange", string.Empty);
                        }
                    };
                }
                else
                {
                    m_level2_radiobtns[i].SetActiveBetter(false);
                }
            }
        }

        public void OnClickLevel2Left(GameObject go)
        {
            OnLevel2Left(go);
            StatisticUtil.OnLeftRightClickStatistic(true, "episode");
        }

        public void OnClickLevel2Right(GameObject go)
        {
            OnLevel2Right(go);
            StatisticUtil.OnLeftRightClickStatistic(false, "episode");
        }

        /// <summary>
        /// Same boundary rule as the first-level arrows. OnLevel2Right stops at _tabLevel2PageCount
        /// - 1.
        /// </summary>
        public void OnLevel2Left(GameObject go)
        {
            if (_currentLevel2PageIndex > 0)
            {
                _currentLevel2PageIndex--;
                ChooseTabLevel2Page(_currentLevel2PageIndex);
                RefreshLevel2ArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        public void OnLevel2Right(GameObject go)
        {
            if (_currentLevel2PageIndex < _tabLevel2PageCount - 1)
            {
                _currentLevel2PageIndex++;
                ChooseTabLevel2Page(_currentLevel2PageIndex);
                RefreshLevel2ArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        private void RefreshLevel2ArrowBtn()
        {
            _leftArrowLevel2Button.SetInteractable(_currentLevel2PageIndex > 0);
            _rightArrowLevel2Button.SetInteractable(_currentLevel2PageIndex < _tabLevel2PageCount - 1);
        }

        /// <summary>
        /// Turning a second-level page selects its first block and immediately requests that
        /// block's list.
        /// </summary>
        private void ChooseTabLevel2Page(int index)
        {
            _currentLevel2PageIndex = index;
            _currentTabLevel2Index = _currentLevel2PageIndex * 3;
            SetLevel2TabBtns();
            ChooseTabLevel2(_currentTabLevel2Index);
        }


        /// <summary>
        /// begin - 1 converts the one-based episode order into a zero-based offset. For block
        /// 150-160 this requests offset 149 with size 11 under PageNo 8, and RefreshComic later
        /// matches that PageNo.
        /// </summary>
        private void ChooseTabLevel2(int index)
        {
            _currentTabLevel2Index = index;
            var _tabLevel2Item = _tabLevel2Items[_currentTabLevel2Index];
            _pageData.PrepareComicList(_detailData.QipuId(), _tabLevel2Item.PageNo, _tabLevel2Item.begin - 1,
                _tabLevel2Item.PageSize);
        }


        /// <summary>
        /// Hidden tab rows free vertical space, so the list, bar and tab roots move up by it and
        /// the list and bar grow by the same amount. Example: only the second row visible gives
        /// space 35; neither row visible gives 70.
        /// </summary>
        private void RefreshScrollPos()
        {
            float space;
            if (m_level1_root.activeSelf)
            {
                space = 0;
            }
            else if (m_level2_root.activeSelf)
            {
                space = _btnRootSpace;
            }
            else
            {
                space = _btnRootSpace * 2;
            }

            var space3 = new Vector3(0, space, 0);
            var space2 = new Vector2(0, space);


            _scrollViewRectTransform.anchoredPosition = _defaultScrollViewPos + space3;
            _scrollBarRectTransform.anchoredPosition = _defaultScrollBarPos + space3;
            _level1RootRectTransform.anchoredPosition = _defaultBtn1RootPos + space3;
            _level2RootRectTransform.anchoredPosition = _defaultBtn2RootPos + space3;
            //碰撞框
            _scrollViewRectTransform.sizeDelta = _defaultContentSize + space2;
            _scrollColliderRectTransform.sizeDelta = _defaultContentSize + space2;
            _scrollCollider.size = _defaultContentSize + space2;
            _scrollView.m_scrollColliderWidget.rectTransform.sizeDelta = _defaultContentSize + space2;
            _scrollView.m_scrollColliderWidget.rectTransform.sizeDelta = _defaultContentSize + space2;

            _scrollBarRectTransform.sizeDelta = _defaultBarSize + space2;
        }

        private void SetLevelTabBtns(GameObject[] radioGameObjects, int currentpageIndex,
            List<ComicTabItem> _comicTabItem, EventMgr.Event<int> callBack)
        {
            for (int i = 0; i < radioGameObjects.Length; i++)
            {
                RadioButton radioButton = radioGameObjects[i].GetComponent<RadioButton>();
                int index = i + currentpageIndex * 3;
                if (index < _comicTabItem.Count)
                {
                    var comicTabItem = _tabLevel1Items[index];
                    radioGameObjects[i].SetActiveBetter(true);
                    radioButton.SetTitle(comicTabItem.title);
                    radioButton.isChecked = index == _currentTabLevel1Index;
                    radioButton.OnValueChanged += (b) =>
                    {
                        if (b)
                        {
                            _currentTabLevel1Index = index;
                            EventMgr.TriggerEvent(callBack, index);
                        }
                    };
                }
                else
                {
                    m_level1_radiobtns[i].SetActiveBetter(false);
                }
            }
        }


        /// <summary>
        /// Builds aligned blocks that are clamped to the given range. For 150-200 with space 20:
        /// beginOrder = 169/20 = 8 and endOrder = 219/20 = 10, giving pages 8, 9 and 10 with ranges
        /// 150-160, 161-180 and 181-200. PageNo stays the absolute page number.
        /// </summary>
        private List<ComicTabItem> GetTabItemsData(int beginEpisode, int endEpisode, int space)
        {
            List<ComicTabItem> _comicTabItems = new List<ComicTabItem>();
            var totalPageCount = endEpisode - beginEpisode + 1;
            var beginOrder = (beginEpisode + space - 1) / space;
            var endOrder = (endEpisode + space - 1) / space;

            int index = beginOrder;
            for (int i = index; i < endOrder + 1; i++)
            {
                var comicTabItem = new ComicTabItem();
                comicTabItem.PageNo = i;
                var begin = (i - 1) * space + 1;
                comicTabItem.begin = begin > beginEpisode ? begin : beginEpisode;
                var end = i * space;
                comicTabItem.end = end < endEpisode ? end : endEpisode;
                comicTabItem.PageSize = comicTabItem.end - comicTabItem.begin + 1;
                comicTabItem.title = LanguageUtil.GetString(25, comicTabItem.begin, comicTabItem.end);
                _comicTabItems.Add(comicTabItem);
            }

            return _comicTabItems;
        }


        private void Clear()
        {
        }

        /// <summary>
        /// A rightward swipe goes to the previous page and a leftward swipe to the next. The
        /// statistic is recorded for any direction, including ones that change nothing.
        /// </summary>
        private void OnSwipeLevel1(VRInput.SwipeDirection direction)
        {
            if (direction == VRInput.SwipeDirection.RIGHT)
            {
                OnLevel1Left(null);
            }
            else if (direction == VRInput.SwipeDirection.LEFT)
            {
                OnLevel1Right(null);
            }

            StatisticUtil.OnLeftRightStatistic(direction, "episode");
        }

        private void OnSwipeLevel2(VRInput.SwipeDirection direction)
        {
            if (direction == VRInput.SwipeDirection.RIGHT)
            {
                OnLevel2Left(null);
            }
            else if (direction == VRInput.SwipeDirection.LEFT)
            {
                OnLevel2Right(null);
            }

            StatisticUtil.OnLeftRightStatistic(direction, "episode");
        }


        /// <summary>
        /// Returns the first tab whose inclusive range contains the order. It falls back to 0 when
        /// nothing matches, for example an order of 0 or one past the last range.
        /// </summary>
        private int GetLevel1Index(int order)
        {
            for (int i = 0; i < _tabLevel1Items.Count; i++)
            {
                var _tabTempLevel1Item = _tabLevel1Items[i];
                if (order < _tabTempLevel1Item.begin || order > _tabTempLevel1Item.end)
                {
                    continue;
                }

                return i;
            }

            return 0;
        }

        /// <summary>
        /// Three tabs per button page, so tab 4 is on page 1.
        /// </summary>
        private int GetLevel1PageIndex(int levelIndex)
        {
            return levelIndex / 3;
        }

        private int GetLevel2Index(int order)
        {
            for (int i = 0; i < _tabLevel2Items.Count; i++)
            {
                var _tabTempLevel2Item = _tabLevel2Items[i];
                if (order < _tabTempLevel2Item.begin || order > _tabTempLevel2Item.end)
                {
                    continue;
                }

                return i;
            }

            return 0;
        }

        private int GetLevel2PageIndex(int level2Index)
        {
            return level2Index / 3;
        }

        private int GetCurrentInPageIndex()
        {
            if (_tabLevel2Items.Count <= _currentTabLevel2Index)
            {
                return 0;
            }
            else
            {
                var item = _tabLevel2Items[_currentTabLevel2Index];
                if (_initOrder < item.begin || _initOrder > item.end)
                    return 0;
                else
                    return _initOrder - item.begin;
            }
        }

        private bool CurrentPlayInPage()
        {
            if (_tabLevel2Items.Count <= _currentTabLevel2Index)
            {
                return false;
            }
            else
            {
                var item = _tabLevel2Items[_currentTabLevel2Index];
                if (_initOrder < item.begin || _initOrder > item.end)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// True only when the selected block still begins where the last shown list began and the
        /// order lies inside it. SetCurrentView relies on this to decide between refreshing cells
        /// in place and a full refill.
        /// </summary>
        private bool inPage(int order)
        {
            if (_tabLevel2Items.Count <= _currentTabLevel2Index)
            {
                return false;
            }
            else
            {
                var item = _tabLevel2Items[_currentTabLevel2Index];

                if (lastPageBegain != item.begin)
                {
                    return false;
                }

                if (order < item.begin || order > item.end)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Fills the view references from fixed slots 0-12 of GameObjectData, so the prefab's slot
        /// order must match these indices. Slots 4 and 6 also provide the radio-button arrays
        /// through UIGameObjectList.
        /// </summary>
        public void Awake()
        {
            var data = gameObject.GetComponent<GameObjectData>();

            btn_left_level1 = data.GameObjects[0].gameObject;
            btn_left_level2 = data.GameObjects[1].gameObject;
            btn_right_level1 = data.GameObjects[2].gameObject;
            btn_right_level2 = data.GameObjects[3].gameObject;
            m_level1_radiobtns = data.GameObjects[4].gameObject.GetComponent<UIGameObjectList>().objects;
            m_level1_radiobtnsObj = data.GameObjects[4].gameObject;
            m_level1_root = data.GameObjects[5].gameObject;
            m_level2_radiobtns = data.GameObjects[6].gameObject.GetComponent<UIGameObjectList>().objects;
            m_level2_radiobtnsObj = data.GameObjects[6].gameObject;
            m_level2_root = data.GameObjects[7].gameObject;
            m_no_data = data.GameObjects[8].gameObject;
            m_scrollbar = data.GameObjects[9].gameObject;
            m_scrollView = data.GameObjects[10].gameObject;
            txt_no_data_dest = data.GameObjects[11].gameObject;
            txt_no_data_destText = txt_no_data_dest.GetComponent<Text>();
            txt_title = data.GameObjects[12].gameObject;
            txt_titleText = txt_title.GetComponent<Text>();
        }
    }
}
