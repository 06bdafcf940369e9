/*
 * Unlock control. OnClick turns head tracking back on with a reset, clears the view lock and ends
 * the follow-camera tween. It tells the video play view about the unlock and returns that view to
 * its original parent. It then broadcasts ViewUnLock with the click parameter, plus a request to
 * show the home box. InvokeOnClick passes true as that parameter and InvokeOnUserManualClick
 * passes false.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using ValleTra.YKUI;

namespace ValleTra
{
    public class UnLockController : AbstractLockController
    {
        public interface UnLockCallback
        {
            void OnUnLock();
            void OperatorPanelResetPosition();

        }

        /// <summary>
        /// Set through SetCallback. This class never calls it; subclasses such as the Gear VR one
        /// do.
        /// </summary>
        protected UnLockController.UnLockCallback mUnLockCallback;



        public UnLockController()
        {

        }

        public void SetCallback(UnLockController.UnLockCallback unLockCallback)
        {
            mUnLockCallback = unLockCallback;
        }

        public void UnLockGearVRViewer()
        {
            // Ends with OnClick(null), so the ViewUnLock message carries null rather than true or
            // false.
            RestoreVideoPlane();
            OnClick(null);
        }

        private void RestoreVideoPlane()
        {
            mScriptManager.CameraController.BegeinHeadTrackAndReset();
            mScriptManager.MainCameraVrInput.ViewLocked = false;
            mScriptManager.MainCameraVrInput.UnsubscribeCancelClick(new Action(UnLockGearVRViewer));
            mScriptManager.CameraController.headTracked = true;
            IYKView view = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay);
            // The cast throws if the video play view is not a YKBaseView, and nothing here catches
            // it.
            YKBaseView ykUIView = (YKBaseView)view;
            ykUIView.SendMessageToView(YKViewType.YKVideoPlay, new UIMessageData(MessageKey.OnUnLockScreen));
            YKViewHelper.SetViewToOriginParentAsLastIndex(true, view);
        }

        protected override void OnClick(object param)
        {
            base.OnClick(param);
            mScriptManager.CameraController.BegeinHeadTrackAndReset();
            mScriptManager.MainCameraVrInput.ViewLocked = false;
            mScriptManager.CameraController.headTracked = true;
            YKFollowCameraTweenManager.Ins.EndFollowTarget();
            IYKView view = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay);
            YKBaseView ykUIView = (YKBaseView)view;
            ykUIView.SendMessageToView(YKViewType.YKVideoPlay, new UIMessageData(MessageKey.OnUnLockScreen));
            YKViewHelper.SetViewToOriginParentAsLastIndex(true, view);
            DordatorLog.LogInfo("UNITY", "UnLockController: will now set SetVisibility(false); param=" + param);
            this.mScriptManager.CameraController.BegeinHeadTrackAndReset();
            // param arrives as true from InvokeOnClick, false from InvokeOnUserManualClick and
            // null from UnLockGearVRViewer. ViewUnLock listeners receive it unchanged.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ViewUnLock, param);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnShowHomeBox, true);
        }

        public virtual void InvokeOnClick()
        {
            OnClick(true);
        }

        public void InvokeOnUserManualClick()
        {
            OnClick(false);
        }
    }
}
