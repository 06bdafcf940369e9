/*
 * Shows content pages in a vertical swipe view, taking their data from one of three sources set by
 * the shown square. When the square is null, the source is the card in _cardInfo, as plain items
 * or as a feed. When its type is BoDan, the source is a playlist, and when it is KuaiSuRuKou, the
 * cards of an entrance page. OnShow stores the view data and calls InitView. TryShowView renders
 * the current page once a later page is built or the data has ended, and otherwise requests more.
 * Each reply rebuilds the whole page list from the proxy cache through FitData and calls
 * TryShowView again.
 */
using System;
using System.Collections.Generic;
using static ValleTra.DordatorVideo;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;

namespace ValleTra.YKUI
{
	public class SecondSwiperView : YKBaseView
	{
		private SecondSwiperMonoBehaviour _swiperView;
		private SlideView _slideView;
		private YKSecondSelectFilmPageData _secondSwiperModel;
		/// <summary>
		/// One entry per swipe page, in display order. Every Fit method clears and rebuilds it from
		/// the proxy cache, and OnHide and OnKill empty it, so the next show loads from the start.
		/// </summary>
		private List<SwiperSecondData> _pageDataList = new List<SwiperSecondData>();
		private SecondSwiperPageItem _swiperPage;
		/// <summary>
		/// Index into _pageDataList of the page being shown. OnShow, OnPreScroll and the empty and
		/// out-of-cache paths keep it in step with the slide view's CurIndex.
		/// </summary>
		private int _curIndex;
		/// <summary>
		/// Static, so the block string from the last OnShow is shared by every instance.
		/// </summary>
		public static string _blockStr;
		private YKSelectFilmSecondPage _page;
		/// <summary>
		/// Set once nothing more can be requested; it makes the data checks return true, so
		/// TryShowView renders instead of loading.
		/// </summary>
		private bool _isEndOfData;
		/// <summary>
		/// Entrance page stored by OnEntranceInfo; the entrance methods read its card list and need
		/// it set first.
		/// </summary>
		private PsPage _entrancePage;
		private DordatorVideo.CardItem _cardInfo;
		private object secondParam;
		/// <summary>
		/// Token of the latest card or feed request; OnAddMoreFinish drops any reply carrying
		/// another token.
		/// </summary>
		private uint _cardToken;
		private int _startIndex;
		private int _getCount;
		/// <summary>
		/// Chosen on each card request: true when secondParam is a TitleModuleBiInfo, which selects
		/// the feed request and FitFeedCardData.
		/// </summary>
		private bool feedData;
		private string apiCardId = string.Empty;
		/// <summary>
		/// Square being shown. Null selects the card mode built from _cardInfo; otherwise its
		/// squareType picks the topic or entrance mode.
		/// </summary>
		private SquareInterface _squareData;
		/// <summary>
		/// Module id of the playlist pages and of the placeholder page built by AddDefaultData.
		/// </summary>
		private const int _topicModuleId = 10002;

		public SecondSwiperView()
		{
		}

		public override void OnCreate()
		{
			this._page = YKPageManager.GetInstance().GetYKPage<YKSelectFilmSecondPage>(YKPageType.SecondPage);
			IYKData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.SecondPage);
			this._secondSwiperModel = (pageData as YKSecondSelectFilmPageData);
			this._swiperView = this.viewGameobject.GetComponent<SecondSwiperMonoBehaviour>();
			this._slideView = this._swiperView._slideView;
			this._slideView.MoveFactor = 28f;
			this._slideView.FadeOutAlpha = 0f;
			this._slideView.OnPreScrollCB += this.OnPreScroll;
			this._slideView.OnScrollCB += this.OnScrollOver;
			this._slideView.IsEnabled = true;
			this._slideView.SupportDir = SlideDirection.Vertical;
			// Both counts return the number of pages built so far, so the total the slide view
			// sees grows as each load is fitted.
			this._slideView.GetCount = this.GetTotalCount;
			this._slideView.GetCountLoaded = this.GetTotalCount;
			this._slideView._onSwiper = new SlideView.OnSwiperDelegate(this.OnSwiper);
			this._swiperView._closeButton.SetOnSelected(null, new MenuButton.HandleCallBack(this.OnSelectedClose));
			this._swiperView._scrollBar.onDownClick = new YKScrollBar.OnButtonClick(this.OnScrollBarClickDown);
			this._swiperView._scrollBar.onUpClick = new YKScrollBar.OnButtonClick(this.OnScrollBarClickUp);
			this._swiperView._scrollBar.onScrollValueChange = new YKScrollBar.OnValueChage(this.OnScrollValueChange);
		}

		/// <summary>
		/// Only records statistics. An UP swipe is paired with pageDown and DOWN with pageUp, the
		/// same pairing the scroll bar buttons use below.
		/// </summary>
		private void OnSwiper(VRInput.SwipeDirection direction)
		{
			if (direction == VRInput.SwipeDirection.UP)
			{
				YKStatisticMgr.GetInstance().GetSecondPageStatistic().OnFunctionClick("pageDown");
			}
			else if (direction == VRInput.SwipeDirection.DOWN)
			{
				YKStatisticMgr.GetInstance().GetSecondPageStatistic().OnFunctionClick("pageUp");
			}
		}

