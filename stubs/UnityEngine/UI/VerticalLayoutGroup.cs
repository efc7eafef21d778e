// Stands in for Unity's UnityEngine.UI.VerticalLayoutGroup: children in a column.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override void Arrange()
        {
            this.ArrangeAlong(1);
        }
    }
}
