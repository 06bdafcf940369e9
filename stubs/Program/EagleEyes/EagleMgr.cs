// Stand-in for the voice-recognition SDK's manager (Assets.eagleeyes.EagleMgr): no microphone here, so a listen starts and ends with no voice heard; its listener interface is the program's src/Assets/eagleeyes/EagleListener.cs.
using System.Collections.Generic;

namespace Assets.eagleeyes
{
    internal class EagleMgr
    {
        // Status codes in bits 28-31 of OnCmd, as the listeners decode them.
        const int StatusNoVoice = 0x20000000;
        const int StatusListenStart = 0x40000000;
        const int StatusListenEnd = 0x50000000;

        static EagleMgr s_instance;
        readonly List<EagleListener> m_listeners = new List<EagleListener>();
        bool m_listening;

        public static EagleMgr getInstance()
        {
            return s_instance ?? (s_instance = new EagleMgr());
        }

        public void addListener(EagleListener listener)
        {
            if (!m_listeners.Contains(listener))
                m_listeners.Add(listener);
        }

        public void ListenVoice()
        {
            Start();
        }

        public void ListenCycle()
        {
            Start();
        }

        /// <summary>Ends listening now: with nothing heard the result is "no voice".</summary>
        public void ResultInstant()
        {
            if (!m_listening)
                return;
            Send(StatusNoVoice);
            QuitListen();
        }

        public void QuitListen()
        {
            if (!m_listening)
                return;
            m_listening = false;
            Send(StatusListenEnd);
        }

        /// <summary>Settings such as the time-out; nothing is recorded here, so there is nothing to time out.</summary>
        public void control(int control)
        {
        }

        public void release()
        {
            QuitListen();
            m_listeners.Clear();
        }

        void Start()
        {
            if (m_listening)
                return;
            m_listening = true;
            Send(StatusListenStart);
        }

        void Send(int cmd)
        {
            foreach (EagleListener listener in m_listeners.ToArray())
                listener.OnCmd(cmd);
        }
    }
}
