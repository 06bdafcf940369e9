/*
 * Feeds video frames from an Android SurfaceTexture into a Unity Texture2D through a native
 * media-surface plugin. Initialize asks the plugin to create the surface; the plugin callback
 * schedules OnMediaSurfaceInited on the Update event, which builds and binds the texture, wraps
 * the Java SurfaceTexture and Surface, and reports success. New frames are signalled either by the
 * Java frame callback (OnFrameAvailable) or by timestamp polling in CheckUpdate, and both go
 * through InvokeOnFrameAvailable. That method latches the frame, lets the plugin update the bound
 * texture, skips the first frames after a reset, and only then marks the texture ready and fires
 * the callbacks. Reset and OnPreparedToReset restore per-playback state; OnReleased and
 * ShutDownVideoRender destroy the texture.
 */
using System;
using UnityEngine;
using ValleTra;

namespace brariVio
{
    public class SurfaceTextureRenderer : VideoRenderer
    {
        Action<bool> mOnInitializeCallback;

        /// <summary>
        /// Plugin id passed to every plugin call that belongs to this renderer.
        /// </summary>
        int mMediaSurfaceId;
        AndroidJavaObject mAndroidSurfaceTexture;
        AndroidSurfaceTextureCallback mAndroidSurfaceTextureCallback;
        AndroidJavaObject mAndroidSurface;

        Texture2D mRenderTexture;
        /// <summary>
        /// Stays false until the first frame that passes the skip count after the texture was
        /// created or replaced; until then GetRenderTexture hands out a black texture.
        /// </summary>
        bool mIsRenderTextureReady;

        /// <summary>
        /// 1x1 means the real video size is not known yet: InvokeOnFrameAvailable and
        /// OnKeepUpdatingFrame do nothing while the size is 1x1.
        /// </summary>
        int[] mRenderSize = new int[] { 1, 1 };

        Action<object> mOnFrameAvailable;
        Action mOnTextureUpdated;

        /// <summary>
        /// Makes mOnTextureUpdated fire once per arming; Reset, OnPreparedToReset and
        /// UpdateRenderSize arm it again.
        /// </summary>
        bool mInvokeOnTextureUpdated = true;

        /// <summary>
        /// Frames still to be latched without being reported; with SKIPFRAMES 2, the third latched
        /// frame is the first to mark the texture ready.
        /// </summary>
        int mSkipFrames;

        const int SKIPFRAMES = 2;

        /// <summary>
        /// Frames for which OnKeepUpdatingFrame still issues plugin updates; this class only ever
        /// sets it to 0.
        /// </summary>
        int mKeepUpdatingFrames;

        /// <summary>
        /// While true, CheckUpdate polls the timestamp. The first Java frame callback turns polling
        /// off, and reset or resize turns it back on.
        /// </summary>
        bool mUseTimestampAsOnFrameAvailable = true;
        /// <summary>
        /// Last timestamp seen, so polling reacts only to a change.
        /// </summary>
        long mSurfaceTextureTimestamp = 0;

        /// <summary>
        /// Set by OnStarted and cleared by reset and release; timestamp polling runs only while it
        /// is set.
        /// </summary>
        bool mIsRendering = false;

        public SurfaceTextureRenderer(Action<object> onFrameAvailable, Action onTextureUpdated)
        {
            mOnFrameAvailable = onFrameAvailable;
            mOnTextureUpdated = onTextureUpdated;
            // The id is taken at construction, so it exists before Initialize and UpdateRenderSize
            // use it.
            mMediaSurfaceId = AndroidMediaSurfacePlugin.CreateMediaSurfaceId();
        }

        #region implements IVideoRenderer

        public override bool Initialize(Action<bool> onInitializeCallback)
        {
            DordatorLog.LogInfo(LogTag(), "Initialize");

            // The plugin callback hands over the video texture id. It does no work itself but
            // registers OnMediaSurfaceInited on the Update event with the id as its parameter, so
            // the texture and Java objects are created from Unity's Update loop.
            AndroidMediaSurfacePlugin.QRD_Media_Surface_CreateMediaSurface_AOT(mMediaSurfaceId, (videoTextureId) =>
            {
                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, OnMediaSurfaceInited, videoTextureId);
            });

            // Fires the plugin's init event for this id; the creation request above is issued
            // first so its callback is in place.
            AndroidMediaSurfacePlugin.IssuePluginEvent(AndroidMediaSurfacePlugin.MediaSurfaceEventType.QRD_InitMediaSurface, mMediaSurfaceId);

