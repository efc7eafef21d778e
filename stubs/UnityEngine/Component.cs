// Stands in for Unity's UnityEngine.Component: a part attached to a GameObject; its finders ask the GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized]
        internal GameObject owner;
        [NonSerialized]
        internal bool unborn;

        public GameObject gameObject
        {
            get { return this.owner; }
        }

        public Transform transform
        {
            get { return this.owner == null ? null : this.owner.transform; }
        }

        public override string name
        {
            get { return this.owner == null ? base.name : this.owner.name; }
            set
            {
                if (this.owner != null)
                {
                    this.owner.name = value;
                }
            }
        }

        public string tag
        {
            get { return this.owner.tag; }
            set { this.owner.tag = value; }
        }

        public Component GetComponent(Type type)
        {
            return this.owner.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return this.owner.GetComponent<T>();
        }

        public Component GetComponent(string type)
        {
            return this.owner.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return this.owner.GetComponents<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return this.owner.GetComponents(type);
        }

        public Component GetComponentInChildren(Type t)
        {
            return this.owner.GetComponentInChildren(t);
        }

        public Component GetComponentInChildren(Type t, bool includeInactive)
        {
            return this.owner.GetComponentInChildren(t, includeInactive);
        }

        public T GetComponentInChildren<T>()
        {
            return this.owner.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return this.owner.GetComponentInChildren<T>(includeInactive);
        }

        public Component[] GetComponentsInChildren(Type t)
        {
            return this.owner.GetComponentsInChildren(t);
        }

        public Component[] GetComponentsInChildren(Type t, bool includeInactive)
        {
            return this.owner.GetComponentsInChildren(t, includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return this.owner.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return this.owner.GetComponentsInChildren<T>(includeInactive);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            this.owner.GetComponentsInChildren<T>(includeInactive, result);
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            this.owner.GetComponentsInChildren<T>(results);
        }

        public Component GetComponentInParent(Type t)
        {
            return this.owner.GetComponentInParent(t);
        }

        public T GetComponentInParent<T>()
        {
            return this.owner.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>()
        {
            return this.owner.GetComponentsInParent<T>();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            return this.owner.GetComponentsInParent<T>(includeInactive);
        }

        internal virtual void AttachTo(GameObject go)
        {
            this.owner = go;
        }
    }
}
