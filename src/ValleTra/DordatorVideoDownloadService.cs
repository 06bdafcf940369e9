using System.Collections.Generic;
using System.IO;
#if UNITY_IOS 
#endif

namespace ValleTra
{
    public class DordatorVideoDownloadService : VideoDownloadService
    {
        private const string DownloadDir = "offline";       // 这个是在 GetAvailablePath的目录

        protected override bool DBInit()
        {
            if (_isInit)
            {
                return _isInit;
            }

            if (!Directory.Exists(recordPath))
            {
                Directory.CreateDirectory(recordPath);
            }

            string strDownloadConfigPath = recordPath + "downloadConfig.txt";
            DordatorLog.LogDebug(DordatorLog.MODULENAME, "DordatorVideoDownloadService.DBInit : " + strDownloadConfigPath);

            List<string> listRecordPath = ReadFile(strDownloadConfigPath);
            if(listRecordPath != null)
            {
                lock (mLockListTasks)
                {
                    foreach (var recordPath in listRecordPath)
                    {
                        string reocrdPathInf = recordPath;
                        DordatorLog.LogDebug(DordatorLog.MODULENAME, "DordatorVideoDownloadService.DBInit AAA : " + reocrdPathInf);
                        VideoDownloadTaskImp taskInfoImp = new VideoDownloadTaskImp(this, GenerateTaskId(), null);
                        taskInfoImp.Init();

                        string strTaskInfo = ReadWholeFile(reocrdPathInf);
                        DordatorLog.LogDebug(DordatorLog.MODULENAME, "DordatorVideoDownloadService.DBInit BBB : " + strTaskInfo);
                        if (!StringUtil.IsEmpty(strTaskInfo))
                        {
                            taskInfoImp.GetTaskInfo().FromJson(strTaskInfo);
                        }

                        DordatorLog.LogDebug(DordatorLog.MODULENAME, "DordatorVideoDownloadService.DBInit CCC : " + taskInfoImp.GetTaskInfo().albumId);
                        if (taskInfoImp.GetTaskInfo().albumId > 0)
                        {
                            mListTasks.Add(taskInfoImp);
                            taskInfoImp.CheckMeta();
                        }
                        else
                        {
                            taskInfoImp.Uninit();
                        }

                        DordatorLog.LogDebug(DordatorLog.MODULENAME, "DordatorVideoDownloadService.DBInit DDD : " + taskInfoImp.GetTaskInfo().albumId);
                    }
                    mListTasks.Reverse();
                }
            }

            DordatorLog.LogDebug(DordatorLog.MODULENAME, "DordatorVideoDownloadService.DBInit EEE : " + mListTasks.Count);
            _isInit = true;
            return _isInit;
        }

        protected override void DBUninit()
        {
            _isInit = false;
        }

        protected override bool DBAdd(VideoDownloadTaskInfo taskInfo)
        {
            DordatorLog.LogError("zw download", "DBAdd");
            string taskInfoFileName = taskInfo.GetKey() + ".txt";
            string jsonTaskInfo = taskInfo.ToJson();
            string taskInfoFilePath = recordPath + taskInfoFileName;

            DordatorLog.LogDebug(DordatorLog.MODULENAME, "DordatorVideoDownloadService.DBAdd : " + taskInfoFileName + ", " + jsonTaskInfo);
            if(!WriteFile(taskInfoFilePath, jsonTaskInfo)) return false;

            List<string> listFilePath = new List<string>();
            listFilePath.Add(taskInfoFilePath);
            string strDownloadConfigPath = recordPath + "downloadConfig.txt";
            listFilePath = ReadFile(strDownloadConfigPath, listFilePath);
            DordatorLog.LogDebug(DordatorLog.MODULENAME, "DordatorVideoDownloadService.DBAdd AAA : " + listFilePath.Count + ", " + taskInfoFilePath + ", " + strDownloadConfigPath);
            return WriteFile(strDownloadConfigPath, listFilePath);
        }

