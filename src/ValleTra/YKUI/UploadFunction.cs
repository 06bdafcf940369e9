/*
 * Uploads logs on a long press: OnUploadStart registers a TimerOut with the timer service and
 * OnUploadEnd unregisters it, so UploadEvent runs only if the timer fires before the press ends.
 * It then shows a toast and starts the upload, and RequestCallback reports the result.
 */
using System.Collections.Generic;

namespace ValleTra.YKUI
{
    public class UploadFunction
    {
        private TimerOut _timerOut;

        public UploadFunction()
        {
            // One TimerOut is reused for every press, with a delay of 8 * 1000.
            _timerOut = new TimerOut(UploadEvent, 8 * 1000);
        }

        public virtual void UploadEvent()
        {
            string clientVersion = VRServiceManager.GetSystemInfoService().AppVersionName;
            new Toast(YKPageType.None).Show("开始上传日志", false, ToastStyleEnum.Normal);
            LogUpload.Upload(45, clientVersion, 5, "", RequestCallback, null);
        }

        public virtual void RequestCallback(bool bok, Dictionary<string, string> result)
        {
            if (bok)
            {
                new Toast(YKPageType.None).Show("日志上传成功", false, ToastStyleEnum.Normal);
            } else
            {
                // A failed upload is only logged; no toast is shown.
                DordatorLog.LogInfo("LogUpload", "日志上传失败 !!");
            }
        }

        public void OnUploadStart(System.Object param)
        {
            VRServiceManager.GetTimerService().RegisterTimer(_timerOut);
        }

        public void OnUploadEnd(System.Object param)
        {
            VRServiceManager.GetTimerService().UnregisterTimer(_timerOut);
        }
    }
}
