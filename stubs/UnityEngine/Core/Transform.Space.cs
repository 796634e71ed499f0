// Stand-in for UnityEngine.Transform, spatial half: local position/rotation/scale and the
// world values, directions and point/direction transforms derived through the parents.
namespace UnityEngine
{
    /// <summary>
    /// Only Self is defined here. Unity's enum also has World = 0. Any other value, such as
    /// (Space)0, takes the world-space branch of the two Rotate overloads.
    /// </summary>
    public enum Space { Self = 1 }

    public partial class Transform
    {
        private Vector3 m_LocalPosition = Vector3.zero;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get => m_LocalPosition; set { m_LocalPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get => m_LocalRotation; set { m_LocalRotation = Quaternion.Normalize(value); hasChanged = true; } }
        public Vector3 localScale { get => m_LocalScale; set { m_LocalScale = value; hasChanged = true; } }

        public Vector3 position
        {
            get => parent != null ? parent.TransformPoint(m_LocalPosition) : m_LocalPosition;
            set => localPosition = parent != null ? parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => parent != null ? parent.rotation * m_LocalRotation : m_LocalRotation;
            set => localRotation = parent != null ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 lossyScale => parent != null ? Vector3.Scale(parent.lossyScale, m_LocalScale) : m_LocalScale;

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p)
        {
            p = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
            return parent != null ? parent.TransformPoint(p) : p;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parent != null) p = parent.InverseTransformPoint(p);
            return Unscale(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        /// <summary>v divided by the scale s, axis by axis; 0 on an axis scaled to 0.</summary>
        private static Vector3 Unscale(Vector3 v, Vector3 s) => new Vector3(
            s.x != 0f ? v.x / s.x : 0f,
            s.y != 0f ? v.y / s.y : 0f,
            s.z != 0f ? v.z / s.z : 0f);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        internal void CopyLocalFrom(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
            if (this is RectTransform r && other is RectTransform o) r.CopyRectFrom(o);
        }
    }
}
