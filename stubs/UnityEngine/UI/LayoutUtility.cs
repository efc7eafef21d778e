// Stands in for Unity's UnityEngine.UI.LayoutUtility: the preferred size of a child, from its ILayoutElement
// components (the highest priority that sets it), else its current size.
namespace UnityEngine.UI
{
    internal static class LayoutUtility
    {
        internal static float GetPreferredSize(RectTransform rect, int axis)
        {
            float best = -1f;
            int priority = int.MinValue;
            foreach (ILayoutElement e in rect.GetComponents<ILayoutElement>())
            {
                Behaviour b = e as Behaviour;
                if (b != null && !b.isActiveAndEnabled)
                {
                    continue;
                }
                if (axis == 0)
                {
                    e.CalculateLayoutInputHorizontal();
                }
                else
                {
                    e.CalculateLayoutInputVertical();
                }
                float v = axis == 0 ? Mathf.Max(e.minWidth, e.preferredWidth) : Mathf.Max(e.minHeight, e.preferredHeight);
                if (v >= 0f && e.layoutPriority >= priority)
                {
                    best = v;
                    priority = e.layoutPriority;
                }
            }
            return best >= 0f ? best : rect.rect.size[axis];
        }
    }
}
