// Stands in for Unity's UnityEngine.MeshRenderer.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
