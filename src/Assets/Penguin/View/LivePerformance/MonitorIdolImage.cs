using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Penguin.Loader;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// 衣装モニタにデッキのアイドルを映すクラスです。カットイン中だけ描画します
    /// </summary>
    public class MonitorIdolImage : MonoBehaviour
    {
        private LiveLogicDM.MonitorIdolInfo[] idols;
        private List<Texture2D> idolTextures = new List<Texture2D>();

        public bool IsRendering { get; private set; }

        public IAsyncOperation LoadAssetsAsync()
        {
            idols = LiveLogicDM.MonitorIdolCards.Where(i => i != null).ToArray();
            var paths = idols.Select(i => i.IdolAssetPath).ToArray();
            return AssetLoader.LoadAllAsync<Texture2D>(paths, textures => {
                idolTextures.Clear();
                idolTextures.AddRange(textures);
            });
        }

        public void StartRendering()
        {
            IsRendering = true;
            gameObject.SetActive(true);
        }

        public void StopRendering()
        {
            IsRendering = false;
            gameObject.SetActive(false);
        }
    }
}
