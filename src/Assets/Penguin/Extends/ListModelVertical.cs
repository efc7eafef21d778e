/*
 * Lays out a vertical list where each outer cell can open a run of child cells below it.
 * ChildSpace holds the height currently opened below each outer cell, so an outer cell sits at its
 * base position plus the ChildSpace of every cell above it. Child positions are computed inside
 * that opened space and scaled by how far it is open. SyncScrollPosition first lets the base class
 * place the outer cells, then works out which child slots are visible and hands the off-screen
 * ManagedChildCells to childCallback with a visible slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jigbox.Components;
using UnityEngine;

namespace Penguin.Extends
{
    /// <summary>
    /// リストモデルでの表示を見越して専用に拡張
    /// </summary>
    [Serializable]
    public class AccordionListModelVertical : ListModelVertical
    {
        /// <summary>
        /// Read at the same outer index as ChildSpace, so both arrays need an entry for each outer
        /// cell the loops visit.
        /// </summary>
        public int[] VirtualChildCellCount; //表示される子セルの数
        /// <summary>
        /// A value of 0 means the outer cell is closed, and the sync loops skip its children.
        /// </summary>
        public float[] ChildSpace = new float[0];
        public List<ChildIndexedRectTransform> ManagedChildCells = new List<ChildIndexedRectTransform>();
        /// <summary>
        /// 子Listの余白．セルの位置調整に使っている．
        /// </summary>
        public Jigbox.Padding ChildPadding { get; set; }

        public float ChildCellSize { get; set; }

        public Vector2 ChildCellPivot { get; set; }

        public float ChildSpacing { get; set; }

        private struct VisibleChildCell
        {
            public int Index;
            public int ChildIndex;

            public VisibleChildCell(int index, int childIndex)
            {
                this.Index = index;
                this.ChildIndex = childIndex;
            }
        }
        /// <summary>
        /// 表示されている一番外側のListのためのSpaceをすべて足した値を返します．
        /// </summary>
        /// <value>The total visible child space.</value>
        public float TotalVisibleChildSpace
        {
            get
            {
                return this.ChildSpace.Sum();
            }
        }

        /// <summary>
        /// ChildCellPositionを表示されている数だけ使った場合，ImageBoundsの外へ行ってしまうので制限する．
        /// </summary>
        public int VisibleChildCellCount(bool extendable)
        {
            // Counts child-sized units in the viewport height from the child padding, size and
            // spacing; when extendable is true, one more is added to the result.
            int va = this.VisibleUnitCount(this.ViewportSize.y, this.ChildPadding.Top, this.ChildPadding.Bottom, this.ChildCellSize, this.ChildSpacing, extendable);
            if (extendable) { va++; }
            return va;
        }

        /// <summary>
        /// Calculates cell index by given span. 
        /// </summary>
        /// <param name="span">Vertical position.</param>
        public override int CellIndex(float span)
        {
            // Walks the outer cells, adding each one's opened child space, and returns the first
            // index whose bottom edge passes the offset. Example: CellSize 100, Spacing 10, no
            // child space, maxspan 250: i=0 gives 110, i=1 gives 220, i=2 gives 330 > 250, so 2.
            float maxspan = span + this.TotalVisibleChildSpace - this.Padding.Top;
            float iCellspan = 0;
            for (int i = 0; i < this.ChildSpace.Length; i++)
            {
                if ((this.CellSize + this.Spacing) * (i+1) + iCellspan > maxspan)
                {
                    return i;
                }
                iCellspan += this.ChildSpace[i];
            }
            // Reached when the offset lies past every ChildSpace entry.
            return this.VirtualCellCount - 1;
        }

        /// <summary>
        /// Calculates cell position by given index.
        /// </summary>
        public override float CellPosition(int index)
        {
            // Example: ChildSpace {50, 0, 30} and index 2 add 50 + 0 = 50 to the base position.
            return base.CellPosition(index) + VisibleChildCellSpace(index);
        }

        public float ChildCellPosition(int index, int childIndex)
        {
            float indexPosition = this.CellPosition(index);
            //子セルの要素数 * 大きさ + 子セルの要素数 - 1(マージンの数)
            float f = VirtualChildCellCount[index]*this.ChildCellSize + (VirtualChildCellCount[index] - 1) * this.ChildSpacing + this.ChildPadding.Top + this.ChildPadding.Bottom - this.Spacing;
            // Scales child offsets to the current opening: ChildSpace 70 over f 140 gives 0.5, so
            // children sit at half their full offsets.
            float overrate = this.ChildSpace[index] / f;

            // Top padding, then childIndex steps of size plus spacing, then the pivot share of the
            // child's own size.
            float childpadsize = this.ChildPadding.Top + (this.ChildCellSize + this.ChildSpacing) * childIndex + this.ChildCellSize * this.ChildCellPivot.y;
            //親リストのピボットを考慮する．
            childpadsize += this.CellSize * this.CellPivot.y;
            childpadsize *= overrate;
            return indexPosition + childpadsize;
        }


        /// <summary>
        /// Make positions of managed rectTransforms sync to given vector.
        /// </summary>
        public void SyncScrollPosition(Vector2 position, Action<Jigbox.IndexedRectTransform, int> parentCallback, System.Action<ChildIndexedRectTransform,int,int> childCallback)
		{
			// Outer cells are placed first; the rest of this method moves only ManagedChildCells.
			base.SyncScrollPosition(position, parentCallback);

            Queue<ChildIndexedRectTransform> emptyCell = new Queue<ChildIndexedRectTransform>();
            HashSet<ChildIndexedRectTransform> movableCell = new HashSet<ChildIndexedRectTransform>();
            // First child slot past the scroll offset; both scans below start there.
            VisibleChildCell visibleChildCell = this.ChildCellIndex(position.y);
            //このクラスのVisibleUnitCountは直接参照しないので直接書かないと負けちゃう
            var visibleCount = this.VisibleChildCellCount(true) - 1;
            var visibleChildCells = new List<VisibleChildCell>();
            // Collects up to visibleCount slots in order across outer cells, skipping cells whose
            // ChildSpace is 0.
            for (int i = visibleChildCell.Index; visibleCount > 0 && i < this.VirtualCellCount; i++) {
                for (int j = (i == visibleChildCell.Index ? visibleChildCell.ChildIndex : 0); visibleCount > 0 && j < this.VirtualChildCellCount[i] && this.ChildSpace[i] > 0f ; j++) {
                    visibleCount--;
                    visibleChildCells.Add(new VisibleChildCell(i, j));
                }
            }
            // Cells already on a visible slot stay where they are; every other managed cell is
            // freed for reuse.
            foreach (var cell in this.ManagedChildCells) {
                if (visibleChildCells.Any(x => x.Index == cell.Index && x.ChildIndex == cell.ChildIndex)) {
                    movableCell.Add(cell);
                } else {
                    emptyCell.Enqueue(cell);
                }
            }

            // Fills each visible slot not held by a kept cell with the next free cell, in the same
            // order, until free cells run out, passing the cell with its new outer and child index
            // to childCallback.
            for (int i = visibleChildCell.Index; emptyCell.Count > 0 && i < this.VirtualCellCount; i++) {
                for (int j = (i == visibleChildCell.Index ? visibleChildCell.ChildIndex : 0); emptyCell.Count > 0 && j < this.VirtualChildCellCount[i] && this.ChildSpace[i] > 0f; j++) {
                    if (movableCell.Any(x => x.Index == i && x.ChildIndex == j)) {
                        continue;
                    }
                    var cell = emptyCell.Dequeue();
                    childCallback(cell,i,j);

                }
            }
		}

        /// <summary>
        /// Returns the first slot whose ChildCellPosition plus CellSize times CellPivot.y passes
        /// the offset; if none does, (VirtualCellCount, 0) makes both sync loops run zero times.
        /// </summary>
        private VisibleChildCell ChildCellIndex(float span) {
            float maxspan = span + this.TotalVisibleChildSpace - this.Padding.Top;
            for (int i = 0; i < this.ChildSpace.Length; i++) {
                for (int j = 0; j < this.VirtualChildCellCount[i]; j++) {
                    var start = this.ChildCellPosition(i, j);
                    start += this.CellSize * this.CellPivot.y;
                    if (start > maxspan) {
                        return new VisibleChildCell(i, j);
                    }
                }
            }
            return new VisibleChildCell(this.VirtualCellCount, 0);
        }

        private float VisibleChildCellSpace(int index)
        {
            float va = 0;
            // Also bounded by ChildSpace.Length, so an index past the array sums all of it.
            for (int i = 0; i < index && i < this.ChildSpace.Length; i++)
            {
                va += this.ChildSpace[i];
            }
            return va;
        }

    }

}
