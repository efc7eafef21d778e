/*
 * Loads the jacket texture at the path in the live info and assigns it to the raw image when
 * loading finishes. Unlike Idol, a null result is assigned as is.
 */
using Penguin.AsyncRunner;
using UnityEngine;
using UnityEngine.UI;
using Penguin.DM;
using Penguin.Loader;

namespace Penguin.View.LiveResult
{
    public class Jacket : ViewBase
    {
        [SerializeField]
        private RawImage rawImage;

        public IAsyncOperation LoadAssets()
        {
            LiveResultDM.LiveInfo liveInfo = LiveResultDM.GetLiveInfo();
            return AssetLoader.LoadAsync<Texture>(liveInfo.JacketAssetPath, tex =>
               {
                    rawImage.texture = tex;
                });
        }
    }
}
