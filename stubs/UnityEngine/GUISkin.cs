// Stands in for Unity's UnityEngine.GUISkin: the styles of the immediate-mode GUI.
namespace UnityEngine
{
    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();

        public GUIStyle button { get; set; } = new GUIStyle();

        public GUIStyle toggle { get; set; } = new GUIStyle();
    }
}
