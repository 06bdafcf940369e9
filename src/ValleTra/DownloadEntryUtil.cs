/*
 * Selects video download tasks whose task info matches an album id, and optionally an episode id,
 * returning either every match or a single task.
 */
using System.Collections.Generic;
using static ValleTra.VideoDownloadService;


namespace ValleTra
{
    class DownloadEntryUtil
    {
        /// <summary>
        /// Returns matches in array order, or an empty list when none match.
        /// </summary>
        public static List<VideoDownloadTask> FilterDownloadTasks(VideoDownloadTask[] tasks, long albumId)
        {
            List<VideoDownloadTask> filteredTasks = new List<VideoDownloadTask>();
            foreach (var task in tasks)
            {
                if (task.GetTaskInfo().albumId == albumId)
                {
                    filteredTasks.Add(task);
                }
            }
            return filteredTasks;
        }

        /// <summary>
        /// Returns null when tasks is null or nothing matches; the loop does not stop early, so
        /// with several matches the last one is returned.
        /// </summary>
        public static VideoDownloadTask FilterDownloadTasks(VideoDownloadTask[] tasks, long albumId, int episodeId)
        {
            VideoDownloadTask filteredTasks = null;
            if (tasks != null)
            {
                foreach (var task in tasks)
                {
                    if (task.GetTaskInfo().albumId == albumId && task.GetTaskInfo().episodeId == episodeId)
                    {
                        filteredTasks = task;
                    }
                }
            }
            return filteredTasks;
        }
    }
}
