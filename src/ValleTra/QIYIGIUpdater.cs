/*
 * Feeds the video render texture into a theater screen's material and switches that material
 * between a lit and an unlit look. Video-player messages deliver the texture and the UV settings.
 * LightOn and LightOff are called from outside, and DoUpdate pushes material changes into realtime
 * GI.
 */
namespace ValleTra
{
    using System;
    using UnityEngine;
    using brariVio;
    //影院&3D小电影&影效
    public class QIYIGIUpdater : MonoBehaviour
    {
        public Renderer m_targetRender;

        public Material m_material;
        public Texture m_renderTexture;

        public float m_lightOnEmission = 3.5f;
        public float m_lightOffEmission = 2f;

        /// <summary>
        /// -1 marks the property id as not yet resolved, and Awake fills it in.
        /// </summary>
        private int m_emissionId = -1;

        void Start()
        {
            m_targetRender = GetComponent<Renderer>();
            // Renderer.material gives this renderer its own material instance, so texture and
            // emission changes do not reach other renderers sharing the asset. Any inspector
            // values in both fields are overwritten here.
            m_material = m_targetRender.material;
        }

        void Awake()
        {
            m_emissionId = Shader.PropertyToID("_Emission");
        }

        void OnEnable()
        {
            DordatorLog.LogInfo("UNITY", "## QIYIGIUpdater SetMaterialTexture() called.  OnEnable");
            // Removing before adding keeps one registration per message, because OnDisable leaves
            // the receivers in place; they are removed only in OnDestroy.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(VideoPlayerMessageKeys.video_updateRenderTexture, SetMaterialTexture);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(VideoPlayerMessageKeys.video_updateMaterialSettings, SetMaterialSettings);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(VideoPlayerMessageKeys.video_updateRenderTexture, SetMaterialTexture);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(VideoPlayerMessageKeys.video_updateMaterialSettings, SetMaterialSettings);
        }

        void OnDisable()
        {
            DordatorLog.LogInfo("UNITY", "## QIYIGIUpdater SetMaterialTexture() called.  OnDisable");
        }

        void OnDestroy()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(VideoPlayerMessageKeys.video_updateRenderTexture, SetMaterialTexture);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(VideoPlayerMessageKeys.video_updateMaterialSettings, SetMaterialSettings);
        }

        private void SetMaterialTexture(System.Object data)
        {
            if (m_material != null)
            {
                Texture newTexture = data as Texture;
                if (newTexture != null)
                {
                    // The texture is kept in m_renderTexture so LightOff can restore it after
                    // LightOn clears it. Emission drops to the light-off level.
                    m_material.mainTexture = newTexture;
                    m_renderTexture = newTexture;
                    SetEmission(m_lightOffEmission);
                }
            }
            DordatorLog.LogInfo("UNITY", "## QIYIGIUpdater SetMaterialTexture() called.");
        }

        private void SetMaterialSettings(System.Object data)
        {
            if (m_material != null && data is Vector4)
            {
                // x and y become the UV offset and z and w the scale. For example, (0, 0.5, 1,
                // 0.5) samples the full width and v from 0.5 to 1. Data that is not a Vector4 is
                // ignored.
                Vector4 settings = (Vector4)data;
                m_material.mainTextureOffset = new Vector2(settings.x, settings.y);
                m_material.mainTextureScale = new Vector2(settings.z, settings.w);
            }

            DordatorLog.LogInfo("UNITY", "## QIYIGIUpdater SetMaterialSettings() called.");
        }

        public void DoUpdate()
        {
            if (m_targetRender != null)
            {
                m_targetRender.UpdateGIMaterials();
            }
        }

        public void LightOn()
        {
            // Removes the video texture and raises emission (3.5 by default). m_material must
            // already have been set by Start.
            m_material.mainTexture = null;
            SetEmission(m_lightOnEmission);
            DoUpdate();
        }

        public void LightOff()
        {
            m_material.mainTexture = m_renderTexture;
            SetEmission(m_lightOffEmission);
            DoUpdate();
        }

        private void SetEmission(float newValue)
        {
            // Uses the cached id when it has been resolved, otherwise sets the property by name.
            if (m_emissionId != -1)
            {
                m_material.SetFloat(m_emissionId, newValue);
            }
            else
            {
                m_material.SetFloat("_Emission", newValue);
            }
        }
    }
}
