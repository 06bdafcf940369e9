using System;
using IVG.Protocol;
using UnityEngine;

namespace ValleTra.VideoModule
{
	/// <summary>
	/// What a console function reads its state from; each kind of source below adds its own
	/// members.
	/// </summary>
	public interface IFunctionSource
	{
	}

	/// <summary>
	/// The live-show console's sources: its manager is handed to each controller as one of these.
	/// </summary>
	public interface ILanlaRioChangeSource : IFunctionSource
	{
	}

	public interface ILanlaRioTaskeSource : IFunctionSource
	{
	}

	public interface ILanlaRioVoiceSource : IFunctionSource
	{
	}

	public interface ILanlaRioDisplaytSource : IFunctionSource
	{
	}

	/// <summary>
	/// Every source below extends IFunctionSource, so each can be passed to
	/// IFunctionController.BindSource.
	/// </summary>
	public interface ILockSource : IFunctionSource
	{
		void SetLockStatus(bool status);

		bool CanLockScreen();

		bool GetLockStatus();

		bool IfShowLockSwitchButton();
	}

	public interface IQuitSource : IFunctionSource
	{
		bool IfShowQuitBtn();
	}

	public interface ISendBarrageSource : IFunctionSource
	{
		bool IfShowSendBarrageButton();

		bool IfEnableSendControl();

		void TryOpenSendBarrageView();
	}

	public interface ISendChatSource : IFunctionSource
	{
		bool IfShowSendChatButton();

		bool IfEnableSendChatControl();

		void TryOpenSendChatView();
	}

	public interface ISkipHeaderAndTailerSource : IFunctionSource
	{
		bool IfShowSkipHeaderAndTailerSwitch();

		bool GetSkipHeaderAndTailerEnabled();

		void SaveLocalSkipHeaderAndTailerEnabled(bool enable);
	}

	public interface IStreamInterface
	{
		void UpdateStreamList();
	}

	public interface IStreamSource : IFunctionSource
	{
		int BitStreamCount();

		/// <summary>
		/// Returns object, so callers must cast to the concrete content type.
		/// </summary>
		object GetBitStreamContent(int idx);

		int GetSelectionBitStream();

		bool CheckIf2d3dVideo();

		/// <summary>
		/// By default a toast is made and the switch is not marked as a manual SDK switch.
		/// </summary>
		void TrySelectVideoBitStream(int index, bool makeToast = true, bool manualSwitchSdk = false);

		bool IsSwitchingBitStream();

		bool HasVideoAuthen();

		bool IsFreeVideo();

		/// <summary>
		/// The result arrives through the callback as an ECashierStep, not as a return value.
		/// </summary>
		void DoVideoModuleAuthByType(Action<ECashierStep> callBack, AuthenButtonsType vipAuthType);

		bool IfEnableStreamSet();
	}

	public interface IVideoAuthControllerInterface
	{
		CommonBuyDialogStatus GetCommonBuyDialogStatus();

		/// <summary>
		/// callback and loginCallBack default to null, so callers may omit either one.
		/// </summary>
		void ExecVideoAuthProgress(AuthenButtonsType btnType, AuthenExecuteType exectuteType, CommonBuyDialogStatus cbd, Action<ECashierStep> callback = null, YKUI.YKLoginManage.IYKLogin loginCallBack = null);
	}

	public interface IVideoAuthExecuter
	{
		void TryReStartVideo();

		void OpenInteractStoryLine();

		void TryReturnMajorVideo();

		void DoVideoAuth();

		void OnVideoAuthOver(UserVideoAuthStepNow step, bool restart);

		void RefreshAuthDialogScreen(bool forceRefresh = true);

		void NotifySaveCurVideoStatusToPause();

		bool IsLive();
	}

	public interface IVideoAuthenticationDataInterface
	{
		/// <summary>
		/// Members named Get... are read-only properties, not methods; none declares a setter.
		/// </summary>
		int GetVideoPreviewDuration { get; }

		bool HasPreview { get; }

		bool IsPreviewOver { get; }

		int GetVipPrice { get; }

		int GetOriginPrice { get; }

		int GetBuyPrice { get; }

		/// <summary>
		/// Prices are int, while coupon and ticket counts are uint, so counts are never negative.
		/// </summary>
		uint GetUserCouponCount { get; }

		uint GetUserSportTicketCount { get; }

		bool IsSportVideo { get; }

		AuthVideoVipType GetVideoVipType { get; }

		string GetVideoName { get; }

		string GetVideoValidTime { get; }

		bool GetIfPayVideo { get; }

		bool HasLogin { get; }

		bool IsVRVipUser { get; }

		bool IsNormalSportVipUser { get; }

		bool IsSuperSportVipUser { get; }

