// Stands in for Unity's UnityEngine.AssetBundle (placeholder until the engine stand-in's lands).
namespace UnityEngine
{
    public class AssetBundle : Object
    {
    }
}
