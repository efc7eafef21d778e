// Stands in for Unity's UnityEngine.Collider: the base of physics shapes (no physics runs here).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
