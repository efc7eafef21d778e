// Stands in for the NovelKit prefab's configuration: the engine's parts are the project's subclasses of the
// NovelKit types where it has them (as the prefab names them), made on a blank prefab instance so that their
// serialized references are filled as on load.
using System;
using UnityEngine;

namespace Jigbox.NovelKit
{
    internal static class AdvComponents
    {
        internal static T Create<T>() where T : class
        {
            Type type = PrefabScripts.Concrete(typeof(T));
            return type == null ? null : (T)Activator.CreateInstance(type);
        }

        // A component of the type (or the project's subclass) on a new object under the parent.
        internal static T Make<T>(Transform parent, string name) where T : Component
        {
            Type made = PrefabScripts.Concrete(typeof(T));
            if (made == null)
            {
                return null;
            }
            GameObject prefab = Resources.Load<GameObject>("NovelKit/" + name);
            GameObject go = UnityEngine.Object.Instantiate(prefab, parent, false);
            go.name = name;
            return (T)go.GetComponent(made);
        }
    }
}
