/*
 * Builds one thread pool per configured type at construction and sends task queueing and
 * cancellation to the pool for a given type. The pools are kept in a dictionary keyed by
 * ThreadPoolType, and all of them are destroyed when the app quit event fires. Initialize and
 * Uninitialize only toggle the flag, because the pools already exist once the constructor returns.
 */
using System;
using System.Collections.Generic;
using VRThreadPool;
using ThreadPriority = System.Threading.ThreadPriority;

namespace ValleTra
{
    public class ThreadPoolManagerService : VRService
    {
        private List<ThreadPoolConfig> mConfigList;
        private Dictionary<ThreadPoolType, ThreadPool> mThreadPoolDic;

        /// <summary>
        /// Each entry pairs a type with its maximum threads, minimum threads and priority. TVAPI,
        /// for example, may grow to 12 threads, keeps 2 and runs AboveNormal, while Single is held
        /// to one thread. A type listed twice would make Dictionary.Add throw ArgumentException.
        /// </summary>
        protected ThreadPoolManagerService()
        {
            List<ThreadPoolConfig> list = new List<ThreadPoolConfig>();
            list.Add(new ThreadPoolConfig(ThreadPoolType.PosterImage, 4, 2, ThreadPriority.Normal));            // 播放页标清海报图
            list.Add(new ThreadPoolConfig(ThreadPoolType.TVAPI, 12, 2, ThreadPriority.AboveNormal));                 // 电视剧接口
            list.Add(new ThreadPoolConfig(ThreadPoolType.Login, 4, 2, ThreadPriority.AboveNormal));                 // 登录
            list.Add(new ThreadPoolConfig(ThreadPoolType.IO, 100, 1, ThreadPriority.Normal));              // 本地IO读图片
            list.Add(new ThreadPoolConfig(ThreadPoolType.AssetDownload, 2, 1, ThreadPriority.BelowNormal));
            list.Add(new ThreadPoolConfig(ThreadPoolType.PrimaryHistory, 2, 1, ThreadPriority.BelowNormal));
            list.Add(new ThreadPoolConfig(ThreadPoolType.VideoPlay, 4, 1, ThreadPriority.AboveNormal));
            list.Add(new ThreadPoolConfig(ThreadPoolType.Single, 1, 1, ThreadPriority.Normal));
            list.Add(new ThreadPoolConfig(ThreadPoolType.MetaDownload, 2, 1, ThreadPriority.Normal));

            mConfigList = list;

            mThreadPoolDic = new Dictionary<ThreadPoolType, ThreadPool>();
            for (int i = 0; i < mConfigList.Count; ++i)
            {
                // The pool name is the enum's string form, for example "TVAPI".
                mThreadPoolDic.Add(mConfigList[i].Type,  new ThreadPool(mConfigList[i].Type.ToString(),
                    mConfigList[i].MaxCount, mConfigList[i].MinCount, mConfigList[i].Priority));
            }

            // Destroys every pool when the app quit event fires.
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.AppQuit, (obj) =>
            {
                DestoryAllPool();
            }, null, false);
        }


        public static  ThreadPoolManagerService Create()
		{
            return new ThreadPoolManagerService();
		}

        public override int Initialize(object param)
        {
            mIsInitialized = true;
            return 0;
        }

        public override int Uninitialize()
        {
            mIsInitialized = false;
            return 0;
        }

        /// <summary>
        /// Returns null for a type that has no pool, so QueueUserTask and CancelUserTask need
        /// poolType to be one of the configured types.
        /// </summary>
        private ThreadPool GetThreadPool(ThreadPoolType poolType)
        {
            ThreadPool pool = null;
            mThreadPoolDic.TryGetValue(poolType, out pool);
            return pool;
        }

        /// <summary>
        /// Forwards the task to the pool for poolType. Keep the returned handle and pass it, with
        /// the same poolType, to CancelUserTask.
        /// </summary>
        public ClientHandle QueueUserTask(ThreadPoolType poolType, UserTask userTask, Action<ClientHandle, TaskStatus, object> userTaskCallback,
           string taskName, object userTaskParam = null)
        {
            ClientHandle handle = null;

            handle = GetThreadPool(poolType).QueueUserTask(userTask, userTaskCallback, taskName, userTaskParam);

            return handle;
        }

        public void CancelUserTask(ThreadPoolType poolType, ClientHandle clientToken)
        {
            GetThreadPool(poolType).CancelUserTask(clientToken);
        }

        /// <summary>
        /// Destroys each pool but leaves them all in the dictionary.
        /// </summary>
        public void DestoryAllPool()
        {
            foreach (KeyValuePair<ThreadPoolType, ThreadPool> item in mThreadPoolDic)
            {
                item.Value.DestroyPool();
            }

        }

        private void OnApplicationQuit(System.Object obj)
        {
            DestoryAllPool();
        }


    }

}