            // Stored rather than called: Initialize returns true at once, and OnMediaSurfaceInited
            // reports the real result later.
            mOnInitializeCallback = onInitializeCallback;

            return true;
        }

        void OnMediaSurfaceInited(object param)
        {
            // Boxed int coming from the creation callback in Initialize.
            int videoTextureId = (int)param;

            DordatorLog.LogInfo(LogTag(), string.Format("OnMediaSurfaceInited:mMediaSurfaceId[{0}]videoTextureId[{1}]", mMediaSurfaceId, videoTextureId));

            // render texture
            mRenderTexture = new Texture2D(mRenderSize[0], mRenderSize[1], TextureFormat.ARGB32, false);
            mRenderTexture.filterMode = FilterMode.Bilinear;
            mRenderTexture.wrapMode = TextureWrapMode.Clamp;
            mRenderTexture.name = string.Format("SurfaceTextureRenderer.OnMediaSurfaceInited_{0}_{1}",mRenderSize[0], mRenderSize[1]);
            // Apply(false, true) uploads the texture and drops its CPU copy; only its native
            // pointer is needed for the binding below. The size is whatever mRenderSize holds,
            // which is 1x1 unless UpdateRenderSize ran first.
            mRenderTexture.Apply(false, true);
            AndroidMediaSurfacePlugin.QRD_Media_Surface_BindRenderTexture(
                mMediaSurfaceId,
                mRenderTexture.GetNativeTexturePtr(), mRenderSize[0], mRenderSize[1], mRenderSize[0], mRenderSize[1]);

            // media surface
            mAndroidSurfaceTextureCallback = new AndroidSurfaceTextureCallback(OnFrameAvailable);
            // The Java wrapper calls back into OnFrameAvailable for each new frame.
            mAndroidSurfaceTextureCallback.IsEnabled = true;

            mAndroidSurfaceTexture = new AndroidJavaObject(
                "com.dordator.vr.service.player.SurfaceTextureWrapper", videoTextureId);
            mAndroidSurfaceTexture.Call("setSurfaceTextureWrapperCallback", mAndroidSurfaceTextureCallback);

            // GetSurface hands out this Surface's raw pointer, so it is null until this line has
            // run.
            mAndroidSurface = new AndroidJavaObject("android.view.Surface", mAndroidSurfaceTexture);

            if (mOnInitializeCallback != null)
            {
                mOnInitializeCallback(true);
                // Cleared after the call so success is reported only once for each Initialize.
                mOnInitializeCallback = null;
            }
        }

        public override void Uninitialize()
        {
            if (mAndroidSurfaceTexture != null)
            {
                // Detaching the callback stops OnFrameAvailable from being called; the Java
                // objects and the texture stay in place.
                mAndroidSurfaceTexture.Call("setSurfaceTextureWrapperCallback", null);
            }
        }

        public override RenderType GetRenderType()
        {
            return RenderType.SurfaceTexture;
        }

        public override void OnPrepared(object msg, PlayerService.PlayerServiceType playerService, int playerId)
        {
            Log("OnPrepared");

            // Unlike Reset, this keeps the current render size and texture and resets only the
            // frame-tracking state.
            OnPreparedToReset();
        }

        public override void Reset()
        {
            DordatorLog.LogInfo(LogTag(),
                string.Format("Reset() mRenderTexture is null({0})", mRenderTexture == null));

            // Shrinking to 1x1 destroys and rebinds the texture and stops frame processing until a
            // real size arrives.
            UpdateRenderSize(1, 1);
            SetSkipFrameCount(SKIPFRAMES);
            mInvokeOnTextureUpdated = true;
            mKeepUpdatingFrames = 0;
            VRServiceManager.GetGameObjectService().UnregisterEventAction(GameObjectService.EventType.Update, OnKeepUpdatingFrame);
            mUseTimestampAsOnFrameAvailable = true;
            mSurfaceTextureTimestamp = 0;

            mIsRendering = false;
        }

        void OnPreparedToReset()
        {
            DordatorLog.LogInfo(LogTag(), "OnPreparedToReset()");
            SetSkipFrameCount(SKIPFRAMES);
            mInvokeOnTextureUpdated = true;
            mKeepUpdatingFrames = 0;
            VRServiceManager.GetGameObjectService().UnregisterEventAction(GameObjectService.EventType.Update, OnKeepUpdatingFrame);
            mUseTimestampAsOnFrameAvailable = true;
            mSurfaceTextureTimestamp = 0;
            mIsRendering = false;
        }

        public override void OnStarted()
        {
            mIsRendering = true;
            DordatorLog.LogInfo(LogTag(), "OnStarted() mIsRendering=" + mIsRendering);
        }

