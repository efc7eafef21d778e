// Stands in for Unity's UnityEngine.YieldInstruction: the base of the things a coroutine may wait for.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
