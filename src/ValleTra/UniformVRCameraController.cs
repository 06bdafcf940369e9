/*
 * Loading cameras only instantiates the controller prefab, and the main camera gets an
 * HVRPlatformGuidance component.
 */
#region

using UnityEngine;

#endregion

namespace ValleTra {
	public class UniformVRCameraController : AbstractCameraController {
		public override GameObject InstantiateController() {
			// 加载预设控制器

			GameObject controller = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/HVRController"));
			// Root of the path UniformVRCameraView uses to find the right controller.
			controller.name = "HvrController";
			controller.transform.position = new Vector3(0.5f, -0.5f, 0.5f);
			return controller;
		}

		protected override void InitializeMainCamera() {
			base.InitializeMainCamera();

			CameraView.MainCamera.AddComponent<HVRPlatformGuidance>();
		}

		protected override void LoadCameras() {
			InstantiateController();
		}
	}
}
