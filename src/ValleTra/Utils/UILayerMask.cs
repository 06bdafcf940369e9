/*
 * Unity component that keeps a UI mask turned to the camera's rotation each frame and switches the
 * SandBoxManager box to the opposite state from itself. Enabling shows the child MaskImage,
 * disables the box and places the image at depth 470 on the video play page or 200 on any other
 * page. Disabling hides the image and enables the box again. The camera controller, the image and
 * its transform are fetched on first access and then cached.
 */
using UnityEngine;
using UnityEngine.UI;
using ValleTra;
using ValleTra.YKUI;

namespace ValleTra.Utils
{
    public class UILayerMask : MonoBehaviour
    {
        protected AbstractCameraController CameraController
        {
            get
            {
                if (mCameraController == null)
                {
                    mCameraController = ScriptManager.GetInstance().CameraController;
                }

                return mCameraController;
            }
        }
        
        protected Image UIMaskImage
        {
            get
            {
                if (mUIMaskImage == null)
                {
                    // Needs a child named "MaskImage" with an Image component; if there is none,
                    // Find returns null and this line throws.
                    mUIMaskImage = transform.Find("MaskImage").GetComponent<Image>();
                }

                return mUIMaskImage;
            }
        }
        
        protected Transform UIMaskImageTransform
        {
            get
            {
                if (mUIMaskImageTransform == null)
                {
                    mUIMaskImageTransform = UIMaskImage.transform;
                }

                return mUIMaskImageTransform;
            }
        }

        /// <summary>
        /// LateUpdate runs after every Update call, so the mask picks up the camera rotation that
        /// was set during the same frame.
        /// </summary>
        private void LateUpdate()
        {
            if (enabled && CameraController != null)
            {
                transform.localRotation = CameraController.GetCameraRotation();
            }
        }

        private void OnEnable()
        {
            UIMaskImage.enabled = true;
            SandBoxManager.GetInstance.SetBoxEnable(false);
            // The position is set only when the component is enabled, so a page change while it
            // stays enabled leaves the image where it is.
            if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.YKVideoPlayPage)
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
            UIMaskImage.enabled = false;
            SandBoxManager.GetInstance.SetBoxEnable(true);
        }

        AbstractCameraController mCameraController;
        Image mUIMaskImage;
        Transform mUIMaskImageTransform;
        Vector3 playPos = Vector3.forward * 470;
        Vector3 normalPos = Vector3.forward * 200;
    }
}