		private void OnScrollBarClickDown()
		{
			YKStatisticMgr.GetInstance().GetSecondPageStatistic().OnFunctionClick("pageDown_click");
			this._slideView.MoveByButtonQuick(VRInput.SwipeDirection.UP);
		}

		private void OnScrollBarClickUp()
		{
			YKStatisticMgr.GetInstance().GetSecondPageStatistic().OnFunctionClick("pageUp_click");
			this._slideView.MoveByButtonQuick(VRInput.SwipeDirection.DOWN);
		}

		private void OnScrollValueChange(int value)
		{
			if (this._slideView.CurIndex == value)
			{
				return;
			}
			YKStatisticMgr.GetInstance().GetSecondPageStatistic().OnFunctionClick("scroll");
			// The slide view is placed one page short of the target and then moved a single step,
			// so a jump of any length animates as one move. Example: at page 1, a value of 4 sets
			// CurIndex to 3 and then moves one step UP; at page 3, a value of 0 sets CurIndex to 1
			// and moves one step DOWN.
			if (this._slideView.CurIndex < value)
			{
				this._slideView.CurIndex = (uint)(value - 1);
				this._slideView.MoveByButtonQuick(VRInput.SwipeDirection.UP);
			}
			else
			{
				this._slideView.CurIndex = (uint)(value + 1);
				this._slideView.MoveByButtonQuick(VRInput.SwipeDirection.DOWN);
			}
		}

		private void OnSelectedClose(object param)
		{
			YKStatisticMgr.GetInstance().GetSecondPageStatistic().OnFunctionClick("back");
			this.SwitchToPreviousPage();
		}

		private uint GetTotalCount()
		{
			return (uint)this._pageDataList.Count;
		}

		/// <summary>
		/// Runs before the slide view scrolls to panel. The previous item is hidden unless it is
		/// the same panel, the new one becomes _swiperPage, and the start index becomes the current
		/// page. TryShowView then either renders that page or first loads more, so the page after
		/// it exists before it is reached.
		/// </summary>
		private void OnPreScroll(SlideView.SlidePanel panel, uint startIndex)
		{
			if (this._swiperPage != null && this._swiperPage != panel)
			{
				this._swiperPage.SetVisible(false);
			}
			this._swiperPage = (panel as SecondSwiperPageItem);
			this._swiperPage.SetVisible(true);
			this._curIndex = (int)startIndex;
			this.TryShowView();
		}

		/// <summary>
		/// Re-enables input on the page once the scroll ends; InitView also enables it at show
		/// time.
		/// </summary>
		protected void OnScrollOver(SlideView.SlidePanel panel, uint startIndex)
		{
			this._swiperPage.SetColliderEnable(true);
		}

		private void SendRefreshTitleMsg()
		{
			// Card and BoDan modes keep the main title set in InitView and show no subtitle; only
			// the entrance mode goes on to pick titles per page.
			if (this._squareData == null)
			{
				this._swiperView._secondText.text = string.Empty;
				this._swiperView.secondTitleVisiable = false;
				return;
			}
			if (this._squareData.squareType == PsSquareType.BoDan)
			{
				this._swiperView._secondText.text = string.Empty;
				this._swiperView.secondTitleVisiable = false;
				return;
			}
			string title;
			string subtitle;
			string defaultTitle = (this._squareData == null) ? this._cardInfo.name : this._squareData.Name();
			string cardName = this._pageDataList[this._curIndex].cardName;
			// With a single entrance card, the page's card name replaces the square name as the
			// main title, falling back to the square name when invalid. With several cards, the
			// square name stays the title and each page's card name becomes the subtitle.
			if (this._entrancePage.GetCardItemList().Count == 1)
			{
				if (StringUtil.IsValid(cardName))
				{
					title = cardName;
				}
				else
				{
					title = defaultTitle;
				}
				subtitle = string.Empty;
			}
			else
			{
				title = defaultTitle;
				subtitle = cardName;
			}
			this.BindTitle(title, subtitle);
		}

		/// <summary>
		/// An empty or null subtitle hides the second title line instead of showing blank text.
		/// </summary>
		private void BindTitle(string title, string subtitle)
		{
			this._swiperView.mainTitle = title;
			if (string.IsNullOrEmpty(subtitle))
			{
				this._swiperView._secondText.text = string.Empty;
				this._swiperView.secondTitleVisiable = false;
			}
			else
			{
				this._swiperView._secondText.text = subtitle;
				this._swiperView.secondTitleVisiable = true;
			}
		}

		private void InitScrollBar()
		{
			this._swiperView._scrollBar.gameObject.SetActive(true);
			// The bar spans page indexes 0 to Count - 1, so with 5 pages it runs 0 to 4.
			// TryShowView calls RefreshScrollValue right after to move it from 0 to the current
			// page.
			this._swiperView._scrollBar.maxValue = this._pageDataList.Count - 1;
			this._swiperView._scrollBar.scrollValue = 0;
		}

		private void RefreshScrollValue()
		{
			this._swiperView._scrollBar.scrollValue = this._curIndex;
		}

		/// <summary>
		/// Removes the views of every page item before clearing the data, then lets the base class
		/// finish the kill.
		/// </summary>
		public override void OnKill()
		{
			for (int i = 0; i < this._swiperView.pageItems.Length; i++)
			{
				this._swiperView.pageItems[i].RemoveOldView();
			}
			this._pageDataList.Clear();
			this._isEndOfData = false;
			base.OnKill();
		}

