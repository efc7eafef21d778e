/*
 * Picks the arrow sprite for a slide or long-note icon from its icon type. None clears the sprite,
 * and the two center types use their own sprites. Left types reuse the right-arrow sprites with
 * the icon's x scale made negative.
 */
using Penguin.DM.Dbapi;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public class SlideNoteIcon : MonoBehaviour
    {
        /// <summary>
        /// 右矢印画像
        /// </summary>
        [SerializeField]
        private Sprite headRightIconImage;
        /// <summary>
        /// 中央矢印画像
        /// </summary>
        /// <remarks>
        /// 左右対称の画像なので反転して使う場合はない
        /// </remarks>
        [SerializeField]
        private Sprite headCenterIconImage;

        [SerializeField]
        private Sprite tailRightIconImage;
        [SerializeField]
        private Sprite tailCenterIconImage;

        [SerializeField]
        private SpriteRenderer iconSprite;

        public void SetSprites(Sprite headRightIconImage, Sprite headCenterIconImage, Sprite tailRightIconImage, Sprite tailCenterIconImage)
        {
            // Replaces the four sprites set in the inspector; SetIcon uses the new ones from its
            // next call onward.
            this.headRightIconImage = headRightIconImage;
            this.headCenterIconImage = headCenterIconImage;
            this.tailRightIconImage = tailRightIconImage;
            this.tailCenterIconImage = tailCenterIconImage;
        }

        public void SetIcon(LiveSlideNoteIconType iconType)
        {
            // アイコンを見せない
            if (iconType == LiveSlideNoteIconType.None)
            {
                iconSprite.sprite = null;
                return;
            }
            
            // 中央矢印
            if(iconType == LiveSlideNoteIconType.HeadCenter)
            {
                // Center types return before the scale is touched, so a negative x scale left by
                // an earlier left icon stays in place.
                iconSprite.sprite = headCenterIconImage;
                return;
            }
            else if(iconType == LiveSlideNoteIconType.TailCenter)
            {
                iconSprite.sprite = tailCenterIconImage;
                return;
            }

            var iconScale = 1f;
            if (iconType == LiveSlideNoteIconType.HeadLeft || iconType == LiveSlideNoteIconType.TailLeft)
            {
                iconScale = -1f;
            }
            var scale = transform.localScale;
            // Only the sign of x changes and its magnitude is kept, so 0.8 becomes -0.8 for left
            // and 0.8 for right, however often the icon is reused.
            scale.x = iconScale * Mathf.Abs(scale.x);
            transform.localScale = scale;


            // 右矢印
            if (iconType == LiveSlideNoteIconType.HeadRight || iconType == LiveSlideNoteIconType.HeadLeft)
            {
                iconSprite.sprite = headRightIconImage;
                return;
            }
            if (iconType == LiveSlideNoteIconType.TailRight || iconType == LiveSlideNoteIconType.TailLeft)
            {
                iconSprite.sprite = tailRightIconImage;
                return;
            }
        }
    }
}
