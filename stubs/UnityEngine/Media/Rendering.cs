// Stand-in for UnityEngine's renderers, Material, Camera and LensFlare: nothing is drawn; they keep the
// values the game sets, and the camera projects with plain perspective maths on the Screen size.
using System;

namespace UnityEngine
{
    public partial class Material : Object
    {
        internal Material() { }

        public Vector2 mainTextureOffset { get; set; }
    }

    public partial class MeshFilter : Component { }

    public partial class Renderer : Component
    {
        private Material m_Material;

        public bool enabled { get; set; } = true;

        /// <summary>A renderer with no material gets a default one when first asked.</summary>
        public Material material
        {
            get => m_Material ??= new Material { name = "Default-Material" };
            set => m_Material = value;
        }

        /// <summary>There are no meshes: the world box is centred on the transform (Bounds keeps only its centre).</summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public partial class MeshRenderer : Renderer { }

    public partial class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }
    }

    public partial class LensFlare : Behaviour { }

    public partial class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>The camera now rendering: nothing renders here, so none.</summary>
        public static Camera current => null;

        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        /// <summary>Pixels from the bottom left of the screen; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = MathF.Tan(fieldOfView * MathF.PI / 360f);
            float z = MathF.Abs(p.z) > 1e-6f ? p.z : 1e-6f;
            float x = p.x / (z * f * aspect), y = p.y / (z * f);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, p.z);
        }
    }
}