		public int GetNowSelectIndex()
		{
			return this._curIndex;
		}

		public override void OnShow(ViewData vdata)
		{
			this.viewGameobject.SetActive(true);
			// The shown slide item must be taken before InitView, which enables its collider and
			// later fills it through TryShowView.
			this._swiperPage = (this._slideView.GetShowItem() as SecondSwiperPageItem);
			SecondViewData secondViewData = (SecondViewData)vdata.content;
			this._curIndex = secondViewData.index;
			this._squareData = secondViewData.data;
			SecondSwiperView._blockStr = secondViewData.block;
			this._cardInfo = secondViewData.extraCard;
			this.secondParam = secondViewData.secondParam;
			// Aligns the slide view with the index passed in the view data before any data is
			// loaded.
			this._slideView.CurIndex = (uint)this._curIndex;
			YKStatisticMgr.GetInstance().GetSecondPageStatistic().ShowRpage();
			this.InitView();
			// Paired with the unregister call in OnHide; the new delegate there has the same
			// target and method, so it compares equal to this one.
			VRServiceManager.GetMessageService().RegisterMessageReceiver("HandleJoystickCancel", new MessageService.MessageReceiver(this.OnGlobalCancel));
		}

		public override void OnHide()
		{
			this.viewGameobject.SetActive(false);
			VRServiceManager.GetMessageService().UnregisterMessageReceiver("HandleJoystickCancel", new MessageService.MessageReceiver(this.OnGlobalCancel));
			// Clearing the pages and the end flag means a later show, or ReloadData after an
			// error, rebuilds everything from the first page.
			this._pageDataList.Clear();
			this._isEndOfData = false;
		}

		/// <summary>
		/// Only records a back statistic, and does nothing while the current page has a pop-up view
		/// open.
		/// </summary>
		protected void OnGlobalCancel(object obj)
		{
			if (YKPageManager.GetInstance().GetCurrentBasePage().HasViewPop())
			{
				return;
			}
			YKStatisticMgr.GetInstance().GetSecondPageStatistic().OnFunctionClick("control_back");
		}

		public override void OnInactive()
		{
			// Turns colliders under the view off while it is inactive; OnActive turns them back
			// on.
			UnityEngine.Util.SetCollider(this.viewGameobject, false, false);
		}

		public override void OnActive()
		{
			UnityEngine.Util.SetCollider(this.viewGameobject, true, false);
		}

		public override void OnMessage(UIMessageData messageData)
		{
			if (messageData.messageKey == MessageKey.OnPlayNext && this.ViewStatus == ViewStatus.Show)
			{
				YKStatisticMgr.GetInstance().GetSecondPageStatistic().OnSystemShutDown();
			}
		}

		/// <summary>
		/// Used when the data has ended with no pages. A placeholder page keeps index 0 valid for
		/// TryShowView, and a toast message is shown.
		/// </summary>
		private void ShowEmptyView()
		{
			this.AddDefaultData();
			new Toast(YKPageType.None).Show("页面内容已下线，换个选择吧", false, ToastStyleEnum.Normal);
			this._curIndex = 0;
		}

		private void AddDefaultData()
		{
			this._pageDataList.Clear();
			int moduleId = 10002;
			ModuleType moduleType = WidgetModuleUtils.GetModuleType(moduleId);
			int itemNum = WidgetModuleUtils.GetItemNum(moduleId);
			SwiperSecondData swiperSecondData = new SwiperSecondData();
			swiperSecondData.moduleId = moduleId;
			swiperSecondData.contentNum = 0;
			swiperSecondData.startIndex = 0;
			swiperSecondData.squareInfoList = new List<SquareInterface>();
			// The placeholder carries no items; its topicQpId comes from the square when present,
			// otherwise from the card id.
			swiperSecondData.topicQpId = (ulong)((this._squareData == null) ? this._cardInfo.cardID : this._squareData.QipuId());
			swiperSecondData._type = moduleType;
			swiperSecondData._pageType = SecondPageType.TopicType;
			this._pageDataList.Add(swiperSecondData);
			this._curIndex = 0;
		}

		/// <summary>
		/// Retry callback of the common error view: closes that view and runs InitView again, which
		/// starts from the first page because the error path already cleared the list.
		/// </summary>
		private void ReloadData()
		{
			ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
			this.HideView(YKViewType.CommonErrorView);
			this.InitView();
		}

		private void InitView()
		{
			this.viewGameobject.SetActive(true);
			this._swiperView.secondTitleVisiable = false;
			ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
			string mainTitle = (this._squareData == null) ? this._cardInfo.name : this._squareData.Name();
			this._swiperPage.SetColliderEnable(true);
			// Card and BoDan modes can start loading at once. Any other square type first needs
			// its entrance page, and TryShowView runs only after OnEntranceInfo stores it.
			if (this._squareData == null)
			{
				this._swiperView.mainTitle = mainTitle;
				this.TryShowView();
			}
			else if (this._squareData.squareType == PsSquareType.BoDan)
			{
				this._swiperView.mainTitle = mainTitle;
				this.TryShowView();
			}
			else
			{
				this.GetEntranceInfo();
			}
		}

