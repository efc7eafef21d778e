// Stands in for Unity's UnityEngine.UI.LayoutElement: sizes set by hand for a layout group (-1 = not set).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour, ILayoutElement
    {
        public float minWidth { get; set; } = -1f;

        public float minHeight { get; set; } = -1f;

        public float preferredWidth { get; set; } = -1f;

        public float preferredHeight { get; set; } = -1f;

        public float flexibleWidth { get; set; } = -1f;

        public float flexibleHeight { get; set; } = -1f;

        public int layoutPriority
        {
            get { return 1; }
        }

        public void CalculateLayoutInputHorizontal()
        {
        }

        public void CalculateLayoutInputVertical()
        {
        }
    }
}
