/*
 * Carries a task outcome, defaulting to success with no exception.
 */
using System;

namespace VRThreadPool
{
    public class TaskStatus
    {
        public Exception InnerException = null;
        public bool Success = true;
    }
}
