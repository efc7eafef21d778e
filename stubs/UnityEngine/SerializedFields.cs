// Stands in for Unity's serialization rules: which fields of a script Unity serializes (public or
// [SerializeField], not static, const, readonly or [NonSerialized]), and which field types it can hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();

        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        // Serialized fields of the type and its bases. Fields declared by the engine's own types are all kept
        // (their state lives in private fields here), except the [NonSerialized] bookkeeping.
        internal static List<FieldInfo> Of(Type type)
        {
            List<FieldInfo> fields;
            if (cache.TryGetValue(type, out fields))
            {
                return fields;
            }
            fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral)
                    {
                        continue;
                    }
                    if (IsEngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    {
                        fields.Add(f);
                    }
                }
            }
            cache[type] = fields;
            return fields;
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable && !t.IsArray
                && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        internal static Type ListElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetElementType();
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return null;
        }
    }
}
