/*
 * Starts a video download only after its metadata has been fetched. AddDownloadTask takes a token
 * from ProxyServer, requests metadata for the episode and album, and in the callback either passes
 * the task to the video download service or reports failure to the caller.
 */
using UnityEngine.Events;
using UnityEngine;

public class YKDownloadTaskManager
{
    private static YKDownloadTaskManager _instance;

    public static YKDownloadTaskManager GetInstance
    {
        get
        {
            // The instance is made on first access, with no lock.
            if (_instance == null)
            {
                _instance = new YKDownloadTaskManager();
            }

            return _instance;
        }
    }

    public void AddDownloadTask(ValleTra.YKUI.TryDownloadItemInputData inputData, ValleTra.VideoDownloadService.OnStatusChanged statusCallback, System.Action<ValleTra.VideoDownloadService.VideoDownloadTask, object> callback, object userData)
    {
        uint tToken = ProxyServer.Inst.GetToken();
        ProxyServer.Inst.DownloadMetaData(tToken,
              (uint token, int status) =>
              {
                  // Only the response carrying this request's token is handled; any other token is
                  // ignored.
                  if (tToken != token)
                  {
                      return;
                  }
                  // Status 0 means the metadata arrived, and the task is queued with the caller's
                  // callbacks and userData.
                  if (status == 0)
                  {
                      ValleTra.DordatorLog.LogInfo("yk download", string.Format("节目{0},单集{1}的详情下载成功,开始下载任务 ", inputData.mAlbumMeta.QipuId(), inputData.mEpisodeMeta.QipuId()));
                      ValleTra.VRServiceManager.GetVideoDownloadService().AddTask(inputData, statusCallback, callback, userData);
                  }
                  else
                  {
                      ValleTra.DordatorLog.LogError("yk download", string.Format("节目{0},单集{1}的详情下载失败 ", inputData.mAlbumMeta.QipuId(), inputData.mEpisodeMeta.QipuId()), false);
                      // Failure is reported through the same callback with a null task, so callers
                      // must check for null.
                      callback?.Invoke(null, userData);
                  }
              }, inputData.mEpisodeMeta.QipuId(), inputData.mAlbumMeta.QipuId(), default(CloudParam), false);

    }
}
