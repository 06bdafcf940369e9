/*
 * Reports statistics for the sport secondary page: the page show, the sports_tab, sports_play and
 * sports_notice blocks, and scrolls and clicks inside them. Rpage is "sports_pg" only while the
 * page manager reports the sport page and is empty otherwise, so reports made elsewhere carry an
 * empty rpage. Content shows carry data source type 7 and a one-based rseat.
 */
using ValleTra;
public class YKSportSecondaryStatistic : ValleTra.YKUI.YkStatisticBase
{
	public string Rpage
	{
		get
		{
			if (ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentPageType() == ValleTra.YKUI.YKPageType.SportPage)
			{
				return "sports_pg";
			}
			return string.Empty;
		}
	}

	public int DataSourceType => 7;

	public void ShowPage()
	{
		OnShowPage(Rpage, string.Empty);
		EventMgr.TriggerEvent(EventMgr.ShowSportLiveBlock);
		ValleTra.ScriptManager.GetInstance().PanoramaFilterlMgr.TriggerShowUFOBlock();
	}

	public void ShowSandBox()
	{
		OnShowBlock("sandTable_navbar");
	}

	public void OnSystemShutdown()
	{
		// The shutdown click is reported only when IsAutoNext holds.
		if (IsAutoNext())
		{
			OnRseatClick(Rpage, "sports_tab", "system_shutdown");
		}
	}

	public void ShowBlockTags()
	{
		OnShowBlock("sports_tab");
	}

	public void OnTagsClick(int position)
	{
		OnRseatClickWithPosition(Rpage, "sports_tab", "click", position.ToString());
	}

	public void OnTagsScroll(bool down)
	{
		// down true reports pageUp and false reports pageDown; OnStartedScroll and OnPreviewScroll
		// map their flag the same way.
		string rseat = (down ? "pageUp" : "pageDown");
		OnRseatClick(Rpage, "sports_tab", rseat);
	}

	public void OnBack()
	{
		OnRseatClick(Rpage, "sports_tab", "back");
	}

	public void OnControlBack()
	{
		OnRseatClick(Rpage, "sports_tab", "control_back");
	}

	public void OnTagsContentShow(int position)
	{
		// position is zero-based, so position 0 is reported as click1.
		OnActionShowContent(Rpage, "sports_tab", string.Format("click{0}", position + 1), DataSourceType);
	}

	public void ShowBlockStarted()
	{
		OnShowBlock("sports_play");
	}

	public void OnStartedScroll(bool pageUpOrDown)
	{
		string rseat = (pageUpOrDown ? "pageUp" : "pageDown");
		OnRseatClick(Rpage, "sports_play", rseat);
	}

	public void OnStartedClickPageFlip(bool upOrDown)
	{
		string rseat = (upOrDown ? "pageUp_click" : "pageDown_click");
		OnRseatClick(Rpage, "sports_play", rseat);
	}

	public void OnStartedScrollBarClick()
	{
		OnRseatClick(Rpage, "sports_play", "scroll");
	}

	public void OnScrollContentShow(int position, string qpid)
	{
		// Same numbering as the tags: position 2 becomes play3, sent with the content id qpid.
		OnActionShowContent(Rpage, "sports_play", string.Format("play{0}", position + 1), DataSourceType, qpid);
	}

	public void ShowBlockPreview()
	{
		OnShowBlock("sports_notice");
	}

	public void OnPreviewScroll(bool down)
	{
		string rseat = (down ? "pageUp" : "pageDown");
		OnRseatClick(Rpage, "sports_notice", rseat);
	}
}
