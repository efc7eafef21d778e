// Stands in for Unity's UnityEngine.Events.UnityEvent<T0>: an event with one argument.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            this.Listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            this.InvokeAll(new object[] { arg0 });
        }
    }
}
