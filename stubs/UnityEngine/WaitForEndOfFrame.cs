// Stands in for Unity's UnityEngine.WaitForEndOfFrame: a coroutine resumes at the end of the frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
