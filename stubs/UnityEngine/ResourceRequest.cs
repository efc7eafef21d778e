// Stands in for Unity's UnityEngine.ResourceRequest: an asynchronous Resources load (finished at once here).
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        private readonly Object loaded;

        internal ResourceRequest(Object asset)
        {
            this.loaded = asset;
            this.done = true;
        }

        public Object asset
        {
            get { return this.loaded; }
        }
    }
}