		private void TryShowView()
		{
			// Enough means the data has ended or a page after the current one is built. Example:
			// with pages 0 to 2 built, index 1 renders at once, while index 2 requests more first.
			if (this.CheckDataEnough())
			{
				// With an empty list, this is reached through the end flag; the placeholder page
				// lets the indexing below find an entry at 0.
				if (this._pageDataList.Count == 0)
				{
					this.ShowEmptyView();
				}
				this.InitScrollBar();
				this.RefreshScrollValue();
				YKStatisticMgr.GetInstance().GetSecondPageStatistic().ShowModuleBlockWithContent(this._pageDataList[this._curIndex].squareInfoList, this._pageDataList[this._curIndex].startIndex);
				this._swiperPage.InitData(this._pageDataList[this._curIndex]);
				this.SendRefreshTitleMsg();
			}
			else
			{
				// Each loader's callback rebuilds the list and calls back here, so loading repeats
				// until a following page exists, the end flag is set, or a request fails.
				this.LoadMoreData();
			}
		}

		private bool CheckDataEnough()
		{
			if (this._squareData == null)
			{
				return this.CheckMoreDataEnough();
			}
			if (this._squareData.squareType == PsSquareType.BoDan)
			{
				return this.CheckTopicDataEnough();
			}
			return this.CheckEntranceDataEnough();
		}

		/// <summary>
		/// Rebuilds _pageDataList from the cache for the current mode; a square type other than
		/// KuaiSuRuKou or BoDan leaves it as it is.
		/// </summary>
		private void FitData()
		{
			if (this._squareData == null)
			{
				this.FitMoreCardData();
			}
			else if (this._squareData.squareType == PsSquareType.KuaiSuRuKou)
			{
				this.FitEntranceData();
			}
			else if (this._squareData.squareType == PsSquareType.BoDan)
			{
				this.FitTopicData();
			}
		}

		/// <summary>
		/// Starts the next request for the current mode; the callbacks fit the cached data and call
		/// TryShowView again.
		/// </summary>
		private void LoadMoreData()
		{
			if (this._squareData == null)
			{
				this.LoadMoreCardData();
			}
			else if (this._squareData.squareType == PsSquareType.BoDan)
			{
				this.LoadMoreTopicData();
			}
			else if (this._squareData.squareType == PsSquareType.KuaiSuRuKou)
			{
				this.LoadMoreEntranceData();
			}
		}

		public override string AbName
		{
			get
			{
				return "yk_swiperView";
			}
		}

		public override string AssetName
		{
			get
			{
				return "topicView";
			}
		}

		private bool CheckEntranceDataEnough()
		{
			return this._isEndOfData || this._curIndex < this._pageDataList.Count - 1;
		}

