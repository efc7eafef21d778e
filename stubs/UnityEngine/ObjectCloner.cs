// Stands in for Unity's Instantiate: copies a GameObject with its children and components (their serialized
// fields, with references into the copied hierarchy pointed at the copies), or copies an asset. The copy
// wakes (Awake/OnEnable) after all its fields are set, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private const int MaxDepth = 7;
        private static readonly object Skip = new object();

        internal static Transform TransformOf(Object o)
        {
            GameObject go = o as GameObject;
            if (go != null)
            {
                return go.transform;
            }
            Component c = o as Component;
            return c == null ? null : c.transform;
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go == null && component == null)
            {
                return CloneAsset(original);
            }
            GameObject sourceRoot = go ?? component.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            PlayerLoop.BeginDeferred();
            GameObject copyRoot;
            try
            {
                copyRoot = CopyTree(sourceRoot, null, map, pairs);
                copyRoot.name = sourceRoot.name + "(Clone)";
                // a copy of a blank object (a prefab asset or a scene's template, e.g. a list's cell prefab) fills its own
                copyRoot.prefabCopy = sourceRoot.asset || sourceRoot.prefabCopy || sourceRoot.placeholder;
                foreach (KeyValuePair<Component, Component> pair in pairs)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
                if (parent != null)
                {
                    copyRoot.transform.SetParent(parent, worldPositionStays);
                }
            }
            finally
            {
                PlayerLoop.EndDeferred();
            }
            return go != null ? (Object)copyRoot : map[component];
        }

        private static GameObject CopyTree(GameObject source, Transform parentCopy, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfValue = source.activeSelfValue;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.placeholder = source.placeholder;
            map[source] = copy;
            map[source.transform] = copy.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, copy.transform));
            if (parentCopy != null)
            {
                copy.transform.parentTransform = parentCopy;
                parentCopy.children.Add(copy.transform);
            }
            foreach (Component c in source.components)
            {
                if (c.destroyed || c is Transform)
                {
                    continue;
                }
                Component nc = PlayerLoop.AddComponent(copy, c.GetType(), false);
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)nc).enabledValue = b.enabledValue;
                }
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceComparer.Instance), 0);
            copy.name = original.name + "(Clone)";
            copy.placeholder = original.placeholder;
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields.Of(source.GetType()))
            {
                object value = CopyValue(f.GetValue(source), f.FieldType, map, depth);
                if (value != Skip)
                {
                    f.SetValue(target, value);
                }
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is Object)
            {
                return null;
            }
            Type actual = value.GetType();
            if (actual.IsValueType || actual == typeof(string))
            {
                return value;
            }
            Type element = SerializedFields.ListElementType(actual);
            if (element != null)
            {
                if (actual.IsArray)
                {
                    Array source = (Array)value;
                    Array copy = Array.CreateInstance(element, source.Length);
                    for (int i = 0; i < source.Length; i++)
                    {
                        object v = CopyValue(source.GetValue(i), element, map, depth + 1);
                        copy.SetValue(v == Skip ? null : v, i);
                    }
                    return copy;
                }
                IList list = (IList)Activator.CreateInstance(actual);
                foreach (object item in (IList)value)
                {
                    object v = CopyValue(item, element, map, depth + 1);
                    list.Add(v == Skip ? null : v);
                }
                return list;
            }
            if (SerializedFields.IsSerializableClass(actual) && depth < MaxDepth)
            {
                object copy = NewInstance(actual);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }

        internal static object NewInstance(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(Object x, Object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(Object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
