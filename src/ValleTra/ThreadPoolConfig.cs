/*
 * Holds the settings for one thread pool: its type, its maximum and minimum thread counts, and its
 * thread priority, all set by the constructor.
 */
using System;
using System.Threading;
using VRThreadPool;

namespace ValleTra
{
    public class ThreadPoolConfig
    {
        public ThreadPoolType Type;                 // 线程池类型
        public int MaxCount;                        // 最大线程数
        public int MinCount;                        // 最小线程数
        public ThreadPriority Priority;             // 线程优先级

        public ThreadPoolConfig(ThreadPoolType type, int maxCount, int minCount, ThreadPriority priority)
        {
            Type = type;
            MaxCount = maxCount;
            MinCount = minCount;
            Priority = priority;
        }

    }
}
