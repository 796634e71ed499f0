// Stand-in for NGUI's widgets (UIWidget with its anchors, UITexture, UIRoot, UIProgressBar): they keep
// the values the game sets; nothing is laid out or drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public class AnchorPoint
    {
        public int absolute;
    }

    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    public float alpha { get; set; } = 1f;

    // No layout here: the anchor offsets are kept as set.
    public void ResetAndUpdateAnchors() { }
}

public class UITexture : UIWidget { }

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

public class UIProgressBar : MonoBehaviour
{
    public UIWidget foregroundWidget;
    private float m_Value = 1f;

    public float value
    {
        get => m_Value;
        set => m_Value = Mathf.Clamp(value, 0f, 1f);
    }

    // Nothing is drawn, so there is no foreground to redraw.
    public void ForceUpdate() { }
}
