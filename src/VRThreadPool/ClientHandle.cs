/*
 * Plain data holder naming a queued task by ID, simple-task flag and name.
 */
using System;

namespace VRThreadPool
{
    public class ClientHandle
    {
        public Guid ID;
        public bool IsSimpleTask;
        public string CustomizeTaskName = "must set";
    }
}
