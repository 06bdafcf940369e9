/*
 * Connects a native video player library to the managed player. The constructor sets up a
 * tile-based renderer. Initialize subscribes handlers for a set of native message keys, and
 * Uninitialize removes those same subscriptions before the base teardown runs. The Prepare methods
 * first set Dolby on the shared player service and then ask the native library to load a source.
 * Other public calls forward stream, track, preload and ping settings to the library. Incoming
 * native messages are re-raised as player events, and comma-separated payloads are parsed into
 * typed values first.
 */
using ValleTra;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace brariVio
{
    /// <summary>
    /// Per-player native calls pass the pair of mPlayerServiceType and mPlayerId, so one native
    /// service can hold several players. The calls that pass only the service type act on the
    /// service as a whole.
    /// </summary>
    public class DordatorCppVideoPlayer : CppVideoPlayer, SyleVoPlayer
    {
        /// <summary>
        /// These are raw native message key names. The ones in use go through getMessageKey when
        /// receivers are registered and when they are removed.
        /// </summary>
        private string NativeMessageKeyOnAdStart = "MessageKeyOnAdStart";
        private string NativeMessageKeyOnAdEnd = "MessageKeyOnAdEnd";
        private string NativeMessageKeyOnPreviewInfoReady = "MessageKeyOnPreviewInfoReady";
        private string NativeMessageKeyOnAudioStreamListUpdated = "MessageKeyOnAudioStreamListUpdated";
        private string NativeMessageKeyOnVideoStreamListUpdated = "MessageKeyOnVideoStreamListUpdated";
        private string NativeMessageKeyOnBitStreamSelected = "MessageKeyOnBitStreamSelected";
        private string NativeMessageKeyOnBitStreamChanging = "MessageKeyOnBitStreamChanging";
        private string NativeMessageKeyOnBitStreamChanged = "MessageKeyOnBitStreamChanged";
        private string NativeMessageKeyOnLiveEpisodeDataReady = "MessageKeyOnLiveEpisodeDataReady";
        private string NativeMessageKeyOnLiveUpdateEpisodeInfo = "MessageKeyOnLiveUpdateEpisodeInfo";
        private string NativeMessageKeyOnAudioTrackLanguageListUpdated = "MessageKeyOnAudioTrackLanguageListUpdated";
        private string NativeMessageKeyOnAudioTrackLanguageSelected = "MessageKeyOnAudioTrackLanguageSelected";
        private string NativeMessageKeyOnAudioTrackChanged = "MessageKeyOnAudioTrackChanged";
        private string NativeMessageKeyOnShowSubtitle = "MessageKeyOnShowSubtitle";
        private string NativeMessageKeyOnSubtitleList = "MessageKeyOnSubtitleList";
        private string NativeMessageKeyOnSubtitleSelected = "MessageKeyOnSubtitleSelected";
        private string NativeMessageKeyOnSubtitleSwitching = "MessageKeyOnSubtitleSwitching";
        private string NativeMessageKeyOnSubtitleSwitched = "MessageKeyOnSubtitleSwitched";
        public DordatorCppVideoPlayer(PlayerService.PlayerServiceType playerServiceType, int playerId) : base(playerServiceType, playerId)
        {
            // The renderer is built in the constructor, so GetRender can return it right after
            // construction, before Initialize. Its frame and texture callbacks are the handlers
            // inherited from the base player.
            mVideoRenderer = new TileBasedVideoRenderer(new Action<object>(OnFrameAvailable), new Action(OnTextureUpdated));
        }

        /// <summary>
        /// Receivers are subscribed before base.Initialize runs, so they are already in place
        /// during the base setup. Any key added here needs a matching unregister call in
        /// Uninitialize with the same key and handler.
        /// </summary>
        public override bool Initialize(Action<bool> onInitializeCallback)
        {
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnAdStart), new MessageService.MessageReceiver(OnAdStart));
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnAdEnd), new MessageService.MessageReceiver(OnAdEnd));
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnPreviewInfoReady), new MessageService.MessageReceiver(OnPreviewInfoReady));
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnVideoStreamListUpdated), new MessageService.MessageReceiver(this.OnVideoStreamListUpdated));
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnAudioStreamListUpdated), new MessageService.MessageReceiver(this.OnAudioStreamListUpdated));
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnBitStreamSelected), new MessageService.MessageReceiver(this.OnBitStreamSelected));
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnBitStreamChanging), new MessageService.MessageReceiver(this.OnBitStreamChanging));
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnBitStreamChanged), new MessageService.MessageReceiver(this.OnBitStreamChanged));
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnLiveEpisodeDataReady), new MessageService.MessageReceiver(this.OnLiveEpisodeDataReady));
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnLiveUpdateEpisodeInfo), new MessageService.MessageReceiver(this.OnLiveUpdateEpisodeInfo));
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnAudioTrackLanguageListUpdated), new MessageService.MessageReceiver(this.OnAudioTrackLanguageListUpdated));
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnAudioTrackLanguageSelected), new MessageService.MessageReceiver(this.OnAudioTrackLanguageSelected));
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnAudioTrackChanged), new MessageService.MessageReceiver(this.OnAudioTrackChanged));
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnShowSubtitle), new MessageService.MessageReceiver(this.OnShowSubtitle));
            // The base result is returned unchanged. The receivers registered above stay
            // registered even when the base reports failure.
            return base.Initialize(onInitializeCallback);
        }

        /// <summary>
        /// Removes the same key and handler pairs that Initialize added, then runs the base
        /// teardown. A pair left out here would stay registered with the message service after this
        /// player is torn down.
        /// </summary>
        public override void Uninitialize()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnAdStart), new MessageService.MessageReceiver(OnAdStart));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnAdEnd), new MessageService.MessageReceiver(OnAdEnd));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnPreviewInfoReady), new MessageService.MessageReceiver(OnPreviewInfoReady));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnVideoStreamListUpdated), new MessageService.MessageReceiver(OnVideoStreamListUpdated));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnAudioStreamListUpdated), new MessageService.MessageReceiver(OnAudioStreamListUpdated));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnBitStreamSelected), new MessageService.MessageReceiver(OnBitStreamSelected));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnBitStreamChanging), new MessageService.MessageReceiver(OnBitStreamChanging));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnBitStreamChanged), new MessageService.MessageReceiver(OnBitStreamChanged));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnLiveEpisodeDataReady), new MessageService.MessageReceiver(OnLiveEpisodeDataReady));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnLiveUpdateEpisodeInfo), new MessageService.MessageReceiver(OnLiveUpdateEpisodeInfo));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnAudioTrackLanguageListUpdated), new MessageService.MessageReceiver(OnAudioTrackLanguageListUpdated));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnAudioTrackLanguageSelected), new MessageService.MessageReceiver(OnAudioTrackLanguageSelected));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnAudioTrackChanged), new MessageService.MessageReceiver(OnAudioTrackChanged));
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnShowSubtitle), new MessageService.MessageReceiver(OnShowSubtitle));
            base.Uninitialize();
        }

        protected override string LogTag()
        {
            return "DordatorCppVideoPlayer";
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override VideoRenderer GetRender()
        {
            return this.mVideoRenderer;
        }

        /// <summary>
        /// Sets Dolby on the player service (this step is skipped when no service is found), then
        /// asks the native library to prepare on-demand playback. Ids go to the native call as
        /// decimal strings and isVip as 1 or 0. Returns true for any nonzero native result.
        /// Example: albumId 42 with isVip true reaches the native call as "42" and 1.
        /// </summary>
        public bool PrepareVod(ulong albumId, ulong tvId, string vId, bool isVip, long startPosition, int bitStream, uint codecType, int videoType, bool enableSubtitle, bool enableSkipHeaderAndTailer, string statisticStr, bool enableDolby = true, string isdm = "")
        {
            PlayerService playerService = VRServiceManager.GetPlayerService(PlayerService.PlayerServiceType.Dordator);
            if (playerService != null)
            {
                SyleVoPlayerService syleVoPlayerService = PlayerServiceUtil.CastSyleVoPlayerService(playerService);
                syleVoPlayerService.PlayerSDKEnableDolby(enableDolby);
            }
            // startPosition is narrowed from long to int for this call.
            int result = LibDordatorPlayer.PlayerPrepareVod((int)this.mPlayerServiceType, this.mPlayerId, albumId.ToString(), tvId.ToString(), vId, videoType, (!isVip) ? 0 : 1, (int)startPosition, enableSkipHeaderAndTailer, enableSubtitle, bitStream, statisticStr);
            return result != 0;
        }

        /// <summary>
        /// Uses the same Dolby step and the same nonzero-means-true result rule as PrepareVod. The
        /// channel and program ids are sent as decimal strings, and there is no start position.
        /// </summary>
        public bool PrepareLive(ulong channelId, ulong programId, bool isVip, int bitStream, uint codecType, int videoType, bool enableSubtitle, string statisticStr, bool enableDolby = true, string isdm = "")
        {
            PlayerService playerService = VRServiceManager.GetPlayerService(PlayerService.PlayerServiceType.Dordator);
            if (playerService != null)
            {
                SyleVoPlayerService syleVoPlayerService = PlayerServiceUtil.CastSyleVoPlayerService(playerService);
                syleVoPlayerService.PlayerSDKEnableDolby(enableDolby);
            }
            int result = LibDordatorPlayer.PlayerPrepareLive((int)this.mPlayerServiceType, this.mPlayerId, channelId.ToString(), programId.ToString(), videoType, (!isVip) ? 0 : 1, false, enableSubtitle, 0, statisticStr);
            return result != 0;
        }

        /// <summary>
        /// Has the same shape as PrepareLive, keyed by a room id and a user id converted to
        /// strings, plus the url passed as is.
        /// </summary>
        public bool PrepareLanlaRio(uint roomId, ulong userId, string url, bool isVip, int videoType, bool enableSubtitle, string statisticStr, bool enableDolby = true, string isdm = "")
        {
            PlayerService playerService = VRServiceManager.GetPlayerService(PlayerService.PlayerServiceType.Dordator);
            if (playerService != null)
            {
                SyleVoPlayerService syleVoPlayerService = PlayerServiceUtil.CastSyleVoPlayerService(playerService);
                syleVoPlayerService.PlayerSDKEnableDolby(enableDolby);
            }
            int result = LibDordatorPlayer.PlayerPrepareLanlaRio((int)this.mPlayerServiceType, this.mPlayerId, roomId.ToString(), userId.ToString(), url, videoType, (!isVip) ? 0 : 1, false, enableSubtitle, 0, statisticStr);
            return result != 0;
        }

        /// <summary>
        /// Plays from a local file path. Unlike the other prepares, startPosition stays a long,
        /// tvId is already a string, and isVip is passed as a bool instead of 1 or 0.
        /// </summary>
        public bool PrepareOffLine(string filePath, int videoType, long startPosition, string tvId, bool isVip, bool enableSubtitle, bool enableSkipHeaderAndTailer, string statisticStr, bool enableDolby = true, string isdm = "")
        {
            PlayerService playerService = VRServiceManager.GetPlayerService(PlayerService.PlayerServiceType.Dordator);
            if (playerService != null)
            {
                SyleVoPlayerService syleVoPlayerService = PlayerServiceUtil.CastSyleVoPlayerService(playerService);
                syleVoPlayerService.PlayerSDKEnableDolby(enableDolby);
            }
            int result = LibDordatorPlayer.PlayerPrepareOffline((int)this.mPlayerServiceType, this.mPlayerId, filePath, videoType, startPosition, tvId, isVip, enableSkipHeaderAndTailer, enableSubtitle, 0, statisticStr);
            return result != 0;
        }

        public override void Stop()
        {
            base.Stop();

        }

        #region IPlayer

        /// <summary>
        /// Forwards the requested video and audio attributes to the native player in one call.
        /// Nothing is returned to the caller.
        /// </summary>
        public void SwitchBitStream(int definition, int codecType, int hdrType, int audioType, int audioChannel, string lid)
        {
            LibDordatorPlayer.PlayerSwitchStream((int)this.mPlayerServiceType, this.mPlayerId, definition, codecType, hdrType, audioType, audioChannel, lid);
        }

        public void ManualSetDefinitionForNextPrepare(int mediaType, int iVideoDef, int iVideoCodec, int iHdrType, int iAudioTrack, int iAudioChannel, string lid)
        {
            LibDordatorPlayer.PlayerManualSetDefinitionForNextPrepare((int)this.mPlayerServiceType, this.mPlayerId, mediaType, iVideoDef, iVideoCodec, iHdrType, iAudioTrack, iAudioChannel, lid);
        }

        public void EnableHeaderAndTailer(bool enable)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("DordatorCppVideoPlayer.EnableHeaderAndTailer() enable={0}", enable));
            LibDordatorPlayer.PlayerEnableSkipHeadAndTrail((int)this.mPlayerServiceType, this.mPlayerId, enable);
        }

        public void SetEndTime(long endTime)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("DordatorCppVideoPlayer.SetEndTime() endTime={0}", endTime));
            LibDordatorPlayer.PlayerSetEndTime((int)this.mPlayerServiceType, this.mPlayerId, endTime);
        }

        /// <summary>
        /// Unlike PrepareVod, the ids arrive here already as strings and isVip as an int. They are
        /// logged and then passed to the native call unchanged.
        /// </summary>
        public void SetVodNext(string albumId, string tvId, string vId, int sdkVideoType, int isVip, int startPosition)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("DordatorCppVideoPlayer.SetVodNext albumId={0},tvId={1},vId={2},sdkVideoType={3},isVip={4},startPosition={5}", new object[]
            {
                albumId,
                tvId,
                vId,
                sdkVideoType,
                isVip,
                startPosition
            }));
            LibDordatorPlayer.PlayerSetVodNext((int)this.mPlayerServiceType, this.mPlayerId, albumId, tvId, vId, sdkVideoType, isVip, startPosition);
        }

        public void SetLocalMp4Next(string filePath)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("DordatorCppVideoPlayer.SetLocalMp4Next filePath={0}", filePath));
            LibDordatorPlayer.PlayerSetLocalMp4Next((int)this.mPlayerServiceType, this.mPlayerId, filePath);
        }

        /// <summary>
        /// Asks the native player on every call instead of caching the value, and logs each value
        /// it gets.
        /// </summary>
        public int GetAdCountDownTime()
        {
            int iAdCounterTime = LibDordatorPlayer.PlayerGetAdCountTime((int)this.mPlayerServiceType, this.mPlayerId);
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("DordatorCppVideoPlayer.GetAdCountDownTime() time={0}", iAdCounterTime));
            return iAdCounterTime;
        }

        public void UpdateHeadTracking(bool enable, float angleHorizontal, float angleVertical)
        {
            LibDordatorPlayer.PlayerUpdateHeadTracking((int)this.mPlayerServiceType, this.mPlayerId, enable, angleHorizontal, angleVertical);
        }

        /// <summary>
        /// This call passes only the service type and no player id, so it acts on the whole native
        /// service. The same holds for TriggerDownloadPingBack, SetPreLoadVideoInfor and
        /// DeleteAllPreLoadVideoInfor.
        /// </summary>
        public void UpdateIsDmPingBack(string isDm)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "UpdateIsDmPingBack isDm=" + isDm);
            LibDordatorPlayer.PlayerUpdateIsDmPingBack((int)this.mPlayerServiceType, isDm);
        }

        public void TriggerDownloadPingBack()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "TriggerDownloadPingBack");
            LibDordatorPlayer.PlayerDownloadPingBack((int)this.mPlayerServiceType);
        }

        public void SetPreLoadVideoInfor(string tvid, int definition, long starttime)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("SetPreLoadVideoInfor tvid={0},definition={1},starttime={2}", tvid, definition, starttime));
            LibDordatorPlayer.PlayerPreloadVideo((int)this.mPlayerServiceType, tvid, definition, starttime);
        }

        public void DeleteAllPreLoadVideoInfor()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, "DeleteAllPreLoadVideoInfor()");
            LibDordatorPlayer.PlayerDeleteAllPreloadVideo((int)this.mPlayerServiceType);
        }

        public void SwitchAudioTrack(int audioTrack)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoMoudle, string.Format("DordatorCppVideoPlayer.SwitchAudioTrack() audioTrack={0}", audioTrack));
        }

        #endregion

        /// <summary>
        /// The base class handles the event first. This override only adds a log line for the
        /// stopped event, and every other key falls through without extra work.
        /// </summary>
        protected override void HandlePlayerEvent(string eventKey, object eventParam)
        {
            base.HandlePlayerEvent(eventKey, eventParam);
            switch (eventKey)
            {
                case EventKeyOnStopped:
                    DordatorLog.LogInfo(DebugPrefix.s_videoModuleCppVideo, string.Format("{0} : OnStopped", this.mPlayerId));
                    break;
                case "EventKeyOnVideoStreamListUpdated":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The handlers below run when the message service delivers a native message, and they
        /// re-raise it through OnPlayerEvent. Ad start and ad end drop the payload and pass null.
        /// The stream and subtitle handlers pass the payload on as received.
        /// </summary>
        private void OnAdStart(object msg)
        {
            OnPlayerEvent("EventKeyOnAdStart", null);
        }
        private void OnAdEnd(object msg)
        {
            OnPlayerEvent("EventKeyOnAdEnd", null);
        }
        /// <summary>
        /// Expects exactly three comma-separated fields. The flag is true only when the first field
        /// equals "1", the duration is the second field parsed as an int, and the third field
        /// counts toward the length check but is not read. Example: "1,300,0" raises the event with
        /// (true, 300). "1,300" is logged as an error and raises no event.
        /// </summary>
        private void OnPreviewInfoReady(object msg)
        {
            // The cast requires the payload to be a string.
            string text = (string)msg;

            DordatorLog.LogInfo(DebugPrefix.s_videoModuleCppVideo, string.Format("DordatorCppVideoPlayer : OnPreviewInfoReady() msg={0}", text));
            string[] array = text.Split(new char[]
            {
                ','
            });
            if (array != null && array.Length == 3)
            {
                bool canPreview = array[0] == "1";
                int previewDuration = int.Parse(array[1]);
                KeyValuePair<bool, int> onPreviewInfoReadyParam = new KeyValuePair<bool, int>(canPreview, previewDuration);
                OnPlayerEvent("EventKeyOnPreviewInfoReady", onPreviewInfoReadyParam);
            }
            else
            {
                DordatorLog.LogError(DebugPrefix.s_videoModuleCppVideo, "DordatorCppVideoPlayer : OnPreviewInfoReady() msgSubStrs==null || msgSubStrs.Length != 3");
            }
        }

        private void OnVideoStreamListUpdated(object msg)
        {
            OnPlayerEvent("EventKeyOnVideoStreamListUpdated", msg);
        }
        private void OnAudioStreamListUpdated(object msg)
        {
            OnPlayerEvent("EventKeyOnAudioStreamListUpdated", msg);
        }

        private void OnBitStreamSelected(object msg)
        {
            OnPlayerEvent("EventKeyOnOnBitStreamSelected", msg);
        }
        private void OnBitStreamChanging(object msg)
        {
            OnPlayerEvent("EventKeyOnBitStreamChanging", msg);
        }
        private void OnBitStreamChanged(object msg)
        {
            OnPlayerEvent("EventKeyOnBitStreamChanged", msg);
        }

        /// <summary>
        /// Parses six comma-separated fields into a struct_LiveUpdateInfor, in this order: can-play
        /// flag, start time, end time, playback flag, message type, error code. Example:
        /// "1,1000,2000,,3," gives isCanPlay true, times 1000 and 2000, isCanPlayBack false because
        /// its field is empty, messageType 3 and errorCode -1.
        /// </summary>
        private void OnLiveEpisodeDataReady(object msg)
        {
            string text = (string)msg;
            string[] array = text.Split(new char[]
            {
                ','
            });
            if (array != null && array.Length == 6)
            {
                // The constructor order puts -1 into both messageType and errorCode. Those are the
                // values left in place when parsing stops early.
                struct_LiveUpdateInfor info = new struct_LiveUpdateInfor(false, false, 0, 0, -1, -1);
                try
                {
                    info.isCanPlay = ("1".Equals(array[0]));
                    info.programStartTime = ulong.Parse(array[1]);
                    info.programEndTime = ulong.Parse(array[2]);
                    // An empty playback field means false. A non-empty field is true only when it
                    // is exactly "1".
                    if (string.IsNullOrEmpty(array[3]))
                    {
                        info.isCanPlayBack = false;
                    }
                    else
                    {
                        info.isCanPlayBack = ("1".Equals(array[3]));
                    }
                    // This field has no empty check. Example: with "1,1000,2000,1,,5",
                    // int.Parse("") throws, so messageType and errorCode both stay at -1 while the
                    // earlier fields keep their parsed values.
                    info.messageType = int.Parse(array[4]);
                    // An empty last field maps to -1, which is the same value as the default.
                    if (string.IsNullOrEmpty(array[5]))
                    {
                        info.errorCode = -1;
                    }
                    else
                    {
                        info.errorCode = int.Parse(array[5]);
                    }
                }
                catch (System.Exception e)
                {
                    DordatorLog.LogError(DebugPrefix.s_videoModuleCppVideo, string.Format("DordatorCppVideoPlayer.OnLiveEpisodeDataReady() ## try parse struct_LiveUpdateInfor ready information error,Exception={0}", e.Message));
                }

                // The event is raised after the try even when parsing failed partway. In that case
                // it carries whatever was parsed before the failure, and the remaining fields keep
                // their defaults.
                OnPlayerEvent("EventKeyOnLiveEpisodeDataReady", info);
            }
            else
            {
                // A wrong field count is only logged as a warning here, and no event is raised.
                DordatorLog.LogWarning(DebugPrefix.s_videoModuleCppVideo, "DordatorCppVideoPlayer.OnLiveEpisodeDataReady() msgSubStrs==null || msgSubStrs.Length != 6");
            }
        }

        /// <summary>
        /// Parses the same six-field layout with the same defaults and the same partial-failure
        /// behaviour as OnLiveEpisodeDataReady, but raises its own event key. Any change to the
        /// payload format has to be made in both handlers.
        /// </summary>
        private void OnLiveUpdateEpisodeInfo(object msg)
        {
            string text = (string)msg;
            string[] array = text.Split(new char[]
            {
                ','
            });
            if (array != null && array.Length == 6)
            {
                struct_LiveUpdateInfor info = new struct_LiveUpdateInfor(false, false, 0, 0, -1, -1);
                try
                {
                    info.isCanPlay = ("1".Equals(array[0]));
                    info.programStartTime = ulong.Parse(array[1]);
                    info.programEndTime = ulong.Parse(array[2]);
                    if (string.IsNullOrEmpty(array[3]))
                    {
                        info.isCanPlayBack = false;
                    }
                    else
                    {
                        info.isCanPlayBack = ("1".Equals(array[3]));
                    }
                    info.messageType = int.Parse(array[4]);
                    if (string.IsNullOrEmpty(array[5]))
                    {
                        info.errorCode = -1;
                    }
                    else
                    {
                        info.errorCode = int.Parse(array[5]);
                    }
                }
                catch (System.Exception e)
                {
                    DordatorLog.LogError(DebugPrefix.s_videoModuleCppVideo, new object[]{"DordatorCppVideoPlayer.OnLiveUpdateEpisodeInfo() try parse struct_LiveUpdateInfor update information error Exception={0}.", e.Message});
                }
                OnPlayerEvent("EventKeyOnLiveUpdateEpisodeInfo", info);
            }
            else
            {
                DordatorLog.LogWarning(DebugPrefix.s_videoModuleCppVideo, "DordatorCppVideoPlayer.OnLiveUpdateEpisodeInfo() msgSubStrs==null || msgSubStrs.Length != 6");
            }
        }

        private void OnAudioTrackLanguageListUpdated(object msg)
        {
            OnPlayerEvent("EventKeyOnAudioTrackLanguageListUpdated", msg);
        }

        /// <summary>
        /// The payload must be a string holding an integer. It is raised as an int rather than the
        /// raw string, so "2" becomes 2.
        /// </summary>
        private void OnAudioTrackLanguageSelected(object msg)
        {
            OnPlayerEvent("EventKeyOnAudioTrackLanguageSelected", int.Parse((string)msg));
        }

        /// <summary>
        /// Uses the same string-to-int conversion as the language selection handler.
        /// </summary>
        private void OnAudioTrackChanged(object msg)
        {
            OnPlayerEvent("EventKeyOnAudioTrackChanged", int.Parse((string)msg));
        }

        private void OnShowSubtitle(object msg)
        {
            OnPlayerEvent("EventKeyOnShowSubtitle", msg);
        }

        #region 新增接口
        /// <summary>
        /// Goes straight to the native window teardown for this player and does not call Stop
        /// first, as the log line states.
        /// </summary>
        public void ReleaseNativePlayer()
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoModuleCppVideo, string.Format("ReleaseNativePlayer() Skip Stop Just Call Release"));
            LibDordatorPlayer.PlayerWindowUninit((int)mPlayerServiceType, mPlayerId);
        }
        #endregion
    }
}
