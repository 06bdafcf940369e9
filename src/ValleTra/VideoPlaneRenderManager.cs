/*
 * Keeps one video plane handler per RenderPlaneType in a singleton that is created on first
 * access. AddNewPlaneType stores a handler only if the type is not yet taken and the handler's
 * class matches the type. GetVideoPlaneHandler hands out that stored instance.
 * ReturnVideoPlaneHandler resets the handler and detaches it, but leaves it in the map.
 */
using System.Collections.Generic;
using brariVio;
using UnityEngine;

namespace ValleTra
{
    public class VideoPlaneRenderManager
    {
        public enum RenderPlaneType
        {
            Normal2dPlane=0,
            PanoramaPlane = 1,
            _8KPanoramaPlane = 2,
            LanlarioPlane=3,
        }

        private static VideoPlaneRenderManager instance;

        public static VideoPlaneRenderManager Ins
        {
            get
            {
                if (instance == null)
                {
                    instance = new VideoPlaneRenderManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Keyed by the enum's int value, 0 to 3 as declared above.
        /// </summary>
        private Dictionary<int,DordatorVideoPlaneBaseHandler> m_dic = new Dictionary<int, DordatorVideoPlaneBaseHandler>();

        public DordatorVideoPlaneBaseHandler GetVideoPlaneHandler(RenderPlaneType planeType)
        {
            int t = (int)planeType;
            // An unregistered type logs an error and yields null, so callers must handle null
            // until the matching plane has loaded.
            if (m_dic.ContainsKey(t))
            {
                return m_dic[t];
            }
            else
            {
                DordatorLog.LogError("UNITY",$"{YKDebugLogPrefix.s_refactorVideoPreLoad}, GetVideoPlaneHandler() fail.");
            }

            return null;
        }

        public void ReturnVideoPlaneHandler(DordatorVideoPlaneBaseHandler handler)
        {
            if (handler != null)
            {
                handler.Reset(null);
                // worldPositionStays is true, so the plane keeps its world placement after leaving
                // its parent.
                handler.transform.SetParent(null,true);
            }
        }

        public void AddNewPlaneType(RenderPlaneType type, DordatorVideoPlaneBaseHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            int t = (int)type;
            // The first registration wins; a later handler for the same type is dropped without a
            // log.
            if (!m_dic.ContainsKey(t))
            {
                bool legalType = false;
                if (type == RenderPlaneType.LanlarioPlane && handler is LanlarioVideoPlaneHandler)
                {
                    legalType = true;
                }else if (type == RenderPlaneType.PanoramaPlane && handler is PanoramaVideoPlaneHandler)
                {
                    legalType = true;
                }
                else if (type == RenderPlaneType.Normal2dPlane && handler is NormalVideoPlaneHandler)
                {
                    legalType = true;
                }else if (type == RenderPlaneType._8KPanoramaPlane && handler is TileBaseVideoPlaneHandler)
                {
                    legalType = true;
                }

                if (legalType)
                {
                    m_dic.Add(t,handler);
                }
            }
        }
    }
}
