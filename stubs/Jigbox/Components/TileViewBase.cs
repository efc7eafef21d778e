// Stands in for Jigbox.Components.TileViewBase: a list view whose cells stand in a grid of CellWidth-wide columns.
using UnityEngine;

namespace Jigbox.Components
{
    public abstract class TileViewBase : ListViewBase
    {
        [SerializeField]
        protected float cellWidth = ListModelBase.DefaultCellSize;
    }
}
