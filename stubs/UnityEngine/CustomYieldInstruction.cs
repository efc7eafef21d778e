// Stands in for Unity's UnityEngine.CustomYieldInstruction: a coroutine waits a frame at a time while
// keepWaiting is true.
using System.Collections;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return this.keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }
}
