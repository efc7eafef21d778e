// Stands in for Unity's UnityEngine.AsyncOperation: a load that the engine finishes; coroutines may wait for it.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone
        {
            get { return this.done; }
        }

        public float progress
        {
            get { return this.done ? 1f : 0f; }
        }
    }
}
