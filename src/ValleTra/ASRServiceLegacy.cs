/*
 * Bridges an older speech engine, reached through EagleMgr, to Unity listeners. Initialize
 * registers this object as the engine's listener and subscribes to a message key. Recognized text
 * arrives in OnString, is sent through the message service under that key and comes back in
 * OnResultString, where ParseResult turns it into an ASRResult for OnResult. Status codes arriving
 * in OnCmd become error, state or volume results, and bit fields in the same integer can also
 * produce an ASRCommand on OnCommand. The Listening flag records whether a listen call is
 * outstanding so a download callback can restart listening.
 */
using System;
using UnityEngine;


namespace ValleTra
{
    class ASRServiceLegacy : Assets.eagleeyes.EagleListener
    {
        /// <summary>
        /// Java proxy for the DownloadCallback interface. Each onDownloadFinish call is logged and
        /// passed to the wrapped action, which must be non-null.
        /// </summary>
        public class ASRServiceCallback : AndroidJavaProxy
        {
            private Action<bool> mDownloadCallback;

            public ASRServiceCallback(Action<bool> onDownloadFinish)
                : base("com.iqiyi.vr.common.asr.DownloadCallback")
            {
                mDownloadCallback = onDownloadFinish;
            }

            public void onDownloadFinish(bool succeed)
            {
                DordatorLog.LogInfo("UNITY", "ASRService: onDownloadFinish: " + succeed);
                mDownloadCallback(succeed);
            }
        }

        public enum ASRResultType : int
        {
            ResultPartial = 0,
            ResultNormal = 1,
            ResultError = 2,
            ResultListenWave = 3,
            ResultState = 4,
            ResultReady = 5,
            ResultDownloadFailed = 6,
        }

        public struct ASRResult
        {
            public ASRResultType ResultType;
            public string ResultString;
        }

        public enum ASRCommandName : int
        {
            CommandBarrage = 0,
        }

        public struct ASRCommand
        {
            public bool Switch;
            public ASRCommandName Name;
        }

        private const string MessageKeyOnASRResultString = "MessageKeyOnASRResultString";
        private const string ErrorNoPermission = ":permission";
        private const string ErrorNoNetwork = ":network";
        private const string ErrorNoVoice = ":empty";

        /// <summary>
        /// Static, so the registration in Initialize happens once per process no matter how many
        /// instances call it.
        /// </summary>
        private static bool mInitialized = false;
        public static bool Initialized { get { return mInitialized; } }

        public Action<ASRResult> OnResult;
        public Action<ASRCommand> OnCommand;

        private bool Listening = false;

        /// <summary>
        /// Returns the ASRService factory result, an AndroidASRService, not an instance of this
        /// class.
        /// </summary>
        public static ASRService Create()
        {
            return ASRService.Create();
        }

        public void Initialize()
        {
            DordatorLog.LogDebug("UNITY", "ASRService:  Initialize.");
            if (mInitialized)
            {
                return;
            }

            Assets.eagleeyes.EagleMgr.getInstance().addListener(this);

            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageKeyOnASRResultString, OnResultString);

            mInitialized = true;
        }

        public bool AsrReady()
        {
            return true;
        }

