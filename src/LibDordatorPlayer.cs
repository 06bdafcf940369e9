/*
 * Declares P/Invoke bindings to one native player library. Each static extern forwards its
 * arguments to the exported function named in EntryPoint, or to the function with the method's own
 * name when no EntryPoint is given. Service-wide calls take playerServiceType first, calls on one
 * player add a playerId, and download-task calls take only a taskId. Nothing here checks arguments
 * or enforces call order, so callers must keep whatever sequence the library expects. Under the
 * default marshalling, strings go out as null-terminated Ansi strings and bool parameters and
 * returns as 4-byte values.
 */
using System;
using LibDordatorPlayerTypes;
using System.Runtime.InteropServices;

/// <summary>
/// Holds only constants, one struct and static externs, with no state, so nothing here needs an
/// instance.
/// </summary>
public class LibDordatorPlayer
{
    /// <summary>
    /// The library name has no prefix or extension, so the runtime's loader adds the platform's own
    /// when resolving it.
    /// </summary>
    public const String DLL_NAME = "qiyiplayer";

    /// <summary>
    /// Sequential layout keeps the fields in declared order so they line up with the native struct
    /// that PlayerDownloadGetTaskInfo fills; reordering or adding fields shifts the offsets that
    /// are read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct StPlayerDownloadTaskInfo
    {
        /// <summary>
        /// A raw native pointer rather than a managed string, so the marshaller neither converts
        /// nor frees it, and it has to be read through Marshal.
        /// </summary>
        public IntPtr filePath;
        public int speed;
        public int increasedSpeed;
    };

    [DllImport(DLL_NAME, EntryPoint = "PlayerServiceInit")]
    public static extern int PlayerServiceInit(int playerServiceType, string param);

    [DllImport(DLL_NAME, EntryPoint = "PlayerWindowCreate")]
    public static extern int PlayerWindowCreate(int playerServiceType);

    [DllImport(DLL_NAME, EntryPoint = "PlayerWindowInit")]
    public static extern void PlayerWindowInit(int playerServiceType, int playerId);

    [DllImport(DLL_NAME, EntryPoint = "PlayerWindowUninit")]
    public static extern void PlayerWindowUninit(int playerServiceType, int playerId);

    [DllImport(DLL_NAME, EntryPoint = "PlayerRelease")]
    public static extern void PlayerRelease();

    /// <summary>
    /// The surface and context arrive as plain IntPtr values; the marshaller neither pins them nor
    /// keeps them alive, so the objects behind them must outlive their native use.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerSetDisplayContext")]
    public static extern void PlayerSetDisplayContext(int playerServiceType, int playerId, IntPtr surfaceObjPtr, IntPtr eglContextPtr, string tileinfo);

    [DllImport(DLL_NAME, EntryPoint = "PlayerUpdateIsDmPingBack")]
    public static extern void PlayerUpdateIsDmPingBack(int playerServiceType, string isdm);

    /// <summary>
    /// Keys and values travel as two separate strings, and the marshaller does nothing to pair them
    /// up.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerUpdatePingBackMultiParam")]
    public static extern void PlayerUpdatePingBackMultiParam(int playerServiceType, string keys, string values);

    [DllImport(DLL_NAME, EntryPoint = "PlayerDownloadPingBack")]
    public static extern void PlayerDownloadPingBack(int playerServiceType);

    [DllImport(DLL_NAME, EntryPoint = "PlayerUpdateSidAndInistype")]
    public static extern void PlayerUpdateSidAndInistype(int playerServiceType, string sid, string inistype);

    [DllImport(DLL_NAME, EntryPoint = "PlayerUpdatePingBackParam")]
    public static extern void PlayerUpdatePingBackParam(int playerServiceType, string key, string value);

    [DllImport(DLL_NAME, EntryPoint = "PlayerSetHeadRotationForPingback")]
    public static extern void PlayerSetHeadRotationForPingback(int playerServiceType, string quatStr);

    /// <summary>
    /// vipInfoLen is passed alongside vipInfo; the marshaller does not compute it, so the caller
    /// has to supply a length that matches.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerLogin")]
    public static extern void PlayerLogin(int playerServiceType, string uid, string authCookie, int vipInfoLen, string vipInfo);

    [DllImport(DLL_NAME, EntryPoint = "PlayerLogout")]
    public static extern void PlayerLogout(int playerServiceType);

    /// <summary>
    /// The bool goes out as a 4-byte value under default marshalling.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerEnableDolby")]
    public static extern void PlayerEnableDolby(int playerServiceType, bool enable);

    [DllImport(DLL_NAME, EntryPoint = "PlayerSetLogLevel")]
    public static extern void PlayerSetLogLevel(int playerServiceType, int logLevel);

    [DllImport(DLL_NAME, EntryPoint = "PlayerUpdateApiKeyAndAuthCookie")]
    public static extern void PlayerUpdateApiKeyAndAuthCookie(int playerServiceType, string apiKey, string authCookie);

