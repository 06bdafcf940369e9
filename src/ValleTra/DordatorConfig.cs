using UnityEngine;

namespace ValleTra
{
    /// <summary>
    /// Reads the JSON text asset "DordatorConfig" from Resources and sets the release mode from
    /// rmode.
    /// </summary>
    public class DordatorConfig
    {
        private static string m_ConfigName = "DordatorConfig";

        [System.Serializable]
        public class ConfigData
        {
            public string rmode;
        }

        public static void Init()
        {
            TextAsset ta = Resources.Load<TextAsset>(m_ConfigName);
            if (ta != null)
            {
                ConfigData cd = JsonUtility.FromJson<ConfigData>(ta.text);

                Debug.Log(string.Format("cd.rmode = ({0})", cd.rmode));
                // Only these three codes change the mode; any other value leaves it as it was.
                // They match DORDATORReleaseMode.m_filePaths in order.
                if (cd.rmode.Equals("qyr"))
                {
                    DORDATORReleaseMode.Ins.SetMode(ReleaseMode.Release);
                }
                else if (cd.rmode.Equals("qydd"))
                {
                    DORDATORReleaseMode.Ins.SetMode(ReleaseMode.Debug);
                }
                else if (cd.rmode.Equals("qyppd"))
                {
                    DORDATORReleaseMode.Ins.SetMode(ReleaseMode.PerformaceDebug);
                }
            }
            else
            {
                // A missing asset is only logged, and the mode stays unchanged.
                Debug.LogError(string.Format("DordatorConfig is null ({0})", ta));
            }
        }
    }
}
