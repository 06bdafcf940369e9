/*
 * Controls which theater model is visible and forwards light and frame events to the GI updater.
 * Handlers registered in OnEnable and removed in OnDisable route show, hide, view-lock and
 * view-unlock messages to ShowTheater, and light-on and light-off messages to the QIYIGIUpdater.
 * m_isSimpletheater selects whether the simple render or the full theater root is toggled, and the
 * GI calls run only when it is false.
 */
namespace ValleTra
{
using UnityEngine;

public class TheaterManager : MonoBehaviour
{
    public GameObject m_theaterRenderRoot;
    [SerializeField]
    private GameObject m_simpletheaterRender;
    public QIYIGIUpdater m_GIUpdater;
    /// <summary>
    /// Holds the most recently awakened instance. Ins stays null until one has run Awake.
    /// </summary>
    private static TheaterManager mIns;

    public static TheaterManager Ins
    {
        get
        {
            return mIns;
        }
    }

    private bool m_isSimpletheater;

    private void Awake()
    {
        mIns = this;
        m_isSimpletheater = true;
        // Both models start inactive, so nothing is visible until a show or view-unlock message
        // arrives.
        m_theaterRenderRoot.SetActive(false);
        m_simpletheaterRender.SetActive(false);
    }

    private void OnEnable()
    {
        VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.LightOn, OnLightOn);
        VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.LightOff, OnLightOff);
        VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ShowTheater, OnShowTheater);
        VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.HideTheater, OnHideTheater);
        VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ViewLock, OnVideoViewLock);
        VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ViewUnLock, OnVideoViewUnLock);
    }

    private void OnDisable()
    {
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.LightOn, OnLightOn);
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.LightOff, OnLightOff);
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ShowTheater, OnShowTheater);
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.HideTheater, OnHideTheater);
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ViewLock, OnVideoViewLock);
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ViewUnLock, OnVideoViewUnLock);
    }

    private void OnVideoViewLock(System.Object obj)
    {
        DordatorLog.LogDebug("UNITY", "## Theater Manager Video View lock message ##");
        // Locking the video view hides the theater and unlocking shows it again, just as the hide
        // and show messages do.
        ShowTheater(false);
    }

    private void OnVideoViewUnLock(System.Object obj)
    {
        DordatorLog.LogDebug("UNITY", "## Theater Manager Video View Unlock message ##");
        ShowTheater(true);
    }

    private void OnLightOn(System.Object obj)
    {
        // Light changes are ignored in simple mode or when no updater is assigned.
        if (m_GIUpdater != null && !m_isSimpletheater)
        {
            m_GIUpdater.LightOn();
        }
    }

    public void OnFrameUpdate()
    {
        // Public hook for refreshing GI materials. It does nothing in simple mode or without an
        // updater.
        if (m_GIUpdater != null && !m_isSimpletheater)
        {
            m_GIUpdater.DoUpdate();
        }
    }

    private void OnLightOff(System.Object obj)
    {
        if (m_GIUpdater != null && !m_isSimpletheater)
        {
            m_GIUpdater.LightOff();
        }
    }

    private void OnShowTheater(System.Object obj)
    {
        ShowTheater(true);
    }

    private void OnHideTheater(System.Object obj)
    {
        ShowTheater(false);
    }

    private void ShowTheater(bool show)
    {
        // Each call toggles only one model, chosen by m_isSimpletheater, and calls SetActive only
        // when the active state actually changes.
        if (m_isSimpletheater)
        {
            if (m_simpletheaterRender != null && m_simpletheaterRender.activeSelf != show)
            {
                DordatorLog.LogInfo("UNITY", string.Format("ShowSimpleTheater={0}", show));
                m_simpletheaterRender.SetActive(show);
            }
        }
        else if (m_theaterRenderRoot != null && m_theaterRenderRoot.activeSelf != show)
        {
            DordatorLog.LogInfo("UNITY", string.Format("ShowNormalTheater={0}", show));
            m_theaterRenderRoot.SetActive(show);
        }
    }
}
}
