// Stand-in for the speech recognition SDK's Java service (AsrService, which AndroidASRService reaches through the Java bridge): no microphone here, so a session starts, hears nothing, reports the input time-out and ends when its listening window is over.
using System.Threading;
using UnityEngine;

namespace JavaSide
{
    public class AsrService
    {
        // Result types of the callback's onAsrResult, as the program's ASRService.ASRResultType reads them.
        const int ResultListenWave = 3;
        const int ResultState = 4;
        const int ResultInputTimeout = 7;

        static AsrService s_service;

        readonly object m_lock = new object();
        AndroidJavaProxy m_callback;
        int m_overTime;
        int m_inputTimeout;
        Timer m_inputTimer;
        Timer m_endTimer;
        bool m_listening;

        public static void initialize()
        {
            if (s_service == null)
                s_service = new AsrService();
        }

        public static AsrService getAsrService()
        {
            return s_service;
        }

        public void setCallback(AndroidJavaProxy callback)
        {
            m_callback = callback;
        }

        /// <summary>The listening window in ms (0: listens until quit).</summary>
        public void setOverTime(int overTime)
        {
            m_overTime = overTime;
        }

        /// <summary>The time in ms with no speech after which the input time-out is reported (0: none).</summary>
        public void setInputTimeout(int timeout)
        {
            m_inputTimeout = timeout;
        }

        public void setProcessDelay(int delay)
        {
        }

        /// <summary>Starts a session (a running one starts over): the start and the silent volume now, the input time-out and the end later, on a timer thread as the Java side's own.</summary>
        public void listenVoice()
        {
            lock (m_lock)
            {
                Stop();
                m_listening = true;
                Send(ResultState, "开始监听");
                Send(ResultListenWave, "0");
                if (m_inputTimeout > 0)
                    m_inputTimer = After(m_inputTimeout, () => Send(ResultInputTimeout, ""));
                if (m_overTime > 0)
                    m_endTimer = After(m_overTime, End);
            }
        }

        public void quitVoice()
        {
            lock (m_lock)
                Stop();
        }

        /// <summary>Ends the session now: with nothing heard, there is no result, only the end.</summary>
        public void resultInstant()
        {
            End();
        }

        public void release()
        {
            lock (m_lock)
            {
                Stop();
                m_callback = null;
            }
        }

        Timer After(int ms, System.Action action)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                lock (m_lock)
                {
                    if (timer == m_inputTimer || timer == m_endTimer)
                        action();
                }
            }, null, ms, Timeout.Infinite);
            return timer;
        }

        void End()
        {
            lock (m_lock)
            {
                if (!m_listening)
                    return;
                Stop();
                Send(ResultState, "监听结束");
            }
        }

        void Stop()
        {
            m_inputTimer?.Dispose();
            m_endTimer?.Dispose();
            m_inputTimer = m_endTimer = null;
            m_listening = false;
        }

        void Send(int type, string content)
        {
            m_callback?.Invoke("onAsrResult", new object[] { type, content });
        }
    }
}
