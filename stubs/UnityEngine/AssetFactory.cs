// Stands in for Unity's asset files: makes the blank asset of a type that Resources and asset bundles answer.
// A prefab is a placeholder GameObject kept out of the scene (never woken, never found); scriptable objects get
// their serialized fields made as on load. A text asset is read from the game's shipped files when there is one
// (resources/ of the repository, copied beside the program as Resources/: the path with .txt, .json or .bytes).
using System;
using System.IO;

namespace UnityEngine
{
    internal static class AssetFactory
    {
        internal static Object Blank(Type type, string path)
        {
            string name = path == null ? string.Empty : path.Substring(path.LastIndexOf('/') + 1);
            if (type == null || type == typeof(Object) || type == typeof(GameObject))
            {
                // named after the script its designer gave it, where the Player knows (ShopLimitItem holds a ShopItem)
                GameObject prefab = new GameObject((path == null || EngineHost.DesignerName == null ? null : EngineHost.DesignerName(path)) ?? name);
                prefab.asset = true;
                prefab.placeholder = true;
                // what its designer laid in it, where the Player knows (a touch effect's particles)
                SceneFiller.LayOut(prefab, path, 0);
                return prefab;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = (GameObject)Blank(typeof(GameObject), path);
                return prefab.GetComponent(type);
            }
            if (type == typeof(TextAsset))
            {
                return new TextAsset(ShippedText(path)) { name = name };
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

        private static string ShippedText(string path)
        {
            foreach (string extension in new[] { ".txt", ".json", ".bytes" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", (path ?? string.Empty) + extension);
                if (File.Exists(file))
                {
                    return File.ReadAllText(file);
                }
            }
            return string.Empty;
        }
    }
}