		bool IsSportFlow { get; }

		bool IsLive { get; }

		IXVAFENInteractMode CurInteractMode { get; }

		string GetBuyInfoAid { get; }

		string GetBuyInfoPid { get; }
	}

	public interface IVideoBackDefaultSource : IFunctionSource
	{
		bool IfEnableBackDefaultControl();

		bool IfShowBackDefaultSwitchButton();

		void BackDefaultVideo();

		long CurVideoQpId();
	}

	public interface IVideoBarrageSource : IFunctionSource
	{
		bool IfShowBarrageSwitch();

		bool GetLocalBarrageStatus();

		void SetLocalBarrageStatus(bool enable);

		bool IsGlobalEnableBarrage();

		YKBarrageType GetBarrageType();

		bool IsOffline();

		bool GetLockStatus();

		bool IsFakeWriteBarrageEnable();
	}

	public interface IVideoBranchSource : IFunctionSource
	{
		bool IfEnableBranchControl();

		bool IfShowBranchSwitchButton();

		void OpenInteractStoryLine();
	}

	public interface IVideoBrightnessSource : IFunctionSource
	{
		float GetBrightness();

		void SetBrightness(float brightness);
	}

	/// <summary>
	/// Extends IVideoUIPanelBase, so implementers must also supply Reset, ShutDown, OnSetToParentUI
	/// and ShowVideoUIRoot.
	/// </summary>
	public interface IVideoConsoleMain : IVideoUIPanelBase
	{
		void CreateConsole();

		void ShowConsole();

		void HideConsole();

		bool Focused();

		bool Visible();

		void BindManager(YKSubVideoPlayBaseManager manager);

		float GetRotateY();

		Quaternion GetRotation();

		void OnGlobalClicked();

		void BindConsoleSource(IConsoleSource source);

		void InitConsoleMain();

		void NeedToCheckAutoHide();

		VideoConsoleType GetConsoleType();

		void OnVideoProgressChanged();

		void RefreshPlayStatus();

		void RefreshPosition();
	}

	public interface IVideoDoBiSource : IFunctionSource
	{
		/// <summary>
		/// IsAding, IsPlaying and DoVideoModuleAuthByType share their signatures with other
		/// interfaces here, so one class method can satisfy all of them.
		/// </summary>
		bool IsAding();

		bool IsPlaying();

		bool IfSupportDolbySwitch();

		bool IfEnableDolbyControl();

		bool GetLocalDolbyStatus();

		/// <summary>
		/// makeToast defaults to true, as in TrySelectVideoBitStream.
		/// </summary>
		void SetLocalDolbyStatus(bool enable, bool makeToast = true);

		void DoVideoModuleAuthByType(Action<ECashierStep> callBack, AuthenButtonsType vipAuthType);
	}

	public interface IVideoInterstitialSource : IFunctionSource
	{
		bool IfEnableInterstitialControl();

		bool IfShowInterstitialSwitchButton();

		void TryReturnMajorVideo();
	}

	public interface IVideoLoadingUI : IVideoUIPanelBase
	{
		void ShowVideoLoading(bool show);

		bool GetVideoLoadingUIStatus();
	}

	public interface IVideoNextSource : IFunctionSource
	{
		bool IfEnableNextControl();

		bool IfShowNextSwitchButton();

		PsNextSquare NextPlaySquareData();

		/// <summary>
		/// The status type is nested inside VideoDataProvider.
		/// </summary>
		VideoDataProvider.GetNextVideoStatus NextVideoSquareStatus();
	}

	public interface IVideoPlayAgainSource : IFunctionSource
	{
		bool IfEnablePlayAgainControl();

		bool IfShowPlayAgainSwitchButton();

		void PlayAgainVideo();

		long CurPlayTvId();
	}

	public interface IVideoPlayGuideSource : IFunctionSource
	{
		bool IfEnablePlayGuideControl();

		bool IfShowPlayGuideSwitchButton();

		void PlayGuideVideo();

		/// <summary>
		/// Returns the qpId as a string, while the other sources return long ids.
		/// </summary>
		string CurVideoGuideQpId();
	}

	public interface IVideoPlayPauseSource : IFunctionSource
	{
		bool GetCurPausedStatus();

		void OnPlayStatusTryToChange();

		bool IfEnablePlayControl();

		bool IfSupportPlaySwitch();

		bool IsAding();

		bool IsPlaying();
	}

	public interface IVideoScreenDialog : IVideoUIPanelBase
	{
		void InitScreenDialog(IVideoAuthControllerInterface executer);

		bool GetScreenDialogShowingStatus();

		bool GetPayScrollShowingStatus();

		void DoShowLiveErrorTips(bool show, string title, string liveName, string liveTime);

