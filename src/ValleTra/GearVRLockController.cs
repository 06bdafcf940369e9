/*
 * Gear VR lock. On click it shows a toast, fires the view-lock callback and records the statistic,
 * then stops head tracking and marks the view locked. When an unlock controller is registered, it
 * routes the cancel input to that controller. Finally it parents the video under the main camera,
 * hides the 3D scene and fires OnLock.
 */
using UnityEngine;
using System;
using ValleTra.YKUI;

namespace ValleTra
{
    public class GearVRLockController : LockController
    {
        public Action OnViewLockCallback;

        public GearVRLockController()
        {

        }

        protected override void OnClick(object param)
        {
            Toast toast = new Toast(YKPageType.None);
            toast.Show("按返回键解锁", false, ToastStyleEnum.Normal);
            // Writes the key only when it is absent, so a value stored earlier is never
            // overwritten.
            if (! PlayerPrefs.HasKey("lock_show"))
            {
                PlayerPrefs.SetInt("lock_show", 0);
            }
            if (OnViewLockCallback != null)
            {
                OnViewLockCallback();
            }
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsoleLockControl(YKVideoPlayStatistic.ConsoleWidgetType.lockView);
            mScriptManager.CameraController.headTracked = false;
            mScriptManager.MainCameraVrInput.ViewLocked = true;
            if (mScriptManager.UnLockController != null)
            {
                // The cast requires the registered unlock controller to be an UnLockController.
                // Its InvokeOnClick then runs whenever the cancel input fires while locked.
                mScriptManager.MainCameraVrInput.SubscribeCancelClick(((UnLockController)mScriptManager.UnLockController).InvokeOnClick);
            }
            // Parenting to the camera transform and zeroing the local rotation makes the video
            // turn with the head while head tracking is off.
            mScriptManager.VideoPlay.transform.SetParent(mScriptManager.CameraController.CameraView.MainCameraTf);
            mScriptManager.VideoPlay.transform.localRotation = Quaternion.identity;
            mScriptManager.ThreeDScene.gameObject.SetActive(false);
            if (mLockCallback != null)
            {
                mLockCallback.OnLock();
            }
        }

        protected override void OnOver(object param)
        {
            base.OnOver(param);
        }
    }
}
