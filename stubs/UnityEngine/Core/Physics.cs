// Stand-in for the Unity engine's physics: colliders as components, and rays that hit the object the host aims at (Physics.aimTarget).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    // A body that moves under gravity and the forces put on it; the frame loop moves it (no collisions).
    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
        public Rigidbody() { s_Bodies.Add(this); }

        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            float step = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f;
            float m = mode == ForceMode.Force || mode == ForceMode.Impulse ? mass : 1f;
            velocity += force * (step / m);
        }

        internal static void Step(float dt)
        {
            s_Bodies.RemoveAll(b => b.m_Destroyed);
            foreach (var b in s_Bodies.ToArray())
            {
                if (b.isKinematic || b.gameObject == null || !b.gameObject.activeInHierarchy) continue;
                if (b.useGravity) b.velocity += Physics.gravity * dt;
                b.transform.position += b.velocity * dt;
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector2 textureCoord { get; set; }
        public Vector2 textureCoord2 { get; set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>The object the gaze or laser points at, set by the host; a ray hits it when it or a parent has an enabled collider in the ray's layers.</summary>
        public static GameObject aimTarget { get; set; }

        /// <summary>
        /// Ray geometry is not tested: any ray hits the aim target at its position projected on the
        /// ray, so a target behind the origin gives distance 0 and one past maxDistance still hits
        /// at maxDistance, unlike Unity, which tests collider shapes.
        /// </summary>
        static bool Hit(Ray ray, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = default;
            var target = aimTarget;
            if (target == null || !target.activeInHierarchy) return false;
            Collider col = null;
            for (var t = target.transform; t != null && col == null; t = t.parent)
            {
                // A placeholder (a prefab not on disk) has the collider its button would have, made on first use.
                var c = (Collider)(t == target.transform && target.m_Placeholder ? target.GetComponent(typeof(Collider)) : t.gameObject.Find(typeof(Collider)));
                if (c != null && c.enabled) col = c;
            }
            if (col == null || (layerMask & (1 << col.gameObject.layer)) == 0) return false;
            var pos = target.transform.position;
            float d = Math.Max(0f, Vector3.Dot(pos - ray.origin, ray.direction));
            d = Math.Min(d, maxDistance);
            // The normal is always the reverse of the ray direction rather than the surface normal
            // Unity reports.
            hit = new RaycastHit { collider = col, point = ray.origin + ray.direction * d, normal = -ray.direction, distance = d };
            return true;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Hit(ray, maxDistance, layerMask, out _);
        /// <summary>
        /// queryTriggerInteraction is ignored here.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) => Hit(ray, maxDistance, layerMask, out hitInfo);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Hit(new Ray(origin, direction), maxDistance, layerMask, out hitInfo);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Hit(ray, maxDistance, layerMask, out var h) ? new[] { h } : new RaycastHit[0];
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            if (results.Length == 0 || !Hit(ray, maxDistance, layerMask, out var h)) return 0;
            results[0] = h;
            return 1;
        }
    }
}
