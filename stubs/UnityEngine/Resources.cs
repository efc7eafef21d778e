// Stands in for Unity's UnityEngine.Resources: no asset files here, so every load answers a blank asset of the
// asked type, named after the path (a placeholder prefab GameObject, a blank texture, sprite, text, material,
// scriptable object ...). Instances of a placeholder prefab give a blank component when asked for one they lack.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return AssetFactory.Blank(systemTypeInstance, path);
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
