/*
 * Gets the shared camera controller, asking UniformVR for one only when ScriptManager has none
 * yet.
 */
using UnityEngine;

namespace ValleTra
{
    class CameraFactory
    {
        public CameraFactory()
        {
        }
        
        //读取第三方SDK通用的相机脚本
        public static AbstractCameraController CreateThirdPartyCamera()
        {
            // Stores the result, so later calls return the same controller.
            if (ScriptManager.GetInstance().CameraController == null)
            {
				ScriptManager.GetInstance().CameraController = VRBase<UniformVR>.Inst.GetCameraController();
            }
            return ScriptManager.GetInstance().CameraController;
        }

        /// <summary>
        /// Creates a new GameObject named by the caller, adds the controller type T, and sets its
        /// platform name and type. AddComponent also runs T's Awake.
        /// </summary>
        private static T CreateCameraController<T>(string name, string PlatformName, PlatformType type) where T : AbstractCameraController
        {
            GameObject controller = new GameObject(name);
            T result = controller.AddComponent<T>();
            result.PlatformName = PlatformName;
            result.PlatformType = type;
            return result;
        }
    }
}
