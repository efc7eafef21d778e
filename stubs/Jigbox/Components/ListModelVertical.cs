// Stands in for Jigbox.Components.ListModelVertical: the layout model of a vertical list, top to bottom; moves
// its managed cells onto the items that come into view as the list scrolls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jigbox.Components
{
    [Serializable]
    public class ListModelVertical : ListModelBase
    {
        public override float ContentPreferredSize
        {
            get
            {
                int count = Math.Max(0, this.VirtualCellCount);
                return this.Padding.Top + this.Padding.Bottom + Math.Max(0f, (this.CellSize + this.Spacing) * count - this.Spacing);
            }
        }

        // The distance from the top of the content to the cell's pivot.
        public override float CellPosition(int index)
        {
            return this.Padding.Top + (this.CellSize + this.Spacing) * index + this.CellSize * this.CellPivot.y;
        }

        public override int CellIndex(float span)
        {
            float unit = this.CellSize + this.Spacing;
            if (unit <= 0f)
            {
                return 0;
            }
            int index = (int)Math.Floor((span - this.Padding.Top) / unit);
            return Math.Max(0, Math.Min(index, this.VirtualCellCount - 1));
        }

        public int CellIndex(Vector2 position)
        {
            return this.CellIndex(position.y);
        }

        public override int VisibleCellCount(bool extendable)
        {
            return this.VisibleUnitCount(this.ViewportSize.y, this.Padding.Top, this.Padding.Bottom, this.CellSize, this.Spacing, extendable);
        }

        public void SyncScrollPosition(Vector2 position, Action<IndexedRectTransform, int> callback)
        {
            int count = this.ManagedCells.Count;
            if (count == 0)
            {
                return;
            }
            int first = Math.Max(0, Math.Min(this.CellIndex(position), this.VirtualCellCount - count));
            HashSet<int> shown = new HashSet<int>();
            Queue<IndexedRectTransform> free = new Queue<IndexedRectTransform>();
            foreach (IndexedRectTransform cell in this.ManagedCells)
            {
                if (cell.Index >= first && cell.Index < first + count && cell.Index < this.VirtualCellCount && shown.Add(cell.Index))
                {
                    continue;
                }
                free.Enqueue(cell);
            }
            for (int index = first; index < first + count && free.Count > 0; index++)
            {
                if (shown.Contains(index))
                {
                    continue;
                }
                IndexedRectTransform cell = free.Dequeue();
                if (cell.Index != index)
                {
                    callback(cell, index);
                }
            }
        }
    }
}
