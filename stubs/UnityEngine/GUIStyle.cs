// Stands in for Unity's UnityEngine.GUIStyle: the look of an immediate-mode GUI control.
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            this.fontSize = other.fontSize;
        }

        public int fontSize { get; set; }
    }
}
