// Stands in for Jigbox.Components.ListModelBase: the common layout model of list views, with the defaults a
// list starts from.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jigbox.Components
{
    [Serializable]
    public abstract class ListModelBase : IListLayout
    {
        public const float DefaultCellSize = 100f;

        public const float DefaultSpacing = 0f;

        public static readonly Vector2 DefaultCellPivot = new Vector2(0.5f, 0.5f);

        private readonly List<IndexedRectTransform> managedCells = new List<IndexedRectTransform>();

        protected ListModelBase()
        {
            this.CellSize = DefaultCellSize;
            this.CellPivot = DefaultCellPivot;
            this.Spacing = DefaultSpacing;
        }

        public float CellSize { get; set; }

        public Vector2 CellPivot { get; set; }

        public float Spacing { get; set; }

        public Padding Padding { get; set; }

        public Vector2 ViewportSize { get; set; }

        public int VirtualCellCount { get; set; }

        public List<IndexedRectTransform> ManagedCells
        {
            get { return this.managedCells; }
        }

        public abstract float ContentPreferredSize { get; }

        public abstract float CellPosition(int index);

        public abstract int CellIndex(float span);

        public abstract int VisibleCellCount(bool extendable);

        // How many cells of the size fit in the viewport span less the paddings (one more when extendable, for a
        // cell coming into view); never more than the items. A viewport not laid out shows every item.
        protected int VisibleUnitCount(float viewportSpan, float paddingFront, float paddingBack, float cellSize, float spacing, bool extendable)
        {
            float unit = cellSize + spacing;
            if (viewportSpan <= 0f || unit <= 0f)
            {
                return this.VirtualCellCount;
            }
            float span = Math.Max(0f, viewportSpan - paddingFront - paddingBack);
            int count = (int)Math.Ceiling((span + spacing) / unit);
            if (extendable)
            {
                count++;
            }
            return Math.Min(count, this.VirtualCellCount);
        }
    }
}
