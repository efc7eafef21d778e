// Stands in for the NovelKit prefab's configuration: the engine's parts are the project's subclasses of the
// NovelKit types where it has them (as the prefab names them), made on a blank prefab instance so that their
// serialized references are filled as on load.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jigbox.NovelKit
{
    internal static class AdvComponents
    {
        private static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();

        // The most derived non-abstract subclass of the type outside Jigbox, else the type itself.
        internal static Type Concrete(Type type)
        {
            Type found;
            if (concrete.TryGetValue(type, out found))
            {
                return found;
            }
            found = type.IsAbstract ? null : type;
            int depth = -1;
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly == typeof(AdvComponents).Assembly || assembly.IsDynamic)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null || t.IsAbstract || t.IsGenericTypeDefinition || !type.IsAssignableFrom(t))
                    {
                        continue;
                    }
                    int d = Depth(t);
                    if (d > depth)
                    {
                        depth = d;
                        found = t;
                    }
                }
            }
            concrete[type] = found;
            return found;
        }

        // The type of the name under the base type, the project's before Jigbox's.
        internal static Type Named(string name, Type baseType)
        {
            Type found = null;
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name && !t.IsAbstract && baseType.IsAssignableFrom(t))
                    {
                        if (assembly != typeof(AdvComponents).Assembly)
                        {
                            return t;
                        }
                        found = t;
                    }
                }
            }
            return found;
        }

        internal static T Create<T>() where T : class
        {
            Type type = Concrete(typeof(T));
            return type == null ? null : (T)Activator.CreateInstance(type);
        }

        // A component of the type (or the project's subclass) on a new object under the parent.
        internal static T Make<T>(Transform parent, string name) where T : Component
        {
            return (T)Make(typeof(T), parent, name);
        }

        internal static Component Make(Type type, Transform parent, string name)
        {
            Type made = Concrete(type);
            if (made == null)
            {
                return null;
            }
            GameObject prefab = Resources.Load<GameObject>("NovelKit/" + name);
            GameObject go = UnityEngine.Object.Instantiate(prefab, parent, false);
            go.name = name;
            return go.GetComponent(made);
        }

        private static int Depth(Type t)
        {
            int depth = 0;
            for (Type b = t.BaseType; b != null; b = b.BaseType)
            {
                depth++;
            }
            return depth;
        }
    }
}
