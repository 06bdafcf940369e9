/*
 * Keeps a mask turned the same way as the camera, and places its image nearer or farther depending
 * on the page the login flow started from.
 */
using UnityEngine;
using ValleTra.YKUI;
namespace ValleTra.Utils
{
    public class UIMask : MonoBehaviour
    {
        private AbstractCameraController mCameraController;
        protected AbstractCameraController CameraController
        {
            get
            {
                // Cached after the first non-null lookup; while it is still null, every frame
                // retries the lookup.
                if (mCameraController == null)
                    mCameraController = ScriptManager.GetInstance().CameraController;
                return mCameraController;
            }
        }

        public Transform UIMaskImageTransform;

        private Vector3 playPos = Vector3.forward * 470;
        private Vector3 normalPos = Vector3.forward * 200;

        void LateUpdate()
        {
            if (enabled && CameraController != null)
            {
                transform.rotation = CameraController.GetCameraRotation();
            }
        }

        private void OnEnable()
        {
            // LastlastYKPageType is recorded by YKLoginManage.GoToLogin; over the video play page
            // the image sits 470 units along local forward instead of 200.
            if (LoginHelp.LastlastYKPageType == YKPageType.YKVideoPlayPage)
            {
                UIMaskImageTransform.localPosition = playPos;
            }
            else
            {
                UIMaskImageTransform.localPosition = normalPos;
            }
        }

        private void OnDisable()
        {
            // Turns the sandbox box back on when the mask is disabled.
            SandBoxManager.GetInstance.SetBoxEnable(true);
        }
    }
}
