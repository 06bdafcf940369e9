/*
 * Implements ASRService by calling a Java recognizer service through JNI. Initialize obtains the
 * Java class, initializes it, fetches its service object, registers an AsrCallback proxy and
 * schedules Release for app quit. Later control calls forward to that object under apiLock and do
 * nothing when it was never obtained. Results from Java reach InternalCallback, are deferred to
 * the Update event, copied into the shared CurrentResult and raised on OnResult. The Listening
 * flag lets a library download callback restart listening.
 */
using System;
using UnityEngine;

namespace ValleTra {
    /// <summary>
    /// Android动态ASR服务
    /// </summary>
    class AndroidASRService : ASRService  {
 
        private AndroidJavaClass mAsrServiceClass;
        private AndroidJavaObject mAsrServiceInstance;

        private bool Listening = false;

        /// <summary>
        /// Serializes every call into the Java service object, including its creation in
        /// Initialize.
        /// </summary>
        private object apiLock = new object();
        private object callbackLock = new object();

        public class ASRLibCallback : AndroidJavaProxy
        {
            private Action<bool> mDownloadCallback;

            public ASRLibCallback(Action<bool> onDownloadFinish)
                    : base("com.iqiyi.vr.common.asr.DownloadCallback") {
                mDownloadCallback = onDownloadFinish;
            }

            public void onDownloadFinish(bool succeed) {
                DordatorLog.LogInfo("UNITY", "AndroidAsrService: onDownloadFinish: " + succeed);
                mDownloadCallback(succeed);
            }
        }

        /// <summary>
        /// Java proxy for AsrCallback; onAsrResult forwards the type code and text to the wrapped
        /// action when one is set.
        /// </summary>
        public class AsrCallback : AndroidJavaProxy {

            private Action<int, string> mOnAsrResult;

            public AsrCallback(Action<int, string> mOnAsrResult)
                : base("com.iqiyi.vr.asrservice.AsrCallback") {
                this.mOnAsrResult = mOnAsrResult;
            }

            public void onAsrResult(int type, string content) {
                if (mOnAsrResult != null) {
                    mOnAsrResult(type, content);
                }
            }
        }

        /// <summary>
        /// Deferred to the Update event like the result callback. Success reports Ready, failure
        /// reports DownloadFailed, and if a listen was requested it is issued again.
        /// </summary>
        private void DownloadCallback(bool succeed) {
            DordatorLog.LogInfo("UNITY", "AndroidAsrService: DownloadCallback: " + succeed);
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (obj) => {
                ASRResult result = new ASRResult();
                if (succeed) {
                    result.ResultType = ASRResultType.ResultReady;
                } else {
                    result.ResultType = ASRResultType.ResultDownloadFailed;
                }
                if (OnResult != null) {
                    OnResult(result);
                }

                if (Listening) {
                    ListenVoice();
                }
            }, succeed, false);
        }


