/*
 * Reports page, block, content and click statistics for a film-selection screen whose pages sit in
 * a navigation bar. SetStatisticData supplies the nav page list and the tab index list. ShowPage
 * then caches the current page and ShowModuleBlock caches the current card on it. Later click and
 * content reports take their rpage, block and position from these two cached values. While
 * isJumpAction is set, page and card shows are ignored. A data source type 2 card with a nav card
 * has its block report held back, and the next ShowModuleBlockWithContent call sends it as one
 * combined report built from its content pingbacks.
 */
using System.Collections.Generic;
using static ValleTra.DordatorVideo;
using UnityEngine;

namespace ValleTra.YKUI
{
	public class YKSelectFilmStatistic : YkStatisticBase
	{
		private List<PsPage> _pageList;

		/// <summary>
		/// Tab indices in nav order; GetCalIndex finds _pageIndex in this list and steps through it
		/// cyclically.
		/// </summary>
		private List<int> _indexAry;

		/// <summary>
		/// Position of the current page in _pageList, written by CheckInNavList; stays -1 until a
		/// page matches.
		/// </summary>
		private int _pageIndex = -1;

		private PsPage _cachePage;

		private CardItem _cacheCard;

		public bool isJumpAction;

		public bool isShowRapge;

		public VoidCallBack onSelectFilm;

		public void SetStatisticData(List<PsPage> data, List<int> indexAry)
		{
			_pageList = data;
			_indexAry = indexAry;
		}

		public void ShowPage(PsPage page)
		{
			// CheckInNavList also updates _pageIndex, so a page outside the nav list leaves both
			// the cache and the index unchanged.
			if (!isJumpAction && CheckInNavList(page))
			{
				_cachePage = page;
				// Clearing the card lets the first card shown on the new page be reported, even if
				// it has the same cardID as the last card of the previous page.
				_cacheCard = null;
				OnShowPage(page.RPage(), "pt_tab_");
				OnShowBlock("navbar", string.Empty, string.Empty);
				OnShowBlock("function", string.Empty, string.Empty);
				OnShowBlock("sandTable_navbar", string.Empty, string.Empty);
				ScriptManager.GetInstance().PanoramaFilterlMgr.TriggerShowUFOBlock();
				SandBoxManager.GetInstance.ShowSandboxContentStatistic();
				isShowRapge = true;
				if (onSelectFilm != null)
				{
					onSelectFilm();
				}
			}
		}

		public void ShowSandTabelContent(int menuIndex)
		{
			OnActionShowContent(_cachePage.RPage(), "sandTable_navbar", string.Format("fromST_tab{0}", menuIndex + 1));
		}

		public void ShowModuleBlock(CardItem card)
		{
			// A card is reported once: repeated shows of the same cardID are dropped until another
			// card is shown or the page changes.
			if (!isJumpAction && CheckInPage(card) && (_cacheCard == null || _cacheCard.cardID != card.cardID))
			{
				_cacheCard = card;
				PsCard navCard = ProxyServer.Inst.GetNavCard(_cacheCard.cardID);
				// A result of -1 means the type is not recognised; such cards fall back to a plain
				// block report, and only a nonzero type is logged.
				if (ParseDataSourceType(_cacheCard.dataSourceType) != -1)
				{
					if (ParseDataSourceType(_cacheCard.dataSourceType) == 2 && navCard != null)
					{
						OnShowBlockWithCustomForBabel(GetBlock(), _cacheCard.dataSourceType, navCard.Pingback.ToBabelDict(), GetPositionStartWithOne(card).ToString(), "bt_BIcard_");
						// Marks the block report as pending so the next ShowModuleBlockWithContent
						// builds and sends it with the content values.
						_delayShowBlock = true;
					}
					else
					{
						OnShowBlockWithCRType(GetBlock(), _cacheCard.dataSourceType, GetPositionStartWithOne(card).ToString(), "bt_card_");
					}
				}
				else
				{
					if (_cacheCard.dataSourceType != 0)
					{
						DordatorLog.LogError(STATISTIC_LOG, string.Format("异常的dataSourceType = ({0}) cardId = ({1})", _cacheCard.dataSourceType, _cacheCard.cardID), false);
					}
					OnShowBlock(card.block, GetPositionStartWithOne(card).ToString(), "bt_card_");
				}
			}
		}

