// Stands in for Unity's UnityEngine.Events.UnityEvent: an event without arguments.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            this.Listeners.Add(call);
        }

        public void Invoke()
        {
            this.InvokeAll(null);
        }
    }
}
