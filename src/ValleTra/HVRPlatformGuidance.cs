/*
 * Locates and caches the controller guidance objects under the controller transform of a
 * UniformVRCameraView. GetGuideParentRoot resolves that root from ScriptManager's camera
 * controller. Both pad getters call it first, then look up a direct child by a fixed name and keep
 * the result once it is found.
 */
using UnityEngine;
using ValleTra;

namespace ValleTra
{
    public class HVRPlatformGuidance : AbstractPlatformGuidance
    {
        private Transform mGuideRoot;
        private GameObject mPadController;
        private GameObject mPadModelUIRoot;

        private const string mPadModelRootName = "HVRRightController";
        private const string mControllerGuideUI = "QYControllerGuideUI";
        private const string mControllerTransform = "DefaultController";

        public override Transform GetGuideParentRoot()
        {
            // Unity's null comparison is also true for a destroyed Transform, so a destroyed root
            // is resolved again on the next call.
            if (mGuideRoot == null)
            {
                AbstractCameraController cameraController = ScriptManager.GetInstance().CameraController;
                if (cameraController != null)
                {
                    // If the camera view is not a UniformVRCameraView, the cast yields null, the
                    // root stays unset and the lookup is retried on the next call.
                    var uniRoot = cameraController.CameraView as UniformVRCameraView;
                    if (uniRoot != null)
                    {
                        mGuideRoot = uniRoot.ControllerTf;
                    }
                }
            }
            return mGuideRoot;
        }

        public override GameObject GetPadModelRoot()
        {
            Transform rootTrans = GetGuideParentRoot();
            if (mPadController == null && rootTrans != null)
            {
                // Transform.Find with a name that has no slash searches only the root's direct
                // children.
                Transform trans = rootTrans.Find(mControllerTransform);
                // A missing child leaves the cache null, so the search repeats on every call until
                // the child exists.
                mPadController = trans == null ? null : trans.gameObject;
            }
            return mPadController;
        }

        public override GameObject GetPadModelUIRoot()
        {
            Transform rootTrans = GetGuideParentRoot();
            if (mPadModelUIRoot == null && rootTrans != null)
            {
                Transform trans = rootTrans.Find(mControllerGuideUI);
                mPadModelUIRoot = trans == null ? null : trans.gameObject;
            }
            return mPadModelUIRoot;
        }
    }
}