		/// <summary>
		/// startIndex is the zero-based offset of the first item, so item i gets rseat number
		/// startIndex+i+1; for example startIndex 4 makes the first item play5 or click5.
		/// </summary>
		public void ShowModuleBlockWithContent(List<PsSquare> contentList, int startIndex)
		{
			if (_cacheCard == null)
			{
				return;
			}
			if (!_delayShowBlock)
			{
				for (int i = 0; i < contentList.Count; i++)
				{
					PsSquare psSquare = contentList[i];
					Dictionary<string, string> dict = ((psSquare.Pingback == null) ? null : psSquare.Pingback.ToBabelDict());
					OnActionShowContent(RPAGE.Current_RPAGE, GetBlock(), GetCardElementRseat(psSquare, startIndex + i + 1), _cacheCard.dataSourceType, psSquare.QipuId().ToString(), GetBlockPosition(), dict);
				}
				return;
			}
			// Pending path: starts the block dictionary from the card's T21 pingback and empties
			// every per-key builder before collecting values.
			PsCard psCard = ProxyServer.Inst.GetNavCard(_cacheCard.cardID);
			ClearDict();
			foreach (KeyValuePair<string, string> item in psCard.Pingback.ToT21Dict())
			{
				_dict.Add(item.Key, item.Value);
			}
			for (int j = 0; j < sbList.Count; j++)
			{
				sbList[j].Length = 0;
			}
			for (int k = 0; k < contentList.Count; k++)
			{
				PsSquare psSquare = contentList[k];
				Dictionary<string, string> dict = ((psSquare.Pingback == null) ? null : psSquare.Pingback.ToBabelDict());
				OnActionShowContent(RPAGE.Current_RPAGE, GetBlock(), GetCardElementRseat(psSquare, startIndex + k + 1), _cacheCard.dataSourceType, psSquare.QipuId().ToString(), GetBlockPosition(), dict);
				// The comma goes in before every item but the first, including items without a
				// pingback, so positions stay aligned; three items where the middle one lacks a
				// pingback give "a,,c".
				if (k != 0)
				{
					for (int l = 0; l < sbList.Count; l++)
					{
						sbList[l].Append(",");
					}
				}
				PsPingback pingback = contentList[k].Pingback;
				if (pingback == null)
				{
					continue;
				}
				for (int m = 0; m < sbList.Count; m++)
				{
					sbList[m].Append(pingback.GetValue(keyAry[m]));
				}
			}
			// Each key gets the joined value list, then one block report with the item count is
			// sent and the flag is cleared, so later calls take the per-item path.
			for (int n = 0; n < sbList.Count; n++)
			{
				_dict.Add(keyAry[n], sbList[n].ToString());
			}
			OnShowBlockWithCustomForMirror(GetBlock(), _cacheCard.dataSourceType, _dict, contentList.Count, "0");
			_delayShowBlock = false;
		}

		private string GetCardElementRseat(PsSquare data, int index)
		{
			// Quick-entry squares, topic lists in modules that can show topics, and sport
			// entrances count as clicks; every other square counts as play.
			if (data.squareType == PsSquareType.KuaiSuRuKou || (data.squareType == PsSquareType.BoDan && WidgetModuleUtils.CheckCanShowTopic(_cacheCard.module)) || SportSquareEntrance.IsEntrance(data))
			{
				return string.Format("click{0}", index);
			}
			return string.Format("play{0}", index);
		}

		public void OnSelectFilmHandleBack()
		{
			OnRseatOver(GetRpage(), "function", "control_back");
		}

		public void ClickFunction(string rseat)
		{
			OnRseatClick(GetRpage(), "function", rseat);
		}

		public void ClickFunctionSearch(string rseat)
		{
			OnRseatClickWithA(GetRpage(), "function", rseat, "search");
		}

		public void ClickMore(string rseat)
		{
			OnRseatClick(GetRpage(), GetBlock(), rseat, GetBlockPosition());
		}

		public void ClickDislike()
		{
			OnRseatClick(GetRpage(), GetBlock(), "unlike", GetBlockPosition());
		}

