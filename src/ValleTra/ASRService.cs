/*
 * Defines the speech recognition service contract: result kinds, the result struct, an OnResult
 * event and virtual control methods whose base versions do nothing. Create always returns the
 * Android implementation, which overrides the controls. The Test_ methods push canned results
 * through OnResult so listeners can be driven without a recognizer. They reuse one shared result
 * struct, so a test that sets no string keeps the previous call's string.
 */
using System;
using UnityEngine;

namespace ValleTra
{
    class ASRService : AsrCtrl
    {
        /// <summary>
        /// AndroidASRService maps each integer code from 0 to 7 it receives onto the member with
        /// that value.
        /// </summary>
        public enum ASRResultType : int
        {
            ResultPartial = 0,
            ResultNormal = 1,
            ResultError = 2,
            ResultListenWave = 3,
            ResultState = 4,
            ResultReady = 5,
            ResultDownloadFailed = 6,
            ResultInputTimeout = 7,
        }

        public struct ASRResult
        {
            public ASRResultType ResultType;
            public string ResultString;
        }

        private static bool mInitialized = false;
        public static bool Initialized { get { return mInitialized; } }

        public Action<ASRResult> OnResult;

        /// <summary>
        /// Reused by subclasses for each callback, so its fields persist between results.
        /// </summary>
        protected ASRResult CurrentResult;

        public static ASRService Create()
        {
            return new AndroidASRService();
        }

        /// <summary>
        /// AndroidASRService calls this first to reset CurrentResult before setting up its Java
        /// bridge.
        /// </summary>
        public virtual void Initialize()
        {
            CurrentResult = new ASRResult();
        }

        public virtual void ListenVoice()
        {
        }

        public virtual void QuitVoice()
        {
        }

        public virtual void ResultInstant()
        {
        }

        public virtual void SetOverTime(int overtime)
        {
        }

        public virtual void SetInputTimeout(int timeout)
        {
        }
        public virtual void setProcessDelay(int delay)
        {
        }
        public virtual void Release()
        {
        }

        /// <summary>
        /// These keys and error strings mirror the ones ASRServiceLegacy uses to parse results.
        /// </summary>
        private const string MessageKeyOnASRResultString = "MessageKeyOnASRResultString";
        private const string ErrorNoPermission = ":permission";
        private const string ErrorNoNetwork = ":network";
        private const string ErrorNoVoice = ":empty";
        ASRResult aSRResult = new ASRResult();

        int testI = 0;

        public void Test_ResultReady()
        {
            aSRResult.ResultType = ASRResultType.ResultReady;
            if (OnResult != null)
            {
                OnResult(aSRResult);
            }
        }

        public void Test_ResultDownloadFailed()
        {
            aSRResult.ResultType = ASRResultType.ResultDownloadFailed;
            aSRResult.ResultString = "全景";
            if (OnResult != null)
            {
                OnResult(aSRResult);
            }
        }

        public void Test_ResultNormal()
        {
            aSRResult.ResultType = ASRResultType.ResultNormal;
            string[] strs = new string[]{
                "他的微笑"
            };

            aSRResult.ResultString = strs[testI++];
            if (OnResult != null)
            {
                OnResult(aSRResult);
            }
        }

        public void Test_ResultPartial()
        {
            aSRResult.ResultType = ASRResultType.ResultPartial;
            aSRResult.ResultString = "美女";
            if (OnResult != null)
            {
                OnResult(aSRResult);
            }
        }

        public void Test_ResultError()
        {
            aSRResult.ResultType = ASRResultType.ResultError;
            aSRResult.ResultString = "全景network";
            if (OnResult != null)
            {
                OnResult(aSRResult);
            }
        }

        public void Test_ResultState()
        {
            aSRResult.ResultType = ASRResultType.ResultState;
            aSRResult.ResultString = "监听结束";
            if (OnResult != null)
            {
                OnResult(aSRResult);
            }
        }
    }
}
