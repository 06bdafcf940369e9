/*
 * Turns a VR cancel or joystick-cancel press into a step back to the previous page, but only while
 * the main camera's eye raycaster accepts input. It first broadcasts a "HandleJoystickCancel"
 * message.
 */
using UnityEngine;
using ValleTra.YKUI;
using VRStandardAssets.Utils;
using ValleTra;

namespace VRStandardAssets.Menu
{
    public class UiEvent : MonoBehaviour
    {
        private VRInput mVrInput;

        private void Awake()
        {
            mVrInput = ScriptManager.GetInstance().MainCameraVrInput;
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps one handler per event; Awake has
        /// already cached mVrInput.
        /// </summary>
        private void OnEnable()
        {
            mVrInput.OnCancel += HandleCancel;
            mVrInput.OnJoystickCancel += HandleJoystickCancel;
        }

        private void OnDisable()
        {
            mVrInput.OnCancel -= HandleCancel;
            mVrInput.OnJoystickCancel -= HandleJoystickCancel;
        }

        void HandleCancel()
        {
            HandleJoystickCancel();
        }

        void HandleJoystickCancel()
        {
            if (ScriptManager.GetInstance().MainCameraVrEyeRaycaster.EnableInput)
            {
                VRServiceManager.GetMessageService().SendMessage("HandleJoystickCancel", null);
                YKPageManager.GetInstance().SwitchToPreviousPageByJoystick();
            }
        }
    }
}
