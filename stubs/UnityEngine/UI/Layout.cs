// Stand-in for uGUI layout and effect components (UnityEngine.UI.AspectRatioFitter, Shadow) and the
// UnityEngine canvas components (Canvas, CanvasGroup): they keep their values; no layout or drawing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class AspectRatioFitter : UIBehaviour
    {
        [SerializeField] private float m_AspectRatio = 1f;

        public float aspectRatio { get => m_AspectRatio; set => m_AspectRatio = value; }
    }

    public abstract partial class BaseMeshEffect : UIBehaviour
    {
    }

    public partial class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
    }
}

namespace UnityEngine
{
    public sealed partial class Canvas : Behaviour
    {
    }

    public sealed partial class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public float alpha { get => m_Alpha; set => m_Alpha = value < 0f ? 0f : value > 1f ? 1f : value; }
    }
}
