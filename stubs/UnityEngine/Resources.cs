// Stands in for Unity's UnityEngine.Resources: no asset files here, so a load answers a blank asset of the
// asked type, named after the path (a placeholder prefab GameObject, a blank texture, sprite, text, material,
// scriptable object ...), the same one each time the path is loaded again, as Unity's loaded asset is.
// Instances of a placeholder prefab give a blank component when asked for one they lack.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance + ":" + path;
            Object asset;
            if (!loaded.TryGetValue(key, out asset) || asset == null)
            {
                asset = loaded[key] = AssetFactory.Blank(systemTypeInstance, path);
            }
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest(Load(path, typeof(T)));
        }

        public static Object GetBuiltinResource(Type type, string path)
        {
            return Load(path, type);
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.done = true;
            return operation;
        }
    }
}
