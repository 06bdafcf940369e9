/*
 * Wraps one Unity VideoPlayer and AudioSource on the root object as a lazily created singleton
 * that plays url video into a render texture. Callers get it through Ins, call
 * InitUnityVideoPlayerMachine once for url and render-texture mode, set a texture, then start
 * clips with TryPlayURL. Each TryPlayURL replaces the five stored callbacks, and the VideoPlayer
 * event handlers forward to them. Playback starts in those handlers after the prepared or seek
 * callback runs, while errors, pauses and resets clear the callbacks.
 */
using ValleTra;
using UnityEngine;
using UnityEngine.Video;
using System;
using System.IO;

namespace galriLia
{ 
	public class UnityVideoPlayerMachine:MonoBehaviour
	{

		//play url
		VideoPlayer mVideoPlayer;
		AudioSource mAudioSource;

		// play Audio
		public VideoPlayer MVideoPlayer {
			get {
				return mVideoPlayer;
			}
		}

		public AudioSource MAudioSource {
			get {
				return mAudioSource;
			}
		}

		/// <summary>
		/// Ignored when the texture is null or no player has been assigned yet.
		/// </summary>
		public void SetRenderTextureToPlayer(RenderTexture rt)
		{
			if (null != rt && null != MVideoPlayer)
			{
				DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, string.Format("SetRenderTextureToPlayer id={0}", rt.GetInstanceID()));
				MVideoPlayer.targetTexture = rt;
			}
		}

		#region DO NOT CHANGE THESE CODES

		static UnityVideoPlayerMachine _instance;
        /// <summary>
        /// Guards the one-time setup in InitUnityVideoPlayerMachine and gates ExitCurVideoPlay.
        /// </summary>
        bool _hasinit = false;

        /// <summary>
        /// Hold the caller callbacks for the current clip; each TryPlayURL replaces them and
        /// ResetActions clears them.
        /// </summary>
        Action mOnPrepared;
        Action mOnError;
        Action mOnSeekComplete;
        Action mOnStarted;
        Action mOnComplete;

		public static UnityVideoPlayerMachine Ins
		{
			get
			{
				// The first access reuses an AudioSource or VideoPlayer already on the root
				// object, or adds one. It then attaches this component and resets it, so it starts
				// with no url and no callbacks.
				if (_instance == null)
				{
                    GameObject rootObject = YKRootReference.Ins.gameObject;
                    AudioSource audio = rootObject.GetComponent<AudioSource>();
                    if (audio == null)
                    {
                        audio = rootObject.AddComponent<AudioSource>();
                    }
                    audio.playOnAwake = false;
					audio.volume = 0.5f;
                   
                    VideoPlayer vp = rootObject.GetComponent<VideoPlayer>();
                    if (vp == null)
                    {
                        vp = rootObject.AddComponent<VideoPlayer>();
                    }

                    _instance = rootObject.AddComponent<UnityVideoPlayerMachine>();
                    _instance.mVideoPlayer = vp;
                    _instance.mAudioSource = audio;

				    _instance.ResetVideoPlayerMachine();
                }
				return _instance;
			}
		}

        /// <summary>
        /// Clearing the url means the next TryPlayURL never counts as the same clip.
        /// </summary>
        public void ResetVideoPlayerMachine()
        {
            if(mVideoPlayer!=null)
            {
                mVideoPlayer.playOnAwake = false;
                mVideoPlayer.url = string.Empty;
                mVideoPlayer.Stop();
            }
            ResetActions();
        }

