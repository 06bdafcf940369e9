/*
 * Connects a native player library to the VideoPlayer API, one instance per pair of service type
 * and player id. That pair forms a prefix added to every native message key the instance listens
 * on. Initialize registers a handler for each key, opens the native player window and starts the
 * renderer, and Uninitialize undoes these steps. Control calls forward straight to the native
 * library. Native messages pass through OnPlayerEvent, which queues them on the game object
 * service; when a queued event runs, HandlePlayerEvent updates the renderer before the registered
 * player callback sees it.
 */
using System.Collections.Generic;
using LitJson;
using ValleTra;
using UnityEngine;

namespace brariVio
{
	/// <summary>
	/// Cpp video player. Provides APIs to native library. 
	/// </summary>
	public abstract class CppVideoPlayer : VideoPlayer, VideoPlayer.PlayerCallback, IGetTileBasedTextures
	{

		/************native消息回调key begin*****************************/
		string NativeMessageKeyOnPrepared = "MessageKeyOnPrepared";
		/// <summary>
		/// Each key is joined to mMessageKeyPrefix by getMessageKey, so with prefix "1-3" this one
		/// is registered as "1-3MessageKeyOnStarted".
		/// </summary>
		string NativeMessageKeyOnStarted = "MessageKeyOnStarted";
		string NativeMessageKeyOnPaused = "MessageKeyOnPaused";
		string NativeMessageKeyOnStopped = "MessageKeyOnStopped";
		string NativeMessageKeyOnReleased = "MessageKeyonReleased";
		string NativeMessageKeyOnCompleted = "MessageKeyOnCompleted";
		string NativeMessageKeyOnError = "MessageKeyOnError";
		string NativeMessageKeyOnBufferStart = "MessageKeyOnBufferStart";
		string NativeMessageKeyOnBufferEnd = "MessageKeyOnBufferEnd";
		string NativeMessageKeyOnVideoSizeChanged = "MessageKeyOnVideoSizeChanged";
		string NativeMessageKeyOnSeekCompleted = "MessageKeyOnSeekCompleted";
		string NativeMessageKeyOnSeekStarted = "MessageKeyOnSeekStarted";
		string NativeMessagekeyOnSeekEnded = "MessagekeyOnSeekEnded";
		string NativeMessageKeyOnHeaderTailerInfoReady = "MessageKeyOnHeaderTailerInfoReady";
		string NativeMessageKeyOnFrameAvailable = "MessageKeyOnFrameAvailable";
		string NativeMessageKeyOnOnGotCommonUserData = "MessageKeyOnGotCommonUserData";
		string NativeMessageKeyOnPlayNext = "MessageKeyOnPlayNext";
		/************native消息回调key end*****************************/

		protected PlayerService.PlayerServiceType mPlayerServiceType;
		/// <summary>
		/// The constructor always overwrites this, so the -1 is only seen before construction
		/// finishes.
		/// </summary>
		protected int mPlayerId = -1;
		/// <summary>
		/// Computed once in the constructor; changing mPlayerServiceType or mPlayerId later would
		/// leave the prefix and all registered keys unchanged.
		/// </summary>
		protected string mMessageKeyPrefix = string.Empty;

		public CppVideoPlayer(PlayerService.PlayerServiceType playerServiceType, int playerId) : base()
		{
			Log("CppVideoPlayer's Constructor : " + mPlayerServiceType + ", " + playerId);
			mPlayerServiceType = playerServiceType;
			this.mPlayerId = playerId;
			// For example, a service type whose numeric value is 2 with player id 5 gives the
			// prefix "2-5".
			mMessageKeyPrefix = CreateMessageKeyPrefix (mPlayerServiceType, mPlayerId);
		}

