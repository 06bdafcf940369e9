/*
 * Takes single-string payloads from the native side and turns them into C# events, splitting
 * "device|value" payloads on the first '|' where the message carries a device field. Each handler
 * checks for subscribers before raising, so a message that arrives with no listener is dropped.
 * Start caches the ScriptManager singleton, and PluginMessage2ReleaseCinemaRes ends the app
 * through Util.AppQuit.
 */
using System;
using UnityEngine;

namespace ValleTra
{
    public class NativeMessageManager : MonoBehaviour
    {
        public class FromNativeParam
        {
            /// <summary>
            /// SelectFilm is 0, so Cinema and NativeClosedMessage are 1 and 2.
            /// </summary>
            public enum BizType
            {
                SelectFilm = 0,
                Cinema,
                NativeClosedMessage
            };

            public string BizId = String.Empty;
            public string BizParam = String.Empty;
        };

        /// <summary>
        /// NONE is also the result for any status text that ParseBTStatus does not recognise.
        /// </summary>
        public enum BTStatus
        {
            NONE,
            Unknown,
            Disconnected,
            Connected,
        };

        private ScriptManager mScriptMgr;
        private string mControllerDeviceName = string.Empty;

        void Start()
        {
            DordatorLog.LogInfo("UNITY", "NativeMessageManager is started");
            mScriptMgr = ScriptManager.GetInstance();
        }

        private void CurrentControllerDeviceName(string deviceName)
        {
            mControllerDeviceName = deviceName;
        }

        public event Action<string, BTStatus> OnBluetoothStatusChanged;

        public event Action<string> OnBluetoothKeyIOS;
        public event Action<string, string> OnBluetoothKeyAndroid;
        public event Action<string> OnBluetoothConnectedDevice;


        /// <summary>
        /// Expects "device|status": for example, "pad|Connected" raises ("pad", Connected). Only
        /// the first two fields are used, and an empty or whitespace status raises nothing. Each
        /// payload, even one that is then ignored, is first logged at error level.
        /// </summary>
        private void MessageBluetoothStatus(string value)
        {
            DordatorLog.LogError("UNITY", value);

            if (value == null || !value.Contains("|"))
            {
                return;
            }

            string deviceType = value.Split(new char[] { '|' })[0];
            string btStatus = value.Split(new char[] { '|' })[1];

            if (OnBluetoothStatusChanged != null)
            {
                if (btStatus.Trim() == string.Empty)
                {
                    return;
                }
                OnBluetoothStatusChanged(deviceType, ParseBTStatus(btStatus));
            }
        }

        private void MessageBluetoothKeysIOS(string key)
        {
            string keyCode = key;
            if (OnBluetoothKeyIOS != null)
            {
                OnBluetoothKeyIOS(keyCode);
            }
        }

        private void MessageBluetoothKeysAndroid(string value)
        {
            if (value == null || !value.Contains("|"))
            {
                return;
            }
            // Uses the same "name|code" layout as the status message. A payload that starts with
            // '|' passes an empty device name.
            string deviceName = value.Split(new char[] { '|' })[0];
            string keyCode = value.Split(new char[] { '|' })[1];
            if (OnBluetoothKeyAndroid != null)
            {
                OnBluetoothKeyAndroid(deviceName, keyCode);
            }
        }

        private void MessageBluetoothConnectedDeviceAndroid(string value)
        {
            if (OnBluetoothConnectedDevice != null)
            {
                OnBluetoothConnectedDevice(value);
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive on untrimmed text, so " Connected" or "connected"
        /// yields NONE.
        /// </summary>
        private BTStatus ParseBTStatus(string status)
        {
            if (status.Equals("Unknown"))
            {
                return BTStatus.Unknown;
            }

            if (status.Equals("Disconnected"))
            {
                return BTStatus.Disconnected;
            }

            if (status.Equals("Connected"))
            {
                return BTStatus.Connected;
            }

            return BTStatus.NONE;
        }

        public event Action OpenSettingPanelEvent;

        /// <summary>
        /// The message content is never read; only a fixed log line is written.
        /// </summary>
        public void PluginMessage(string message)
        {
            DordatorLog.LogInfo("UNITY", "on receive the pluginmessage form native");
        }

        public void PluginMessage2ReleaseCinemaRes()
        {
            Util.AppQuit();
        }
    }
}
