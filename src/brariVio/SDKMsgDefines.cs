/*
 * Shared vocabulary for video playback: enums for player, live, account and chat status, media and
 * frame formats, render paths and 3D or panorama layout, plus the interfaces that a playback
 * backend and a video plane handler implement. Nothing here holds state or logic. Where members
 * get implicit values, their order fixes their numbers, so inserting or reordering members changes
 * any int stored or exchanged for them.
 */
using UnityEngine;

namespace brariVio
{
	/// <summary>
	/// Invalid takes 0, the value of default(LiveChatStatus), so an unset field reads as Invalid
	/// rather than as either real state.
	/// </summary>
	public enum LiveChatStatus
	{
		Invalid = 0,
		/// <summary>
		/// 普通视频状态下
		/// </summary>
		NotLive = 1,
		/// <summary>
		/// 全息视频直播中状态下
		/// </summary>
		Living = 2
	}

	/// <summary>
	/// What the player library's service init answers: ready at once, or ready once its SDK
	/// download ends (reported later through the init message).
	/// </summary>
	public static class PlayerServiceInitErrorCode
	{
		public const int SUCCESS = 0;
		public const int SUCCESS_DOWNLOADSDK = 1;
	}

	public enum SDKPrepareRet
	{
		None,
		Suc,
		Error,
		Waiting,
	}

	/// <summary>
	/// 视频状态
	/// </summary>
	public enum VideoInfoStatus
	{
		/// <summary>
		/// 进入videoplay页任务处理前
		/// </summary>
		BeforeEnterVideoPlay,
		/// <summary>
		/// 进入videoplay页任务处理
		/// </summary>
		EnterVideoPlay,
		/// <summary>
		/// 进入videoplay页获取到数据开始播放
		/// </summary>
		RealGetDataForEnterVideoPlay,
		/// <summary>
		/// No member of this enum sets a value, so Start is 3, counting from BeforeEnterVideoPlay
		/// at 0; adding a member above it renumbers every later one.
		/// </summary>
		Start,
		Stop,
		Error,
		Pause,
		Resume,
		RefreshExceptionErrorUI,
		/// <summary>
		/// 拿到字幕
		/// </summary>
		OnGotSubtitle,
		ConvertTo2D,
		/// <summary>
		/// 会清晰度变化中会触发
		/// </summary>
		ProgressChange,
		/// <summary>
		/// 头片与尾片信息准备好了
		/// </summary>
		HeaderAndTailerTimeChange,
		/// <summary>
		/// VideoLiveType变化
		/// </summary>
		VideoLiveTypeChange,
		VideoSetNextSuc,
		
		/// <summary>
		/// 影院播放器进入影院模式
		/// </summary>
		_2dTheaterEnter,
		/// <summary>
		/// 影院播放器退出影院模式
		/// </summary>
		_2dTheaterExit,
	}

	/// <summary>
	/// None is 0 here and in LiveStatus below, so a fresh value of either type starts as None.
	/// </summary>
	public enum VideoLiveType
	{
		None,
		Normal,
		LiveNormal,
		LiveReplay,
	}

	public enum LiveStatus
	{
		None,
		NotStarted,
		Living,
		PlayBack,
		End,
	}

	/// <summary>
	/// Invalid is pinned at -1 so that 0 can mean Vod; a zero-initialized field therefore reads as
	/// Vod, not Invalid.
	/// </summary>
	public enum DordatorPlayType
	{
		Invalid = -1,
		Vod = 0,
		Live = 1,
		Offline = 2,
		/// <summary>
		/// 全息视频直播
		/// </summary>
		LiveChat = 3,
	}

	public enum PlayCategory
	{
		Dordator
	}

	public enum AccountErrorType
	{
		None,
		/// <summary>
		/// 超出限定设备数错误码
		/// </summary>
		TooManyDevices,
		/// <summary>
		/// 错误次数过多
		/// </summary>
		BlockedTemp,
		/// <summary>
		/// 密码被修改
		/// </summary>
		ChangePassWordInOtherDevice
	}

	/// <summary>
	/// Members after UNKNOWN count up from it, so NORMAL is 1, PANORAMIC is 2 and URLDIRECTPLAY is
	/// 7; the order must stay as it is for those numbers to hold.
	/// </summary>
	public enum MediaType
	{
		MediaType_UNKNOWN = 0,
		MediaType_NORMAL,                ///< 普通视频。
		MediaType_PANORAMIC,             ///< 全景视频。
		MediaType_3D_PANORAMIC_LR,       ///< 3D全景视频（左右）。
		MediaType_3D_PANORAMIC_TB,       ///< 3D全景视频（上下）。
		MediaType_3D_LR,                 ///< 3D视频（左右）。
		MediaType_3D_TB,                 ///< 3D视频（上下）。
		MediaType_URLDIRECTPLAY,			 ///< 快瞳
	}


	public enum EnterVideoPlayType
	{
		None,
		Restart
	}

	/// <summary>
	/// 播放器状态
	/// </summary>
	public enum MediaPlayerStatus
	{
		/// <summary>
		/// 准备好了prepare
		/// </summary>
		ReadyToPrepare,
		/// <summary>
		/// 等待Reset
		/// </summary>
		WaitingReleased
	}

