/*
 * Abstract base for video players, which each backend implements. It declares the lifecycle calls
 * (Initialize reports through a bool callback), playback control, render accessors and position
 * queries. Events reach one registered PlayerCallback as a string key plus an untyped parameter,
 * and the common keys are declared here. Log prefixes each message with the subclass's LogTag.
 */
using System;
using brariVio;
using ValleTra;
using UnityEngine;

namespace brariVio
{
    public abstract class VideoPlayer
    {
		public interface PlayerCallback
		{
			void OnPlayerEvent (string eventKey, object eventParam);
		}

		/// <summary>
		/// Only one callback is held: SetPlayerCallback replaces any earlier one, and the field
		/// stays null until it is set, so subclasses must check before raising events.
		/// </summary>
		protected PlayerCallback mPlayerCallback = null;

		// Common
		public const string EventKeyOnError                     = "EventKeyOnError";
		public const string EventKeyOnPrepared                  = "EventKeyOnPrepared";
		public const string EventKeyOnStarted                   = "EventKeyOnStarted";
		public const string EventKeyOnPaused                    = "EventKeyOnPaused";
		public const string EventKeyOnStopped                   = "EventKeyOnStopped";
		public const string EventKeyOnReleased                  = "EventKeyOnReleased";
		public const string EventKeyOnCompleted                 = "EventKeyOnCompleted";
		public const string EventKeyOnBufferStart               = "EventKeyOnBufferStart";
		public const string EventKeyOnBufferEnd                 = "EventKeyOnBufferEnd";
		public const string EventKeyOnVideoSizeChanged          = "EventKeyOnVideoSizeChanged";
		public const string EventKeyOnSeekComplete              = "EventKeyOnSeekComplete";
		public const string EventKeyOnSeekStarted               = "EventKeyOnSeekStarted";
		public const string EventKeyOnSeekEnded                 = "EventKeyOnSeekEnded";
		public const string EventKeyOnFrameAvaiable             = "EventKeyOnFrameAvaiable";
		public const string EventKeyOnTextureUpdated            = "EventKeyOnTextureUpdated";
		public const string EventKeyOnGotCommonUserData         = "EventKeyOnGotCommonUserData";
		public const string EventKeyOnPlayNext                  = "EventKeyOnPlayNext";

		public abstract bool Initialize(Action<bool> onInitializeCallback);
		public abstract void Uninitialize();

		public void SetPlayerCallback(PlayerCallback playerCallback)
		{
			mPlayerCallback = playerCallback;
		}

		public abstract RenderType GetRenderType();
		public abstract VideoRenderer GetRender();

		public abstract Texture GetRenderTexture();
		public abstract Matrix4x4 GetRenderColorMat();

		public abstract void Reset();
		public abstract void CheckUpdate();

		// UpdateRenderSize
		public abstract void UpdateRenderSize(int width, int height);

		// Operation
		public abstract void Start();
		public abstract void Stop();
		public abstract void Resume();
		public abstract void Pause();
		public abstract void Sleep();
		public abstract void Wakeup();
		public abstract void SeekTo(long position);
		public abstract void Step(int stepLength);

		// Getter
		public abstract int GetDuration();
		public abstract long GetCurrentPosition();

		public abstract void SetMute(bool isMute);
		protected void Log(string msg)
		{
			// The message is formatted as "tag : msg", so a LogTag of "X." and the message
			// "started" log "X. : started".
			DordatorLog.LogInfo(DebugPrefix.s_videoModuleCppVideo, string.Format("{0} : {1}", LogTag(), msg));
		}
		
		protected abstract string LogTag();
	}
}
