/*
 * Exposes the HVR rig's transforms to shared camera code, filling each cached field on first
 * access from HVRLayoutCore or a scene lookup. The main camera is the left eye camera and the
 * controller is found by path. The ray emitter and reticle pointer are derived from connection
 * state and the controller.
 */
#region

using UnityEngine;

#endregion

namespace ValleTra {
	internal class UniformVRCameraView : AbstractCameraView {
        /// <summary>
        /// Matches the name UniformVRCameraController gives the controller prefab instance.
        /// </summary>
        private const string mControllerPath = "HvrController/HVRRightController";

		public override GameObject MainCamera {
		    get {
		        if (mMainCamera == null)
		        {
		            mMainCamera = HVRCORE.HVRLayoutCore.m_LeftCamObj.gameObject;
		        }
		        return mMainCamera;
		    }
		}

		public override Transform MainCameraTf {
			get {
				if (mMainCameraTf == null) {
					mMainCameraTf = HVRCORE.HVRLayoutCore.m_LeftCamObj.transform;
				}
				return mMainCameraTf;
			}
		}

		public override Camera MainCameraCamera {
			get {
				if (mMainCameraCamera == null) {
					mMainCameraCamera = HVRCORE.HVRLayoutCore.m_LeftCamObj.GetComponent<Camera>();
				}
				return mMainCameraCamera;
			}
		}

		public override GameObject RightCamera {
			get {
				if (mRightCamera == null) {
					mRightCamera = HVRCORE.HVRLayoutCore.m_RightCamObj.gameObject;
				}
				return mRightCamera;
			}
		}

		public override Transform RightCameraTransform {
			get {
				if (mRightCameraTransform == null) {
					mRightCameraTransform = HVRCORE.HVRLayoutCore.m_RightCamObj;
				}
				return mRightCameraTransform;
			}
		}

		public override Camera RightCameraCamera {
			get {
				if (mRightCameraCamera == null) {
					mRightCameraCamera = HVRCORE.HVRLayoutCore.m_RightCamObj.GetComponent<Camera>();
				}
				return mRightCameraCamera;
			}
		}

		public override GameObject LeftCamera {
		    get {
		        if (mLeftCamera == null)
		        {
		            mLeftCamera = HVRCORE.HVRLayoutCore.m_LeftCamObj.gameObject;
		        }
		        return mLeftCamera;
		    }
		}

		public override Transform LeftCameraTransform {
			get {
				if (mLeftCameraTransform == null) {
					mLeftCameraTransform = HVRCORE.HVRLayoutCore.m_LeftCamObj;
				}
				return mLeftCameraTransform;
			}
		}

		public override Camera LeftCameraCamera {
			get {
				if (mLeftCameraCamera == null) {
					mLeftCameraCamera = HVRCORE.HVRLayoutCore.m_LeftCamObj.GetComponent<Camera>();
				}
				return mLeftCameraCamera;
			}
		}

		public override Transform ControllerTf {
			get {
				if (mControllerTf == null) {
					// GameObject.Find returns null until the controller exists, so the lookup is
					// retried on each access until it succeeds.
					GameObject controller = GameObject.Find(mControllerPath);
					if (controller != null) {
						mControllerTf = controller.transform;
					}
				}
				return mControllerTf;
			}
		}

		public override Transform RayEmitterTf {
			get {
				// Re-evaluated while unset or still on the left camera, so it moves to the
				// controller once one connects and is kept after that, even if the controller
				// disconnects. If the controller is connected but not yet found, ControllerTf is
				// null and the next access tries again.
				if (mRayEmitterTf == null || mRayEmitterTf == LeftCameraTransform) {
					if (UniformVRInput.Inst.IsConnected()) {
						mRayEmitterTf = ControllerTf;
					}
					else {
						mRayEmitterTf = LeftCameraTransform;
					}
				}
				return mRayEmitterTf;
			}
		}

		public override GameObject ReticlePointer {
			get {
				if (mReticlePointer == null && ControllerTf != null) {
					// The pointer is a child of the controller; nothing is cached until both
					// exist.
					Transform pointerT = ControllerTf.Find("ControllerPointerR");
					if (pointerT != null) {
						mReticlePointer = pointerT.gameObject;
					}
				}
				return mReticlePointer;
			}
		}
	}
}