	/// <summary>
	/// 渲染方式
	/// </summary>
	public enum RenderType
	{
		None,
		TileBasedRender,
		SurfaceTexture,
		FrameCallback_CPU,
		FrameCallback_GPU
	}

	public enum AppStreamCtrlType
	{
		None = 0,
		VRVip,
		SportVip,
	}

	public enum FrameFormat
	{
		/// <summary>
		/// The first member starts at 1, so I420 is 2, NV12 is 3 and FBVC is 4; no member is 0, so
		/// default(FrameFormat) is not a named value.
		/// </summary>
		FrameFormat_Invalid = 1,	
		FrameFormat_I420,           ///< 只支持录像回放
		FrameFormat_NV12,           ///< 视频播放器返回的帧的格式是NV12, 播放点播和直播的时候都使用了MediaCodec硬件解码, 输出的帧是基于MediaCodec硬件解码, 帧的格式是NV12
		FrameFormat_FBVC,
	};

	/// <summary>
	/// 视频类型
	/// </summary>
	public enum VideoRenderType
	{
		Normal = 0,
		Panorama360 = 1,
		Panorama180 = 2,
		WideAngle = 3
	}

	/// <summary>
	/// 3d类型
	/// </summary>
	public enum Video3DType
	{
		None = 0,
		Horizontal = 1,
		Verticle = 2,
	}

	/// <summary>
	/// 视频全息播放界面大小
	/// </summary>
	public enum LanlarioVideoPlaneSize
	{
		/// <summary>
		/// None comes last, at 3, while SizeL is 0, so default(LanlarioVideoPlaneSize) is SizeL,
		/// not None.
		/// </summary>
		SizeL,
		SizeM,
		SizeS,
		None
	}

	/// <summary>
	/// Left and right planes are reached through separate getters for material and transform;
	/// OnVideoSizeChanged receives the 3D and render layout enums together with the pixel size, and
	/// OnStarted takes an extra int spliceType.
	/// </summary>
	public interface IVideoPlaneHandler
	{
		Material GetLeftVideoPlaneMaterial();
		Material GetRightVideoPlaneMaterial();

		Transform GetLeftPlaneTransform();
		Transform GetRightPlaneTransform();

		void OnVideoSizeChanged(int width, int height, Video3DType _3dType, VideoRenderType _renderType);

		void RefreshVideoPlane();

		void OnStarted(Video3DType video3DType, VideoRenderType renderType, int spliceType);
	}

	/// <summary>
	/// Invalid is -1, so Normal is 0 and is also the default value.
	/// </summary>
	public enum SubVideoManagerType
	{
		Invalid = -1,
		Normal = 0,
		Panorama = 1,
		Lanlario = 2,
	}

	/// <summary>
	/// dordator player interface
	/// </summary>
	public interface SyleVoPlayer
	{
		/// <summary>
		/// The optional enableDolby and isdm come last; C# takes their defaults from this interface
		/// declaration for each call made through the interface, so an implementation's own
		/// defaults do not apply there.
		/// </summary>
		bool PrepareVod(
			ulong albumId,
			ulong tvId,
			string vId,
			bool isVip,
			long startPosition,
			int bitStream,
			uint codecType,
			int videoType,
			bool enableSubtitle,
			bool enableSkipHeaderAndTailer,
			string statisticStr,
			bool enableDolby=true,
            string isdm = ""
		);
		bool PrepareLive(
			ulong channelId,
			ulong programId,
			bool isVip,
			int bitStream,
			uint codecType,
			int videoType,
			bool enableSubtitle,
			string statisticStr,
			bool enableDolby = true,
            string isdm = ""
		);
		bool PrepareOffLine(
			string filePath,
			int videoType,
			long startPosition,
			string tvId,
			bool isVip,
			bool enableSubtitle,
			bool enableSkipHeaderAndTailer,
			string statisticStr,
			bool enableDolby = true,
            string isdm = ""
		);
		bool PrepareLanlaRio(
			uint roomId,
			ulong userId,
			string url,
			bool isVip,
			int videoType,
			bool enableSubtitle,
			string statisticStr,
			bool enableDolby = true,
            string isdm = ""
		);
		
		void SwitchBitStream(int definition,int codecType,int hdrType, int audioType, int audioChannel, string lid);
		void ManualSetDefinitionForNextPrepare(
			int mediaType,
			int iVideoDef,
			int iVideoCodec,
			int iHdrType,
			int iAudioTrack,
			int iAudioChannel,
            string lid
		);
		
		void EnableHeaderAndTailer(bool enable);
		int GetAdCountDownTime();
		void UpdateHeadTracking(bool enable, float angleHorizontal, float angleVertical);
        void UpdateIsDmPingBack(string isDm);

        void TriggerDownloadPingBack();
		void SetPreLoadVideoInfor(string tvid, int definition, long starttime);
		void DeleteAllPreLoadVideoInfor();
		void SwitchAudioTrack(int audioTrack);
		void SetEndTime(long endTime);
		void SetVodNext(string albumId, string tvId, string vId, int sdkVideoType, int isVip, int startPosition);
		void SetLocalMp4Next(string filePath);
		void ReleaseNativePlayer();
	}

	public interface SyleVoPlayerService
	{
		bool Is3DAudioEnabled();
        void PlayerSDKEnableDolby(bool enable);
    }
}
