/*
 * Restyles a button by type, swapping the button image's sprite and setting a given Text's color
 * and FullOutline effect color. The three lookup maps are built lazily on the first SetSprite call
 * and reused afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Penguin.View.Graphic;

namespace Penguin.View.Common.UserBasic
{
    public class UserBasicUniqueButtonSprite : ViewBase
    {
        public enum SpriteType
        {
            Blue,
            Red,
            White,
        }

        [SerializeField] private Sprite[] sprites;
        [SerializeField] private Image buttonImage;

        private Dictionary<SpriteType, Sprite> spriteMap;
        private Dictionary<SpriteType, Color> colorMap;
        private Dictionary<SpriteType, Color> outLineColorMap;

        public void SetSprite(SpriteType type, Text text)
        {
            if (spriteMap == null)
            {
                GenerateSpriteMap();
            }

            if (!spriteMap.ContainsKey(type))
            {
                PeLogger.Error("UserBasicUniqueButton: A sprite type of {0} is note set", type);
            }

            buttonImage.sprite = spriteMap[type];
            text.color = colorMap[type];
            // The Text passed in needs a FullOutline component for the outline color to be set.
            text.GetComponent<FullOutline>().effectColor = outLineColorMap[type];
        }

        private void GenerateSpriteMap()
        {
            if (sprites == null)
            {
                PeLogger.Error("UserBasicUniqueButton: Sprites is not set.");
            }

            // Sprites are taken by position: element 0 for Blue, 1 for Red and 2 for White. The
            // serialized array therefore needs at least three entries in that order.
            spriteMap = new Dictionary<SpriteType, Sprite>
            {
                { SpriteType.Blue, sprites[0] },
                { SpriteType.Red, sprites[1] },
                { SpriteType.White, sprites[2] }
            };
            // Blue and Red get white text with a colored outline, while White gets dark blue-green
            // text with a white outline.
            colorMap = new Dictionary<SpriteType, Color>
            {
                { SpriteType.Blue, Color.white },
                { SpriteType.Red, Color.white },
                { SpriteType.White, new Color(0, 0.4F, 0.6F) }
            };
            outLineColorMap = new Dictionary<SpriteType, Color>
            {
                { SpriteType.Blue, new Color(0, 0.6f, 0.8f) },
                { SpriteType.Red, new Color(0.9019608f, 0.3372549f, 0.45882353f) },
                { SpriteType.White, Color.white }
            };
        }
    }
}
