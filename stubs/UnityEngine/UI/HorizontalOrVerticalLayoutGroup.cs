// Stands in for Unity's UnityEngine.UI.HorizontalOrVerticalLayoutGroup: children in a row or a column at their
// preferred sizes, with spacing.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }

        internal void ArrangeAlong(int axis)
        {
            float position = axis == 0 ? this.padding.left : this.padding.top;
            Rect r = this.rectTransform.rect;
            foreach (RectTransform child in this.rectChildren)
            {
                float w = axis == 0 ? LayoutUtility.GetPreferredSize(child, 0) : r.width - this.padding.horizontal;
                float h = axis == 1 ? LayoutUtility.GetPreferredSize(child, 1) : r.height - this.padding.vertical;
                if (axis == 0)
                {
                    this.PlaceChild(child, position, this.padding.top, w, h);
                    position += w + this.spacing;
                }
                else
                {
                    this.PlaceChild(child, this.padding.left, position, w, h);
                    position += h + this.spacing;
                }
            }
        }
    }
}
