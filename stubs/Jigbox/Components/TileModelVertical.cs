// Stands in for Jigbox's tile layout model: cells in rows of Columns, rows laid out top to bottom.
using System;

namespace Jigbox.Components
{
    [Serializable]
    public class TileModelVertical : ListModelVertical
    {
        private int columns = 1;

        public int Columns
        {
            get { return this.columns; }
            set { this.columns = Math.Max(1, value); }
        }

        public override float ContentPreferredSize
        {
            get
            {
                int rows = (this.VirtualCellCount + this.columns - 1) / this.columns;
                return this.Padding.Top + this.Padding.Bottom + Math.Max(0f, (this.CellSize + this.Spacing) * rows - this.Spacing);
            }
        }

        public override float CellPosition(int index)
        {
            return base.CellPosition(index / this.columns);
        }

        public override int CellIndex(float span)
        {
            float unit = this.CellSize + this.Spacing;
            int row = unit <= 0f ? 0 : (int)Math.Floor((span - this.Padding.Top) / unit);
            return Math.Max(0, Math.Min(row * this.columns, this.VirtualCellCount - 1));
        }

        public override int VisibleCellCount(bool extendable)
        {
            if (this.ViewportSize.y <= 0f)
            {
                return this.VirtualCellCount;
            }
            float unit = this.CellSize + this.Spacing;
            float span = Math.Max(0f, this.ViewportSize.y - this.Padding.Top - this.Padding.Bottom);
            int rows = unit <= 0f ? 0 : (int)Math.Ceiling((span + this.Spacing) / unit) + (extendable ? 1 : 0);
            return Math.Min(rows * this.columns, this.VirtualCellCount);
        }
    }
}
