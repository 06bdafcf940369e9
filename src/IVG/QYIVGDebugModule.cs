/*
 * Finds a locally placed script zip for a video id in a debug folder, so that it can replace the
 * server's script url; InitQYIVGDebugModule sets and creates that folder and must run before
 * GetDebugURL.
 */
using ValleTra;

namespace IVG
{
    public class QYIVGDebugModule
    {
        private string mVideoScriptFilePath;
        public void InitQYIVGDebugModule()
        {
            mVideoScriptFilePath = "/sdcard/qiyivrdebug/";
            if (!System.IO.Directory.Exists(mVideoScriptFilePath))
            {
                System.IO.Directory.CreateDirectory(mVideoScriptFilePath);
            }
        }

        public string GetDebugURL(string tvid)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, "GetDebugURL() tvid:" + tvid);
            string value = string.Empty;
            string[] fileNames = System.IO.Directory.GetFiles(mVideoScriptFilePath);
            foreach (string item in fileNames)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, "GetDebugURL() value:" + item);
                if (item.EndsWith(".zip") && item.Contains(tvid) && item.IndexOf("vr-") != -1)
                {
                    value = "file://" + item;
                    break;
                }
            }
            return value;
        }

    }
}
