/*
 * Drives the teleplay episode picker on the download page by splitting a series into tabs of 50
 * episodes, showing three tab buttons per page, and filling a looping scroll list with the
 * episodes of the selected tab. The call order is Awake, then OnInit, then OnShow, then SetData.
 * SetData asks the page data for the first episode. The GetFirstEpisode event then builds the
 * tabs, and choosing a tab requests that range. The RefreshTelePlay event finally refills the
 * list. Selection state lives in _currentTabPageIndex and _currentSelectIndex, shared by the tab,
 * arrow and swipe handlers.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using ValleTra.YKUI;

namespace ValleTra.YKUI
{
	public class GSelectionTeleplayDownload : MonoBehaviour
	{



		[HideInInspector]
		public GameObject btn_left;
		[HideInInspector]
		public GameObject btn_right;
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
		public GameObject txt_title;
		[HideInInspector]
		public Text txt_titleText;

		public object context = null;
		YKVideoDownloadData _pageData;
		LoopVerticalScrollRect _scrollView;
		private ArrowButton _leftArrowButton;
		private ArrowButton _rightArrowButton;

		int _tabPageCount;
		int _currentTabPageIndex;
		int _currentSelectIndex;
		PsIvrMeta _detailData = new PsIvrMeta ();
		DordatorVideo.IvrMetaInfo _ivrMetaInfo = new DordatorVideo.IvrMetaInfo();
		YKVideoTeleplayDataSource _scrollViewData = new YKVideoTeleplayDataSource ();

		VRStandardAssets.Utils.VRInteractiveItem _interactiveItem;
		List<TeleplayTabItem> _teleplayTabItems = new List<TeleplayTabItem> ();
		/// <summary>
		/// Number of episodes covered by one tab.
		/// </summary>
		int _videoCountSpace = 50;
		/// <summary>
		/// Vertical room handed to the scroll view and bar when the tab button row is hidden.
		/// </summary>
		float _btnRootSpace = 35.0f;
		RectTransform _scrollViewRectTransform;
		RectTransform _scrollBarRectTransform;
		RectTransform _btnRootRectTransform;
		RectTransform _level2RootRectTransform;
		RectTransform _scrollColliderRectTransform;
		BoxCollider _scrollCollider;

		/// <summary>
		/// Layout captured in OnInit so RefreshScrollPos always offsets from the original values
		/// instead of piling offsets up.
		/// </summary>
		UnityEngine.Vector3 _defaultScrollViewPos;
		UnityEngine.Vector3 _defaultScrollBarPos;
		UnityEngine.Vector2 _defaultContentSize;
		UnityEngine.Vector2 _defaultBarSize;

		public void Awake()
		{
			GameObjectData variable = this.gameObject.GetComponent<GameObjectData>();
			btn_left = variable.GameObjects [0].gameObject;
			btn_right = variable.GameObjects [1].gameObject;
			m_radiobtns = variable.GameObjects [2].gameObject.GetComponent<UIGameObjectList>().objects;
			m_radiobtnsObj = variable.GameObjects [2].gameObject;
			m_scrollbar = variable.GameObjects [3].gameObject;
			m_scrollView = variable.GameObjects [4].gameObject;
			m_tab_btn_root = variable.GameObjects [5].gameObject;
			txt_title = variable.GameObjects [6].gameObject;
			txt_titleText = txt_title.GetComponent<Text> ();
		}

		/// <summary>
		/// Must run after Awake and before RefreshScrollPos, because it reads the default positions
		/// and sizes that method depends on.
		/// </summary>
		public void OnInit()
		{
			_scrollView = m_scrollView.GetComponent<LoopVerticalScrollRect> ();
			StatisticUtil.OnRegisterUpDownStatistic (_scrollView, "download");
			_leftArrowButton = btn_left.GetComponent <ArrowButton>();
			_rightArrowButton = btn_right.GetComponent <ArrowButton>();
			_leftArrowButton.OnClick = OnClickLeft;
			_rightArrowButton.OnClick = OnClickRight;
			_interactiveItem = m_tab_btn_root.GetComponent <VRStandardAssets.Utils.VRInteractiveItem>();
			_interactiveItem.OnSwipe += OnSwipe;

			_scrollViewRectTransform = _scrollView.GetComponent<RectTransform> ();
			_scrollBarRectTransform = m_scrollbar.GetComponent<RectTransform> ();
			_scrollColliderRectTransform = _scrollView.m_scrollColliderWidget.rectTransform;
			_scrollCollider = _scrollColliderRectTransform.GetComponent <BoxCollider> ();
			_btnRootRectTransform = m_tab_btn_root.GetComponent<RectTransform> ();

			_defaultScrollViewPos = _scrollViewRectTransform.anchoredPosition;
			_defaultScrollBarPos = _scrollBarRectTransform.anchoredPosition;
			_defaultContentSize = _scrollViewRectTransform.sizeDelta;
			_defaultBarSize = _scrollBarRectTransform.sizeDelta;
		}

		void OnSwipe(VRStandardAssets.Utils.VRInput.SwipeDirection direction)
		{
			// A right swipe moves to the previous tab page and a left swipe to the next one.
			if (direction == VRStandardAssets.Utils.VRInput.SwipeDirection.RIGHT) {
				OnLeft (null);
			} else if (direction == VRStandardAssets.Utils.VRInput.SwipeDirection.LEFT) {
				OnRight (null);
			}
			StatisticUtil.OnLeftRightStatistic (direction, "download");
		}

		public void OnShow()
		{
			EventMgr.DownloadRefreshTelePlay += RefreshTelePlay;
			EventMgr.DownloadGetFirstEpisode += GetFirstEpisode;
		}

		public void OnHide()
		{
			EventMgr.DownloadRefreshTelePlay -= RefreshTelePlay;
			EventMgr.DownloadGetFirstEpisode -= GetFirstEpisode;
			Clear ();
		}

		/// <summary>
		/// Ignores replies for other video types. Unlike SetTabBtnsData, it also re-lays out the
		/// scroll area once the tab row's visibility is known.
		/// </summary>
		void GetFirstEpisode(long arg1, int videoType)
		{
			if (videoType != YKVideoDownloadData.Teleplay) {
				return;
			}
			SetTabItemsData ();
			SetTabLevel1Active ();
			RefreshScrollPos ();
			SetChooseTabPageData ();
			ChooseTabPage(0);
			RefreshLevel1ArrowBtn ();
		}

		public void OnKill()
		{
			_scrollView.ShutDownScrollView ();
			_interactiveItem.OnSwipe -= OnSwipe;
		}


		public void SetData(YKVideoDownloadData pageData)
		{
			_pageData = pageData;
			_detailData = _pageData.DetailData;
			_ivrMetaInfo = _detailData.GetData ();

			SetTitleData ();
			// Tabs stay hidden until the first episode arrives and GetFirstEpisode rebuilds them.
			m_tab_btn_root.SetActiveBetter(false);
			pageData.PrepareFirstEpisode (YKVideoDownloadData.Teleplay);
		}

		void RefreshTelePlay(long qipuId, int pageNo, int PageSize)
		{
			// Drops replies for another series, and stale replies for a tab that is no longer
			// selected. PageNo is always the tab index plus one.
			if (qipuId != _detailData.QipuId ()) {
				return;
			}
			if (_currentSelectIndex + 1 != pageNo) {
				return;
			}
			SetCurrentView ();
		}

		void SetCurrentView()
		{
			// Replaces the list contents with the current teleplay items and scrolls back to the
			// first cell.
			_scrollViewData.Clear ();
			_scrollViewData.AddRange (_pageData.TeleplayItems);
			_scrollView.SetDataSource(_scrollViewData);
			_scrollView.RefillCells(0);
		}

		public void SetTitleData()
		{
			// Picks one of three title strings by comparing TvSets with EpisodesNum.
			int tvSets = _detailData.TvSets ();
			int episodesNum = _detailData.EpisodesNum ();
			if (tvSets > episodesNum) {
				txt_titleText.text = LanguageUtil.GetString (33, tvSets);
			} else if (tvSets < episodesNum) {
				txt_titleText.text = LanguageUtil.GetString (31, tvSets, episodesNum);
			} else {
				txt_titleText.text = LanguageUtil.GetString (32, episodesNum);
			}
		}

		public void SetTabBtnsData()
		{
			SetTabItemsData ();
			SetTabLevel1Active ();
			SetChooseTabPageData ();
			ChooseTabPage(0);
			RefreshLevel1ArrowBtn ();
		}

		private void SetTabItemsData()
		{
			// The tabs start at the first episode's order, not at 1. Each tab spans its 50-episode
			// block, clamped below by that order and above by the total count. For example, with
			// order 1 and 120 videos, tabStart is 1 and tabEnd is 3. That gives tabs 1–50, 51–100
			// and 101–120, with PageSize values 50, 50 and 20.
			_teleplayTabItems.Clear ();
			int tvSets = _detailData.TvSets ();
			int realSets = _ivrMetaInfo.prevueNum;
			int videoCount = tvSets + realSets;
			int order = (int)_pageData.FirstEpisodeSquare.Order();
			int firstCountIndex = ((order + _videoCountSpace - 1) / _videoCountSpace);
			int tabStart = firstCountIndex;
			int tabEnd = ((videoCount + _videoCountSpace - 1) / _videoCountSpace);
			// The upper bound is inclusive, so the block holding the last video gets a tab.
			for (int i = tabStart; i < (tabEnd + 1); ++i) {
				TeleplayTabItem item = new TeleplayTabItem ();
				item.index = i - tabStart;
				item.PageNo = (i - tabStart) + 1;

				int itemStart = ((((i - 1) * _videoCountSpace) + 1));
				item.begain = itemStart > order ? itemStart : order;

				int itemEnd = i * _videoCountSpace;
				item.end = itemEnd < videoCount ? itemEnd : videoCount;
				item.PageSize = item.end - item.begain + 1;
				item.title = LanguageUtil.GetString (25, item.begain, item.end);
				_teleplayTabItems.Add (item);
			}
		}

		private void SetTabLevel1Active()
		{
			// A single tab needs no selector, so the row is shown only when there are two or more
			// tabs.
			if (_teleplayTabItems.Count > 1) {
				m_tab_btn_root.SetActiveBetter(true);
			} else {
				m_tab_btn_root.SetActiveBetter(false);
			}
		}

		private void SetChooseTabPageData()
		{
			// Three tabs per page, rounded up. Seven tabs give three pages, and zero tabs give
			// zero pages.
			_tabPageCount = (_teleplayTabItems.Count + 2) / 3;
			_currentTabPageIndex = 0;
			_currentSelectIndex = 0;
		}

		public void SetTabBtns()
		{
			for (int i = 0; i < m_radiobtns.Length; ++i) {
				RadioButton radioButton = m_radiobtns [i].GetComponent<RadioButton> ();
				// Button i on page p shows tab i + 3p. Buttons past the last tab are hidden.
				int radioButtonIndex = i + (_currentTabPageIndex * 3);
				if (radioButtonIndex < _teleplayTabItems.Count) {
					TeleplayTabItem item = _teleplayTabItems [radioButtonIndex];
					m_radiobtns[i].SetActiveBetter(true);
					radioButton.SetTitle(item.title);
					// The handler is cleared before isChecked is set. A handler from an earlier
					// binding therefore cannot react to this programmatic check.
					radioButton.OnValueChanged = null;
					radioButton.isChecked = radioButtonIndex == _currentSelectIndex;
					// radioButtonIndex is declared inside the loop body, so each closure keeps its
					// own tab index.
					radioButton.OnValueChanged = delegate (bool b) 
					{
						if (b) 
						{
							ChooseTab (radioButtonIndex);
							YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "download", "episodeRange", string.Empty);
						}
					};
				} else {
					m_radiobtns [i].SetActiveBetter(false);
				}
			}
		}

		/// <summary>
		/// Switching pages always selects the page's first tab and requests its episodes.
		/// </summary>
		private void ChooseTabPage(int index)
		{
			_currentTabPageIndex = index;
			_currentSelectIndex = _currentTabPageIndex * 3;
			SetTabBtns ();
			ChooseTab (_currentSelectIndex);
		}

		public void ChooseTab(int index)
		{
			// The third argument is the zero-based offset of the tab's first episode, and the
			// fourth is the tab's episode count. The list is filled later, when RefreshTelePlay
			// receives the matching page.
			_currentSelectIndex = index;
			TeleplayTabItem item = _teleplayTabItems [index];
			_pageData.PrepareTeleplayList (_detailData.QipuId (), item.PageNo, item.begain - 1, item.PageSize);
		}

		public void OnClickLeft(GameObject go)
		{
			OnLeft (go);
			StatisticUtil.OnLeftRightClickStatistic (true, "download");
		}

		public void OnClickRight(GameObject go)
		{
			OnRight (go);
			StatisticUtil.OnLeftRightClickStatistic (false, "download");
		}

		public void OnLeft(GameObject go)
		{
			if (_currentTabPageIndex > 0) {
				_currentTabPageIndex--;
				ChooseTabPage(_currentTabPageIndex);
				RefreshLevel1ArrowBtn ();
				AudioManager.Instance().PlayOnScroll();
			}
		}

		public void OnRight(GameObject go)
		{
			if (_currentTabPageIndex < (_tabPageCount - 1)) {
				_currentTabPageIndex++;
				ChooseTabPage(_currentTabPageIndex);
				RefreshLevel1ArrowBtn ();
				AudioManager.Instance().PlayOnScroll();
			}
		}

		private void RefreshLevel1ArrowBtn()
		{
			// With zero pages both arrows end up disabled, because 0 < -1 is false.
			_leftArrowButton.SetInteractable (_currentTabPageIndex > 0);
			_rightArrowButton.SetInteractable (_currentTabPageIndex < (_tabPageCount - 1));
		}

		public void Clear()
		{ 
			
		}

		private void RefreshScrollPos()
		{
			float space;
			// A hidden tab row shifts the scroll view and bar by _btnRootSpace and grows every
			// related size by the same amount to use the freed space. A visible row restores the
			// defaults.
			if (m_tab_btn_root.activeSelf) {
				space = 0;
			} else {
				space = _btnRootSpace;
			}
			UnityEngine.Vector3 offset = new UnityEngine.Vector3 (0.0f, space, 0.0f);
			UnityEngine.Vector2 sizeChange = new UnityEngine.Vector2 (0.0f, space);
			_scrollViewRectTransform.anchoredPosition = _defaultScrollViewPos + offset;
			_scrollBarRectTransform.anchoredPosition = _defaultScrollBarPos + offset;

			_scrollViewRectTransform.sizeDelta = _defaultContentSize + sizeChange;
			_scrollView.content.sizeDelta = _defaultContentSize + sizeChange;
			_scrollColliderRectTransform.sizeDelta = _defaultContentSize + sizeChange;
			_scrollCollider.size = _defaultContentSize + sizeChange;
			_scrollView.m_scrollColliderWidget.rectTransform.sizeDelta = _defaultContentSize + sizeChange;
			_scrollView.m_scrollColliderWidget.rectTransform.sizeDelta = _defaultContentSize + sizeChange;
			_scrollBarRectTransform.sizeDelta = _defaultBarSize + sizeChange;
		}

		/// <summary>
		/// A tab's range is begain to end, 1-based and inclusive, and its PageNo is index + 1.
		/// </summary>
		class TeleplayTabItem
		{
			public string title;
			public int index;
			public int count;
			public int PageNo;
			public int PageSize;
			public int begain;
			public int end;
		}
	}
}
