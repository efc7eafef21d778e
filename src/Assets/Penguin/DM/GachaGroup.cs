using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM
{
    /// <summary>
    /// ガシャ (タブ一つ分)
    /// </summary>
    public class GachaGroup
    {
        public GachaGroup(SelmeVel.Structure.GachaGroup gachaGroup)
        {
            Id = gachaGroup.Id;
            StartAt = gachaGroup.StartAt;
            EndAt = gachaGroup.EndAt;
            IsNewArrival = gachaGroup.IsNewArrival;
            GachaPay = new GachaPay(gachaGroup.GachaPay);
            GachaList = gachaGroup.GachaList.OrderBy(g => g.DisplayPriority).Select(g => new Gacha(g)).ToList();
            if (gachaGroup.GachaVisual != null)
            {
                Title = gachaGroup.GachaVisual.Name;
                MainImageAssetPath = gachaGroup.GachaVisual.MainImageAssetPath;
                TabOnImageAssetPath = gachaGroup.GachaVisual.TabOnImageAssetPath;
                TabOffImageAssetPath = gachaGroup.GachaVisual.TabOffImageAssetPath;
                IsTimeLimited = gachaGroup.GachaVisual.IsShowTimeLimit;
                MovieAssets = gachaGroup.GachaVisual.GachaMovieList == null ? new List<GachaMovie>() : gachaGroup.GachaVisual.GachaMovieList.Select(m => new GachaMovie(m)).ToList();
            }
        }

        public int Id { get; private set; }
        public long StartAt { get; private set; }
        public long EndAt { get; private set; }
        public bool IsNewArrival { get; private set; }
        public bool IsTimeLimited { get; private set; }
        public string Title { get; private set; }
        public string MainImageAssetPath { get; private set; }
        public string TabOnImageAssetPath { get; private set; }
        public string TabOffImageAssetPath { get; private set; }
        public List<GachaMovie> MovieAssets { get; private set; }
        public GachaPay GachaPay { get; private set; }
        public List<Gacha> GachaList { get; private set; }
    }
}