       public void InitUnityVideoPlayerMachine()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, "InitUnityVideoPlayerMachine _hasinit=" + _hasinit);
            if (!_hasinit)
            {
                // Only these settings are fixed once; audio output and looping are set again on
                // every TryPlayURL.
                mVideoPlayer.source = VideoSource.Url;
                mVideoPlayer.renderMode = VideoRenderMode.RenderTexture;
                mVideoPlayer.audioOutputMode = VideoAudioOutputMode.None;
                mVideoPlayer.isLooping = true;
                mVideoPlayer.waitForFirstFrame = true;               
                _hasinit = true;
            }
        }
        
        private void ExitCurVideoPlay()
		{
            DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, "ExitCurVideoPlay hasinit=" + _hasinit);
            // Before init nothing has been configured, so nothing is stopped or detached.
            if (_hasinit)
            {
                MVideoPlayer.Stop();
                MVideoPlayer.targetTexture = null;
            }
        }

        private void OnDestroy()
        {
            ExitCurVideoPlay();
        }


        public void CleaUnityVideoPlayerMachine()
        {
			ExitCurVideoPlay();
        }

        private void ResetActions()
        {
            mOnPrepared = mOnStarted = mOnSeekComplete = mOnError = mOnComplete =null;
        }

        /// <summary>
        /// True for an empty url or one not ending in lowercase "mp4". For example, "clip.mp4"
        /// plays, while "clip.MP4" and "live.m3u8" do not.
        /// </summary>
        private bool IsUnplayableUrl(string _playUrl)
        {
            string fileExt = Path.GetExtension(_playUrl);

            // True when the url must not be played: it is empty or does not end in "mp4".
            if (string.IsNullOrEmpty(_playUrl)||!_playUrl.EndsWith("mp4"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pauses only when the url is the clip already loaded. Callbacks are cleared so later
        /// events from that clip reach no caller.
        /// </summary>
        public void TryPlayPauseURL(string url)
        {
            bool sameUrl = !string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(MVideoPlayer.url) && MVideoPlayer.url.Equals(url);
            if (sameUrl)
            {
                ResetActions();
				MVideoPlayer.Pause();
			}
        }

		/// <summary>
		/// Callbacks and handlers are set up before the url check, so even for an unplayable url
		/// the old callbacks are gone and the new ones stay registered.
		/// </summary>
		public void TryPlayURL(string url,Action prepared, Action onerror,Action onstarted,Action onseekcomplete,Action complete=null,bool playAudio=false,bool isLooping=true)
        {
            ResetActions();

            if (playAudio)
            {
                if (mVideoPlayer.audioOutputMode != VideoAudioOutputMode.AudioSource)
                {
                    mVideoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
                }

                mVideoPlayer.controlledAudioTrackCount = 1;
                mVideoPlayer.SetTargetAudioSource(0, MAudioSource);
            }
            else
            {
                if (mVideoPlayer.audioOutputMode != VideoAudioOutputMode.None)
                {
                    mVideoPlayer.audioOutputMode = VideoAudioOutputMode.None;
                }
            }

            if (isLooping)
            {
                if (!mVideoPlayer.isLooping)
                {
                    mVideoPlayer.isLooping = true;
                }
            }
            else
            {
                if (mVideoPlayer.isLooping)
                {
                    mVideoPlayer.isLooping = false;
                }
            }

            // Removing each handler before adding it keeps exactly one subscription per event,
            // however often this runs.
            mVideoPlayer.prepareCompleted -= OnPrepareFinished;
            mVideoPlayer.errorReceived -= OnVideoError;
            mVideoPlayer.started -= OnVideoStarted;
            mVideoPlayer.seekCompleted -= OnVideoSeekCompleted;
            mVideoPlayer.loopPointReached -= OnVideoCompleted;

            mVideoPlayer.prepareCompleted += OnPrepareFinished;
            mVideoPlayer.errorReceived += OnVideoError;
            mVideoPlayer.started += OnVideoStarted;
            mVideoPlayer.seekCompleted += OnVideoSeekCompleted;
            mVideoPlayer.loopPointReached += OnVideoCompleted;

            mOnPrepared = prepared;
            mOnStarted=onstarted;
            mOnError = onerror;
            mOnSeekComplete = onseekcomplete;
            mOnComplete = complete;

            // An unplayable url returns here without touching the current video.
            if (IsUnplayableUrl(url))
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, string.Format("TryPlayURL time={0},url is Empty",Time.realtimeSinceStartup));
                return;
            }

            bool sameUrl = !string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(MVideoPlayer.url) && MVideoPlayer.url.Equals(url);
            DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, string.Format("TryPlayURL time={0},url={1},sameUrl={2}",Time.realtimeSinceStartup, url, sameUrl));
			// 有视频序列正在播放
            // 不是同一个视频 需要中断播放 开启新的视频序列
            if (MVideoPlayer.isPrepared && !sameUrl)
            {
				DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, "YKVideoInteractivePopupPanel Stop and restart");
				MVideoPlayer.url = url;
				MVideoPlayer.Stop();
				MVideoPlayer.Prepare();
            }
            else if (MVideoPlayer.isPrepared && sameUrl)
            {
				// For the same, already prepared clip, Prepare is not called again, so it rewinds
				// and runs the prepared and started callbacks here. Play runs only when a prepared
				// callback was given.
				DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, "YKVideoInteractivePopupPanel Set time to 0 restart curtime=" + MVideoPlayer.time);
				MVideoPlayer.time = 0;
				if (mOnPrepared!=null)
				{
					DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, "OnVideoSeekCompleted() play");
					mOnPrepared();
					MVideoPlayer.Play();
				}
				if (mOnStarted != null)
				{
					mOnStarted();
				}
			}
            else
            {
                // Nothing is prepared yet, so it sets the url and prepares, and OnPrepareFinished
                // starts playback.
                DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, "YKVideoInteractivePopupPanel New Start");
				MVideoPlayer.url = url;
				MVideoPlayer.Prepare();
            }
        }

		/// <summary>
		/// Playback starts only when a prepared callback exists. With a null one, the clip is
		/// prepared but not played.
		/// </summary>
		void OnPrepareFinished(VideoPlayer source)
		{
			DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, "OnPrepareFinished time=" + Time.realtimeSinceStartup);
			if (mOnPrepared != null)
			{
				DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, "OnVideoSeekCompleted() play");
				mOnPrepared();
				MVideoPlayer.Play();
			}
		}

		void OnVideoStarted(VideoPlayer source)
		{
            DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, "OnVideoStarted time=" + Time.realtimeSinceStartup);
			if (mOnStarted != null)
            {
                mOnStarted();
            }
        }

        /// <summary>
        /// Clearing the url makes a retry of the same url take the prepare path. Callbacks are
        /// cleared after mOnError runs, so later events from the failed clip are dropped.
        /// </summary>
        void OnVideoError(VideoPlayer source, string message)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, string.Format("OnVideoError time={0},errormsg={1}",Time.realtimeSinceStartup,message));

            MVideoPlayer.url = string.Empty;

            if (mOnError != null)
            {
                mOnError();
            }

            ResetActions();
        }

        /// <summary>
        /// Pauses a playing clip, then resumes it only when a seek callback is set; without one,
        /// the clip stays paused after seeking.
        /// </summary>
        void OnVideoSeekCompleted(VideoPlayer source)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, string.Format("OnVideoSeekCompleted time={0},playing={1},prepared={2},looping={3},time={4}", Time.realtimeSinceStartup, MVideoPlayer.isPlaying, MVideoPlayer.isPrepared, MVideoPlayer.isLooping,MVideoPlayer.time));
            // hasprepared and isplaying
            // so pause and restart
            if(mVideoPlayer.isPrepared && mVideoPlayer.isPlaying)
            {
                mVideoPlayer.Pause();
            }
			if (mOnSeekComplete != null)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_unitymachine, "OnVideoSeekCompleted() play");
				mOnSeekComplete();
                mVideoPlayer.Play();
            }
		}

        /// <summary>
        /// Fires when playback reaches the end, including each pass when looping.
        /// </summary>
        void OnVideoCompleted(VideoPlayer source)
        {
            if (mOnComplete != null)
            {
                mOnComplete();
            }
        }
		#endregion
	}
}
