// Stands in for Jigbox.IndexedRectTransform: a list cell's RectTransform with the index of the item it shows.
using UnityEngine;

namespace Jigbox
{
    public class IndexedRectTransform
    {
        public IndexedRectTransform(int index, RectTransform rectTransform)
        {
            this.Index = index;
            this.RectTransform = rectTransform;
        }

        public int Index { get; set; }

        public RectTransform RectTransform { get; private set; }

        public void SetCellTransform(Vector2 position, Vector2 sizeDelta, Vector2 pivot, Vector2 anchorMin, Vector2 anchorMax)
        {
            this.RectTransform.anchorMin = anchorMin;
            this.RectTransform.anchorMax = anchorMax;
            this.RectTransform.pivot = pivot;
            this.RectTransform.sizeDelta = sizeDelta;
            this.RectTransform.anchoredPosition = position;
        }
    }
}
