/*
 * Abstract contract for a video renderer. It covers setup and teardown, playback lifecycle
 * callbacks, the output texture, color matrix and surface pointer, render size and frame skipping.
 * Only logging is implemented here.
 */
using UnityEngine;
using ValleTra;
using System;

namespace brariVio
{
    /// <summary>
    /// 一个最基础Render播放器类
    /// </summary>
    public abstract class VideoRenderer
    {
        protected abstract string LogTag();

        #region 抽象部分
        public abstract bool Initialize(Action<bool> onInitializeCallback);
        public abstract void Uninitialize();
        public abstract RenderType GetRenderType();
        public abstract void Reset();
        public abstract void OnStarted();
        public abstract void OnReleased();
        public abstract void ShutDownVideoRender();
        public abstract void CheckUpdate();
        public abstract Texture GetRenderTexture();
        public abstract Matrix4x4 GetRenderColorMat();
        public abstract IntPtr GetSurface();
        public abstract void UpdateRenderSize(int width, int height);
        public abstract void SetSkipFrameCount(int skipFrameCount);
        public abstract void OnPrepared(object msg, PlayerService.PlayerServiceType playerServer, int playerId);

        /// <summary>
        /// Optional hook; subclasses that ignore user data need not override it.
        /// </summary>
        public virtual void OnGotCommonUserData(string data) { }
        #endregion

        /// <summary>
        /// Prefixes each message with the subclass's LogTag and logs it under the video render
        /// category.
        /// </summary>
        protected void Log(string msg)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoRender, LogTag() + " : " + msg);
        }
    }
}
