/*
 * Gear VR unlock. The cancel input or a direct call runs UnLockGearVRViewer. It first undoes the
 * lock in RestoreVideoPlane: head tracking comes back on, the view is unlocked, the video view
 * returns to its original parent, the unlock callbacks fire and the 3D scene is shown. It then
 * runs the base UnLockController click with a null parameter.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using ValleTra.YKUI;

namespace ValleTra
{
    public class GearVRUnLockController : UnLockController
    {
        public GearVRUnLockController()
        {

        }

        protected override void OnClick(object param)
        {
            base.OnClick(param);
        }

        public void UnLockGearVRViewer()
        {
            RestoreVideoPlane();
            OnClick(null);
        }

        /// <summary>
        /// Overrides the base version, which would call OnClick(true). Here the base unlock
        /// receives null as its ViewUnLock message parameter.
        /// </summary>
        public override void InvokeOnClick()
        {
            UnLockGearVRViewer();
        }

        public void RestoreVideoPlane()
        {
            // Any exception is logged and stops the remaining steps. A failed step therefore also
            // skips the unlock callbacks and the reactivation of the 3D scene.
            try
            {
                mScriptManager.CameraController.BegeinHeadTrackAndReset();
                mScriptManager.MainCameraVrInput.ViewLocked = false;
                mScriptManager.MainCameraVrInput.UnsubscribeCancelClick(new Action(UnLockGearVRViewer));
                mScriptManager.CameraController.headTracked = true;
                YKFollowCameraTweenManager.Ins.EndFollowTarget();
                IYKView view = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay);
                // Throws if the video play view is not a YKBaseView, and the catch below logs it.
                YKBaseView ykUIView = (YKBaseView)view;
                ykUIView.SendMessageToView(YKViewType.YKVideoPlay, new UIMessageData(MessageKey.OnUnLockScreen));
                YKViewHelper.SetViewToOriginParentAsLastIndex(true, view);

                if (mUnLockCallback != null)
                {
                    mUnLockCallback.OperatorPanelResetPosition();
                    mUnLockCallback.OnUnLock();
                }
                mScriptManager.ThreeDScene.gameObject.SetActive(true);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorConsoleUI, "Unlock Execute Now");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError("Unlock Error=" + ex.StackTrace + " " + ex.Message);
            }
        }
    }
}