        protected override bool DBRemove(VideoDownloadTaskInfo taskInfo)
        {
            string taskInfoFileName = taskInfo.GetKey() + ".txt";
            string jsonTaskInfo = taskInfo.ToJson();
            string taskInfoFilePath = recordPath + taskInfoFileName;
            File.Delete(taskInfoFilePath);

            string strDownloadConfigPath = recordPath + "downloadConfig.txt";
            List<string> listFilePath = ReadFile(strDownloadConfigPath);
            if(listFilePath != null)
            {
                for(int i = 0; i < listFilePath.Count; i++)
                {
                    if (taskInfoFilePath.Equals(listFilePath[i]))
                    {
                        DordatorLog.LogDebug(DordatorLog.MODULENAME, "DordatorVideoDownloadService.DBRemove BBB");
                        listFilePath.RemoveAt(i);
                        break;
                    }
                }
                return WriteFile(strDownloadConfigPath, listFilePath);
            }

            return true;
        }

        protected override bool DBUpdate(VideoDownloadTaskInfo taskInfo)
        {
            string taskInfoFileName = taskInfo.GetKey() + ".txt";
            string jsonTaskInfo = taskInfo.ToJson();
            string taskInfoFilePath = recordPath + taskInfoFileName;

            return WriteFile(taskInfoFilePath, jsonTaskInfo);
        }

        protected override VideoDownloadRet SDKAddTask(int taskId, string albumId, 
            string tvId, int mediaType, int isVip, int iVideoDef, int iVideoCodec, int iHdrType, int iAudioTrack, int iAudioChannel, string lid)
        {
            return (VideoDownloadRet)LibDordatorPlayer.PlayerDownloadAddTask(taskId, albumId, tvId, mediaType, isVip, iVideoDef, iVideoCodec, iHdrType, iAudioTrack, iAudioChannel, lid);
        }

        protected override VideoDownloadRet SDKRemoveTask(int taskId)
        {
            return (VideoDownloadRet)LibDordatorPlayer.PlayerDownloadRemoveTask(taskId);
        }

        protected override VideoDownloadRet SDKStartTask(int taskId)
        {
            return (VideoDownloadRet)LibDordatorPlayer.PlayerDownloadStartTask(taskId);
        }

        protected override VideoDownloadRet SDKPauseTask(int taskId)
        {
            return (VideoDownloadRet)LibDordatorPlayer.PlayerDownloadPauseTask(taskId);
        }

        protected override VideoDownloadRet SDKStopTask(int taskId)
        {
            return (VideoDownloadRet)LibDordatorPlayer.PlayerDownloadStopTask(taskId);
        }

        protected override VideoDownloadRet SDKUpdateTask(int taskId, VideoDownloadTaskInfo taskInfo)
        {
            LibDordatorPlayer.StPlayerDownloadTaskInfo stTaskInfo;
            stTaskInfo = new LibDordatorPlayer.StPlayerDownloadTaskInfo();
            VideoDownloadRet ret = (VideoDownloadRet)LibDordatorPlayer.PlayerDownloadGetTaskInfo(taskId, out stTaskInfo);
            if (ret == VideoDownloadRet.VideoDownloadRet_Succ)
            {
                taskInfo.filePath = StringUtil.GetString(stTaskInfo.filePath);
                taskInfo.speed = stTaskInfo.speed;
                taskInfo.addSpeedByVip = stTaskInfo.increasedSpeed;
            }
            LibDordatorPlayer.ReleaseStr(stTaskInfo.filePath);
            return ret;
        }

        protected override VideoDownloadRet SDKResetTask(int taskId)
        {
            return (VideoDownloadRet)LibDordatorPlayer.PlayerDownloadResetTask(taskId);
        }

        protected override string GetLastSdkError()
        {
            System.IntPtr output;
            bool sdkRet = LibDordatorPlayer.PlayerDownloadGetLastSdkError(out output);
            DordatorLog.LogInfo(DordatorLog.MODULENAME, "GetLastSdkError errorCode: " + output.ToString());
            if (sdkRet)
            {
                string sdkErrorStr = StringUtil.GetString(output);
                LibDordatorPlayer.ReleaseStr(output);
                return sdkErrorStr;
            }
            else
            {
                return string.Format("unknown");            // 这里暂时给个默认值
            }
        }

        protected override void GetBitStream(string albumId, string tvId, int mediaType, int isVip)
        {
            LibDordatorPlayer.PlayerGetBitStream(albumId, tvId, mediaType, isVip);
        }
    }
}
