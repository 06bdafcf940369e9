/*
 * A lazily created singleton that keeps one YKTimeDebuger per YKTimeDebugType, keyed by the enum's
 * int value. The static StartTimer and EndTimer route through Instance. Starting a type that is
 * already running restarts the same timer object, so overlapping measurements of one type share a
 * single start time. Ending a type that was never started does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ValleTra
{
    public class YKTimeDebugerManager
    {
        private static YKTimeDebugerManager m_instance;

        /// <summary>
        /// Starts true. Only SetFirstPlayVideoFlag changes it, and nothing here sets it back.
        /// </summary>
        private bool m_isFirstPlayVideo = true;

        private Dictionary<int, YKTimeDebuger> m_currentTimer = new Dictionary<int, YKTimeDebuger>();

        public YKTimeDebugerManager()
        {
        }

        public bool FirstPlayVideo
        {
            get
            {
                return m_isFirstPlayVideo;
            }
        }

        public void SetFirstPlayVideoFlag()
        {
            m_isFirstPlayVideo = false;
        }

        public static YKTimeDebugerManager Instance
        {
            get
            {
                // Created on first access, so no setup call is needed before StartTimer or
                // EndTimer.
                if (m_instance == null)
                {
                    m_instance = new YKTimeDebugerManager();
                }
                return m_instance;
            }
        }


        private void StartYKTimer(YKTimeDebugType type)
        {
            if (m_currentTimer.ContainsKey((int)type) == false)
            {
                YKTimeDebuger newTimer = new YKTimeDebuger(type);
                if (newTimer != null)
                {
                    m_currentTimer[(int)type] = newTimer;
                }
            }
            // Always true after the block above, so both a new timer and an existing one are
            // restarted.
            if (m_currentTimer.ContainsKey((int)type) == true)
            {
                m_currentTimer[(int)type].StartRecord();
            }
        }

        private void EndYKTimer(YKTimeDebugType type,string str)
        {
            // A type with no timer is silently ignored, including its str argument.
            if (m_currentTimer.ContainsKey((int)type) == true)
            {
                m_currentTimer[(int)type].EndRecord(str);
            }
        }

        public static void StartTimer(YKTimeDebugType type)
        {
            Instance.StartYKTimer(type);
        }

        /// <summary>
        /// str defaults to empty. It shows in the log only for PlayVideoTotal.
        /// </summary>
        public static void EndTimer(YKTimeDebugType type,string str = "")
        {
            Instance.EndYKTimer(type,str);
        }
    }

}
