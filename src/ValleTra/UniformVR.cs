/*
 * Adapts the shared VR base to an all-in-one headset driven by the HVR layout: it reports a fixed
 * platform and device type, takes its camera root from HVRLayoutCore, and builds its camera
 * controller and camera rig on demand. SetupCamera is a coroutine that removes Unity's standalone
 * input module, then loads and instantiates the camera prefab. The visibility overrides switch the
 * controller model, reticle and guidance through the shared camera controller. ResetHeadTracker
 * clears the flag that UniformVRInput reports as recentering.
 */
#region

using UnityEngine;
using UnityEngine.Events;
using HVRCORE;
using System.Collections.Generic;
using System.Collections;

#endregion

namespace ValleTra {
	public class UniformVR : VRBase<UniformVR> {
		GameObject m_CameraRoot = null;

		UniformVRCameraController m_CaremaController;

        public override PlatformType CurrentPlatformType 
        {   
            get{ return PlatformType.TypeAllInOne; }
        }
        public override bool IsAllInOne { get { return true; } }
        public override PlatformManager.DeviceType CurrentDeviceType { get {return PlatformManager.DeviceType.AllInOneDeviceMobile;} }
        public override int DeviceIndex {get {return 0;}}

        #region override VRBase

		public override GameObject CameraRoot {
		    get {
		        if (m_CameraRoot == null)
		        {
		            m_CameraRoot = HVRLayoutCore.m_CamCtrObj.gameObject;
		        }
		        return m_CameraRoot;
		    }
		}

		public override void HideReticleRelative() {
			AbstractCameraController cc = ScriptManager.GetInstance().CameraController;
			if (cc && cc.CameraView) {
				UniformVRCameraView cameraView = cc.CameraView as UniformVRCameraView;

				if (cc.CameraView.ReticlePointer != null) {
					YKViewHelper.SetActiveUseChangeLayer(cc.CameraView.ReticlePointer, false);
				}
			}
		}

	    /// <summary>
	    /// 设置单个相机的Mask和背景
	    /// </summary>
	    private void SetupCameraMask(Transform trans, int mask, Color back)
	    {
	        if (trans != null)
	        {
	            Camera cam = trans.GetComponent<Camera>();
	            if (cam != null)
	            {
	                cam.cullingMask = mask;
	                cam.backgroundColor = back;
	            }
	        }
		}

		public override System.Collections.IEnumerator SetupCamera() {
			// hvr需要输入交由设备控制，去掉unity的EventSystem
			GameObject eventSystem = GameObject.Find("EventSystem");
			if (eventSystem != null) {
				var st = eventSystem.GetComponent<UnityEngine.EventSystems.StandaloneInputModule>();
				if (st) {
					UnityEngine.Object.Destroy(st);
				}
			}
			// The load is awaited across frames; the instance is given a SetUpCamera component if
			// the prefab lacks one.
			ResourceRequest instCamRequest = Resources.LoadAsync<GameObject>("prefab/HVRCamera");
			yield return instCamRequest;
			GameObject prefab = instCamRequest.asset as GameObject;
			GameObject instance = GameObject.Instantiate(prefab);
			if (instance != null) {
				instance.name = "HVRCamera";
				if (instance.GetComponent<SetUpCamera>() == null) {
					instance.AddComponent<SetUpCamera>();
				}
			}
			yield break;
		}

	    public override void OnVRCameraCullingMaskReady(int mask) {
	    }

		protected override void SetControllerVisible(bool isVisible) {
			AbstractCameraController cc = ScriptManager.GetInstance().CameraController;
			if (cc && cc.CameraView && cc.CameraView.ControllerTf) {
				var controllerObj = cc.CameraView.ControllerTf;
				if (controllerObj != null) {
					YKViewHelper.SetActiveUseChangeLayer(controllerObj.gameObject, isVisible);
				}
			}
		}

		protected override void SetGuideVisible(bool isVisible) {
			// Does nothing when no guidance is registered; otherwise both the model-and-guide flag
			// and the magic stick follow isVisible.
			AbstractPlatformGuidance platformGuidance = ScriptManager.GetInstance().AbstractPlatformGuidance;
			if (platformGuidance != null) {
				platformGuidance.ShowModelAndGuide = isVisible;
				platformGuidance.ShowMagicStick(isVisible);
			}
		}
        
	    public override AbstractCameraController GetCameraController()
		{
		    // Created once on a new GameObject and given this platform's type; later calls return
		    // the same component.
		    if (m_CaremaController == null)
		    {
                var cameraController = new GameObject("carema");
                m_CaremaController = cameraController.AddComponent<UniformVRCameraController>();
                m_CaremaController.PlatformType = CurrentPlatformType;
		    }
            return m_CaremaController;
        }

		public override void ResetHeadTracker()
		{
		    DordatorLog.LogInfo("UniformVR", "ResetHeadTracker");
		    // Clearing this flag makes UniformVRInput.ReCentered return false, so CommonVRInput
		    // stops calling OnRecentered on later frames.
		    UniformVRInput.Inst.ShouldResetHeadTracker = false;
		}


	    #endregion
	}
}
