// Stands in for Unity's UnityEngine.Transform: position, rotation and scale of a GameObject, and the hierarchy
// (parent, ordered children, paths). Find on a copy of a blank prefab makes the blank children it is asked for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized]
        internal Transform parentTransform;
        [System.NonSerialized]
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue = Vector3.zero;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        protected Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return this.localPositionValue; }
            set { this.localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return this.localRotationValue; }
            set { this.localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return this.localScaleValue; }
            set { this.localScaleValue = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return this.localRotationValue.eulerAngles; }
            set { this.localRotationValue = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return this.parentTransform == null ? this.localPositionValue : this.parentTransform.TransformPoint(this.localPositionValue); }
            set { this.localPositionValue = this.parentTransform == null ? value : this.parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return this.parentTransform == null ? this.localRotationValue : this.parentTransform.rotation * this.localRotationValue; }
            set { this.localRotationValue = this.parentTransform == null ? value : Quaternion.Inverse(this.parentTransform.rotation) * value; }
        }

        internal Vector3 lossyScale
        {
            get { return this.parentTransform == null ? this.localScaleValue : Vector3.Scale(this.parentTransform.lossyScale, this.localScaleValue); }
        }

        public Vector3 forward
        {
            get { return this.rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return this.rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return this.rotation * Vector3.up; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = this.localRotationValue * Vector3.Scale(this.localScaleValue, point) + this.localPositionValue;
            return this.parentTransform == null ? p : this.parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = this.parentTransform == null ? point : this.parentTransform.InverseTransformPoint(point);
            p = Quaternion.Inverse(this.localRotationValue) * (p - this.localPositionValue);
            return new Vector3(Div(p.x, this.localScaleValue.x), Div(p.y, this.localScaleValue.y), Div(p.z, this.localScaleValue.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void Rotate(Vector3 eulers)
        {
            this.localRotationValue = this.localRotationValue * Quaternion.Euler(eulers);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            this.Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        public Transform parent
        {
            get { return this.parentTransform; }
            set { this.SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return this.children.Count; }
        }

        public void SetParent(Transform parent)
        {
            this.SetParent(parent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == this.parentTransform && (object)newParent == (object)this.parentTransform)
            {
                return;
            }
            for (Transform t = newParent; t != null; t = t.parentTransform)
            {
                if (t == this)
                {
                    return;
                }
            }
            Vector3 worldPosition = this.position;
            Quaternion worldRotation = this.rotation;
            Vector3 worldScale = this.lossyScale;
            bool wasActive = this.owner.activeInHierarchy;
            if (this.parentTransform != null)
            {
                this.parentTransform.children.Remove(this);
            }
            this.parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                this.owner.sceneHandle = newParent.owner.sceneHandle;
                this.owner.dontDestroyOnLoad = false;
            }
            if (worldPositionStays)
            {
                this.position = worldPosition;
                this.rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                this.localScaleValue = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
            bool isActive = this.owner.activeInHierarchy;
            if (wasActive != isActive)
            {
                PlayerLoop.HierarchyActivationChanged(this.owner, isActive);
            }
        }

        public Transform GetChild(int index)
        {
            return this.children[index];
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.owner.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null && InBlankPrefabCopy(current))
                {
                    // A blank prefab's copy holds the children its scripts look up by path, blank.
                    GameObject made = new GameObject(part);
                    made.placeholder = true;
                    made.transform.SetParent(current, false);
                    next = made.transform;
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        private static bool InBlankPrefabCopy(Transform t)
        {
            if (!t.owner.placeholder)
            {
                return false;
            }
            for (; t != null; t = t.parentTransform)
            {
                if (t.owner.prefabCopy)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetSiblingIndex()
        {
            return this.parentTransform == null ? 0 : this.parentTransform.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (this.parentTransform == null)
            {
                return;
            }
            List<Transform> list = this.parentTransform.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling()
        {
            this.SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            this.SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(this.children).GetEnumerator();
        }
    }
}
