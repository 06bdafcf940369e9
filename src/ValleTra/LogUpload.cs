/*
 * A MonoBehaviour that uploads the newest local log files to a collection endpoint. Upload creates
 * one GameObject named by LogTag and configures its component; if that object already exists, the
 * call fails at once through the callback. Unity then calls Start, which lists up to m_Count log
 * files newest first, switches the logging mode, and queues one thread-pool task per file to read
 * its tail, wrap it in a JSON record and gzip it. Each task's completion either starts
 * UploadRoutine or records an error, and both paths end in UploadComplete, which counts down,
 * reports progress and, after the last file, restores the log mode, calls back and destroys the
 * GameObject.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace ValleTra
{
    public class LogUpload : MonoBehaviour
    {
        private const string LogTag = "LogUpload";
        public static readonly string m_UploadURL = "http://tracker.example/naja/log/collect_log";
        /// <summary>
        /// Per-file read cap: a larger file is read from its last 3 MiB only.
        /// </summary>
        private const int MaxUpload = 3 * 1024 * 1024; //3M
        private string m_Descript = string.Empty;
        private string m_Path = string.Empty;
        private int m_Type = 0;
        /// <summary>
        /// Most files to upload; also the denominator of the progress fraction.
        /// </summary>
        private int m_Count = 0;
        /// <summary>
        /// Holds the logging mode that was active before the upload so UploadComplete can restore
        /// it.
        /// </summary>
        private int m_LogMode = (int)QyLog.logMode.SDK_QYLOG_MODE_BOTH;
        private RequestCallback m_Callback = null;
        private RequestProgress m_Progress = null;
        /// <summary>
        /// Files not yet finished; every finished or failed file calls UploadComplete once, which
        /// decrements it.
        /// </summary>
        private int m_UploadLeft = 0;
        /// <summary>
        /// Set on any failure; the callback receives its negation as the success flag.
        /// </summary>
        private bool m_HasError = false;

        /// <summary>
        /// Error text per file, keyed by path, or by "unknown" plus an index when no path is known;
        /// stays empty when everything succeeds.
        /// </summary>
        private Dictionary<string, string> m_ResultInfo = new Dictionary<string, string>();

        /// <summary>
        /// Task parameter handed to the thread-pool worker for one file.
        /// </summary>
        public class UploadInfo
        {
            public string path;
            public int tp;
            public string descript;
        }

        /// <summary>
        /// Worker result for one file: the gzip body, or an exception message when reading or
        /// building it failed.
        /// </summary>
        public class ContentResult
        {
            public byte[] content;
            public string path = string.Empty;
            public string excption = string.Empty;
        }

        /// <summary>
        /// Field names become the JSON keys written by JsonUtility, so renaming a field changes the
        /// uploaded record.
        /// </summary>
        public class UploadRecord
        {
            public string _bizType = string.Empty;
            public string p1 = string.Empty;
            public string p2 = string.Empty;
            public string u = string.Empty;
            public string pu = string.Empty;
            public string ua_model = string.Empty;
            public string os = string.Empty;
            public string mkey = string.Empty;
            public string v = string.Empty;
            public string de = string.Empty;
            public string net_work = string.Empty;
            public string rn = string.Empty;
            public string tp = string.Empty;
            public string description = string.Empty;
            public string log_content = string.Empty;
        }

        /// <summary>
        /// Serializable so JsonUtility can fill it from the server reply; only code is checked.
        /// </summary>
        [Serializable]
        private class ServerResponse
        {
            public string code;
            public string msg;
        }

        public delegate void RequestCallback(bool bok, Dictionary<string, string> result);
        public delegate void RequestProgress(float progress);

        public static void Upload(int tp = 0, string description = "", int count = 1, string path = "", RequestCallback callback = null, RequestProgress callbackProg = null)
        {
            // The GameObject name acts as a lock: only one upload runs at a time, and the lock
            // clears when UploadComplete destroys the object.
            GameObject go = GameObject.Find(LogTag);
            if (go != null)
            {
                if (callback != null)
                {
                    Dictionary<string, string> errorData = new Dictionary<string, string>
                    {
                        {"unknown", "upload in progress"}
                    };
                    // An exception from the caller's callback is swallowed so it never escapes
                    // Upload.
                    try
                    {
                        callback(false, errorData);
                    }
                    catch (Exception)
                    {

                    }
                }
                return;
            }
            go = new GameObject(LogTag);
            // Fields are set right after AddComponent; Unity calls Start later, before the
            // component's first Update, so Start sees these values.
            LogUpload logUpload = go.AddComponent<LogUpload>();

            logUpload.m_Type = tp;
            logUpload.m_Descript = description;
            logUpload.m_Count = count;
            logUpload.m_Path = path;
            logUpload.m_Callback = callback;
            logUpload.m_Progress = callbackProg;
        }

        /// <summary>
        /// Fills an UploadRecord with device and app identifiers from StatisticWorker,
        /// PlatformManager and StatisticEntity plus the given log text, serializes it to JSON and
        /// returns the gzipped UTF-8 bytes. NDCollect reuses it with tp 1000.
        /// </summary>
        public static byte[] GetTrackerContent(string log, int tp, string descript)
        {
            string jsonTracker = string.Empty;
            UploadRecord uploadRecord = new UploadRecord();
            uploadRecord._bizType = "ivr_schema";
            uploadRecord.p1 = PlatformManager.GetLongYuan_p1();
            uploadRecord.p2 = StatisticWorker.GetP2();
            uploadRecord.u = StatisticWorker.GetU();
            uploadRecord.pu = StatisticWorker.GetPu();
            uploadRecord.ua_model = StatisticWorker.GetUA();
            uploadRecord.os = StatisticWorker.GetOS();
            uploadRecord.mkey = StatisticWorker.GetChannel();
            uploadRecord.v = StatisticEntity.GetAppVersion();
            uploadRecord.de = VRServiceManager.GetSystemInfoService().StatisticGUID;
            uploadRecord.net_work = StatisticEntity.GetNetworkInfoProperty().ToString();
            uploadRecord.rn = UnityEngine.Util.GetRandomInt(int.MaxValue).ToString();
            uploadRecord.tp = tp.ToString();
            uploadRecord.description = descript;
            uploadRecord.log_content = log;
            jsonTracker = JsonUtility.ToJson(uploadRecord);
            // Only the first 1000 characters are logged to keep debug output short; the full JSON
            // is still compressed.
            if (jsonTracker.Length > 1000)
            {
                DordatorLog.LogDebug(LogTag, "log content: " + jsonTracker.Substring(0, 1000) + " ...");
            }
            else
            {
                DordatorLog.LogDebug(LogTag, "log content: " + jsonTracker);
            }

            return GZipUtil.GZipCompressString(jsonTracker);
        }


        void Start()
        {
            // An empty path falls back to the "qlog" folder under Application.persistentDataPath.
            if(m_Path == string.Empty)
            {
                m_Path = string.Format("{0}/{1}", Application.persistentDataPath, "qlog");
            }

            string[] logFilePaths = GetUploadLogPaths(m_Path, m_Count);
            m_UploadLeft = logFilePaths.Length;

            // Saved before the early return below so UploadComplete always has a mode to restore.
            m_LogMode = QyLog.qlGetLogMode();
            // With no files, UploadComplete drops the count from 0 to -1, which still passes its
            // <= 0 test, so the callback reports success with empty results and the object is
            // destroyed.
            if (m_UploadLeft <= 0)
            {
                UploadComplete();
                return;
            }
            // Forced for the whole upload and put back by UploadComplete once the count reaches
            // zero.
            QyLog.qlSetLogMode((int)QyLog.logMode.SDK_QYLOG_MODE_BOTH);

            for (int index = 0; index < logFilePaths.Length; ++index)
            {
                string filepath = logFilePaths[index];
                DordatorLog.LogDebug(LogTag, "log upload: filepath = " + filepath);
                if (filepath == string.Empty)
                {
                    m_ResultInfo["unknown" + index] = "file path invalid";
                    m_HasError = true;
                    continue;
                }

                
                UploadInfo ui = new UploadInfo();
                // Tags each part with its position, e.g. description "crash" with three files
                // gives "crash-3/1", "crash-3/2" and "crash-3/3".
                ui.descript = m_Descript + "-" + logFilePaths.Length + "/" + (index + 1);
                ui.path = filepath;
                ui.tp = m_Type;
                // The first delegate runs on a TVAPI pool thread and does the file read and
                // compression; the second receives that delegate's ContentResult as arg along with
                // the task status. ui is passed as the task parameter.
                VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI,
                    (obj) =>
                    {
                        UploadInfo ui2 = (UploadInfo)obj;
                        ContentResult cr = new ContentResult();
                        try
                        {
                            if(ui2 == null)
                            {
                                cr.excption = "GetUploadContent invalid";
                                DordatorLog.LogError(LogTag, "GetUploadContent: param is invalid");
                                m_HasError = true;
                                return cr;
                            }
                            cr.path = ui2.path;
                            // Any exception here, such as a missing file, is kept in cr.excption
                            // and the result is still returned, so the completion delegate sees
                            // the failure.
                            cr.content = GetUploadContent(ui2.path, ui2.tp, ui2.descript);
                        }
                        catch (Exception e)
                        {
                            cr.excption = e.Message;
                            m_HasError = true;
                            DordatorLog.LogError(LogTag, "log upload: exception = " + e.Message + "," + e.StackTrace);
                        }
                        return cr;
                    },
                    (handle, status, arg) =>
                    {
                        ContentResult cr = (ContentResult)arg;
                        if(status.Success)
                        {
                            // A task that finished can still have failed: error text or missing
                            // content is recorded under the path and the file is counted as done.
                            if (cr == null || !string.IsNullOrEmpty(cr.excption) || cr.content == null)
                            {
                                string path = cr == null || string.IsNullOrEmpty(cr.path) ? "unknown" + index : cr.path;
                                string excp = cr == null ? "unknown" : cr.excption;
                                if (string.IsNullOrEmpty(excp) && cr.content == null)
                                {
                                    excp = "content is null";
                                }
                                m_ResultInfo[path] = excp;
                                m_HasError = true;
                                DordatorLog.LogError(LogTag, "log upload: " + path + "," + excp);
                                UploadComplete();
                            }
                            else
                            {
                                // Only content that was built goes to the HTTP upload;
                                // UploadRoutine calls UploadComplete itself when it ends.
                                StartCoroutine(UploadRoutine(cr));
                            }
                        }
                        else
                        {
                            // The task itself failed; the inner exception's message and stack
                            // trace, when present, are appended to the stored text.
                            string result = "failed,";
                            if(status.InnerException != null)
                            {
                                result += status.InnerException.Message;
                                result += status.InnerException.StackTrace;
                            }
                            string path = (cr == null || string.IsNullOrEmpty(cr.path)) ? "unknown" + index : cr.path;
                            m_ResultInfo[path] = result;
                            m_HasError = true;
                            DordatorLog.LogError(LogTag, "log upload: " + path + "," + result);
                            UploadComplete();
                        }
                    },
                    "UploadLog" + index, ui);
            }
        }


        /// <summary>
        /// Returns full paths of the newest count files matching the log name pattern. A missing
        /// directory, no matches or count &lt;= 0 gives an empty array; e.g. five files with count
        /// 3 gives the three most recently written.
        /// </summary>
        private string[] GetUploadLogPaths(string path, int count)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            string[] result = new string[0];
            if (!dir.Exists)
            {
                return result;
            }
            FileInfo[] files = dir.GetFiles("qiyilog*");
            if (files.Length <= 0)
            {
                return result;
            }
            Array.Sort(files,
                (f1, f2) =>
                {
                    // Compares f2 with f1 to sort newest first.
                    return f2.LastWriteTime.CompareTo(f1.LastWriteTime);
                });

            if (count <= 0)
            {
                return result;
            }

            List<string> pathList = new List<string>();
            int end = files.Length > count ? count : files.Length;
            for (int idx = 0; idx < end; ++idx)
            {
                pathList.Add(files[idx].FullName);
            }
            return pathList.ToArray();
        }

        private byte[] GetUploadContent(string fileupload, int tp, string descript)
        {
            string content = string.Empty;
            using (StreamReader sr = new StreamReader(fileupload))
            {
                // Seeks to MaxUpload bytes before the end so only the latest part of a large file
                // is read.
                if(sr.BaseStream.Length > MaxUpload)
                {
                    sr.BaseStream.Seek(-MaxUpload, SeekOrigin.End);
                }
                content = sr.ReadToEnd();
            }

            return GetTrackerContent(content, tp, descript);
        }

        private IEnumerator UploadRoutine(ContentResult cr)
        {
            if (cr != null && cr.content != null)
            {
                // The body is the gzip bytes, declared through Content-Encoding; the reply is
                // buffered so its JSON can be checked.
                UnityWebRequest req = new UnityWebRequest(m_UploadURL, "POST");
                req.SetRequestHeader("Content-Encoding", "gzip");
                req.uploadHandler = new UploadHandlerRaw(cr.content);
                req.downloadHandler = new DownloadHandlerBuffer();
                yield return req.SendWebRequest();
                // Only network-level failures land here; any reply that arrives is judged by its
                // body below.
                if (req.isNetworkError)
                {
                    m_HasError = true;
                    m_ResultInfo[cr.path] = req.error;
                    DordatorLog.LogError(LogTag, "log upload: error = " + req.error);
                }
                else
                {
                    string response = req.downloadHandler.text;
                    ServerResponse sr = null;
                    try
                    {
                        sr = JsonUtility.FromJson<ServerResponse>(response);
                    }
                    catch (Exception e)
                    {
                        DordatorLog.LogError(LogTag, "log upload: error = " + e.Message);
                        sr = null;
                    }
                    // Success needs a parsed reply whose code is exactly "A00000"; otherwise the
                    // raw reply text is stored as that file's error.
                    if(sr == null || sr.code != "A00000")
                    {
                        m_HasError = true;
                        m_ResultInfo[cr.path] = response;
                    }
                }
            }
            // Runs whether or not a request was sent, so each file counts down exactly once.
            UploadComplete();
        }

        private void UploadComplete()
        {
            m_UploadLeft--;

            if (m_Progress != null)
            {
                try
                {
                    // Progress is (m_Count - m_UploadLeft) / m_Count; e.g. m_Count 3 with three
                    // files reports 1/3 after the first file completes.
                    m_Progress(m_Count > 0 ? ((float)(m_Count - m_UploadLeft))/(float)m_Count : 0.0f);
                }
                catch (Exception e)
                {
                    DordatorLog.LogError(LogTag, "log upload: callback exception = " + e.Message);
                }

            }


            // Last file done: restores the logging mode, reports through m_Callback, and destroys
            // the GameObject, which frees the name for the next Upload.
            if (m_UploadLeft <= 0)
            {
                QyLog.qlSetLogMode(m_LogMode);
                DordatorLog.LogDebug(LogTag, "log upload finished!");
                if (m_Callback != null)
                {
                    try
                    {
                        m_Callback(!m_HasError, m_ResultInfo);
                    }
                    catch(Exception e)
                    {
                        DordatorLog.LogError(LogTag, "log upload: callback exception = " + e.Message);
                    }
                }
                Destroy(gameObject);
            }
        }

    }
}
