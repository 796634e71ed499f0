// Stand-in for uGUI graphics (UnityEngine.UI.Graphic, MaskableGraphic, Text, Image) and the
// UnityEngine 2D assets they show (Texture, Texture2D, Sprite). Nothing is drawn; values are kept.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }

        public RectTransform rectTransform => GetComponent<RectTransform>();

        /// <summary>Fades the renderer's alpha (not <see cref="color"/>); nothing is rendered here, so it has no effect.</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
    }

    public partial class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private int m_FontSize = 14;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }

        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
    }

    public partial class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value;
        }
    }
}

namespace UnityEngine
{
    public partial class Texture : Object
    {
        protected Texture() { }
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed partial class Sprite : Object
    {
        private Sprite() { }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) return null;
            if (rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
                throw new ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height
                    + ") from a " + texture.width + "x" + texture.height + " texture.");
            return new Sprite { rect = rect };
        }
    }
}
