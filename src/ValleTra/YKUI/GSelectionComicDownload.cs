/*
 * Drives an episode-selection download panel as a two-level tab pager over a numbered episode
 * list, backed by a YKVideoDownloadData page object. Awake caches child objects, OnInit fetches
 * their components, wires arrows and swipes and saves the default layout, and OnShow/OnHide add
 * and remove the three EventMgr download handlers. SetData starts an event chain: it requests
 * current-video detail, CurrentVideoDetail records that video's order and requests the first
 * episode, and GetFirstEpisode builds both tab rows and adjusts the layout. Selecting a level-two
 * tab requests its slice of episodes through PrepareComicList, and RefreshComic shows the reply in
 * the looping scroll view only if it still matches the selected tab.
 */
using static ValleTra.DordatorVideo;
using ValleTra.YKUI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace ValleTra.YKUI {
    public class GSelectionComicDownload : MonoBehaviour {
        /// <summary>
        /// 页面数据对象
        /// </summary>
        private YKVideoDownloadData _pageData = null;

        /// <summary>
        /// 详细数据
        /// </summary>
        private PsIvrMeta _detailData = new PsIvrMeta();

        /// <summary>
        /// 元数据
        /// </summary>
        private DordatorVideo.IvrMetaInfo _ivrMetaInfo = new DordatorVideo.IvrMetaInfo();

        /// <summary>
        /// Episode order of the current video, set in CurrentVideoDetail; the tab build triggered
        /// by GetFirstEpisode uses it to preselect the level-one and level-two tabs that contain
        /// this episode.
        /// </summary>
        private int _initOrder;

        [HideInInspector]
        public GameObject btn_left_level1;
        [HideInInspector]
        public GameObject btn_left_level2;
        [HideInInspector]
        public GameObject btn_right_level1;
        [HideInInspector]
        public GameObject btn_right_level2;
        [HideInInspector]
        public GameObject[] m_level1_radiobtns;
        [HideInInspector]
        public GameObject m_level1_radiobtnsObj;
        [HideInInspector]
        public GameObject m_level1_root;
        [HideInInspector]
        public GameObject[] m_level2_radiobtns;
        [HideInInspector]
        public GameObject m_level2_radiobtnsObj;
        [HideInInspector]
        public GameObject m_level2_root;
        /// <summary>
        /// 滚动条进度条
        /// </summary>
        [HideInInspector]
        public GameObject m_scrollbar;
        [HideInInspector]
        public GameObject m_scrollView;
        [HideInInspector]
        public GameObject txt_title;
        [HideInInspector]
        public Text txt_titleText;

        public object context;

        public void Awake()
        {
            // Slots 4 and 6 are read twice: once for the UIGameObjectList whose objects array is
            // the row's radio buttons, and once for the row object itself.
            GameObjectData goCache = this.gameObject.GetComponent<GameObjectData>();
            btn_left_level1 = goCache.GameObjects[0].gameObject;
            btn_left_level2 = goCache.GameObjects[1].gameObject;
            btn_right_level1 = goCache.GameObjects[2].gameObject;
            btn_right_level2 = goCache.GameObjects[3].gameObject;
            m_level1_radiobtns = goCache.GameObjects[4].gameObject.GetComponent<UIGameObjectList>().objects;
            m_level1_radiobtnsObj = goCache.GameObjects[4].gameObject;
            m_level1_root = goCache.GameObjects[5].gameObject;
            m_level2_radiobtns = goCache.GameObjects[6].gameObject.GetComponent<UIGameObjectList>().objects;
            m_level2_radiobtnsObj = goCache.GameObjects[6].gameObject;
            m_level2_root = goCache.GameObjects[7].gameObject;
            m_scrollbar = goCache.GameObjects[8].gameObject;
            m_scrollView = goCache.GameObjects[9].gameObject;
            txt_title = goCache.GameObjects[10].gameObject;
            txt_titleText = txt_title.GetComponent<Text>();
        }

        public void OnInit() {
            // Must run after Awake, which fills the objects read here, and before SetData or any
            // event handler, all of which use the components cached below.
            _scrollView = m_scrollView.GetComponent<LoopVerticalScrollRect>();
            StatisticUtil.OnRegisterUpDownStatistic(_scrollView, "download");

            _leftArrowLevel1Button = btn_left_level1.GetComponent<ArrowButton>();
            _rightArrowLevel1Button = btn_right_level1.GetComponent<ArrowButton>();
            _leftArrowLevel2Button = btn_left_level2.GetComponent<ArrowButton>();
            _rightArrowLevel2Button = btn_right_level2.GetComponent<ArrowButton>();

            // Arrow clicks go through OnClickLevel1/2 handlers that page the row and log a click
            // statistic; swipes page the same way but log a swipe statistic instead.
            _leftArrowLevel1Button.OnClick = OnClickLevel1Left;
            _rightArrowLevel1Button.OnClick = OnClickLevel1Right;
            _leftArrowLevel2Button.OnClick = OnClickLevel2Left;
            _rightArrowLevel2Button.OnClick = OnClickLevel2Right;

            _interactiveItemLevel1 = m_level1_root.GetComponent<VRInteractiveItem>();
            _interactiveItemLevel2 = m_level2_root.GetComponent<VRInteractiveItem>();

            // These swipe handlers stay attached across OnShow/OnHide and are only removed in
            // OnKill.
            _interactiveItemLevel1.OnSwipe += OnSwipeLevel1;
            _interactiveItemLevel2.OnSwipe += OnSwipeLevel2;

            _scrollViewRectTransform = _scrollView.GetComponent<RectTransform>();
            _scrollBarRectTransform = m_scrollbar.GetComponent<RectTransform>();
            _level1RootRectTransform = m_level1_root.GetComponent<RectTransform>();
            _level2RootRectTransform = m_level2_root.GetComponent<RectTransform>();

            _scrollColliderRectTransform = _scrollView.m_scrollColliderWidget.rectTransform;
            _scrollCollider = _scrollColliderRectTransform.GetComponent<BoxCollider>();

            // Baseline positions and sizes captured once; RefreshScrollPos always adds its offset
            // to these saved values, so repeated calls do not pile up shifts.
            _defaultBtn1RootPos = _level1RootRectTransform.anchoredPosition;
            _defaultBtn2RootPos = _level2RootRectTransform.anchoredPosition;
            _defaultScrollViewPos = _scrollViewRectTransform.anchoredPosition;
            _defaultScrollBarPos = _scrollBarRectTransform.anchoredPosition;
            _defaultContentSize = _scrollViewRectTransform.sizeDelta;
            _defaultBarSize = _scrollBarRectTransform.sizeDelta;
        }

        public void OnShow() {
            // Handlers added here must be removed with the same delegates in OnHide, otherwise a
            // hidden panel keeps reacting to download events.
            EventMgr.DownloadRefreshComic += RefreshComic;
            EventMgr.DownloadCurrentVideoDetail += CurrentVideoDetail;
            EventMgr.DownloadGetFirstEpisode += GetFirstEpisode;
        }

        public void OnHide() {
            EventMgr.DownloadRefreshComic -= RefreshComic;
            EventMgr.DownloadCurrentVideoDetail -= CurrentVideoDetail;
            EventMgr.DownloadGetFirstEpisode -= GetFirstEpisode;
        }

        public void OnKill() {
            // OnKill removes the swipe handlers added in OnInit; the EventMgr handlers are left
            // for OnHide to remove.
            _scrollView.ShutDownScrollView();
            _interactiveItemLevel1.OnSwipe -= OnSwipeLevel1;
            _interactiveItemLevel2.OnSwipe -= OnSwipeLevel2;
            Clear();
        }

        private void OnSwipeLevel1(VRInput.SwipeDirection direction) {
            // A right swipe pages back, like the left arrow, and a left swipe pages forward; any
            // other direction only logs the statistic.
            if (direction == VRInput.SwipeDirection.RIGHT) {
                OnLevel1Left(null);
            } else if (direction == VRInput.SwipeDirection.LEFT) {
                OnLevel1Right(null);
            }

            StatisticUtil.OnLeftRightStatistic(direction, "download");
        }

        private void OnSwipeLevel2(VRInput.SwipeDirection direction) {
            if (direction == VRInput.SwipeDirection.RIGHT) {
                OnLevel2Left(null);
            } else if (direction == VRInput.SwipeDirection.LEFT) {
                OnLevel2Right(null);
            }

            StatisticUtil.OnLeftRightStatistic(direction, "download");
        }

        /// <summary>
        /// 首个视频详情数据完成
        /// </summary>
        private void CurrentVideoDetail(long qipuId, int videoType) {
            // This handler and GetFirstEpisode both react only to the Variety type and ignore the
            // qipuId argument.
            if (videoType != YKVideoDownloadData.Variety) {
                return;
            }

            // The order is read before the first episode is requested, so _initOrder is ready by
            // the time GetFirstEpisode builds the tabs.
            _initOrder = _pageData.CurrentVideoDetailData.GetData().order;
            _pageData.PrepareFirstEpisode(YKVideoDownloadData.Variety);
        }

        /// <summary>
        /// 首个分集数据完成
        /// </summary>
        private void GetFirstEpisode(long qipuId, int videoType) {
            if (videoType != YKVideoDownloadData.Variety) {
                return;
            }

            // Level one is built first because InitLevel2 slices the selected level-one tab;
            // RefreshScrollPos comes last since it reads which tab rows ended up active.
            SetLevel1();
            RefreshScrollPos();
        }

        public void SetData(YKVideoDownloadData pageData) {
            // The detail data and meta info are replaced from the new page data, so the title and
            // tab counts come from it.
            _pageData = pageData;
            _detailData = _pageData.DetailData;
            _ivrMetaInfo = _detailData.GetData();

            SetTitleData();
            // Both tab rows stay hidden until GetFirstEpisode decides which of them to show.
            m_level1_root.SetActiveBetter(false);
            m_level2_root.SetActiveBetter(false);

            // Starts the chain that continues in CurrentVideoDetail and then GetFirstEpisode.
            pageData.PrepareCurrentVideoDetailData(YKVideoDownloadData.Variety);
        }

        /// <summary>
        /// 加载分集
        /// </summary>
        private void RefreshComic(long qipuId, int pageNo, int PageSize) {
            // Replies for another video, or for a page other than the selected level-two tab's
            // PageNo, are dropped so a slow reply for a tab already left does not replace the
            // list. Requires the level-two tabs to have been built, since the selected one is
            // indexed directly.
            if (qipuId != _detailData.QipuId()) {
                return;
            }

            ComicTabItem selectTabLevel2Item = _tabLevel2Items[_currentTabLevel2Index];
            if (selectTabLevel2Item.PageNo != pageNo) {
                return;
            }

            SetCurrentView();
        }

        private void SetCurrentView() {
            // The same data source object is reused: its contents are replaced with ComicItems and
            // RefillCells redraws the cells from it.
            _scrollViewData.Clear();
            _scrollViewData.AddRange(_pageData.ComicItems);

            _scrollView.SetDataSource(_scrollViewData);
            _scrollView.RefillCells();
        }

        public void SetTitleData() {
            // Picks one of three localized strings: TvSets 30 with EpisodesNum 40 uses string 31
            // with (30, 40), TvSets 40 with EpisodesNum 40 uses 32 with 40, and EpisodesNum 0 uses
            // 33 with TvSets.
            int total = _detailData.TvSets();
            int show = _detailData.EpisodesNum();
            if (show > 0) {
                if (total < show) {
                    txt_titleText.text = LanguageUtil.GetString(31, total, show);
                } else {
                    txt_titleText.text = LanguageUtil.GetString(32, show);
                }
            } else {
                txt_titleText.text = LanguageUtil.GetString(33, total);
            }
        }

        #region 一级tab

        private int _currentTabLevel1Index;
        private int _tabLevel1PageCount;
        private int _currentLevel1PageIndex;
        /// <summary>
        /// Episodes per level-one tab.
        /// </summary>
        private int _level1Space = 100;
        private List<ComicTabItem> _tabLevel1Items = new List<ComicTabItem>();
        /// <summary>
        /// Builds the level-one tabs, shows the row only when there is more than one tab,
        /// preselects the tab holding _initOrder, fills the buttons and arrows, and then builds
        /// level two through InitLevel2.
        /// </summary>
        public void SetLevel1() {
            SetTabLevel1ItemsData();
            SetTabLevel1Active();
            SetChooseTabLevel1PageData();
            SetTabLevel1Page();

            RefreshLevel1ArrowBtn();
            InitLevel2();

        }

        private void SetTabLevel1ItemsData() {
            _tabLevel1Items.Clear();

            int total = _detailData.TvSets();
            // Preview episodes from the meta info are added to TvSets, so the tabs cover total +
            // prevueNum episodes.
            int vipSets = _ivrMetaInfo.prevueNum;
            int totalSet = total + vipSets;

            //对有数据的序号前面的tab数据进行修正
            int order = (int) _pageData.FirstEpisodeSquare.Order();
            // Tabs start at the 100-episode block holding the first available episode; the first
            // tab is clipped to begin at that order and the last to end at totalSet.
            int repairIndex = (order + _level1Space - 1) / _level1Space;
            int offset = repairIndex;

            //默认值（总集数 + vip集数] / 样式排列数）
            int tabCount = (total + vipSets + _level1Space - 1) / _level1Space;
            // Example: order 150, total 250 and no previews give offset 2 and tabCount 3, so tabs
            // 150–200 (index 0, PageNo 1, PageSize 51) and 201–250 (index 1, PageNo 2, PageSize
            // 50).
            for (int index = offset; index <= tabCount; index++) {
                ComicTabItem item = new ComicTabItem();

                // index and PageNo count from the first built tab, not from the absolute
                // 100-episode block.
                item.index = index - offset;
                item.PageNo = index - offset + 1;

                //默认值
                int defaultBegin = (index - 1) * _level1Space + 1;
                //修正
                item.begin = defaultBegin > order ? defaultBegin : order;

                //默认值
                int defaultEnd = index * _level1Space;
                item.end = defaultEnd < totalSet ? defaultEnd : totalSet;

                //pageSize
                item.PageSize = (item.end - item.begin) + 1;

                item.title = LanguageUtil.GetString(25, item.begin, item.end);

                _tabLevel1Items.Add(item);
            }
        }

        private void SetTabLevel1Active() {
            if (_tabLevel1Items.Count > 1) {
                m_level1_root.SetActiveBetter(true);
            } else {
                m_level1_root.SetActiveBetter(false);
            }
        }

        private void SetChooseTabLevel1PageData() {
            // Three tabs per page, rounded up: 7 tabs give 3 pages.
            _tabLevel1PageCount = (_tabLevel1Items.Count + 2) / 3;
            // Falls back to tab 0 when no tab range contains _initOrder.
            _currentTabLevel1Index = GetLevel1Index(_initOrder);
            _currentLevel1PageIndex = GetLevel1PageIndex(_currentTabLevel1Index);
        }

        private void SetTabLevel1Page() {
            SetLevel1TabBtns();
        }

        public void SetLevel1TabBtns() {
            // Button slot i shows tab i + page * 3; slots past the last tab are hidden, so the
            // final page can show fewer buttons.
            for (int i = 0; i < m_level1_radiobtns.Length; i++) {
                RadioButton radioButton = m_level1_radiobtns[i].GetComponent<RadioButton>();
                int index = i + _currentLevel1PageIndex * 3;
                if (index < _tabLevel1Items.Count) {
                    ComicTabItem item = _tabLevel1Items[index];
                    m_level1_radiobtns[i].SetActiveBetter(true);
                    radioButton.SetTitle(item.title);

                    // The handler is cleared before isChecked is set and reassigned after, so if
                    // the setter raises OnValueChanged, no handler reacts to this programmatic
                    // check.
                    radioButton.OnValueChanged = null;
                    radioButton.isChecked = (index == _currentTabLevel1Index);
                    // index is declared inside the loop body, so each lambda captures its own
                    // slot's tab index; only a check, not an uncheck, selects the tab and logs the
                    // episodeRange click.
                    radioButton.OnValueChanged = (isChecked) => {
                        if (isChecked) {
                            ChooseTabLevel1(index);
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "download", "episodeRange", string.Empty);
                        }
                    };
                } else {
                    m_level1_radiobtns[i].SetActiveBetter(false);
                }
            }
        }

        private void ChooseTabLevel1Page(int index) {
            _currentLevel1PageIndex = index;
            // Changing page selects the first tab on that page, which rebuilds level two through
            // ChooseTabLevel1.
            _currentTabLevel1Index = _currentLevel1PageIndex * 3;

            SetLevel1TabBtns();
            ChooseTabLevel1(_currentTabLevel1Index);
        }

        /// <summary>
        /// Selecting a level-one tab rebuilds level two from that tab's range and resets it to its
        /// first tab, which requests that slice of episodes.
        /// </summary>
        private void ChooseTabLevel1(int index) {
            _currentTabLevel1Index = index;
            //左右切换该tab
            SetLevel2();
        }

        public void OnClickLevel1Left(GameObject go) {
            OnLevel1Left(go);
            StatisticUtil.OnLeftRightClickStatistic(true, "download");
        }

        public void OnClickLevel1Right(GameObject go) {
            OnLevel1Right(go);
            StatisticUtil.OnLeftRightClickStatistic(false, "download");
        }

        public void OnLevel1Left(GameObject go) {
            // Moves only when a previous page exists, so on page 0 the arrow and the right swipe
            // do nothing, not even the scroll sound.
            if (_currentLevel1PageIndex > 0) {
                _currentLevel1PageIndex--;

                ChooseTabLevel1Page(_currentLevel1PageIndex);
                RefreshLevel1ArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        public void OnLevel1Right(GameObject go) {
            // Upper bound is the last page; with one page or none, nothing happens.
            if (_currentLevel1PageIndex < _tabLevel1PageCount - 1) {
                _currentLevel1PageIndex++;

                ChooseTabLevel1Page(_currentLevel1PageIndex);
                RefreshLevel1ArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        private void RefreshLevel1ArrowBtn() {
            // Each arrow is interactable only when there is another page in its direction.
            _leftArrowLevel1Button.SetInteractable(_currentLevel1PageIndex > 0);
            _rightArrowLevel1Button.SetInteractable(_currentLevel1PageIndex < _tabLevel1PageCount - 1);
        }

        #endregion


        #region 二级tab

        private int _currentTabLevel2Index;
        private int _tabLevel2PageCount;
        private int _currentLevel2PageIndex;
        /// <summary>
        /// Episodes per level-two tab, within the selected level-one range.
        /// </summary>
        private int _level2Space = 20;
        private List<ComicTabItem> _tabLevel2Items = new List<ComicTabItem>();

        /// <summary>
        /// Unlike SetLevel2, which resets to the first tab, this preselects the level-two tab and
        /// page holding _initOrder so the first view opens at the current episode, then requests
        /// that tab's episodes.
        /// </summary>
        public void InitLevel2() {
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
        /// Runs whenever the level-one selection changes after the first build, always starting
        /// again from level-two page 0.
        /// </summary>
        public void SetLevel2() {
            SetTabLevel2ItemsData();
            SetTabLevel2Active();

            SetChooseTabLevel2PageData();
            ChooseTabLevel2Page(0);

            RefreshLevel2ArrowBtn();
        }

        private void SetTabLevel2ItemsData() {
            _tabLevel2Items.Clear();

            ComicTabItem selectTabLevel1Item = _tabLevel1Items[_currentTabLevel1Index];
            // The cleared list is then replaced by a new list from GetTabItemsData, cutting the
            // selected level-one tab's begin..end into 20-episode tabs.
            _tabLevel2Items = GetTabItemsData(selectTabLevel1Item.begin, selectTabLevel1Item.end, _level2Space);
        }

        private void SetTabLevel2Active() {
            // The row is also shown when level two has a single tab but level one has several; it
            // is hidden only when both rows have at most one tab.
            if (_tabLevel2Items.Count > 1) {
                m_level2_root.SetActiveBetter(true);
            } else if (_tabLevel1Items.Count > 1) {
                m_level2_root.SetActiveBetter(true);
            }else {
                m_level2_root.SetActiveBetter(false);
            }
        }

        private void SetChooseTabLevel2PageData() {
            _tabLevel2PageCount = (_tabLevel2Items.Count + 2) / 3;
            _currentLevel2PageIndex = 0;
            _currentTabLevel2Index = 0;
        }

        public void SetLevel2TabBtns() {
            for (int i = 0; i < m_level2_radiobtns.Length; i++) {
                RadioButton radioButton = m_level2_radiobtns[i].GetComponent<RadioButton>();
                // Same paging and handler swap as SetLevel1TabBtns, applied to the level-two
                // buttons and index.
                int index = i + _currentLevel2PageIndex * 3;
                if (index < _tabLevel2Items.Count) {
                    ComicTabItem item = _tabLevel2Items[index];
                    m_level2_radiobtns[i].SetActiveBetter(true);
                    radioButton.SetTitle(item.title);

                    radioButton.OnValueChanged = null;
                    radioButton.isChecked = (index == _currentTabLevel2Index);
                    radioButton.OnValueChanged = (isChecked) => {
                        if (isChecked) {
                            ChooseTabLevel2(index);
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "download", "episodeRange", string.Empty);
                        }
                    };
                } else {
                    m_level2_radiobtns[i].SetActiveBetter(false);
                }
            }
        }

        public void OnClickLevel2Left(GameObject go) {
            OnLevel2Left(go);
            StatisticUtil.OnLeftRightClickStatistic(true, "download");
        }

        public void OnClickLevel2Right(GameObject go) {
            OnLevel2Right(go);
            StatisticUtil.OnLeftRightClickStatistic(false, "download");
        }

        public void OnLevel2Left(GameObject go) {
            if (_currentLevel2PageIndex > 0) {
                _currentLevel2PageIndex--;

                ChooseTabLevel2Page(_currentLevel2PageIndex);
                RefreshLevel2ArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        public void OnLevel2Right(GameObject go) {
            if (_currentLevel2PageIndex < _tabLevel2PageCount - 1) {
                _currentLevel2PageIndex++;

                ChooseTabLevel2Page(_currentLevel2PageIndex);
                RefreshLevel2ArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        private void RefreshLevel2ArrowBtn() {
            _leftArrowLevel2Button.SetInteractable(_currentLevel2PageIndex > 0);
            _rightArrowLevel2Button.SetInteractable(_currentLevel2PageIndex < _tabLevel2PageCount - 1);
        }

        private void ChooseTabLevel2Page(int index) {
            _currentLevel2PageIndex = index;
            // The first tab of the new page becomes selected and its episodes are requested.
            _currentTabLevel2Index = _currentLevel2PageIndex * 3;
            SetLevel2TabBtns();
            ChooseTabLevel2(_currentTabLevel2Index);
        }

        private void ChooseTabLevel2(int index) {
            _currentTabLevel2Index = index;

            // Sends the tab's PageNo, begin - 1 and PageSize: tab 150–160 sends 8, 149 and 11, and
            // RefreshComic later compares PageNo to accept the reply.
            ComicTabItem selectTabLevel2Item = _tabLevel2Items[_currentTabLevel2Index];

            _pageData.PrepareComicList(_detailData.QipuId(), selectTabLevel2Item.PageNo, selectTabLevel2Item.begin - 1, selectTabLevel2Item.PageSize);
        }

        #endregion

        #region ScrollView

        private LoopVerticalScrollRect _scrollView;
        /// <summary>
        /// Reused by SetCurrentView for every refill instead of being recreated.
        /// </summary>
        private YKVideoComicDataSource _scrollViewData = new YKVideoComicDataSource();

        #endregion

        #region ArrowButton

        private ArrowButton _leftArrowLevel1Button;
        private ArrowButton _rightArrowLevel1Button;
        private ArrowButton _leftArrowLevel2Button;
        private ArrowButton _rightArrowLevel2Button;

        #endregion

        #region VRInput

        VRInteractiveItem _interactiveItemLevel1;
        VRInteractiveItem _interactiveItemLevel2;

        #endregion

        /// <summary>
        /// Moves the list and tab rows up by one row height per hidden row and grows their height
        /// by the same amount, starting from the defaults saved in OnInit: level one shown gives 0,
        /// only level two shown gives 35, neither gives 70.
        /// </summary>
        private void RefreshScrollPos() {
            float offset;
            // Reads activeSelf, so it must run after SetTabLevel1Active and SetTabLevel2Active
            // have set the rows.
            if (m_level1_root.activeSelf) {
                offset = 0;
            }else if (m_level2_root.activeSelf) {
                offset = _btnRootSpace;
            }else {
                offset = _btnRootSpace * 2;
            }

            Vector3 scrollVewOffSetPos = new Vector3(0, offset, 0);
            Vector2 scrollVewOffSetSize = new Vector2(0, offset);

            _scrollViewRectTransform.anchoredPosition = _defaultScrollViewPos + scrollVewOffSetPos;
            _scrollBarRectTransform.anchoredPosition = _defaultScrollBarPos + scrollVewOffSetPos;
            _level1RootRectTransform.anchoredPosition = _defaultBtn1RootPos + scrollVewOffSetPos;
            _level2RootRectTransform.anchoredPosition = _defaultBtn2RootPos + scrollVewOffSetPos;

            // The scroll view, its content, the collider widget and the BoxCollider all get the
            // same enlarged size, so the touch area follows the visible list.
            _scrollViewRectTransform.sizeDelta = _defaultContentSize + scrollVewOffSetSize;
            _scrollView.content.sizeDelta = _defaultContentSize + scrollVewOffSetSize;
            _scrollColliderRectTransform.sizeDelta = _defaultContentSize + scrollVewOffSetSize;
            _scrollCollider.size = _defaultContentSize + scrollVewOffSetSize;
            _scrollView.m_scrollColliderWidget.rectTransform.sizeDelta = _defaultContentSize + scrollVewOffSetSize;
            _scrollView.m_scrollColliderWidget.rectTransform.sizeDelta = _defaultContentSize + scrollVewOffSetSize;
            _scrollBarRectTransform.sizeDelta = _defaultBarSize + scrollVewOffSetSize;
        }

        #region Level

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

        /// <summary>
        /// Height of one tab row, used as the offset step in RefreshScrollPos.
        /// </summary>
        private float _btnRootSpace = 35;
        #endregion

        private void SetLevelTabBtns(GameObject[] radioGameObjects, int currentpageIndex, List<ComicTabItem> _comicTabItem, EventMgr.Event<int> callBack) {
            for (int i = 0; i < radioGameObjects.Length; i++) {
                RadioButton radioButton = radioGameObjects[i].GetComponent<RadioButton>();
                int index = i + currentpageIndex * 3;
                if (index < _comicTabItem.Count) {
                    ComicTabItem item = _tabLevel1Items[index];
                    radioGameObjects[i].SetActiveBetter(true);
                    radioButton.SetTitle(item.title);

                    radioButton.isChecked = (index == _currentTabLevel1Index);
                    radioButton.OnValueChanged += (isChecked) => {
                        if (isChecked) {
                            _currentTabLevel1Index = index;
                            EventMgr.TriggerEvent(callBack, index);
                        }
                    };
                } else {
                    m_level1_radiobtns[i].SetActiveBetter(false);
                }
            }
        }

        /// <summary>
        /// Cuts the inclusive range beginEpisode..endEpisode into tabs aligned to multiples of
        /// space, clipping the first and last; PageNo is the absolute block number, so 101..200
        /// with space 20 gives PageNo 6 to 10, tabs 101–120 up to 181–200.
        /// </summary>
        private List<ComicTabItem> GetTabItemsData(int beginEpisode, int endEpisode, int space) {
            List<ComicTabItem> _comicTabItem = new List<ComicTabItem>();

            //对有数据的序号前面的tab数据进行修正
            int repairIndex = (beginEpisode + space - 1) / space;
            int offset = repairIndex;

            //默认值（总集数 / 样式排列数）
            int tabCount = (endEpisode + space - 1) / space;
            for (int index = offset; index <= tabCount; index++) {
                ComicTabItem item = new ComicTabItem();
                item.PageNo = index;

                //默认值
                int defaultBegin = (index - 1) * space + 1;
                //修正
                item.begin = defaultBegin > beginEpisode ? defaultBegin : beginEpisode;

                //默认值
                int defaultEnd = index * space;
                item.end = defaultEnd < endEpisode ? defaultEnd : endEpisode;

                //pageSize
                item.PageSize = (item.end - item.begin) + 1;

                item.title = LanguageUtil.GetString(25, item.begin, item.end);

                _comicTabItem.Add(item);
            }

            return _comicTabItem;
        }

        private void Clear() {

        }

        /// <summary>
        /// Returns the first tab whose inclusive begin..end holds order, or 0 when none does; with
        /// tabs 1–100 and 101–200, order 150 gives 1.
        /// </summary>
        private int GetLevel1Index(int order) {
            for (int i = 0; i < _tabLevel1Items.Count; i++) {
                if (order < _tabLevel1Items[i].begin || order > _tabLevel1Items[i].end) {
                    continue;
                }
                return i;
            }

            return 0;
        }

        /// <summary>
        /// Three tabs per page: tab 4 is on page 1.
        /// </summary>
        private int GetLevel1PageIndex(int levelIndex) {
            return levelIndex / 3;
        }

        /// <summary>
        /// Same inclusive-range lookup as GetLevel1Index, over the level-two tabs.
        /// </summary>
        private int GetLevel2Index(int order) {
            for (int i = 0; i < _tabLevel2Items.Count; i++) {
                if (order < _tabLevel2Items[i].begin || order > _tabLevel2Items[i].end) {
                    continue;
                }
                return i;
            }

            return 0;
        }

        private int GetLevel2PageIndex(int level2Index) {
            return level2Index / 3;
        }

        #region 子项

        /// <summary>
        /// One tab's inclusive episode range plus the PageNo and PageSize sent to PrepareComicList;
        /// both builders set PageSize to end - begin + 1.
        /// </summary>
        private class ComicTabItem {
            /// <summary>
            /// 显示的名称
            /// </summary>
            public string title;
            /// <summary>
            /// 当前tab的集合的下标（用于确认当前tab的集合是否已经获取到了）
            /// </summary>
            public int index;

            /// <summary>
            /// tab的层级的index（第几层的index）
            /// </summary>
            public int tabLevel;

            /// <summary>
            /// 请求页面的第几页
            /// </summary>
            public int PageNo;


            /// <summary>
            /// 请求页面的数量
            /// </summary>
            public int PageSize;

            /// <summary>
            /// 开始的集数
            /// </summary>
            public int begin;
            /// <summary>
            /// 结束的集数
            /// </summary>
            public int end;
        }

        #endregion
    }
}
