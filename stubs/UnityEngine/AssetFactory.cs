// Stands in for Unity's asset files: makes the blank asset of a type that Resources and asset bundles answer.
// A prefab is a placeholder GameObject kept out of the scene (never woken, never found); scriptable objects get
// their serialized fields made as on load.
using System;

namespace UnityEngine
{
    internal static class AssetFactory
    {
        internal static Object Blank(Type type, string path)
        {
            string name = path == null ? string.Empty : path.Substring(path.LastIndexOf('/') + 1);
            if (type == null || type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject prefab = new GameObject(name);
                prefab.asset = true;
                prefab.placeholder = true;
                return prefab;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = (GameObject)Blank(typeof(GameObject), path);
                return prefab.GetComponent(type);
            }
            if (type == typeof(TextAsset))
            {
                return new TextAsset(string.Empty) { name = name };
            }
            Type concrete = SceneFiller.Concrete(type);
            if (concrete == null)
            {
                return null;
            }
            Object blank = (Object)ObjectCloner.NewInstance(concrete);
            blank.name = name;
            blank.placeholder = true;
            SceneFiller.FillAsset(blank);
            return blank;
        }
    }
}