        /// <summary>
        /// Posts to the Update event so OnResult runs from there rather than on the caller's stack.
        /// Success reports Ready, failure reports DownloadFailed, and a pending listen is restarted
        /// afterwards.
        /// </summary>
        private void InternalCallback(bool succeed)
        {
            DordatorLog.LogInfo("UNITY", "ASRService: InternalCallback: " + succeed);
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (obj) => {
                ASRResult result = new ASRResult();
                if (succeed)
                {
                    result.ResultType = ASRResultType.ResultReady;
                }
                else
                {
                    result.ResultType = ASRResultType.ResultDownloadFailed;
                }
                if (OnResult != null)
                {
                    OnResult(result);
                }

                if (Listening)
                {
                    ListenVoice();
                }
            }, succeed, false);
        }

        public void DownloadAsrLib()
        {
        }

        /// <summary>
        /// AsrReady always returns true here, so this reports Ready to OnResult before asking the
        /// engine to listen.
        /// </summary>
        public void ListenVoice()
        {
            Listening = true;
            DordatorLog.LogDebug("UNITY", "ASRService: Listen Voice.");
            if (AsrReady())
            {
                ASRResult result = new ASRResult();
                result.ResultType = ASRResultType.ResultReady;
                if (OnResult != null)
                {
                    OnResult(result);
                }
                Assets.eagleeyes.EagleMgr.getInstance().ListenVoice();
            }
            else
            {
                DownloadAsrLib();
            }
        }

        /// <summary>
        /// Same flow as ListenVoice, but calls the engine's ListenCycle.
        /// </summary>
        public void ListenCycle()
        {
            Listening = true;
            DordatorLog.LogDebug("UNITY", "ASRService: Listen Cycle.");
            if (AsrReady())
            {
                ASRResult result = new ASRResult();
                result.ResultType = ASRResultType.ResultReady;
                if (OnResult != null)
                {
                    OnResult(result);
                }
                Assets.eagleeyes.EagleMgr.getInstance().ListenCycle();
            }
            else
            {
                DownloadAsrLib();
            }
        }

        /// <summary>
        /// Listening is cleared after the engine call, so a download callback arriving later does
        /// not restart listening.
        /// </summary>
        public void QuitVoice()
        {
            DordatorLog.LogDebug("UNITY", "ASRService: Quit Voice.");

            Assets.eagleeyes.EagleMgr.getInstance().QuitListen();

            Listening = false;
        }

        public void ResultInstant()
        {
            DordatorLog.LogDebug("UNITY", "ASRService: ResultInstant.");

            Assets.eagleeyes.EagleMgr.getInstance().ResultInstant();

            Listening = false;
        }

        public void SetOverTime(int overtime)
        {
            // The timeout is divided by 100 with integer division and combined with 0x100 into one
            // control word: 3000 gives 30 and control 0x11E.
            int overTime = overtime / 100;
            int control = overTime | 0x100;
            Assets.eagleeyes.EagleMgr.getInstance().control(control);
        }

        public void Release()
        {
            Assets.eagleeyes.EagleMgr.getInstance().release();
        }

        /// <summary>
        /// Receives the text that OnString sent under the same key; the cast assumes the message is
        /// a string.
        /// </summary>
        private void OnResultString(object msg)
        {
            string result = (string)msg;
            ParseResult(result);
        }

        /// <summary>
        /// Strings starting with ":" lose the colon. ":network", ":empty" and ":permission" become
        /// ResultError with "network", "empty" or "permission", and any other such string becomes
        /// ResultNormal, so ":hello" gives "hello". Strings without ":" are reported unchanged as
        /// ResultPartial.
        /// </summary>
        private void ParseResult(string result)
        {
            ASRResult asrResult = new ASRResult();
            // Android 文档：凡是资源ID类的 ResultString 都使用 ":" + 字符串区分
            if (result.StartsWith(":"))
            {
                if (result.Equals(ErrorNoPermission) || result.Equals(ErrorNoNetwork) || result.Equals(ErrorNoVoice))
                {
                    asrResult.ResultType = ASRResultType.ResultError;
                    asrResult.ResultString = result.Substring(1);
                }
                else
                {
                    asrResult.ResultType = ASRResultType.ResultNormal;
                    asrResult.ResultString = result.Substring(1);
                }
            }
            else
            {
                asrResult.ResultType = ASRResultType.ResultPartial;
                asrResult.ResultString = result;
            }

            if (OnResult != null)
            {
                OnResult(asrResult);
            }
        }

        /// <summary>
        /// The top four bits pick a status result: 1 to 3 are errors, 4 and 5 are state changes,
        /// and 6 is a volume level taken from the low 28 bits, so 0x6000002A reports volume 42.
        /// Other values send nothing here.
        /// </summary>
        public void OnCmd(int origin)
        {
            string cmdResult = string.Empty;
            ASRResult asrResult = new ASRResult();
            // The int is widened to long for the mask, so a negative origin still yields its top
            // nibble as a positive value.
            switch (origin & 0xF0000000L)
            {
                case 0x10000000L:
                    asrResult.ResultType = ASRResultType.ResultError;
                    cmdResult = "network";
                    break;
                case 0x20000000L:
                    asrResult.ResultType = ASRResultType.ResultError;
                    cmdResult = "empty";
                    break;
                case 0x30000000L:
                    asrResult.ResultType = ASRResultType.ResultError;
                    cmdResult = "permission";
                    break;
                case 0x40000000L:
                    asrResult.ResultType = ASRResultType.ResultState;
                    cmdResult = "开始监听";
                    break;
                case 0x50000000L:
                    asrResult.ResultType = ASRResultType.ResultState;
                    cmdResult = "监听结束";
                    break;
                case 0x60000000L:
                    asrResult.ResultType = ASRResultType.ResultListenWave;
                    cmdResult = "音量大小 " + (origin & 0x0FFFFFFF);
                    break;
            }
            if (cmdResult.Length > 0)
            {
                asrResult.ResultString = cmdResult;
                if (OnResult != null)
                {
                    OnResult(asrResult);
                }
            }

            // The low bits split into fields: bits 0-7 tail, 8-15 head, 16-21 command index and
            // 22-27 domain. For example, 0x00400101 gives domain 1, command 0, head 1 and tail 1.
            int tailIdx = origin & 0xFF;
            origin >>= 8;
            int headIdx = origin & 0xFF;
            origin >>= 8;

            int cmdIdx = origin & 0x3F;
            origin >>= 6;

            int domainIdx = origin & 0x3F;

            // Only domain 1 produces a command. Head 1 with tail 1 turns the barrage on and head 2
            // with tail 1 turns it off, while any other pair still sends a default command, which
            // is CommandBarrage with Switch false.
            if (domainIdx == 1)
            {
                ASRCommand cmd = new ASRCommand();

                DordatorLog.LogInfo("UNITY", "domain:" + domainIdx + ",index:" + cmdIdx + ",one:" + headIdx + ",two:" + tailIdx);
                if (headIdx == 1 && tailIdx == 1)
                {
                    cmd.Name = ASRCommandName.CommandBarrage;
                    cmd.Switch = true;
                }
                else if (headIdx == 2 && tailIdx == 1)
                {
                    cmd.Name = ASRCommandName.CommandBarrage;
                    cmd.Switch = false;
                }

                if (OnCommand != null)
                {
                    OnCommand(cmd);
                }
            }
        }

        /// <summary>
        /// Null or empty text is dropped. Otherwise the text goes through the message service
        /// rather than straight to ParseResult.
        /// </summary>
        public void OnString(String str)
        {
            if (str == null || str.Length <= 0)
            {
                return;
            }

            Debug.LogError("ASRService  Speech recognize result: " + str);
            VRServiceManager.GetMessageService().SendMessage(MessageKeyOnASRResultString, str);
        }

        public void OnData(byte[] data)
        {
        }
    }
}