		public void ClickDislikeGuideOk()
		{
			OnRseatClick(GetRpage(), "unlikeDialog", "ok");
		}

		public void ClickDislikeGuideCancel()
		{
			OnRseatClick(GetRpage(), "unlikeDialog", "control_ok");
		}

		/// <summary>
		/// Does nothing until both a page and a card are cached; the reported tab number is the
		/// neighbouring tab index plus one.
		/// </summary>
		public void ClickTab(bool isClick, bool add)
		{
			if (_cachePage != null && _cacheCard != null)
			{
				int calIndex = GetCalIndex(add);
				OnRseatClick(GetRpage(), "navbar", string.Format(isClick ? "tab{0}_click" : "tab{0}", calIndex + 1));
			}
		}

		public void ClickScrollBar()
		{
			OnRseatClick(GetRpage(), "function", "scroll");
		}

		/// <summary>
		/// Wraps at both ends; with _indexAry [0,2,5] and _pageIndex 5, add moves from position 2
		/// to 0 and returns 0, and !add from position 0 returns 5.
		/// </summary>
		private int GetCalIndex(bool add)
		{
			int index = _indexAry.IndexOf(_pageIndex);
			if (add)
			{
				if (index == _indexAry.Count - 1)
				{
					index = 0;
				}
				else
				{
					index++;
				}
			}
			else if (index == 0)
			{
				index = _indexAry.Count - 1;
			}
			else
			{
				index--;
			}
			return _indexAry[index];
		}

		private bool CheckInNavList(PsPage page)
		{
			if (_pageList == null || page == null)
			{
				return false;
			}
			for (int i = 0; i < _pageList.Count; i++)
			{
				if (_pageList[i].Id() == page.Id())
				{
					_pageIndex = i;
					return true;
				}
			}
			return false;
		}

		private bool CheckInPage(CardItem card)
		{
			if (_cachePage == null)
			{
				return false;
			}
			List<CardItem> cardItemList = _cachePage.GetCardItemList();
			for (int i = 0; i < cardItemList.Count; i++)
			{
				if (cardItemList[i].cardID == card.cardID)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// One-based position of the card on the cached page; 0 when no page is cached or the card
		/// is not on it.
		/// </summary>
		private int GetPositionStartWithOne(CardItem card)
		{
			if (_cachePage == null)
			{
				return 0;
			}
			List<CardItem> cardItemList = _cachePage.GetCardItemList();
			for (int i = 0; i < cardItemList.Count; i++)
			{
				if (cardItemList[i].cardID == card.cardID)
				{
					return i + 1;
				}
			}
			return 0;
		}

		public string GetRpage()
		{
			if (_cachePage != null)
			{
				return _cachePage.RPage();
			}
			return string.Empty;
		}

		public string GetBlock()
		{
			if (_cacheCard != null)
			{
				return _cacheCard.block;
			}
			return string.Empty;
		}

		public string GetBlockPosition()
		{
			if (_cacheCard == null)
			{
				return string.Empty;
			}
			int positionStartWithOne = GetPositionStartWithOne(_cacheCard);
			// A card missing from the page gives position 0, which is reported as an empty string.
			if (positionStartWithOne > 0)
			{
				return positionStartWithOne.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the raw type only when it is recognised; otherwise it returns -1 and logs any
		/// nonzero type.
		/// </summary>
		public int GetCacheCardDataSourceType()
		{
			if (_cacheCard == null)
			{
				return -1;
			}
			if (ParseDataSourceType(_cacheCard.dataSourceType) != -1)
			{
				return _cacheCard.dataSourceType;
			}
			if (_cacheCard.dataSourceType != 0)
			{
				DordatorLog.LogError(STATISTIC_LOG, string.Format("异常的dataSourceType = ({0}) cardId = ({1})", _cacheCard.dataSourceType, _cacheCard.cardID), false);
			}
			return -1;
		}

		public bool IsFirstPage()
		{
			if (_cachePage == null || _pageList == null)
			{
				return false;
			}
			// _pageList must hold at least one page here, since the first entry is read without a
			// count check.
			return _cachePage.Id() == _pageList[0].Id();
		}

		public string GetModuleId()
		{
			if (_cachePage != null)
			{
				return _cachePage.ModelId();
			}
			return string.Empty;
		}
	}
}
