using System.Collections.Generic;
using System.Linq;
using SelmeVel.Structure;

namespace Penguin.DM
{
    /// <summary>
    /// 画面用のガシャグループ (サーバーの GachaGroup から作る)
    /// </summary>
    public class GachaGroup
    {
        public GachaGroup(SelmeVel.Structure.GachaGroup gachaGroup)
        {
            Id = gachaGroup.Id;
            EndAt = gachaGroup.EndAt;
            GachaPay = gachaGroup.GachaPay;
            Title = gachaGroup.GachaVisual.Name;
            MainImageAssetPath = gachaGroup.GachaVisual.MainImageAssetPath;
            MovieAssets = gachaGroup.GachaVisual.GachaMovieList == null ? null : gachaGroup.GachaVisual.GachaMovieList.Select(m => new GachaMovie(m)).ToList();
            IsTimeLimited = gachaGroup.GachaVisual.IsShowTimeLimit;
            GachaList = gachaGroup.GachaList.Select(g => new Gacha(g)).ToList();
        }

        public int Id { get; private set; }
        public long EndAt { get; private set; }
        public GachaPay GachaPay { get; private set; }
        public string Title { get; private set; }
        public string MainImageAssetPath { get; private set; }
        public List<GachaMovie> MovieAssets { get; private set; }
        public bool IsTimeLimited { get; private set; }
        public List<Gacha> GachaList { get; private set; }
    }
}
