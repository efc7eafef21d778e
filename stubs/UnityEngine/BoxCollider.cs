// Stands in for Unity's UnityEngine.BoxCollider: a box shape.
namespace UnityEngine
{
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;
    }
}
