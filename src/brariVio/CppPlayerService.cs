/*
 * Starts a native player service through LibDordatorPlayer and tracks whether it became ready.
 * Initialize registers a receiver for the SDK-init message, then calls native init with the string
 * from the subclass's GetInitParam. It keeps the receiver only while native reports an SDK
 * download in progress. OnSDKInited then sets readiness from the message, removes the receiver,
 * rebroadcasts the status, logs in and schedules native release for app quit. Message keys carry
 * the numeric service type as a prefix, so services of different types use distinct keys.
 */
using System;
using UnityEngine;
using ValleTra;
using static ValleTra.DordatorVideo;
using System.Collections.Generic;
using Passport;

namespace brariVio
{
	public abstract class CppPlayerService : PlayerService
	{
		public static string MessageKeySDKDownloaded = "MessageKeySDKDownloaded";

		public CppPlayerService(PlayerServiceType playerServiceType)
		{
			mPlayerServiceType = playerServiceType;
			// The prefix is the enum's integer value, so a type with value 2 yields keys such as
			// "2MessageKeySDKInit".
			mMessageKeyPrefix = ((int)mPlayerServiceType).ToString();
		}

		protected PlayerServiceType mPlayerServiceType;
		public override int Initialize(object param)
		{
			Debug.Log ("CppPlayerService.Initialize");

			// The receiver is registered before the native call, so a completion message sent
			// during that call already has a handler.
			VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeySDKInit), OnSDKInited);
			string initParam = GetInitParam();
			int ret = LibDordatorPlayer.PlayerServiceInit((int)mPlayerServiceType, initParam);

			Debug.Log("### CppPlayerService Init Player Service:initParam=" + initParam);
			Debug.Log("### CppPlayerService Init Player Service:ret=" + ret);
			// Only plain SUCCESS counts as ready; SUCCESS_DOWNLOADSDK leaves the service not ready
			// until OnSDKInited receives the final code.
			mIsInitialized = ret == PlayerServiceInitErrorCode.SUCCESS;

			if (ret != PlayerServiceInitErrorCode.SUCCESS_DOWNLOADSDK)
			{
				// 如果没有sdk要下载，就不用轮训了。
				VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeySDKInit), OnSDKInited);
			}

			return ret;
		}
		
		protected abstract string GetInitParam();

		public override int Uninitialize()
		{
			// This only clears the flag; no native call is made and no receiver is removed.
			mIsInitialized = false;
			return 0;
		}

		protected string getMessageKey(String messageKey)
		{
			return mMessageKeyPrefix + messageKey;
		}

		protected string NativeMessageKeySDKInit = "MessageKeySDKInit";
		protected string mMessageKeyPrefix = string.Empty;
		protected virtual void OnSDKInited(object msg)
		{
			DordatorLog.LogInfo("CppPlayerService.OnSDKInited:" + msg);

			// The message must be a string holding a decimal code; a non-string throws
			// InvalidCastException and non-numeric text throws FormatException.
			mIsInitialized = int.Parse((string)msg) == PlayerServiceInitErrorCode.SUCCESS;

			VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeySDKInit), OnSDKInited);

			// The payload is "type;code", for example "2;0" for a type with value 2 and code 0.
			VRServiceManager.GetMessageService().SendMessage(getMessageKey(MessageKeyOnInitStatus), ((int)mPlayerServiceType).ToString() + ";" + (string)msg);

			PassportUtil.UniPlayerSDKLogin();


			VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.AppQuit, ((object _p) =>
			{
				DordatorLog.LogInfo("UniPlayerRelease");
				LibDordatorPlayer.PlayerRelease();
			}));
		}

		public static int InitPlayerService(PlayerServiceType playerServiceType)
		{
			DordatorLog.LogInfo("UNITY", "CppPlayerService.InitPlayerService : " + playerServiceType);
			// 初始化播放器
			int ret = VRServiceManager.GetPlayerService(playerServiceType).Initialize(null);
			DordatorLog.LogInfo("UNITY", "CppPlayerService.InitPlayerService : " + playerServiceType + " : status = " + ret);
			return ret;
		}

		/// <summary>
		/// The lock is static and shared by every instance, while the dictionary belongs to each
		/// instance, so updates on different services wait on each other.
		/// </summary>
		protected static object mLockDictPlayerStatus = new object();
		protected Dictionary<string, bool> mDictPlayerStatus = new Dictionary<string, bool>();

		public void UpdatePlayerStatus(string playerHolderHash, bool isPlaying)
		{
			Debug.Log("CppPlayerService.UpdatePlayerStatus : " + playerHolderHash + ", " + isPlaying);
			lock(mLockDictPlayerStatus)
			{
				// This inserts or updates, so the last call for a given hash decides its value.
				if (mDictPlayerStatus.ContainsKey(playerHolderHash))
				{
					mDictPlayerStatus[playerHolderHash] = isPlaying;
				}
				else
				{
					mDictPlayerStatus.Add(playerHolderHash, isPlaying);
				}
			}
		}

		private class DebugPlayerServiceInitTimer : ValleTra.TimerService.Timer
		{
			public DebugPlayerServiceInitTimer(System.Action<object> onTimer) : base(onTimer) {}
			/// <summary>
			/// The timer fires once, 20000 ms after it starts.
			/// </summary>
			protected override int GetDelayedTimeMs() { return 20000; }
			public override bool IsRepeated() { return false; }
		}
		
		public static bool HasVideoDownloadService()
		{
			return true;
		}
	}
}