    [DllImport(DLL_NAME, EntryPoint = "PlayerUpdateDfp")]
    public static extern void PlayerUpdateDfp(int playerServiceType, string dfp);

    [DllImport(DLL_NAME, EntryPoint = "PlayerPreloadVideo")]
    public static extern void PlayerPreloadVideo(int playerServiceType, string tvId, int definition, long starttime);

    [DllImport(DLL_NAME, EntryPoint = "PlayerDeleteAllPreloadVideo")]
    public static extern void PlayerDeleteAllPreloadVideo(int playerServiceType);

    [DllImport(DLL_NAME, EntryPoint = "PlayerSetPreloadMaxVideoInfo")]
    public static extern void PlayerSetPreloadMaxVideoInfo(int playerServiceType, int maxVideoInfor);

    [DllImport(DLL_NAME, EntryPoint = "PlayerStart")]
    public static extern void PlayerStart(int playerServiceType, int playerId);

    [DllImport(DLL_NAME, EntryPoint = "PlayerStop")]
    public static extern void PlayerStop(int playerServiceType, int playerId);

    [DllImport(DLL_NAME, EntryPoint = "PlayerPause")]
    public static extern void PlayerPause(int playerServiceType, int playerId);

    [DllImport(DLL_NAME, EntryPoint = "PlayerResume")]
    public static extern void PlayerResume(int playerServiceType, int playerId);

    [DllImport(DLL_NAME, EntryPoint = "PlayerSleep")]
    public static extern void PlayerSleep(int playerServiceType, int playerId);

    [DllImport(DLL_NAME, EntryPoint = "PlayerWakeup")]
    public static extern void PlayerWakeup(int playerServiceType, int playerId);

    /// <summary>
    /// The position is a long, so it crosses as a 64-bit integer.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerSeekTo")]
    public static extern void PlayerSeekTo(int playerServiceType, int playerId, long position);

    [DllImport(DLL_NAME, EntryPoint = "PlayerStep")]
    public static extern void PlayerStep(int playerServiceType, int playerId, int stepLength);

    /// <summary>
    /// Duration comes back as a 32-bit int, while PlayerGetCurrentPosition returns a 64-bit long.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerGetDuration")]
    public static extern int PlayerGetDuration(int playerServiceType, int playerId);

    [DllImport(DLL_NAME, EntryPoint = "PlayerGetCurrentPosition")]
    public static extern long PlayerGetCurrentPosition(int playerServiceType, int playerId);

    /// <summary>
    /// Mute is passed as an int rather than a bool.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerSetMute")]
    public static extern void PlayerSetMute(int playerServiceType, int playerId, int isMute);

    /// <summary>
    /// The stream arguments mirror the fields of IVideoStream and IAudioStream: definition, codec,
    /// HDR type, audio type, channel and language id. EditorVideoPlayer.SwitchBitStream takes the
    /// same set.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerSwitchStream")]
    public static extern void PlayerSwitchStream(int playerServiceType, int playerId,
        int iVideoDef, int iVideoCodec, int iHdrType, int iAudioTrack, int iAudioChannel, string lid);

    /// <summary>
    /// Carries the same stream fields as PlayerSwitchStream plus a mediaType; per its name, it
    /// applies to the next prepare rather than to the stream now playing.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerManualSetDefinitionForNextPrepare")]
    public static extern void PlayerManualSetDefinitionForNextPrepare(
        int playerServiceType, int playerId,
        int mediaType,
        int iVideoDef,
        int iVideoCodec,
        int iHdrType,
        int iAudioTrack,
        int iAudioChannel,
        string lid);

    [DllImport(DLL_NAME, EntryPoint = "PlayerEnableSkipHeadAndTrail")]
    public static extern void PlayerEnableSkipHeadAndTrail(int playerServiceType, int playerId, bool enable);

    [DllImport(DLL_NAME, EntryPoint = "PlayerSwitchSubtitle")]
    public static extern void PlayerSwitchSubtitle(int playerServiceType, int playerId, int iSubtitle);

    [DllImport(DLL_NAME, EntryPoint = "PlayerSetFov")]
    public static extern void PlayerSetFov(int playerServiceType, int playerId, float fov);

    [DllImport(DLL_NAME, EntryPoint = "PlayerSetHeadPose")]
    public static extern void PlayerSetHeadPose(int playerServiceType, int playerId, float x, float y, float z, float w);

    [DllImport(DLL_NAME, EntryPoint = "PlayerEnable3DAudio")]
    public static extern void PlayerEnable3DAudio(int playerServiceType, int isEnable);

    [DllImport(DLL_NAME, EntryPoint = "Player3DAudioEnabledOrNot")]
    public static extern int Player3DAudioEnabledOrNot(int playerServiceType);

    [DllImport(DLL_NAME, EntryPoint = "PlayerUpdateHeadTracking")]
    public static extern void PlayerUpdateHeadTracking(int playerServiceType, int playerId, bool enable, float angleHorizontal, float angleVertical);

