/*
 * Renders a video either as tiles or through a plain SurfaceTextureRenderer, and picks the mode
 * again for every playback. The constructor wraps a SurfaceTextureRenderer that gets the same
 * callbacks, and most renderer calls are forwarded to it unless mIsTileBasedVideo is set.
 * OnPrepared reads tile JSON from the fourth ';'-separated field of the message, chooses the mode,
 * creates a preview texture plus one texture per tile when the layout changes, and gives the
 * player the surface, EGL context and a text description of the textures. In tile mode, OnStarted
 * registers an Update action that sends the camera FOV and sets mIsRendering8K. After that,
 * CheckUpdate sends the head pose each frame, parses the visible tile ids stored by
 * OnGotCommonUserData, skips the first frames and then fires the callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using ValleTra;

namespace brariVio
{
    /// <summary>
    /// Filled by JsonUtility, which matches public field names to JSON keys; OnPrepared accepts it
    /// only when preview_width is positive.
    /// </summary>
    [System.Serializable]
    public class TileBasedVideoInfo
    {
        public int preview_width;
        public int preview_height;

        public int tile_width;
        public int tile_height;
        public int row_count;
        public int column_count;
        public int total_width;
        public int total_height;
    }

    public class TileBasedVideoRenderer : VideoRenderer, IGetTileBasedTextures
    {
        #region static
        /// <summary>
        /// Holds the preview texture at index 0, followed by one texture per tile in row-major
        /// order; TileInfo records the layout they were built for.
        /// </summary>
        private class TileBasedVideoTexture
        {
            public List<Texture2D> listTexs;

            TileBasedVideoInfo mTileInfo;

            public TileBasedVideoTexture()
            {

            }

            public void DestroyAllTexture(string why)
            {
                // When no textures exist, the method returns early and TileInfo is left as it was.
                if (listTexs == null || listTexs.Count <= 0)
                {
                    return;
                }

                DordatorLog.LogInfo(DebugPrefix.s_video8K, "DestroyAllTexture() why=" + why);
                for (int i = 0; i < listTexs.Count; i++)
                {
                    if (listTexs[i] != null)
                    {
                        GameObject.DestroyImmediate(listTexs[i]);
                        listTexs[i] = null;
                    }
                }
                listTexs.Clear();

                // Clearing TileInfo makes the next CheckIfReCreateTexture return true.
                TileInfo = null;
            }

            public TileBasedVideoInfo TileInfo
            {
                get { return mTileInfo; }
                set { mTileInfo = value; }
            }

            /// <summary>
            /// Textures are rebuilt when TileInfo has been cleared, for example by DestroyAllTexture,
            /// or when the sizes or grid in the argument differ from the current ones.
            /// </summary>
            public bool CheckIfReCreateTexture(TileBasedVideoInfo ti)
            {
                if (TileInfo == null)
                {
                    return true;
                }

                return ti.preview_width != TileInfo.preview_width || ti.preview_height != TileInfo.preview_height
                    || ti.tile_width != TileInfo.tile_width || ti.tile_height != TileInfo.tile_height
                    || ti.row_count != TileInfo.row_count || ti.column_count != TileInfo.column_count;
            }
            /// <summary>
            /// Create only appends, so a caller must call DestroyAllTexture first. With 2 rows and
            /// 4 columns, the list holds 1 + 8 = 9 textures.
            /// </summary>
            public void Create(TileBasedVideoInfo ti)
            {
                TileInfo = ti;
                if (listTexs == null)
                {
                    listTexs = new List<Texture2D>();
                }

                var tex = new Texture2D(TileInfo.preview_width, TileInfo.preview_height, TextureFormat.ARGB32, false);
                tex.filterMode = FilterMode.Bilinear;
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.name = "tile_preview";
                tex.Apply(false, true);
                listTexs.Add(tex);

                // Row-major order puts tile (row, column) at index 1 + row * column_count +
                // column; for 4 columns, tile_1_2 is at 7.
                for (int rowIndex = 0; rowIndex < TileInfo.row_count; rowIndex++)
                {
                    for (int columnIndex = 0; columnIndex < TileInfo.column_count; columnIndex++)
                    {
                        tex = new Texture2D(TileInfo.tile_width, TileInfo.tile_height, TextureFormat.ARGB32, false);
                        tex.filterMode = FilterMode.Bilinear;
                        tex.wrapMode = TextureWrapMode.Clamp;
                        tex.name = "tile_" + rowIndex + "_" + columnIndex;
                        tex.Apply(false, true);
                        listTexs.Add(tex);
                    }
                }

                DordatorLog.LogInfo(DebugPrefix.s_video8K, "Create Tiles suc listTexsCount=" + listTexs.Count);
            }

            public override string ToString()
            {
                // Returns an empty string when there are no textures, so OnPrepared then passes no
                // texture description.
                if (listTexs == null || listTexs.Count == 0)
                {
                    return string.Empty;
                }

                StringBuilder sb = new StringBuilder();

                // The layout is: preview pointer, preview width and height, tile count, each tile
                // pointer, then tile width and height. Two 512x512 tiles under a 1920x960 preview
                // give "P 1920 960 2 A B 512 512".
                sb.AppendFormat("{0} {1} {2}", listTexs[0].GetNativeTexturePtr(), TileInfo.preview_width, TileInfo.preview_height);
                sb.AppendFormat(" {0}", (listTexs.Count - 1));
                for (int i = 1; i < listTexs.Count; i++)
                {
                    Texture2D t = listTexs[i];
                    sb.AppendFormat(" {0}", t.GetNativeTexturePtr());
                }
                sb.AppendFormat(" {0} {1}", TileInfo.tile_width, TileInfo.tile_height);
                return sb.ToString();
            }
        }
        #endregion

        #region event
        /// <summary>
        /// Chosen in OnPrepared and cleared by Reset and ShutDownVideoRender; nearly every override
        /// uses it to choose between the tile path and the inner renderer.
        /// </summary>
        bool mIsTileBasedVideo;
        #endregion

        /// <summary>
        /// Used for non-tile playback; in tile mode its Surface is still handed to the player in
        /// OnPrepared.
        /// </summary>
        SurfaceTextureRenderer mSurfaceTextureRenderer;

        #region fields
        Action<object> mOnFrameAvailable;

        TileBasedVideoTexture mTileBasedVideoTex = new TileBasedVideoTexture();

        /// <summary>
        /// Comma-separated tile ids stored by OnGotCommonUserData and parsed again on every
        /// CheckUpdate.
        /// </summary>
        string mVisibleTileIdsStr = string.Empty;

        /// <summary>
        /// Armed at the end of OnPrepared, so mOnTextureUpdated fires once per prepared tile
        /// playback.
        /// </summary>
        bool mInvokeOnTextureUpdated = false;
        Action mOnTextureUpdated;

        /// <summary>
        /// Set by the Update action from OnStarted; CheckUpdate and OnGotCommonUserData act only
        /// while it is set.
        /// </summary>
        bool mIsRendering8K = false;

        const int SKIPFRAMECOUNT = 2;
        int mFrameCount;

        /// <summary>
        /// Set once a non-empty tile id list has been parsed; only Reset clears it.
        /// </summary>
        bool mIsRenderTextureReady;
        /// <summary>
        /// Frames to skip after OnPrepared or Reset; it counts down in CheckUpdate.
        /// </summary>
        int mSkipFrameCount;
        #endregion

        public TileBasedVideoRenderer(Action<object> onFrameAvailable, Action onTextureUpdated)
        {
            mOnFrameAvailable = onFrameAvailable;
            mOnTextureUpdated = onTextureUpdated;

            mSurfaceTextureRenderer = new SurfaceTextureRenderer(onFrameAvailable, onTextureUpdated);
        }

        #region implements IVideoRenderer
        public override bool Initialize(Action<bool> onInitializeCallback)
        {
            DordatorLog.LogInfo(LogTag(), "Initialize()");
            // Initialization is left entirely to the inner renderer, and its callback reports the
            // result; this method returns true at once.
            mSurfaceTextureRenderer.Initialize(onInitializeCallback);

            return true;
        }

        public override void Uninitialize()
        {
            mSurfaceTextureRenderer.Uninitialize();

            if (mTileBasedVideoTex != null)
            {
                mTileBasedVideoTex.DestroyAllTexture("Uninitialize()");
            }
        }

        public override RenderType GetRenderType()
        {
            if (mIsTileBasedVideo)
            {
                return RenderType.TileBasedRender;
            }
            else
            {
                return mSurfaceTextureRenderer.GetRenderType();
            }
        }

        public override void Reset()
        {
            DordatorLog.LogInfo(LogTag(), "Reset()");

            mIsRenderTextureReady = false;

            mVisibleTileIdsStr = string.Empty;
            mSkipFrameCount = SKIPFRAMECOUNT;
            mIsRendering8K = false;

            // Only non-tile playback resets the inner renderer; the flag is cleared after the
            // check so the branch still sees the old mode.
            if (mIsTileBasedVideo)
            {

            }
            else
            {
                mSurfaceTextureRenderer.Reset();
            }

            mIsTileBasedVideo = false;
        }

        public override void OnStarted()
        {
            DordatorLog.LogInfo(LogTag(), "OnStarted() mIsTileBasedVideo=" + mIsTileBasedVideo);
            if (mIsTileBasedVideo)
            {
                // The FOV is sent and mIsRendering8K is set from the Update event, so tile
                // rendering in CheckUpdate starts only after this action has run.
                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (param) =>
                {
                    int playerService = 0;
                    int playerId = 0;
                    float fov = ScriptManager.GetInstance().CameraController.CameraView.MainCameraCamera.fieldOfView;
                    DordatorLog.LogInfo(LogTag(), "OnStarted() DordatorPlayerSetFov:" + fov);
                    LibDordatorPlayer.PlayerSetFov(playerService, playerId, fov);
                    mIsRendering8K = true;
                });
            }
            else
            {
                mSurfaceTextureRenderer.OnStarted();
            }
        }

        public override void OnReleased()
        {
            DordatorLog.LogInfo(LogTag(), "OnReleased().");

            // Tile textures are destroyed in both modes before the mode-specific release.
            if (mTileBasedVideoTex != null)
            {
                mTileBasedVideoTex.DestroyAllTexture("OnReleased()");
            }

            if (mIsTileBasedVideo)
            {
                mIsRendering8K = false;
            }
            else
            {
                mSurfaceTextureRenderer.OnReleased();
            }
        }

        public override void ShutDownVideoRender()
        {
            DordatorLog.LogInfo(LogTag(), "ShutDownVideoRender().");
            // Shutdown here clears only the mode and tile state; it neither forwards to the inner
            // renderer nor destroys textures.
            mIsTileBasedVideo = false;
            mIsRendering8K = false;
            mVisibleTileIdsStr = string.Empty;
        }

        public override void CheckUpdate()
        {
            if (mIsTileBasedVideo)
            {
                if (mIsRendering8K)
                {
                    mFrameCount = Time.frameCount;
                    int playerService = 0;
                    int playerId = 0;
                    Quaternion headPoseQ = ScriptManager.GetInstance().CameraController.GetCameraRotation();
                    // The head pose is sent every frame, including the frames that are skipped
                    // below.
                    LibDordatorPlayer.PlayerSetHeadPose(playerService, playerId, headPoseQ.x, headPoseQ.y, headPoseQ.z, headPoseQ.w);

                    int[] visibleTileIds = null;

                    // With an empty string, visibleTileIds stays null and the frame callback
                    // receives null.
                    if (!string.IsNullOrEmpty(mVisibleTileIdsStr))
                    {
                        var strArr = mVisibleTileIdsStr.Split(',');
                        int visibleTileIdsLen = strArr.Length;
                        visibleTileIds = new int[visibleTileIdsLen];
                        for (int i = 0; i < visibleTileIdsLen; i++)
                        {
                            // "3,7,12" becomes [3, 7, 12]; an empty or non-numeric piece such as
                            // the middle one in "1,,2" makes Convert.ToInt32 throw.
                            visibleTileIds[i] = Convert.ToInt32(strArr[i]);
                        }

                        mIsRenderTextureReady = true;
                    }

                    // With mSkipFrameCount 2, two calls report 1 and then 0 and return; the third
                    // reaches the callbacks.
                    if (mSkipFrameCount > 0)
                    {
                        mSkipFrameCount--;

                        EventMgr.TriggerEvent<int>(EventMgr.OnUnitySurfaceRenderSkipVideoFrameRender, mSkipFrameCount);
                        return;
                    }

                    if (mOnTextureUpdated != null && mInvokeOnTextureUpdated)
                    {
                        mOnTextureUpdated();
                        mInvokeOnTextureUpdated = false;
                    }

                    if (mOnFrameAvailable != null)
                    {
                        mOnFrameAvailable(visibleTileIds);
                    }
                }
            }
            else
            {
                mSurfaceTextureRenderer.CheckUpdate();
            }
        }

        public override Texture GetRenderTexture()
        {

            DordatorLog.LogInfo(LogTag(), String.Format("GetRenderTexture mIsRenderTextureReady={0},mIsTileBasedVideo={1}", mIsRenderTextureReady, mIsTileBasedVideo));
            if (mIsTileBasedVideo)
            {
                // In tile mode the preview texture at index 0 is the render texture, shown once
                // ids have arrived; black before that.
                return mTileBasedVideoTex == null || !mIsRenderTextureReady || mTileBasedVideoTex.listTexs == null || mTileBasedVideoTex.listTexs.Count == 0
                    ? Texture2D.blackTexture : mTileBasedVideoTex.listTexs[0];
            }
            return mSurfaceTextureRenderer.GetRenderTexture();
        }

        /// <summary>
        /// Returns null outside tile mode; in tile mode it returns the live list, preview first.
        /// </summary>
        public List<Texture2D> GetAllTileTextures()
        {
            if (mIsTileBasedVideo)
            {
                return mTileBasedVideoTex.listTexs;
            }

            return null;
        }

        public override Matrix4x4 GetRenderColorMat()
        {
            if (mIsTileBasedVideo)
            {
                return Matrix4x4.identity;
            }
            return mSurfaceTextureRenderer.GetRenderColorMat();
        }

        // 返回Java的Surface实例
        public override IntPtr GetSurface()
        {
            // In tile mode callers get no Surface; OnPrepared takes the Surface straight from the
            // inner renderer instead.
            if (mIsTileBasedVideo)
            {
                return IntPtr.Zero;
            }
            return mSurfaceTextureRenderer.GetSurface();
        }

        public override void UpdateRenderSize(int width, int height)
        {
            if (mIsTileBasedVideo)
            {

            }
            else
            {
                mSurfaceTextureRenderer.UpdateRenderSize(width, height);
            }
        }

        public override void SetSkipFrameCount(int skipFrameCount)
        {
            if (mIsTileBasedVideo)
            {

            }
            else
            {
                mSurfaceTextureRenderer.SetSkipFrameCount(skipFrameCount);
            }
        }

        protected override string LogTag()
        {
            return DebugPrefix.s_video8K;
        }

        public override void OnPrepared(object msg, PlayerService.PlayerServiceType playerService, int playerId)
        {
            mSkipFrameCount = SKIPFRAMECOUNT;
            mIsRendering8K = false;
            mVisibleTileIdsStr = string.Empty;
            // msg must be a string with at least four ';'-separated fields; the cast or the index
            // throws otherwise.
            string intentInfo = (string)msg;
            string[] strArr = intentInfo.Split(';');
            string jsonTileInfo = strArr[3];

            // Any field longer than two characters counts as tile info: "{}" (length 2) selects
            // surface mode, and a full JSON object selects tile mode.
            mIsTileBasedVideo = jsonTileInfo.Length > 2;

            DordatorLog.LogInfo(LogTag(), $"OnPrepared() tileInfoJson=[{jsonTileInfo}],mIsTileBasedVideo={mIsTileBasedVideo}");
            if (mIsTileBasedVideo)
            {
                TileBasedVideoInfo ti = JsonUtility.FromJson<TileBasedVideoInfo>(jsonTileInfo);
                if (ti != null && ti.preview_width > 0)
                {
                    DordatorLog.LogInfo(LogTag(), "OnPrepared() ti success");

                    // The check runs before TileInfo is overwritten, because it compares against
                    // the stored layout.
                    bool recreate = mTileBasedVideoTex.CheckIfReCreateTexture(ti);

                    // DestroyAllTexture clears TileInfo only if textures existed, and Create sets
                    // it again from ti, so the stored info always ends up as ti.
                    mTileBasedVideoTex.TileInfo = ti;
                    if (recreate)
                    {
                        DordatorLog.LogInfo(LogTag(), $"OnPrepared() mTileBasedVideoTex need create");
                        mTileBasedVideoTex.DestroyAllTexture("OnPrepared()");
                        mTileBasedVideoTex.Create(ti);
                    }
                    else
                    {
                        DordatorLog.LogInfo(LogTag(), $"OnPrepared() mTileBasedVideoTex need't create");
                    }
                }
                else
                {
                    DordatorLog.LogInfo(LogTag(), $"ti failed");

                    // On this fallback the mode becomes non-tile, but the inner renderer's
                    // OnPrepared is not called on this path.
                    mTileBasedVideoTex.DestroyAllTexture("OnPrepared() ti failed");

                    mIsTileBasedVideo = false;
                }
            }
            else
            {
                mSurfaceTextureRenderer.OnPrepared(msg, playerService, playerId);
            }

            // Fetched in both modes, so the inner renderer must already have finished its delayed
            // initialization.
            IntPtr surface = mSurfaceTextureRenderer.GetSurface();
            if (mIsTileBasedVideo)
            {
                IntPtr eglContext = AndroidMediaSurfacePlugin.QRD_Media_Surface_GetEGLContext();
                DordatorLog.LogInfo(LogTag(), string.Format("_SetDisplayContext:[{0}][{1}][{2}]", surface, eglContext, mTileBasedVideoTex));
                // Tile mode also passes the plugin's EGL context and the texture description; the
                // non-tile call below passes IntPtr.Zero and an empty string.
                LibDordatorPlayer.PlayerSetDisplayContext((int)playerService, playerId, surface, eglContext
                    , mTileBasedVideoTex.ToString()
                    );
            }
            else
            {
                DordatorLog.LogInfo(LogTag(), string.Format("_SetDisplayContext:[{0}]", surface));
                LibDordatorPlayer.PlayerSetDisplayContext((int)playerService, playerId, surface, IntPtr.Zero
                    , string.Empty
                    );
            }

            // Armed after each prepare, so CheckUpdate fires mOnTextureUpdated once after its skip
            // frames.
            mInvokeOnTextureUpdated = true;
        }

        public override void OnGotCommonUserData(string data)
        {
            // Tile ids that arrive before OnStarted's action has run, or outside tile mode, are
            // dropped.
            if (mIsTileBasedVideo && mIsRendering8K)
            {
                mVisibleTileIdsStr = data;
            }
        }
        #endregion
    }
}
