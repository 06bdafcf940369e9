/*
 * Runs an episode picker for a variety show: episodes are grouped by year and month, with year
 * tabs three to a page, month tabs six to a page, and a looping vertical list for the chosen
 * month. Awake pulls view objects from fixed GameObjectData slots, and OnInit caches components
 * and the default layout and hooks swipes, arrows and EventMgr events. SetData stores the page
 * data and asks it for the current video detail. The CurrentVideoDetail callback builds the tabs,
 * and picking a month calls PrepareVarietyList. The RefreshVariety callback fills the list only if
 * the video, year and month still match the current selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VRStandardAssets.Utils;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class GSelectionVariety : MonoBehaviour
    {
        /// <summary>
        /// Replaced in SetData. Its QipuId filters RefreshVariety callbacks and keys every
        /// PrepareVarietyList request.
        /// </summary>
        public PsIvrMeta _detailData = new PsIvrMeta();
        /// <summary>
        /// Assigned only in SetData. CurrentVideoDetail, ChooseTabMonth and SetCurrentView all
        /// dereference it, so SetData has to run before those paths are reached.
        /// </summary>
        private YKVideoPlayPageData _pageData;
        /// <summary>
        /// Source of the year and month grouping (SerializeContentByMonth) and of the latest time
        /// shown in the title.
        /// </summary>
        private DordatorVideo.IvrMetaInfo _ivrMetaInfo = new DordatorVideo.IvrMetaInfo();

        /// <summary>
        /// Cached in OnInit. Left arrows step back one tab page and right arrows step forward.
        /// </summary>
        private ArrowButton _leftYearArrowButton;
        private ArrowButton _rightYearArrowButton;

        private ArrowButton _leftMonthArrowButton;
        private ArrowButton _rightMonthArrowButton;

        public LoopVerticalScrollRect _scrollView;

        /// <summary>
        /// Each entry is a dictionary whose first key is a year string and whose value is that
        /// year's month strings. Only the first pair of each dictionary is read by the index-based
        /// lookups.
        /// </summary>
        private List<Dictionary<string, List<string>>> _yearItems = new List<Dictionary<string, List<string>>>();
        /// <summary>
        /// A reversed copy of the selected year's months, rebuilt by SetMonthData on every year
        /// change.
        /// </summary>
        private List<string> _monthItems = new List<string>();

        /// <summary>
        /// Parsed from the current video's time string and used to preselect the year tab and month
        /// tab.
        /// </summary>
        private string _initYear;
        private string _initMonth;

        private VRInteractiveItem _interactiveItemLevel1;
        private VRInteractiveItem _interactiveItemLevel2;

        /// <summary>
        /// _currentTabYearIndex is an absolute index into _yearItems, and its page is that index
        /// divided by 3.
        /// </summary>
        private int _tabYearPageCount;
        private int _currentYearPageIndex;
        private int _currentTabYearIndex;

        /// <summary>
        /// _currentTabMonthIndex is an absolute index into _monthItems, and its page is that index
        /// divided by 6.
        /// </summary>
        private int _tabMonthPageCount;
        private int _currentMonthPageIndex;
        private int _currentTabMonthIndex;

        /// <summary>
        /// A single data source reused for every refill, so the scroll view keeps one reference to
        /// it.
        /// </summary>
        private YKVideoVarietyDataSource _scrollViewData = new YKVideoVarietyDataSource();

        private RectTransform _scrollViewRectTransform;
        private RectTransform _scrollBarRectTransform;
        private RectTransform _level1RootRectTransform;
        private RectTransform _level2RootRectTransform;
        private RectTransform _scrollColliderRectTransform;
        private BoxCollider _scrollCollider;
        /// <summary>
        /// Layout values captured once in OnInit. RefreshScrollPos always adds its offset to these
        /// rather than to the current values, so repeated calls do not accumulate.
        /// </summary>
        private Vector3 _defaultBtn1RootPos;
        private Vector3 _defaultBtn2RootPos;
        private Vector3 _defaultScrollViewPos;
        private Vector3 _defaultScrollBarPos;
        private Vector2 _defaultContentSize;
        private Vector2 _defaultBarSize;

        /// <summary>
        /// Vertical distance the list moves up and grows for each hidden tab row.
        /// </summary>
        private float _btnRootSpace = 35;

        /// <summary>
        /// Every HideInInspector field below is filled by Awake from the GameObjectData slots.
        /// </summary>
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
        public GameObject m_no_data;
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
        public GameObject txt_no_data_dest;
        [HideInInspector]
        public Text txt_no_data_destText;
        [HideInInspector]
        public GameObject txt_title;
        [HideInInspector]
        public Text txt_titleText;
        public System.Object context;

        /// <summary>
        /// Redraws the existing cells without swapping the data source or refetching items.
        /// </summary>
        public void RefreshCells()
        {
            DordatorLog.LogInfo("YKVideoDetailViewCtrl", "GSelectionVariety RefreshCells");
            _scrollView.RefreshCellsIgnoreEnabled();
        }

        // Initialization goes here!
        public void OnInit()
        {
            // Reads fields set in Awake, so it must run after Awake.
            _scrollView = m_scrollView.GetComponent<LoopVerticalScrollRect>();
            StatisticUtil.OnRegisterUpDownStatistic(_scrollView, "episode");
            _leftYearArrowButton = btn_left_year.GetComponent<ArrowButton>();
            _rightYearArrowButton = btn_right_year.GetComponent<ArrowButton>();
            _leftMonthArrowButton = btn_left_month.GetComponent<ArrowButton>();
            _rightMonthArrowButton = btn_right_month.GetComponent<ArrowButton>();
            _interactiveItemLevel1 = m_year_root.GetComponent<VRInteractiveItem>();
            _interactiveItemLevel2 = m_month_root.GetComponent<VRInteractiveItem>();

            // Swipe handlers are added with += and removed in OnKill. Arrow OnClick is assigned
            // with =, which replaces any earlier handler.
            _interactiveItemLevel1.OnSwipe += OnSwipeLevel1;
            _interactiveItemLevel2.OnSwipe += OnSwipeLevel2;

            _leftYearArrowButton.OnClick = OnClickLeftYear;
            _rightYearArrowButton.OnClick = OnClickRightYear;
            _leftMonthArrowButton.OnClick = OnClickLeftMonth;
            _rightMonthArrowButton.OnClick = OnClickRightMonth;

            // Defaults are captured here, before RefreshScrollPos ever moves these transforms.
            _scrollViewRectTransform = _scrollView.GetComponent<RectTransform>();
            _scrollBarRectTransform = m_scrollbar.GetComponent<RectTransform>();
            _level1RootRectTransform = m_year_root.GetComponent<RectTransform>();
            _level2RootRectTransform = m_month_root.GetComponent<RectTransform>();
            _scrollColliderRectTransform = _scrollView.m_scrollColliderWidget.rectTransform;
            _scrollCollider = _scrollColliderRectTransform.GetComponent<BoxCollider>();
            _defaultBtn1RootPos = _level1RootRectTransform.anchoredPosition;
            _defaultBtn2RootPos = _level2RootRectTransform.anchoredPosition;
            _defaultScrollViewPos = _scrollViewRectTransform.anchoredPosition;
            _defaultScrollBarPos = _scrollBarRectTransform.anchoredPosition;
            _defaultContentSize = _scrollViewRectTransform.sizeDelta;
            _defaultBarSize = _scrollBarRectTransform.sizeDelta;
            
            m_no_data.SetActiveBetter(false);
            // These subscriptions are removed in OnKill. Without that, EventMgr would keep calling
            // into a killed view.
            EventMgr.RefreshVariety += RefreshVariety;
            EventMgr.CurrentVideoDetail += CurrentVideoDetail;
        }

        public void OnShow()
        {
            // Hides a no-data or error panel once the network is reachable again. The list itself
            // is not reloaded here.
            if (m_no_data.activeSelf && PlatformManager.NetworkReachable())
            {
                m_no_data.SetActiveBetter(false);
            }
        }

        public void OnHide() {}

        public void OnKill()
        {
            _scrollView.ShutDownScrollView();
            _interactiveItemLevel1.OnSwipe -= OnSwipeLevel1;
            _interactiveItemLevel2.OnSwipe -= OnSwipeLevel2;
            EventMgr.RefreshVariety -= RefreshVariety;
            EventMgr.CurrentVideoDetail -= CurrentVideoDetail;
        }

        /// <summary>
        /// Replies for other video types are ignored. An empty time also stops here, leaving the
        /// tabs untouched.
        /// </summary>
        private void CurrentVideoDetail(long qipuId, int videoType)
        {
            if (videoType != YKVideoPlayPageData.Variety)
            {
                return;
            }

            string time = _pageData.CurrentVideoDetailData.GetData().time;
            if (string.IsNullOrEmpty(time))
            {
                return;
            }

            // The time string must be at least six characters long. The first four become the year
            // key and the next two the month key.
            _initYear = time.Substring(0, 4);
            _initMonth = time.Substring(4, 2);
            // SetYear ends in SetMonth(_initMonth), which issues the first list request.
            SetTitle();
            SetYear();
        }

        /// <summary>
        /// Drops replies for another video or for a year or month the user has since left, so a
        /// late reply cannot overwrite the list now on screen.
        /// </summary>
        private void RefreshVariety(long qipuId, string year, string month)
        {
            if (qipuId != _detailData.QipuId())
            {
                return;
            }

            // When no year is available this returns an empty string, so any reply with a real
            // year is dropped.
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

        // Setting data goes here
        public void SetData(YKVideoPlayPageData pageData)
        {
            // Both tab rows stay hidden and the old cells are cleared until the CurrentVideoDetail
            // callback rebuilds them.
            this._pageData = pageData;

            _detailData = _pageData.DetailData;
            _ivrMetaInfo = _detailData.GetData();
            m_year_root.SetActiveBetter(false);
            m_month_root.SetActiveBetter(false);

            _scrollView.ClearCells();

            pageData.PrepareCurrentVideoDetailData(YKVideoPlayPageData.Variety);
        }

        // 选集标题
        public void SetTitle()
        {
            // The latest episode time is formatted by GetDateMM_DD and passed into localized
            // string 27.
            txt_titleText.text = LanguageUtil.GetString(27, ViewUtil.GetDateMM_DD(_ivrMetaInfo.latesttime));
        }

        // 选集年份
        public void SetYear()
        {
            // SetTabYearActive must come before SetMonth, because RefreshScrollPos inside SetMonth
            // reads m_year_root.activeSelf.
            SetYearsData();
            SetTabYearActive();
            SetChooseTabYearPageData();
            SetYearAndYearPageIndex();
        }

        public void SetYearsData()
        {
            // SerializeContentByMonth is called twice: once for the null check and once for the
            // copy.
            _yearItems.Clear();
            if (_ivrMetaInfo.SerializeContentByMonth() != null)
            {
                _yearItems.AddRange(_ivrMetaInfo.SerializeContentByMonth());
            }
            // The copy is reversed, so the tab order runs opposite to the serialized order.
            _yearItems.Reverse();
        }

        private void SetChooseTabYearPageData()
        {
            // Ceiling division by 3. For example, 7 years gives (7+2)/3 = 3 pages, and 0 years
            // gives 0 pages.
            _tabYearPageCount = (_yearItems.Count + 2) / 3;
            // GetYearIndex falls back to 0, so an unknown initial year selects the first tab.
            _currentTabYearIndex = GetYearIndex(_initYear);
            _currentYearPageIndex = GetYearPageIndex(_currentTabYearIndex);
        }

        private void SetYearAndYearPageIndex()
        {
            SetYearTabBtnData();
            SetMonth(_initMonth);
        }

        private void SetTabYearActive()
        {
            // The year row appears only when there is more than one year.
            if (_yearItems.Count > 1)
            {
                m_year_root.SetActiveBetter(true);
            }
            else
            {
                m_year_root.SetActiveBetter(false);
            }
        }

        /// <summary>
        /// Slot i shows year i + page*3. On page 1, slot 2 shows index 5. Slots past the end of the
        /// list are hidden.
        /// </summary>
        public void SetYearTabBtnData()
        {
            for (int i = 0; i < m_title_years.Length; i++)
            {
                // Declared inside the loop, so each lambda captures its own index rather than the
                // last value.
                int index = i + _currentYearPageIndex * 3;
                RadioButton radioBtn = m_title_years[i].GetComponent<RadioButton>();
                if (index < _yearItems.Count)
                {
                    m_title_years[i].SetActiveBetter(true);
                    string year = GetYearStr(index);
                    radioBtn.SetTitle(year);

                    // Dropping the old handler, which was bound to an index from a previous page,
                    // before setting isChecked means the check is made with no handler attached.
                    radioBtn.OnValueChanged = null;
                    radioBtn.isChecked = index == _currentTabYearIndex;
                    radioBtn.OnValueChanged += (bool isActive) =>
                    {
                        if (isActive)
                        {
                            ChooseTabYear(index);
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "episode", "episodeRange");
                        }
                    };
                }
                else
                {
                    m_title_years[i].SetActiveBetter(false);
                }
            }

            RefreshYearArrowBtn();
        }

        /// <summary>
        /// A page change selects the first year on that page (page 2 gives index 6). The month is
        /// reset through ChooseTabYear → SetMonth(null).
        /// </summary>
        private void ChooseTabYearPage(int index)
        {
            _currentYearPageIndex = index;
            _currentTabYearIndex = _currentYearPageIndex * 3;
            SetYearTabBtnData();
            ChooseTabYear(_currentTabYearIndex);
        }

        /// <summary>
        /// Passing null to SetMonth makes it select the first month on the first month page.
        /// </summary>
        private void ChooseTabYear(int index)
        {
            _currentTabYearIndex = index;
            SetMonth(null);
        }

        public void OnClickLeftYear(GameObject go)
        {
            OnLeftYear(go);
            StatisticUtil.OnLeftRightClickStatistic(true, "episode");
        }

        public void OnClickRightYear(GameObject go)
        {
            OnRightYear(go);
            StatisticUtil.OnLeftRightClickStatistic(false, "episode");
        }

        /// <summary>
        /// The go argument is not read, which lets the swipe handlers pass null.
        /// </summary>
        public void OnLeftYear(GameObject go)
        {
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
            // With 3 pages, a step to the right is allowed only from pages 0 and 1.
            if (_currentYearPageIndex < _tabYearPageCount - 1)
            {
                _currentYearPageIndex++;
                ChooseTabYearPage(_currentYearPageIndex);
                RefreshYearArrowBtn();
                AudioManager.Instance().PlayOnScroll();
            }
        }

        /// <summary>
        /// With zero or one page, both arrows are disabled.
        /// </summary>
        private void RefreshYearArrowBtn()
        {
            btn_left_year.GetComponent<ArrowButton>().SetInteractable(_currentYearPageIndex > 0);
            btn_right_year.GetComponent<ArrowButton>().SetInteractable(_currentYearPageIndex < _tabYearPageCount - 1);
        }

        // 选集月份
        public void SetMonth(string month)
        {
            SetMonthData();
            SetTabMonthActive();
            // Must follow SetTabMonthActive, because the offset depends on which tab rows are
            // active.
            RefreshScrollPos();
            SetChooseTabMonthPageData();
            if (string.IsNullOrEmpty(month))
            {
                _currentMonthPageIndex = 0;
                _currentTabMonthIndex = 0;
            }
            else
            {
                _currentTabMonthIndex = GetMonthIndex(month);
                _currentMonthPageIndex = GetMonthPageIndex(_currentTabMonthIndex);
            }
            
            SetMonthTabBtnData();
            ChooseTabMonth(_currentTabMonthIndex);
            RefreshMonthArrowBtn();
        }

        /// <summary>
        /// GetMonths returns null when there are no years, which leaves _monthItems empty. AddRange
        /// copies the months first, so reversing does not change the dictionary's own list.
        /// </summary>
        public void SetMonthData()
        {
            _monthItems.Clear();
            List<string> months = GetMonths(_currentTabYearIndex);
            if (months != null)
            {
                _monthItems.AddRange(months);
            }
            _monthItems.Reverse();
        }

        public void SetTabMonthActive()
        {
            // The month row is shown whenever the year row is, even for a single month, and also
            // when one year has several months.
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
            // Ceiling division by 6. For example, 8 months gives (8+5)/6 = 2 pages.
            _tabMonthPageCount = (_monthItems.Count + 5) / 6;
        }

        private void ChooseTabMonthPage(int index)
        {
            _currentMonthPageIndex = index;
            _currentTabMonthIndex = _currentMonthPageIndex * 6;
            SetMonthTabBtnData();
            ChooseTabMonth(_currentTabMonthIndex);
        }

        /// <summary>
        /// Slot i shows month i + page*6, with the 月 suffix appended to its label. Slots past the
        /// end are hidden.
        /// </summary>
        public void SetMonthTabBtnData()
        {
            for (int i = 0; i < m_title_months.Length; i++)
            {
                int index = i + _currentMonthPageIndex * 6;
                RadioButton radioBtn = m_title_months[i].GetComponent<RadioButton>();
                if (index < _monthItems.Count)
                {
                    m_title_months[i].SetActiveBetter(true);
                    string month = _monthItems[index];
                    radioBtn.SetTitle(month + "月");

                    radioBtn.OnValueChanged = null;
                    radioBtn.isChecked = index == _currentTabMonthIndex;
                    radioBtn.OnValueChanged += (bool isActive) =>
                    {
                        if (isActive)
                        {
                            ChooseTabMonth(index);
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "episode", "episodeRange");
                        }
                    };
                }
                else
                {
                    m_title_months[i].SetActiveBetter(false);
                }
            }
        }

        /// <summary>
        /// Only records the index and sends the request. The list is filled later by the
        /// RefreshVariety callback, after its year and month match.
        /// </summary>
        private void ChooseTabMonth(int index)
        {
            _currentTabMonthIndex = index;

            // Both strings come from the current indexes, so the year index and the month index
            // must already point at the new selection.
            string year = GetCurrentYearStr();
            string month = GetCurrentMonthStr();
            _pageData.PrepareVarietyList(_detailData.QipuId(), year, month);
        }

        public void OnClickLeftMonth(GameObject go)
        {
            OnLeftMonth(go);
            StatisticUtil.OnLeftRightClickStatistic(true, "episode");
        }

        public void OnClickRightMonth(GameObject go)
        {
            OnRightMonth(go);
            StatisticUtil.OnLeftRightClickStatistic(false, "episode");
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

        /// <summary>
        /// Both arrows are disabled when there is at most one month page.
        /// </summary>
        private void RefreshMonthArrowBtn()
        {
            _leftMonthArrowButton.SetInteractable(_currentMonthPageIndex > 0);
            _rightMonthArrowButton.SetInteractable(_currentMonthPageIndex < _tabMonthPageCount - 1);
        }

        /// <summary>
        /// Returns the first key of the selected year's dictionary. An index past the end, or an
        /// empty dictionary, yields an empty string.
        /// </summary>
        private string GetCurrentYearStr()
        {
            if (_currentTabYearIndex >= _yearItems.Count)
            {
                return string.Empty;
            }
            Dictionary<string, List<string>> year = _yearItems[_currentTabYearIndex];
            foreach (var valuePair in year)
            {
                return valuePair.Key;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string when there are no months. Otherwise _currentTabMonthIndex is
        /// expected to be a valid index into _monthItems.
        /// </summary>
        private string GetCurrentMonthStr()
        {
            if (_monthItems.Count == 0)
            {
                return string.Empty;
            }
            return _monthItems[_currentTabMonthIndex];
        }

        /// <summary>
        /// Linear search by key. A year that is not found maps to index 0, not to an error.
        /// </summary>
        private int GetYearIndex(string yearStr)
        {
            for(int i = 0; i < _yearItems.Count; i++)
            {
                var year = _yearItems[i];
                if (year.ContainsKey(yearStr))
                    return i;
            }
            return 0;
        }

        /// <summary>
        /// Three year tabs per page. For example, index 5 falls on page 1.
        /// </summary>
        private int GetYearPageIndex(int yearIndex)
        {
            return yearIndex / 3;
        }

        /// <summary>
        /// Compares by string equality, so the month must match exactly (for example "07" and "7"
        /// differ). A miss falls back to 0.
        /// </summary>
        private int GetMonthIndex(string monthStr)
        {
            for (int i = 0; i < _monthItems.Count; i++)
            {
                if (_monthItems[i].Equals(monthStr))
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Six month tabs per page. For example, index 13 falls on page 2.
        /// </summary>
        private int GetMonthPageIndex(int monthIndex)
        {
            return monthIndex / 6;
        }

        /// <summary>
        /// Same first-key lookup as GetCurrentYearStr, but for any index. It guards only against an
        /// empty list, not against an index out of range.
        /// </summary>
        private string GetYearStr(int index)
        {
            if (_yearItems.Count == 0)
            {
                return string.Empty;
            }
            Dictionary<string, List<string>> year = _yearItems[index];
            foreach (var valuePair in year)
            {
                return valuePair.Key;
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the month from the dictionary's unreversed list. That order is opposite to
        /// _monthItems, so the same index names a different month in each.
        /// </summary>
        private string GetCurrentYearMonthStr(int monthIndex)
        {
            if (_yearItems.Count == 0)
            {
                return string.Empty;
            }
            Dictionary<string, List<string>> year = _yearItems[_currentTabYearIndex];
            foreach (var valuePair in year)
            {
                return valuePair.Value[monthIndex];
            }

            return string.Empty;
        }

        /// <summary>
        /// Like GetCurrentYearMonthStr, but the year is given by index and there is no empty-list
        /// check.
        /// </summary>
        private string GetMonthStr(int yearIndex, int monthIndex)
        {
            Dictionary<string, List<string>> year = _yearItems[yearIndex];
            foreach (var valuePair in year)
            {
                return valuePair.Value[monthIndex];
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the dictionary's own list, not a copy. SetMonthData copies it before reversing.
        /// </summary>
        private List<string> GetMonths(int year)
        {
            if (_yearItems == null || _yearItems.Count == 0)
            {
                return null;
            }
            Dictionary<string, List<string>> yearItem = _yearItems[year];
            foreach (var valuePair in yearItem)
            {
                return valuePair.Value;
            }
            return null;
        }

        /// <summary>
        /// Finds a year by key across every entry and returns null when the year is absent or the
        /// list is empty.
        /// </summary>
        private List<string> GetMonths(string year)
        {
            if (_yearItems.Count == 0)
            {
                return null;
            }
            for (int i = 0; i < _yearItems.Count; i++)
            {
                var yearItem = _yearItems[i];
                if (yearItem.ContainsKey(year))
                    return yearItem[year];
            }
            return null;
        }

        // 选集内容
        private void SetCurrentView()
        {
            if (_pageData.GetVarietyListStatus == 11)
            {
                txt_no_data_destText.text = "当前网络异常";
            }
            else if (_pageData.GetVarietyListStatus == 13)
            {
                txt_no_data_destText.text = "网络请求超时";
            }
            else if (_pageData.GetVarietyListStatus == 36)
            {
                txt_no_data_destText.text = "当前网络异常";
            }
            else
            {
                txt_no_data_destText.text = "当前选集区间没有数据";
            }
 
            // Refills from the first item and resets the content position, so a new month always
            // opens at the top.
            _scrollViewData.Clear();
            _scrollViewData.AddRange(_pageData.VarietyItems);
            _scrollView.SetDataSource(_scrollViewData);
            _scrollView.RefillCells(0);
            _scrollView.content.anchoredPosition = new Vector2(0f, 1f);

            // The no-data panel, with the message chosen above, is shown only when the reply holds
            // no items.
            m_no_data.SetActiveBetter(_pageData.VarietyItems.Count <= 0);
        }

        public void SetItem()
        {
        }

        /// <summary>
        /// Swiping right acts like the left arrow (previous page) and swiping left acts like the
        /// right arrow. The statistic is logged for every direction, including ones that change
        /// nothing.
        /// </summary>
        private void OnSwipeLevel1(VRInput.SwipeDirection direction)
        {
            if (direction == VRInput.SwipeDirection.RIGHT)
            {
                OnLeftYear(null);
            }
            else if (direction == VRInput.SwipeDirection.LEFT)
            {
                OnRightYear(null);
            }
            StatisticUtil.OnLeftRightStatistic(direction, "episode");
        }

        /// <summary>
        /// Same mapping as OnSwipeLevel1, applied to month pages instead of year pages.
        /// </summary>
        private void OnSwipeLevel2(VRInput.SwipeDirection direction)
        {
            if (direction == VRInput.SwipeDirection.RIGHT)
            {
                OnLeftMonth(null);
            }
            else if (direction == VRInput.SwipeDirection.LEFT)
            {
                OnRightMonth(null);
            }
            StatisticUtil.OnLeftRightStatistic(direction, "episode");
        }

        // 清除数据
        public void Clear()
        {
            _scrollViewData.Clear();
        }

        /// <summary>
        /// The shift is 0 with both tab rows shown, 35 with only the month row, and 70 with
        /// neither. A visible year row always comes with a visible month row, because
        /// SetTabMonthActive shows the month row whenever there is more than one year.
        /// </summary>
        private void RefreshScrollPos()
        {
            float posY;
            if (m_year_root.activeSelf)
            {
                posY = 0;
            }
            else if (m_month_root.activeSelf)
            {
                posY = _btnRootSpace;
            }
            else
            {
                posY = _btnRootSpace * 2;
            }

            // The same Y amount moves the transforms up and makes the list taller. With both rows
            // hidden, the list moves up 70 and is 70 taller.
            Vector3 offset = new Vector3(0, posY, 0);
            Vector2 sizeOffset = new Vector2(0, posY);

            _scrollViewRectTransform.anchoredPosition = _defaultScrollViewPos + offset;
            _scrollBarRectTransform.anchoredPosition = _defaultScrollBarPos + offset;
            _level1RootRectTransform.anchoredPosition = _defaultBtn1RootPos + offset;
            _level2RootRectTransform.anchoredPosition = _defaultBtn2RootPos + offset;

            // The list, its content, the collider widget and the BoxCollider are all sized from
            // the same default size, so their hit area matches the visible area.
            _scrollViewRectTransform.sizeDelta = _defaultContentSize + sizeOffset;
            _scrollView.content.sizeDelta = _defaultContentSize + sizeOffset;
            _scrollColliderRectTransform.sizeDelta = _defaultContentSize + sizeOffset;
            _scrollCollider.size = _defaultContentSize + sizeOffset;
            _scrollView.m_scrollColliderWidget.rectTransform.sizeDelta = _defaultContentSize + sizeOffset;
            _scrollView.m_scrollColliderWidget.rectTransform.sizeDelta = _defaultContentSize + sizeOffset;
            _scrollBarRectTransform.sizeDelta = _defaultBarSize + sizeOffset;
        }

        /// <summary>
        /// Depends on a fixed slot order in GameObjectData. Slots 8 and 9 hold UIGameObjectList
        /// containers whose objects are the month and year tab buttons. Reordering the slots in the
        /// prefab would bind the wrong objects.
        /// </summary>
        public void Awake()
        {
            GameObjectData context = base.gameObject.GetComponent<GameObjectData>();
            this.btn_left_month = context.GameObjects[0].gameObject;
            this.btn_left_year = context.GameObjects[1].gameObject;
            this.btn_right_month = context.GameObjects[2].gameObject;
            this.btn_right_year = context.GameObjects[3].gameObject;
            this.m_month_root = context.GameObjects[4].gameObject;
            this.m_no_data = context.GameObjects[5].gameObject;
            this.m_scrollbar = context.GameObjects[6].gameObject;
            this.m_scrollView = context.GameObjects[7].gameObject;
            this.m_title_months = context.GameObjects[8].gameObject.GetComponent<UIGameObjectList>().objects;
            this.m_title_monthsObj = context.GameObjects[8].gameObject;
            this.m_title_years = context.GameObjects[9].gameObject.GetComponent<UIGameObjectList>().objects;
            this.m_title_yearsObj = context.GameObjects[9].gameObject;
            this.m_year_root = context.GameObjects[10].gameObject;
            this.txt_no_data_dest = context.GameObjects[11].gameObject;
            this.txt_no_data_destText = this.txt_no_data_dest.GetComponent<Text>();
            this.txt_title = context.GameObjects[12].gameObject;
            this.txt_titleText = this.txt_title.GetComponent<Text>();
        }
    }
}