		/// <summary>
		/// Every argument after show is optional; strings default to empty and actions to null.
		/// </summary>
		void DoShowScreenErrorTips(bool show, string content = "", string firstBtnText = "", string secondBtnText = "", Action firstAction = null, Action secondAction = null);

		void DoShowPurchaseGuide(bool isShow, long qpId);

		void BindScreenExecuter(IVideoAuthControllerInterface executer);

		void DoShowScrollPayBar(bool isShow);

		void DoStatisticShow();
	}

	public interface IVideoScreenTips : IVideoUIPanelBase
	{
		void ShowLiveTips(string tipText);

		void ShowErrorTips(bool show, string tipText);

		void ShowPlayTips(bool show);

		bool IsShowErrorTips();
	}

	public interface IVideoSkipGuideSource : IFunctionSource
	{
		bool IfEnableSkipGuideControl();

		bool IfShowSkipGuideSwitchButton();

		void SkipGuideVideo();

		long CurVideoQpId();
	}

	/// <summary>
	/// Base for the screen dialog, tips, loading and console panel interfaces in this file.
	/// </summary>
	public interface IVideoUIPanelBase
	{
		void Reset();

		void ShutDown();

		void OnSetToParentUI(Transform trs, bool isOriginRoot);

		void ShowVideoUIRoot(bool show);
	}

	public interface IZoomInterface
	{
		void UpdateZoomSize();
	}

	public interface IZoomSource : IFunctionSource
	{
		void OnZoomChanged(float value);

		float GetZoomSize();

		float GetZoomFactor();
	}

	public enum PrepareVideoInfoStatus
	{
		/// <summary>
		/// OK is zero, so a default-initialized status reads as success.
		/// </summary>
		OK,
		GetDetailError,
		GetEpisodeError,
		GetHistroyFatalError,
		SquareInputIsNull,
		TODO
	}

	public enum SwitchStreamType
	{
		None,
		Normal,
		Vip,
		CloseDolby,
		OpenDolby,
		StartVipWithDolby,
		StartOnlyDolby,
		StartVip,
		Language
	}

	public enum UserVideoAuthStepNow
	{
		/// <summary>
		/// None is zero, so a new step value means no auth step.
		/// </summary>
		None,
		Login,
		ErrorToReLogin,
		BuyVip,
		PayVideo,
		PayVod
	}

	public enum VideoAuthenType
	{
		/// <summary>
		/// Implicit values 0 to 23; inserting a member renumbers every later one.
		/// </summary>
		Vip_Preview_01,
		Vip_Preview_02,
		Pay_Preview_01,
		Pay_Preview_02,
		Coupon_Preview_01,
		Coupon_Preview_02,
		Vip_Guide_01,
		Vip_Guide_02,
		Pay_Guide_01,
		Pay_Guide_02,
		Pay_Guide_03,
		Coupon_Guide_01,
		Coupon_Guide_02,
		Coupon_Guide_03,
		Coupon_Guide_04,
		Sport_Vip_Preview_01,
		Sport_Vip_Preview_02,
		Sport_Pay_Preview_01,
		Sport_Pay_Preview_02,
		Sport_Vip_Preview_Live_01,
		Sport_Vip_Preview_Live_02,
		Sport_Pay_Preview_Live_01,
		Sport_Pay_Preview_Live_02,
		Sport_Pay_Preview_Live_03
	}

	public enum VideoConloseSubType
	{
		None,
		Explore,
		Album,
		BlackCat
	}

	public enum VideoConsoleType
	{
		/// <summary>
		/// Invalid is zero, so an unset console type reads as Invalid.
		/// </summary>
		Invalid,
		_2d3dConsole,
		PanoramaConsole,
		LanlarioConsole
	}

	public enum VideoRequestType
	{
		Common,
		SubjectTopic,
		GuessLikeAndRecommend,
		Episode,
		OffLine
	}

	public enum VideoTimerType
	{
		/// <summary>
		/// One member per timer; values are implicit, 0 through 10.
		/// </summary>
		CheckPurchaseInfoStatus,
		RefreshPurchaseInfor,
		AcquireVideoInfoPurchase,
		VideoProgress,
		VideoProgressMoreFrequent,
		DowngradeBitStream,
		NextVideoTip,
		HideController,
		TryStartLive,
		TryEndLive,
		LongBuffTips
	}

	public enum VideoWhereSourceType
	{
		UnKnown,
		History,
		GuessLike,
		Recommend,
		SubjectTopic,
		PeripheralVideo,
		Album
	}

	public enum YKBarrageType
	{
		/// <summary>
		/// Normal2d is zero, so it is the default barrage type.
		/// </summary>
		Normal2d,
		Panorama,
		Send
	}
}
