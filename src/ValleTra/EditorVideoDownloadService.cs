/*
 * Simulates the download service without a native player. Task records are saved as JSON text
 * files under recordPath, and their paths are listed in downloadConfig.txt. SDK calls create and
 * drive in-memory SDKTask objects keyed by task id. Starting a task registers a repeating 500 ms
 * ProgressTimer, whose ticks send progress strings on that task's message key until the task
 * reports completion. Pause and Stop unregister the timer. DBInit rebuilds mListTasks from the
 * config file once, then sets _isInit; DBUninit only clears that flag.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace ValleTra
{

    public class EditorVideoDownloadService : VideoDownloadService
    {
        /// <summary>
        /// Holds the simulated progress of one task id; fileSize and percent together give the byte
        /// counts sent on each tick.
        /// </summary>
        private class SDKTask
        {
            public int taskId;
            public string messageKey;
            public uint percent;
            public ulong fileSize;
            private ProgressTimer timer;

            public SDKTask(int taskId)
            {
                this.taskId = taskId;
                // Each task gets its own channel; for example, taskId 7 gives
                // "VideoDownTask_7_OnMessage".
                this.messageKey = string.Format("VideoDownTask_{0}_OnMessage", taskId);
                this.percent = 10;      // 先设一个偏大的初始值
                // Fixed total byte count, reported as the denominator of every progress message.
                this.fileSize = 1000000;
                this.timer = new ProgressTimer(OnTimer);
            }

            public void Start()
            {
                // percent is not reset here, so a paused task resumes counting from where it
                // stopped.
                VRServiceManager.GetMessageService().SendMessage(messageKey, "0;1");

                VRServiceManager.GetTimerService().RegisterTimer(timer);
            }

            public void Pause()
            {
                VRServiceManager.GetMessageService().SendMessage(messageKey, "0;2");

                VRServiceManager.GetTimerService().UnregisterTimer(timer);
            }

            public void Stop()
            {
                // Sends the same string as Pause and keeps percent, so a later Start continues
                // rather than restarting.
                VRServiceManager.GetMessageService().SendMessage(messageKey, "0;2");

                VRServiceManager.GetTimerService().UnregisterTimer(timer);
            }

            protected void OnTimer()
            {
                // From the start value of 10, ticks give 20, 30 … 100; at percent 20 the message
                // is "2;1000000:200000".
                this.percent += editorAddPercent;
                // The tenth tick pushes percent to 110, so completion is sent about five seconds
                // after Start, with full bytes, then "0;3", and the timer stops.
                if (this.percent > fullPercent)
                {
                    VRServiceManager.GetMessageService().SendMessage(messageKey, "2;"+fileSize+":"+fileSize);
                    VRServiceManager.GetMessageService().SendMessage(messageKey, "0;3");
                    VRServiceManager.GetTimerService().UnregisterTimer(timer);
                }
                else
                {
                    // 可能会有精度损失，暂时不考虑
                    VRServiceManager.GetMessageService().SendMessage(messageKey, "2;" + fileSize + ":" + this.fileSize * this.percent / fullPercent);
                }
            }
        }

        private class ProgressTimer : TimerService.Timer
        {
            public ProgressTimer(System.Action onTimer) : base(onTimer)
            {
            }

            /// <summary>
            /// Fixed tick interval; together with editorAddPercent this sets the simulated download
            /// speed.
            /// </summary>
            protected override int GetDelayedTimeMs()
            {
                return 500;
            }

            public override bool IsRepeated()
            {
                return true;
            }
        }

        [Range(0, fullPercent)]
        private const int editorAddPercent = 10;
        private const int fullPercent = 100;

        ///////////////////////////////////////////////////////////////////
        private Dictionary<int, SDKTask> mDictTaskInfo = new Dictionary<int, SDKTask>();

        /// <summary>
        /// Returns at once on repeat calls. Otherwise each path listed in downloadConfig.txt
        /// becomes a task with a new id, and only records with albumId above zero are kept.
        /// </summary>
        protected override bool DBInit()
        {
            if (_isInit)
            {
                return _isInit;
            }

            // The config and task files are written directly under recordPath, so the folder must
            // exist before any read or write.
            if (!Directory.Exists(recordPath))
            {
                Directory.CreateDirectory(recordPath);
            }

            string strDownloadConfigPath = recordPath + "downloadConfig.txt";
            DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.DBInit : " + strDownloadConfigPath);

            // A null result means no config could be read; the method then still marks itself
            // initialised with no tasks loaded.
            List<string> listRecordPath = ReadFile(strDownloadConfigPath);
            if(listRecordPath != null)
            {
                lock (mLockListTasks)
                {
                    foreach (var recordPath in listRecordPath)
                    {
                        string reocrdPathInf = recordPath;
                        DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.DBInit AAA : " + reocrdPathInf);
                        // Ids are not stored in the record, so each restored task gets a fresh id
                        // from GenerateTaskId.
                        VideoDownloadTaskImp taskInfoImp = new VideoDownloadTaskImp(this, GenerateTaskId(), null);
                        taskInfoImp.Init();

                        string strTaskInfo = ReadWholeFile(reocrdPathInf);
                        DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.DBInit BBB : " + strTaskInfo);
                        // An empty record file skips JSON parsing, so the task is judged by the
                        // albumId it had after Init.
                        if (!StringUtil.IsEmpty(strTaskInfo))
                        {
                            taskInfoImp.GetTaskInfo().FromJson(strTaskInfo);
                        }

                        DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.DBInit CCC : " + taskInfoImp.GetTaskInfo().albumId);
                        // Records without a positive albumId are discarded and their task is
                        // uninitialised, not added.
                        if (taskInfoImp.GetTaskInfo().albumId > 0)
                        {
                            mListTasks.Add(taskInfoImp);
                            taskInfoImp.CheckMeta();
                        }
                        else
                        {
                            taskInfoImp.Uninit();
                        }
                        DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.DBInit DDD : " + taskInfoImp.GetTaskInfo().albumId);
                    }
                    // Flips the order the tasks were read from the config, under the same lock as
                    // the adds.
                    mListTasks.Reverse();
                }
            }

            DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.DBInit EEE : " + mListTasks.Count);
            _isInit = true;
            return _isInit;
        }

        protected override void DBUninit()
        {
            _isInit = false;
        }

        protected override bool DBAdd(VideoDownloadTaskInfo taskInfo)
        {
            DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.DBAdd");

            // The record file name comes only from GetKey; for a key K the path is recordPath +
            // "K.txt". DBRemove and DBUpdate rebuild the same path the same way.
            string taskInfoFileName = taskInfo.GetKey() + ".txt";
            string jsonTaskInfo = taskInfo.ToJson();
            string taskInfoFilePath = recordPath + taskInfoFileName;

            DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.DBAdd : " + taskInfoFileName + ", " + jsonTaskInfo);
            // The task file is written first, so a failed write leaves downloadConfig.txt
            // untouched and returns false.
            if (!WriteFile(taskInfoFilePath, jsonTaskInfo)) return false;

            // The list handed to ReadFile already holds the new path as its first item, and the
            // combined list is written back as the whole config.
            List<string> listFilePath = new List<string>();
            listFilePath.Add(taskInfoFilePath);
            string strDownloadConfigPath = recordPath + "downloadConfig.txt";
            listFilePath = ReadFile(strDownloadConfigPath, listFilePath);
            DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.DBAdd AAA : " + listFilePath.Count + ", " + taskInfoFilePath + ", " + strDownloadConfigPath);
            return WriteFile(strDownloadConfigPath, listFilePath);
        }

        protected override bool DBRemove(VideoDownloadTaskInfo taskInfo)
        {
            DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.DBRemove");

            // File.Delete does not throw when the file is absent, so removing a task with no
            // record file still goes on to the config.
            string taskInfoFileName = taskInfo.GetKey() + ".txt";
            string jsonTaskInfo = taskInfo.ToJson();
            string taskInfoFilePath = recordPath + taskInfoFileName;
            File.Delete(taskInfoFilePath);

            string strDownloadConfigPath = recordPath + "downloadConfig.txt";
            List<string> listFilePath = ReadFile(strDownloadConfigPath);
            // With no readable config there is nothing to unlist, and the removal counts as done.
            if(listFilePath != null)
            {
                for(int i = 0; i < listFilePath.Count; i++)
                {
                    if (taskInfoFilePath.Equals(listFilePath[i]))
                    {
                        DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.DBRemove BBB");
                        listFilePath.RemoveAt(i);
                        // Only the first matching entry is removed.
                        break;
                    }
                }
                return WriteFile(strDownloadConfigPath, listFilePath);
            }

            return true;
        }

        protected override bool DBUpdate(VideoDownloadTaskInfo taskInfo)
        {
            DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.DBUpdate");

            // Rewrites only the task's own file; the config entry stays valid because the path
            // depends only on GetKey.
            string taskInfoFileName = taskInfo.GetKey() + ".txt";
            string jsonTaskInfo = taskInfo.ToJson();
            string taskInfoFilePath = recordPath + taskInfoFileName;

            return WriteFile(taskInfoFilePath, jsonTaskInfo);
        }

        protected override string GetLastSdkError()
        {
            // No SDK exists here, so the error text is constant.
            return "unknown";
        }

        protected override VideoDownloadRet SDKAddTask(int taskId, string albumId,
            string tvId, int mediaType, int isVip, int iVideoDef, int iVideoCodec, int iHdrType, int iAudioTrack, int iAudioChannel, string lid)
        {
            DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.SDKAddTask : " + taskId);
            // Dictionary.Add throws if taskId is already present, so each id must be added once
            // before any other SDK call uses it.
            mDictTaskInfo.Add(taskId, new SDKTask(taskId));

            return VideoDownloadRet.VideoDownloadRet_Succ;
        }

        protected override VideoDownloadRet SDKRemoveTask(int taskId)
        {
            DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.SDKRemoveTask : " + taskId);
            // Unknown ids are ignored, and removal still reports success.
            if (mDictTaskInfo.ContainsKey(taskId))
            {
                mDictTaskInfo.Remove(taskId);
            }

            return VideoDownloadRet.VideoDownloadRet_Succ;
        }

        protected override VideoDownloadRet SDKStartTask(int taskId)
        {
            if (mDictTaskInfo.ContainsKey(taskId))
            {
                mDictTaskInfo[taskId].Start();
                return VideoDownloadRet.VideoDownloadRet_Succ;
            }

            // Start, Pause and Stop on an id never added return ScError instead of throwing.
            return VideoDownloadRet.VideoDownloadRet_ScError;
        }

        protected override VideoDownloadRet SDKPauseTask(int taskId)
        {
            DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.SDKPauseTask : " + taskId);
            if (mDictTaskInfo.ContainsKey(taskId))
            {
                mDictTaskInfo[taskId].Pause();
                return VideoDownloadRet.VideoDownloadRet_Succ;
            }

            return VideoDownloadRet.VideoDownloadRet_ScError;
        }

        protected override VideoDownloadRet SDKStopTask(int taskId)
        {
            DordatorLog.LogDebug(DordatorLog.MODULENAME, "EditorVideoDownloadSerivce.SDKStopTask : " + taskId);
            if (mDictTaskInfo.ContainsKey(taskId))
            {
                mDictTaskInfo[taskId].Stop();
                return VideoDownloadRet.VideoDownloadRet_Succ;
            }

            return VideoDownloadRet.VideoDownloadRet_ScError;
        }

        protected override VideoDownloadRet SDKUpdateTask(int taskId, VideoDownloadTaskInfo taskInfo)
        {
            // No native state exists to copy, so taskInfo is returned unchanged.
            return VideoDownloadRet.VideoDownloadRet_Succ;
        }

        protected override VideoDownloadRet SDKResetTask(int taskId)
        {
            return VideoDownloadRet.VideoDownloadRet_Succ;
        }

        protected override void GetBitStream(string albumId, string tvId, int mediaType, int isVip)
        {
            // Only tvId and the two stream lists are filled; the other fields keep their defaults
            // in the JSON.
            LibDordatorPlayerTypes.IBitStreamDownLoad bitStreamData = new LibDordatorPlayerTypes.IBitStreamDownLoad();
            bitStreamData.tvId = tvId;
            bitStreamData.videoStreamList = new List<LibDordatorPlayerTypes.IVideoStream>();
            LibDordatorPlayerTypes.IVideoStream item = new LibDordatorPlayerTypes.IVideoStream();
            // A single fixed bit stream is reported, sent at once as the JSON the receiver parses
            // instead of waiting for a native callback.
            item.definition = 4;             // 限忙 的清晰度
            bitStreamData.videoStreamList.Add(item);
            // With the one common audio stream, as the native result lists the audio too.
            bitStreamData.audioStreamList = new List<LibDordatorPlayerTypes.IAudioStream>
            {
                new LibDordatorPlayerTypes.IAudioStream { languageId = "1", audioType = 0, channelType = 1, isDefault = true },
            };
            // Delivered synchronously through the message service, so the result arrives before
            // GetBitStream returns.
            VRServiceManager.GetMessageService().SendMessage(NativeMessageKeyOnBitStreamResult, JsonUtility.ToJson(bitStreamData));
        }
    }

}
