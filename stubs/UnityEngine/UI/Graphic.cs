// Stand-in for the Unity engine's uGUI Graphic family (Graphic, MaskableGraphic, Image, Text): nothing
// is drawn; each holds its color, sprite, fill and text as set.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        /// <summary>Sizes the RectTransform to the sprite's size in pixels, as Unity does when sprite and canvas use the same pixels per unit.</summary>
        public void SetNativeSize()
        {
            if (sprite != null)
            {
                RectTransform rt = rectTransform;
                rt.anchorMax = rt.anchorMin;
                rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }
}
