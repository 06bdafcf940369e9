/*
 * A static logging facade that filters messages by numeric level and sends them to `QyLog` once
 * `Initialize` has run, or to Unity's `Debug` console before that. `Initialize` picks the level
 * from the build type and an optional debug key, starts `QyLog`, sets the initialized flag and
 * then logs device information. Each public `LogX` overload joins its params through
 * `StringUtil.JonitWithNull` and calls `_Log`. `_Log` drops messages below `mLogLevel`, appends
 * the caller's stack trace at `mStackTraceLevel` or above, and tags each message with `mPrefix`. A
 * nested `MonoBehaviour` can draw a message full screen.
 */
using LitJson;
using System;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace ValleTra {
	/// <summary>
	/// 日志类
	/// </summary>
	public class DordatorLog {
		public const string MODULENAME = "UNITY";
		/// <summary>
		/// Messages at this level or higher get the current stack trace appended in `_Log`.
		/// </summary>
		static int mStackTraceLevel = QlLogLevel.WARN;

		/// <summary>
		/// 当前输出日志的级别,默认为debug
		/// </summary>
		static int mLogLevel = QlLogLevel.DEBUG;
		static string mPrefix = "IQIYIVR";

		/// <summary>
		/// Set only by `Initialize`. Until then, `_Log` writes through `UnityEngine.Debug` and
		/// `GetQlLogLevel` throws.
		/// </summary>
		static bool m_bLogInited = false;

		const string mFileName = "iValleTra.log";

		public DordatorLog() {

		}

		public static void Initialize(MonoBehaviour obj) {
			if (Debug.isDebugBuild) {
				mLogLevel = 2; // verbose for debug build
			} else {
				mLogLevel = QlLogLevel.INFO; // info for release build
			}
			// The debug key overrides the build-type default in either kind of build.
			if (YKDebugerConfig.GetInstance().GetDebugKey("debug_log_level")) {
				mLogLevel = QlLogLevel.VERBOSE;
			}
			// qlog
			QyLog.Initialize(mLogLevel, 6);
			// The flag is set before the first `LogInfo` below, so the init message and the device
			// dump already go through `QyLog`.
			m_bLogInited = true;
			LogInfo("DordatorLog", string.Format("init loglevel=[{0}]", QlLogLevel.LevelName(mLogLevel)));

			// output device infomation
			OutPutDeviceInformation();
		}

		private static void OutPutDeviceInformation() {
			StringBuilder sb = new StringBuilder();
			sb.Append("SystemInfo:");
			// Doubled braces in these format strings emit literal braces. For example,
			// "OS:{{{0}}}" yields "OS:{" + the OS string + "}".
			sb.AppendFormat("Device:{{[{0}][{1}][{2}][{3}]}}", SystemInfo.deviceName, SystemInfo.deviceModel, SystemInfo.deviceType, SystemInfo.deviceUniqueIdentifier);
			sb.AppendFormat("OS:{{{0}}}", SystemInfo.operatingSystem);
			sb.AppendFormat("CPU:{{{0}[{1} cores]}}", SystemInfo.processorType, SystemInfo.processorCount);
			sb.AppendFormat("GPU:{{{0}[{1}][{2} MB]}}", SystemInfo.graphicsDeviceName, SystemInfo.graphicsDeviceVersion, SystemInfo.graphicsMemorySize);
			sb.AppendFormat("MEM:{{{0} MB}}", SystemInfo.systemMemorySize);
			LogInfo("QyLog", sb.ToString());
		}

		/// <summary>
		/// 记录verbose
		/// </summary>
		/// <param name="tag">tag</param>
		/// <param name="msg">日志内容</param>
		[Conditional("DEBUG")]
		public static void LogVerbose(string tag, string msg) {
			// Because of the `Conditional` attribute, call sites are removed at compile time
			// unless DEBUG is defined, so in such builds nothing reaches `_Log` at this level.
			_Log(msg, QlLogLevel.VERBOSE, tag);
		}

		[Conditional("DEBUG")]
		public static void LogVerbose(string tag, params object[] msg) {
			if (msg == null) {
				return;
			}
		}

		/// <summary>
		/// 记录debug
		/// </summary>
		/// <param name="tag">tag</param>
		/// <param name="msg">日志内容</param>
		public static void LogDebug(string tag, string msg) {
			_Log(msg, QlLogLevel.DEBUG, tag);
		}

		/// <summary>
		/// 记录debug
		/// </summary>
		/// <param name="tag">tag</param>
		/// <param name="msg">日志内容</param>
		public static void LogDebug(string tag, params object[] msg) {
			// A null array is dropped silently; otherwise the pieces are joined into one string
			// and passed to the string overload.
			if (msg == null) {
				return;
			}
			LogDebug(tag, StringUtil.JonitWithNull(msg));
		}

		/// <summary>
		/// 记录info
		/// </summary>
		/// <param name="tag">tag</param>
		/// <param name="msg">日志内容</param>
		public static void LogInfo(string tag, string msg) {
			_Log(msg, QlLogLevel.INFO, tag);
		}

		/// <summary>
		/// 记录info
		/// </summary>
		/// <param name="tag">tag</param>
		/// <param name="msg">日志内容</param>
		public static void LogInfo(string tag, params object[] msg) {
			if (msg == null) {
				return;
			}
			LogInfo(tag, StringUtil.JonitWithNull(msg));
		}

		/// <summary>
		/// 记录warning
		/// </summary>
		/// <param name="tag">tag</param>
		/// <param name="msg">日志内容</param>
		public static void LogWarning(string tag, string msg) {
			_Log(msg, QlLogLevel.WARN, tag);
		}

		/// <summary>
		/// 记录warning
		/// </summary>
		/// <param name="tag">tag</param>
		/// <param name="msg">日志内容</param>
		public static void LogWarning(string tag, params object[] msg) {
			if (msg == null) {
				return;
			}
			LogWarning(tag, StringUtil.JonitWithNull(msg));
		}


		/// <summary>
		/// 展示异常
		/// </summary>
		private class ExceptionScreen : MonoBehaviour {
			/// <summary>
			/// A single lazily created overlay. Every `Show` call replaces the text, so only the
			/// latest message stays visible.
			/// </summary>
			private static ExceptionScreen instance;
			private string msg = string.Empty;

			public static void Show(string condition, string stackTrace) {
				if (instance == null) {
					var go = new GameObject("exception screen");
					instance = go.AddComponent<ExceptionScreen>();
				}

				instance.msg = condition + "\n\n" + stackTrace;
			}

			/// <summary>
			/// `GUI.skin` is shared by all `OnGUI` code, so the font style and size are saved,
			/// changed for this one text area and then restored. The size scales with the screen:
			/// at 1080 px high it is 1080 / 30 = 36.
			/// </summary>
			void OnGUI() {
				var fontStyle = GUI.skin.textArea.fontStyle;
				var fontSize = GUI.skin.textArea.fontSize;

				GUI.skin.textArea.fontStyle = FontStyle.Bold;
				GUI.skin.textArea.fontSize = Screen.height / 30;

				GUI.TextArea(new Rect(0, 0, Screen.width, Screen.height), msg);

				GUI.skin.textArea.fontStyle = fontStyle;
				GUI.skin.textArea.fontSize = fontSize;
			}
		}

		/// <summary>
		/// 记录error
		/// </summary>
		/// <param name="tag">tag</param>
		/// <param name="msg">日志内容</param>
		public static void LogError(string tag, string msg, bool onlyForApp = false) {
			// With `onlyForApp`, the message is logged at INFO instead, so it gets no stack trace
			// and is still shown when the threshold is INFO.
			int logLevel = (onlyForApp) ? QlLogLevel.INFO : QlLogLevel.ERROR;
			_Log(msg, logLevel, tag);
		}

		/// <summary>
		/// 记录error
		/// </summary>
		/// <param name="tag">tag</param>
		/// <param name="msg">日志内容</param>
		public static void LogError(string tag, params object[] msg) {
			if (msg == null) {
				return;
			}
			LogError(tag, StringUtil.JonitWithNull(msg));
		}

		private static void _Log(string msg, int qlLogLevel, string tag = MODULENAME) {
			// Higher numbers mean more severe, as every comparison here assumes. A message passes
			// when its level is at or above the current threshold.
			if (qlLogLevel >= mLogLevel) {
				StringBuilder logSb = new StringBuilder();
				logSb.Append(msg);

				if (qlLogLevel >= mStackTraceLevel) {
					string trace = StackTraceUtility.ExtractStackTrace();
					// Finds the second newline, so the first two lines of the extracted trace are
					// skipped before the rest is appended.
					int index = trace.IndexOf('\n', trace.IndexOf('\n') + 1);
					logSb.Append(trace, index, trace.Length - index);
				}

				string logText = logSb.ToString();
				// After init, the tag sent to `QyLog` is `mPrefix` + "_" + tag. Before init, each
				// call also emits an extra `Debug.LogError` notice and then maps the level onto
				// `LogError`, `LogWarning` or `Log`.
				if (m_bLogInited) {
					QyLog.qlLog(string.Format("{0}_{1}", mPrefix, tag), qlLogLevel, logText);
				} else {
					Debug.LogError("DordatorLog Hasnot inited, use UnityEngine.Debug.Log directly!");
					logSb.Insert(0, string.Format("[{0}_{1}]", mPrefix, tag));
					logText = logSb.ToString();
					if (qlLogLevel >= QlLogLevel.ERROR) {
						Debug.LogError(logText);
					} else if (qlLogLevel >= QlLogLevel.WARN) {
						Debug.LogWarning(logText);
					} else {
						Debug.Log(logText);
					}
				}
			}
		}

		/// <summary>
		/// Callers must run `Initialize` first, or this throws `NotSupportedException`.
		/// </summary>
		public static int GetQlLogLevel() {
			if (m_bLogInited) {
				return mLogLevel;
			} else {
				throw new NotSupportedException("DordatorLog Hasnot inited.");
			}
		}
	}
}
