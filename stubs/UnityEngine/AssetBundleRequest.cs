// Stands in for Unity's UnityEngine.AssetBundleRequest: an asynchronous load from a bundle (finished at once).
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        private readonly Object[] assets;

        internal AssetBundleRequest(Object[] assets)
        {
            this.assets = assets;
            this.done = true;
        }

        public Object asset
        {
            get { return this.assets.Length > 0 ? this.assets[0] : null; }
        }

        public Object[] allAssets
        {
            get { return this.assets; }
        }
    }
}
