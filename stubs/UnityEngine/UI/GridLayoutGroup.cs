// Stands in for Unity's UnityEngine.UI.GridLayoutGroup: children in cells of cellSize, row by row (or by the
// fixed column count).
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1,
            FixedRowCount = 2
        }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        public Vector2 spacing { get; set; }

        public Constraint constraint { get; set; }

        public int constraintCount { get; set; } = 2;

        internal override void Arrange()
        {
            Rect r = this.rectTransform.rect;
            int columns;
            if (this.constraint == Constraint.FixedColumnCount)
            {
                columns = Mathf.Max(1, this.constraintCount);
            }
            else
            {
                columns = Mathf.Max(1, Mathf.FloorToInt((r.width - this.padding.horizontal + this.spacing.x + 0.001f) / (this.cellSize.x + this.spacing.x)));
            }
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
