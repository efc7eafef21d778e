// Stands in for Unity's UnityEngine.ParticleSystemShapeType.
namespace UnityEngine
{
    public enum ParticleSystemShapeType
    {
        Sphere = 0,
        Hemisphere = 2,
        Cone = 4,
        Box = 5,
        ConeVolume = 8,
        Circle = 10,
        Edge = 12
    }
}