        public override void OnReleased()
        {
            DordatorLog.LogInfo(LogTag(), "OnReleased() mIsRendering=" + mIsRendering);
            // Release ends playback: the keep-updating count is dropped and the texture destroyed,
            // so GetRenderTexture returns black from here on.
            if (mIsRendering)
            {
                mKeepUpdatingFrames = 0;
            }
            mIsRendering = false;
            if (mRenderTexture != null)
            {
                DordatorLog.LogInfo(LogTag(), "OnReleased() Object.Destroy:" + mRenderTexture.name);
                // Once the texture is null, InvokeOnFrameAvailable skips all work until
                // UpdateRenderSize creates a new one.
                GameObject.DestroyImmediate(mRenderTexture);
                mRenderTexture = null;
            }
            mIsRenderTextureReady = false;
        }

        public override void ShutDownVideoRender()
        {
            DordatorLog.LogInfo(LogTag(), "ShutDownVideoRender()");
            if (mRenderTexture != null)
            {
                DordatorLog.LogInfo(LogTag(), "ShutDownVideoRender() Object.Destroy:" + mRenderTexture.name);
                GameObject.DestroyImmediate(mRenderTexture);
                mRenderTexture = null;
            }
            mIsRenderTextureReady = false;
        }

        public override void CheckUpdate()
        {
            if (mUseTimestampAsOnFrameAvailable && mIsRendering)
            {
                long surfaceTextureTimestamp = TimerService.GetTimeStamp();
                // Only a positive timestamp that differs from the last one counts: starting from
                // 0, the readings 100, 100, 105 trigger at 100 and at 105, but not on the second
                // 100.
                if (surfaceTextureTimestamp > 0 && surfaceTextureTimestamp != mSurfaceTextureTimestamp)
                {
                    mSurfaceTextureTimestamp = surfaceTextureTimestamp;
                    InvokeOnFrameAvailable();
                }
            }
        }

        public override Texture GetRenderTexture()
        {
            DordatorLog.LogInfo(LogTag(), string.Format("GetRenderTexture. ready={0}", mIsRenderTextureReady));
            // The black texture stands in until the first frame past the skip count arrives.
            return mIsRenderTextureReady ? mRenderTexture : Texture2D.blackTexture;
        }

        public override Matrix4x4 GetRenderColorMat()
        {
            return Matrix4x4.identity;
        }

        // 返回Java的Surface实例
        public override IntPtr GetSurface()
        {
            // Valid only after OnMediaSurfaceInited has built mAndroidSurface.
            return mAndroidSurface.GetRawObject();
        }
        public override void UpdateRenderSize(int width, int height)
        {
            DordatorLog.LogInfo(LogTag(), $"UpdateRenderSize[{width},{height}]");
            // A width above 6000 is only logged; the size is still applied.
            if (width > 6000)
            {
                DordatorLog.LogError(LogTag(), $"UpdateRenderSize() Big Width:{width}...");
            }

            mRenderSize = new int[] { width, height };

            // The old texture is destroyed first; the new one has a new native pointer, which is
            // why it is bound to the plugin again below.
            if (mRenderTexture != null)
            {
                DordatorLog.LogInfo(LogTag(), $"UpdateRenderSize[{width},{height}],Object.Destroy Texture");
                GameObject.DestroyImmediate(mRenderTexture);
                mRenderTexture = null;
            }

            // render texture
            mRenderTexture = new Texture2D(mRenderSize[0], mRenderSize[1], TextureFormat.ARGB32, false);
            mRenderTexture.filterMode = FilterMode.Bilinear;
            mRenderTexture.wrapMode = TextureWrapMode.Clamp;
            mRenderTexture.name = string.Format("SurfaceTextureRenderer.UpdateRenderSize_{0}_{1}", mRenderSize[0], mRenderSize[1]);
            mRenderTexture.Apply(false, true);
            // Readiness restarts, but mSkipFrames is not reset here, so the next frame past any
            // remaining skip count marks the new texture ready.
            mIsRenderTextureReady = false;
            AndroidMediaSurfacePlugin.QRD_Media_Surface_BindRenderTexture(
                mMediaSurfaceId,
                mRenderTexture.GetNativeTexturePtr(), mRenderSize[0], mRenderSize[1], mRenderSize[0], mRenderSize[1]);

            if (mAndroidSurfaceTexture != null)
            {
                // Before initialization the wrapper does not exist, and only the plugin binding
                // gets the new size.
                mAndroidSurfaceTexture.Call("setSurfaceSize", mRenderSize[0], mRenderSize[1]);
            }

            mInvokeOnTextureUpdated = true;
            mUseTimestampAsOnFrameAvailable = true;
        }

