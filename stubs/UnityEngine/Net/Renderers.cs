// Stand-in for the engine's line and particle renderers and static batching: they hold their settings; nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public void SetPositions(Vector3[] positions) => m_Positions = (Vector3[])positions.Clone();
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    /// <summary>Static batching only merges meshes for drawing; with nothing drawn it has nothing to do.</summary>
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }
}
