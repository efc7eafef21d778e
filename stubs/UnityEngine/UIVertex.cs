// Stands in for Unity's UnityEngine.UIVertex: one vertex of a UI mesh.
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0;

        internal static UIVertex simpleVert
        {
            get
            {
                UIVertex v = new UIVertex();
                v.color = Color.white;
                v.normal = Vector3.back;
                return v;
            }
        }
    }
}