		private void FitEntranceData()
		{
			// Rebuilds every page from the proxy cache, card by card in entrance order. A card
			// with nothing cached yields no pages, and each card's module type decides how its
			// squares are split.
			this._pageDataList.Clear();
			List<DordatorVideo.CardItem> cardItemList = this._entrancePage.GetCardItemList();
			for (int i = 0; i < cardItemList.Count; i++)
			{
				int cardID = cardItemList[i].cardID;
				PsCard entranceCard = ProxyServer.Inst.GetEntranceCard(cardID);
				if (entranceCard != null)
				{
					int module = this._entrancePage.GetCardItemList()[i].module;
					ModuleType moduleType = WidgetModuleUtils.GetModuleType(module);
					bool outOfCache = false;
					// Page and FixedList modules give one page holding up to the module's item
					// count, and that page always ends its card, so GetNextCardInfo then moves to
					// the next card.
					if (moduleType == ModuleType.Page)
					{
						SwiperSecondData swiperSecondData = new SwiperSecondData();
						swiperSecondData.moduleId = this._entrancePage.GetCardItemList()[i].module;
						swiperSecondData.squareInfoList = new List<SquareInterface>();
						swiperSecondData.contentNum = Mathf.Min(WidgetModuleUtils.GetItemNum(module), entranceCard.SquareCount());
						swiperSecondData.startIndex = 0;
						List<PsSquare> entranceCardSquare = ProxyServer.Inst.GetEntranceCardSquare(cardID, swiperSecondData.startIndex, swiperSecondData.contentNum, out outOfCache);
						// outOfCache means the requested range is no longer cached. The entrance is then
						// refetched from scratch, and the pages built so far are kept, because
						// OnOutOfCache does not clear the list.
						if (outOfCache)
						{
							this.OnOutOfCache();
							return;
						}
						for (int j = 0; j < entranceCardSquare.Count; j++)
						{
							swiperSecondData.squareInfoList.Add(entranceCardSquare[j]);
						}
						swiperSecondData._type = moduleType;
						swiperSecondData.cardName = (StringUtil.IsValid(entranceCard.CardName()) ? entranceCard.CardName() : this._entrancePage.GetCardItemList()[i].name);
						swiperSecondData._isEndOfCard = true;
						swiperSecondData.cardId = cardID;
						swiperSecondData._pageType = SecondPageType.EntranceType;
						this._pageDataList.Add(swiperSecondData);
					}
					else if (moduleType == ModuleType.FixedList)
					{
						SwiperSecondData swiperSecondData2 = new SwiperSecondData();
						swiperSecondData2.moduleId = this._entrancePage.GetCardItemList()[i].module;
						swiperSecondData2.squareInfoList = new List<SquareInterface>();
						swiperSecondData2.contentNum = Mathf.Min(WidgetModuleUtils.GetItemNum(module), entranceCard.SquareCount());
						swiperSecondData2.startIndex = 0;
						swiperSecondData2._type = moduleType;
						swiperSecondData2._isEndOfCard = true;
						swiperSecondData2.cardId = cardID;
						swiperSecondData2.cardName = (StringUtil.IsValid(entranceCard.CardName()) ? entranceCard.CardName() : this._entrancePage.GetCardItemList()[i].name);
						swiperSecondData2._pageType = SecondPageType.EntranceType;
						List<PsSquare> entranceCardSquare2 = ProxyServer.Inst.GetEntranceCardSquare(cardID, swiperSecondData2.startIndex, swiperSecondData2.contentNum, out outOfCache);
						if (outOfCache)
						{
							this.OnOutOfCache();
							return;
						}
						for (int k = 0; k < entranceCardSquare2.Count; k++)
						{
							swiperSecondData2.squareInfoList.Add(entranceCardSquare2[k]);
						}
						this._pageDataList.Add(swiperSecondData2);
					}
					else if (moduleType == ModuleType.List)
					{
						int squareCount = entranceCard.SquareCount();
						int itemNum = WidgetModuleUtils.GetItemNum(module);
						// Example: 23 cached squares with 10 per page give 3 pages of 10, 10 and
						// 3. With 20 squares, remainder is 0, so the last page is a full 10.
						int pageCount = Mathf.CeilToInt((float)squareCount / (float)itemNum);
						int remainder = squareCount % itemNum;
						// The last page ends the card only when every server square is cached;
						// otherwise GetNextCardInfo continues this card after it.
						bool allSquaresCached = entranceCard.SquareCount() == entranceCard.ServerSquareCount();
						for (int l = 0; l < pageCount; l++)
						{
							SwiperSecondData swiperSecondData3 = new SwiperSecondData();
							swiperSecondData3._isEndOfCard = false;
							swiperSecondData3.moduleId = this._entrancePage.GetCardItemList()[i].module;
							swiperSecondData3.squareInfoList = new List<SquareInterface>();
							swiperSecondData3.cardId = cardID;
							swiperSecondData3._pageType = SecondPageType.EntranceType;
							swiperSecondData3.cardName = (StringUtil.IsValid(entranceCard.CardName()) ? entranceCard.CardName() : this._entrancePage.GetCardItemList()[i].name);
							if (l == pageCount - 1)
							{
								swiperSecondData3.contentNum = ((remainder > 0) ? remainder : itemNum);
								if (allSquaresCached)
								{
									swiperSecondData3._isEndOfCard = true;
								}
							}
							else
							{
								swiperSecondData3.contentNum = itemNum;
							}
							// Pages sit back to back: page l starts at l * itemNum, giving 0, 10
							// and 20 for 10 per page.
							swiperSecondData3.startIndex = l * itemNum;
							swiperSecondData3._type = moduleType;
							List<PsSquare> entranceCardSquare3 = ProxyServer.Inst.GetEntranceCardSquare(cardID, swiperSecondData3.startIndex, swiperSecondData3.contentNum, out outOfCache);
							if (outOfCache)
							{
								this.OnOutOfCache();
								return;
							}
							for (int m = 0; m < entranceCardSquare3.Count; m++)
							{
								swiperSecondData3.squareInfoList.Add(entranceCardSquare3[m]);
							}
							this._pageDataList.Add(swiperSecondData3);
						}
					}
				}
			}
		}

		/// <summary>
		/// Resets to the first page and clears the end flag, then refetches the entrance page,
		/// whose callback calls TryShowView again.
		/// </summary>
		private void OnOutOfCache()
		{
			DordatorLog.LogError("entrance", "快速入口缓存过期", false);
			this._curIndex = 0;
			this._slideView.CurIndex = (uint)this._curIndex;
			this._isEndOfData = false;
			ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
			this.GetEntranceInfo();
		}

		private void LoadMoreEntranceData()
		{
			int cardId = 0;
			int startIndex = 0;
			int size = 0;
			// A true result means no card has more to load: the end flag is set so TryShowView
			// renders what exists.
			if (this.GetNextCardInfo(out cardId, out startIndex, out size))
			{
				this._isEndOfData = true;
				this.TryShowView();
				ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
				return;
			}
			// On success, the callback fits the cache and shows again. On failure, only the
			// loading animation stops, leaving the list and end flag as they were.
			this._secondSwiperModel.GetEntranceCardSquare(cardId, startIndex, size, new IntVoidCallBack(this.GetEntranceSquareSuccess), new IntVoidCallBack(this.GetEntranceSquareFail));
		}

		private void GetEntranceSquareSuccess(int cardId)
		{
			ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
			// Ignored once the view is hidden or destroyed, though the animation is still stopped.
			if (this.ViewStatus == ViewStatus.Hide || this.ViewStatus == ViewStatus.Destroy)
			{
				return;
			}
			YKStatisticMgr.GetInstance().GetSecondPageStatistic().SetEntranceCardId(cardId);
			this.FitData();
			this.TryShowView();
		}

		private void GetEntranceSquareFail(int errorCode)
		{
			ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
		}

