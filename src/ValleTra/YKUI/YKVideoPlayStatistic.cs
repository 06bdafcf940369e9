/*
 * Collects the video player's statistics calls. It keeps the source parameters of the current
 * video, copies them into the SDK's statistic fields, and sends show and click events for the
 * player's blocks: control bar, settings, stream list, preview bar, auth and payment prompts, and
 * download. Each show or click method calls RefreshCurPlayPage before reporting. That method
 * caches the page string for the current video type and asks the panorama filter manager to show
 * its lights block. The nested static classes hold the rseat strings that callers pass in as
 * widget types.
 */
using System;
using brariVio;
using ValleTra.VideoModule;
using ValleTra;
using UnityEngine;

namespace ValleTra.YKUI
{
	public class YKVideoPlayStatistic : YkStatisticBase
	{
		/// <summary>
		/// Rseat values for the playback control widgets. The hd and cat fields send strings that
		/// differ from their field names, so match reports by value rather than by name.
		/// </summary>
		public static class ConsoleWidgetType
		{
			public static string selection = "selection";

			public static string selection_focus = "selection_focus";

			public static string play = "play";

			public static string pause = "pause";

			public static string next = "next";

			public static string next_focus = "next_focus";

			public static string lockView_focus = "lockView_focus";

			public static string unlockView_focus = "unlockView_focus";

			public static string lockView = "lockView";

			public static string unlockView = "unlockView";

			public static string barrage = "barrage";

			public static string chat = "chat";

			public static string playBar = "playBar";

			public static string ff15 = "ff15";

			public static string fr15 = "fr15";

			public static string zoomIn = "zoomIn";

			public static string zoomOut = "zoomOut";

			public static string setting = "setting";

			public static string quit = "quit";

			public static string quitBtn = "quitBtn";

			public static string stream = "stream";

			public static string dolbyOn = "dolbyOn";

			public static string dolbyOff = "dolbyOff";

			public static string hdStoryLine = "hd_gushixian";

			public static string hdSdBack = "hdzc_sdback";

			public static string hdZdBack = "hdzc_zdback";

			public static string hdBackMv = "back_mv";

			public static string hdBackStory = "back_gsx";

			public static string catReplay = "replay";

			public static string catFristVideo = "fristVideo";

			public static string catMainVideo = "mainVideo";

			public static string catSkipVideo = "skipVideo";

			public static string brightness = "brightness";

			public static string zoomBar = "zoomBar";

			public static string volume = "volume";

			public static string clarify_OD = "clarify_OD";

			public static string clarify_SD = "clarify_SD";

			public static string clarify_HD = "clarify_HD";

			public static string clarify_2K = "clarify_2K";

			public static string clarify_4K = "clarify_4K";

			public static string clarify_6K = "clarify_6K";

			public static string clarify_8K = "clarify_8K";

			public static string clarify_1080P = "clarify_1080P";

			public static string clarify_LD = "clarify_LD";

			public static string clarify_RD = "clarify_RD";

			public static string clarify_1080P_FPS = "clarify_1080P_FPS";

			public static string barrage_switch_on = "barrage_switch_on";

			public static string barrage_switch_off = "barrage_switch_off";

			public static string skip_switch_on = "skip_switch_on";

			public static string skip_switch_off = "skip_switch_off";

			public static string retry = "retry";

			public static string changepassword = "changepassword";

			public static string downloadedplay = "downloadedplay";
		}

		/// <summary>
		/// Rseats shared by the video-authorisation and download-authorisation prompts.
		/// </summary>
		public static class VideoAuthAndDownloadAuthRseat
		{
			public static string vip = "vip";

			public static string pay = "pay";

			public static string coupon = "coupon";

			public static string login = "login";

			public static string cancel = "cancel";

			public static string control_cancel = "control_cancel";
		}

		/// <summary>
		/// Rseats for the download prompt. download is also sent under the "detail" block by
		/// ClickDetailDownloadButton.
		/// </summary>
		public static class DownLoadRseat
		{
			public static string download = "download";

