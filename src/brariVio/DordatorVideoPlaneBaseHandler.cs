/*
 * Base video plane handler that, on Awake, caches the transforms, game objects and materials of
 * the left and right renderers and the plane root, and exposes them through virtual getters. Awake
 * runs OnAwake, which runs OnInitPlaneTransforms, which ends with InitVideoMaterials, so a
 * subclass can extend any step by overriding it and calling base. Show and Hide switch the plane
 * root through SetActiveUseChangeLayer. Most player callbacks are empty virtual hooks for
 * subclasses.
 */
using System.Collections.Generic;
using UnityEngine;
using ValleTra;
using ValleTra.YKUI;

namespace brariVio
{
    public class DordatorVideoPlaneBaseHandler : UnityEngine.MonoBehaviour, IVideoPlaneHandler
    {
        public GameObject m_planeRoot;

        public Renderer m_leftRenderer;
        public Renderer m_rightRenderer;

        /// <summary>
        /// Filled from Renderer.material, which in Unity gives each renderer its own material
        /// instance, so edits here don't touch the shared asset.
        /// </summary>
        protected Material m_leftVideoPlaneMaterial;
        protected Material m_rightVideoPlaneMaterial;

        protected Transform m_leftRenderTrs;
        protected GameObject m_leftRenderGameObject;

        protected Transform m_rightRenderTrs;
        protected GameObject m_rightRenderGameObject;

        protected Transform m_planeRootTrs;
        /// <summary>
        /// Holds the left material, then the right one, including nulls for unassigned renderers.
        /// GetVideoMaterials hands out this same list.
        /// </summary>
        protected List<Material> m_Materials = new List<Material>();

        protected IVideoPlaneDataProvider mVideoPlaneCallback;

        /// <summary>
        /// Awake itself is not virtual; subclasses hook into initialization through OnAwake.
        /// </summary>
        void Awake()
        {
            OnAwake();
        }

        public virtual void RefreshVideoPlane()
        {
        }

        public virtual void UpdateRenderPlaneLayer(bool show)
        {
        }

        public virtual void OnFrameAvailableUpdate(object param)
        {
        }

        public void SetPlaneDataProvider(IVideoPlaneDataProvider callBack)
        {
            mVideoPlaneCallback = callBack;
            // The provider is stored even when it is null; a null only produces an error log.
            if (mVideoPlaneCallback == null)
            {
                DordatorLog.LogError("UNITY", string.Format("{0}, SetPlaneDataCallBack IVideoPlaneDataProvider is null", DebugPrefix.s_videoPlaneHandler));
            }
        }

        protected virtual void OnAwake()
        {
            OnInitPlaneTransforms();
        }

        protected virtual void OnInitPlaneTransforms()
        {
            // Every cached field is null when its source is unassigned, so code that uses these
            // fields must check for null.
            m_leftRenderTrs = m_leftRenderer != null ? m_leftRenderer.transform : null;
            m_rightRenderTrs = m_rightRenderer != null ? m_rightRenderer.transform : null;
            m_leftRenderGameObject = m_leftRenderTrs != null ? m_leftRenderTrs.gameObject : null;
            m_rightRenderGameObject = m_rightRenderTrs != null ? m_rightRenderTrs.gameObject : null;

            m_leftVideoPlaneMaterial = m_leftRenderer != null ? m_leftRenderer.material : null;
            m_rightVideoPlaneMaterial = m_rightRenderer != null ? m_rightRenderer.material : null;

            m_planeRootTrs = m_planeRoot != null ? m_planeRoot.transform : null;
            // Runs last because it reads the material fields set just above.
            InitVideoMaterials();
        }


        public virtual void InitVideoMaterials()
        {
            // Appends without clearing, so each extra call adds another left/right pair.
            m_Materials.Add(m_leftVideoPlaneMaterial);
            m_Materials.Add(m_rightVideoPlaneMaterial);
        }

        public virtual void InitVideoPlaneHandler()
        {
        }

        public virtual void Show(object data)
        {
            // An inactive root is first activated, then put through the layer-based switch, and
            // then the subclass sets the render layers.
            if (m_planeRoot != null && m_planeRoot.activeSelf == false)
            {
                m_planeRoot.SetActive(true);
            }

            m_planeRoot.SetActiveUseChangeLayer(true);
            UpdateRenderPlaneLayer(true);
        }

        public virtual void Hide(object data)
        {
            if (m_planeRoot != null)
            {
                m_planeRoot.SetActiveUseChangeLayer(false);
            }
        }

        public virtual void ShutDown()
        {
            m_planeRoot.SetActiveUseChangeLayer(false);
        }

        /// <summary>
        /// The base reset only logs. NormalVideoPlaneHandler overrides it to blank its textures and
        /// re-place its watermarks.
        /// </summary>
        public virtual void Reset(object data)
        {
            DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler, "Reset()");
        }

        public virtual List<Material> GetVideoMaterials()
        {
            return m_Materials;
        }

        public virtual Material GetLeftVideoPlaneMaterial()
        {
            return m_leftVideoPlaneMaterial;
        }

        public virtual Material GetRightVideoPlaneMaterial()
        {
            return m_rightVideoPlaneMaterial;
        }

        public virtual Transform GetLeftPlaneTransform()
        {
            return m_leftRenderTrs;
        }

        public virtual Transform GetRightPlaneTransform()
        {
            return m_rightRenderTrs;
        }

        /// <summary>
        /// 当视频尺寸变化
        /// </summary>
        /// <param name="video3DType">不一定跟vip服务器给的类型一样，会根据接口数据播放器初始化后重新计算</param>
        /// <param name="width">同理，服务器给的宽高如果跟视频本身尺寸不一样，视频播放内核会以服务器给的数值自动伸缩视频</param>
        /// <param name="height">真实尺寸需要双方提供才能算</param>
        /// <param name="renderType">Render的类型</param>
        public virtual void OnVideoSizeChanged(int width, int height, Video3DType video3DType, VideoRenderType renderType)
        {
        }

        /// <summary>
        /// Empty here; NormalVideoPlaneHandler uses it to halve one video dimension for spliced 3D.
        /// </summary>
        public virtual void OnStarted(Video3DType video3DType, VideoRenderType renderType, int spliceType)
        {
        }

        public virtual void OnPrepared()
        {
        }
    }
}
