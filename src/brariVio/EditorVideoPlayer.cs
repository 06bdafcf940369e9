/*
 * Simulates the native video player in the editor: nothing is decoded or drawn, and the position
 * is worked out from timestamps alone. A prepare call loads simulated clip data into mDataCenter
 * and reports Prepared and preview info. Start registers a 500 ms timer whose StartVideo raises
 * the stream lists, selections and Started. After that, CheckUpdate raises a frame event on each
 * call until the end position, then Completed, while Pause, Resume, SeekTo and Step move the
 * position through mLastPlayTimestamp and mLastPausePosition. While an ad runs, those calls and
 * Stop return without effect. Every event goes out through OnPlayerEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValleTra;
using brariVio.EditorPlayer;
using LibDordatorPlayerTypes;

namespace brariVio
{
    public class EditorVideoPlayer : VideoPlayer, SyleVoPlayer, VideoPlayer.PlayerCallback
    {
        /// <summary>
        /// The clip that Initialize loads from the streaming assets folder.
        /// </summary>
        private const string mMovieName = "UnityFilms.ogv";

        private const bool mHasAd = false;

        /// <summary>
        /// The default video stream list that StartVideo sends when the simulated data has none. It
        /// holds three entries, definitions 4, 10 and 14 in ascending order, in the JSON shape of
        /// IVideoStreamList.
        /// </summary>
        private const string mVideoStreamStr = "{\"videoStreamList\":[{\"bitRate\":1053570,\"codecType\":1,\"ctrlType\":-1,\"definition\":4,\"hdrType\":0,\"height\":-1,\"isVip\":false,\"playType\":0,\"previewTime\":-1,\"vid\":\"\",\"width\":-1},{\"bitRate\":4523783,\"codecType\":1,\"ctrlType\":-1,\"definition\":10,\"hdrType\":0,\"height\":-1,\"isVip\":false,\"playType\":0,\"previewTime\":-1,\"vid\":\"\",\"width\":-1},{\"bitRate\":8917209,\"codecType\":1,\"ctrlType\":-1,\"definition\":14,\"hdrType\":0,\"height\":-1,\"isVip\":false,\"playType\":0,\"previewTime\":-1,\"vid\":\"\",\"width\":-1}]}";
        /// <summary>
        /// The default audio list, in the shape of IAudioStreamList: two entries with the same
        /// languageId that differ in audioType, playType and isDefault.
        /// </summary>
        private const string mAudioStreamStr = "{\"audioStreamList\":[{\"audioType\":1,\"channelType\":1,\"ctrlType\":0,\"isDefault\":false,\"languageId\":\"1\",\"name\":\"国语\",\"playType\":1,\"previewTime\":-1},{\"audioType\":0,\"channelType\":1,\"ctrlType\":0,\"isDefault\":true,\"languageId\":\"1\",\"name\":\"国语\",\"playType\":0,\"previewTime\":-1}]}";

        /// <summary>
        /// Ad length in milliseconds (5000), read by AdTimer for its delay and by
        /// GetAdCountDownTime.
        /// </summary>
        private static int mAdDuration = 5 * 1000;

        /// <summary>
        /// A one-shot timer that fires mAdDuration milliseconds after it is registered.
        /// </summary>
        private class AdTimer : ValleTra.TimerService.Timer
        {
            public AdTimer(Action onTimer) : base(onTimer)
            {
            }

            protected override int GetDelayedTimeMs()
            {
                return EditorVideoPlayer.mAdDuration;
            }

            public override bool IsRepeated()
            {
                return false;
            }
        }

        /// <summary>
        /// A one-shot timer whose delay is set by its constructor; the 1000 default is always
        /// overwritten.
        /// </summary>
        private class TimerWrapper : ValleTra.TimerService.Timer
        {
            int mDelayedTimeMs = 1000;
            public TimerWrapper(int delayedTimeMs, Action onTimer) : base(onTimer)
            {
                this.mDelayedTimeMs = delayedTimeMs;
            }

            protected override int GetDelayedTimeMs()
            {
                return mDelayedTimeMs;
            }

            public override bool IsRepeated()
            {
                return false;
            }
        }

        /// <summary>
        /// Base timestamp of the current run, moved back by the seek target in SeekTo; it stays -1
        /// until the first start, which Pause checks.
        /// </summary>
        private long mLastPlayTimestamp = -1;
        /// <summary>
        /// Position gathered before the current run; while not playing, it is the position itself.
        /// </summary>
        private long mLastPausePosition;
        private bool mIsPlaying;
        private bool mIsAding;
        private long mAdStartTimestamp = -1;

        /// <summary>
        /// Created once and reused, so the instance Stop unregisters is the same one Start
        /// registered.
        /// </summary>
        private TimerWrapper mDelayedStartVideoTimer;

        private bool mIsPreview;
        /// <summary>
        /// Preview length in milliseconds: 360000, i.e. six minutes.
        /// </summary>
        private int mPreviewDuration = 360000;

        private EditorPlayerSimulateData mDataCenter;

        /// <summary>
        /// Passed unchanged, as the same array each time, as the payload of the frame event
        /// CheckUpdate raises while playing.
        /// </summary>
        private int[] tileEnabled = new int[] { 26, 27, 28, 29, 34, 35, 36, 37, 42, 43, 44, 45, 50, 51, 52, 53 };

        public EditorVideoPlayer() : base()
        {
            // StartVideo runs 500 ms after Start rather than at once.
            this.mDelayedStartVideoTimer = new TimerWrapper(500, new Action(this.StartVideo));
            this.mDataCenter = new EditorPlayerSimulateData();
        }

        /// <summary>
        /// Starts loading the clip and reports success straight away without waiting for the load,
        /// so the result is always true.
        /// </summary>
        public override bool Initialize(Action<bool> onInitializeCallback)
        {
            ///////////// For Local Video Play ////////////////
            VRServiceManager.GetGameObjectService().StartCoroutine(RetrieveStreamingAsset(mMovieName));

            if (onInitializeCallback != null)
            {
                onInitializeCallback(true);
            }

            return true;
        }

        public override void Uninitialize()
        {
            // NOTHING
        }

        protected override string LogTag()
        {
            return "EditorVideoPlayer";
        }

        IEnumerator RetrieveStreamingAsset(string mediaFileName)
        {
            string streamingMediaPath = "file:///" + Application.streamingAssetsPath + "/" + mediaFileName;
            Log("streamingMediaPath: " + streamingMediaPath);
            WWW wwwReader = new WWW(streamingMediaPath);
            // Waits for the read to finish; only its error is checked, and the data is not kept.
            yield return wwwReader;

            if (wwwReader.error != null)
            {
                Debug.LogError("----------------------wwwReader error: " + wwwReader.error);
            }
        }

        /// <summary>
        /// No rendering is simulated: there is no render type, the texture is black and the colour
        /// matrix is identity.
        /// </summary>
        public override RenderType GetRenderType()
        {
            return RenderType.None;
        }

        public override Texture GetRenderTexture()
        {
            return Texture2D.blackTexture;
        }

        public override Matrix4x4 GetRenderColorMat()
        {
            return Matrix4x4.identity;
        }

        /// <summary>
        /// Clears the play state only; mIsPreview, the ad state and the prepared clip data remain.
        /// </summary>
        public override void Reset()
        {
            Log("Reset");
            this.mLastPlayTimestamp = -1;
            this.mLastPausePosition = 0;
            this.mIsPlaying = false;
        }

        /// <summary>
        /// Runs on each update. Clearing mIsPlaying first means Completed is raised once, not on
        /// every later call. Until then a frame event goes out on every call while playing.
        /// A preview completes at its end, its message saying so ("1"), and stays stopped there.
        /// </summary>
        public override void CheckUpdate()
        {
            // The stored position is pinned at the end, so later reads do not run past it: with an
            // end of 360000 checked at 360016, 360000 is stored.
            if (this.mIsPlaying && this.GetCurrentPosition() >= this.GetEndPosition())
            {
                this.mLastPausePosition = this.GetEndPosition();
                this.mIsPlaying = false;
                OnPlayerEvent(VideoPlayer.EventKeyOnCompleted, this.mIsPreview ? "1" : null);
            }
            else if (this.mIsPlaying)
            {
                OnPlayerEvent(VideoPlayer.EventKeyOnFrameAvaiable, tileEnabled);
            }

        }


        public override void UpdateRenderSize(int width, int height)
        {
            //UNUSED
        }

        public bool PrepareVod(ulong albumId, ulong tvId, string vId, bool isVip, long startPosition, int bitStream, uint codecType,
            int videoType, bool enableSubtitle, bool enableSkipHeaderAndTailer, string statisticStr, bool enableDolby = true, string isdm = "")
        {
            mDataCenter.Prepare(albumId.ToString(), tvId.ToString(), startPosition);
            // As the player's rights check answers: a member's title is previewed by a non-member,
            // a title sold on its own (alone, in a package or for a coupon) by everyone, unless
            // the billing answers it bought.
            PsIvrMeta meta = ProxyServer.Inst.GetIvrMeta((long)tvId);
            PsVipInfo rights = meta != null ? meta.VipInfo : null;
            // Because of short-circuit evaluation, the batch auth request is made only when rights
            // exist and one of the rights tests passes. With no meta, or no rights, there is no
            // preview.
            this.mIsPreview = rights != null && ((rights.IsVip() && !isVip) || rights.IsVod() || rights.IsPkg() || rights.IsCoupon())
                && new DordatorVideo.RequestBossBatchAuth(tvId.ToString(), VRServiceManager.GetLoginService().GetAuthCookie(), PlatformManager.GetPTID()).Request() != 0;
            // Only this variant sends a Prepared payload, built from the data center.
            OnPlayerEvent(VideoPlayer.EventKeyOnPrepared, mDataCenter.OnPreparedMsg());
            // The preview pair is (true, 360000) when previewing, otherwise (false, -1).
            OnPlayerEvent("EventKeyOnPreviewInfoReady", new KeyValuePair<bool, int>(this.mIsPreview, this.mIsPreview ? mPreviewDuration : -1));
            return true;
        }

        public bool PrepareLive(ulong channelId, ulong programId, bool isVip, int bitStream, uint codecType,
            int videoType, bool enableSubtitle, string statisticStr, bool enableDolby = true, string isdm = "")
        {
            // The other prepare variants report Prepared with a null payload and the same preview
            // info.
            // The program plays as its video, with no album.
            mDataCenter.Prepare(string.Empty, programId.ToString(), 0);
            OnPlayerEvent(VideoPlayer.EventKeyOnPrepared, null);
            OnPlayerEvent("EventKeyOnPreviewInfoReady", new KeyValuePair<bool, int>(this.mIsPreview, this.mIsPreview ? mPreviewDuration : -1));
            return true;
        }

        public bool PrepareOffLine(string filePath, int videoType, long startPosition, string tvId, bool isVip, bool enableSubtitle, bool enableSkipHeaderAndTailer, string statisticStr, bool enableDolby = true, string isdm = "")
        {
            // The downloaded file plays as its video, with no album.
            mDataCenter.Prepare(string.Empty, tvId, startPosition);
            OnPlayerEvent(VideoPlayer.EventKeyOnPrepared, null);
            OnPlayerEvent("EventKeyOnPreviewInfoReady", new KeyValuePair<bool, int>(this.mIsPreview, this.mIsPreview ? mPreviewDuration : -1));
            return true;
        }

        public bool PrepareLanlaRio(uint roomId, ulong userId, string url, bool isVip,
            int videoType, bool enableSubtitle, string statisticStr, bool enableDolby = true, string isdm = "")
        {
            // The room plays as its video, with no album.
            mDataCenter.Prepare(string.Empty, roomId.ToString(), 0);
            OnPlayerEvent(VideoPlayer.EventKeyOnPrepared, null);
            OnPlayerEvent("EventKeyOnPreviewInfoReady", new KeyValuePair<bool, int>(this.mIsPreview, this.mIsPreview ? mPreviewDuration : -1));
            return true;
        }

        /// <summary>
        /// The data center is not touched, so the clip prepared last stays loaded.
        /// </summary>
        public bool Prepare(string filePath, bool enableHWDecode, long startPosition)
        {
            OnPlayerEvent(VideoPlayer.EventKeyOnPrepared, null);
            OnPlayerEvent("EventKeyOnPreviewInfoReady", new KeyValuePair<bool, int>(this.mIsPreview, this.mIsPreview ? mPreviewDuration : -1));
            return true;
        }

        /// <summary>
        /// Switches at once: the change is reported as the native player reports it, with the
        /// streams now playing.
        /// </summary>
        public void SwitchBitStream(int definition, int codecType, int hdrType, int audioType, int audioChannel, string lid)
        {
            // Both events carry the same message, and the position is left unchanged.
            string msg = BitStreamMsg(definition, codecType, hdrType, audioType, audioChannel, lid);
            OnPlayerEvent("EventKeyOnBitStreamChanging", msg);
            OnPlayerEvent("EventKeyOnBitStreamChanged", msg);
        }

        /// <summary>The streams playing, in the shape the native player reports them.</summary>
        private static string BitStreamMsg(int definition, int codecType, int hdrType, int audioType, int audioChannel, string lid)
        {
            // Fields not set here keep their defaults: 0, false or null.
            return JsonUtility.ToJson(new IBitStream
            {
                videoStream = new IVideoStream { definition = definition, codecType = codecType, hdrType = hdrType },
                audioStream = new IAudioStream { languageId = lid, audioType = audioType, channelType = audioChannel },
            });
        }

        public void ManualSetDefinitionForNextPrepare(
            int mediaType,
            int iVideoDef,
            int iVideoCodec,
            int iHdrType,
            int iAudioTrack,
            int iAudioChannel,
            string lid)
        {

        }

        public void EnableHeaderAndTailer(bool enable)
        {
        }

        public void SetEndTime(long endTime)
        {
            //UNUSED
        }

        public void SetVodNext(string albumId, string tvId, string vId, int sdkVideoType, int isVip, int startPosition)
        {

        }

        public void SetPreLoadVideoInfor(string tvid, int definition, long starttime)
        {

        }

        public void DeleteAllPreLoadVideoInfor()
        {

        }

        public void SetLocalMp4Next(string filePath)
        {
            // do nothing
        }

        /// <summary>
        /// Remaining ad time in milliseconds. For example, an ad started at 10000 and read at 12000
        /// gives 5000 − 2000 = 3000; with no ad running it is 0.
        /// </summary>
        public int GetAdCountDownTime()
        {
            if (this.mIsAding)
            {
                return mAdDuration - (int)(TimerService.GetTimeStamp() - this.mAdStartTimestamp);
            }
            return 0;
        }

        public void UpdateHeadTracking(bool enable, float angleHorizontal, float angleVertical)
        {

        }

        public void UpdateIsDmPingBack(string isDm)
        {

        }

        public void TriggerDownloadPingBack()
        {

        }

        public void SwitchAudioTrack(int audioTrack)
        {

        }

        public override void Start()
        {
            this.DelayedStartVideo();
        }

        public override VideoRenderer GetRender()
        {
            return null;
        }

        private void DelayedStartVideo()
        {
            // The same timer instance is registered on each Start.
            VRServiceManager.GetTimerService().RegisterTimer(this.mDelayedStartVideoTimer);
        }

        private void StartVideo()
        {
            // mLastPausePosition is kept, so a seek made before the start carries over. Seeking to
            // 20000 while not playing, then starting, reads 20000 plus the time since the start.
            this.mLastPlayTimestamp = TimerService.GetTimeStamp();
            this.mIsPlaying = true;

            // 模拟设置
            string[] audiosLanguage = new string[] { "1:0,2:0,5:0,3:0,6:0,126:1", "", "1:0,2:0,126:1" };
            // mIndex picks matching entries from both arrays; with 0, the first language list and
            // track 5 are reported.
            int[] audios = new int[] { 5, 0, 1 };
            int mIndex = 0;

            // Stream and track lists are raised before Started.
            // A clip without its own simulated streams gets the default stream lists.
            OnPlayerEvent("EventKeyOnVideoStreamListUpdated", string.IsNullOrEmpty(mDataCenter.VideoStream()) ? mVideoStreamStr : mDataCenter.VideoStream());
            OnPlayerEvent("EventKeyOnAudioStreamListUpdated", string.IsNullOrEmpty(mDataCenter.AudioStream()) ? mAudioStreamStr : mDataCenter.AudioStream());

            // The first listed streams play: 720P with the default common audio.
            OnPlayerEvent("EventKeyOnOnBitStreamSelected", BitStreamMsg(4, 1, 0, 0, 1, "1"));
            OnPlayerEvent("EventKeyOnAudioTrackLanguageListUpdated", audiosLanguage[mIndex]);
            OnPlayerEvent("EventKeyOnAudioTrackLanguageSelected", audios[mIndex]);
            OnPlayerEvent("EventKeyOnHeaderTailerInfoReady", "15000,30000");

            // Frame events are raised both before and after Started, and the 640×360 size goes out
            // before Started.
            OnPlayerEvent(VideoPlayer.EventKeyOnFrameAvaiable, null);
            OnPlayerEvent(VideoPlayer.EventKeyOnVideoSizeChanged, new int[] { 640, 360 });
            OnPlayerEvent(VideoPlayer.EventKeyOnStarted, mDataCenter.OnStartedMsg());
            OnPlayerEvent(VideoPlayer.EventKeyOnTextureUpdated, null);
            OnPlayerEvent(VideoPlayer.EventKeyOnFrameAvaiable, null);
        }

        /// <summary>
        /// Records the ad start for GetAdCountDownTime and sets mIsAding, which makes Stop, Pause,
        /// Resume, SeekTo and Step return at once.
        /// </summary>
        private void StartAd()
        {
            this.mAdStartTimestamp = TimerService.GetTimeStamp();
            this.mIsAding = true;
            OnPlayerEvent(VideoPlayer.EventKeyOnVideoSizeChanged, new int[] { 640, 360 });
            OnPlayerEvent("EventKeyOnAdStart", null);

            // Each call registers a new AdTimer. When it fires, OnAdTimer ends the ad and calls
            // StartVideo directly, without the 500 ms start delay.
            VRServiceManager.GetTimerService().RegisterTimer(new AdTimer(this.OnAdTimer));
        }

        private void OnAdTimer()
        {
            this.mIsAding = false;
            OnPlayerEvent("EventKeyOnAdEnd", null);
            this.StartVideo();
        }

        public override void Stop()
        {
            if (this.mIsAding)
            {
                return;
            }

            // Unregistering the pending start timer is what lets a Stop within 500 ms of Start
            // cancel StartVideo.
            VRServiceManager.GetTimerService().UnregisterTimer(this.mDelayedStartVideoTimer);

            // Unlike Pause, elapsed time is not added to the stored position, so afterwards the
            // position reads as stored at the last pause or seek.
            this.mIsPlaying = false;
            OnPlayerEvent(VideoPlayer.EventKeyOnStopped, null);
        }

        public override void Resume()
        {
            if (this.mIsAding)
            {
                return;
            }

            // Resuming at or past the end (a preview's end) does nothing, so Completed is never
            // followed by a Started; nor does resuming while playing, which would drop the running time.
            if (!this.mIsPlaying && this.GetCurrentPosition() < this.GetEndPosition())
            {
                this.mLastPlayTimestamp = TimerService.GetTimeStamp();
                this.mIsPlaying = true;
                OnPlayerEvent(VideoPlayer.EventKeyOnStarted, mDataCenter.OnStartedMsg());
            }
        }

        public override void Pause()
        {
            if (this.mIsAding)
            {
                return;
            }

            // Paused is raised even when nothing is playing; only a running play adds its elapsed
            // time.
            OnPlayerEvent(VideoPlayer.EventKeyOnPaused, null);
            if (this.mIsPlaying && this.mLastPlayTimestamp >= 0)
            {
                // Example: run started at 1000, paused at 4000 with 0 stored, so the stored
                // position becomes 3000. Not playing, the stored position already holds it.
                this.mLastPausePosition += (TimerService.GetTimeStamp() - this.mLastPlayTimestamp);
            }
            this.mIsPlaying = false;
        }

        public override void Sleep()
        {
            //UNUSED
        }

        public override void Wakeup()
        {
            //UNUSED
        }

        public override void SeekTo(long position)
        {
            if (this.mIsAding)
            {
                return;
            }

            long lastPosition = this.GetCurrentPosition();

            // A seek at or past the duration lands 5 s before it: with a duration of 100000, a
            // seek to 120000 becomes 95000.
            if (position >= mDataCenter.GetDuration())
            {
                position = mDataCenter.GetDuration() - 5000;
            }

            // The position is carried by the base timestamp. Example: seeking to 20000 at time
            // 100000 sets the base to 80000, so the position reads 20000 while playing; while not
            // playing it is stored, for Resume to go on from.
            this.mLastPlayTimestamp = TimerService.GetTimeStamp() - position;
            this.mLastPausePosition = this.mIsPlaying ? 0 : position;

            OnPlayerEvent(VideoPlayer.EventKeyOnSeekComplete, null);
        }

        public override void Step(int stepLength)
        {
            if (this.mIsAding)
            {
                return;
            }

            // A step is a seek relative to the current position.
            SeekTo(this.GetCurrentPosition() + stepLength);
        }

        public override int GetDuration()
        {
            // The data center's duration, narrowed to an int.
            return (int)this.mDataCenter.GetDuration();
        }

        /// <summary>Where playing ends: a preview's end while previewing, else the full length.</summary>
        private long GetEndPosition()
        {
            // For example, a preview of 360000 on a 200000 video ends at 200000.
            return this.mIsPreview ? Math.Min(this.mPreviewDuration, this.GetDuration()) : this.GetDuration();
        }

        public override long GetCurrentPosition()
        {
            if (this.mIsPlaying)
            {
                // For example, a run base of 1000, a time of 4000 and a stored 3000 give a
                // position of 6000.
                return TimerService.GetTimeStamp() - this.mLastPlayTimestamp + this.mLastPausePosition;
            }
            else
            {
                return this.mLastPausePosition;
            }
        }

        public override void SetMute(bool isMute)
        {
            //UNUSED
        }

        public Eppy.EppyTuple<string, string> GetCodec()
        {
            // No codec is known, so both parts are empty.
            return new Eppy.EppyTuple<string, string>(string.Empty, string.Empty);
        }

        /// <summary>
        /// Packs the key and payload into a KeyValuePair and registers OnPlayerEventAction with the
        /// game object service to receive it.
        /// </summary>
        public void OnPlayerEvent(string eventKey, object eventParam)
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(0,
                new Action<object>(this.OnPlayerEventAction),
                new KeyValuePair<string, object>(eventKey, eventParam), false);
        }

        void OnPlayerEventAction(object param)
        {
            // The cast relies on the pair type built in OnPlayerEvent; with no callback set, the
            // event is dropped.
            KeyValuePair<string, object> pair = (KeyValuePair<string, object>)param;
            if(this.mPlayerCallback != null)
            {
                this.mPlayerCallback.OnPlayerEvent(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Nothing native is held, so the release is reported at once, as the native player
        /// reports it when done; only then may the next video be prepared.
        /// </summary>
        public void ReleaseNativePlayer()
        {
            OnPlayerEvent(VideoPlayer.EventKeyOnReleased, null);
        }
    }
}