			public static string downloadAdded = "downloadAdded";

			public static string clarify = "clarify";

			public static string clarifySelected = "clarifySelected";

			public static string shutdown = "shutdown";

			public static string control_shutdown = "control_shutdown";
		}

		public static class DownloadDListRseat
		{
			public static string ok = "ok";

			public static string shutdown = "shutdown";

			public static string control_ok = "control_ok";
		}

		/// <summary>
		/// Public block and rseat names used by the interaction and auto-play reports. player_block
		/// is also the block shown on page entry.
		/// </summary>
		public static string player_block = "player";

		public static string auto_play = "auto_play";

		public static string auto_episodes = "auto_episodes";

		public static string virtualClick = "virtualClick";

		/// <summary>
		/// The cached video type and its page string. RefreshCurPlayPage updates both together, and
		/// only when the type changes. Most reports use this string as their page.
		/// </summary>
		private DordatorStaticVideoType m_curStaticVideoType;

		private string m_curVideoPlayPageTypeStr = string.Empty;

		/// <summary>
		/// Block names sent by the matching Show and Click methods, so a block's show and its later
		/// clicks carry the same block name.
		/// </summary>
		private string play_control_block = "play_control";

		private string setting_block = "setting";

		private string streamList_block = "steam_list";

		private string previewbarscreen_block = "tryTips";

		private string videoauth_block = "tryConfirm";

		private string purcharscreen_block = "payGuide";

		private string download_auth_block = "payDownload";

		private string download_block = "download";

		private string downloadshowDList = "showDList";

		/// <summary>
		/// Source parameters of the current video, filled by the RefreshVideoPlayStatistic setters
		/// and exposed through VideoStatisticParam.
		/// </summary>
		private VideoPlayStatisticParam mVideoInputData = new VideoPlayStatisticParam();

		public VideoPlayStatisticParam VideoStatisticParam
		{
			get
			{
				return mVideoInputData;
			}
		}

		/// <summary>
		/// Copies the source parameters into the SDK statistic object field by field. The channel
		/// id and category id become strings, S2 is cleared, and isDm goes into misDm. input is a
		/// parameter, so the stored parameters are used only when VideoStatisticParam is passed in.
		/// </summary>
		public void RefreshWithVideoPlayStatisticParam(VideoPlayStatisticParam input, VideoPlaySDKStatistic outPut, string isDm)
		{
			outPut.statisticC1 = input.chnId.ToString();
			outPut.statisticFromCategoryId = input.from_category_id.ToString();
			outPut.statisticS2 = string.Empty;
			outPut.statisticFromSubType = input.fromsubtype;
			outPut.statisticFromType = input.fromtype;
			outPut.statisticFromUpType = input.fromuptype;
			outPut.statisticStype = input.statisticStype;
			outPut.statisticRseat = input.fromrseat;
			outPut.statisticBabelRseat = input.fromBabelRseat;
			outPut.statisticPosition = input.fromposition;
			outPut.ps2 = input.ps2;
			outPut.ps3 = input.ps3;
			outPut.ps4 = input.ps4;
			outPut.fatherid = input.fatherid;
			outPut.roomid = input.roomid;
			outPut.anchor_id = input.anchor_id;
			outPut.misDm = isDm;
			outPut.playmode = input.playmode;
			outPut.play_t = input.play_t;
			outPut.rr = input.rr;
		}

		/// <summary>
		/// Only ps2, ps3 and ps4 change; the other source fields keep their values.
		/// </summary>
		public void RefreshVideoPlayStatisticInputPs2ps3ps4(string ps2, string ps3, string ps4)
		{
			mVideoInputData.ps2 = ps2;
			mVideoInputData.ps3 = ps3;
			mVideoInputData.ps4 = ps4;
		}

