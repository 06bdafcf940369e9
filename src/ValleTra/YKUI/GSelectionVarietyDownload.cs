/*
 * Shows a downloadable list of variety episodes grouped by year tabs and month tabs, in a VR menu
 * page. Awake fetches child objects by fixed index. OnInit caches components, wires the arrow
 * buttons and swipe handlers, and saves the default layout. SetData stores the page data and asks
 * it to prepare the current video detail. When the detail event arrives, the year and month are
 * read from its time string, the year and month tabs are rebuilt, and the chosen month's list is
 * requested. A later refresh event fills the looping scroll view only if it still matches the
 * selected year and month.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using static ValleTra.DordatorVideo;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using Object = UnityEngine.Object;
using VRInput = VRStandardAssets.Utils.VRInput;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Call Awake, then OnInit, then SetData, before any event can arrive. Each later step reads
    /// fields filled by the earlier ones, such as the roots set in Awake and the scroll view cached
    /// in OnInit.
    /// </summary>
    public class GSelectionVarietyDownload : MonoBehaviour
    {
        [HideInInspector]
        public GameObject btn_left_month;

        [HideInInspector]
        public GameObject btn_left_year;

        [HideInInspector]
        public GameObject btn_right_month;

        [HideInInspector]
        public GameObject btn_right_year;

        [HideInInspector]
        public GameObject m_month_root;

        [HideInInspector]
        public GameObject m_scrollbar;

        [HideInInspector]
        public GameObject m_scrollView;

        [HideInInspector]
        public GameObject[] m_title_months;

        [HideInInspector]
        public GameObject m_title_monthsObj;

        [HideInInspector]
        public GameObject[] m_title_years;

        [HideInInspector]
        public GameObject m_title_yearsObj;

        [HideInInspector]
        public GameObject m_year_root;

        [HideInInspector]
        public GameObject txt_title;

        [HideInInspector]
        public Text txt_titleText;

        public object context;

        /// <summary>
        /// Replaced by the page data's detail in SetData. Its QipuId is the key that RefreshVariety
        /// uses to match incoming refresh events.
        /// </summary>
        public PsIvrMeta _detailData = new PsIvrMeta();

        /// <summary>
        /// Supplies the detail and variety data and receives the prepare requests for the detail
        /// and for each month's list.
        /// </summary>
        private YKVideoDownloadData _pageData;

        private ArrowButton _leftYearArrowButton;

        private ArrowButton _rightYearArrowButton;

        private ArrowButton _leftMonthArrowButton;

        private ArrowButton _rightMonthArrowButton;

        public LoopVerticalScrollRect _scrollView;

        /// <summary>
        /// Year and month read from the detail time string by CurrentVideoDetail. They preselect
        /// the tabs when the view is first built.
        /// </summary>
        private string _initYear;

        private string _initMonth;

        private VRInteractiveItem _interactiveItemLevel1;

        private VRInteractiveItem _interactiveItemLevel2;

        /// <summary>
        /// Number of three-wide pages of year tabs, rounded up.
        /// </summary>
        private int _tabYearPageCount;

        private int _currentYearPageIndex;

        /// <summary>
        /// Absolute index into _yearItems, not a slot on the page.
        /// </summary>
        private int _currentTabYearIndex;

        /// <summary>
        /// Number of six-wide pages of month tabs, rounded up.
        /// </summary>
        private int _tabMonthPageCount;

        private int _currentMonthPageIndex;

        /// <summary>
        /// Absolute index into _monthItems, not a slot on the page.
        /// </summary>
        private int _currentTabMonthIndex;

        private RectTransform _scrollViewRectTransform;

        private RectTransform _scrollBarRectTransform;

        private RectTransform _level1RootRectTransform;

        private RectTransform _level2RootRectTransform;

        private RectTransform _scrollColliderRectTransform;

        private BoxCollider _scrollCollider;

        /// <summary>
        /// Layout saved once in OnInit. RefreshScrollPos always adds its offset to these saved
        /// values, so repeated calls do not pile up.
        /// </summary>
        private Vector3 _defaultBtn1RootPos;

        private Vector3 _defaultBtn2RootPos;

        private Vector3 _defaultScrollViewPos;

        private Vector3 _defaultScrollBarPos;

        private Vector2 _defaultContentSize;

        private Vector2 _defaultBarSize;

        private IvrMetaInfo _ivrMetaInfo = new IvrMetaInfo();

        /// <summary>
        /// Each entry is a dictionary read only through its first key, the year, whose value is
        /// that year's month list. The list is held reversed from SerializeContentByMonth's order.
        /// </summary>
        private List<Dictionary<string, List<string>>> _yearItems = new List<Dictionary<string, List<string>>>();

        /// <summary>
        /// Months of the selected year, reversed from the stored list order.
        /// </summary>
        private List<string> _monthItems = new List<string>();

        private YKVideoVarietyDataSource _scrollViewData = new YKVideoVarietyDataSource();

        /// <summary>
        /// Vertical space freed by each hidden tab row. RefreshScrollPos hands this space to the
        /// scroll area.
        /// </summary>
        private float _btnRootSpace = 35f;

        public void Awake()
        {
            // The indices must match the order of the prefab's GameObjectData list. Reordering
            // that list silently assigns the wrong objects.
            GameObjectData gameObjectData = base.gameObject.GetComponent<GameObjectData>();
            btn_left_month = gameObjectData.GameObjects[0].gameObject;
            btn_left_year = gameObjectData.GameObjects[1].gameObject;
            btn_right_month = gameObjectData.GameObjects[2].gameObject;
            btn_right_year = gameObjectData.GameObjects[3].gameObject;
            m_month_root = gameObjectData.GameObjects[4].gameObject;
            m_scrollbar = gameObjectData.GameObjects[5].gameObject;
            m_scrollView = gameObjectData.GameObjects[6].gameObject;
            // Index 7 gives both the month slot array and its parent, and index 8 does the same
            // for the years.
            m_title_months = gameObjectData.GameObjects[7].gameObject.GetComponent<UIGameObjectList>().objects;
            m_title_monthsObj = gameObjectData.GameObjects[7].gameObject;
            m_title_years = gameObjectData.GameObjects[8].gameObject.GetComponent<UIGameObjectList>().objects;
            m_title_yearsObj = gameObjectData.GameObjects[8].gameObject;
            m_year_root = gameObjectData.GameObjects[9].gameObject;
            txt_title = gameObjectData.GameObjects[10].gameObject;
            txt_titleText = txt_title.GetComponent<Text>();
        }

        public void OnInit()
        {
            _scrollView = m_scrollView.GetComponent<LoopVerticalScrollRect>();
            StatisticUtil.OnRegisterUpDownStatistic(_scrollView, "download");
            _leftYearArrowButton = btn_left_year.GetComponent<ArrowButton>();
            _rightYearArrowButton = btn_right_year.GetComponent<ArrowButton>();
            _leftMonthArrowButton = btn_left_month.GetComponent<ArrowButton>();
            _rightMonthArrowButton = btn_right_month.GetComponent<ArrowButton>();
            // OnClick is assigned rather than added, so calling OnInit again replaces these
            // handlers instead of stacking them.
            _leftYearArrowButton.OnClick = OnClickLeftYear;
            _rightYearArrowButton.OnClick = OnClickRightYear;
            _leftMonthArrowButton.OnClick = OnClickLeftMonth;
            _rightMonthArrowButton.OnClick = OnClickRightMonth;
            _interactiveItemLevel1 = m_year_root.GetComponent<VRInteractiveItem>();
            _interactiveItemLevel2 = m_month_root.GetComponent<VRInteractiveItem>();
            // Added with +=, so OnKill removes them again to avoid duplicate swipe handling.
            _interactiveItemLevel1.OnSwipe += OnSwipeLevel1;
            _interactiveItemLevel2.OnSwipe += OnSwipeLevel2;
            _scrollViewRectTransform = _scrollView.GetComponent<RectTransform>();
            _scrollBarRectTransform = m_scrollbar.GetComponent<RectTransform>();
            _level1RootRectTransform = m_year_root.GetComponent<RectTransform>();
            _level2RootRectTransform = m_month_root.GetComponent<RectTransform>();
            _scrollColliderRectTransform = _scrollView.m_scrollColliderWidget.rectTransform;
            _scrollCollider = _scrollColliderRectTransform.GetComponent<BoxCollider>();
            // Read before any RefreshScrollPos call, so these are the prefab's own positions and
            // sizes.
            _defaultBtn1RootPos = _level1RootRectTransform.anchoredPosition;
            _defaultBtn2RootPos = _level2RootRectTransform.anchoredPosition;
            _defaultScrollViewPos = _scrollViewRectTransform.anchoredPosition;
            _defaultScrollBarPos = _scrollBarRectTransform.anchoredPosition;
            _defaultContentSize = _scrollViewRectTransform.sizeDelta;
            _defaultBarSize = _scrollBarRectTransform.sizeDelta;
        }

        private void OnSwipeLevel1(VRInput.SwipeDirection direction)
        {
            // A rightward swipe moves to the earlier page, as if dragging the tabs along. Passing
            // null is fine because OnLeftYear ignores its argument.
            if (direction == VRInput.SwipeDirection.RIGHT)
            {
                OnLeftYear(null);
            }
            else if (direction == VRInput.SwipeDirection.LEFT)
            {
                OnRightYear(null);
            }

            StatisticUtil.OnLeftRightStatistic(direction, "download");
        }

        private void OnSwipeLevel2(VRInput.SwipeDirection direction)
        {
            // Same mapping as OnSwipeLevel1, but for month pages.
            if (direction == VRInput.SwipeDirection.RIGHT)
            {
                OnLeftMonth(null);
            }
            else if (direction == VRInput.SwipeDirection.LEFT)
            {
                OnRightMonth(null);
            }

            StatisticUtil.OnLeftRightStatistic(direction, "download");
        }

        public void OnShow()
        {
            // OnHide removes these same handlers. Each OnShow needs a matching OnHide, or every
            // event runs the handler more than once.
            EventMgr.DownloadRefreshVariety += RefreshVariety;
            EventMgr.DownloadCurrentVideoDetail += CurrentVideoDetail;
        }

        public void OnHide()
        {
            EventMgr.DownloadRefreshVariety -= RefreshVariety;
            EventMgr.DownloadCurrentVideoDetail -= CurrentVideoDetail;
        }

        public void OnKill()
        {
            // Tears down the scroll view and drops the swipe subscriptions. The button OnClick
            // delegates are left in place.
            _scrollView.ShutDownScrollView();
            _interactiveItemLevel1.OnSwipe -= OnSwipeLevel1;
            _interactiveItemLevel2.OnSwipe -= OnSwipeLevel2;
        }

        private void CurrentVideoDetail(long qipuId, int videoType)
        {
            // Detail events for other video types are meant for other panels.
            if (videoType != YKVideoDownloadData.Variety)
            {
                return;
            }

            // The time must have at least six characters: four for the year, then two for the
            // month. A shorter non-empty string makes Substring throw ArgumentOutOfRangeException.
            string latesttime = _pageData.CurrentVideoDetailData.GetData().time;
            if (string.IsNullOrEmpty(latesttime))
            {
                return;
            }

            _initYear = latesttime.Substring(0, 4);
            _initMonth = latesttime.Substring(4, 2);
            // SetYear runs before RefreshScrollPos because it decides which tab rows are active,
            // and RefreshScrollPos reads those active states.
            SetTitle();
            SetYear();
            RefreshScrollPos();
        }

        private void RefreshVariety(long qipuId, string year, string month)
        {
            // Drops stale responses. A list fetched for a year or month the user has already left
            // must not overwrite the current view.
            if (qipuId != _detailData.QipuId())
            {
                return;
            }

            // If no years are loaded this returns an empty string, so an event carrying a real
            // year is ignored.
            string currentYear = GetCurrentYearStr();
            if (currentYear != year)
            {
                return;
            }

            string currentMonth = GetCurrentMonthStr();
            if (currentMonth != month)
            {
                return;
            }

            SetCurrentView();
        }

        public void SetData(YKVideoDownloadData pageData)
        {
            // Both tab rows stay hidden until CurrentVideoDetail runs SetYear and decides their
            // visibility.
            _pageData = pageData;
            _detailData = _pageData.DetailData;
            _ivrMetaInfo = _detailData.GetData();
            m_year_root.SetActiveBetter(false);
            m_month_root.SetActiveBetter(false);
            _pageData.PrepareCurrentVideoDetailData(YKVideoDownloadData.Variety);
        }

        public void SetTitle()
        {
            // Uses the meta's latesttime, not the time string that CurrentVideoDetail parsed.
            txt_titleText.text = LanguageUtil.GetString(27,
                ViewUtil.GetDateMM_DD(_ivrMetaInfo.latesttime));
        }

        public void SetYear()
        {
            // The order matters. Data must load before visibility and page counts, which read its
            // Count. Indices must be set before the tabs are drawn and the months are built for
            // the chosen year.
            SetYearsData();
            SetTabYearActive();
            SetChooseTabYearPageData();
            SetYearAndYearPageIndex();
        }

        public void SetYearsData()
        {
            _yearItems.Clear();
            if (_ivrMetaInfo.SerializeContentByMonth() != null)
            {
                _yearItems.AddRange(_ivrMetaInfo.SerializeContentByMonth());
            }

            // The tabs appear in the opposite order to the source list.
            _yearItems.Reverse();
        }

        private void SetChooseTabYearPageData()
        {
            // Ceiling division by three. Seven years give (7+2)/3 = 3 pages, and zero years give 0
            // pages.
            _tabYearPageCount = (_yearItems.Count + 2) / 3;
            // A year not found falls back to the first entry, as does an empty list.
            _currentTabYearIndex = GetYearIndex(_initYear);
            _currentYearPageIndex = GetYearPageIndex(_currentTabYearIndex);
        }

        private void SetYearAndYearPageIndex()
        {
            SetYearTabBtnData();
            // Builds the month tabs with _initMonth preselected. This also requests that month's
            // episode list.
            SetMonth(_initMonth);
        }

        private void SetTabYearActive()
        {
            // With one year or none there is nothing to choose, so the row is hidden.
            if (_yearItems.Count > 1)
            {
                m_year_root.SetActiveBetter(true);
            }
            else
            {
                m_year_root.SetActiveBetter(false);
            }
        }

        public void SetYearTabBtnData()
        {
            for (int i = 0; i < m_title_years.Length; i++)
            {
                // Slot i on page p shows item i + 3p. For example, page 1, slot 2 shows index 5.
                // Slots past the end of the list are hidden.
                int index = i + _currentYearPageIndex * 3;
                RadioButton radio = m_title_years[i].GetComponent<RadioButton>();
                if (index < _yearItems.Count)
                {
                    m_title_years[i].SetActiveBetter(true);
                    string year = GetYearStr(index);
                    radio.SetTitle(year);
                    // Old handlers are cleared first so each refresh leaves one handler per slot.
                    // The new handler is added only after isChecked is set.
                    radio.OnValueChanged = null;
                    radio.isChecked = index == _currentTabYearIndex;
                    radio.OnValueChanged += delegate(bool b)
                    {
                        if (b)
                        {
                            // index is declared inside the loop, so each closure captures its own
                            // slot's value rather than the last one.
                            ChooseTabYear(index);
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "download", "episodeRange", string.Empty);
                        }
                    };
                }
                else
                {
                    m_title_years[i].SetActiveBetter(false);
                }
            }
        }

        private void ChooseTabYearPage(int index)
        {
            _currentYearPageIndex = index;
            // Turning a page selects that page's first year. Page 2 selects index 6. ChooseTabYear
            // then resets months to the first one.
            _currentTabYearIndex = _currentYearPageIndex * 3;
            SetYearTabBtnData();
            ChooseTabYear(_currentTabYearIndex);
        }

        private void ChooseTabYear(int index)
        {
            _currentTabYearIndex = index;
            // Passing null makes SetMonth select the first month of the newly chosen year.
            SetMonth(null);
        }

        public void OnClickLeftYear(GameObject go)
        {
            OnLeftYear(go);
            StatisticUtil.OnLeftRightClickStatistic(true, "download");
        }

        public void OnClickRightYear(GameObject go)
        {
            OnRightYear(go);
            StatisticUtil.OnLeftRightClickStatistic(false, "download");
        }

        public void OnLeftYear(GameObject go)
        {
            // At the first page nothing happens, and no sound plays.
            if (_currentYearPageIndex > 0)
            {
                _currentYearPageIndex--;
                ChooseTabYearPage(_currentYearPageIndex);
                RefreshYearArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        public void OnRightYear(GameObject go)
        {
            // At the last page nothing happens. With zero pages the bound is -1, so the index
            // never moves.
            if (_currentYearPageIndex < _tabYearPageCount - 1)
            {
                _currentYearPageIndex++;
                ChooseTabYearPage(_currentYearPageIndex);
                RefreshYearArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        private void RefreshYearArrowBtn()
        {
            // Left is enabled only after the first page, and right only before the last.
            btn_left_year.GetComponent<ArrowButton>().SetInteractable(_currentYearPageIndex > 0);
            btn_right_year.GetComponent<ArrowButton>().SetInteractable(_currentYearPageIndex < _tabYearPageCount - 1);
        }

        private string GetYear(Dictionary<string, List<string>> yearDic)
        {
            // Returns only the first key. Each year dictionary is read as a single-entry map.
            foreach (KeyValuePair<string, List<string>> item in yearDic)
            {
                return item.Key;
            }

            return string.Empty;
        }

        /// <summary>
        /// Always selects index 0 but does not reset _currentMonthPageIndex or refresh the month
        /// arrows, unlike the overload below.
        /// </summary>
        public void SetMonth()
        {
            SetMonthData();
            SetTabMonthActive();
            SetChooseTabMonthPageData();
            SetMonthTabBtnData();
            ChooseTabMonth(0);
        }

        public void SetMonth(string month)
        {
            SetMonthData();
            SetTabMonthActive();
            SetChooseTabMonthPageData();
            // A null or empty month means the first item on the first page. A named month not in
            // the list also ends at index 0 through GetMonthIndex.
            if (string.IsNullOrEmpty(month))
            {
                _currentMonthPageIndex = 0;
                _currentTabMonthIndex = 0;
            }
            else
            {
                _currentTabMonthIndex = GetMonthIndex(month);
                // For example, a month found at index 8 lands on page 8 / 6 = 1.
                _currentMonthPageIndex = GetMonthPageIndex(_currentTabMonthIndex);
            }

            RefreshMonthArrowBtn();
            SetMonthTabBtnData();
            ChooseTabMonth(_currentTabMonthIndex);
        }

        public void SetMonthData()
        {
            _monthItems.Clear();
            // Months are copied into _monthItems, so reversing them leaves the stored dictionary
            // list in source order.
            List<string> months = GetMonths(_currentTabYearIndex);
            if (months != null)
            {
                _monthItems.AddRange(months);
            }

            _monthItems.Reverse();
        }

        public void SetTabMonthActive()
        {
            // With several years the month row stays visible even for one month, so it keeps its
            // place beside the year row. It is hidden only for a single year with at most one
            // month.
            if (_yearItems.Count > 1)
            {
                m_month_root.SetActiveBetter(true);
            }
            else if (_monthItems.Count > 1)
            {
                m_month_root.SetActiveBetter(true);
            }
            else
            {
                m_month_root.SetActiveBetter(false);
            }
        }

        private void SetChooseTabMonthPageData()
        {
            // Ceiling division by six. Thirteen months give (13+5)/6 = 3 pages, and none give 0.
            _tabMonthPageCount = (_monthItems.Count + 5) / 6;
        }

        private void ChooseTabMonthPage(int index)
        {
            _currentMonthPageIndex = index;
            // A new month page selects its first item, and that choice triggers a list request.
            _currentTabMonthIndex = _currentMonthPageIndex * 6;
            SetMonthTabBtnData();
            ChooseTabMonth(_currentTabMonthIndex);
        }

        public void SetMonthTabBtnData()
        {
            for (int i = 0; i < m_title_months.Length; i++)
            {
                // Slot i on page p shows month i + 6p. Slots past the end of the list are hidden.
                int index = i + _currentMonthPageIndex * 6;
                RadioButton radio = m_title_months[i].GetComponent<RadioButton>();
                if (index < _monthItems.Count)
                {
                    m_title_months[i].SetActiveBetter(true);
                    string month = _monthItems[index];
                    // Appends a month suffix to the raw month string for display.
                    radio.SetTitle(month + "月");
                    radio.OnValueChanged = null;
                    radio.isChecked = index == _currentTabMonthIndex;
                    radio.OnValueChanged += delegate(bool b)
                    {
                        if (b)
                        {
                            ChooseTabMonth(index);
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "download", "episodeRange", string.Empty);
                        }
                    };
                }
                else
                {
                    m_title_months[i].SetActiveBetter(false);
                }
            }
        }

        private void ChooseTabMonth(int index)
        {
            _currentTabMonthIndex = index;
            string year = GetCurrentYearStr();
            string month = GetCurrentMonthStr();
            // The list arrives later through the refresh event. RefreshVariety shows it only if
            // this year and month are still the ones selected.
            _pageData.PrepareVarietyList(_detailData.QipuId(), year, month);
        }

        public void OnClickLeftMonth(GameObject go)
        {
            OnLeftMonth(go);
            StatisticUtil.OnLeftRightClickStatistic(true, "download");
        }

        public void OnClickRightMonth(GameObject go)
        {
            OnRightMonth(go);
            StatisticUtil.OnLeftRightClickStatistic(false, "download");
        }

        public void OnLeftMonth(GameObject go)
        {
            if (_currentMonthPageIndex > 0)
            {
                _currentMonthPageIndex--;
                ChooseTabMonthPage(_currentMonthPageIndex);
                RefreshMonthArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        public void OnRightMonth(GameObject go)
        {
            if (_currentMonthPageIndex < _tabMonthPageCount - 1)
            {
                _currentMonthPageIndex++;
                ChooseTabMonthPage(_currentMonthPageIndex);
                RefreshMonthArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        private void RefreshMonthArrowBtn()
        {
            _leftMonthArrowButton.SetInteractable(_currentMonthPageIndex > 0);
            _rightMonthArrowButton.SetInteractable(_currentMonthPageIndex < _tabMonthPageCount - 1);
        }

        private string GetCurrentYearStr()
        {
            // Guards an empty or shrunk year list, returning an empty string instead of throwing.
            if (_currentTabYearIndex >= _yearItems.Count)
            {
                return string.Empty;
            }

            Dictionary<string, List<string>> yearDic = _yearItems[_currentTabYearIndex];
            foreach (KeyValuePair<string, List<string>> item in yearDic)
            {
                return item.Key;
            }

            return string.Empty;
        }

        private string GetCurrentMonthStr()
        {
            // Checks only for an empty list. Callers must keep _currentTabMonthIndex below the
            // Count.
            if (_monthItems.Count == 0)
            {
                return string.Empty;
            }

            return _monthItems[_currentTabMonthIndex];
        }

        private int GetYearIndex(string yearStr)
        {
            for (int i = 0; i < _yearItems.Count; i++)
            {
                Dictionary<string, List<string>> yearDic = _yearItems[i];
                if (yearDic.ContainsKey(yearStr))
                {
                    return i;
                }
            }

            // An unknown year defaults to the first tab instead of failing.
            return 0;
        }

        private int GetYearPageIndex(int yearIndex)
        {
            // Three year tabs per page, so index 4 is on page 1.
            return yearIndex / 3;
        }

        private int GetMonthIndex(string monthStr)
        {
            for (int i = 0; i < _monthItems.Count; i++)
            {
                // An exact string match, so a month must be formatted the same way as the stored
                // entries.
                if (_monthItems[i].Equals(monthStr))
                {
                    return i;
                }
            }

            return 0;
        }

        private int GetMonthPageIndex(int monthIndex)
        {
            // Six month tabs per page, so index 11 is on page 1 and index 12 is on page 2.
            return monthIndex / 6;
        }

        private string GetYearStr(int index)
        {
            // Checks only for an empty list. SetYearTabBtnData passes only indices below the
            // Count.
            if (_yearItems.Count == 0)
            {
                return string.Empty;
            }

            Dictionary<string, List<string>> yearDic = _yearItems[index];
            foreach (KeyValuePair<string, List<string>> item in yearDic)
            {
                return item.Key;
            }

            return string.Empty;
        }

        private string GetCurrentYearMonthStr(int monthIndex)
        {
            // Indexes the dictionary's list in source order, not the reversed order used by
            // _monthItems and the tabs.
            Dictionary<string, List<string>> yearDic = _yearItems[_currentTabYearIndex];
            foreach (KeyValuePair<string, List<string>> item in yearDic)
            {
                return item.Value[monthIndex];
            }

            return string.Empty;
        }

        private string GetMonthStr(int yearIndex, int monthIndex)
        {
            // Like GetCurrentYearMonthStr, but for any year index. The month index is again in
            // stored, unreversed order.
            Dictionary<string, List<string>> yearDic = _yearItems[yearIndex];
            foreach (KeyValuePair<string, List<string>> item in yearDic)
            {
                return item.Value[monthIndex];
            }

            return string.Empty;
        }

        private List<string> GetMonths(int year)
        {
            if (_yearItems.Count == 0)
            {
                return null;
            }

            // Unlike GetCurrentYearStr, there is no upper bound check, so year must be below the
            // Count.
            Dictionary<string, List<string>> yearDic = _yearItems[year];
            foreach (KeyValuePair<string, List<string>> item in yearDic)
            {
                return item.Value;
            }

            return null;
        }

        private List<string> GetMonths(string year)
        {
            if (_yearItems.Count == 0)
            {
                return null;
            }

            // Finds the year by key instead of by position. It returns the stored list itself, not
            // a copy.
            for (int i = 0; i < _yearItems.Count; i++)
            {
                Dictionary<string, List<string>> yearDic = _yearItems[i];
                if (yearDic.ContainsKey(year))
                {
                    return yearDic[year];
                }
            }

            return null;
        }

        private void SetCurrentView()
        {
            // Replaces all cells with the page data's current list. Refilling from cell 0 returns
            // the view to the top.
            _scrollViewData.Clear();
            _scrollViewData.AddRange(_pageData.VarietyItems);
            _scrollView.SetDataSource(_scrollViewData);
            _scrollView.RefillCells(0);
        }

        public void SetItem()
        {
        }

        public void Clear()
        {
            // Empties the data source without refilling, so visible cells keep showing until the
            // next refill.
            _scrollViewData.Clear();
        }

        private void RefreshScrollPos()
        {
            // The year row is shown only when there is more than one year, and then the month row
            // is shown too. Both visible gives 0, the month row alone gives 35, and neither gives
            // 70.
            float rootY;
            if (m_year_root.activeSelf)
            {
                rootY = 0;
            }
            else if (m_month_root.activeSelf)
            {
                rootY = _btnRootSpace;
            }
            else
            {
                rootY = _btnRootSpace * 2f;
            }

            Vector3 rootPos = new Vector3(0, rootY, 0);
            Vector2 sizeChange = new Vector2(0, rootY);
            // Everything shifts up by the freed space and the scroll area grows by the same
            // amount. For example, with no tab rows the content moves up 70 and grows 70 taller.
            _scrollViewRectTransform.anchoredPosition = _defaultScrollViewPos + rootPos;
            _scrollBarRectTransform.anchoredPosition = _defaultScrollBarPos + rootPos;
            _level1RootRectTransform.anchoredPosition = _defaultBtn1RootPos + rootPos;
            _level2RootRectTransform.anchoredPosition = _defaultBtn2RootPos + rootPos;
            _scrollViewRectTransform.sizeDelta = _defaultContentSize + sizeChange;
            _scrollView.content.sizeDelta = _defaultContentSize + sizeChange;
            _scrollColliderRectTransform.sizeDelta = _defaultContentSize + sizeChange;
            // The collider is resized with the scroll area so gaze and swipe hits match the
            // visible list.
            _scrollCollider.size = _defaultContentSize + sizeChange;
            _scrollView.m_scrollColliderWidget.rectTransform.sizeDelta = _defaultContentSize + sizeChange;
            _scrollView.m_scrollColliderWidget.rectTransform.sizeDelta = _defaultContentSize + sizeChange;
            _scrollBarRectTransform.sizeDelta = _defaultBarSize + sizeChange;
        }
    }
}
