/*
 * Drives one vertically swiped column of card pages: it loads a swiper prefab, splits a PsPage's
 * cards into SwiperPageData pages and fills the shown panel as the user scrolls. Page and card
 * data are requested from ProxyServer with a token, and each callback acts only when the token
 * still matches the latest request. Reaching the last page loads the next chunk of the current
 * card or the next card, and cards that come back empty are removed from the page's card list. The
 * NodeType decides opacity, draw order, whether swiping and the scroll bar are active and whether
 * titles are sent. InitItem must finish first, because SetScrollData and the scroll callbacks rely
 * on swiperPage, _slideView and _canvasGroup set by InitView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using ValleTra;
using static ValleTra.DordatorVideo;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class Scroll3DItem : MonoBehaviour {
	/// <summary>
	/// Main is the interactive column, Second is shown at half alpha and Hide at zero; the numeric
	/// values are also used by GetSiblingIndex.
	/// </summary>
	public enum NodeType {
		Main = 0,
		Second,
		Hide
	};

	public NodeType _nodeType;
	public int _itemIndex;

	/// <summary>
	/// One entry per swiper page, rebuilt by FitServerData; curIndex indexes into it and
	/// GetTotalCount reports its size to the slide view.
	/// </summary>
	[SerializeField]
	private List<SwiperPageData> pageDataList = new List<SwiperPageData> ();

	[HideInInspector]
	private SwiperWidgetView _swiperView;
	[HideInInspector]
	public SlideView _slideView;

	[SerializeField]
	private GameObject _loadingGameObject;
	[SerializeField]
	private bool _hideCanvasGroup;


	private CanvasGroup _canvasGroup;

	/// <summary>
	/// Not stored here: the value lives in the page controller under the page id as a string, so
	/// each page id keeps its own position and changing _pageId changes which value is seen.
	/// _pageCtrl must be set by InitItem before any access.
	/// </summary>
	private int curIndex {
		get {
			return _pageCtrl.GetPageScrollValue ("" + _pageId);
		}
		set {
			_pageCtrl.RecordPageScrollValue ("" + _pageId, value);
		}
	}

	private SwiperPageItem swiperPage;

	// 回调
	public SlideView.OnSwiperDelegate _onSwiper;
	public SlideView.OnSwiperDelegate _onClickSwiper;

	// 页面数据，接口
	private int _pageId = 0;
	private PsPage _pageInfo;

	// 当前展示的card数据
	private SwiperPageData _currentData;
	// page数据
	private YKSelectFilmPageData _pageData;
	// page控制 
	private YKSelectFilmPage _pageCtrl;

	/// <summary>
	/// Invoked by TriggerEnd; when it is null, TriggerEnd stops the loading animation itself.
	/// </summary>
	public VoidCallBack _onLoadDataFinish;

	public bool isInit = false;

	// Use this for initialization
	public void InitItem (VoidCallBack initFinish) {
		_transform = this.transform;

		// Calls OnLoopCheckData repeatedly, with the interval given as the short out-of-date
		// constant times 1000.
		ScriptManager.GetInstance().TimerMgr.RegisterTimer(new TimerInterval(
			() => {
				OnLoopCheckData();
			}, ProxyServer.SECONDS_OUT_OF_DATE_SHORT * 1000));

		_pageCtrl = YKPageManager.GetInstance().GetYKPage<YKSelectFilmPage> (YKPageType.MainPage);
		_pageData = YkDataManager.GetInstance ().GetPageData<YKSelectFilmPageData> (YKPageType.MainPage);

		// The prefab arrives through a callback; initFinish runs only after InitView has set up
		// the view, so callers should wait for it.
		ScriptManager.GetInstance().ResMgr.LoadPrefab("yk_swiperView", "swiperView", (objs) => {
			GameObject view = GameObject.Instantiate(objs) as GameObject;
			Transform tran = view.transform;
			tran.SetParent(this.transform);
			tran.localPosition = Vector3.zero;
			tran.localScale = Vector3.one;
			tran.localRotation = Quaternion.identity;


			InitView(view);

			if (initFinish != null) {
				initFinish.Invoke ();
			}
		});

	}

	private void InitView(GameObject obj) {
		_swiperView = obj.GetComponent<SwiperWidgetView>();
		// Used for fading by InitViewStatus and Reset.
		_canvasGroup = this.gameObject.AddComponent<CanvasGroup> ();

		_slideView = _swiperView._slideView;
		_slideView.MoveFactor = 28;
		_slideView.FadeOutAlpha = 0;
		_slideView.OnPreScrollCB += OnPreScroll;
		_slideView.OnScrollCB += OnScrollStop;
		_slideView.IsEnabled = true;
		_slideView.SupportDir = SlideDirection.Vertical;
		// Both count delegates return pageDataList.Count, so the slide view treats every built
		// page as already loaded.
		_slideView.GetCount = GetTotalCount;
		_slideView.GetCountLoaded = GetTotalCount;
		_slideView._onSwiper = _onSwiper;
		_swiperView.closeButtonVisiable = false;
		_slideView.Reset ();
		// With _hideCanvasGroup set, the item starts fully transparent whatever its type.
		_canvasGroup.alpha = _hideCanvasGroup ? 0 : GetAlphaByType ();
		_swiperView._scrollBar.gameObject.SetActive ((_nodeType == NodeType.Main));
		_swiperView._scrollBar.onDownClick = OnScrollBarClickDown;
		_swiperView._scrollBar.onUpClick = OnScrollBarClickUp;
		_swiperView._scrollBar.onScrollValueChange = OnScrollValueChange;

		// Starts as the swiper's _prePage and is replaced by whichever panel OnPreScroll receives.
		swiperPage = this._swiperView._prePage;

		isInit = true;
		swiperPage.ShowDetail (_nodeType == NodeType.Main);
	}

	/// <summary>
	/// Only the visible Main item refreshes on the timer, and not while the application is paused.
	/// </summary>
	private void OnLoopCheckData(){
		if (_nodeType != NodeType.Main) {
			return;
		}
		if (!visiable) {
			return;
		}
		if (VRServiceManager.GetGameObjectService().IsApplicationPaused) {
			return;
		}
		CacheChecking();
	}

	private float GetAlphaByType() {
		if (_nodeType == NodeType.Main) {
			return 1.0f;
		} else if (_nodeType == NodeType.Hide) {
			return 0;
		} else {
			return 0.5f;
		}
	}

	/// <summary>
	/// The down button maps to SwipeDirection.UP and the up button to DOWN; presses are ignored
	/// until the current panel reports its data finished.
	/// </summary>
	private void OnScrollBarClickDown() {		
		if (!swiperPage.GetDataFinish) {
			return;
		}
		if (this._onClickSwiper != null) {
			this._onClickSwiper (VRInput.SwipeDirection.UP);
		}
		_slideView.MoveByButtonQuick (VRInput.SwipeDirection.UP);
	}

	private void OnScrollBarClickUp() {
		if (!swiperPage.GetDataFinish) {
			return;
		}
		if (this._onClickSwiper != null) {
			this._onClickSwiper (VRInput.SwipeDirection.DOWN);
		}
		_slideView.MoveByButtonQuick (VRInput.SwipeDirection.DOWN);
	}

	/// <summary>
	/// To jump, CurIndex is first set to the target's neighbour on the side it comes from and one
	/// quick move is issued toward the target. Example: CurIndex 2 and value 5 set CurIndex to 4,
	/// then move UP.
	/// </summary>
	private void OnScrollValueChange(int value) {
		if (value == _slideView.CurIndex) {
			return;
		}
		if (!swiperPage.GetDataFinish) {
			return;
		}
		YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ClickScrollBar();
		if (value > _slideView.CurIndex) {
			_slideView.CurIndex = (uint)(value - 1);
			_slideView.MoveByButtonQuick (VRInput.SwipeDirection.UP);
		} else {
			_slideView.CurIndex = (uint)(value + 1);
			_slideView.MoveByButtonQuick (VRInput.SwipeDirection.DOWN);
		}
	}

	/**
	* 滚动开始回调
	*/
	private void OnPreScroll(SlideView.SlidePanel panel, uint startIndex) {
		// The previous panel is told to hide before the new panel becomes swiperPage, and the
		// start index is stored per page; an index past the end wraps to 0 and the slide view is
		// synced.
		if (swiperPage != null) {
			swiperPage.SetLastHide ();
		}

		swiperPage = (SwiperPageItem)panel;
		curIndex = (int)startIndex;
		if (curIndex >= pageDataList.Count) {
			curIndex = 0;
			if (_slideView != null) {
				_slideView.CurIndex = (uint)curIndex;
			}
		}
			
		YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ShowModuleBlock(pageDataList[curIndex].cardInfo);

		// SetCard2PageItem skips the fill when this same panel and page data were the last pair
		// filled.
		SetCard2PageItem(swiperPage, pageDataList[curIndex], RefreshPageViewMask);

		_currentData = pageDataList[curIndex];

		// The first-entry flag is consumed on the first scroll and the guide view is hidden.
		if (PrefsManager.GetInstance.GetIsFirstEnterSelectFilm()) {
			PrefsManager.GetInstance.TriggerFirstEnterSelectFilm ();
			YKViewManager.GetInstance().HideView(YKViewType.SelectFilmGuide);
		}
	}

	/// <summary>
	/// After a scroll stops, titles are updated and RefreshScrollValue may start loading more when
	/// the last page is reached.
	/// </summary>
	protected void OnScrollStop(SlideView.SlidePanel panel, uint startIndex) {
		SendRefreshTitleMsg ();
		RefreshScrollValue ();
	}

	private void RefreshPageViewMask() {
	}

	private uint GetTotalCount()
	{
		return (uint)pageDataList.Count;
	}

	/// <summary>
	/// Only Main sends titles. The title info takes the card's server square count as total; live
	/// center channel cards instead get BI info built from the page's square ids and moreVideoCount
	/// as total. Main title, left and right neighbour page names (empty when missing) go to the
	/// PageTitle view.
	/// </summary>
	private void SendRefreshTitleMsg(){
		if (_nodeType != NodeType.Main) {
			return;
		}
		if (pageDataList != null && pageDataList.Count > curIndex) {
			PsCard card = ProxyServer.Inst.GetNavCard (pageDataList [curIndex].cardInfo.cardID);
			if (card == null) {
				DordatorLog.LogError("当前page (" + this._pageInfo.Id () + ") card (" + pageDataList [curIndex].cardInfo.cardID + ") 数据不存在");
				return;
			}
			if (_pageData == null) {
				DordatorLog.LogError("UNITY", "_pageData is null", false);
			}
			TitleModuleInfo titleInfo = _pageData.titleInfo;
			titleInfo.card = pageDataList [curIndex].cardInfo; 
			titleInfo.totalNum = card.ServerSquareCount ();
			titleInfo.BiInfo = null;
			bool isLive = card.Data ().cardType == (int)CardType.LiveCenterChannel;
			if (isLive) {
				ContentsItem live = card.Data ();
				long[] ids = BuildIds (pageDataList [curIndex].squareInfoList);
				titleInfo.BiInfo = TitleModuleBiInfo.Create (live.cardID, live.area, ids, live.pCardId);
				titleInfo.totalNum = card.Data().moreVideoCount;
			}
			UIMessageData messageTitle = new UIMessageData(MessageKey.UpdateSecondTitle, titleInfo);
			YKViewManager.GetInstance().SendMessageToView(YKViewType.PageTitle, messageTitle);

			UIMessageData messageTitleMain = new UIMessageData (MessageKey.UpdateMainTitle, _pageInfo.Name ());
			YKViewManager.GetInstance().SendMessageToView(YKViewType.PageTitle, messageTitleMain);

			PsPage leftPage = null, rightPage = null;
			_pageData.GetLeftAndRightPage (this._pageInfo.Id (), out leftPage, out rightPage);
			string navLeft = string.Empty;
			if (leftPage != null) {
				navLeft = leftPage.Name ();
			}
			UIMessageData messageLeft = new UIMessageData(MessageKey.UpdateMainSubTitleLeft, navLeft);
			YKViewManager.GetInstance().SendMessageToView(YKViewType.PageTitle, messageLeft);
			// The same variable is reused for the right page name.
			navLeft = string.Empty;
			if (rightPage != null) {
				navLeft = rightPage.Name ();
			} 

			UIMessageData messageRight = new UIMessageData(MessageKey.UpdateMainSubTitleRight, navLeft);
			YKViewManager.GetInstance().SendMessageToView(YKViewType.PageTitle, messageRight);

			if (isLive) {
				ShowDislikeGuide ();
			}
		}			
	}

	private long[] BuildIds(List<PsSquare> list) {
		// Returns null, not an empty array, when the list is empty; otherwise each square's QipuId
		// in list order.
		return ListUtil.IsEmpty(list) ? null : (from item in list select item.QipuId()).ToArray();
	}

	/// <summary>
	/// Opens the guide at most once per instance (the field) and only when prefs say it was not yet
	/// shown, never during the sandbox menu animation.
	/// </summary>
	void ShowDislikeGuide() {
		if (GlobalStatistic.isInSandboxMenuAnimate) {
			return;
		}
		if (!_hasBiDislikeGuideShown && !PrefsManager.GetInstance.HasBiDislikeGuideShown()) {
			_hasBiDislikeGuideShown = true;
			YKPageManager.GetInstance().GetCurrentBasePage ().OpenView (YKViewType.BiDislikeGuide);
		}
	}

	private	bool _hasBiDislikeGuideShown;	

	/// <summary>
	/// The bar's max is Count - 1, floored at 0 for an empty list. On the last page, or with no
	/// pages, more data is loaded when the page has cards. Example: 4 pages and curIndex 3 call
	/// LoadMoreData.
	/// </summary>
	private void RefreshScrollValue()
	{  
		_swiperView._scrollBar.maxValue = Mathf.Max(0, pageDataList.Count - 1);
		_swiperView._scrollBar.scrollValue = curIndex;

		if (curIndex == pageDataList.Count - 1 || pageDataList.Count == 0) {
			if (this._pageInfo.GetCardItemList ().Count > 0) {			
				ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
				LoadMoreData ();
			} else {
				TriggerEnd ();
			}
		} else {
			TriggerEnd ();
		}
	}

	private void LoadMoreData() {
		int cardId;
		int startIndex;
		int size;
		// True means nothing is left to request.
		bool isEnd = GetNextCardInfo(out cardId, out startIndex, out size);
		if (!isEnd) {
			// A new token replaces the previous one, so a reply to an older request is ignored by
			// OnAddMoreFinish.
			_moreCardToken = ProxyServer.Inst.GetToken ();
			ProxyServer.Inst.PrepareNavCard (_moreCardToken,OnAddMoreFinish, cardId, startIndex, size);
		} else {
			// 没有数据了， 关闭 加载动画
			TriggerEnd();
			ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
		}
	}

	/// <summary>
	/// With no pages, the first card of the page is requested from 0 with its module's item count.
	/// If the last page closes its card, the next card in the list is requested from 0, or the end
	/// is reported. Otherwise the same card continues: start 8 and contentNum 4 request start 12,
	/// size 4.
	/// </summary>
	private bool GetNextCardInfo(out int cardId, out int startIndex, out int size) {
		bool isEnd = false;
		cardId = 0;
		startIndex = 0;
		size = 0;
		if (pageDataList.Count == 0) {
            if (_pageInfo.GetCardItemList() == null || _pageInfo.GetCardItemList().Count == 0)
            {
                isEnd = true;
            } else {
				cardId = _pageInfo.GetCardItemList ()[0].cardID;
				startIndex = 0;
				size = WidgetModuleUtils.GetItemNum (_pageInfo.GetCardItemList ()[0].module);
			}
		} else {
			SwiperPageData lastPageData = pageDataList [pageDataList.Count - 1];
			if (lastPageData._isEndOfCard) {
                ValleTra.DordatorVideo.CardItem nextItem = GetNextCardId(lastPageData.cardInfo.cardID);
                if (nextItem != null)
                {
                    cardId = nextItem.cardID;
                    startIndex = 0;
                    size = WidgetModuleUtils.GetItemNum(nextItem.module);
                } else {
					isEnd = true;
				}
			} else {
				cardId = lastPageData.cardInfo.cardID;
				startIndex = lastPageData.startIndex + lastPageData.contentNum;
				size = lastPageData.contentNum;
			}
		}
		return isEnd;
	}
		
	/// <summary>
	/// The loop stops one short of Count so i + 1 stays in range; null when prevCardId is the last
	/// card or absent.
	/// </summary>
	private ValleTra.DordatorVideo.CardItem GetNextCardId(int prevCardId)
	{
		if (_pageInfo == null || _pageInfo.GetCardItemList() == null)
		{
			return null;
		}

		for (int i = 0; i < _pageInfo.GetCardItemList().Count - 1; i++)
		{
			if (_pageInfo.GetCardItemList()[i].cardID == prevCardId)
			{
				return _pageInfo.GetCardItemList()[i + 1];
			}
		}

		return null;
	}

	private uint _moreCardToken;
	/// <summary>
	/// Hidden items drop the reply. Error 11 asks the scroll view to reload the nav list; any other
	/// error resets this item and loads again.
	/// </summary>
	private void OnAddMoreFinish(uint token, int errorCode) {
		if (_moreCardToken == token) {	
			if (_nodeType == NodeType.Hide) {
				return;
			}
			if (errorCode != 0) {
				if (errorCode == 11) {
					ReloadNavListData ();
				} else {
					ReloadPage ();
				}
				return;
			}

			int cardId;
			int startIndex;
			int size;
			// The request parameters are recomputed from the current pageDataList instead of being
			// kept from LoadMoreData.
			bool isEnd = GetNextCardInfo(out cardId, out startIndex, out size);
			if (isEnd) {
				TriggerEnd();
				ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
				return;
			}
			List<PsSquare> squares = ProxyServer.Inst.GetCardSquare (cardId, startIndex, size);
			// An empty result at offset 0 means the card has no content, so it is removed from the
			// page card list. LoadMoreData then moves on to the next card. At a later offset, the
			// last page is closed, since the card has nothing more to give.
			if (squares == null || squares.Count == 0) {
				// 此card无内容，锁定数据
				if (pageDataList.Count > 0) {
					if (startIndex == 0) {
						RemoveCard (cardId);
					} else {
						pageDataList[pageDataList.Count - 1]._isEndOfCard = true;
					}
				} else {
					if (startIndex == 0) {
						RemoveCard (cardId);
					}
				}
				LoadMoreData();
				return;
			}
			// Both branches rebuild pages from the cached counts, prepare sport tags and stop the
			// loading animation.
			if (squares.Count < size) {
				OnPageCountDown ();
				OnCardContentLoaded(cardId, squares);
				ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
			} else {
				OnPageCountDown ();
				OnCardContentLoaded(cardId, squares);
				ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
			}
			TriggerEnd ();
		}
	}

	/// <summary>
	/// For sport-layout cards, registers a tag with each square's league type and picture.
	/// </summary>
	private void OnCardContentLoaded(int cardId, List<PsSquare> data) {
		PsCard card = ProxyServer.Inst.GetNavCard(cardId);
		if (card.DataLayout() == dataLayoutType.Sport) {
			foreach (PsSquare item in data) {
				SportItem sport = item.RealContentItem() as SportItem;
				SportTagInfo tag = new SportTagInfo(sport.leagueType, null, sport.pic);
				SportImageLoader.Instance.SetSportTag(tag, 0);
			}
		}
	}

	/// <summary>
	/// Removes only the first card with that id from the page's card list.
	/// </summary>
	private void RemoveCard(int cardId) {
		for (int i = 0; i < _pageInfo.GetCardItemList().Count; i++) {
			if (_pageInfo.GetCardItemList () [i].cardID == cardId) {
				_pageInfo.GetCardItemList ().RemoveAt (i);
				DordatorLog.LogError("selectfilm", "remove invalid card : " + cardId, false);
				break;
			}
		}
	}

	/// <summary>
	/// Set from outside; in this class it only gates the timer refresh.
	/// </summary>
	public bool visiable = false;

	//swiperPage 详细内容资源自动加载结束
	private void TriggerEnd() {
		// Falls back to the slide view's shown item when no panel is known yet. Details and swipe
		// input are enabled only for Main.
		if (swiperPage == null) {
			swiperPage = _slideView.GetShowItem () as SwiperPageItem;
		}
		swiperPage.ShowDetail(_nodeType == NodeType.Main);
		_slideView.IsEnabled = (_nodeType == NodeType.Main);

		if (_onLoadDataFinish != null) {
			_onLoadDataFinish.Invoke ();
		} else {
			ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
		}
	}

	//设置N屏 显示哪个pagedata
	public void SetScrollData(PsPage pageData, NodeType nType) {
		// A null page asks for a nav list reload. Hide clears the panel, shows the loader and
		// forgets the page. The same unchanged page shows its cached card at once, else
		// re-requests; a new or changed page clears all pages and requests.
		if (pageData == null) {
			ReloadNavListData ();
			return;
		}
		if (nType == NodeType.Hide) {
			InitViewStatus (nType, false);
			_loadingGameObject.SetActive (true);
			swiperPage.ResetPageItem ();
			TriggerEnd ();
			_pageId = 0;
			_pageInfo = null;
			return;
		}

		if (_pageId == pageData.Id () && !pageData.changed) {
			_pageInfo = pageData;
			_pageId = _pageInfo.Id();

			PsCard card = null;
			// curIndex is kept per page id, so returning to a page resumes at its last index when
			// that card is still cached.
			if (curIndex < pageDataList.Count) {
				card = ProxyServer.Inst.GetNavCard(pageDataList[curIndex].cardInfo.cardID);
			}
			if (card == null) {
				_pageInfo = pageData;
				_pageId = _pageInfo.Id();
				if (_slideView != null) {
					_slideView.CurIndex = (uint)curIndex;
				}

				InitViewStatus (nType, false);

				// 异常流程
				swiperPage.ResetPageItem ();
				GetPageInfo();
				
				
			}
			else {
				InitViewStatus (nType, false);
				// The existing panel is shown before the cached squares are read for statistics
				// and titles.
				TriggerEnd();
				// 先展示数据
				List<PsSquare> result =
						ProxyServer.Inst.GetCardSquare (pageDataList[curIndex].cardInfo.cardID,
							pageDataList[curIndex].startIndex,
							pageDataList[curIndex].contentNum);

				if (_nodeType == NodeType.Main) {
					YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ShowModuleBlock(pageDataList[curIndex].cardInfo);
					YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ShowModuleBlockWithContent(result, pageDataList[curIndex].startIndex); 
				}
				SendRefreshTitleMsg();
			}
		} else {
			_pageInfo = pageData;
			_pageId = _pageInfo.Id();
			if (_slideView != null) {
				// curIndex now reads the value stored for the new _pageId, so the slide view is
				// positioned before the data arrive.
				_slideView.CurIndex = (uint)curIndex;
			}

			InitViewStatus (nType, false);

			swiperPage.ResetPageItem ();
			pageDataList.Clear();
			GetPageInfo();
		}
	}

	/// <summary>
	/// Sets up an empty slot: fades to 0, clears the panel and forgets the page, so curIndex then
	/// reads the value under key "0".
	/// </summary>
	public void SetScrollData(NodeType nType, bool loading = true) {			
		InitViewStatus (nType, true);

		if (loading) {
			_loadingGameObject.SetActive (true);
		} else {
			_loadingGameObject.SetActive (false);
		}

		swiperPage.ResetPageItem ();
		TriggerEnd ();
		_pageId = 0;
		_pageInfo = null;
	}

	private uint _pageToken;
	/// <summary>
	/// Each call issues a new token, superseding any earlier page request; _pageInfo must be
	/// non-null. The last argument is IsNewPlayer as 0 or 1.
	/// </summary>
	private void GetPageInfo() {
		_pageToken = ProxyServer.Inst.GetToken ();
		_loadingGameObject.SetActive (true);
		ProxyServer.Inst.PrepareNavPage (_pageToken, OnGetPageDataDown, _pageInfo.Id(), Convert.ToInt32(VRServiceManager.GetSystemInfoService().IsNewPlayer()));
	}

	/// <summary>
	/// On success the page is reread from ProxyServer; a changed page clears local state via Reset
	/// before pages are rebuilt.
	/// </summary>
	private void OnGetPageDataDown(uint token, int errorCode) {
		if (_pageToken == token) {			
			if (errorCode == 0) {
				_pageInfo = ProxyServer.Inst.GetNavPage(_pageInfo.Id());
				if (_pageInfo != null && _pageInfo.changed) {
					Reset ();
				}
				if (_pageInfo != null && _pageInfo.GetCardItemList() != null) {					
					OnPageCountDown();
				} else {
					ReloadNavListData ();
				}
			} else {
				ReloadNavListData ();
			}
		}
	}

	/// <summary>
	/// Asks the ScrollView to refresh the whole main page; used whenever page data is missing or
	/// failed.
	/// </summary>
	private void ReloadNavListData() {
		UIMessageData message = new UIMessageData(MessageKey.RefreshMainPage, null);
		YKViewManager.GetInstance().SendMessageToView(YKViewType.ScrollView, message);
	}

	/// <summary>
	/// LoadMoreData then starts again from the first card, because Reset emptied pageDataList.
	/// </summary>
	private void ReloadPage() {
		Reset ();
		if (YKViewManager.GetInstance().GetYKView(YKViewType.BiDislikeGuide).ViewStatus == ViewStatus.Show) {
			YKViewManager.GetInstance().HideView(YKViewType.BiDislikeGuide);
		}

		LoadMoreData ();
	}

	/// <summary>
	/// Cards with no cached data or zero squares stay out of numDict. Cards rejected by
	/// ShowModuleType are collected and removed after the loop, so indices do not shift while
	/// iterating. Valid server card names replace item names.
	/// </summary>
	private void OnPageCountDown() {
		 Dictionary<int, int> numDict = new Dictionary<int, int>();

		int serverSquareCount = 0;
        List<ValleTra.DordatorVideo.CardItem> rmove_Card = new List<ValleTra.DordatorVideo.CardItem>();
		for (int i = 0; i < _pageInfo.GetCardItemList().Count; i++) {			
			PsCard card = ProxyServer.Inst.GetNavCard (_pageInfo.GetCardItemList () [i].cardID);
			if (card != null) {
				serverSquareCount = card.SquareCount ();
				if (serverSquareCount > 0) {
					ValleTra.DordatorVideo.CardItem item = _pageInfo.GetCardItemList() [i];
                    if (item != null)
                    {
                        if (!WidgetModuleUtils.ShowModuleType(item.cardID))
                        {
                            rmove_Card.Add(item);
                        }
                        if (ValleTra.StringUtil.IsValid(card.CardName()))
                        {
                            item.name = card.CardName();
                        }

                        // Dictionary.Add throws if the same card id appears twice in the list.
                        numDict.Add(item.cardID, serverSquareCount);

                    }
                    
				}
			}
		}
        _pageInfo.GetCardItemList().RemoveAll(it=> { return rmove_Card.Contains(it); });

        OnNetDataDown (numDict);
	}

	/// <summary>
	/// Without a page, asks for a nav list reload; otherwise re-requests the page, whose success
	/// rebuilds the pages.
	/// </summary>
	private void CacheChecking() {
		if (_pageInfo == null) {
			ReloadNavListData ();
			return;
		}
		GetPageInfo ();		
	}

	/// <summary>
	/// Sets the type, moves the item in its parent's order and fades over 0.2 seconds to 0 when
	/// empty or to the type's alpha.
	/// </summary>
	private void InitViewStatus(NodeType type, bool is_Empty = false) {
		_nodeType = type;
		this.transform.SetSiblingIndex (GetSiblingIndex ());
		if (is_Empty) {
			_canvasGroup.DOFade (0, 0.2f);
		} else {
			_canvasGroup.DOFade (GetAlphaByType (), 0.2f);
		}
	}

	/// <summary>
	/// Main gives 5, Second gives 3 - 1 = 2 and Hide gives 3 - 2 = 1, so Main draws last among
	/// siblings.
	/// </summary>
	private int GetSiblingIndex() {	
		if (_nodeType == NodeType.Main) {
			return 5;
		} else {
			return 3 - (int)_nodeType;
		}
	}

	/// <summary>
	/// Runs on an Update event action. Whether the last page was selected is read before the
	/// rebuild: out of range resets curIndex to 0, the last-page case only refreshes the scroll
	/// value (which may load more), otherwise the current page is refilled.
	/// </summary>
	private void OnNetDataDown(Dictionary<int, int> numDict) {		
		VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (obj) => {
			bool isLastItemSelected = curIndex == pageDataList.Count - 1;
			FitServerData(numDict);
			InitScrollBar();

			if (curIndex > pageDataList.Count - 1) {
				curIndex = 0;
				RefreshScrollValue ();
				return;
			}

			// Has Loaded More Data.
			if (isLastItemSelected) {
				RefreshScrollValue();
				return;
			}

			YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ShowModuleBlock(pageDataList[curIndex].cardInfo);
			// Effect On data update.
			SetCard2PageItem (swiperPage, pageDataList [curIndex], RefreshPageView);
			_currentData = pageDataList[curIndex];

			SendRefreshTitleMsg();
			RefreshScrollValue ();
		}, true);
	}

	/// <summary>
	/// A null result means the squares are not cached, so the item reloads. Since FitServerData
	/// creates new data objects, a rebuilt page is filled again even on the same panel.
	/// </summary>
	private void SetCard2PageItem(SwiperPageItem page, SwiperPageData data, SwiperPageItem.OnLoadFinish callBack) {
		
		List<PsSquare> result =
			ProxyServer.Inst.GetCardSquare (data.cardInfo.cardID, data.startIndex, data.contentNum);

		if (result == null) {
			ReloadPage ();
		}
		else {
			// 防止重复填充数据
			if (mRecordPage == page && mRecordData == data) {
				return;
			}
			mRecordPage = page;
			mRecordData = data;
			RebuildData (result, data);
			data.squareInfoList.Clear ();
			data.squareInfoList.AddRange (result);
			_loadingGameObject.SetActive (false);
			page.InitData (data, callBack);
			if (_nodeType == NodeType.Main) {					
				YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ShowModuleBlockWithContent(result, pageDataList[curIndex].startIndex);
			}
		}
	}

	/// <summary>
	/// Sport layouts get an entrance square at the front and are trimmed to the module's item
	/// count. Example: count 6 and 6 squares become 7, trimmed back to 6 by dropping the last.
	/// </summary>
	private void RebuildData(List<PsSquare> result, SwiperPageData data)
	{
		if (data.cardInfo.dataLayout == (int)dataLayoutType.Sport)
		{
			PsCard card = ProxyServer.Inst.GetNavCard(data.cardInfo.cardID);
			result.Insert(0, SportSquareEntrance.Create(card.Id(), card.SportTagId(), card.EntrancePic()));

			int itemNum = WidgetModuleUtils.GetItemNum(data.moduleId);
			if (result.Count > itemNum)
			{
				result.RemoveRange(itemNum, result.Count - itemNum);
			}
		}
	}

	private void RefreshPageView() {
		swiperPage.SetColliderEnable(_nodeType == NodeType.Main);
	}

	/// <summary>
	/// Pages follow card order and stop at the first card missing from numDict. Page and FixedList
	/// cards give one page of min(item count, squares), closing the card. List cards split into
	/// ceil(n / max) pages: 10 squares at 4 per page give starts 0, 4, 8 with counts 4, 4, 2.
	/// </summary>
	private void FitServerData(Dictionary<int, int> numDict) {
		pageDataList.Clear ();
		for (int i = 0; i < _pageInfo.GetCardItemList().Count; i++) {
			ValleTra.DordatorVideo.CardItem cardItem = _pageInfo.GetCardItemList() [i];
			int module = cardItem.module;
			ModuleType type = WidgetModuleUtils.GetModuleType (module);
			if (!numDict.ContainsKey (cardItem.cardID)) {
				break;
			}			
			if (type == ModuleType.Page) {
				// page类型
				SwiperPageData data = new SwiperPageData ();
				data.moduleId = cardItem.module;
				data.cardInfo = cardItem;
				data.squareInfoList = new List<PsSquare> ();
				int squareCount = numDict [cardItem.cardID];
				data.contentNum = Mathf.Min(WidgetModuleUtils.GetItemNum (module), squareCount);
				data.startIndex = 0;
				data._type = type;
				data._isEndOfCard = true;
				pageDataList.Add (data);
			} else if (type == ModuleType.FixedList) {
				// "固定容器类型";
				SwiperPageData data = new SwiperPageData ();
				data.moduleId = cardItem.module;
				data.cardInfo = cardItem;
				data.squareInfoList = new List<PsSquare> ();
				int squareCount = numDict [cardItem.cardID];
				data.contentNum = Mathf.Min(WidgetModuleUtils.GetItemNum (module), squareCount);
				data.startIndex = 0;
				data._type = type;
				data._isEndOfCard = true;
				pageDataList.Add (data);
			} else if (type == ModuleType.List) {
				// list类型
				int destSquareNum = numDict [cardItem.cardID];
				int everyItemMax = WidgetModuleUtils.GetItemNum (module);
				int totalNum = Mathf.CeilToInt ((float)destSquareNum / (float)everyItemMax);
				int lastItemNum = destSquareNum % everyItemMax;
				for (int j = 0; j < totalNum; j++) {
					SwiperPageData data = new SwiperPageData ();
					data._isEndOfCard = false;
					data.moduleId = cardItem.module;
					data.cardInfo = cardItem;
                    data.squareInfoList = new List<PsSquare> ();

					if (j == totalNum - 1 && lastItemNum > 0) {
						data.contentNum = lastItemNum;
					} else {
						data.contentNum = everyItemMax;
					}

					data.startIndex = j * everyItemMax;
					data._type = type;

					PsCard navCard = ProxyServer.Inst.GetNavCard (cardItem.cardID);
					// While not all server squares are cached, no page of this card is closed, so
					// GetNextCardInfo continues the same card.
					if (navCard.ServerSquareCount () == navCard.SquareCount ()) {
						if (data.startIndex + data.contentNum == navCard.ServerSquareCount ()) {
							data._isEndOfCard = true;
						} 
					}

					pageDataList.Add (data);
				}
			} else {
				DordatorLog.LogError("UNITY", " FitServerData None ModuleType moduleId" + module, false);
			}
		}
	}

	/// <summary>
	/// Resets the bar to position 0; it is visible only for Main.
	/// </summary>
	private void InitScrollBar() {
		if (_swiperView == null || _swiperView._scrollBar == null) {
			DordatorLog.LogError ("UNITY", "InitScrollBar fatal Error.", false);
			return;
		}
		_swiperView._scrollBar.maxValue = Mathf.Max(pageDataList.Count - 1, 0);
		_swiperView._scrollBar.scrollValue = 0;
		_swiperView._scrollBar.gameObject.SetActive ((_nodeType == NodeType.Main));
	}

	/// <summary>
	/// For another card, FindIndex removes only that card's first page.
	/// </summary>
	public void Dislike(TitleModuleBiInfo info) {
		if (_currentData == null) {
			return;
		}
		if (_currentData.cardInfo.cardID == info.CardId) {
			DislikeCurrentCard (info);
		} else {
			int index = pageDataList.FindIndex (item => item.cardInfo.cardID == info.CardId);
			if (index >= 0) {
				DislikeOtherCard (info, index);
			}
		}
	}

	/// <summary>
	/// The dislike request uses a fresh token and a null callback. After removing the current page
	/// and the card, curIndex steps back if past the end; with no pages left the page is
	/// re-requested.
	/// </summary>
	private void DislikeCurrentCard(TitleModuleBiInfo info) {
		ProxyServer.Inst.RequestBiDislike (ProxyServer.Inst.GetToken (), null, info.Area, info.CardId,
			info.EntityIds, info.ThemeId);
		swiperPage.ShowFadeEffect ();
		pageDataList.RemoveAt (curIndex);
		RemoveCard (info.CardId);
		InitScrollBar ();

		if (curIndex > pageDataList.Count - 1) {
			curIndex--;
			if (curIndex < 0) {
				GetPageInfo ();
				return;
			}
		}
        _slideView.CurIndex = (uint)curIndex;

		YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ShowModuleBlock(pageDataList[curIndex].cardInfo);

		SetCard2PageItem (swiperPage, pageDataList [curIndex], RefreshPageView);
		_currentData = pageDataList[curIndex];

		SendRefreshTitleMsg ();
		RefreshScrollValue ();
	}

	/// <summary>
	/// Removing a page at or before curIndex shifts the current page down by one, so curIndex
	/// follows it. Example: curIndex 3, removing index 1 gives 2.
	/// </summary>
	private void DislikeOtherCard(TitleModuleBiInfo info, int index) {		
		pageDataList.RemoveAt (index);
		RemoveCard (info.CardId);
		InitScrollBar ();

		if (index <= curIndex) {
			curIndex--;
			_slideView.CurIndex = (uint)curIndex;
		}
		RefreshScrollValue ();
	}

	/// <summary>
	/// curIndex is zeroed while _pageId still holds the old page, so that page's stored position is
	/// cleared before _pageId becomes 0. The scroll bar stays visible only if a page was set and
	/// the item is Main.
	/// </summary>
	public void Reset(bool loading = true) {
		if (loading) {
			_loadingGameObject.SetActive (true);
		} else {
			_loadingGameObject.SetActive (false);
		}

		if (pageDataList != null && pageDataList.Count > 0) {
			pageDataList.Clear ();
		}
		curIndex = 0;		
		if (_slideView != null) {
			_slideView.CurIndex = (uint)curIndex;
		}
		_currentData = null;
		if (swiperPage != null) {
			swiperPage.ResetPageItem ();
		}
		if (_canvasGroup != null) {
			_canvasGroup.alpha = GetAlphaByType();
		}
		if (_swiperView != null && _swiperView._scrollBar != null) {
			_swiperView._scrollBar.gameObject.SetActive (_pageId > 0 && _nodeType == NodeType.Main);
		}
		_pageId = 0;		
	}

	/// <summary>
	/// Shows the scroll bar only when a page is assigned.
	/// </summary>
	public void OnMain() {
		_swiperView._scrollBar.gameObject.SetActive (_pageId > 0);
	}
    
	/// <summary>
	/// OnMoveEnd re-enables colliders for Main only; the scroll bar is shown again by OnMain.
	/// </summary>
	public void OnMoveStart() {
		swiperPage.SetColliderEnable (false);
		if (_swiperView != null && _swiperView._scrollBar != null) {
			_swiperView._scrollBar.gameObject.SetActive (false);
		}		
	}

	public void OnMoveEnd() {
		if (_nodeType == NodeType.Main) {
			RefreshPageView ();
		}
	}

    /// <summary>
    /// The last panel and data pair filled, used by SetCard2PageItem to skip a repeated fill.
    /// </summary>
    private SwiperPageItem mRecordPage;
    private SwiperPageData mRecordData;

    /// <summary>
    /// Set in InitItem.
    /// </summary>
    public Transform _transform;
}
