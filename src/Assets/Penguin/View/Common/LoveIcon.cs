/*
 * Displays a value next to images tinted with a theme color, tinting every image before deciding
 * whether the icon is shown at all.
 */
namespace Penguin.View.Common
{
    using Penguin.DM;
    using Penguin.Extends;
    using UnityEngine;
    using UnityEngine.UI;

    public class LoveIcon : ViewBase
    {
        [SerializeField]
        private Image[] images;

        [SerializeField]
        private LocalizedText text;

        public void Setup(string value, RGBA themeColor)
        {
            Color color = RGBAToColor(themeColor);
            Image[] array = this.images;
            foreach (Image image in array)
            {
                image.color = color;
            }
            // A null or empty value hides the whole icon, though the images are still tinted; a
            // missing text reference leaves the tint applied with no label set.
            if (string.IsNullOrEmpty(value))
            {
                base.gameObject.SetActive(false);
            }
            else if (text != null)
            {
                text.text = value;
            }
        }

        private Color RGBAToColor(RGBA rgba)
        {
            return new Color(rgba.R, rgba.G, rgba.B, rgba.A);
        }
    }
}
