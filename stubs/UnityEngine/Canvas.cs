// Stands in for Unity's UnityEngine.Canvas: the root of a UI hierarchy (nothing is drawn).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        private static Material defaultCanvasMaterial;

        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        public float planeDistance { get; set; } = 100f;

        public int sortingOrder { get; set; }

        public bool overrideSorting { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public static Material GetDefaultCanvasMaterial()
        {
            if (defaultCanvasMaterial == null)
            {
                defaultCanvasMaterial = new Material(Shader.Find("UI/Default"));
                defaultCanvasMaterial.name = "Default UI Material";
            }
            return defaultCanvasMaterial;
        }
    }
}
