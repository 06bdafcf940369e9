/*
 * Tracks named countdowns for the phone binding form. A static registry maps a save name to the
 * `Time.realtimeSinceStartup` value at which its countdown began, so a countdown keeps its start
 * time no matter which component instance reads it. `CommonCountdown` reads or creates that start
 * time in `StartCountdown` and registers the `TimerInterval` built in `OnEnable`. On each tick it
 * either reports the seconds left through `UpdateAction` or, once the wait has passed, removes the
 * entry, calls `EndAction` and unregisters itself. `OnEnable` has to run before `StartCountdown`,
 * because that is where the interval is created.
 */
using ValleTra.GALDELOR;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public interface ICommonCountdown
{
    void UpdateAction(object param);
    void EndAction(object param);
}

public static class CountdownTimeManner
{
    /// <summary>
    /// Holds one entry per countdown name. The value is the realtime timestamp at which that
    /// countdown started, and an entry exists only while that countdown is running.
    /// </summary>
    private static readonly Dictionary<string, float> s_CountdownTimes = new Dictionary<string, float>();

    /// <summary>
    /// Add
    /// </summary>
    public static void AddCountTime(string name, float baseTime)
    {
        // A duplicate name keeps its first start time, so a second add cannot restart a countdown
        // that is already running.
        if (s_CountdownTimes.ContainsKey(name))
            return;

        s_CountdownTimes.Add(name, baseTime);
    }

    /// <summary>
    /// Returns the same dictionary object the class uses, so any change a caller makes affects
    /// every countdown.
    /// </summary>
    public static Dictionary<string, float> GetRaycasters()
    {
        return s_CountdownTimes;
    }

    public static bool CheckCountTime(string name)
    {
        if (s_CountdownTimes.ContainsKey(name))
        {
            return true;
        }
        return false;
    }

    public static void RemoveCountTime(string name)
    {
        if (!s_CountdownTimes.ContainsKey(name))
            return;

        s_CountdownTimes.Remove(name);
    }

    /// <summary>
    /// Creates the entry on first use. A missing name is stamped with the current realtime and that
    /// stamp is returned; a name already present returns its original start.
    /// </summary>
    public static float GetCountTime(string name)
    {
        if ( !s_CountdownTimes.ContainsKey(name))
        {
            float baseTime = Time.realtimeSinceStartup;
            AddCountTime(name, baseTime);
            return baseTime;
        }
        return s_CountdownTimes[name];
    }
}

namespace ValleTra.GALDELOR
{
    public class CommonCountdown : MonoBehaviour
    {
        [SerializeField()]
        string m_SaveName;

        ValleTra.YKUI.ICommonCountdown m_ICommonCountdown;

        protected TimerInterval m_TimerInterval;
        [SerializeField()]
        float m_WaitSeconds = 60;
        [SerializeField()]
        int m_CallSeconds = 200;
        float m_LastCountdown;

        void UpdateCounter()
        {
            // Elapsed time is cut to whole seconds. With a start of 10.0, a wait of 60 and a
            // current time of 70.9, this gives 60, which is not greater than 60, so UpdateAction
            // gets 0. At 71.0 it gives 61 and the countdown ends.
            int machineSec = (int)(Time.realtimeSinceStartup - m_LastCountdown);

            if (machineSec > m_WaitSeconds)
            {
                // The entry is removed before EndAction runs, so any check of the name inside the
                // callback already sees the countdown as finished.
                CountdownTimeManner.RemoveCountTime(m_SaveName);
                if (m_ICommonCountdown != null)
                {
                    m_ICommonCountdown.EndAction(m_WaitSeconds);
                }

                VRServiceManager.GetTimerService().UnregisterTimer(m_TimerInterval);
            }
            else
            {
                if (m_ICommonCountdown != null)
                {
                    // Passes the remaining whole seconds. For example, 60 minus 15 elapsed gives
                    // 45.
                    m_ICommonCountdown.UpdateAction((int)(m_WaitSeconds - machineSec));
                }
            }
        }

        /// <summary>
        /// If the save name is still registered from an earlier start, the countdown resumes from
        /// that old timestamp rather than from now. This call also registers the name if it is
        /// absent.
        /// </summary>
        public void StartCountdown(ValleTra.YKUI.ICommonCountdown tempICommonCountdown)
        {
            m_ICommonCountdown = tempICommonCountdown;

            m_LastCountdown = CountdownTimeManner.GetCountTime(m_SaveName);

            VRServiceManager.GetTimerService().RegisterTimer(m_TimerInterval);
        }

        /// <summary>
        /// Unregisters the timer, drops the registry entry and fires EndAction even when no
        /// countdown was running.
        /// </summary>
        public void EndCountdown()
        {
            VRServiceManager.GetTimerService().UnregisterTimer(m_TimerInterval);

            CountdownTimeManner.RemoveCountTime(m_SaveName);

            if (m_ICommonCountdown != null)
            {
                m_ICommonCountdown.EndAction(m_WaitSeconds);
            }
        }

        /// <summary>
        /// True while the save name is in the registry, which covers the time from StartCountdown
        /// until the countdown ends or is stopped.
        /// </summary>
        public bool TaskStatus
        {
            get
            {
                if (CountdownTimeManner.CheckCountTime(m_SaveName))
                {
                    return true;
                }
                return false;
            }
        }

        protected string SaveName
        {
            get { return m_SaveName; }
        }

        void OnEnable()
        {
            // The interval is rebuilt on every enable. m_CallSeconds is handed to TimerInterval as
            // its period, and UpdateCounter is the tick callback.
            m_TimerInterval = new TimerInterval(UpdateCounter, m_CallSeconds);
        }

        protected virtual void OnDisable()
        {
            // Disabling the component ends the countdown and clears its registry entry, so it does
            // not carry over to a later enable.
            EndCountdown();
        }

        protected virtual void OnDestroy()
        {
            EndCountdown();
            // Cleared after EndCountdown, because EndCountdown still needs the interval in order
            // to unregister it.
            m_TimerInterval = null;
        }
    }
}
