// Stand-in for the Unity engine's renderers, mesh filter, light and static batching: plain components holding their state (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set => m_Materials = new[] { value }; }
        /// <summary>A renderer of a placeholder prefab has no material: it gets a blank one, as art is blank.</summary>
        public Material material { get { if (sharedMaterial == null) sharedMaterial = new Material((Shader)null); return sharedMaterial; } set => sharedMaterial = value; }
        public Material[] materials { get => m_Materials; set => m_Materials = value ?? new Material[0]; }
        public void UpdateGIMaterials() { }

        /// <summary>The world-space box around the mesh of the object's MeshFilter (a point at the object without one).</summary>
        public Bounds bounds
        {
            get
            {
                var mesh = (gameObject.Find(typeof(MeshFilter)) as MeshFilter)?.sharedMesh;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                var local = mesh.bounds;
                var b = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z)));
                return b;
            }
        }
    }
    public class MeshRenderer : Renderer { }
    /// <summary>Nothing is drawn, so combining meshes for batching leaves the objects as they are.</summary>
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
