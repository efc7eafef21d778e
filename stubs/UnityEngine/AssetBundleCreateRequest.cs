// Stands in for Unity's UnityEngine.AssetBundleCreateRequest: an asynchronous bundle load (finished at once).
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        private readonly AssetBundle bundle;

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            this.bundle = bundle;
            this.done = true;
        }

        public AssetBundle assetBundle
        {
            get { return this.bundle; }
        }
    }
}
