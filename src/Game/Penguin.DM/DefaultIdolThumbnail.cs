using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// アイドルの標準サムネイル (マスターのアイドルの画像パス)
    /// </summary>
    public class DefaultIdolThumbnail
    {
        public DefaultIdolThumbnail(int idolId)
        {
            var idol = IdolMaster.Get(idolId);
            this.ThumbnailSmallAssetPath = idol.ThumbnailSmallAssetPath;
            this.ThumbnailMediumAssetPath = idol.ThumbnailMediumAssetPath;
        }

        public string ThumbnailSmallAssetPath { get; private set; }

        public string ThumbnailMediumAssetPath { get; private set; }
    }
}
