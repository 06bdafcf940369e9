/*
 * Runs the recommendation panel beside the video player: it shows up to four kinds of video lists
 * (topic, super category, recommend and relatives) from YKVideoPlayPageData as tabs over a
 * two-column scroll panel, plus a marketing image button. OnCreate wires the UI, subscribes to
 * EventMgr events and message-service keys, and starts the first data request. The lists then
 * arrive through InitLeftRecommend and the Refresh* events, which rebuild or refill the panel.
 * Most methods read shared state: _currentShowIndex picks the active entry in _pageTypes, and
 * _dataCount holds that list's item count. Clicking a cell reports statistics and hands the video
 * to YKVideoPlayBoot, while showing, scrolling and filling cells report exposure statistics;
 * OnKill removes every subscription that OnCreate added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using brariVio;
using Eppy;
using ValleTra.VideoModule;
using static ValleTra.DordatorVideo;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
	/// <summary>
	/// View controller for the recommendation panel; YKBaseView calls its lifecycle overrides
	/// (OnCreate, OnShow, OnHide, OnKill), and the rest runs from UI callbacks and events.
	/// </summary>
	public class YKVideoRecommendViewCtrl : YKBaseView
	{
		public override string AssetName
		{
			get
			{
				return YKVideoRecommendViewConfig.AssetName;
			}
		}

		public override string AbName
		{
			get
			{
				return YKVideoRecommendViewConfig.AbName;
			}
		}

		/// <summary>
		/// Builds the view once its transform exists. The order matters: components are looked up
		/// first, and the subscriptions are in place before FirstRequireDataC runs, so the events
		/// that request raises reach InitLeftRecommend and the Refresh* handlers.
		/// </summary>
		public override void OnCreate()
		{
			base.OnCreateWithUIAlign();
			if (!this._isCreate)
			{
				this._isCreate = true;
				// Starts in the "just created" statistics state; ShowContentStatistic stays silent
				// until ShowStatisticContent clears this flag.
				this.isCreateStatistic = true;
			}
			// The loaded texture is only kept in _defaultTex; the callback may run after OnCreate
			// returns.
			ScriptManager.GetInstance().ResMgr.LoadTexture("yk_recommend", "recommendEmptyLogo", delegate (UnityEngine.Object objs)
			{
				this._defaultTex = (objs as Texture);
			});
			this._initParent = this.viewTransform.parent;
			this._gRecommend = this.viewTransform.GetComponent<GRecommend>();
			// The template cell stays hidden; the scroll panel fills its own cells through
			// FillCell.
			this._gRecommend.m_cell.gameObject.SetActive(false);
			this._gRecommend.mbtn_no_netMenuButton.SetOnSelected(null, new MenuButton.HandleCallBack(this.OnClickNoNetBtn));
			this._uiScrollPanel = this._gRecommend.scp_scroll.GetComponent<UIScrollPanel>();
			this._uiScrollPanel.Clear();
			// The page data is shared with the rest of the video play page. Its ShowList gives the
			// tab order, and every index into _pageTypes in this class is a tab position.
			this._pageData = (YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData);
			this._pageTypes = this._pageData.ShowList;
			this._scrollView = this._gRecommend.scp_scroll.GetComponent<YKControl_ScrollView>();
			// Both swipe and scroll-end report the same paging statistic through OnScroll.
			this._scrollView.onSwiperingEvent = new Action<bool, bool>(this.OnScroll);
			this._scrollView.onScrollEndEvent = new Action<bool, bool>(this.OnScroll);
			this._focusWidget = this._gRecommend.m_bg.GetComponent<YK_FocusWidget>();
			this._focusWidget.InitWidget(0f, 0f, false);
			// Hovering over the background raises EnterRecommend and leaving it raises
			// OutRecommend, so other listeners can react to focus on the panel.
			this._focusWidget.SetCallBack(new OnInputCallBack(this.HoverCallBack), new OnInputCallBack(this.OutCallBack));
			// The same receiver is removed and then added for this key; the other subscriptions
			// below are added without a prior removal.
			VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoNeedRefreshUIPosition, new MessageService.MessageReceiver(this.OnDORDATORVideoNeedRefreshUIPosition));
			VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoNeedRefreshUIPosition, new MessageService.MessageReceiver(this.OnDORDATORVideoNeedRefreshUIPosition));
			// Each handler added here is removed with an equal delegate in OnKill; C# delegate
			// removal matches on target and method, so the new Action instances there still detach
			// these.
			EventMgr.InitLeftRecommend += new Action(this.InitLeftRecommend);
			EventMgr.RefreshTopicUi += new Action(this.RefreshTopicUi);
			EventMgr.RefreshRelatedUi += new Action(this.RefreshRelatedUi);
			EventMgr.RefreshRecommendUi += new Action(this.RefreshRecommendUi);
			EventMgr.RefreshPeripheralVideoUi += new Action(this.RefreshPeripheralUi);
			EventMgr.RefreshPeripheralVideoUiResetPos += new Action(this.RefreshPeripheralUiResetPos);
			EventMgr.InternetNotReachable += new Action(this.InternetNotReachable);
			VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, new MessageService.MessageReceiver(this.OnDORDATORVideoInfoChanged));
			// The content area stays hidden until InitLeftRecommend finds at least one page type.
			this._gRecommend.m_recommend.SetActiveBetter(false);
			// Clear resets the tab index to -1 and empties the page data and the panel before the
			// request, so no cell from an earlier video is shown.
			this.Clear();
			this.InitView();
			// The loading indicator stays visible until InitLeftRecommend or InternetNotReachable
			// hides it.
			this._gRecommend.m_recommend_loading.SetActive(true);
			this._pageData.FirstRequireDataC();
		}

		/// <summary>
		/// Re-applies the console plane rotation whenever the message service asks for a UI
		/// position refresh.
		/// </summary>
		private void OnDORDATORVideoNeedRefreshUIPosition(object msg)
		{
			this.RefreshPosition();
		}

		private void OutCallBack(YK_FocusWidget param)
		{
			EventMgr.TriggerEvent(EventMgr.OutRecommend);
		}

		private void HoverCallBack(YK_FocusWidget param)
		{
			EventMgr.TriggerEvent(EventMgr.EnterRecommend);
		}

		public void OnScroll(bool toRight, bool toDown)
		{
			string currentStaticBlock = this.GetCurrentStaticBlock();
			if (toDown)
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, currentStaticBlock, "pageUp", string.Empty);
			}
			else
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, currentStaticBlock, "pageDown", string.Empty);
			}
		}

		/// <summary>
		/// Reports the block exposure again when a tab is already chosen, then refreshes the
		/// marketing image and the rotation.
		/// </summary>
		public override void OnShow(ViewData data)
		{
			// Before InitLeftRecommend has run, _currentShowIndex is -1 and no block statistic is
			// sent.
			if (this._currentShowIndex > -1)
			{
				this.ShowStaticBlock(true);
			}
			// SetCurrentView only sends block statistics while this flag is set, so a tab built
			// before the first show is reported here instead.
			if (!this._isOnShow)
			{
				this._isOnShow = true;
			}
			base.OnShow(data);
			this.RequestYingXiao();
			this.RefreshPosition();
		}

		/// <summary>
		/// Requests the marketing panel data and, on success, loads the first entry's first image
		/// into m_vipExtension and binds its button. The image stays hidden unless the request
		/// succeeds, a first entry has at least one image URL, and the texture loads.
		/// </summary>
		private void RequestYingXiao()
		{
			this._gRecommend.m_vipExtension.gameObject.SetActiveBetter(false);
			// The token is captured by the callback, so a response whose token differs from this
			// request's token is ignored.
			uint _token = ProxyServer.Inst.GetToken();
			ProxyServer.Inst.PrepareHuDongYingXiaoWeiTuiJianMianBan(_token, delegate (uint token, int status)
			{
				if (token == _token)
				{
					if (status != 0)
					{
						DordatorLog.LogInfo("YKVideoRecommendViewCtrl", "RequestXingXiao Error:" + status);
					}
					else
					{
						DordatorLog.LogInfo("YKVideoRecommendViewCtrl", "RequestXingXiao Suc:");
						List<HuDongYingXiaoWeiProto> list = null;
						// All three checks must hold: the getter succeeded, the list has an entry,
						// and that entry has an image URL; otherwise the image simply stays
						// hidden.
						if (ProxyServer.Inst.GetHuDongYingXiaoWeiTuiJianMianBan(out list) && list.IsNotEmpty<HuDongYingXiaoWeiProto>() && list.First<HuDongYingXiaoWeiProto>().imgUrlList.IsNotEmpty<string>())
						{
							string imageUrl = list.First<HuDongYingXiaoWeiProto>().imgUrlList.First<string>();
							string imageUrlName = ImageUtils.GetImageUrlName(imageUrl);
							// The image load uses its own token, checked the same way inside the
							// callback.
							uint _t = ImageMgrMono.Inst.GetToken();
							ImageMgrMono.Inst.PrepareTexture(_t, imageUrlName, imageUrl, delegate (uint Token, ImageRef imageRef, PosterImageFlag imageFlag, object obj)
							{
								// Intermediate callbacks (flag LoadingTexutre or None) and null
								// refs are skipped; only a finished load shows the image.
								if (_t != Token || imageFlag == PosterImageFlag.LoadingTexutre || imageFlag == PosterImageFlag.None || imageRef == null)
								{
									return;
								}
								Texture texture = imageRef.Ref();
								if (texture != null)
								{
									// The exposure block name is
									// interfaceCode_strategyCode_coverCode followed by "_block";
									// OnClickYingXiao builds the same prefix for the click
									// statistics.
									string marketingCodes = StringUtil.JonitWithNull(new object[]
									{
										list.First<HuDongYingXiaoWeiProto>().interfaceCode,
										"_",
										list.First<HuDongYingXiaoWeiProto>().strategyCode,
										"_",
										list.First<HuDongYingXiaoWeiProto>().coverCode
									});
									string content = StringUtil.JonitWithNull(new object[]
									{
										marketingCodes,
										"_block"
									});
									YKStatisticMgr.GetInstance().GetPopStatistic().ShowPopBlockWithCustomAndBSTP(content, YkStatisticConfig.custom, "56", "bt_Marketing_");
									this._gRecommend.m_vipExtension.texture = texture;
									this._gRecommend.m_vipExtension.gameObject.SetActiveBetter(true);
									// The entry itself is the button argument, so OnClickYingXiao
									// receives it as param.
									this._gRecommend.m_vipExtensionBtn.SetOnSelected(list.First<HuDongYingXiaoWeiProto>(), new MenuButton.HandleCallBack(this.OnClickYingXiao));
									// A button whose jump is None is disabled, and its collider
									// follows IsEable, so it cannot be hit either.
									this._gRecommend.m_vipExtensionBtn.SetEnable(list.First<HuDongYingXiaoWeiProto>().jump != HuDongYingXiaoWeiProto.JumpTo.None);
									this._gRecommend.m_vipExtensionBtn.gameObject.GetComponent<BoxCollider>().enabled = this._gRecommend.m_vipExtensionBtn.IsEable;
								}
							}, null);
						}
					}
				}
			});
		}

		/// <summary>
		/// Handles a click on the marketing image: it reports block and rseat statistics, opens a
		/// cashier by jump type, then tells the cached views the marketing flow has opened.
		/// </summary>
		private void OnClickYingXiao(object param)
		{
			HuDongYingXiaoWeiProto huDongYingXiaoWeiProto = param as HuDongYingXiaoWeiProto;
			if (huDongYingXiaoWeiProto != null)
			{
				string marketingCodes = StringUtil.JonitWithNull(new object[]
				{
					huDongYingXiaoWeiProto.interfaceCode,
					"_",
					huDongYingXiaoWeiProto.strategyCode,
					"_",
					huDongYingXiaoWeiProto.coverCode
				});
				string block = StringUtil.JonitWithNull(new object[]
				{
					marketingCodes,
					"_block"
				});
				string rseat = StringUtil.JonitWithNull(new object[]
				{
					marketingCodes,
					"_rseat"
				});
				YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClickWithCustomAndBSTP(block, rseat, YkStatisticConfig.custom, "56");
				HuDongYingXiaoWeiProto.JumpTo jump = huDongYingXiaoWeiProto.jump;
				// VrVip opens the VIP cashier and DiamVip the diamond cashier; for any other jump
				// value no cashier opens, but the OpenYingXiao message below is still sent.
				if (jump != HuDongYingXiaoWeiProto.JumpTo.VrVip)
				{
					switch (jump)
					{
						case HuDongYingXiaoWeiProto.JumpTo.DiamVip:
							// OnCloseYingXiao is the close callback, so each opened cashier later
							// sends the matching CloseYingXiao message.
							CashierAgent.instance.OpenDiamondCashier(CashierSMSPara.FC_Type.VIP_RECOMMEND_BUY_VIDEO, new ObjectVoidCallBack(this.OnCloseYingXiao), huDongYingXiaoWeiProto.fc, default(Quaternion));
							break;
					}
				}
				else
				{
					CashierAgent.instance.OpenVipCashier(CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_RECOMMEND_BUY_VIDEO, new ObjectVoidCallBack(this.OnCloseYingXiao), huDongYingXiaoWeiProto.fc, CashierAction.OpenVip, string.Empty, default(Quaternion));
				}
				YKPageManager.GetInstance().GetYKPage<YKVideoPlayPage>(YKPageType.YKVideoPlayPage).SendMessageToCacheView(new UIMessageData(MessageKey.OpenYingXiao, null));
			}
		}

		private void OnCloseYingXiao(object param)
		{
			YKPageManager.GetInstance().GetYKPage<YKVideoPlayPage>(YKPageType.YKVideoPlayPage).SendMessageToCacheView(new UIMessageData(MessageKey.CloseYingXiao, null));
		}

		/// <summary>
		/// Sets the panel's rotation to the page data's console plane rotation, so the panel turns
		/// with the player console.
		/// </summary>
		public void RefreshPosition()
		{
			// Unity's object bool test is false for a destroyed transform as well as null, so a
			// destroyed view is skipped here.
			if (!this.viewTransform)
			{
				DordatorLog.LogInfo("YKVideoRecommendViewCtrl", "viewTransform is null");
				return;
			}
			if (this._pageData == null)
			{
				DordatorLog.LogInfo("YKVideoRecommendViewCtrl", "_pageData is null");
				return;
			}
			DordatorLog.LogInfo("YKVideoRecommendViewCtrl", string.Format("_pageData.CurConsolePlaneRotation:{0}", this._pageData.CurConsolePlaneRotation));
			this.viewTransform.rotation = this._pageData.CurConsolePlaneRotation;
		}

		/// <summary>
		/// Runs when a new video starts playing. For a video started from the relatives
		/// (peripheral) list the loaded lists are kept and only the current tab is rebuilt; any
		/// other source clears everything and requests fresh data, as OnCreate does.
		/// </summary>
		private void ChangeQpId()
		{
			if (this._pageData.CurVideoWhereSourceType == VideoWhereSourceType.PeripheralVideo)
			{
				this.SetCurrentView(true);
				return;
			}
			this.Clear();
			this.InitView();
			this._gRecommend.m_recommend_loading.SetActive(true);
			this._pageData.FirstRequireDataC();
		}

		/// <summary>
		/// Handles a reset-position refresh of the relatives list; the event is ignored unless that
		/// tab is showing. Like the other Refresh* handlers it requires a chosen tab
		/// (_currentShowIndex &gt;= 0).
		/// </summary>
		private void RefreshPeripheralUiResetPos()
		{
			if (this._pageTypes[this._currentShowIndex] != YKVideoPlayPageData.RELATIVES)
			{
				return;
			}
			this.RefreshRecommendData(this._pageData.RelativesList.Count);
			this.ChangePeripheral();
		}

		private void ChangePeripheral()
		{
		}

		/// <summary>
		/// Reacts only to EnterVideoPlay, and only while the video play page is the current page;
		/// every other status is ignored.
		/// </summary>
		private void OnDORDATORVideoInfoChanged(object obj)
		{
			EppyTuple<VideoInfoStatus, object> eppyTuple = obj as EppyTuple<VideoInfoStatus, object>;
			YKVideoPlayPage ykvideoPlayPage = YKPageManager.GetInstance().GetCurrentPage() as YKVideoPlayPage;
			if (ykvideoPlayPage == null)
			{
				return;
			}
			switch (eppyTuple.Item1)
			{
				case VideoInfoStatus.RealGetDataForEnterVideoPlay:
					break;
				case VideoInfoStatus.EnterVideoPlay:
					// InitHasPlayId runs first, so ChangeQpId rebuilds from the page data's fresh
					// played-id state.
					this._pageData.InitHasPlayId();
					this.ChangeQpId();
					break;
				case VideoInfoStatus.Start:
				case VideoInfoStatus.Stop:
				case VideoInfoStatus.Error:
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Puts the panel back to its empty state: no-network hint hidden, every tab button hidden,
		/// placeholder title.
		/// </summary>
		private void InitView()
		{
			this._gRecommend.m_no_net.SetActive(false);
			this.InitTab();
			this._gRecommend.txt_titleText.text = "-";
		}

		private void SetTitleName()
		{
			this._gRecommend.txt_titleText.text = this._pageData.GetTitleName(this._pageTypes[this._currentShowIndex]);
		}

		/// <summary>
		/// Resets the four page-type codes to -1 and hides every tab button. The codes are static
		/// on YKVideoPlayPageData, so this reset reaches every reader of them, not just this view.
		/// </summary>
		private void InitTab()
		{
			YKVideoPlayPageData.TOPIC = -1;
			YKVideoPlayPageData.RECOMMEND = -1;
			YKVideoPlayPageData.RELATIVES = -1;
			YKVideoPlayPageData.SUPERCATEGORY = -1;
			for (int i = 0; i < this._gRecommend.m_tab_btns.Length; i++)
			{
				this._gRecommend.m_tab_btns[i].SetActiveBetter(false);
			}
		}

		/// <summary>
		/// Called when the first data arrives. With no page types the content area stays hidden;
		/// otherwise the tabs are built, the first tab is selected and its list is shown.
		/// </summary>
		private void InitLeftRecommend()
		{
			this._gRecommend.m_recommend_loading.SetActive(false);
			if (this._pageTypes.Count == 0)
			{
				this._gRecommend.m_recommend.SetActiveBetter(false);
				return;
			}
			this._gRecommend.m_recommend.SetActiveBetter(true);
			// SetTab runs while _currentShowIndex is still -1 after Clear, so it marks no tab as
			// selected; tab 0 is selected explicitly just below.
			this.SetTab();
			this._currentShowIndex = 0;
			this._gRecommend.m_tab_btnslist[this._currentShowIndex].ykbtn_tabYKButton.IsSelect = true;
			this.SetCurrentView(true);
		}

		/// <summary>
		/// Builds the tab row from _pageTypes. With zero or one type no tab is shown and the second
		/// background is used. With more, button i is shown for each type i: for example, 3 types
		/// and 4 buttons shows buttons 0-2 and hides button 3.
		/// </summary>
		private void SetTab()
		{
			int count = this._pageTypes.Count;
			if (count <= 1)
			{
				this._gRecommend.m_bg_image1.SetActiveBetter(false);
				this._gRecommend.m_bg_image2.SetActiveBetter(true);
				return;
			}
			this._gRecommend.m_bg_image1.SetActiveBetter(true);
			this._gRecommend.m_bg_image2.SetActiveBetter(false);
			int tabIndex = 0;
			int tabCount = this._gRecommend.m_tab_btns.Length;
			while (tabIndex < tabCount)
			{
				if (tabIndex < count)
				{
					// A copy of the loop index is passed as the button argument, and OnClickTab
					// casts it back to int.
					int ii = tabIndex;
					this._gRecommend.m_tab_btns[ii].SetActiveBetter(true);
					this._gRecommend.m_tab_btnslist[ii].ykbtn_tabYKButton.InitButton(ii == this._currentShowIndex, false);
					this._gRecommend.m_tab_btnslist[ii].txt_tabText.text = this._pageData.GetTitleName(this._pageTypes[ii]);
					this._gRecommend.m_tab_btnslist[ii].ykbtn_tabYKButton.SetOnSelected(ii, new MenuButton.HandleCallBack(this.OnClickTab));
				}
				else
				{
					this._gRecommend.m_tab_btns[tabIndex].SetActiveBetter(false);
				}
				tabIndex++;
			}
		}

		/// <summary>
		/// Shows the active tab: it sets the item count and the index to scroll to, rebuilds the
		/// panel and scrolls without animation. Block statistics are sent only after OnShow has
		/// run, and content statistics only when isShowContentStatisic is true.
		/// </summary>
		private void SetCurrentView(bool isShowContentStatisic = true)
		{
			int pageType = this._pageTypes[this._currentShowIndex];
			if (pageType == YKVideoPlayPageData.TOPIC)
			{
				this._currentPlayIndex = 0;
				this._dataCount = this._pageData.TopicList.Count;
			}
			else if (pageType == YKVideoPlayPageData.SUPERCATEGORY)
			{
				this._currentPlayIndex = 0;
				this._dataCount = this._pageData.SuperCategoryList.Count;
			}
			else if (pageType == YKVideoPlayPageData.RECOMMEND)
			{
				this._currentPlayIndex = 0;
				this._dataCount = this._pageData.RecommendList.Count;
			}
			else if (pageType == YKVideoPlayPageData.RELATIVES)
			{
				// Only the relatives tab scrolls to the currently playing video; the other lists
				// start at item 0.
				this._currentPlayIndex = this._pageData.GetIndexInPeripheralVideo();
				this._dataCount = this._pageData.RelativesList.Count;
			}
			this.SetTitleName();
			// The index argument is not read by SetRecommendData; the panel is rebuilt from
			// _dataCount.
			this.SetRecommendData(-1);
			this.MoveToIndexNoAnimation(this._currentPlayIndex);
			if (this._isOnShow)
			{
				this.ShowStaticBlock(isShowContentStatisic);
			}
		}

		/// <summary>
		/// Empties the scroll panel and recreates _dataCount cells, filled lazily through FillCell.
		/// </summary>
		private void SetRecommendData(int index = -1)
		{
			this._uiScrollPanel.Clear();
			this._uiScrollPanel.Reset(this._dataCount, new UIScrollPanel.FillCell(this.FillCell), null);
		}

		/// <summary>
		/// Switches tabs when an unselected tab is clicked; clicking the selected tab does nothing.
		/// </summary>
		private void OnClickTab(object arg)
		{
			int tabIndex = (int)arg;
			if (this._gRecommend.m_tab_btnslist[tabIndex].ykbtn_tabYKButton.IsSelect)
			{
				return;
			}
			this._gRecommend.m_tab_btnslist[this._currentShowIndex].ykbtn_tabYKButton.IsSelect = false;
			this._gRecommend.m_tab_btnslist[tabIndex].ykbtn_tabYKButton.IsSelect = true;
			// The statistic runs before _currentShowIndex changes, so its block name is the tab
			// being left, while its event parameter names the tab clicked.
			this.OnClickTabStatistic(tabIndex);
			this._currentShowIndex = tabIndex;
			// Passing false skips the visible-range content statistics for this switch; cells
			// filled while the view is shown still report themselves in FillCellBySquareInterface.
			this.SetCurrentView(false);
		}

		/// <summary>
		/// Shows the no-network hint, whose button retries through OnClickNoNetBtn, and stops the
		/// loading indicator.
		/// </summary>
		private void InternetNotReachable()
		{
			this._gRecommend.m_no_net.SetActive(true);
			this._gRecommend.m_recommend_loading.SetActive(false);
		}

		/// <summary>
		/// Refills the panel for a new item count through ResetNoPos, without the Clear call that
		/// SetRecommendData makes.
		/// </summary>
		private void RefreshRecommendData(int count)
		{
			this._dataCount = count;
			this._uiScrollPanel.ResetNoPos(this._dataCount, new UIScrollPanel.FillCell(this.FillCell), null);
		}

		/// <summary>
		/// Scroll panel callback: picks the list of the active tab and fills the cell for the given
		/// index. The index must be within that list's count, which _dataCount is expected to
		/// match.
		/// </summary>
		private void FillCell(GameObject go, int index)
		{
			GRecommendItem item = go.GetComponent<GRecommendItem>();
			int pageType = this._pageTypes[this._currentShowIndex];
			if (pageType == YKVideoPlayPageData.TOPIC)
			{
				this.FillTopicCell(item, index);
			}
			else if (pageType == YKVideoPlayPageData.SUPERCATEGORY)
			{
				this.FillRelateCell(item, index);
			}
			else if (pageType == YKVideoPlayPageData.RECOMMEND)
			{
				this.FillRecommendCell(item, index);
			}
			else if (pageType == YKVideoPlayPageData.RELATIVES)
			{
				this.FillRelativesListCell(item, index);
			}
		}

		private void FillTopicCell(GRecommendItem item, int index)
		{
			PsRecommendSquare data = this._pageData.TopicList[index];
			this.FillCellBySquareInterface(item, index, data);
		}

		private void FillRelateCell(GRecommendItem item, int index)
		{
			PsRecommendSquare data = this._pageData.SuperCategoryList[index];
			this.FillCellBySquareInterface(item, index, data);
		}

		private void FillRecommendCell(GRecommendItem item, int index)
		{
			PsRecommendSquare data = this._pageData.RecommendList[index];
			this.FillCellBySquareInterface(item, index, data);
		}

		private void FillRelativesListCell(GRecommendItem item, int index)
		{
			PsRecommendSquare data = this._pageData.RelativesList[index];
			this.FillCellBySquareInterface(item, index, data);
		}

		/// <summary>
		/// Writes a cell's subtitle. Relatives items show their length as a time string; other
		/// items use a video-type rule: a movie score, an episode count for teleplay or cartoon, or
		/// a latest date for variety.
		/// </summary>
		private void SetSubtitle(Text text, PsRecommendSquare data)
		{
			if (this._pageTypes[this._currentShowIndex] == YKVideoPlayPageData.RELATIVES)
			{
				text.text = ViewUtil.GetTimeString(data.Len());
				return;
			}
			switch (ViewUtil.SetPlayType(data.QipuId(), data.AlbumSourceType(), data.ChnType()))
			{
				case ViewUtil.VideoType.Movie:
					{
						string score = data.Score();
						// Example: a score of "8.5" parses to 8.5 and is shown through language
						// string 14; "0" gives an empty subtitle.
						if (!string.IsNullOrEmpty(score))
						{
							float scoreValue;
							// A score that fails to parse leaves scoreValue at 0, so no score text is
							// shown.
							float.TryParse(score, out scoreValue);
							text.text = ((scoreValue > 0f) ? LanguageUtil.GetString(14, new object[]
							{
								data.Score()
							}) : string.Empty);
						}
						else
						{
							text.text = string.Empty;
						}
						break;
					}
				case ViewUtil.VideoType.Teleplay:
				case ViewUtil.VideoType.Cartoon:
					{
						// When tvSets and episodesNum differ the text is built from tvSets; for
						// example tvSets 12 and episodesNum 40 gives the tvSets text with 12.
						// Equal counts use the episodesNum text.
						int tvSets = data.TvSets();
						int episodesNum = data.EpisodesNum();
						if (tvSets > episodesNum)
						{
							text.text = "更新至" + tvSets + "集";
						}
						else if (tvSets < episodesNum)
						{
							text.text = "更新至" + tvSets + "集";
						}
						else
						{
							text.text = "共" + episodesNum + "集";
						}
						break;
					}
				case ViewUtil.VideoType.Variety:
					text.text = LanguageUtil.GetString(26, new object[]
					{
						ViewUtil.GetDateMM_DD(data.LatestTime())
					});
					break;
				default:
					text.text = string.Empty;
					break;
			}
		}

		/// <summary>
		/// Shared fill path for every list. It reports the cell's exposure, sets the corner label,
		/// subtitle, titles and poster, marks the currently playing item as masked and
		/// non-interactive, and binds the click handler that starts playback.
		/// </summary>
		private void FillCellBySquareInterface(GRecommendItem item, int index, PsRecommendSquare data)
		{
			// Exposure is only counted while the view is showing; ShowContentStatistic also stays
			// silent until the first ShowStatisticContent.
			if (base.ViewStatus == ViewStatus.Show)
			{
				this.ShowContentStatistic(index, data.QipuId().ToString(), (data.Pingback != null) ? data.Pingback.ToBabelDict() : null);
			}
			ViewUtil.SetPosterCorner(item.m_corner_bg.GetComponent<Image>(), item.txt_cornerText, data);
			this.SetSubtitle(item.txt_subtitleText, data);
			ViewUtil.SetLableText(item.txt_title_forcusText, data.Name());
			ViewUtil.SetLableText(item.txt_title_normalText, data.Name());
			// The title size is set again on each fill because panel cells are reused between
			// indices.
			item.txt_title_forcusText.rectTransform.sizeDelta = new Vector2(115f, 55f);
			item.ykbtn_itemYKButton.HandleOut();
			bool isPlaying = this._pageData.IsCurrentPlaying(data.QipuId(), this._currentShowIndex);
			item.m_mask.SetActiveBetter(isPlaying);
			item.m_playing.SetActiveBetter(isPlaying);
			item.ykbtn_itemYKButton.Interactable = !isPlaying;
			// The first callback tints the card with _deaultColor and shows the default logo; the
			// second restores white and hides the logo.
			ViewUtil.SetTexturePic(item.rmg_cardRawImage, data, ImageUtils.ImageType.SmallLandscape, delegate
			{
				item.rmg_cardRawImage.color = this._deaultColor;
				item.m_defaultLogo.SetActiveBetter(true);
			}, delegate
			{
				item.rmg_cardRawImage.color = Color.white;
				item.m_defaultLogo.SetActiveBetter(false);
			});
			// The handler captures data and index of this fill. A later fill of the same cell
			// binds a new handler through SetOnSelected.
			item.ykbtn_itemYKButton.SetOnSelected(null, delegate (object o)
			{
				// Playing state is checked again at click time, since another item may have
				// started since the cell was filled.
				if (this._pageData.IsCurrentPlaying(data.QipuId(), this._currentShowIndex))
				{
					return;
				}
				int pageType = this._pageTypes[this._currentShowIndex];
				string getDordaTorVideoStaticPageString = ScriptManager.GetInstance().GetDordaTorVideoStaticPageString;
				string eventParams = string.Empty;
				// Recommend and relatives clicks send event parameter "2"; topic and super
				// category send an empty string.
				if (pageType == YKVideoPlayPageData.RECOMMEND)
				{
					eventParams = 2.ToString();
				}
				else if (pageType == YKVideoPlayPageData.RELATIVES)
				{
					eventParams = 2.ToString();
				}
				// Positions are one-based, so index 0 is reported as "play1".
				string position = (index + 1).ToString();
				string currentStaticBlock = this.GetCurrentStaticBlock();
				YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().RefreshVideoPlayStatisticInput("play_suggest", getDordaTorVideoStaticPageString, currentStaticBlock, eventParams, "play", string.Format("{0}{1}", "play", position), position, data.ChnId(), string.Empty, string.Empty, StatisticDict.VideoSourceL2.Default, data.QipuId().ToString());
				// Playback is requested between the play-input statistic and the rseat click
				// statistic. Recommend items with a pingback, and relatives items with one, send
				// its T20 and Babel dictionaries; the rest use the plain rseat call.
				this.TryPlayVideo(data);
				if (pageType == YKVideoPlayPageData.RECOMMEND && data.Pingback != null)
				{
					YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClickWithPositionAndQipiIdAndCustom(StatisticUtil.GetStatisticCurrentPlayVideoType, currentStaticBlock, "play", position, data.QipuId().ToString(), 2, string.Empty, data.Pingback.ToT20Dict(), data.Pingback.ToBabelDict());
				}
				else if (pageType == YKVideoPlayPageData.RELATIVES)
				{
					if (data.Pingback != null)
					{
						YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClickWithPositionAndQipiIdAndCustom(StatisticUtil.GetStatisticCurrentPlayVideoType, currentStaticBlock, "play", position, data.QipuId().ToString(), 2, string.Empty, data.Pingback.ToT20Dict(), data.Pingback.ToBabelDict());
					}
					else
					{
						YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClickWithPositionAndQipiId(StatisticUtil.GetStatisticCurrentPlayVideoType, currentStaticBlock, "play", position, data.QipuId().ToString(), string.Empty);
					}
				}
				else
				{
					YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClickWithPositionAndQipiId(StatisticUtil.GetStatisticCurrentPlayVideoType, currentStaticBlock, "play", position, data.QipuId().ToString(), string.Empty);
				}
			});
			// Reached when the last cell (index _dataCount - 1) is filled.
			if (index == this._dataCount - 1)
			{
				this.DragToEnd();
			}
		}

		/// <summary>
		/// Sends one item's exposure statistic as "play{position}", with custom type 2 for
		/// recommend and relatives and -1 otherwise.
		/// </summary>
		private void ShowContentStatistic(int index, string qipuId, Dictionary<string, string> customDic)
		{
			// Returns silently from OnCreate until the first ShowStatisticContent clears
			// isCreateStatistic.
			if (this.isCreateStatistic)
			{
				return;
			}
			string arg = (index + 1).ToString();
			string currentStaticBlock = this.GetCurrentStaticBlock();
			int pageType = this._pageTypes[this._currentShowIndex];
			int customType = -1;
			if (pageType == YKVideoPlayPageData.RECOMMEND)
			{
				customType = 2;
			}
			else if (pageType == YKVideoPlayPageData.RELATIVES)
			{
				customType = 2;
			}
			YKStatisticMgr.GetInstance().GetStatisticBase().OnActionShowContent(RPAGE.Current_RPAGE, currentStaticBlock, string.Format("play{0}", arg), customType, qipuId, string.Empty, customDic);
		}

		/// <summary>
		/// Asks YKVideoPlayBoot to play the item, tagging the source by tab. Topic also passes the
		/// subject id and name; relatives take the album path when CurPlayAlbumQpid % 100 == 1 (for
		/// example 5201 % 100 = 1), and the plain path otherwise.
		/// </summary>
		private void TryPlayVideo(PsRecommendSquare data)
		{
			int pageType = this._pageTypes[this._currentShowIndex];
			if (pageType == YKVideoPlayPageData.TOPIC)
			{
				YKVideoPlayBoot.Ins.TryPlayVideo(data, this._pageData.SubjectQpId, this._pageData.SubjectName, VideoWhereSourceType.SubjectTopic, AutoPlayType.None);
			}
			else if (pageType == YKVideoPlayPageData.SUPERCATEGORY)
			{
				YKVideoPlayBoot.Ins.TryPlayVideo(data, 0L, string.Empty, VideoWhereSourceType.Recommend, AutoPlayType.None);
			}
			else if (pageType == YKVideoPlayPageData.RECOMMEND)
			{
				YKVideoPlayBoot.Ins.TryPlayVideo(data, 0L, string.Empty, VideoWhereSourceType.GuessLike, AutoPlayType.None);
			}
			else if (pageType == YKVideoPlayPageData.RELATIVES)
			{
				if (this._pageData.CurPlayAlbumQpid % 100L == 1L)
				{
					YKVideoPlayBoot.Ins.TryPlayVideoForAlbum(data, this._pageData.CurPlayAlbumQpid, 0L, string.Empty, VideoWhereSourceType.PeripheralVideo, AutoPlayType.None);
				}
				else
				{
					YKVideoPlayBoot.Ins.TryPlayVideo(data, 0L, string.Empty, VideoWhereSourceType.PeripheralVideo, AutoPlayType.None);
				}
			}
		}

		private void DragToEnd()
		{
		}

		/// <summary>
		/// Reapplies only the playing state to every existing cell of the relatives list, without
		/// rebuilding the panel.
		/// </summary>
		private void UpdatePeripheralData()
		{
			this._uiScrollPanel.UpdateAllCell(new UIScrollPanel.FillCell(this.UpdateRelativesListCell));
		}

		/// <summary>
		/// Like FillCellBySquareInterface but limited to the mask, playing marker, interactivity
		/// and title size; text, poster and click handler stay as they were.
		/// </summary>
		private void UpdateRelativesListCell(GameObject go, int index)
		{
			GRecommendItem item = go.GetComponent<GRecommendItem>();
			SquareInterface data = this._pageData.RelativesList[index];
			item.ykbtn_itemYKButton.HandleOut();
			bool isPlaying = this._pageData.IsCurrentPlaying(data.QipuId(), this._currentShowIndex);
			item.m_mask.SetActiveBetter(isPlaying);
			item.m_playing.SetActiveBetter(isPlaying);
			item.ykbtn_itemYKButton.Interactable = !isPlaying;
			item.txt_title_forcusText.rectTransform.sizeDelta = new Vector2(115f, 55f);
		}

		/// <summary>
		/// Animated form of MoveToIndexNoAnimation; the same row rules apply.
		/// </summary>
		private void MoveToIndex(int index)
		{
			if (index < 0)
			{
				return;
			}
			// Lists with fewer than 7 items are never scrolled.
			if (this._dataCount < 7)
			{
				return;
			}
			// Two items per row: index 9 is row 4.
			int row = index / 2;
			int start;
			int end = -1;
			this._uiScrollPanel.CalVisibleRange(out start, out end);
			// Scrolls only when the target row is at or before the first visible row, or at or
			// past the last one. For example, with visible rows 0-3, rows 1 and 2 stay put.
			if (start + 1 > row || end - 1 < row)
			{
				// Near the end the target is pulled back so three rows remain. With 10 items
				// rowCount is (10 + 1) / 2 = 5, and row 4 gives 5 - 4 = 1 < 3, so the panel moves
				// to row 2.
				int rowCount = (this._dataCount + 1) / 2;
				if (rowCount - row < 3)
				{
					row = rowCount - 3;
				}
				this._uiScrollPanel.MoveToAnimation(row);
			}
		}

		/// <summary>
		/// Scrolls the panel so the item at index is in view; used when a tab is built. The rules
		/// match MoveToIndex, but MoveTo is used instead of MoveToAnimation.
		/// </summary>
		private void MoveToIndexNoAnimation(int index)
		{
			if (index < 0)
			{
				return;
			}
			if (this._dataCount < 7)
			{
				return;
			}
			int row = index / 2;
			int start;
			int end = -1;
			this._uiScrollPanel.CalVisibleRange(out start, out end);
			if (start + 1 > row || end - 1 < row)
			{
				int rowCount = (this._dataCount + 1) / 2;
				if (rowCount - row < 3)
				{
					row = rowCount - 3;
				}
				this._uiScrollPanel.MoveTo(row);
			}
		}

		/// <summary>
		/// Retry from the no-network hint: it clears state and calls FirstRequireData, not the
		/// FirstRequireDataC used in OnCreate and ChangeQpId.
		/// </summary>
		private void OnClickNoNetBtn(object arg)
		{
			this.Clear();
			this._gRecommend.m_no_net.SetActive(false);
			this._pageData.FirstRequireData();
		}

		/// <summary>
		/// Reports a tab click: the event parameter names the clicked tab's type, and the block
		/// name comes from the still-current tab.
		/// </summary>
		private void OnClickTabStatistic(int rseatIndex)
		{
			string eventParams = string.Empty;
			int pageType = this._pageTypes[rseatIndex];
			if (pageType == YKVideoPlayPageData.TOPIC)
			{
				eventParams = "topic";
			}
			else if (pageType == YKVideoPlayPageData.SUPERCATEGORY)
			{
				eventParams = "relative";
			}
			else if (pageType == YKVideoPlayPageData.RECOMMEND)
			{
				eventParams = "suggest";
			}
			else if (pageType == YKVideoPlayPageData.RELATIVES)
			{
				eventParams = "periphery";
			}
			string currentStaticBlock = this.GetCurrentStaticBlock();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, currentStaticBlock, eventParams, string.Empty);
		}

		/// <summary>
		/// Hiding a view that was never created does nothing; otherwise _isOnShow clears, so block
		/// statistics wait for the next OnShow.
		/// </summary>
		public override void OnHide()
		{
			if (!this._isCreate)
			{
				return;
			}
			base.OnHide();
			this._isOnShow = false;
		}

		/// <summary>
		/// Undoes every EventMgr and message-service subscription made in OnCreate before the base
		/// teardown. _isCreate guards against running it twice.
		/// </summary>
		public override void OnKill()
		{
			if (!this._isCreate)
			{
				return;
			}
			EventMgr.InitLeftRecommend -= new Action(this.InitLeftRecommend);
			EventMgr.RefreshTopicUi -= new Action(this.RefreshTopicUi);
			EventMgr.RefreshRelatedUi -= new Action(this.RefreshRelatedUi);
			EventMgr.RefreshRecommendUi -= new Action(this.RefreshRecommendUi);
			EventMgr.RefreshPeripheralVideoUi -= new Action(this.RefreshPeripheralUi);
			EventMgr.RefreshPeripheralVideoUiResetPos -= new Action(this.RefreshPeripheralUiResetPos);
			EventMgr.InternetNotReachable -= new Action(this.InternetNotReachable);
			VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, new MessageService.MessageReceiver(this.OnDORDATORVideoInfoChanged));
			VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoNeedRefreshUIPosition, new MessageService.MessageReceiver(this.OnDORDATORVideoNeedRefreshUIPosition));
			base.OnKill();
			this._isCreate = false;
		}

		/// <summary>
		/// Each Refresh* handler acts only when its list is the active tab, and then refills the
		/// panel with that list's new count.
		/// </summary>
		private void RefreshRecommendUi()
		{
			if (this._pageTypes[this._currentShowIndex] != YKVideoPlayPageData.RECOMMEND)
			{
				return;
			}
			this.RefreshRecommendData(this._pageData.RecommendList.Count);
		}

		private void RefreshRelatedUi()
		{
			if (this._pageTypes[this._currentShowIndex] != YKVideoPlayPageData.SUPERCATEGORY)
			{
				return;
			}
			this.RefreshRecommendData(this._pageData.SuperCategoryList.Count);
		}

		private void RefreshTopicUi()
		{
			if (this._pageTypes[this._currentShowIndex] != YKVideoPlayPageData.TOPIC)
			{
				return;
			}
			this.RefreshRecommendData(this._pageData.TopicList.Count);
		}

		private void RefreshPeripheralUi()
		{
			if (this._pageTypes[this._currentShowIndex] != YKVideoPlayPageData.RELATIVES)
			{
				return;
			}
			this.RefreshRecommendData(this._pageData.RelativesList.Count);
		}

		/// <summary>
		/// Resets the tab index to -1 (no tab) and empties the page data and the scroll panel.
		/// Methods that index _pageTypes[_currentShowIndex] need a later InitLeftRecommend before
		/// they run again.
		/// </summary>
		private void Clear()
		{
			this._currentShowIndex = -1;
			this._pageData.Clear();
			this._uiScrollPanel.Clear();
		}

		/// <summary>
		/// Sends the block exposure for the active tab. Recommend and relatives include pingback
		/// data, including the joined visible-item values, when it exists, and the visible items'
		/// content statistics follow when isShowContentStatistic is true.
		/// </summary>
		private void ShowStaticBlock(bool isShowContentStatistic)
		{
			string currentStaticBlock = this.GetCurrentStaticBlock();
			// An empty block name means no tab is chosen or the type matches no known code, and
			// nothing is reported.
			if (string.IsNullOrEmpty(currentStaticBlock))
			{
				return;
			}
			if (this._pageTypes[this._currentShowIndex] == YKVideoPlayPageData.RECOMMEND)
			{
				// Without recommend pingback data no block statistic is sent for this tab, unlike
				// relatives, which falls back to a plain OnShowBlock.
				if (this._pageData.PsRecommendData != null && this._pageData.PsRecommendData.Pingback != null)
				{
					int totalNum = 0;
					Dictionary<string, string> recommendShowData = this.GetRecommendShowData(this._pageData.PsRecommendData.Pingback.ToT21Dict(), out totalNum);
					YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlockWithCustomForMirror(currentStaticBlock, 2, recommendShowData, totalNum, "0");
					YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlockWithCustomForBabel(currentStaticBlock, 2, this._pageData.PsRecommendData.Pingback.ToBabelDict(), string.Empty, string.Empty);
				}
			}
			else if (this._pageTypes[this._currentShowIndex] == YKVideoPlayPageData.RELATIVES)
			{
				if (this._pageData.PsPeripheralData != null)
				{
					if (this._pageData.PsPeripheralData.Pingback == null)
					{
						YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock(currentStaticBlock, string.Empty, string.Empty);
					}
					else
					{
						int totalNum2 = 0;
						Dictionary<string, string> peripheralDataShowData = this.GetPeripheralDataShowData(this._pageData.PsPeripheralData.Pingback.ToT21Dict(), out totalNum2);
						YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlockWithCustomForMirror(currentStaticBlock, 2, peripheralDataShowData, totalNum2, "0");
						YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlockWithCustomForBabel(currentStaticBlock, 2, this._pageData.PsPeripheralData.Pingback.ToBabelDict(), string.Empty, string.Empty);
					}
				}
			}
			else
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock(currentStaticBlock, string.Empty, string.Empty);
			}
			if (isShowContentStatistic)
			{
				this.ShowStatisticContent();
			}
		}

		/// <summary>
		/// Reports exposure for every item in the panel's visible lines and clears
		/// isCreateStatistic, which unblocks the per-cell statistics in ShowContentStatistic.
		/// </summary>
		private void ShowStatisticContent()
		{
			// The flag is cleared before the block check, so the per-cell statistics unblock even
			// when this call returns early.
			this.isCreateStatistic = false;
			string currentStaticBlock = this.GetCurrentStaticBlock();
			if (string.IsNullOrEmpty(currentStaticBlock))
			{
				return;
			}
			List<PsRecommendSquare> topicList = this._pageData.TopicList;
			// Lines hold two items: LineBegin 1 and LineEnd 3 give items 2 to 7, reported as play3
			// to play8.
			int begin = Math.Max(this._uiScrollPanel.LineBegin * 2, 0);
			int end = (this._uiScrollPanel.LineEnd + 1) * 2;
			int pageType = this._pageTypes[this._currentShowIndex];
			int customType = -1;
			if (pageType == YKVideoPlayPageData.TOPIC)
			{
				// _dataCount is reset from the active list here too, so the bound below matches
				// the list actually read.
				this._dataCount = this._pageData.TopicList.Count;
				topicList = this._pageData.TopicList;
			}
			else if (pageType == YKVideoPlayPageData.SUPERCATEGORY)
			{
				this._dataCount = this._pageData.SuperCategoryList.Count;
				topicList = this._pageData.SuperCategoryList;
			}
			else if (pageType == YKVideoPlayPageData.RECOMMEND)
			{
				if (this._pageData.PsRecommendData != null && this._pageData.PsRecommendData.Pingback != null)
				{
					customType = 2;
				}
				this._dataCount = this._pageData.RecommendList.Count;
				topicList = this._pageData.RecommendList;
			}
			else if (pageType == YKVideoPlayPageData.RELATIVES)
			{
				if (this._pageData.PsPeripheralData != null && this._pageData.PsPeripheralData.Pingback != null)
				{
					customType = 2;
				}
				this._dataCount = this._pageData.RelativesList.Count;
				topicList = this._pageData.RelativesList;
			}
			// The loop stops at the list's end, so a partly filled last line is not read beyond
			// the list.
			for (int i = begin; i < end; i++)
			{
				if (i >= this._dataCount)
				{
					break;
				}
				// Items without a pingback send a null custom dictionary.
				Dictionary<string, string> customDic = (topicList[i].Pingback != null) ? topicList[i].Pingback.ToBabelDict() : null;
				YKStatisticMgr.GetInstance().GetStatisticBase().OnActionShowContent(RPAGE.Current_RPAGE, currentStaticBlock, string.Format("play{0}", i + 1), customType, topicList[i].QipuId().ToString(), string.Empty, customDic);
			}
		}

		/// <summary>
		/// Lazily creates one reusable StringBuilder per key in keyAry, in the same order; the
		/// Get*ShowData methods clear and refill them on each call.
		/// </summary>
		protected List<StringBuilder> sbList
		{
			get
			{
				if (this._sbList == null)
				{
					this._sbList = new List<StringBuilder>(this.keyAry.Length);
					for (int i = 0; i < this.keyAry.Length; i++)
					{
						this._sbList.Add(new StringBuilder());
					}
				}
				return this._sbList;
			}
		}

		/// <summary>
		/// Copies the block pingback and adds, for each key in keyAry, the comma-joined values of
		/// that key over the visible recommend items. totalNum is the number of items covered, for
		/// example begin 0, end 6 and 4 items gives 4.
		/// </summary>
		private Dictionary<string, string> GetRecommendShowData(Dictionary<string, string> pingBack, out int totalNum)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.AddRange(pingBack, true);
			// Builders are reused between calls, so each is emptied first.
			for (int i = 0; i < this.sbList.Count; i++)
			{
				this.sbList[i].Length = 0;
			}
			int begin = Math.Max(this._uiScrollPanel.LineBegin * 2, 0);
			int end = (this._uiScrollPanel.LineEnd + 1) * 2;
			for (int j = begin; j < end; j++)
			{
				if (j >= this._pageData.RecommendList.Count)
				{
					break;
				}
				// Every item after the first adds a comma, even without a pingback, so positions
				// stay aligned: items 1, none, 3 give "1,,3".
				if (j != begin)
				{
					for (int k = 0; k < this.sbList.Count; k++)
					{
						this.sbList[k].Append(",");
					}
				}
				PsPingback pingback = this._pageData.RecommendList[j].Pingback;
				if (pingback != null)
				{
					for (int l = 0; l < this.sbList.Count; l++)
					{
						this.sbList[l].Append(pingback.GetValue(this.keyAry[l]));
					}
				}
			}
			for (int m = 0; m < this.sbList.Count; m++)
			{
				dictionary.Add(this.keyAry[m], this.sbList[m].ToString());
			}
			totalNum = Mathf.Min(end, this._pageData.RecommendList.Count) - begin;
			return dictionary;
		}

		/// <summary>
		/// Same as GetRecommendShowData, but reads the relatives list.
		/// </summary>
		private Dictionary<string, string> GetPeripheralDataShowData(Dictionary<string, string> pingBack, out int totalNum)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.AddRange(pingBack, true);
			for (int i = 0; i < this.sbList.Count; i++)
			{
				this.sbList[i].Length = 0;
			}
			int begin = Math.Max(this._uiScrollPanel.LineBegin * 2, 0);
			int end = (this._uiScrollPanel.LineEnd + 1) * 2;
			for (int j = begin; j < end; j++)
			{
				if (j >= this._pageData.RelativesList.Count)
				{
					break;
				}
				if (j != begin)
				{
					for (int k = 0; k < this.sbList.Count; k++)
					{
						this.sbList[k].Append(",");
					}
				}
				PsPingback pingback = this._pageData.RelativesList[j].Pingback;
				if (pingback != null)
				{
					for (int l = 0; l < this.sbList.Count; l++)
					{
						this.sbList[l].Append(pingback.GetValue(this.keyAry[l]));
					}
				}
			}
			for (int m = 0; m < this.sbList.Count; m++)
			{
				dictionary.Add(this.keyAry[m], this.sbList[m].ToString());
			}
			totalNum = Mathf.Min(end, this._pageData.RelativesList.Count) - begin;
			return dictionary;
		}

		/// <summary>
		/// Maps the active tab's type code to its statistics block name; it returns an empty string
		/// when no tab is chosen or no code matches.
		/// </summary>
		private string GetCurrentStaticBlock()
		{
			string result = string.Empty;
			if (this._currentShowIndex < 0)
			{
				return result;
			}
			int pageType = this._pageTypes[this._currentShowIndex];
			if (pageType == YKVideoPlayPageData.TOPIC)
			{
				result = "rec_topic";
			}
			else if (pageType == YKVideoPlayPageData.SUPERCATEGORY)
			{
				result = "rec_relative";
			}
			else if (pageType == YKVideoPlayPageData.RECOMMEND)
			{
				result = "rec_suggest";
			}
			else if (pageType == YKVideoPlayPageData.RELATIVES)
			{
				result = "rec_periphery";
			}
			return result;
		}

		public YKVideoRecommendViewCtrl()
		{
		}

		/// <summary>
		/// Two-column scroll panel holding the active tab's cells.
		/// </summary>
		private UIScrollPanel _uiScrollPanel;

		private Transform _initParent;

		/// <summary>
		/// True between OnShow and OnHide; gates the block statistics in SetCurrentView.
		/// </summary>
		private bool _isOnShow;

		/// <summary>
		/// Set by OnCreate, cleared by OnKill; OnHide and OnKill do nothing while it is false.
		/// </summary>
		private bool _isCreate;

		private YKVideoPlayPageData _pageData;

		/// <summary>
		/// Type codes in tab order, assigned from _pageData.ShowList in OnCreate and compared
		/// against the static codes on YKVideoPlayPageData.
		/// </summary>
		private List<int> _pageTypes = new List<int>();

		private GRecommend _gRecommend;

		private YKControl_ScrollView _scrollView;

		private YK_FocusWidget _focusWidget;

		/// <summary>
		/// Index into _pageTypes of the active tab; -1 means no tab is chosen.
		/// </summary>
		private int _currentShowIndex = -1;

		/// <summary>
		/// Item count of the active tab's list, used to size the panel and bound scrolling and
		/// statistics.
		/// </summary>
		private int _dataCount;

		private Texture _defaultTex;

		private long _currentDetailId;

		private long _currentPlatVideoId;

		/// <summary>
		/// Index the active tab scrolls to when built: 0, or the playing video's index for
		/// relatives.
		/// </summary>
		private int _currentPlayIndex;

		/// <summary>
		/// True from OnCreate until the first ShowStatisticContent; while true, per-cell exposure
		/// statistics are suppressed.
		/// </summary>
		private bool isCreateStatistic;

		private List<StringBuilder> _sbList;

		/// <summary>
		/// Tint applied to the poster by the first SetTexturePic callback, together with the
		/// default logo.
		/// </summary>
		private Color _deaultColor = new Color(0.169f, 0.161f, 0.22f, 0.925f);

		/// <summary>
		/// Pingback keys whose per-item values are comma-joined into the block statistics, one
		/// builder in sbList per key.
		/// </summary>
		protected string[] keyAry = new string[]
		{
			"r_rank",
			"r_aidlist",
			"r_cid",
			"r_isVip",
			"r_source"
		};
	}
}
