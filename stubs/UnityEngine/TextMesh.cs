// Stands in for Unity's UnityEngine.TextMesh: 3D text; keeps its text (nothing is drawn).
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;

        public Color color { get; set; } = Color.white;

        public int fontSize { get; set; }
    }
}
