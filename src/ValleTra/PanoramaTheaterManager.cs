/*
 * Shows and hides a panorama theater mesh in response to message-service events. Awake activates
 * the render root but disables its MeshRenderer, so the theater starts invisible and is then
 * toggled through the renderer alone. Handlers are registered in OnEnable and removed in
 * OnDisable, so a disabled component receives no messages. The light-on and light-off handlers do
 * nothing.
 */
namespace ValleTra
{
    using UnityEngine;
    public class PanoramaTheaterManager : MonoBehaviour
    {
        public GameObject m_theaterRenderRoot;
        private MeshRenderer m_meshRender;
        private void Awake()
        {
            if (m_theaterRenderRoot != null)
            {
                m_theaterRenderRoot.SetActive(true);
                // Expects the root to carry a MeshRenderer. When the root is unset, m_meshRender
                // stays null and ShowTheater does nothing.
                m_meshRender = m_theaterRenderRoot.GetComponent<MeshRenderer>();
                m_meshRender.enabled = false;
            }
        }

        private void OnEnable()
        {
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.LightOn, OnLightOn);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.LightOff, OnLightOff);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ShowTheater, OnShowTheater);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.HideTheater, OnHideTheater);
        }

        private void OnDisable()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.LightOn, OnLightOn);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.LightOff, OnLightOff);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ShowTheater, OnShowTheater);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.HideTheater, OnHideTheater);
        }

        private void OnLightOn(System.Object param)
        {
        }

        private void OnLightOff(System.Object param)
        {
        }

        private void OnShowTheater(System.Object param)
        {
            DordatorLog.LogInfo("PanoramaTheaterManager", "ShowTheater");
            ShowTheater(true);
        }

        private void OnHideTheater(System.Object param)
        {
            DordatorLog.LogInfo("PanoramaTheaterManager", "HideTheater");
            ShowTheater(false);
        }

        private void ShowTheater(bool show)
        {
            // Writes the renderer only when the requested state differs from the current one.
            if (m_meshRender != null && m_meshRender.enabled != show)
            {
                m_meshRender.enabled = show;
            }
        }
    }
}
