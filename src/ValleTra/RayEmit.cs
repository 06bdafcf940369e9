/*
 * Supplies the transform that pointer rays start from, through a lazily created singleton guarded
 * by myLock.
 */
#region

using UnityEngine;

#endregion

namespace ValleTra
{

public class RayEmit
{
    #region singleton

    public static object myLock = new object();

    static RayEmit inst = null;

    #endregion

    ScriptManager mScriptManager;
    AbstractPlatformVRInput _cachedVrInput = null;

    RayEmit() {
        mScriptManager = ScriptManager.GetInstance();
    }

    public static RayEmit GetInstance() {
        lock (myLock) {
            if (inst == null) {
                inst = new RayEmit();
            }
            return inst;
        }
    }

    public Transform GetRayEmitter() {
        // Looked up on the main camera until found; while none is present, the main camera
        // transform itself is returned.
        if (_cachedVrInput == null) {
            _cachedVrInput = mScriptManager.CameraController.CameraView.MainCamera.GetComponent<AbstractPlatformVRInput>();
        }
        if (_cachedVrInput != null) {
            return _cachedVrInput.GetRayEmitter();
        }
        return mScriptManager.CameraController.CameraView.MainCameraTf;
    }
}
}
