// Stands in for Jigbox.Components.TileViewVertical: a tile view in rows top to bottom, as many columns as the
// viewport's width holds (one when it is not laid out).
using System;
using UnityEngine;

namespace Jigbox.Components
{
    public class TileViewVertical : TileViewBase
    {
        private readonly TileModelVertical model = new TileModelVertical();

        protected override IListLayout Model
        {
            get { return this.model; }
        }

        public override void BatchSerializeField()
        {
            base.BatchSerializeField();
            float width = this.Viewport.rect.width - this.padding.Left - this.padding.Right;
            float unit = this.cellWidth + this.spacing;
            this.model.Columns = width <= 0f || unit <= 0f ? 1 : (int)Math.Floor((width + this.spacing) / unit);
            this.Content.sizeDelta = this.ContentFitSizeDelta;
        }

        public override Vector2 CellPosition(int index)
        {
            Vector2 row = base.CellPosition(index);
            float x = this.padding.Left + (this.cellWidth + this.spacing) * (index % this.model.Columns) + this.cellWidth * this.CellPivot.x;
            return new Vector2(x, row.y);
        }

        protected override void UpdateCellTransform(IndexedRectTransform cell)
        {
            Vector2 anchor = new Vector2(0f, 1f);
            cell.SetCellTransform(this.CellPosition(cell.Index), new Vector2(this.cellWidth, this.CellSize), this.CellPivot, anchor, anchor);
        }
    }
}