    [DllImport(DLL_NAME, EntryPoint = "PlayerSetEndTime")]
    public static extern void PlayerSetEndTime(int playerServiceType, int playerId, long endTime);

    /// <summary>
    /// The prepare externs bind their long argument lists purely by position, so their order and
    /// types must match the native signature exactly; nothing is checked by name.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerPrepareVod")]
    public static extern int PlayerPrepareVod(int playerServiceType, int playerId, string albumId, string tvId, string vId, int vidoType, int isVip,
        int startPosition, bool enableSkipHeaderAndTailer, bool enableSubtitle, int iVideoDef, string statisticJsonStr);

    [DllImport(DLL_NAME, EntryPoint = "PlayerPrepareLive")]
    public static extern int PlayerPrepareLive(int playerServiceType, int playerId, string channelId, string programId, int vidoType, int isVip,
        bool enableSkipHeaderAndTailer, bool enableSubtitle, int iVideoDef, string statisticJsonStr);

    [DllImport(DLL_NAME, EntryPoint = "PlayerPrepareLanlaRio")]
    public static extern int PlayerPrepareLanlaRio(int playerServiceType, int playerId, string roomId, string userId, string url, int vidoType, int isVip,
        bool enableSkipHeaderAndTailer, bool enableSubtitle, int iVideoDef, string statisticJsonStr);

    /// <summary>
    /// This variant takes isVip as a bool and the position as a long, whereas the Vod and Live
    /// variants take isVip as an int.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerPrepareOffline")]
    public static extern int PlayerPrepareOffline(int playerServiceType, int playerId, string filePath, int vidoType, long position, string tvid, bool isVip,
        bool enableSkipHeaderAndTailer, bool enableSubtitle, int iVideoDef, string statisticJsonStr);

    [DllImport(DLL_NAME, EntryPoint = "PlayerSetVodNext")]
    public static extern int PlayerSetVodNext(int playerServiceType, int playerId, string albumId, string tvId, string vId,
        int vidoType, int isVip, int startPosition);

    [DllImport(DLL_NAME, EntryPoint = "PlayerSetOfflineNext")]
    public static extern int PlayerSetOfflineNext(int playerServiceType, int playerId, string filePath, int vidoType, long position, string tvid, bool isVip);

    [DllImport(DLL_NAME, EntryPoint = "PlayerSetLocalMp4Next")]
    public static extern int PlayerSetLocalMp4Next(int playerServiceType, int playerId, string filePath);

    [DllImport(DLL_NAME, EntryPoint = "PlayerGetAdCountTime")]
    public static extern int PlayerGetAdCountTime(int playerServiceType, int playerId);

    /// <summary>
    /// The download externs are keyed by a caller-chosen taskId and take no playerServiceType.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerDownloadAddTask")]
    public static extern int PlayerDownloadAddTask(int taskId, string albumId, string tvId, int mediaType, int isVip, int iVideoDef,
        int iVideoCodec, int iHdrType, int iAudioTrack, int iAudioChannel, string lid);

    [DllImport(DLL_NAME, EntryPoint = "PlayerDownloadRemoveTask")]
    public static extern int PlayerDownloadRemoveTask(int taskId);

    [DllImport(DLL_NAME, EntryPoint = "PlayerDownloadStartTask")]
    public static extern int PlayerDownloadStartTask(int taskId);

    [DllImport(DLL_NAME, EntryPoint = "PlayerDownloadPauseTask")]
    public static extern int PlayerDownloadPauseTask(int taskId);

    [DllImport(DLL_NAME, EntryPoint = "PlayerDownloadStopTask")]
    public static extern int PlayerDownloadStopTask(int taskId);

    [DllImport(DLL_NAME, EntryPoint = "PlayerDownloadResetTask")]
    public static extern int PlayerDownloadResetTask(int taskId);

    /// <summary>
    /// For the out struct, the marshaller provides the storage and copies back what the native side
    /// wrote; filePath stays a raw pointer.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerDownloadGetTaskInfo")]
    public static extern int PlayerDownloadGetTaskInfo(int taskId, out StPlayerDownloadTaskInfo dordatorDownloadTaskInfo);

    /// <summary>
    /// Looks up streams by album, video, media type and VIP flag with no playerServiceType,
    /// returning an int.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerGetBitStream")]
    public static extern int PlayerGetBitStream(string albumId, string tvId, int mediaType, int isVip);

    /// <summary>
    /// The error text comes back as a raw pointer through the out parameter; ReleaseStr below takes
    /// the same pointer type.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "PlayerDownloadGetLastSdkError")]
    public static extern bool PlayerDownloadGetLastSdkError(out IntPtr str);

    // plugin message
    [DllImport(DLL_NAME)]
    public static extern void HandleNativeMessage(out MessageService.NativeMessage pNativeMessage);

    /// <summary>
    /// Without an EntryPoint, the bound export is the one named like the method itself.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern void StopHandlingNativeMessage();

    [DllImport(DLL_NAME)]
    public static extern void ReleaseStr(IntPtr str);
}
