/*
 * Base lock control. A click fires the lock callback, shows the unlock control, stops camera head
 * tracking and records the statistic. It then asks the callback to enable the video plane. The
 * callback is optional, and each use checks it for null.
 */
using UnityEngine;
using ValleTra.YKUI;

namespace ValleTra
{
    public class LockController : AbstractLockController
    {
        public interface LockCallback
        {
            void OnLock();
            void VideoPlaneSetEnable(bool isEnable);
        }

        /// <summary>
        /// Set by SetCallback. A later call replaces the earlier callback, and passing null turns
        /// the callbacks off.
        /// </summary>
        protected LockController.LockCallback mLockCallback;

        public LockController()
        {

        }

        public void SetCallback(LockController.LockCallback lockCallback)
        {
            mLockCallback = lockCallback;
        }

        public override void Awake()
        {
            base.Awake();
        }

        protected override void AdjustUI()
        {

        }

        protected override void OnClick(object param)
        {
            DordatorLog.LogDebug("UNITY", "LockController.OnClick");
            base.OnClick(param);
            // Only creates the key with 0; an existing value is kept.
            if (! PlayerPrefs.HasKey("lock_show"))
            {
                PlayerPrefs.SetInt("lock_show", 0);
            }
            if (mLockCallback != null)
            {
                mLockCallback.OnLock();
            }
            if (mScriptManager.UnLockController != null)
            {
                mScriptManager.UnLockController.SetVisibility(true);
            }

            // Runs after OnLock, so the callback fires before head tracking stops.
            mScriptManager.CameraController.UntrackHead();
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsoleLockControl(YKVideoPlayStatistic.ConsoleWidgetType.lockView);
            if (mLockCallback != null)
            {
                mLockCallback.VideoPlaneSetEnable(true);
            }
        }

        protected override void OnOver(object param)
        {

        }

        protected override void OnOut(object param)
        {

        }
    }
}
