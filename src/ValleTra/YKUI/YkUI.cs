/*
 * Shared UI vocabulary for the YK screens: enums for card, download, page, view, pop-up and status
 * kinds, the long MessageKey list of message names, and the interfaces that pages, views and
 * pop-ups implement to be shown, hidden, backed out of and sent messages. IYKView and IYKPopView
 * both extend IYKLoadable, and ILogin extends ILoginEnd. SingleContent and YKIGiftData carry plain
 * values such as text, color, price and counts between components.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace ValleTra.YKUI
{
	public enum BaseCardType
	{
		VrType,
		VrVipType,
		SportType,
		SportVipType
	}

	public enum DownloadInfoType
	{
		statusChange,
		downloadError,
		percentChange
	}

	public enum DownloadResKey
	{
		downloadingEmpty,
		startDownloadIcon,
		pauseDownloadIcon,
		unselectedNormal,
		unselectedFoucsed,
		selectedNormal,
		selectedFoucsed,
		selectedAllNormal,
		selectedAllFoucsed,
		downloadedEmpty,
		/// <summary>
		/// Value 10, the number of keys listed above it.
		/// </summary>
		Count
	}

	public enum DownloadStateType
	{
		downloaded,
		downloading
	}

	public interface IBarrageMarqueeDisplay
	{
		void OnStartInfo(SingleContent param);

		bool IsPutDate(int num);

		void NotifyFinish(Action<object> NotifyAction);

		void ChangeEndPostion(Vector3 endPostion, Vector3 initialTempPostion);
	}

	public interface ICommonCountdown
	{
		void UpdateAction(object param);

		void EndAction(object param);
	}

	/// <summary>
	/// Extends ILoginEnd, so an implementation also provides OnEndInput.
	/// </summary>
	public interface ILogin : ILoginEnd
	{
		void OnEndEdit(string str);

		void OnInputSelect(object param);

		void SetErrorTips(string errorStr);

		void LoginSuccess();

		void OpenRegistered();

		void ReSetDORDATORTips(bool temp);
	}

	public interface ILoginEnd
	{
		void OnEndInput();
	}

	public interface IMyPageBaseCard
	{
		void SetCurrentType(BaseCardType baseCardType);

		void FirstEvent(BaseCardType baseCardType);

		void SeconEvent(BaseCardType baseCardType);

		void CbPayEvent(BaseCardType baseCardType);

		bool VIPStatusNormal(EnumVipStatus enumVipStatus);
	}

	/// <summary>
	/// Declared here but derives from ValleTra.VideoModule.IFunctionSource, so it can be handed to
	/// an IFunctionController through BindSource like the video console sources.
	/// </summary>
	public interface ILanlaRioGiftSource : ValleTra.VideoModule.IFunctionSource
	{
		bool CanOpen();
	}

	/// <summary>
	/// Also an IFunctionSource; both star counts are plain ints with no bound enforced by this
	/// interface.
	/// </summary>
	public interface ILanlaRioStarSource : ValleTra.VideoModule.IFunctionSource
	{
		int GetStarCount();

		int GetMaxStarCount();

		void PassingAction(Action<object> tempAction);
	}

	/// <summary>
	/// Data is keyed by string and held as object, so a caller casts what GetSaveUIData returns.
	/// </summary>
	public interface IYKData
	{
		void SaveUIData(string key, object uiData);

		object GetSaveUIData(string key);

		void OnCreate();

		void OnDestory();
	}

	public interface IYKPage
	{
		/// <summary>
		/// Both get and set, so an implementation must let outside code assign the page type.
		/// </summary>
		YKPageType type { get; set; }

		void OnShow(ViewData data);

		void OnHide();

		void OnClose();

		void OnBack();

		bool CanSwitchToPreviousPage(bool joystickCancel);

		void SendMessageToCacheView(UIMessageData data);
	}

	/// <summary>
	/// popViewType is read-only, while popViewStatus can be set from outside.
	/// </summary>
	public interface IYKPopView : IYKLoadable
	{
		YKPopViewType popViewType { get; }

		YKPopViewStatus popViewStatus { get; set; }

		void Show(PopViewData data);

		void Hide(bool useJoystick);
	}

	/// <summary>
	/// All four state and transform properties are get-and-set, so callers can assign them.
	/// </summary>
	public interface IYKView : IYKLoadable
	{
		ViewStatus ViewStatus { get; set; }

		YKViewType ViewType { get; set; }

		UnityEngine.GameObject viewGameobject { get; set; }

		Transform viewTransform { get; set; }

		void OnCreate();

		void OnShow(ViewData data);

		void OnBack();

		void OnActive();

		void OnInactive();

		void OnHide();

		void OnKill();

		bool CanSwitchToPreviousPage(bool usedJoystick);

		void OnMessage(UIMessageData msg);
	}

	/// <summary>
	/// Internal, unlike the public enums around it, so other assemblies cannot normally use it.
	/// </summary>
	internal enum LocalVideoFilter
	{
		NewImport,
		Latest,
		Longest,
		Shortest
	}

	/// <summary>
	/// Default is 0; values follow listed order, so inserting or removing a key renumbers every key
	/// after it, which matters wherever a key is stored or compared as an int.
	/// </summary>
	public enum MessageKey
	{
		Default,
		DetailBlankToLoading,
		DetailBlankToNetworkError,
		ShowUFOEntry,
		Focused,
		DownloadPanelOption,
		LoginOptionOnDownloadPanel,
		CloseDownloadPanel,
		CloseRightLabel,
		ShowRightLabel,
		BlankWidgetShow,
		BlankWidgetHide,
		HideAnthology,
		ShowAnthology,
		CurrentEpisodeId,
		FirstOnShow,
		OnVideoPanelVisible,
		MuteVideo,
		InteractiveBackToPast,
		InteractiveSwitchTvId,
		InteractivePlayEndTv,
		InteractiveUIShow,
		InteractiveUIExploreShow,
		InterctiveVideoStarted,
		VideoInfo,
		VideoInfoProgress,
		ShowBararge,
		CloseBararge,
		SendBararge,
		StopBararge,
		SendSportLiveChat,
		VideoScreenBrightnessChanged,
		VideoScreenSizeChanged,
		OnPanorama3DChanged,
		OnUFOLoginPanelVisible,
		OnUFOVideoPanelVisible,
		OnUFOVideoOnShow,
		OnUFOVideoRefreshUI,
		OnVideoPageShow,
		Uid,
		YKShowUFOBarrage,
		YKHideUFOBarrage,
		onVoiceInputStart,
		onVoiceInputEnd,
		CurrentDefinition,
		EpisodeRangeHide,
		RightLablePanelAlpha,
		EpisodeDownloadTriged,
		LanlarioStarIncrease,
		LanlarioGiveStar,
		LanlarioSecondModeDisplay,
		LanlarioOnclickVoice,
		LanlarioOnCloseVoice,
		LanlarioRestartVoice,
		LanlarioBolckClick,
		LanlarioGift,
		LanlarioGiftSelected,
		EnterLanlarioVideoPlay,
		BroadcastShowPage,
		AlienRecommendCardInfo,
		SelectLocalVideoFilter,
		CloseVoiceBarrage,
		ChangeBarrageType,
		MYONCLICK,
		UpdateMainTitle,
		UpdateSecondTitle,
		UpdateMainSubTitleLeft,
		UpdateMainSubTitleRight,
		SelectNav,
		ChangeTopNav,
		RefreshMainPage,
		StayCashier,
		OnDislikeClicked,
		SetViewWorldPos,
		ScrollBegin,
		ScrollEnd,
		OnEpisodeDataChange,
		OnCheckNavNet,
		OnLoginPopupContent,
		OnUnLockScreen,
		OnLockScreen,
		OnQuitVideoPlayPage,
		OnPlayNext,
		OnSportTagsLoaded,
		OnSportTagChanged,
		SportReloadData,
		CloseSportLiveChat,
		OnCreateScroll3DSuccess,
		ShowConsole,
		HideConsole,
		OpenYingXiao,
		CloseYingXiao
	}

	/// <summary>
	/// With None at -1, Left, Main and Right are 0, 1 and 2, and default(MyPageNodeType) is Left,
	/// not None.
	/// </summary>
	public enum MyPageNodeType
	{
		None = -1,
		Left = 0,
		Main = 1,
		Right = 2
	}

	public interface LanlarioBarrageMsg
	{
		BarrageMsg GetNextMsg();
	}

	public interface LanlarioComeBarrageMsg
	{
		BarrageMsg GetNextComeMsg();
	}

	/// <summary>
	/// A struct, so passing it, as IBarrageMarqueeDisplay.OnStartInfo does, copies every field.
	/// </summary>
	public struct SingleContent
	{
		public Vector3 initialPostion;

		public Vector3 endPostion;

		public int area;

		public string text;

		public Color color;

		public int fontSize;
	}

	public enum StoryLine2NodeState
	{
		VIDEO,
		BLOCK,
		LOCK
	}

	/// <summary>
	/// Only two named values, 6 and 10; any other order cast to this enum, including the default 0,
	/// has no name.
	/// </summary>
	public enum UISortOrder
	{
		PopUpOrder = 6,
		ControllerGuideOrder = 10
	}

	/// <summary>
	/// None is 0 and the default; IYKView.ViewStatus holds one of these.
	/// </summary>
	public enum ViewStatus
	{
		None,
		Creating,
		Show,
		Disable,
		Hide,
		Destroy
	}

	/// <summary>
	/// Routine is 0, Exclusive 1, Luxury 4 and Knapsack 999; YKIGiftData.GetGiftType returns one of
	/// these.
	/// </summary>
	public enum YKGiftType
	{
		Routine,
		Exclusive,
		Luxury = 4,
		Knapsack = 999
	}

	public interface YKIGiftData
	{
		bool IsPackageGift();

		YKGiftType GetGiftType();

		string GetName();

		float GetPrice();

		int GetTotal();

		int GetProductId();

		int GetEffectNum();

		string GetUrl();

		bool IsVrGift();
	}

	/// <summary>
	/// None is 0 and the default; IYKPage.type holds one of these.
	/// </summary>
	public enum YKPageType
	{
		None,
		YKVideoPlayPage,
		MainPage,
		HallSelectPage,
		LoginPage,
		SecondPage,
		SearchPage,
		HistoryPage,
		DownloadPage,
		MyPage,
		BarrageSendPage,
		SportLiveChatSendPage,
		SportPage,
		StoryLine1Page,
		StoryLine2Page
	}

	public enum YKPopViewStatus
	{
		None,
		Show,
		Hide
	}

	/// <summary>
	/// Read through IYKPopView.popViewType; None is 0 and the default.
	/// </summary>
	public enum YKPopViewType
	{
		None,
		CommonAlert,
		LoginOutAlert,
		YKPhoneProtocol,
		YKPhoneArea,
		YKLoginOut,
		AuthDialogBox,
		YKOperation,
		YKCashier,
		YKDownloadEpisodeList,
		YKSingleBuyPop,
		YKSendSMSPop,
		YKGetSportPop,
		YKRedemption,
		YKCommonRedemption
	}

	/// <summary>
	/// Held in IYKView.ViewType; values follow listed order, so inserting a member renumbers every
	/// later one.
	/// </summary>
	public enum YKViewType
	{
		None,
		CommonErrorView,
		BarrageSend,
		Voice,
		VideoPlay,
		LanlarioGiftBg,
		LanlarioDetail,
		LanlarioGuide,
		GiftGiving,
		LanlarioShowRecharge,
		LanlarioSendLight,
		PageTitle,
		HallAllSelect,
		ScrollView,
		SecondSwiperView,
		SearchingView,
		SearchResultView,
		SelectFilmGuide,
		BiDislikeGuide,
		HistoryView,
		NoHistoryView,
		YKLoginBtn,
		YKkeyboard,
		YKBindPhone,
		YKPhoneProtocol,
		YKEmailRisk,
		YKDownload,
		YKVideoDetail,
		YKVideoSportLiveChat,
		YKVideoDetailDownload,
		YKVideoRecommend,
		YKVideoPlay,
		YKUFONow,
		YKUFOBarrage,
		YKMyPage,
		SportTags,
		SportStarted,
		SportPreview,
		VideoSportTags,
		VideoSportStarted,
		VideoSportPreview,
		SportLiveSendChat,
		StoryLine1View,
		StoryLine2View,
		InteractionProblemView,
		InteractionMapPlayBarView
	}
}
