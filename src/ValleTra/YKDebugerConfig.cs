/*
 * Loads a text file of debug switches from the app's persistent data folder into a key/value
 * lookup, shared through one lazily created instance. The constructor builds the file path, and
 * Init reads the file. Each non-empty line is split on spaces: the first token is the key, and the
 * second token, if present, is the value. Until Init succeeds, every query answers false or empty.
 * DebugKey lists the key names that callers look up.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValleTra
{
    /// <summary>
    /// Key names to match against the first token of each line. Lookups use the dictionary's
    /// default comparer, so the match is exact and case-sensitive.
    /// </summary>
    public class DebugKey
    {
        public const string DEBUG_Model_Ignore = "debug_modelignore";
        public const string DEBUG_HistoryCtrl_Time = "debug_historyCtrlTime";
        public const string DEBUG_OPEN_SYSTEMINFO = "debug_opensysteminfo";
        public const string DEBUG_PRIVACYPROTECTION = "debug_privacyprotection";
        public const string DEBUG_PRINTDOWNLOADLIST = "debug_printdownloadlist";
        public const string DEBUG_DOWNLOAD_CD = "debug_download_offline_cd";
        public const string DEBUG_LOG_LEVEL = "debug_log_level";
        public const string DEBUG_LOG_DOWNLOADINFO = "debug_log_downloadInfo";
        public const string DEBUG_STATISTIC = "debug_statistic";
        public const string DEBUG_FIRSTLAUNCH = "debug_firstlaunch";
        public const string DEBUG_TEST_LIVE = "debug_test_live"; //直播测试
        public const string DEBUG_FORCE_HTTP = "debug_force_http"; //强制http测试
        public const string DEBUG_PLAY_QPIDS = "debug_play_qpids"; //强制播放
        public const string DEBUG_CASHIER = "debug_cashier"; //充值测试
        public const string DEBUG_APP_DYNAMICQ = "debug_app_dynamicq"; //动态码率
        public const string DEBUG_SHOW_FPS = "debug_show_fps"; //显示fps
        public const string DEBUG_GET_CB_PERMISSION = "debug_get_cb_permission"; //显示cb permission相关接口
        public const string DEBUG_FIRST_INTO_YK = "debug_first_into_yk"; //强制使用首次进入app页面来拉取弹窗
        public const string DEBUG_DEBUGMODE_YK = "debugmode"; //强制设置成debug模式
        public const string DEBUG_STATISTIC_PLANTFORM = "debug_statistic_plantform"; //是否切换统计平台为test版本
        public const string DEBUG_CASHIER_DIAMONDDISABLE = "debug_cashier_diamondDisable"; //测试钻石不可用
    }

    public class YKDebugerConfig
    {
        public static System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();

        private bool _init = false;
        private string _configPath;
        private const string _configFile = "yk_debug";

        Dictionary<string, string> _debugKeyDict;

        private static YKDebugerConfig _instance;
        public YKDebugerConfig()
        {
            // The path is the persistent data folder, the platform separator and "yk_debug", for
            // example ".../yk_debug" where the separator is '/'.
            _configPath = string.Format("{0}{1}{2}", Application.persistentDataPath, System.IO.Path.DirectorySeparatorChar, _configFile);
            _debugKeyDict = new Dictionary<string, string>();
        }

        /// <summary>
        /// Created on first call; every caller then shares the same path and dictionary.
        /// </summary>
        public static YKDebugerConfig GetInstance()
        {
            if (_instance == null)
            {
                _instance = new YKDebugerConfig();
            }

            return _instance;
        }

        public void Init()
        {
            // _init becomes true only when the file exists and opens. If the file is missing or
            // cannot be opened, all lookups stay false or empty.
            _init = ReadFileToDict(_configPath);
        }

        protected bool ReadFileToDict(string filePath)
        {
            if (!System.IO.File.Exists(filePath))
            {
                return false;
            }

            System.IO.StreamReader sr = null;

            try
            {
                sr = System.IO.File.OpenText(filePath);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("YKAPPHINTS Exception: ({0})", ex.Message);
                return false;
            }
            string line;
            // Reads line by line until end of file.
            while ((line = sr.ReadLine()) != null)
            {
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }

                // Example: "debug_play_qpids 123|456" stores key "debug_play_qpids" with value
                // "123|456". "debug_show_fps" alone stores the key as its own value. Any tokens
                // after the second are ignored, and a line made only of spaces yields no tokens
                // and is skipped.
                var objectString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Debug.Log("YKAPPHINTS: " + line);
                if (objectString.Length > 0)
                {
                    // The first occurrence of a key wins, and later duplicates are skipped. This
                    // also applies when Init is called again on the same instance.
                    if (_debugKeyDict.ContainsKey(objectString[0]))
                    {
                        continue;
                    }
                    _debugKeyDict.Add(objectString[0], objectString.Length > 1 ? objectString[1] : objectString[0]);
                }
            }
            sr.Close();
            sr.Dispose();
            return true;
        }

        /// <summary>
        /// Only checks that the key is present; the value is never looked at.
        /// </summary>
        public bool GetDebugKey(string key)
        {
            if (_init)
            {
                return _debugKeyDict.ContainsKey(key);
            }

            return false;
        }

        public bool HasInit()
        {
            return _init;
        }

        /// <summary>
        /// Returns an empty string both before Init and for a missing key. Use GetDebugKey to tell
        /// an absent key from one stored with an empty value.
        /// </summary>
        public string GetDebugValue(string key)
        {
            if (_init)
            {
                if (_debugKeyDict.ContainsKey(key))
                {
                    return _debugKeyDict[key];
                }

                return string.Empty;
            }

            return string.Empty;
        }
    }
}
