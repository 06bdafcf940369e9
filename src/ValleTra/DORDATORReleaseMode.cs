/*
 * Holds the build's release mode in one lazily created instance reached through Ins. SetMode logs
 * and stores the mode, and IsRelease reports whether it is Release or PerformaceDebug.
 */
using UnityEngine;

namespace ValleTra
{
    public class DORDATORReleaseMode
    {
        /// <summary>
        /// The codes DordatorConfig maps to Release, Debug and PerformaceDebug, in that order.
        /// </summary>
        public static string[] m_filePaths = new string[] { "qyr", "qydd", "qyppd" };

        /// <summary>
        /// Until SetMode runs, this holds the ReleaseMode value numbered 0.
        /// </summary>
        private ReleaseMode m_releaseMode;

        private static DORDATORReleaseMode instance = null;
        public static DORDATORReleaseMode Ins
        {
            get
            {
                // The instance is created on the first access to Ins.
                if (instance == null)
                {
                    instance = new DORDATORReleaseMode();
                }
                return instance;
            }
        }

        public ReleaseMode GetMode
        {
            get { return m_releaseMode; }
        }

        /// <summary>
        /// Each call replaces the mode, and nothing stops later changes.
        /// </summary>
        public void SetMode(ReleaseMode mode)
        {
            DordatorLog.LogInfo("DORDATORReleaseMode", "SetMode:" + mode);
            m_releaseMode = mode;
        }

        public bool IsRelease
        {
            // Release模式 或 PerformaceDebug 模式打出来的包禁用掉Debuger
            get
            {
                return (GetMode == ReleaseMode.Release || GetMode == ReleaseMode.PerformaceDebug);
            }
        }
    }
}