		/// <summary>
		/// Besides storing the mode, broadcasts it to message listeners as "playmode;value". For
		/// example, playmode "2" is sent as "playmode;2".
		/// </summary>
		public void RefreshVideoPlayStatisticPlayMode(string playmode)
		{
			mVideoInputData.playmode = playmode;
			DordatorLog.LogInfo(YKDebugLogPrefix.s_videoplayStatistic, "RefreshVideoPlayStatisticPlayMode() playmode=" + playmode);
			VRServiceManager.GetMessageService().SendMessage("RefreshPingBackParam", string.Format("{0};{1}", "playmode", playmode));
		}

		/// <summary>
		/// Replaces the routing fields: from types, rseats, position, channel, category, father id
		/// and rr. Optional arguments that are left out reset their fields to 0 or empty rather
		/// than keeping the old values. ps2 to ps4, playmode, roomid, anchor_id and play_t are left
		/// alone.
		/// </summary>
		public void RefreshVideoPlayStatisticInput(string fromUpType, string fromtype, string fromsubtype, string statisticStype, string from_rseat, string from_babel_rseat, string from_position, int chnId = 0, string categoryId = "", string fatherid = "", StatisticDict.VideoSourceL2 l2 = StatisticDict.VideoSourceL2.Default, string rr = "")
		{
			mVideoInputData.fromuptype = fromUpType;
			mVideoInputData.fromtype = fromtype;
			mVideoInputData.fromsubtype = fromsubtype;
			mVideoInputData.statisticStype = statisticStype;
			mVideoInputData.fromrseat = from_rseat;
			mVideoInputData.fromBabelRseat = from_babel_rseat;
			mVideoInputData.fromposition = from_position;
			mVideoInputData.fatherid = fatherid;
			mVideoInputData.sourceL2 = StatisticDict.VideoSourceL2.Default;
			mVideoInputData.chnId = chnId;
			mVideoInputData.from_category_id = categoryId;
			mVideoInputData.rr = rr;
		}

		/// <summary>
		/// Does nothing unless the video play view exists and is showing. The page, the player
		/// block, and the sport-live and download block events fire only when the current RPAGE
		/// differs from the refreshed page string.
		/// </summary>
		public void EnterVideoPlayPageStatistic()
		{
			YKVideoPlayView videoPlayView = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay) as YKVideoPlayView;
			DordatorLog.LogInfo(YKDebugLogPrefix.s_videoplayStatistic, string.Format("Try EnterVideoPlayPage CurPage={0}", RPAGE.Current_RPAGE));
			if (videoPlayView == null || videoPlayView.ViewStatus != ViewStatus.Show)
			{
				return;
			}
			DordatorLog.LogInfo(YKDebugLogPrefix.s_videoplayStatistic, string.Format("EnterVideoPlayPage CurPage={0}", RPAGE.Current_RPAGE));
			RefreshCurPlayPage();
			if (!RPAGE.Current_RPAGE.Equals(m_curVideoPlayPageTypeStr))
			{
				OnShowPage(m_curVideoPlayPageTypeStr);
				ShowPlayerBlock();
				EventMgr.TriggerEvent(EventMgr.ShowSportLiveBlock);
				EventMgr.TriggerEvent(EventMgr.ShowDownLoadBlock);
				DordatorLog.LogInfo(YKDebugLogPrefix.s_videoplayStatistic, "EnterVideoPlayPage Need Switch Current Page=" + m_curVideoPlayPageTypeStr);
			}
		}

		/// <summary>
		/// Each ShowBlock method reports one block under the cached page string; they differ only
		/// in the block name.
		/// </summary>
		public void ShowConsoleBlock()
		{
			RefreshCurPlayPage();
			OnShowBlock(play_control_block);
		}

		public void ShowConsoleSettingBlock()
		{
			RefreshCurPlayPage();
			OnShowBlock(setting_block);
		}

		public void ShowConsoleStreamListBlock()
		{
			RefreshCurPlayPage();
			OnShowBlock(streamList_block);
		}

		public void ShowPreviewBarBlock()
		{
			RefreshCurPlayPage();
			OnShowBlock(previewbarscreen_block);
		}

