// Stand-in for UnityEngine.Bounds: an axis-aligned box; only its centre is read here.
namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 m_Center;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; }

        public Vector3 center { get => m_Center; set => m_Center = value; }
    }
}
