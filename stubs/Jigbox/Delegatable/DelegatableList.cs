// Stands in for Jigbox.Delegatable.DelegatableList: the handlers of one event, executed in the order added.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jigbox.Delegatable
{
    [Serializable]
    public class DelegatableList
    {
        private readonly List<DelegatableObject> list = new List<DelegatableObject>();

        public List<DelegatableObject> List
        {
            get { return this.list; }
        }

        public int Count
        {
            get { return this.list.Count; }
        }

        public void Add(DelegatableObject.Callback callback)
        {
            this.list.Add(new DelegatableObject(callback));
        }

        public void Add(MonoBehaviour target, string methodName, params object[] args)
        {
            this.list.Add(new DelegatableObject(target, methodName, args));
        }

        internal void Add(Delegate method)
        {
            this.list.Add(new DelegatableObject(method));
        }

        public void Clear()
        {
            this.list.Clear();
        }

        public void Execute(params object[] args)
        {
            foreach (DelegatableObject d in this.list.ToArray())
            {
                d.Execute(args);
            }
        }
    }
}
