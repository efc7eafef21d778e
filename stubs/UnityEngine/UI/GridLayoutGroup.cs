// Stands in for Unity's UnityEngine.UI.GridLayoutGroup: lays its children out in a grid of cells (sizes kept).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        public Vector2 spacing { get; set; }
    }
}
