// Stands in for Unity's UnityEngine.Events.UnityEventBase: an event whose runtime listeners are not copied
// by Instantiate (they are not serialized); exceptions of a listener are logged and the others still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        internal List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            this.Listeners.Clear();
        }

        internal List<Delegate> Listeners
        {
            get
            {
                if (this.listeners == null)
                {
                    this.listeners = new List<Delegate>();
                }
                return this.listeners;
            }
        }

        internal void InvokeAll(object[] args)
        {
            foreach (Delegate d in this.Listeners.ToArray())
            {
                try
                {
                    d.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }
    }
}
