// Stands in for Unity's UnityEngine.UI.ILayoutElement: sizes a layout group reads from a child.
namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float minWidth { get; }

        float preferredWidth { get; }

        float flexibleWidth { get; }

        float minHeight { get; }

        float preferredHeight { get; }

        float flexibleHeight { get; }

        int layoutPriority { get; }

        void CalculateLayoutInputHorizontal();

        void CalculateLayoutInputVertical();
    }
}
