/*
 * Loads an idol's small thumbnail into the inherited RawImage and can copy its parent's size.
 */
using Penguin.DM;
using Penguin.Loader;
using UnityEngine;

namespace Penguin.View.Common.Card
{
    public class IdolThumbnail : AsyncImage
    {
        public void ApplyValueObject(DefaultIdolThumbnail thumbnail)
        {
            // A null thumbnail leaves the current image unchanged.
            if (thumbnail != null)
            {
                LoadImage(thumbnail.ThumbnailSmallAssetPath);
            }
        }

        public void FitParentTransform()
        {
            RectTransform transform = GetComponent<RectTransform>();
            RectTransform parent = transform.parent as RectTransform;
            // The parent must be a RectTransform; only sizeDelta is copied, not anchors or
            // position.
            transform.sizeDelta = parent.sizeDelta;
        }
    }
}
