// Stand-in for UnityEngine.Physics and RaycastHit: ray, line and sphere casts test the world boxes of
// enabled colliders on active objects and report the nearest hit; Step moves the rigidbodies.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>Every layer but 2, "Ignore Raycast".</summary>
        public const int DefaultRaycastLayers = ~4;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
            Cast(start, end - start, 0f, out hitInfo, (end - start).magnitude, layerMask);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray.origin, ray.direction, radius, out hitInfo, maxDistance, layerMask);

        /// <summary>Moves every non-kinematic rigidbody on an active object by its velocity (called by the engine loop each fixed step).</summary>
        internal static void Step(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
                if (rb && !rb.isKinematic) rb.Move(dt);
        }

        /// <summary>A sphere of the given radius (0 for a ray) swept from origin along dir; the boxes are grown by the radius.
        /// Colliders that already contain the start are skipped, as in Unity.</summary>
        private static bool Cast(Vector3 origin, Vector3 dir, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float len = dir.magnitude;
            if (len < 1e-6f) return false;
            dir = dir / len;
            float best = float.PositiveInfinity;
            foreach (var g in GameObject.All.ToList())
            {
                if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
                foreach (var col in g.m_Components.OfType<Collider>())
                {
                    if (!col || !col.enabled) continue;
                    col.WorldBox(out var min, out var max);
                    var grow = new Vector3(radius, radius, radius);
                    if (!Enter(origin, dir, min - grow, max + grow, out float t) || t > maxDistance || t >= best) continue;
                    best = t;
                    var centre = origin + dir * t;
                    hitInfo = new RaycastHit
                    {
                        collider = col,
                        distance = t,
                        point = radius > 0f ? Closest(centre, min, max) : centre
                    };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Slab test: the distance at which the ray enters the box; false when it misses or starts inside.</summary>
        private static bool Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter)
        {
            tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
                float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
                float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (MathF.Abs(di) < 1e-8f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                tEnter = MathF.Max(tEnter, MathF.Min(t1, t2));
                tExit = MathF.Min(tExit, MathF.Max(t1, t2));
            }
            return tEnter >= 0f && tEnter <= tExit;
        }

        private static Vector3 Closest(Vector3 p, Vector3 min, Vector3 max) =>
            new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));
    }
}
