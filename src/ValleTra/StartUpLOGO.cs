/*
 * Tracks the boot steps that run behind a startup video and removes the startup object once every
 * tracked step has reported done. Loaders report with DoneBootUpSubProgress, which sets that
 * step's flag in m_progressCheck and rechecks all flags. The last report triggers
 * CloseStartUpProgress, which broadcasts a message, destroys the object and asks for unused assets
 * to be unloaded. Separately, StartProgress hooks the video's end-of-clip event to an action
 * supplied by the caller, so the video ending and the closing are independent.
 */
using ValleTra;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace ValleTra
{
    /// <summary>
    /// 启动图动画
    /// </summary>
    public class StartUpLOGO : MonoBehaviour
    {

        public enum StartUpProgress
        {
            None,
            LoadCommonRes,
            LoadHomeBoxTexture,
            LoadSandBox,
        }

        /// <summary>
        /// 用来确认启动流程是否全部结束
        /// </summary>
        private Dictionary<StartUpProgress, bool> m_progressCheck = new Dictionary<StartUpProgress, bool>() {
            { StartUpProgress.LoadCommonRes,false},
            { StartUpProgress.LoadHomeBoxTexture,false},
            { StartUpProgress.LoadSandBox,false},
        };

        public VideoPlayer m_videoPlayer;
        private Action m_onDoneCallBack;
        
        public void StartBootUpSubProgressLog(StartUpProgress progress)
        {
            LOG(string.Format("Boot Progress Start {0}", progress.ToString()));
        }

        public void DoneBootUpSubProgress(StartUpProgress progress)
        {
            LOG(string.Format("Boot Progress Done {0}", progress.ToString()));
            if (m_progressCheck.ContainsKey(progress))
            {
                m_progressCheck[progress] = true;
            }
            
            CheckStartUpProgressOver();
        }

        private void CheckStartUpProgressOver()
        {
            // Despite its name, this flag becomes true when any step is still false, and closing
            // happens only if the loop finds none pending. None has no entry, so reporting it
            // never sets a flag and never blocks closing.
            bool bIsAllsubProgrssOver = false;
            foreach (var kv in m_progressCheck)
            {
                if (!kv.Value)
                {
                    bIsAllsubProgrssOver = true;
                    break;
                }
            }

            //当全部这种进度都已经结束了，把启动图关闭
            if (!bIsAllsubProgrssOver)
            {
                CloseStartUpProgress();
            }
        }

        public void StartProgress(Action action)
        {
            m_onDoneCallBack = action;
            // Each call adds another subscription while replacing the stored action, so after two
            // calls the current action runs twice each time the clip ends.
            m_videoPlayer.loopPointReached += OnStartUpVideoPlayOver;
        }

        private void OnStartUpVideoPlayOver(VideoPlayer player)
        {
            LOG("OnStartUpVideoPlayOver()");
            m_onDoneCallBack?.Invoke();
        }

        public void CloseStartUpProgress()
        {
            LOG("CloseStartUpProgress");
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.StartUpProgressDone, "Start Up Process Done");
            // Destroy takes effect at the end of the frame, so the unload request and log line
            // below still run.
            Destroy(gameObject);
            DordatorGCNotifyExecuter.NotifyUnloadUnUsedAssets("CloseProgress");
            LOG("Enter App Now");
        }

        private void LOG(string log)
        {
            // Each line is prefixed with seconds since startup to three decimals, e.g.
            // [12.345][CloseStartUpProgress].
            DordatorLog.LogInfo(YKDebugLogPrefix.s_Boot,string.Format("[{0:F3}][{1}]",Time.realtimeSinceStartup,log));
        }



    }
}
