// Stand-in for Unity's uGUI graphics: Graphic, MaskableGraphic, Image, RawImage, Text (plain state, no drawing).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [SerializeField] Material m_Material;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        /// <summary>
        /// With no material set this gives null, unlike Unity, which falls back to the graphic's
        /// default material.
        /// </summary>
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        /// <summary>The sprite's width in canvas pixels (canvas reference of 100 pixels per unit).</summary>
        public float preferredWidth
        {
            get { Sprite s = overrideSprite != null ? overrideSprite : sprite; return s == null ? 0f : s.rect.width * (100f / s.pixelsPerUnit); }
        }

        /// <summary>Sizes the rect to the sprite's pixel size (canvas reference of 100 pixels per unit).</summary>
        public void SetNativeSize()
        {
            Sprite s = overrideSprite != null ? overrideSprite : sprite;
            if (s == null) return;
            RectTransform rt = rectTransform;
            // Only sizeDelta is set; Unity first sets anchorMax to anchorMin so the anchors cannot
            // stretch the new size.
            if (rt != null) rt.sizeDelta = s.rect.size * (100f / s.pixelsPerUnit);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
    }
}
