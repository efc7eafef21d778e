// Stands in for Unity's UnityEngine.GUILayoutOption: a size option of an immediate-mode GUI control.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption(float minHeight)
        {
            this.MinHeight = minHeight;
        }

        internal float MinHeight { get; private set; }
    }
}