        public override void SetSkipFrameCount(int skipFrameCount)
        {
            DordatorLog.LogInfo(LogTag(), "SetSkipFrameCount:" + skipFrameCount);
            // The plugin's own skip count is always set to 0; the real count is kept in
            // mSkipFrames and applied in InvokeOnFrameAvailable.
            AndroidMediaSurfacePlugin.QRD_Media_Surface_SetSkipFrame(mMediaSurfaceId, 0);
            mSkipFrames = skipFrameCount;
        }

        protected override string LogTag()
        {
            return "SurfaceTextureRenderer";
        }
        #endregion implements IVideoRenderer

        public static void GlobalInitialize()
        {
            DordatorLog.LogInfo("SurfaceTextureRenderer", "GlobalInitialize");
            // Plugin setup that does not depend on any surface id; it runs before the plugin event
            // is issued.
            AndroidMediaSurfacePlugin.QRD_Media_Surface_Init();
            AndroidMediaSurfacePlugin.IssuePluginEvent(AndroidMediaSurfacePlugin.MediaSurfaceEventType.QRD_Initialize);
        }

        protected void OnFrameAvailable()
        {
            // Passes the SurfaceTexture's transform matrix to the plugin for this id before the
            // frame is processed.
            float[] transformMatrix = mAndroidSurfaceTexture.Call<float[]>("getTransformMatrixArray");
            AndroidMediaSurfacePlugin.QRD_Media_Surface_SetTransformMatrix(mMediaSurfaceId, transformMatrix);
            // From now on frames come only from the Java callback, until Reset, OnPreparedToReset
            // or UpdateRenderSize turns polling back on.
            mUseTimestampAsOnFrameAvailable = false;
            InvokeOnFrameAvailable();
        }

        protected void InvokeOnFrameAvailable()
        {
            // The frame is handled from the Update event instead of inside the Java callback or
            // CheckUpdate.
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (param) =>
            {
                // Still at the 1x1 placeholder, so the video size is unknown and nothing is
                // latched.
                if(mRenderSize != null && mRenderSize[0] == 1 && mRenderSize[1] == 1)
                {
                    return;
                }

                if (mRenderTexture == null)
                {
                    return;
                }

                // updateTexImage latches the newest frame, then the plugin's update event for this
                // id works on the bound render texture.
                mAndroidSurfaceTexture.Call("updateTexImage");
                AndroidMediaSurfacePlugin.IssuePluginEvent(AndroidMediaSurfacePlugin.MediaSurfaceEventType.QRD_UpdateMediaSurface, mMediaSurfaceId);

                if (mSkipFrames > 0)
                {
                    // With mSkipFrames 2, the first latched frame leaves 1 and reports 1, the
                    // second leaves 0 and reports 0, and the third falls through to mark the
                    // texture ready.
                    --mSkipFrames;

                    EventMgr.TriggerEvent<int>(EventMgr.OnUnitySurfaceRenderSkipVideoFrameRender, mSkipFrames);
                    return;
                }

                mIsRenderTextureReady = true;

                // The texture-updated callback fires once per arming, while the frame callback
                // fires for every frame past the skip count, always with a null argument.
                if (mOnTextureUpdated != null && mInvokeOnTextureUpdated)
                {
                    mOnTextureUpdated();
                    mInvokeOnTextureUpdated = false;
                }
                if (mOnFrameAvailable != null)
                {
                    mOnFrameAvailable(null);
                }
            });
        }

        protected void OnKeepUpdatingFrame(object param)
        {
            DordatorLog.LogInfo(LogTag(), "OnKeepUpdatingFrame:" + mKeepUpdatingFrames);
            // Counts down and issues one plugin update each Update; when the count is 0, the
            // method unregisters itself.
            if (mKeepUpdatingFrames > 0)
            {
                --mKeepUpdatingFrames;
                if (mRenderSize != null && mRenderSize[0] == 1 && mRenderSize[1] == 1)
                {
                    return;
                }
                AndroidMediaSurfacePlugin.IssuePluginEvent(AndroidMediaSurfacePlugin.MediaSurfaceEventType.QRD_UpdateMediaSurface, mMediaSurfaceId);
            }
            else
            {
                VRServiceManager.GetGameObjectService().UnregisterEventAction(GameObjectService.EventType.Update, OnKeepUpdatingFrame);
            }
        }
    }
}
