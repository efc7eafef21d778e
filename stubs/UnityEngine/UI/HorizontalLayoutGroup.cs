// Stands in for Unity's UnityEngine.UI.HorizontalLayoutGroup: children in a row.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override void Arrange()
        {
            this.ArrangeAlong(0);
        }
    }
}
