// Stand-in for the Unity engine's Camera: its settings as state, Camera.main, and a pinhole projection for screen points and rays.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        float Focal => pixelHeight * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>
        /// Perspective only here, with no orthographic mode and no viewport rect, both of which
        /// Unity's camera also applies when projecting.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.InverseTransformDirection(position - transform.position);
            float z = p.z == 0f ? 1e-6f : p.z;
            return new Vector3(pixelWidth * 0.5f + p.x * Focal / z, pixelHeight * 0.5f + p.y * Focal / z, p.z);
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            var dir = new Vector3(position.x - pixelWidth * 0.5f, position.y - pixelHeight * 0.5f, Focal);
            return new Ray(transform.position, transform.TransformDirection(dir.normalized));
        }
    }
}
