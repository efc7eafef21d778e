// Stands in for the script settings of Jigbox's prefabs: a prefab named after a script holds that script (the
// project's class before Jigbox's), and a part made for a Jigbox type is the project's subclass of it where
// the project has one.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Jigbox
{
    internal static class PrefabScripts
    {
        private static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();

        // The type of the name under the base type, the project's before Jigbox's; null when there is none.
        internal static Type Named(string name, Type baseType)
        {
            Type found = null;
            foreach (Type t in AllTypes())
            {
                if (t.Name == name && !t.IsAbstract && baseType.IsAssignableFrom(t))
                {
                    if (t.Assembly != typeof(PrefabScripts).Assembly)
                    {
                        return t;
                    }
                    found = t;
                }
            }
            return found;
        }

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
            foreach (Type t in AllTypes())
            {
                if (t.Assembly == typeof(PrefabScripts).Assembly || t.IsAbstract || t.IsGenericTypeDefinition || !type.IsAssignableFrom(t))
                {
                    continue;
                }
                int d = 0;
                for (Type b = t.BaseType; b != null; b = b.BaseType)
                {
                    d++;
                }
                if (d > depth)
                {
                    depth = d;
                    found = t;
                }
            }
            concrete[type] = found;
            return found;
        }

        private static IEnumerable<Type> AllTypes()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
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
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null)
                    {
                        yield return t;
                    }
                }
            }
        }
    }
}
