using UnityEngine;

namespace ValleTra
{
    /// <summary>
    /// Handle all of content object which related with VR Camera
    /// All of children camera object should have this script
    /// All of basic transform | camera | others info will be cache in this script
    /// </summary>
    public abstract class AbstractCameraView : MonoBehaviour
    {
        protected GameObject mMainCamera;
        protected Transform mMainCameraTf;
        protected Camera mMainCameraCamera;

        protected GameObject mRightCamera;
        protected Transform mRightCameraTransform;
        protected Camera mRightCameraCamera;

        protected GameObject mLeftCamera;
        protected Transform mLeftCameraTransform;
        protected Camera mLeftCameraCamera;

        protected Transform mControllerTf;
        protected Transform mRayEmitterTf;
        protected GameObject mReticlePointer;

        /// <summary>
        /// MainCamera is the object which attached VRCameraView script
        /// all the basic transform | camera | others info will be cached
        /// all of the left\right\center area's ui | content | others info will be cached
        /// </summary>
        public abstract GameObject MainCamera
        {
            get;
        }
        /// <summary>
        /// Main camera's transform
        /// </summary>
        public abstract Transform MainCameraTf
        {
            get;
        }
        /// <summary>
        /// Main camera's camera component
        /// </summary>
        public abstract Camera MainCameraCamera
        {
            get;
        }

        //1. RightCamera | RightCameraTransform | RightCameraCamera
        //    store the right eye camera's transform\camera component
        //    the value should be null if platform did not support right eye
        /// <summary>
        /// right VR camera object
        /// if platform did not support, return null
        /// </summary>
        public abstract GameObject RightCamera
        {
            get;
        }
        /// <summary>
        /// Right camera's transform
        /// </summary>
        public abstract Transform RightCameraTransform
        {
            get;
        }
        /// <summary>
        /// Right camera's camera component
        /// </summary>
        public abstract Camera RightCameraCamera
        {
            get;
        }
        
        /// <summary>
        /// Left camera object
        /// if device did not support, return null
        /// </summary>
        public abstract GameObject LeftCamera
        {
            get;
        }
        /// <summary>
        /// Left camera's transform
        /// </summary>
        public abstract Transform LeftCameraTransform
        {
            get;
        }
        /// <summary>
        /// Left camera's camera component
        /// </summary>
        public abstract Camera LeftCameraCamera
        {
            get;
        }

        /// <summary>
        /// Controller's transform
        /// </summary>
        public abstract Transform ControllerTf
        {
            get;
        }
        /// <summary>
        /// the transform which emit the ray
        /// </summary>
        public abstract Transform RayEmitterTf
        {
            get;
        }

        /// <summary>
        /// this component should be the child of MainCamera
        /// </summary>
        public abstract GameObject ReticlePointer
        {
            get;
        }

        /// <summary>
        /// Store the Camera UI transform | ui script component | ui object...
        /// </summary>
        public GameObject CameraUI;
        public Transform CameraUITf;

        //GUI
        public GameObject GuiReticle;
        public Transform GuiReticleTf;
        public Transform UiCenterPointTf;
        public GameObject UiCenterPoint;

        public Transform UIActiveReticleTf;
        public GameObject UIActiveReticle;

        public Transform UiSelectionBarTf;
        public GameObject UiSelectionBar;

        public Transform UiActtiveBarTf;
        public GameObject UiActtiveBar;

        /// <summary>
        /// Looked up by name in the scene and cached on the first non-null result. Returns null
        /// until an object called NewRayEmitter exists.
        /// </summary>
        public GameObject NewRayEmitter
        {
            get
            {
                if (mNewRayEmitter == null)
                {
                    mNewRayEmitter = GameObject.Find("NewRayEmitter");
                }

                return mNewRayEmitter;
            }
        }

        private GameObject mNewRayEmitter = null;
    }
}
