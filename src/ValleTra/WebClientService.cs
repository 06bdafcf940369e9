/*
 * Queues HTTP download tasks in four lists, one per priority, and runs them on a fixed set of ten
 * MyWebClient workers. Trig hands the head of the highest-priority non-empty list to each idle
 * worker. A worker runs its blocking download on the thread pool, either writing the body to a
 * file (optionally checking its MD5) or returning the bytes. Completion is packed into a
 * DownLoadResultData and passed to the task's callback. The worker then marks itself idle and
 * sends MessageKeyOnWebClientFree, whose receiver calls Trig again to pull the next queued task.
 * The constructor also registers Release for app quit and installs a process-wide certificate
 * validation callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System;
using System.Security.Cryptography;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using VRThreadPool;
using ValleTra;

namespace ValleTra
{
    /// <summary>
    /// 支持多线程下载
    /// 支持按优先级下载
    /// 支持文件下载和数据下载
    /// 目前只支持http下载
    /// 注意：
    /// 因为unity在ios上不支持共享buffer来下载多个文件，故这里使用了多个webclient实现
    /// </summary>
    public class WebClientService
    {
        #region DataDefine
        /// <summary>
        /// 为了提高效率，使用了优先队列
        /// </summary>
        public enum DownloadPriority
        {
            SceneImage,        //场景下载webview的背景图片
            Resource,        //场景配置资源，如模型、音频、视频以及其他文件下载
            CinemaHall,        //下载影厅资源
            Other,            //其他类型资源下载
        }

        public enum DownloadResult
        {
            DownloadSucceed,
            DownloadFailed,
        }

        /// <summary>
        /// This is the object passed to OnDownloadFinish. userdata carries the task's userParam
        /// back unchanged. data is filled only by a successful data (non-file) download and stays
        /// null for file downloads and for any failure.
        /// </summary>
        public struct DownLoadResultData
        {
            public DownloadResult ret;
            public System.Object userdata;
            public byte[] data;
        }

        /// <summary>
        /// One queued download. The constructor leaves OnProgress null and checkMd5 false, so set
        /// them after construction and before queueing. BytesTotal, BytesReceived, progress reports
        /// and the MD5 check are used only when NeedSaveFile is true.
        /// </summary>
        public class DownloadTask
        {
            public string FileName;    //下载目标路径
            public string DownLoadURL;                    //下载url
            public bool Succeed;                        //是否成功
            public long BytesReceived;                    //当前已下载字节数
            public long BytesTotal;                        //总字节数
            public System.Action<object> OnDownloadFinish;           //下载完成回调
            public LongLongVoidCallBack OnProgress;        //下载进度回调,使用事件机制回调给主线程

            public DownloadPriority Priority;            //优先级
            public bool NeedSaveFile = true;            //设置为true为保存到文件，为false则保存为字节流
            public System.Object userParam = null;      //客户端下载时带的参数
            public bool checkMd5 = false;               //是否检查md5
            public string checkedSumMd5 = string.Empty; //指定的camSaveFile里的md5值
            public DownloadTask(string url, string filename,DownloadPriority priority,System.Action<object> OnFinish = null, bool needSave = true,System.Object userParam = null)
            {
                DownLoadURL = url;
                FileName = filename;
                OnDownloadFinish = OnFinish;
                Succeed = false;
                BytesReceived = 0;
                BytesTotal = 0;
                Priority = priority;
                NeedSaveFile = needSave;
                this.userParam = userParam;
            }
        }
        #endregion
        #region PublicInterface
        /// <summary>
        /// Queues a data-only, SceneImage-priority download whose callback receives a
        /// DownLoadResultData carrying param as userdata. No file name is needed because the data
        /// path never reads FileName.
        /// </summary>
        public void PrepareDownload(string url, System.Action<object> callback, System.Object param)
        {
            DordatorLog.LogDebug("UNITY", "DordaTorDownload, add task, file : " + url);
            DownloadTask task = new DownloadTask(url, string.Empty, DownloadPriority.SceneImage, callback, false, param);
            OnDownloadTask(task);
        }

        /// <summary>
        /// Adds the task to its priority's list under that list's lock, then calls Trig so an idle
        /// client can start it at once. A Priority outside the four enum values matches no case, so
        /// that task is not queued.
        /// </summary>
        public void OnDownloadTask(DownloadTask task)
        {
            switch (task.Priority)
            {
                case DownloadPriority.SceneImage:
                    lock (mLockTasksSceneImage)
                    {
                        mTasksSceneImage.Add(task);
                    }
                    break;
                case DownloadPriority.Resource:
                    lock (mLockTasksResource)
                    {
                        mTasksResource.Add(task);
                    }
                    break;
                case DownloadPriority.CinemaHall:
                    lock (mLockTasksCinemaHall)
                    {
                        mTasksCinemaHall.Add(task);
                    }
                    break;
                case DownloadPriority.Other:
                    lock (mLockTasksOther)
                    {
                        mTasksOther.Add(task);
                    }
                    break;
            }
            Trig();
        }
        #endregion

        #region PrivateInterface
        /// <summary>
        /// Walks clients 0 to 9. Each idle client takes the head of the first non-empty list, in
        /// the order SceneImage, Resource, CinemaHall, Other, and the continue moves on to the next
        /// client, so a client gets at most one task per pass. Example: three idle clients, one
        /// SceneImage task and five Resource tasks. The first client gets the scene image, the next
        /// two get the first two Resource tasks, and three Resource tasks stay queued.
        /// </summary>
        private void Trig()
        {
            for (int i = 0; i < mWebClientSize; i++)
            {
                MyWebClient client;
                mWebClientDictionery.TryGetValue(i, out client);
                if (client != null)
                {
                    // The busy flag is set in SetCurrentTask before the download starts and
                    // cleared in OnDownloadFinish.
                    if (!client.Downloading())
                    {
                        lock (mLockTasksSceneImage)
                        {
                            if (mTasksSceneImage.Count > 0)
                            {
                                DownloadTask task = mTasksSceneImage[0];
                                client.SetCurrentTask(task);
                                // Remove drops the first matching reference, which is this head
                                // element, so the list stays first in, first out.
                                mTasksSceneImage.Remove(task);
                                continue;
                            }
                        }
                        lock (mLockTasksResource)
                        {
                            if (mTasksResource.Count > 0)
                            {
                                DownloadTask task = mTasksResource[0];
                                client.SetCurrentTask(task);
                                mTasksResource.Remove(task);
                                continue;
                            }
                        }
                        lock (mLockTasksCinemaHall)
                        {
                            if (mTasksCinemaHall.Count > 0)
                            {
                                DownloadTask task = mTasksCinemaHall[0];
                                client.SetCurrentTask(task);
                                mTasksCinemaHall.Remove(task);
                                continue;
                            }
                        }
                        lock (mLockTasksOther)
                        {
                            if (mTasksOther.Count > 0)
                            {
                                DownloadTask task = mTasksOther[0];
                                client.SetCurrentTask(task);
                                mTasksOther.Remove(task);
                                continue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches still-queued tasks for an exact URL match in priority order and returns the
        /// first one found, or null if none matches.
        /// </summary>
        private DownloadTask GetTask(string url)
        {
            DownloadTask task = null;
            task = mTasksSceneImage.Find(e => url == e.DownLoadURL);
            if(task == null){
                task = mTasksResource.Find(e => url == e.DownLoadURL);
            }
            if (task == null){
                task = mTasksCinemaHall.Find(e => url == e.DownLoadURL);
            }
            if (task == null){
                task = mTasksOther.Find(e => url == e.DownLoadURL);
            }
            return task;
        }

        /// <summary>
        /// Sets how many clients the constructor builds and Trig and Release walk. Each client runs
        /// one download at a time, so at most ten downloads run at once.
        /// </summary>
        private int mWebClientSize = 10;
        /// <summary>
        /// Each client sends this key with its id when it goes idle; OnWebClientFree ignores the id
        /// and reruns Trig over all clients.
        /// </summary>
        public const string MessageKeyOnWebClientFree = "MessageKeyOnWebClientFree";
        private void OnWebClientFree(System.Object msg)
        {
            Trig();
        }

        /// <summary>
        /// Runs on app quit. It cancels and disposes every client, then clears the client map and
        /// all four queues; queued tasks are dropped without their callbacks being called.
        /// </summary>
        private void Release()
        {
            for(int i = 0; i < mWebClientSize; i++){
                MyWebClient client;
                mWebClientDictionery.TryGetValue(i, out client);
                client.Release();
            }
            mWebClientDictionery.Clear();
            mTasksSceneImage.Clear();
            mTasksResource.Clear();
            mTasksCinemaHall.Clear();
            mTasksOther.Clear();
        }
        #endregion

        #region Data
        /// <summary>
        /// WebClient whose requests carry a timeout in milliseconds. The default here is 30
        /// seconds, but MyWebClient sets 25 seconds on each instance it creates.
        /// </summary>
        public class MyTimeOutWebClient : WebClient
        {
            private int mTimeOut = 30 * 1000;

            public MyTimeOutWebClient()
                : base()
            {
            }

            public int TimeOut
            {
                get
                {
                    return this.mTimeOut;
                }
                set
                {
                    this.mTimeOut = value;
                }
            }

            /// <summary>
            /// Sets WebRequest.Timeout on each request the client creates so synchronous OpenRead
            /// calls don't wait without limit. The address goes to the server the setting names.
            /// </summary>
            protected override WebRequest GetWebRequest(Uri address)
            {
                WebRequest request = base.GetWebRequest(DomainUtils.StandIn(address));
                request.Timeout = this.TimeOut;
                return request;
            }
        }

        /// <summary>
        /// A worker that owns one MyTimeOutWebClient and holds at most one task. The flow is
        /// SetCurrentTask, then StartDownload queues the work on the thread pool; when the pool
        /// finishes, OnThreadPoolFinish calls OnDownloadFinish, which runs the task callback and
        /// announces that the client is free.
        /// </summary>
        public class MyWebClient
        {
            public MyWebClient(int clientId)
            {
                this.mClient = new MyTimeOutWebClient();
                this.mClient.TimeOut = 25 * 1000;
                this.mClientId = clientId;
                // The field initializer runs before this body, so the id is appended to the base
                // key. For example, client 3 registers "MessageKeyOnDownloadFinish3" with
                // OnDownloadFinish as its receiver.
                MessageKeyOnDownloadFinish += clientId;
                VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageKeyOnDownloadFinish, OnDownloadFinish);
            }

            public void Release()
            {
                this.mClient.CancelAsync();
                this.mClient.Dispose();
            }

            public bool Downloading()
            {
                return mIsDownloading;
            }

            /// <summary>
            /// Returns false without starting anything if a task is already held. Otherwise it
            /// marks the client busy before starting, so a concurrent Trig pass sees it as busy.
            /// </summary>
            public bool SetCurrentTask(DownloadTask task)
            {
                if (mCurrentTask != null)
                {
                    return false;
                }
                mIsDownloading = true;
                mCurrentTask = task;
                StartDownload();
                return true;
            }

            private string MessageKeyOnDownloadFinish = "MessageKeyOnDownloadFinish";
            /// <summary>
            /// Drops the reference to the finished task; when no task is held, this does nothing.
            /// </summary>
            public void ClearCurrentTask()
            {
                if (mCurrentTask == null)
                {
                    return;
                }
                if (this.mCurrentTask.OnDownloadFinish != null)
                {
                    mCurrentTask = null;
                }
                mCurrentTask = null;
            }

            /// <summary>
            /// Picks the path from NeedSaveFile. File downloads run on the AssetDownload pool. Data
            /// downloads run on the PosterImage pool for SceneImage priority and on AssetDownload
            /// otherwise. Both lambdas read mCurrentTask when they execute on the pool thread, and
            /// rely on it staying set until OnDownloadFinish clears it.
            /// </summary>
            private void StartDownload()
            {
                DordatorLog.LogDebug("UNITY", "WebClientService::StartDownload: " + mCurrentTask.DownLoadURL);
                if (mCurrentTask != null)
                {
                    if (mCurrentTask.NeedSaveFile)
                    {
                        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.AssetDownload,
                            (param) =>
                        {
                            DordatorLog.LogDebug("UNITY", "WebClientService::DownloadFile: " + mCurrentTask.DownLoadURL);
                            DownLoadResultData ret = new DownLoadResultData();
                            ret.userdata = mCurrentTask.userParam;//下载携带信息原封不动给回去
                            try
                            {
                                // OpenRead blocks this pool thread until the response starts;
                                // ResponseHeaders is available only after the call returns.
                                Stream stream = mClient.OpenRead(new System.Uri(mCurrentTask.DownLoadURL));
                                long len;
                                byte[] bytes;
                                using (stream)
                                {
                                    // If the header is absent, the indexer yields null and
                                    // Convert.ToInt64 of a null string gives 0. The length check
                                    // then only requires a non-empty body.
                                    len = Convert.ToInt64(mClient.ResponseHeaders["Content-Length"]);
                                    mCurrentTask.BytesTotal = len;
                                    bytes = ReadFully(stream, mCurrentTask);
                                }

                                int count = bytes.Length;

                                // Success needs at least one byte and no fewer than the declared
                                // length. Example: Content-Length 1000 with 1000 bytes read
                                // passes; 600 bytes read fails; an empty body always fails.
                                if (bytes.Length > 0 && (count >= len))
                                {
                                    if (System.IO.File.Exists(mCurrentTask.FileName))
                                    {
                                        System.IO.File.Delete(mCurrentTask.FileName);
                                    }

                                    // The result is set to success before the MD5 check, which can
                                    // downgrade it. The bytes are written before the check, so on
                                    // a mismatch the file stays on disk and only the result
                                    // reports failure.
                                    ret.ret = DownloadResult.DownloadSucceed;
                                    System.IO.FileStream _FileStream = new System.IO.FileStream(mCurrentTask.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                                    _FileStream.Write(bytes, 0, bytes.Length);
                                    if (mCurrentTask.checkMd5)
                                    {
                                        // An empty expected hash skips verification and leaves the
                                        // result as succeeded.
                                        if (string.IsNullOrEmpty(mCurrentTask.checkedSumMd5))
                                        {
                                            DordatorLog.LogError("UNITY", "WebClientService::DownloadFile checkedMd5 is Null Skip CheckMd5");
                                        }
                                        else
                                        {
                                            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
                                            {
                                                byte[] md5Bytes = md5.ComputeHash(bytes);
                                                // BitConverter produces uppercase pairs joined by
                                                // hyphens, so bytes 0x9E,0x10 give "9E-10", which
                                                // becomes "9e10". The comparison below is ordinal,
                                                // so checkedSumMd5 must be 32 lowercase hex
                                                // characters to match.
                                                string md5Hex = System.BitConverter.ToString(md5Bytes).Replace("-", string.Empty).ToLowerInvariant();
                                                DordatorLog.LogInfo("UNITY", "WebClientService::DownloadFile Md5 str=" + md5Hex + " checkedMd5 str=" + mCurrentTask.checkedSumMd5);
                                                if (!md5Hex.Equals(mCurrentTask.checkedSumMd5))
                                                {
                                                    DordatorLog.LogError("UNITY", "WebClientService::DownloadFile CheckMd5 Fail");
                                                    ret.ret = DownloadResult.DownloadFailed;
                                                }
                                                else
                                                {
                                                    DordatorLog.LogInfo("UNITY", "WebClientService::DownloadFile CheckMd5 Success");
                                                }
                                            }
                                        }
                                    }
                                    _FileStream.Flush();
                                    _FileStream.Close();
                                }
                                else
                                {
                                    ret.ret = DownloadResult.DownloadFailed;
                                }
                            }
                            catch (Exception e)
                            {
                                // Any file at FileName is deleted on an exception, including one
                                // that existed before the download started.
                                if (System.IO.File.Exists(mCurrentTask.FileName))
                                {
                                    System.IO.File.Delete(mCurrentTask.FileName);
                                }
                                ret.ret = DownloadResult.DownloadFailed;
                                DordatorLog.LogError("UNITY", "WebClientService::DownloadFile Exception->" + e.Message);
                            }
                            DordatorLog.LogInfo("UNITY", "WebClientService::DownloadFile Ret::" + ret.ret);
                            // This value reaches the completion lambda as result and is forwarded
                            // unchanged to the task callback.
                            return ret;
                        }
                        ,
                        (ClientHandle handle, TaskStatus status, object result) =>
                        {
                            OnThreadPoolFinish(handle, status, result);
                        }
                        , "WebClientService::DownloadFile", null);
                    }
                    else
                    {
                        // Scene images use the PosterImage pool; all other data downloads use
                        // AssetDownload.
                        ThreadPoolType type = ThreadPoolType.PosterImage;
                        if (mCurrentTask.Priority == DownloadPriority.SceneImage)
                        {
                            type = ThreadPoolType.PosterImage;
                        }
                        else
                        {
                            type = ThreadPoolType.AssetDownload;
                        }
                        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(type,
                            (param) =>
                        {
                            DordatorLog.LogDebug("UNITY", "WebClientService::DownloadData:" + mCurrentTask.DownLoadURL);
                            DownLoadResultData ret = new DownLoadResultData();
                            try
                            {
                                Stream stream = mClient.OpenRead(new System.Uri(mCurrentTask.DownLoadURL));
                                long len;
                                byte[] bytes;
                                using (stream)
                                {
                                    len = Convert.ToInt64(mClient.ResponseHeaders["Content-Length"]);

                                    // No task is passed, so data downloads update neither
                                    // BytesReceived nor progress, and BytesTotal stays 0.
                                    bytes = ReadFully(stream);
                                }
                                int count = bytes.Length;
                                if (bytes.Length > 0 && (count >= len))
                                {
                                    ret.userdata = mCurrentTask.userParam;
                                    ret.ret = DownloadResult.DownloadSucceed;
                                    ret.data = bytes;
                                }
                                else
                                {
                                    ret.userdata = mCurrentTask.userParam;
                                    ret.ret = DownloadResult.DownloadFailed;
                                    ret.data = null;
                                    DordatorLog.LogError("UNITY", "WebClientService::DownloadData Failed, bytes not match." + mCurrentTask.DownLoadURL);
                                }
                            }
                            catch (Exception e)
                            {
                                string message = string.Format("WebClientService failed. url[{0}] exception[{1}]", mCurrentTask.DownLoadURL, e);
                                DordatorLog.LogError("UNITY", message);
                                ret.userdata = mCurrentTask.userParam;
                                ret.ret = DownloadResult.DownloadFailed;
                                ret.data = null;
                            }
                            return ret;
                        }
                        ,
                        (ClientHandle handle, TaskStatus status, object result) =>
                        {
                            OnThreadPoolFinish(handle, status, result);
                        }
                        , "WebClientService::DownloadData", null);
                    }
                }
            }

            /// <summary>
            /// Copies the stream into memory in reads of at most 16384 bytes until Read returns 0,
            /// so the whole body is held in memory. When a task is given, each chunk is added to
            /// BytesReceived, and if OnProgress is set, one Update event action is registered per
            /// chunk. Example: a 40000-byte body read in full buffers posts progress at 16384,
            /// 32768 and 40000.
            /// </summary>
            public static byte[] ReadFully(Stream input, DownloadTask task=null)
            {
                byte[] buffer = new byte[16384];
                using (MemoryStream ms = new MemoryStream())
                {
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, read);
                        if (task != null)
                        {
                            task.BytesReceived += read;
                            if (task.OnProgress != null)
                            {
                                // Copy into locals so the deferred action reports this chunk's
                                // numbers, not values changed by later reads.
                                var call = task.OnProgress;
                                var r = task.BytesReceived;
                                var t = task.BytesTotal;
                                // Progress is not invoked on the worker thread; it runs later,
                                // from GameObjectService's Update event.
                                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update,
                                    (par) =>
                                    {
                                        call(r, t);
                                    }
                            , null);
                            }
                        }
                    }
                    return ms.ToArray();
                }
            }
            /// <summary>
            /// handle and status are ignored; result is the DownLoadResultData returned by the
            /// download lambda.
            /// </summary>
            private void OnThreadPoolFinish(ClientHandle handle, TaskStatus status, object result)
            {
                DordatorLog.LogInfo("UNITY", "WebClientService::OnThreadPoolFinish");
                OnDownloadFinish(result);
            }
            /// <summary>
            /// The task callback runs before the client is marked idle. If the callback queues a
            /// new task, that Trig pass still sees this client as busy; the free message sent at
            /// the end then runs Trig again to pick the task up.
            /// </summary>
            public void OnDownloadFinish(System.Object msg)
            {
                if(this.mCurrentTask.OnDownloadFinish != null){
                    this.mCurrentTask.OnDownloadFinish(msg);
                }
                ClearCurrentTask();
                mIsDownloading = false;
                VRServiceManager.GetMessageService().SendMessage(WebClientService.MessageKeyOnWebClientFree, mClientId);
            }

            private MyTimeOutWebClient mClient;
            /// <summary>
            /// Marked volatile because it is written when a task is assigned or cleared and read
            /// from thread-pool threads.
            /// </summary>
            private volatile DownloadTask mCurrentTask;
            private int mClientId;
            private bool mIsDownloading = false;
        }

        /// <summary>
        /// Rejects at once on a host name mismatch or a missing certificate. For any other policy
        /// error, every chain status other than RevocationStatusUnknown triggers a rebuild with
        /// online revocation checking over the whole chain and a one-minute retrieval timeout; any
        /// failed rebuild rejects the certificate. If every status is RevocationStatusUnknown, the
        /// certificate is accepted.
        /// </summary>
        public bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            bool isOk = true;
            // A certificate for another host, or none at all, is never accepted.
            if ((sslPolicyErrors & (System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch | System.Net.Security.SslPolicyErrors.RemoteCertificateNotAvailable)) != System.Net.Security.SslPolicyErrors.None)
            {
                return false;
            }
            // If there are errors in the certificate chain,
            // look at each error to determine the cause.
            if (sslPolicyErrors != System.Net.Security.SslPolicyErrors.None)
            {
                for (int i = 0; i < chain.ChainStatus.Length; i++)
                {
                    if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
                    {
                        chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                        chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                        chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                        chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                        bool chainIsValid = chain.Build((X509Certificate2)certificate);
                        if (!chainIsValid)
                        {
                            isOk = false;
                        }
                    }
                }
            }
            return isOk;
        }
        #endregion

        #region BaseClass
        /// <summary>
        /// The ten clients are built first, and each registers its own finish receiver through
        /// MessageService. Then the queues and their lock objects are created, the free-message
        /// receiver and the app-quit Release are registered, and the certificate callback is
        /// installed. VRServiceManager.GetWebClientService creates the single instance through
        /// Create.
        /// </summary>
        protected WebClientService()
        {
            mWebClientDictionery = new Dictionary<int, MyWebClient>();
            for(int i = 0; i < mWebClientSize; i++){
                mWebClientDictionery.Add(i, new MyWebClient(i));
            }
            mTasksSceneImage = new List<DownloadTask>();
            mTasksResource = new List<DownloadTask>();
            mTasksCinemaHall = new List<DownloadTask>();
            mTasksOther = new List<DownloadTask>();
            mLockTasksSceneImage = new object();
            mLockTasksResource = new object();
            mLockTasksCinemaHall = new object();
            mLockTasksOther = new object();
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageKeyOnWebClientFree, OnWebClientFree);
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.AppQuit,
                (param) =>
            {
                Release();
            },
            null);
            // ServicePointManager is process-wide, so this replaces any earlier callback for every
            // HttpWebRequest-based connection in the app.
            ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
        }
        public static WebClientService Create()
        {
            return new WebClientService();
        }
        #endregion

        #region private_member
        /// <summary>
        /// Keys run from 0 to mWebClientSize - 1; Trig and Release look clients up by these keys.
        /// </summary>
        private Dictionary<int, MyWebClient> mWebClientDictionery;
        /// <summary>
        /// Each priority list is first in, first out and is guarded by its matching lock object
        /// below.
        /// </summary>
        private List<DownloadTask> mTasksSceneImage;
        private List<DownloadTask> mTasksResource;
        private List<DownloadTask> mTasksCinemaHall;
        private List<DownloadTask> mTasksOther;
        private readonly object mLockTasksSceneImage;
        private readonly object mLockTasksResource;
        private readonly object mLockTasksCinemaHall;
        private readonly object mLockTasksOther;
        #endregion
    }
}
