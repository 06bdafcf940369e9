using ValleTra;
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    // This script is used for "retical" that is always in the center of the user's view (e.g. reticle).
    // The "retical" reacts to different types of events and different distances, so it is more
    // than a static visual element in the scene
    public class Reticle : MonoBehaviour
    {
        public enum GuideReticleDirection
        {
            UP,
            DOWN,
            LEFT,
            RIGHT
        }
        public enum GuideReticleTextPos
        {
            AboveReticle,
            BelowReticle
        }

        private ValleTra.AbstractCameraView mCameraView;

        private bool m_UseNormal;                               // Whether the retical should reorientate itself based on what it is looking at.
        private float m_DefaultDistance = 3.5f;
        private Image m_Image;
        private Transform m_ReticleTransform;                   // Used to assign a new local scale when the retical's distance changes from the camera.
        private Transform m_Camera;

        private Vector3 m_OriginalScale;                        // The local scale of the retical at startup, to be used as a multiplier in local space.
        private Quaternion m_OriginalRotation;                  // The local rotation of the retical at startup; used if m_UseNormal is not enabled.

        // Whether the retical should reorientate itself based on what it is looking at.
        public bool UseNormal { get { return m_UseNormal; } set { m_UseNormal = value; } }
        // Read-only accessor for the retical transform used in other classes.
        public Transform ReticleTransform { get { return m_ReticleTransform; } }

        private void Awake()
        {
            ScriptManager.GetInstance().CameraReticle = this;
            mCameraView = ScriptManager.GetInstance().CameraController.CameraView;
            m_Image = mCameraView.UiCenterPoint.GetComponent<Image>();
            m_ReticleTransform = mCameraView.GuiReticleTf;
            m_Camera = mCameraView.MainCameraTf;

            // The activation reticle object starts hidden.
            mCameraView.UIActiveReticle.SetActive(false);
            // Store the original scale and rotation.
            m_OriginalScale = m_ReticleTransform.localScale;
            m_OriginalRotation = m_ReticleTransform.localRotation;
        }

        public void Hide()
        {
            m_Image.enabled = false;
        }
        public void Show()
        {
            m_Image.enabled = true;
        }

        public void SetTransparent(bool isTransparent)
        {
            Color col = m_Image.color;

            // Opaque alpha is always 1, whatever it was before.
            m_Image.color = new Color(col.r, col.g, col.b, isTransparent ? 0 : 1);
        }

        public bool IsShowing()
        {
            // Counts as showing only when enabled and not fully transparent.
            return m_Image != null && m_Image.enabled && m_Image.color.a > 0;
        }

        public void SetPosition()
        {
            // With no hit the reticle floats at the default distance along the ray emitter's
            // forward.
            Transform tracker = RayEmit.GetInstance().GetRayEmitter();
            m_ReticleTransform.position = tracker.position + tracker.forward * m_DefaultDistance;
            // Scale grows with distance so the reticle looks the same size; at 3.5 units it is 3.5
            // times its start scale.
            m_ReticleTransform.localScale = m_OriginalScale * m_DefaultDistance;
            m_ReticleTransform.localRotation = m_OriginalRotation;
        }

        public void SetPosition(Vector3 position, Vector3 forward)
        {
            m_ReticleTransform.position = position + forward * m_DefaultDistance;
            m_ReticleTransform.localScale = m_OriginalScale * m_DefaultDistance;
            m_ReticleTransform.localRotation = m_OriginalRotation;
        }

        public void SetPosition(RaycastHit hit)
        {
            m_ReticleTransform.position = hit.point;
            // A hit at 2 units gives twice the original scale.
            m_ReticleTransform.localScale = m_OriginalScale * hit.distance;

            if (m_UseNormal)
            {
                // ... look rotation is the the rotation from it's forward vector to the normal of the object which has been hit.
                m_ReticleTransform.rotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);
            }
            else
            {
                m_ReticleTransform.localRotation = m_OriginalRotation;
            }

        }
    }
}
