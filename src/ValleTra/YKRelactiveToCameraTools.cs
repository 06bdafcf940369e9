/*
 * Static helpers that copy the rotation reported by the camera controller from ScriptManager onto
 * a transform, either fully or by heading only.
 */
using UnityEngine;
namespace ValleTra
{
    public static class YKRelactiveToCameraTools
    {
        public static Eppy.EppyTuple<Quaternion, Vector3> CalUICoordWithCamera()
        {
            return new Eppy.EppyTuple<Quaternion, Vector3>(ScriptManager.GetInstance().CameraController.GetCameraRotation(),Vector3.zero);
        }

        public static void SetRotationYFollowCamera(Transform t)
        {
            t.rotation = ScriptManager.GetInstance().CameraController.GetCameraRotation();
            var angle = t.rotation.eulerAngles;
            // Zeroing pitch and roll keeps only the heading, so the object turns with the camera
            // but stays upright.
            angle.x = 0;
            angle.z = 0;
            t.rotation = Quaternion.Euler(angle);
        }
        public static void SetRotationFollowCamera(Transform t)
        {
            t.rotation = ScriptManager.GetInstance().CameraController.GetCameraRotation();
        }
    }
}
