/*
 * Bridges Unity to a native media-surface library. It sends render-thread events through
 * GL.IssuePluginEvent, hands out surface ids, and routes the native "surface ready" callback back
 * to the right C# delegate. A caller takes an id from CreateMediaSurfaceId and passes it, with a
 * callback, to QRD_Media_Surface_CreateMediaSurface_AOT. It later receives the video texture id on
 * that callback. The static dictionary, guarded by its own lock, is the state shared between
 * registration and the native callback.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace brariVio
{
    internal class AndroidMediaSurfacePlugin
    {
        /// <summary>
        /// Event codes for the native render thread. IssuePluginEvent shifts each one left by 8
        /// bits, so the code sits above the low byte that carries an optional parameter.
        /// </summary>
        public enum MediaSurfaceEventType
        {
            QRD_Initialize = 10,
            QRD_Shutdown = 11,
            QRD_InitMediaSurface = 12,
            QRD_CheckMediaSurface = 13,
            QRD_UpdateMediaSurface = 14,
        }

        [DllImport("DordatorRenderMediaSurface")]
        public static extern void QRD_Media_Surface_Init();

        [DllImport("DordatorRenderMediaSurface")]
        protected static extern void QRD_Media_Surface_CreateMediaSurface(int mediaSurfaceId,
                                                                          System.Action<int, int> OnMediaSurfaceInited);

        [DllImport("DordatorRenderMediaSurface")]
        public static extern void QRD_Media_Surface_BindRenderTexture(int mediaSurfaceId,
                                                                      System.IntPtr renderTextureId,
                                                                      int renderWidth,
                                                                      int renderHeight,
                                                                      int videoWidth,
                                                                      int videoHeight);

        [DllImport("DordatorRenderMediaSurface")]
        public static extern void QRD_Media_Surface_SetSkipFrame(int mediaSurfaceId, int skipCount);

        [DllImport("DordatorRenderMediaSurface")]
        public static extern void QRD_Media_Surface_SetTransformMatrix(int mediaSurfaceId, float[] transformMatrix);

        [DllImport("DordatorRenderMediaSurface")]
        public static extern System.IntPtr QRD_Media_Surface_GetEGLContext();

        public static void IssuePluginEvent(MediaSurfaceEventType eventType)
        {
            GL.IssuePluginEvent((int)eventType<<8);
        }

        public static void IssuePluginEvent(MediaSurfaceEventType eventType, int param)
        {
            // Packs the event code above an 8-bit parameter. For example, QRD_UpdateMediaSurface
            // (14) with param 3 gives 14*256+3 = 3587. Parameters from 0 to 255 stay apart from
            // the code, and larger values carry into the event bits.
            GL.IssuePluginEvent(((int)eventType<<8) + param);
        }

        /// <summary>
        /// Ids start at 0 and grow by one per call. The lock keeps two threads from receiving the
        /// same id.
        /// </summary>
        private static int sMediaSurfaceIdCounter = 0;
        private static object sLockMediaSurfaceIdCounter = new object();
        public static int CreateMediaSurfaceId()
        {
            lock (sLockMediaSurfaceIdCounter)
            {
                return sMediaSurfaceIdCounter++;
            }
        }

        private static System.Collections.Generic.Dictionary<int, System.Action<int>> sDictInitCallback = new System.Collections.Generic.Dictionary<int, System.Action<int>>();
        private static object sLockDictInitCallback = new object();
        /// <summary>
        /// Stores the callback before calling native code, so a callback that fires at once still
        /// finds it. A second call with the same id replaces the pending callback instead of
        /// throwing, as Add would for a duplicate key.
        /// </summary>
        public static void QRD_Media_Surface_CreateMediaSurface_AOT(int mediaSurfaceId, System.Action<int> OnMediaSurfaceInited)
        {
            lock (sLockDictInitCallback)
            {
                if (sDictInitCallback.ContainsKey(mediaSurfaceId))
                {
                    sDictInitCallback[mediaSurfaceId] = OnMediaSurfaceInited;
                }
                else
                {
                    sDictInitCallback.Add(mediaSurfaceId, OnMediaSurfaceInited);
                }
            }
            // Native code receives the static OnMediaSurfaceInitedAOT rather than the caller's
            // delegate. The per-id dictionary is how the result reaches the right caller.
            QRD_Media_Surface_CreateMediaSurface(mediaSurfaceId, OnMediaSurfaceInitedAOT);
        }
        /// <summary>
        /// MonoPInvokeCallback lets this static method be called from native code under
        /// ahead-of-time compilation. Its delegate type must match the native two-int callback.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System.Action<int, int>))]
        private static void OnMediaSurfaceInitedAOT(int mediaSurfaceId, int videoTextureId)
        {
            System.Action<int> onInited = null;
            // Takes and removes the callback under the lock and invokes it after the lock is
            // released. Each registration therefore fires at most once, and an id with no
            // registered callback is dropped silently.
            lock (sLockDictInitCallback)
            {
                if (sDictInitCallback.ContainsKey(mediaSurfaceId))
                {
                    onInited = sDictInitCallback[mediaSurfaceId];
                    sDictInitCallback.Remove(mediaSurfaceId);
                }
            }
            if (null != onInited)
            {
                onInited(videoTextureId);
            }
        }
    }
}
