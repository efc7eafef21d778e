// Stands in for Unity's UnityEngine.UI.GridLayoutGroup: children in cells of cellSize, row by row, as many
// to a row as the width holds.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        public Vector2 spacing { get; set; }

        internal override void Arrange()
        {
            Rect r = this.rectTransform.rect;
            int columns = Mathf.Max(1, Mathf.FloorToInt((r.width - this.padding.horizontal + this.spacing.x + 0.001f) / (this.cellSize.x + this.spacing.x)));
            int i = 0;
            foreach (RectTransform child in this.rectChildren)
            {
                int column = i % columns;
                int row = i / columns;
                this.PlaceChild(child,
                    this.padding.left + column * (this.cellSize.x + this.spacing.x),
                    this.padding.top + row * (this.cellSize.y + this.spacing.y),
                    this.cellSize.x, this.cellSize.y);
                i++;
            }
        }
    }
}
