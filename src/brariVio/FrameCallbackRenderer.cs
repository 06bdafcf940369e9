/*
 * Renders frames from a native player into a Unity RGBA render texture by converting YUV planes on
 * the GPU. Initialize subscribes to two per-player messages. A frame-change message is handled
 * later on the GameObject service's Update event: it parses the frame layout, allocates the plane
 * textures, passes their native pointers to the player and configures a conversion material. A
 * frame-rendered message promotes the prepared colour tag and texture and notifies the owner. Each
 * CheckUpdate asks the native player to render into the planes, then blits them through the
 * material into the target that GetRenderTexture returns.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using ValleTra;

namespace brariVio
{
    internal class FrameCallbackRenderer : VideoRenderer
    {
        /// <summary>
        /// Player identity passed to every native call. Together with the service type, it builds
        /// the message key prefix.
        /// </summary>
        protected int mPlayerId = -1;
        protected PlayerService.PlayerServiceType mPlayerServiceType;
        protected string mMessageKeyPrefix = string.Empty;

        private Texture2D mDefaultTexture = null;
        private Texture2D mTexture = null;
        private string mColorMatType = string.Empty;
        /// <summary>
        /// Values from the latest frame-change message wait in the Prepared fields. A
        /// frame-rendered message then copies them into mTexture and mColorMatType.
        /// </summary>
        private Texture2D mTexturePrepared = null;
        private string mColorMatTypePrepared = string.Empty;
        /// <summary>
        /// Conversion matrices chosen by the 601 or 709 tag. Any other tag, including the empty one
        /// after Reset, makes GetRenderColorMat return the identity matrix.
        /// </summary>
        private Matrix4x4 mYuvMat601;
        private Matrix4x4 mYuvMat709;

        private static string ShaderGPUI420 = "Shader/I420";
        private static string ShaderGPUNV12 = "Shader/nv12";
        private static string ColorMatTypeYUV601 = "601";
        private static string ColorMatTypeYUV709 = "709";
        private Shader mShaderI420 = null;
        private Shader mShaderNV12 = null;
        private System.Action mOnTextureUpdated;
        /// <summary>
        /// Plane textures. Index 0 holds Y. Index 1 holds U for I420 or interleaved chroma
        /// otherwise. Index 2 holds V for I420 and is null otherwise.
        /// </summary>
        private Texture2D[] mYUVTexture = new Texture2D[3];
        private RenderTexture mRBGATexture = null;
        private Material mColorSpaceConvMat = null;
        /// <summary>
        /// Ratio of video width to storage width for the Y plane and for the chroma plane. These
        /// ratios are passed to the shader as available_scale_y and available_scale_uv.
        /// </summary>
        private float[] mAvailableScale = new float[2];
        private int[] mVideoSize = new int[2];
        private FrameFormat mFrameFormat = FrameFormat.FrameFormat_Invalid;

        private string NativeMessageKeyOnFrameChanged = "MessageKeyOnFrameChanged";
        private string NativeMessageKeyOnFrameRendered = "MessageKeyOnFrameRendered";

        [DllImport("notUsed")]
        private static extern void PlayerNotifyTextureReady(int playerServiceId, int playerId, System.IntPtr texId);
        [DllImport("notUsed")]
        private static extern void PlayerNotifyYUVTextureReady(int playerServiceId, int playerId
            , System.IntPtr texYId, System.IntPtr texUId, System.IntPtr texVId);
        [DllImport("notUsed")]
        private static extern void PlayerRender(int playerServiceId, int playerId);

        public FrameCallbackRenderer(PlayerService.PlayerServiceType playerServiceType, int playerId, System.Action onTextureUpdated)
        {
            mPlayerServiceType = playerServiceType;
            mPlayerId = playerId;
            mOnTextureUpdated = onTextureUpdated;

            mMessageKeyPrefix = CppVideoPlayer.CreateMessageKeyPrefix(playerServiceType, playerId);

            // Each row holds one input's weights and each column one output channel. Y feeds R, G
            // and B equally, U feeds only G and B, and V feeds only R and G.
            mYuvMat601 = new Matrix4x4();
            mYuvMat601.SetRow(0, new Vector4(1.164f, 1.164f, 1.164f, 0f));
            mYuvMat601.SetRow(1, new Vector4(0f, -0.392f, 2.017f, 0f));
            mYuvMat601.SetRow(2, new Vector4(1.596f, -0.813f, 0f, 0f));
            mYuvMat601.SetRow(3, new Vector4(0f, 0f, 0f, 1f));

            mYuvMat709 = new Matrix4x4();
            mYuvMat709.SetRow(0, new Vector4(1.164f, 1.164f, 1.164f, 0f));
            mYuvMat709.SetRow(1, new Vector4(0f, -0.213f, 2.112f, 0f));
            mYuvMat709.SetRow(2, new Vector4(1.793f, -0.533f, 0f, 0f));
            mYuvMat709.SetRow(3, new Vector4(0f, 0f, 0f, 1f));

            // Texture2D.blackTexture is a shared built-in texture, and these placeholders are
            // never destroyed here.
            mDefaultTexture = Texture2D.blackTexture;
            mTexture = mDefaultTexture;
            mTexturePrepared = mDefaultTexture;

            // GetRenderType here always returns FrameCallback_GPU, so this setup runs unless a
            // subclass overrides it.
            if (GetRenderType() == RenderType.FrameCallback_GPU)
            {
                mYUVTexture[0] = Texture2D.blackTexture;
                mYUVTexture[1] = Texture2D.blackTexture;
                mYUVTexture[2] = Texture2D.blackTexture;
                mAvailableScale[0] = 1.0f;
                mAvailableScale[1] = 1.0f;
                mVideoSize[0] = 0;
                mVideoSize[1] = 0;
                mRBGATexture = null;
                mFrameFormat = FrameFormat.FrameFormat_Invalid;
                mRBGATexture = null;
            }
        }

        /// <summary>
        /// Resources.Load with an as-cast returns null when the asset is missing or is not a
        /// Shader.
        /// </summary>
        public static Shader LoadShader()
        {
            return Resources.Load("Shader/panorama") as Shader;
        }

        public override bool Initialize(System.Action<bool> onInitializeCallback)
        {
            // The keys carry the per-player prefix, so several renderers can listen at once.
            // Uninitialize must pass the same keys and the same method groups for removal to
            // match.
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnFrameChanged), OnFrameChanged);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(getMessageKey(NativeMessageKeyOnFrameRendered), OnFrameRendered);
            // Nothing here can fail, so the callback receives true before the method returns true.
            if (onInitializeCallback != null)
            {
                onInitializeCallback(true);
            }
            return true;
        }

        public override void Uninitialize()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnFrameChanged), OnFrameChanged);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(getMessageKey(NativeMessageKeyOnFrameRendered), OnFrameRendered);
        }

        public override RenderType GetRenderType()
        {
            return RenderType.FrameCallback_GPU;
        }

        public override void OnPrepared(object msg, PlayerService.PlayerServiceType playerService, int playerId)
        {
            Log("OnPrepared");
        }

        public override void Reset()
        {
            // Clearing mColorMatType makes GetRenderColorMat return identity until the next
            // frame-rendered message.
            mTexture = mDefaultTexture;
            mColorMatType = string.Empty;
            mTexturePrepared = mDefaultTexture;
            mColorMatTypePrepared = string.Empty;

            if (GetRenderType() == RenderType.FrameCallback_GPU)
            {
                mYUVTexture[0] = Texture2D.blackTexture;
                mYUVTexture[1] = Texture2D.blackTexture;
                mYUVTexture[2] = Texture2D.blackTexture;
                mAvailableScale[0] = 1.0f;
                mAvailableScale[1] = 1.0f;
                mVideoSize[0] = 0;
                mVideoSize[1] = 0;
                mFrameFormat = FrameFormat.FrameFormat_Invalid;
                // Release frees the render texture's GPU memory, but only when it was created,
                // before the reference is dropped.
                if (mRBGATexture != null)
                {
                    if (mRBGATexture.IsCreated())
                    {
                        mRBGATexture.Release();
                    }
                    mRBGATexture = null;
                }
            }
        }

        public override void OnStarted()
        {
        }

        public override void ShutDownVideoRender()
        {
        }

        public override void OnReleased()
        {
            // Defers the unused-asset unload to an Update event from the GameObject service
            // instead of running it inside the release notification.
            VRServiceManager.GetGameObjectService().RegisterEventAction(
                GameObjectService.EventType.Update,
                (object param) =>
                {
                    DordatorGCNotifyExecuter.NotifyUnloadUnUsedAssets("FrameCallBackRender Stop");
                },
                null,
                false);
        }

        /// <summary>
        /// Native render runs first so the planes hold the current frame before conversion. The
        /// conversion is skipped until a frame-change message has created the material and the
        /// RGBA target, and again once Reset has released the target.
        /// </summary>
        public override void CheckUpdate()
        {
            PlayerRender((int)mPlayerServiceType, mPlayerId);

            if (GetRenderType() == RenderType.FrameCallback_GPU && mColorSpaceConvMat != null && mRBGATexture != null)
            {
                // The matrix is applied every frame because the committed colour tag can change on
                // any frame-rendered message.
                mColorSpaceConvMat.SetMatrix("_YUVMat", GetRenderColorMat());

                // Saves and restores the active render target so the clear and blit leave the
                // caller's binding unchanged.
                RenderTexture rt = RenderTexture.active;
                RenderTexture.active = mRBGATexture;
                GL.Clear(true, true, Color.black);
                // Graphics.Blit binds the Y plane as the material's _MainTex. The chroma planes
                // come from the textures set in OnFrameChangedAction.
                Graphics.Blit(mYUVTexture[0], mRBGATexture, mColorSpaceConvMat);
                RenderTexture.active = rt;
            }
        }

        public override Texture GetRenderTexture()
        {
            // In GPU mode this returns null until the first frame-change message has been handled,
            // and again after Reset.
            if (GetRenderType() == RenderType.FrameCallback_GPU)
            {
                return mRBGATexture;
            }
            else
            {
                return mTexture;
            }
        }

        public override Matrix4x4 GetRenderColorMat()
        {
            // Reads the committed tag, not the prepared one. A new matrix therefore takes effect
            // with the first frame rendered after the change.
            if (mColorMatType == ColorMatTypeYUV601)
            {
                return mYuvMat601;
            }
            else if (mColorMatType == ColorMatTypeYUV709)
            {
                return mYuvMat709;
            }
            return Matrix4x4.identity;
        }

        public override System.IntPtr GetSurface()
        {
            // No surface is offered, because frames arrive through the plane textures instead.
            return System.IntPtr.Zero;
        }

        public override void UpdateRenderSize(int width, int height)
        {
        }

        public override void SetSkipFrameCount(int skipFrameCount)
        {
        }

        protected override string LogTag()
        {
            return "FrameCallbackRenderer";
        }

        /// <summary>
        /// Only queues the work. Texture and material creation runs on the GameObject service's
        /// Update event, with msg passed through as its parameter.
        /// </summary>
        private void OnFrameChanged(object msg)
        {
            Log("OnFrameChanged");
            VRServiceManager.GetGameObjectService().RegisterEventAction(
                GameObjectService.EventType.Update,
                OnFrameChangedAction,
                msg,
                false);
        }

        private void OnFrameChangedAction(object msg)
        {
            Log("OnFrameChangedAction");
            // msg must be a string: a null msg fails on Split, and a non-string fails the cast. A
            // malformed numeric field makes int.Parse throw.
            string infoText = (string)msg;
            string[] infos = infoText.Split(',');
            if (GetRenderType() == RenderType.FrameCallback_GPU)
            {
                // Expected fields, in order: video width, video height, colour tag, frame format
                // number, Y plane width and chroma plane width. Any other field count skips plane
                // setup, but the RGBA target below is still rebuilt from mVideoSize.
                if (infos != null && infos.Length == 6)
                {
                    int videoWidth = int.Parse(infos[0]);
                    int videoHeight = int.Parse(infos[1]);
                    mVideoSize[0] = videoWidth;
                    mVideoSize[1] = videoHeight;
                    mColorMatTypePrepared = infos[2];
                    mFrameFormat = (FrameFormat)int.Parse(infos[3]);
                    int yWidth = int.Parse(infos[4]);
                    int uvWidth = int.Parse(infos[5]);
                    // For example, a video width of 1920 stored in a 2048-wide Y plane gives
                    // 1920/2048 = 0.9375, and an unpadded plane gives 1.0.
                    mAvailableScale[0] = (float)videoWidth / yWidth;
                    mYUVTexture[0] = new Texture2D(yWidth, videoHeight, TextureFormat.Alpha8, false);
                    mYUVTexture[0].name = "FrameCallbackRenderer.YUVTexture[0]";
                    if (mFrameFormat == FrameFormat.FrameFormat_I420)
                    {
                        // The scale compares the video width with twice the chroma width: 1920
                        // over 960*2 gives 1.0. U and V each get uvWidth by half the height, for
                        // example 960x540 for 1080 rows.
                        mAvailableScale[1] = (float)videoWidth / (uvWidth * 2.0f);
                        mYUVTexture[1] = new Texture2D(uvWidth, videoHeight / 2, TextureFormat.Alpha8, false);
                        mYUVTexture[1].name = "FrameCallbackRenderer.YUVTexture[1]_I420";
                        mYUVTexture[2] = new Texture2D(uvWidth, videoHeight / 2, TextureFormat.Alpha8, false);
                        mYUVTexture[2].name = "FrameCallbackRenderer.YUVTexture[2]_I420";
                        PlayerNotifyYUVTextureReady((int)mPlayerServiceType, mPlayerId
                            , mYUVTexture[0].GetNativeTexturePtr()
                            , mYUVTexture[1].GetNativeTexturePtr()
                            , mYUVTexture[2].GetNativeTexturePtr());
                    }
                    else
                    {
                        // Every non-I420 format takes this branch. One RGBA4444 texture, half the
                        // chroma width by half the height, holds the chroma, and the scale uses
                        // uvWidth directly. With uvWidth 1920 and 1080 rows, that gives a 960x540
                        // texture and a scale of 1.0. A zero pointer stands in for the third
                        // plane.
                        mAvailableScale[1] = (float)videoWidth / uvWidth;
                        mYUVTexture[1] = new Texture2D(uvWidth / 2, videoHeight / 2, TextureFormat.RGBA4444, false);
                        mYUVTexture[1].name = "FrameCallbackRenderer.YUVTexture[1]_NV12";
                        mYUVTexture[2] = null;
                        PlayerNotifyYUVTextureReady((int)mPlayerServiceType, mPlayerId
                            , mYUVTexture[0].GetNativeTexturePtr()
                            , mYUVTexture[1].GetNativeTexturePtr()
                            , System.IntPtr.Zero);
                    }

                    // The material is created once and reused. Only its shader and textures change
                    // when the format changes.
                    if (mColorSpaceConvMat == null)
                    {
                        mColorSpaceConvMat = new Material(getShaderNV12());
                    }
                    if (mFrameFormat == FrameFormat.FrameFormat_I420)
                    {
                        mColorSpaceConvMat.shader = getShaderI420();
                        mColorSpaceConvMat.SetTexture("_UTex", mYUVTexture[1]);
                        mColorSpaceConvMat.SetTexture("_VTex", mYUVTexture[2]);
                    }
                    else
                    {
                        mColorSpaceConvMat.shader = getShaderNV12();
                        mColorSpaceConvMat.SetTexture("_UVTex", mYUVTexture[1]);
                    }

                    // Both scales are set for every format, so the shader always sees the values
                    // from the current message.
                    mColorSpaceConvMat.SetFloat("available_scale_y", mAvailableScale[0]);
                    mColorSpaceConvMat.SetFloat("available_scale_uv", mAvailableScale[1]);
                }

                mRBGATexture = null;
                // Sized to the full video from mVideoSize. CheckUpdate starts converting once both
                // this target and the material exist.
                mRBGATexture = new RenderTexture(mVideoSize[0], mVideoSize[1], 0, RenderTextureFormat.ARGB32);
                mRBGATexture.Create();
                mRBGATexture.name = "FrameCallbackRenderer.RenderTexture";
            }
            else
            {
                // Fields here are width, height and colour tag. The RGBA32 texture becomes visible
                // only after the next frame-rendered message copies it into mTexture.
                if (infos != null && infos.Length == 3)
                {
                    int width = int.Parse(infos[0]);
                    int height = int.Parse(infos[1]);
                    mColorMatTypePrepared = infos[2];

                    mTexturePrepared = new Texture2D(width, height, TextureFormat.RGBA32, false);
                    mTexturePrepared.name = "FrameCallbackRenderer.TexturePrepared";
                    PlayerNotifyTextureReady((int)mPlayerServiceType, mPlayerId, mTexturePrepared.GetNativeTexturePtr());
                }
            }
        }

        private void OnFrameRendered(object msg)
        {
            Log("OnFrameRendered");
            // Commits the prepared tag and texture together, so GetRenderColorMat and
            // GetRenderTexture switch on the same frame, then tells the owner that a new texture
            // is ready.
            mColorMatType = mColorMatTypePrepared;

            mTexture = mTexturePrepared;
            if(mOnTextureUpdated != null)
            {
                mOnTextureUpdated();
            }
        }

        protected string getMessageKey(string messageKey)
        {
            return mMessageKeyPrefix + messageKey;
        }

        protected Shader getShaderI420()
        {
            // Loaded on first use and cached. A failed load stays null and is retried on the next
            // call.
            if (mShaderI420 == null)
            {
                mShaderI420 = Resources.Load(ShaderGPUI420) as Shader;
            }
            return mShaderI420;
        }

        protected Shader getShaderNV12()
        {
            if (mShaderNV12 == null)
            {
                mShaderNV12 = Resources.Load(ShaderGPUNV12) as Shader;
            }
            return mShaderNV12;
        }
    }
}
