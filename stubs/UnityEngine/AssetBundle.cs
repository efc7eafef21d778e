// Stands in for Unity's UnityEngine.AssetBundle: a loaded bundle whose assets are blank (no asset files here).
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            return new AssetBundleCreateRequest(new AssetBundle());
        }

        // Components are not top-level assets of a bundle (they live on its prefabs): asking for them gives none.
        public AssetBundleRequest LoadAllAssetsAsync<T>()
        {
            return new AssetBundleRequest(this.LoadAllAssets(typeof(T)));
        }

        private Object[] LoadAllAssets(Type type)
        {
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                return new Object[0];
            }
            return new[] { AssetFactory.Blank(type, this.name) };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            this.destroyed = true;
        }
    }
}
