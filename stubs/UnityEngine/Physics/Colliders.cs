// Stand-in for UnityEngine.Collider, BoxCollider and SphereCollider: they keep their shape and give the
// world-space box that Physics queries test.
using System;

namespace UnityEngine
{
    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>A unit box on the transform when the shape is unknown.</summary>
        internal virtual void WorldBox(out Vector3 min, out Vector3 max) => BoxAround(Vector3.zero, Vector3.one, out min, out max);

        /// <summary>World box around the 8 corners of a local box (center, size) placed by the transform.</summary>
        internal void BoxAround(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3(center.x + size.x * ((i & 1) == 0 ? -0.5f : 0.5f),
                                         center.y + size.y * ((i & 2) == 0 ? -0.5f : 0.5f),
                                         center.z + size.z * ((i & 4) == 0 ? -0.5f : 0.5f));
                var p = transform.TransformPoint(corner);
                min = new Vector3(MathF.Min(min.x, p.x), MathF.Min(min.y, p.y), MathF.Min(min.z, p.z));
                max = new Vector3(MathF.Max(max.x, p.x), MathF.Max(max.y, p.y), MathF.Max(max.z, p.z));
            }
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void WorldBox(out Vector3 min, out Vector3 max) => BoxAround(center, size, out min, out max);
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override void WorldBox(out Vector3 min, out Vector3 max)
        {
            var s = transform.lossyScale;
            float r = radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
            var c = transform.TransformPoint(center);
            var e = new Vector3(r, r, r);
            min = c - e;
            max = c + e;
        }
    }
}
