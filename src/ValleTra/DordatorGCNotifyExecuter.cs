/*
 * Logs a reason string under the performance prefix, then either forces a full garbage collection
 * or asks Unity to unload assets that are no longer referenced.
 */
namespace ValleTra
{
    using System;
    using UnityEngine;

    public static class DordatorGCNotifyExecuter
    {
        public static void NotifyGC(string whenwhy)
        {
            DordatorLog.LogInfo("UNITY", YKDebugLogPrefix.PerformacePrefix + " NotifyGC whenwhy=" + whenwhy);
            GC.Collect();
        }

        public static void NotifyUnloadUnUsedAssets(string whenwhy)
        {
            DordatorLog.LogInfo("UNITY", YKDebugLogPrefix.PerformacePrefix + " NotifyUnloadUnUsedAssets whenwhy=" + whenwhy);
            // UnloadUnusedAssets runs asynchronously and its returned operation is not kept, so
            // unloading finishes after this method returns.
            Resources.UnloadUnusedAssets();
        }
    }
}