        /// <summary>
        /// Codes 0 to 7 set the matching type. Any other code keeps the previous ResultType while
        /// ResultString is still replaced, so code 9 after a Partial result is reported as Partial
        /// with the new text.
        /// </summary>
        private void InternalCallback(int type, string content) {
            DordatorLog.LogInfo("UNITY", "AndroidAsrService: InternalCallback: " + type + ", " + content);
            // Posting to the Update event means listeners run inside the Update dispatch, not
            // inside the Java callback.
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (_param) => {
                switch (type) {
                    case (int)ASRResultType.ResultPartial:
                        CurrentResult.ResultType = ASRResultType.ResultPartial;
                        break;
                    case (int)ASRResultType.ResultNormal:
                        CurrentResult.ResultType = ASRResultType.ResultNormal;
                        break;
                    case (int)ASRResultType.ResultError:
                        CurrentResult.ResultType = ASRResultType.ResultError;
                        break;
                    case (int)ASRResultType.ResultListenWave:
                        CurrentResult.ResultType = ASRResultType.ResultListenWave;
                        break;
                    case (int)ASRResultType.ResultState:
                        CurrentResult.ResultType = ASRResultType.ResultState;
                        break;
                    case (int)ASRResultType.ResultReady:
                        CurrentResult.ResultType = ASRResultType.ResultReady;
                        break;
                    case (int)ASRResultType.ResultDownloadFailed:
                        CurrentResult.ResultType = ASRResultType.ResultDownloadFailed;
                        break;
                    case (int)ASRResultType.ResultInputTimeout:
                        CurrentResult.ResultType = ASRResultType.ResultInputTimeout;
                        break;
                }

                CurrentResult.ResultString = content;
                if (OnResult != null) {
                    OnResult(CurrentResult);
                }
            }, null, false);
        }

        /// <summary>
        /// If the Java class is not found, the service object stays null and every later control
        /// call becomes a no-op.
        /// </summary>
        public override void Initialize()
        {
            DordatorLog.LogInfo("UNITY", "AndroidAsrService: Initialize");
            lock (apiLock)
            {
                base.Initialize();

                mAsrServiceClass = JNICallUtili.GetClass("com.iqiyi.vr.asrservice.AsrService");
                if (mAsrServiceClass != null)
                {
                    mAsrServiceClass.CallStatic("initialize");
                    mAsrServiceInstance = mAsrServiceClass.CallStatic<AndroidJavaObject>("getAsrService");
                    mAsrServiceInstance.Call("setCallback", new AsrCallback(InternalCallback));
                }

                // The AppQuit action calls Release so the Java side is released when the app
                // quits.
                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.AppQuit, (_param) => {
                    Release();
                    }, null, false);
            }
        }

        public bool AsrReady() {
            return true;
        }

        public void DownloadAsrLib() {
        }

        public override void setProcessDelay(int delay)
        {
            DordatorLog.LogInfo("UNITY", "AndroidAsrService: setProcessDelay");
            lock (apiLock)
            {
                if (mAsrServiceInstance != null)
                {
                    mAsrServiceInstance.Call("setProcessDelay", delay);
                }
            }
        }

        /// <summary>
        /// Ready is raised on the calling thread right after the Java listen call, while apiLock is
        /// still held. A listener that calls back into this service on the same thread re-enters
        /// the lock, which C# monitors allow.
        /// </summary>
        public override void ListenVoice() {
            DordatorLog.LogInfo("UNITY", "AndroidAsrService: ListenVoice");
            lock (apiLock)
            {
                Listening = true;

                DordatorLog.LogDebug("UNITY", "ASRService: Listen Voice.");
                if (AsrReady()) {
                    if (mAsrServiceInstance != null)
                    {
                        mAsrServiceInstance.Call("listenVoice");
                    }
                    ASRResult result = new ASRResult();
                    result.ResultType = ASRResultType.ResultReady;
                    if (OnResult != null) {
                        OnResult(result);
                    }
                }
                else {
                    DownloadAsrLib();
                }
            }
        }

        /// <summary>
        /// Listening is cleared before taking the lock, so a pending download callback stops
        /// re-issuing the listen.
        /// </summary>
        public override void QuitVoice()
        {
            DordatorLog.LogInfo("UNITY", "AndroidAsrService: QuitVoice");
            Listening = false;
            lock (apiLock)
            {
                if (mAsrServiceInstance != null)
                {
                    mAsrServiceInstance.Call("quitVoice");
                }
            }
        }

        public override void ResultInstant()
        {
            DordatorLog.LogInfo("UNITY", "AndroidAsrService: ResultInstant");
            Listening = false;
            lock (apiLock)
            {
                if (mAsrServiceInstance != null)
                {
                    mAsrServiceInstance.Call("resultInstant");
                }
            }
        }

        /// <summary>
        /// The value is passed to Java as given, with no scaling.
        /// </summary>
        public override void SetOverTime(int overtime)
        {
            DordatorLog.LogInfo("UNITY", "AndroidAsrService: SetOverTime");
            lock (apiLock)
            {
                if (mAsrServiceInstance != null)
                {
                    mAsrServiceInstance.Call("setOverTime", overtime);
                }
            }
        }

        public override void SetInputTimeout(int timeout)
        {
            DordatorLog.LogInfo("UNITY", "AndroidAsrService: SetInputTimeout");
            lock (apiLock)
            {
                if (mAsrServiceInstance != null)
                {
                    mAsrServiceInstance.Call("setInputTimeout", timeout);
                }
            }
        }

		/// <summary>
		/// Also reached from the AppQuit action registered in Initialize, and it leaves
		/// mAsrServiceInstance set.
		/// </summary>
		public override void Release()
        {
            DordatorLog.LogInfo("UNITY", "AndroidAsrService: Release");
            lock (apiLock)
            {
                if (mAsrServiceInstance != null)
                {
                    mAsrServiceInstance.Call("release");
                }
            }
        }
    }
}
