// Stands in for Unity's UnityEngine.UI.LayoutRebuilder: arranges the layout groups under a rect at once
// (inner groups first, so outer groups see their children's sizes).
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
            {
                return;
            }
            foreach (Transform child in layoutRoot)
            {
                ForceRebuildLayoutImmediate((RectTransform)child);
            }
            foreach (LayoutGroup group in layoutRoot.GetComponents<LayoutGroup>())
            {
                if (group.isActiveAndEnabled)
                {
                    group.Arrange();
                }
            }
        }
    }
}
