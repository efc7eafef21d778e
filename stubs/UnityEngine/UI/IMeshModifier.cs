// Stands in for Unity's UnityEngine.UI.IMeshModifier: changes a Graphic's mesh after it is built.
namespace UnityEngine.UI
{
    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }
}