		/// <summary>
		/// Returns true whatever the renderer reports; the renderer's success or failure reaches
		/// the caller only through onInitializeCallback, and only when that callback is not null.
		/// </summary>
		public override bool Initialize(System.Action<bool> onInitializeCallback)
		{
			Log("Initialize : " + mPlayerId);

			// Each handler is bound under the prefixed key, so several players can share the
			// message service without receiving each other's messages; Uninitialize must remove
			// the same key and delegate pairs.
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnPrepared), OnPrepared);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnStarted), OnStarted);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnPaused), OnPaused);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnStopped), OnStopped);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnReleased), OnReleased);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnCompleted), OnCompleted);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnError), OnError);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnBufferStart), OnBufferStart);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnBufferEnd), OnBufferEnd);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnVideoSizeChanged), OnVideoSizeChanged);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnSeekCompleted), OnSeekCompleted);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnSeekStarted), OnSeekStarted);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessagekeyOnSeekEnded), OnSeekEnded);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnHeaderTailerInfoReady), OnHeaderTailerInfoReady);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnFrameAvailable), OnFrameAvailable);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnOnGotCommonUserData), OnOnGotCommonUserData);
			ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey (NativeMessageKeyOnPlayNext), OnPlayNext);

			// The native side is addressed by the same service type and id pair used for the
			// message prefix.
			LibDordatorPlayer.PlayerWindowInit((int)mPlayerServiceType, mPlayerId);

			// The lambda runs whenever the renderer reports its result, which may be after
			// Initialize has returned.
			mVideoRenderer.Initialize((isSucceed) => 
			{                                              
				if (onInitializeCallback != null) {
					Log ("Initialized() success=" + isSucceed + " playerId=" + mPlayerId);
					onInitializeCallback (isSucceed);
				}
			});

			return true;
		}

		public override void Uninitialize()
		{
			Log("Uninitialize : " + mPlayerId);

			// Unregister handlers
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnPrepared), OnPrepared);
			// Removes the same 17 key and handler pairs that Initialize registered, so after this
			// call the service no longer routes this player's messages here.
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnStarted), OnStarted);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnPaused), OnPaused);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnStopped), OnStopped);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnReleased), OnReleased);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnCompleted), OnCompleted);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnError), OnError);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnBufferStart), OnBufferStart);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnBufferEnd), OnBufferEnd);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnVideoSizeChanged), OnVideoSizeChanged);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnSeekCompleted), OnSeekCompleted);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnFrameAvailable), OnFrameAvailable);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnSeekStarted), OnSeekStarted);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessagekeyOnSeekEnded), OnSeekEnded);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnHeaderTailerInfoReady), OnHeaderTailerInfoReady);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnOnGotCommonUserData), OnOnGotCommonUserData);
			ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey (NativeMessageKeyOnPlayNext), OnPlayNext);

			// Teardown runs in the reverse order of Initialize: the renderer is released first,
			// then the native window.
			mVideoRenderer.Uninitialize();
			LibDordatorPlayer.PlayerWindowUninit((int)mPlayerServiceType, mPlayerId);
		}

		protected string getMessageKey(string messageKey)
		{
			return mMessageKeyPrefix + messageKey;
		}
		/// <summary>
		/// Public and static so that other code can build the same prefix from a type and id
		/// without an instance.
		/// </summary>
		public static string CreateMessageKeyPrefix(PlayerService.PlayerServiceType playerServiceType, int playerId)
		{
			return ((int)playerServiceType).ToString() + "-" + playerId.ToString ();
		}

		/// <summary>
		/// Never assigned in this class, so a derived class has to set it before Initialize or any
		/// of the render methods below, each of which dereferences it.
		/// </summary>
		protected VideoRenderer mVideoRenderer;

		public override RenderType GetRenderType()
		{
			return mVideoRenderer.GetRenderType ();
		}

		public override Texture GetRenderTexture()
		{
			return mVideoRenderer.GetRenderTexture ();
		}

		/// <summary>
		/// Returns null when the renderer does not implement IGetTileBasedTextures, so callers must
		/// handle a null list.
		/// </summary>
		public List<Texture2D> GetAllTileTextures()
		{
			var result = (mVideoRenderer as IGetTileBasedTextures);
			if (result != null) {
				return result.GetAllTileTextures ();
			}

			return null;
		}

		public override Matrix4x4 GetRenderColorMat() {
			return mVideoRenderer.GetRenderColorMat ();
		}

		public override void Reset()
		{
			mVideoRenderer.Reset ();
		}

		public override void CheckUpdate()
		{
			mVideoRenderer.CheckUpdate ();
		}

		public override void UpdateRenderSize(int width, int height)
		{
			Log(string.Format("UpdateRenderSize : playerId={0},width={1},height={2}",  mPlayerId, width, height));
			mVideoRenderer.UpdateRenderSize (width, height);
		}

		/// <summary>
		/// The control calls change no local state; the player's new state is seen only through the
		/// native messages handled below.
		/// </summary>
		public override void Start()
		{
			Log("Start : playerId=" + mPlayerId);
			LibDordatorPlayer.PlayerStart((int)mPlayerServiceType, mPlayerId);
		}

		public override void Stop()
		{
			Log("Stop : playerId=" + mPlayerId);
			LibDordatorPlayer.PlayerStop((int)mPlayerServiceType, mPlayerId);
		}

		public override void Resume()
		{
			Log("Resume : playerId=" + mPlayerId);
			LibDordatorPlayer.PlayerResume((int)mPlayerServiceType, mPlayerId);
		}

		public override void Pause()
		{
			Log("Pause : playerId=" + mPlayerId);
			LibDordatorPlayer.PlayerPause((int)mPlayerServiceType, mPlayerId);
		}

		public override void Sleep()
		{
			Log("Sleep : playerId=" + mPlayerId);
			LibDordatorPlayer.PlayerSleep((int)mPlayerServiceType, mPlayerId);
		}

		public override void Wakeup()
		{
			Log("Wakeup : playerId=" + mPlayerId);
			LibDordatorPlayer.PlayerWakeup((int)mPlayerServiceType, mPlayerId);
		}

		public override void SeekTo(long position)
		{
			Log("SeekTo : playerId=" + mPlayerId + ", " + position);
			LibDordatorPlayer.PlayerSeekTo((int)mPlayerServiceType, mPlayerId, position);
		}

		public override void Step(int stepLength)
		{
			Log("Step : playerId=" + mPlayerId + ", " + stepLength);
			LibDordatorPlayer.PlayerStep((int)mPlayerServiceType, mPlayerId, stepLength);
		}

		public override int GetDuration()
		{
			return LibDordatorPlayer.PlayerGetDuration((int)mPlayerServiceType, mPlayerId);
		}

		public override long GetCurrentPosition()
		{
			return LibDordatorPlayer.PlayerGetCurrentPosition((int)mPlayerServiceType, mPlayerId);
		}

		public override void SetMute(bool isMute) {
			Log("SetMute : playerId=" + mPlayerId + ", " + isMute);
			// The native call takes the flag as an int: 1 for muted, 0 otherwise.
			LibDordatorPlayer.PlayerSetMute((int)mPlayerServiceType, mPlayerId, isMute ? 1 : 0);
		}


		/// <summary>
		/// Instead of handling the event straight away, packs key and parameter into a KeyValuePair
		/// and hands it to the game object service, which later calls OnPlayerEventAction with that
		/// pair; every native message handler below funnels through here.
		/// </summary>
		public void OnPlayerEvent(string eventKey, object eventParam)
		{
			VRServiceManager.GetGameObjectService().RegisterEventAction(0, OnPlayerEventAction, new KeyValuePair<string, object>(eventKey, eventParam), false);
		}

		/// <summary>
		/// The parameter is always the KeyValuePair built in OnPlayerEvent; HandlePlayerEvent runs
		/// first so the renderer is already updated when the external callback receives the same
		/// event.
		/// </summary>
		void OnPlayerEventAction(object param)
		{
			var eventKeyValuePair = (KeyValuePair<string, object>)param;
			var eventKey = eventKeyValuePair.Key;
			var eventParam = eventKeyValuePair.Value;

			HandlePlayerEvent (eventKey, eventParam);

			if (mPlayerCallback != null) {
				mPlayerCallback.OnPlayerEvent (eventKey, eventParam);
			}
		}

		/// <summary>
		/// Only prepared, size changed, started, released and common user data events reach the
		/// renderer; all other keys go to the player callback alone. Derived classes can override
		/// this to react to more keys.
		/// </summary>
		protected virtual void HandlePlayerEvent (string eventKey, object eventParam)
		{
			switch (eventKey) {
			case EventKeyOnPrepared:
				{
					mVideoRenderer.OnPrepared (eventParam, mPlayerServiceType, mPlayerId);
					break;
				}
			case EventKeyOnVideoSizeChanged:
				{
					// The parameter is the int[2] built by OnVideoSizeChanged, holding width then
					// height, both already known to be non-zero.
					var infoArray = (int[])eventParam;
					mVideoRenderer.UpdateRenderSize (infoArray [0], infoArray [1]);
					break;
				}
			case EventKeyOnStarted:
				{
					mVideoRenderer.OnStarted ();
					break;
				}
			case EventKeyOnStopped:
				break;
			case EventKeyOnReleased:
				{
					mVideoRenderer.OnReleased ();
					break;
				}
			case EventKeyOnGotCommonUserData:
				{
					// The value is the raw native message object, so anything that is not a string
					// throws InvalidCastException here.
					mVideoRenderer.OnGotCommonUserData ((string)eventParam);
					break;
				}
			default:
				break;
			}
		}

		void OnPrepared(object msg)
		{
			Log ("OnPrepared : playerId=" + mPlayerId);

			OnPlayerEvent (EventKeyOnPrepared, msg);
		}

		void OnStarted(object msg)
		{
			Log ("OnStarted : playerId=" + mPlayerId);

			OnPlayerEvent (EventKeyOnStarted, msg);
		}

		void OnPaused(object msg)
		{
			Log ("OnPaused : playerId=" + mPlayerId);

			OnPlayerEvent (EventKeyOnPaused, msg);
		}

		void OnStopped(object msg)
		{
			Log ("OnStopped : playerId=" + mPlayerId);

			OnPlayerEvent (EventKeyOnStopped, msg);
		}

		void OnReleased(object msg)
		{
			Log ("OnReleased : playerId=" + mPlayerId);
			OnPlayerEvent (EventKeyOnReleased, msg);
		}

		void OnCompleted(object msg)
		{
			Log ("OnCompleted : playerId=" + mPlayerId);

			OnPlayerEvent (EventKeyOnCompleted, msg);
		}

		void OnError(object msg)
		{
			Log ("OnError : playerId=" + mPlayerId + ", " + msg);

			OnPlayerEvent (EventKeyOnError, msg);
		}

		void OnBufferStart(object msg)
		{
			Log ("OnBufferStart : playerId=" + mPlayerId + ", " + msg);

			OnPlayerEvent (EventKeyOnBufferStart, msg);
		}

		void OnBufferEnd(object msg)
		{
			Log ("OnBufferEnd : playerId=" + mPlayerId + ", " + msg);

			// The native message is logged but not passed on; listeners receive null as the event
			// parameter.
			OnPlayerEvent (EventKeyOnBufferEnd, null);
		}

		/// <summary>
		/// Expects "width,height". For "1920,1080" it queues a size change with [1920, 1080]. For
		/// "0,1080" it queues an error with an empty string and resets the renderer. Input that
		/// does not split into exactly two parts is ignored. Non-numeric parts make int.Parse
		/// throw, and a null or non-string message throws before the split.
		/// </summary>
		void OnVideoSizeChanged(object msg)
		{
			Log ("OnVideoSizeChanged : playerId=" + mPlayerId + ", " + msg);

			var infoStr = (string)msg;
			var infoStrArray = infoStr.Split(new char[]{','});
			if (infoStrArray != null && infoStrArray.Length == 2) {
				var infoArray = new int[2]{int.Parse(infoStrArray[0]), int.Parse(infoStrArray[1])};
				if (infoArray [0] == 0 || infoArray [1] == 0) {
					OnPlayerEvent (EventKeyOnError, string.Empty);
					// Reset runs immediately, while the error event is only queued, so the
					// renderer is reset before listeners see the error.
					Reset ();
				} else {
					OnPlayerEvent (EventKeyOnVideoSizeChanged, infoArray);
				}
			}
		}

		void OnSeekCompleted(object msg)
		{
			Log ("OnSeekCompleted : playerId=" + mPlayerId + ", " + msg);

			OnPlayerEvent (EventKeyOnSeekComplete, msg);
		}

		void OnSeekStarted(object msg)
		{
			Log ("OnSeekStarted : playerId=" + mPlayerId + ", " + msg);

			OnPlayerEvent (EventKeyOnSeekStarted, msg);
		}

		void OnSeekEnded(object msg)
		{
			Log ("OnSeekEnded : playerId=" + mPlayerId + ", " + msg);

			OnPlayerEvent (EventKeyOnSeekEnded, msg);
		}


		void OnHeaderTailerInfoReady(object msg)
		{
			Log ("OnHeaderTailerInfoReady : playerId=" + mPlayerId + ", " + msg);

			// Uses a literal key string instead of a constant, so listeners must match this exact
			// text.
			OnPlayerEvent ("EventKeyOnHeaderTailerInfoReady", msg);
		}

		/// <summary>
		/// Not registered as a message receiver here; protected so that a derived class can raise
		/// the texture-updated event itself, with a null parameter.
		/// </summary>
		protected void OnTextureUpdated()
		{
			Log ("OnTextureUpdated : playerId=" + mPlayerId);

			OnPlayerEvent (EventKeyOnTextureUpdated, null);
		}

		/// <summary>
		/// Unlike most handlers, this one does not log.
		/// </summary>
		protected void OnFrameAvailable(object msg)
		{
			OnPlayerEvent (EventKeyOnFrameAvaiable, msg);
		}

		/// <summary>
		/// The message is passed through unchanged; HandlePlayerEvent later casts it to string for
		/// the renderer.
		/// </summary>
		protected void OnOnGotCommonUserData(object msg)
		{
			OnPlayerEvent (EventKeyOnGotCommonUserData, msg);
		}

		protected void OnPlayNext(object msg)
		{
			Log ("OnPlayNext : playerId=" + mPlayerId);

			OnPlayerEvent (EventKeyOnPlayNext, msg);
		}
	}
}
