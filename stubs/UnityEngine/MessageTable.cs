// Stands in for Unity's native message dispatch: finds a script's message methods (private, protected or
// public, declared or inherited; the most derived wins) by name and calls them, logging what they throw.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class MessageTable
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            Dictionary<string, MethodInfo> methods;
            if (!cache.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                cache[type] = methods;
            }
            MethodInfo found;
            string key = name + "/" + parameterCount;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methods[key] = found;
            return found;
        }

        // Calls the message; a coroutine-shaped message (IEnumerator Start) is started as a coroutine.
        internal static void Send(Object target, string name, object argument)
        {
            MethodInfo m = Find(target.GetType(), name, argument == null ? 0 : 1);
            if (m == null)
            {
                return;
            }
            object[] args = argument == null ? null : new object[] { argument };
            try
            {
                object result = m.Invoke(target, args);
                System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
                MonoBehaviour behaviour = target as MonoBehaviour;
                if (routine != null && behaviour != null)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void SendToObject(Object target, string name)
        {
            Send(target, name, null);
        }
    }
}
