/*
 * Runs queued delegates on a pool of worker threads and delivers each result back on the main
 * thread. QueueUserTask adds a TaskItem to a FIFO queue under mLock, starting another thread when
 * queued work outnumbers idle threads, and pulses one waiting worker. Work loops, waiting on mLock
 * until a task or destruction arrives, then takes the first item and calls Run outside the lock.
 * Run catches any exception into a TaskStatus and registers the callback with the update event of
 * the game-object service. The queue, the cancelled set and the thread and idle counts are shared,
 * and every access goes through mLock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ValleTra;

namespace VRThreadPool
{
    /// <summary>
    /// A named pool of worker threads: at least minCount wait for tasks and more are started, up
    /// to maxCount, while every thread is busy. A task's callback is handed to the main thread
    /// (the next frame's update event); a cancelled task's callback is dropped.
    /// </summary>
    public class ThreadPool
    {
        private class TaskItem
        {
            public ClientHandle Handle;
            public UserTask Task;
            public Action<ClientHandle, TaskStatus, object> Callback;
            public object Param;
        }

        private readonly string mName;
        private readonly int mMaxCount;
        private readonly ThreadPriority mPriority;
        private readonly object mLock = new object();
        private readonly LinkedList<TaskItem> mQueue = new LinkedList<TaskItem>();
        /// <summary>
        /// IDs of tasks cancelled after they left the queue (running or finished); entries are only
        /// added, and both Run and the main-thread callback check them.
        /// </summary>
        private readonly HashSet<Guid> mCancelled = new HashSet<Guid>();
        /// <summary>
        /// Threads started and not yet exited; it decides whether QueueUserTask may add one and is
        /// used in thread names.
        /// </summary>
        private int mThreadCount;
        /// <summary>
        /// Threads currently blocked in Work waiting for a task; QueueUserTask compares it with the
        /// queue length.
        /// </summary>
        private int mIdleCount;
        private bool mDestroyed;

        public ThreadPool(string name, int maxCount, int minCount, ThreadPriority priority)
        {
            mName = name;
            // A maxCount of zero or less still allows one thread.
            mMaxCount = Math.Max(1, maxCount);
            mPriority = priority;
            lock (mLock)
            {
                // minCount is capped at the maximum: min 5 with max 3 starts three threads, and a
                // negative min starts none.
                for (int i = 0; i < Math.Min(minCount, mMaxCount); i++)
                {
                    StartThread();
                }
            }
        }

        public ClientHandle QueueUserTask(UserTask userTask, Action<ClientHandle, TaskStatus, object> userTaskCallback,
            string taskName, object userTaskParam)
        {
            ClientHandle handle = new ClientHandle();
            handle.ID = Guid.NewGuid();
            handle.CustomizeTaskName = taskName;
            TaskItem item = new TaskItem();
            item.Handle = handle;
            item.Task = userTask;
            item.Callback = userTaskCallback;
            item.Param = userTaskParam;
            lock (mLock)
            {
                // A destroyed pool runs nothing more.
                if (mDestroyed)
                {
                    // The handle comes back, but the task is never queued, so neither it nor its
                    // callback runs.
                    return handle;
                }
                mQueue.AddLast(item);
                // Grows only when queued tasks exceed idle threads: with 2 idle and the queue now
                // at 3, one thread is added if under mMaxCount.
                if (mIdleCount < mQueue.Count && mThreadCount < mMaxCount)
                {
                    StartThread();
                }
                // Wakes a single waiting worker for the single new task.
                Monitor.Pulse(mLock);
            }
            return handle;
        }

        /// <summary>
        /// A task still queued is removed; one already running finishes, but its callback is not
        /// called.
        /// </summary>
        public void CancelUserTask(ClientHandle handle)
        {
            if (handle == null)
            {
                return;
            }
            lock (mLock)
            {
                for (LinkedListNode<TaskItem> node = mQueue.First; node != null; node = node.Next)
                {
                    // Handles are compared by reference, so only the handle QueueUserTask returned
                    // matches.
                    if (node.Value.Handle == handle)
                    {
                        mQueue.Remove(node);
                        return;
                    }
                }
                // Not in the queue, so it is running or done; the ID is recorded so the callback
                // is suppressed.
                mCancelled.Add(handle.ID);
            }
        }

        /// <summary>
        /// Drops the queued tasks and lets the threads end once their running task is done.
        /// </summary>
        public void DestroyPool()
        {
            lock (mLock)
            {
                mDestroyed = true;
                mQueue.Clear();
                // Wakes every waiting worker so each sees mDestroyed and exits; a worker running a
                // task exits at its next loop.
                Monitor.PulseAll(mLock);
            }
        }

        private void StartThread()
        {
            Thread thread = new Thread(Work);
            // Named before the increment, so pool "io" gives "io#0", "io#1"; names can repeat
            // after threads exit and the count falls.
            thread.Name = mName + "#" + mThreadCount;
            thread.Priority = mPriority;
            // A background thread does not keep the process alive at shutdown.
            thread.IsBackground = true;
            mThreadCount++;
            thread.Start();
        }

        private void Work()
        {
            while (true)
            {
                TaskItem item;
                lock (mLock)
                {
                    mIdleCount++;
                    while (!mDestroyed && mQueue.Count == 0)
                    {
                        Monitor.Wait(mLock);
                    }
                    // Checked after waking: destruction ends the thread even when tasks were
                    // queued before it.
                    mIdleCount--;
                    if (mDestroyed)
                    {
                        mThreadCount--;
                        return;
                    }
                    // First in, first out.
                    item = mQueue.First.Value;
                    mQueue.RemoveFirst();
                }
                // Outside the lock, so other workers and QueueUserTask are not blocked while a
                // task runs.
                Run(item);
            }
        }

        private void Run(TaskItem item)
        {
            TaskStatus status = new TaskStatus();
            object result = null;
            try
            {
                if (item.Task != null)
                {
                    result = item.Task(item.Param);
                }
            }
            catch (Exception e)
            {
                status.Success = false;
                status.InnerException = e;
                DordatorLog.LogError("UNITY", "ThreadPool " + mName + " task " + item.Handle.CustomizeTaskName + " failed: " + e);
            }
            // Cancellation is checked here and again on the main thread, since a cancel can arrive
            // between scheduling and the next update.
            if (item.Callback == null || IsCancelled(item.Handle))
            {
                return;
            }
            // result and status are captured by the lambda and reach the callback on the main
            // thread's next update.
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, param =>
            {
                if (!IsCancelled(item.Handle))
                {
                    item.Callback(item.Handle, status, result);
                }
            }, null, false);
        }

        private bool IsCancelled(ClientHandle handle)
        {
            lock (mLock)
            {
                return mCancelled.Contains(handle.ID);
            }
        }
    }
}