		/// <summary>
		/// Returns true when nothing remains to request; otherwise it fills in the next range. That
		/// range is the first card from 0 when no page exists, the next card from 0 when the last
		/// page ends its card, or the same card right after the last page. Example: a last page
		/// with startIndex 10 and contentNum 10 gives a request from 20 for 10 more.
		/// </summary>
		private bool GetNextCardInfo(out int cardId, out int startIndex, out int size)
		{
			bool result = false;
			cardId = 0;
			startIndex = 0;
			size = 0;
			if (this._pageDataList.Count == 0)
			{
				if (this._entrancePage.GetCardItemList() != null && this._entrancePage.GetCardItemList().Count != 0)
				{
					cardId = this._entrancePage.GetCardItemList()[0].cardID;
					startIndex = 0;
					size = WidgetModuleUtils.GetItemNum(this._entrancePage.GetCardItemList()[0].module);
				}
				else
				{
					result = true;
				}
			}
			else
			{
				SwiperSecondData swiperSecondData = this._pageDataList[this._pageDataList.Count - 1];
				if (swiperSecondData._isEndOfCard)
				{
					DordatorVideo.CardItem nextCardId = this.GetNextCardId(swiperSecondData.cardId);
					if (nextCardId != null)
					{
						cardId = nextCardId.cardID;
						startIndex = 0;
						size = WidgetModuleUtils.GetItemNum(nextCardId.module);
					}
					else
					{
						result = true;
					}
				}
				else
				{
					cardId = swiperSecondData.cardId;
					startIndex = swiperSecondData.startIndex + swiperSecondData.contentNum;
					size = swiperSecondData.contentNum;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the card after prevCardId in the entrance list. The loop stops before the last
		/// card, so the last card, or an id not in the list, yields null.
		/// </summary>
		private DordatorVideo.CardItem GetNextCardId(int prevCardId)
		{
			for (int i = 0; i < this._entrancePage.GetCardItemList().Count - 1; i++)
			{
				if (this._entrancePage.GetCardItemList()[i].cardID.Equals(prevCardId))
				{
					return this._entrancePage.GetCardItemList()[i + 1];
				}
			}
			return null;
		}

		private void GetEntranceInfo()
		{
			this._secondSwiperModel.RequestEntranceInfo(this._squareData.EntranceId(), new OnEntrancePageDone(this.OnEntranceInfo), new IntVoidCallBack(this.OnEntranceInfoError));
		}

		private void OnEntranceInfo(PsPage page)
		{
			ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
			// A reply that arrives after the view left the Show state is dropped.
			if (this.ViewStatus != ViewStatus.Show)
			{
				return;
			}
			this._entrancePage = page;
			YKStatisticMgr.GetInstance().GetSecondPageStatistic().ShowEntrancePage(this._entrancePage);
			this.TryShowView();
		}

		private void OnEntranceInfoError(int errorCode)
		{
			ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
			if (this.ViewStatus != ViewStatus.Show)
			{
				return;
			}
			// The view hides itself and opens the common error view with ReloadData as its retry
			// action.
			this.OnHide();
			ErrorInfo errorInfo = new ErrorInfo(11, new VoidCallBack(this.ReloadData));
			ViewData vdata = new ViewData(errorInfo, YKPageType.None, YKViewType.None);
			this.OpenView(YKViewType.CommonErrorView, vdata);
		}

		private bool CheckMoreDataEnough()
		{
			return this._isEndOfData || this._curIndex < this._pageDataList.Count - 1;
		}

		private void LoadMoreCardData()
		{
			if (this.secondParam != null && this.secondParam is TitleModuleBiInfo)
			{
				this.feedData = true;
			}
			else
			{
				this.feedData = false;
			}
			ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
			// A fresh token per request lets OnAddMoreFinish ignore replies to earlier requests.
			this._cardToken = ProxyServer.Inst.GetToken();
			if (!this.feedData)
			{
				// The first request starts at 0, sized by the item count of the card module's
				// replacement. Later requests continue after the last page with the same size, so
				// start 10 and size 10 give 20 and 10.
				if (this._pageDataList.Count == 0)
				{
					this._startIndex = 0;
					int replaceId = WidgetModuleUtils.GetReplaceId(this._cardInfo.module);
					this._getCount = WidgetModuleUtils.GetItemNum(replaceId);
				}
				else
				{
					SwiperSecondData swiperSecondData = this._pageDataList[this._pageDataList.Count - 1];
					this._startIndex = swiperSecondData.startIndex + swiperSecondData.contentNum;
					this._getCount = swiperSecondData.contentNum;
				}
				ProxyServer.Inst.PrepareNavCard(this._cardToken, new ProxyServer.PrepareDoneCallback(this.OnAddMoreFinish), this._cardInfo.cardID, this._startIndex, this._getCount);
				return;
			}
			// The feed is requested once with the theme id from TitleModuleBiInfo, and
			// FitFeedCardData marks the data ended afterwards.
			this.apiCardId = string.Empty;
			if (this.secondParam != null && this.secondParam is TitleModuleBiInfo)
			{
				this.apiCardId = ((TitleModuleBiInfo)this.secondParam).ThemeId;
			}
			ProxyServer.Inst.PrepareFeedRecommend(this._cardToken, new ProxyServer.PrepareDoneCallback(this.OnAddMoreFinish), this._cardInfo.cardID, this.apiCardId);
		}

		private void OnAddMoreFinish(uint token, int errorCode)
		{
			if (this._cardToken == token)
			{
				ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
				if (this.ViewStatus == ViewStatus.Hide || this.ViewStatus == ViewStatus.Destroy)
				{
					return;
				}
				// errorCode is not read here; FitData rebuilds from whatever the proxy cache
				// holds.
				this.FitData();
				this.TryShowView();
			}
		}

		private void FitMoreCardData()
		{
			this._pageDataList.Clear();
			// Both card layouts take type and page size from the replacement of the card's module.
			int replaceId = WidgetModuleUtils.GetReplaceId(this._cardInfo.module);
			ModuleType moduleType = WidgetModuleUtils.GetModuleType(replaceId);
			int itemNum = WidgetModuleUtils.GetItemNum(replaceId);
			if (!this.feedData)
			{
				this.FitCommonCardData(replaceId, moduleType, itemNum);
			}
			else
			{
				this.FitFeedCardData(replaceId, moduleType, itemNum);
			}
		}

		private void FitCommonCardData(int replaceModuleId, ModuleType type, int contentNum)
		{
			int navCardSquareCount = ProxyServer.Inst.GetNavCardSquareCount(this._cardInfo.cardID);
			int pageSize = contentNum;
			// Until every server square is cached, only full pages are built, so a partial tail
			// waits for the next load. Example: 23 cached with more on the server and pageSize 10
			// gives 2 pages. If 23 is the server total, it gives 3 pages, the last holding 3, and
			// sets the end flag.
			int pageCount = Mathf.FloorToInt((float)navCardSquareCount / (float)pageSize);
			PsCard navCard = ProxyServer.Inst.GetNavCard(this._cardInfo.cardID);
			// No cached card ends the data and leaves the list empty, so TryShowView shows the
			// placeholder.
			if (navCard == null)
			{
				this._isEndOfData = true;
			}
			else
			{
				int firstPage = 0;
				// A card whose data has cardType 21 skips page 0, so its pages start at index
				// pageSize.
				if (navCard.Data() != null && navCard.Data().cardType == 21)
				{
					firstPage = 1;
				}
				int lastPageSize = pageSize;
				if (navCard.SquareCount() == navCard.ServerSquareCount())
				{
					pageCount = Mathf.CeilToInt((float)navCardSquareCount / (float)pageSize);
					this._isEndOfData = true;
					int remainder = navCardSquareCount % pageSize;
					if (remainder > 0)
					{
						lastPageSize = remainder;
					}
				}
				for (int i = firstPage; i < pageCount; i++)
				{
					SwiperSecondData swiperSecondData = new SwiperSecondData();
					swiperSecondData.moduleId = replaceModuleId;
					swiperSecondData.startIndex = i * pageSize;
					swiperSecondData.squareInfoList = new List<SquareInterface>();
					if (i == pageCount - 1)
					{
						swiperSecondData.contentNum = lastPageSize;
					}
					else
					{
						swiperSecondData.contentNum = pageSize;
					}
					List<PsSquare> cardSquare = ProxyServer.Inst.GetCardSquare(this._cardInfo.cardID, i * pageSize, swiperSecondData.contentNum);
					// A null square list ends the data, keeping the pages built before it.
					if (cardSquare == null)
					{
						this._isEndOfData = true;
						return;
					}
					for (int j = 0; j < cardSquare.Count; j++)
					{
						if (j < navCardSquareCount)
						{
							PsSquare item = cardSquare[j];
							swiperSecondData.squareInfoList.Add(item);
						}
					}
					swiperSecondData.topicQpId = 0uL;
					swiperSecondData.cardName = this._cardInfo.name;
					swiperSecondData._type = type;
					swiperSecondData._pageType = SecondPageType.TopicType;
					// contentNum is reset to the items actually added, so the next request starts
					// right after them.
					swiperSecondData.contentNum = swiperSecondData.squareInfoList.Count;
					this._pageDataList.Add(swiperSecondData);
				}
			}
		}

		private void FitFeedCardData(int replaceModuleId, ModuleType type, int contentNum)
		{
			FeedBriefProto feedRecommendProto = ProxyServer.Inst.GetFeedRecommend(this._cardInfo.cardID, this.apiCardId);
			// The feed arrives in one reply, so the data counts as ended whether or not it holds
			// content. A null reply or null data leaves the list empty, and TryShowView then shows
			// the placeholder.
			this._isEndOfData = true;
			if (feedRecommendProto == null || feedRecommendProto.data == null)
			{
				if (feedRecommendProto == null)
				{
					DordatorLog.LogError("SecondSwiperView feedBriefProto: null", new object[0]);
				}
				else
				{
					DordatorLog.LogError("SecondSwiperView feedBriefProto Data:", new object[]
					{
						feedRecommendProto.total
					});
				}
				return;
			}
			int total = feedRecommendProto.total;
			int pageSize = contentNum;
			int lastPageSize = pageSize;
			// Example: total 23 with 10 per page gives 3 pages of 10, 10 and 3.
			int pageCount = Mathf.CeilToInt((float)total / (float)pageSize);
			int remainder = total % pageSize;
			if (remainder > 0)
			{
				lastPageSize = remainder;
			}
			PsFeedRecommend psFeedRecommend = new PsFeedRecommend(this._cardInfo.cardID, this.apiCardId, feedRecommendProto);
			for (int i = 0; i < pageCount; i++)
			{
				SwiperSecondData swiperSecondData = new SwiperSecondData();
				swiperSecondData.moduleId = replaceModuleId;
				swiperSecondData.startIndex = i * pageSize;
				swiperSecondData.squareInfoList = new List<SquareInterface>();
				if (i == pageCount - 1)
				{
					swiperSecondData.contentNum = lastPageSize;
				}
				else
				{
					swiperSecondData.contentNum = pageSize;
				}
				int pageStart = i * pageSize;
				for (int j = 0; j < swiperSecondData.contentNum; j++)
				{
					// Items are taken only while below both total and the parsed content count, so
					// a short content list gives short pages.
					if (pageStart + j < total && pageStart + j < psFeedRecommend._feedContentList.Count)
					{
						swiperSecondData.squareInfoList.Add(psFeedRecommend._feedContentList[pageStart + j]);
					}
				}
				swiperSecondData.topicQpId = 0uL;
				swiperSecondData.cardName = this._cardInfo.name;
				swiperSecondData._type = type;
				swiperSecondData._pageType = SecondPageType.TopicType;
				swiperSecondData.contentNum = swiperSecondData.squareInfoList.Count;
				this._pageDataList.Add(swiperSecondData);
			}
		}

		private void OnTopicNetDataDown(int count, List<PsPlayListSquare> dataList)
		{
			if (this.ViewStatus == ViewStatus.Hide || this.ViewStatus == ViewStatus.Destroy)
			{
				return;
			}
			// The data has ended when count exceeds the items returned, as with count 10 and 4
			// items. FitTopicData keeps a true value and only otherwise checks the cached playlist
			// counts.
			this._isEndOfData = (count > dataList.Count);
			ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
			this.FitData();
			this.TryShowView();
		}

		private bool CheckTopicDataEnough()
		{
			return this._isEndOfData || this._curIndex < this._pageDataList.Count - 1;
		}

		private void LoadMoreTopicData()
		{
			int startIndex;
			int itemCount;
			// The first request starts at 0, sized by module 10002's item count; later ones
			// continue after the last page with that page's size.
			if (this._pageDataList.Count == 0)
			{
				startIndex = 0;
				itemCount = WidgetModuleUtils.GetItemNum(10002);
			}
			else
			{
				SwiperSecondData swiperSecondData = this._pageDataList[this._pageDataList.Count - 1];
				startIndex = swiperSecondData.startIndex + swiperSecondData.contentNum;
				itemCount = swiperSecondData.contentNum;
			}
			ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
			this._secondSwiperModel.RequestTopicData(this._squareData.QipuId(), startIndex, itemCount, new OnTopicDataDone(this.OnTopicNetDataDown), new IntVoidCallBack(this.OnTopicNetDataError));
		}

		private void OnTopicNetDataError(int errorCode)
		{
			ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
			if (this.ViewStatus == ViewStatus.Hide || this.ViewStatus == ViewStatus.Destroy)
			{
				return;
			}
			// Like the entrance error, this hides the view and offers ReloadData through the
			// common error view.
			this.OnHide();
			ErrorInfo errorInfo = new ErrorInfo(11, new VoidCallBack(this.ReloadData));
			ViewData vdata = new ViewData(errorInfo, YKPageType.None, YKViewType.None);
			this.OpenView(YKViewType.CommonErrorView, vdata);
		}

		private void FitTopicData()
		{
			this._pageDataList.Clear();
			ModuleType moduleType = WidgetModuleUtils.GetModuleType(10002);
			int itemNum = WidgetModuleUtils.GetItemNum(10002);
			int cachePlayListSquareCount = this._secondSwiperModel.GetCachePlayListSquareCount(this._squareData.QipuId());
			int pageSize = itemNum;
			// Pages cover the cached playlist squares in steps of pageSize; each page's contentNum
			// is the number of squares returned for its range.
			int pageCount = Mathf.CeilToInt((float)cachePlayListSquareCount / (float)pageSize);
			for (int i = 0; i < pageCount; i++)
			{
				SwiperSecondData swiperSecondData = new SwiperSecondData();
				swiperSecondData.moduleId = 10002;
				swiperSecondData.startIndex = i * pageSize;
				swiperSecondData.squareInfoList = new List<SquareInterface>();
				List<PsPlayListSquare> playListSquareList = ProxyServer.Inst.GetPlayListSquareList(this._squareData.QipuId(), i * pageSize, pageSize);
				for (int j = 0; j < playListSquareList.Count; j++)
				{
					if (j < cachePlayListSquareCount)
					{
						PsPlayListSquare item = playListSquareList[j];
						swiperSecondData.squareInfoList.Add(item);
					}
				}
				swiperSecondData.contentNum = playListSquareList.Count;
				swiperSecondData.topicQpId = (ulong)this._squareData.QipuId();
				swiperSecondData.cardName = this._squareData.Name();
				swiperSecondData._type = moduleType;
				swiperSecondData._pageType = SecondPageType.TopicType;
				this._pageDataList.Add(swiperSecondData);
			}
			PsPlaylist playlist = ProxyServer.Inst.GetPlaylist(this._squareData.QipuId());
			// Once true, the end flag is not recomputed; otherwise it becomes true when the
			// playlist holds every server element.
			if (!this._isEndOfData)
			{
				this._isEndOfData = (playlist.ElementCount() == playlist.ServerElementCount());
			}
		}
	}
}