		public void ShowVideoAuthBlock()
		{
			RefreshCurPlayPage();
			OnShowBlock(videoauth_block);
		}

		public void ShowPurchaseScreenBlock()
		{
			RefreshCurPlayPage();
			OnShowBlock(purcharscreen_block);
		}

		public void ShowDownloadAuthBlock()
		{
			RefreshCurPlayPage();
			OnShowBlock(download_auth_block);
		}

		public void ShowPlayerBlock()
		{
			RefreshCurPlayPage();
			OnShowBlock(player_block);
		}

		/// <summary>
		/// The page string is reread only when the video type differs from the cached one. Two
		/// calls during the same type therefore keep the first string. The lights block trigger
		/// runs on every call, whether or not the type changed.
		/// </summary>
		private void RefreshCurPlayPage()
		{
			DordatorStaticVideoType staticVideoType = ScriptManager.GetInstance().GetDordaTorVideoStaticType;
			if (staticVideoType != m_curStaticVideoType)
			{
				m_curStaticVideoType = staticVideoType;
				m_curVideoPlayPageTypeStr = ScriptManager.GetInstance().GetDordaTorVideoStaticPageString;
			}
			ScriptManager.GetInstance().PanoramaFilterlMgr.TriggerShowLightsBlock();
		}

		public void ClickConsolePlayControl(string widgetType)
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(m_curVideoPlayPageTypeStr, play_control_block, widgetType);
		}

		/// <summary>
		/// Same as ClickConsolePlayControl, but also passes "dm" to the report.
		/// </summary>
		public void ClickConsolePlayControlA(string widgetType)
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClickWithA(m_curVideoPlayPageTypeStr, play_control_block, widgetType, "dm");
		}

		public void OverConsolePlayControl(string widgetType)
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatOver(m_curVideoPlayPageTypeStr, play_control_block, widgetType);
		}

		/// <summary>
		/// Sends nothing when the page data has no IVG statistic interface. An empty r picks the
		/// report without an r value. Otherwise r is sent along with the aid, sqpid, amvid and hd
		/// type from the interface. block defaults to the same name as play_control_block.
		/// </summary>
		public void ClickConsolePlayControlWithIVG(string widgetType, string r = "", string block = "play_control")
		{
			RefreshCurPlayPage();
			YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
			IVG.IVGStatisticInterface statisticInterface = pageData.GetStatisticInterface;
			if (statisticInterface != null)
			{
				if (string.IsNullOrEmpty(r))
				{
					YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClickWithoutIVGR(m_curVideoPlayPageTypeStr, block, widgetType, statisticInterface.getAid(), statisticInterface.getSqpid(), statisticInterface.getIamvid(), statisticInterface.getHd_type());
				}
				else
				{
					YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClick(m_curVideoPlayPageTypeStr, block, widgetType, statisticInterface.getAid(), r, statisticInterface.getSqpid(), statisticInterface.getIamvid(), statisticInterface.getHd_type());
				}
			}
		}

		/// <summary>
		/// The virtual click is reported under the live RPAGE rather than the cached page string,
		/// with aid and curtvid taken from the caller. The page and player block are then shown
		/// again under the cached page string.
		/// </summary>
		public void ClickWhenGetInteractResult(string r, string aid, string curtvid)
		{
			RefreshCurPlayPage();
			YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
			IVG.IVGStatisticInterface statisticInterface = pageData.GetStatisticInterface;
			DordatorLog.LogInfo(YKDebugLogPrefix.s_videoplayStatistic, string.Format("ClickWhenGetInteractResult() curpage:{0},aid:{1},r:{2},curtvid:{3},amvid:{4},hd_type:{5}", RPAGE.Current_RPAGE, aid, r, curtvid, statisticInterface.getIamvid(), statisticInterface.getHd_type()));
			YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGVirtualRseatClick(RPAGE.Current_RPAGE, player_block, virtualClick, aid, r, curtvid, statisticInterface.getIamvid(), statisticInterface.getHd_type());
			OnShowPage(m_curVideoPlayPageTypeStr);
			OnShowBlock(player_block);
		}

		/// <summary>
		/// The caller's rseat is sent with qpId in three cases: there is no video page data, the
		/// recommend tab isn't showing, or qpId matches no recommendation. On the recommend tab, a
		/// match instead sends rseat "play" with its list position and pingback dictionaries, under
		/// the current play video type. The loop doesn't stop at a match: with ids [10, 20, 20] and
		/// qpId "20", the last match wins and position is 2.
		/// </summary>
		public void SimulateAutoPlayClick(string block, string qpId, string rseat)
		{
			RefreshCurPlayPage();
			YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
			if (pageData == null)
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClickWithQipuId(m_curVideoPlayPageTypeStr, block, rseat, qpId);
				return;
			}
			if (pageData.CurrentShowTab == YKVideoPlayPageData.RECOMMEND)
			{
				SquareInterface recommendItem = null;
				int position = 0;
				for (int i = 0; i < pageData.RecommendList.Count; i++)
				{
					long qipuId = long.Parse(qpId);
					if (pageData.RecommendList[i].QipuId() == qipuId)
					{
						recommendItem = pageData.RecommendList[i];
						position = i;
					}
				}
				if (recommendItem != null)
				{
					YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClickWithPositionAndQipiIdAndCustom(StatisticUtil.GetStatisticCurrentPlayVideoType, block, "play", position.ToString(), qpId, 2, string.Empty, recommendItem.Pingback.ToT20Dict(), recommendItem.Pingback.ToBabelDict());
				}
				else
				{
					YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClickWithQipuId(m_curVideoPlayPageTypeStr, block, rseat, qpId);
				}
			}
			else
			{
				YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClickWithQipuId(m_curVideoPlayPageTypeStr, block, rseat, qpId);
			}
		}

		/// <summary>
		/// This and the following Click methods differ only in block. Each sends widgetType as the
		/// rseat under the cached page string. ClickConsoleLockControl reports under
		/// play_control_block, like the play controls.
		/// </summary>
		public void ClickConsoleSettingControl(string widgetType)
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(m_curVideoPlayPageTypeStr, setting_block, widgetType);
		}

		public void ClickConsoleStreamControl(string widgetType)
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(m_curVideoPlayPageTypeStr, streamList_block, widgetType);
		}

		public void ClickConsoleLockControl(string widgetType)
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(m_curVideoPlayPageTypeStr, play_control_block, widgetType);
		}

		public void VideoPlayerBlockClick(string widgetType)
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(m_curVideoPlayPageTypeStr, player_block, widgetType);
		}

		public void ClickDownloadControl(string widgetType)
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(m_curVideoPlayPageTypeStr, download_block, widgetType);
		}

		/// <summary>
		/// Sends a fixed rseat under the "detail" block, so it takes no widget type.
		/// </summary>
		public void ClickDetailDownloadButton()
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(m_curVideoPlayPageTypeStr, "detail", YKVideoPlayStatistic.DownLoadRseat.download);
		}

		public void ClickDownloadDList(string widgetType)
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(m_curVideoPlayPageTypeStr, downloadshowDList, widgetType);
		}

		public void ClickPreviewBar(string widgetType)
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(m_curVideoPlayPageTypeStr, previewbarscreen_block, widgetType);
		}

		public void ClickPurchaseScreen(string widgetType)
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(m_curVideoPlayPageTypeStr, purcharscreen_block, widgetType);
		}

		public void ClickVideoAuth(string widgetType)
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(m_curVideoPlayPageTypeStr, videoauth_block, widgetType);
		}

		public void ClickDownloadAuth(string widgetType)
		{
			RefreshCurPlayPage();
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(m_curVideoPlayPageTypeStr, download_auth_block, widgetType);
		}
	}
}
