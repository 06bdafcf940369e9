/*
 * Draws a short laser line from the controller's ray origin toward the reticle. Start fetches the
 * camera view, reticle and platform input through ScriptManager and adds a LineRenderer to the GUI
 * reticle object. LateUpdate then calls SetPosition once per frame, after that frame's Update
 * calls, to place or hide the line.
 */
using UnityEngine;
using UnityEngine.UI;
using ValleTra;

namespace ValleTra
{
    public class ControllerLaser : MonoBehaviour
    {
        private LineRenderer mLineRender;
        private AbstractCameraView mCameraView;
        private VRStandardAssets.Utils.Reticle mReticle;

        private float m_DefaultDistance = 5f;
        private AbstractPlatformVRInput mPlatformInput;
        
        /// <summary>
        /// Defaults to true, which keeps the laser drawn even while the reticle is hidden, as long
        /// as a 3DoF controller is connected.
        /// </summary>
        private bool mNeedShowLaser = true;
        public bool NeedShowLaser
        {
            get { return mNeedShowLaser; }
            set { mNeedShowLaser = value; }
        }

        private void Start()
        {
            // All three lookups go through the ScriptManager singleton, so its camera controller
            // and reticle must already exist when Start runs.
            mCameraView = ScriptManager.GetInstance().CameraController.CameraView;
            mReticle = ScriptManager.GetInstance().CameraReticle;
            mPlatformInput = ScriptManager.GetInstance().CameraController.CameraView.MainCamera.GetComponent<AbstractPlatformVRInput>();

            // The LineRenderer is added to the GUI reticle object, not to this component's own
            // GameObject.
            this.mLineRender = mCameraView.GuiReticle.AddComponent<LineRenderer>();
            this.mLineRender.enabled = false;
            mLineRender.startWidth = 0.005f;
            mLineRender.endWidth = 0.005f;
            mLineRender.startColor = Color.green;
            mLineRender.endColor = Color.green;
            this.mLineRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            this.mLineRender.material = Resources.Load<Material>("MIVR_Particles_Additive_Overlay");
            mLineRender.startColor = new Color(255, 255, 255, 255f);
            mLineRender.endColor = new Color(255, 255, 255, 0f);
            mLineRender.enabled = false;

            // Start ends with the line enabled at sorting order 10. The first SetPosition then
            // disables it if the input, connection or visibility conditions are not met.
            mLineRender.enabled = true;
            mLineRender.sortingOrder = 10;
        }

        private void LateUpdate()
        {
            SetPosition();
        }

        public void SetPosition()
        {
            var connected = mPlatformInput.GetControllerConnected();
            // The line is drawn only when the input supports 3DoF, a controller is connected, and
            // either the reticle is showing or NeedShowLaser is set. Every other combination
            // disables the renderer.
            if (mPlatformInput.IsSupport3Dof() && connected)
            {
                if (mReticle.IsShowing() || NeedShowLaser)
                {
                    var rayEmitter = RayEmit.GetInstance().GetRayEmitter();
                    var reticleTransform = mReticle.ReticleTransform;
                    this.mLineRender.enabled = true;
                    Vector3[] laserPos = new Vector3[2];
                    // The start point is pushed forward along the emitter's facing direction by
                    // the platform's laser offset, so the line begins slightly in front of the ray
                    // origin.
                    laserPos[0] = rayEmitter.position + rayEmitter.forward * mPlatformInput.GetLaserOffset();
                    // The direction to the reticle is divided by its length to get a unit vector,
                    // then scaled by 0.45, so the line has a fixed length. For example, a start of
                    // (0,0,0) and a reticle at (0,0,5) give an end of (0,0,0.45).
                    laserPos[1] = (reticleTransform.position - laserPos[0]) / Vector3.Distance(laserPos[0], reticleTransform.position) * 0.45f + laserPos[0];
                    this.mLineRender.SetPositions(laserPos);
                }
                else
                {
                    this.mLineRender.enabled = false;
                }
            }
            else
            {
                this.mLineRender.enabled = false;
            }

        }
    }
}
