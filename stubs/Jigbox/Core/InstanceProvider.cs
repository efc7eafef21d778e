// Stands in for Jigbox.InstanceProvider<T>: makes instances as copies of its Prefab.
using System;
using UnityEngine;

namespace Jigbox
{
    [Serializable]
    public class InstanceProvider<T> : IInstanceProvider<T> where T : UnityEngine.Object
    {
        [SerializeField]
        private T prefab;

        public T Prefab
        {
            get { return this.prefab; }
            set { this.prefab = value; }
        }

        public T Generate()
        {
            return this.prefab == null ? null : UnityEngine.Object.Instantiate(this.prefab);
        }
    }
}
