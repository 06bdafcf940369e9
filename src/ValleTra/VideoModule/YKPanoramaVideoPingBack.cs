/*
 * Reports the camera's head rotation to the player library while a panorama video plays.
 * RegisterEvent creates the repeating timer and subscribes to video info changes. On start or
 * resume, the handler sends one report at once and registers the timer for repeats. On stop or
 * pause, it sends a final report and unregisters the timer. ShutDownEvent unregisters and drops
 * the timer and unsubscribes, so RegisterEvent must run again before status messages arrive.
 */
using UnityEngine;
using Eppy;
using brariVio;

namespace ValleTra.VideoModule
{
    public class YKPanoramaVideoPingBack
    {
        private TimerInterval m_TimerInterval;

        public YKPanoramaVideoPingBack()
        {
        }

        public void RegisterEvent()
        {
            if (m_TimerInterval == null)
            {
                // Created once and reused across start/stop cycles until ShutDownEvent nulls it.
                m_TimerInterval = new TimerInterval(HeadPingBack, 500);
            }
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnDORDATORVideoInfoChanged);
        }

        public void ShutDownEvent()
        {
            if (m_TimerInterval != null)
            {
                VRServiceManager.GetTimerService().UnregisterTimer(m_TimerInterval);
                m_TimerInterval = null;
            }
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnDORDATORVideoInfoChanged);
        }

        private void HeadPingBack()
        {
            Quaternion q = ScriptManager.GetInstance().CameraController.GetCameraRotation();
            Vector3 euler = q.eulerAngles;
            // The Euler angles go out with four decimals, followed by a constant 0 fourth field. A
            // rotation of (10, 90, 0) gives "10.0000,90.0000,0.0000,0.0000".
            string rotationString = string.Format("{0:F4},{1:F4},{2:F4},{3:F4}", euler.x, euler.y, euler.z, 0.0f);
            LibDordatorPlayer.PlayerSetHeadRotationForPingback(0, rotationString);
        }

        private void OnDORDATORVideoInfoChanged(object obj)
        {
            // Status changes are ignored unless the current page is a panorama.
            if (!ValleTra.YKUI.ViewUtil.PageData.IsPanorama)
                return;

            EppyTuple<VideoInfoStatus, object> paramTuple = obj as EppyTuple<VideoInfoStatus, object>;
            if (paramTuple.Item1 == VideoInfoStatus.Start || paramTuple.Item1 == VideoInfoStatus.Resume)
            {
                DordatorLog.LogDebug(DebugPrefix.s_videoMoudle, "OnDORDATORVideoInfoChanged status=" + paramTuple.Item1);
                // Sends one report immediately; the timer then repeats it.
                HeadPingBack();
                VRServiceManager.GetTimerService().RegisterTimer(m_TimerInterval);
            }
            else if (paramTuple.Item1 == VideoInfoStatus.Stop || paramTuple.Item1 == VideoInfoStatus.Pause)
            {
                DordatorLog.LogDebug(DebugPrefix.s_videoMoudle, "OnDORDATORVideoInfoChanged status=" + paramTuple.Item1);
                // Records the rotation at the moment of stopping before the timer is removed.
                HeadPingBack();
                VRServiceManager.GetTimerService().UnregisterTimer(m_TimerInterval);
            }
        }
    }

}
