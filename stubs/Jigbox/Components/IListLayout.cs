// Stands in for Jigbox.Components.IListLayout: the layout model of a list view (sizes, cell positions, the
// cells it manages).
using System.Collections.Generic;
using UnityEngine;

namespace Jigbox.Components
{
    public interface IListLayout
    {
        float CellSize { get; set; }

        Vector2 CellPivot { get; set; }

        float Spacing { get; set; }

        Padding Padding { get; set; }

        Vector2 ViewportSize { get; set; }

        int VirtualCellCount { get; set; }

        List<IndexedRectTransform> ManagedCells { get; }

        float ContentPreferredSize { get; }

        float CellPosition(int index);

        int CellIndex(float span);

        int VisibleCellCount(bool extendable);
    }
}
