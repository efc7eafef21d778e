using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class DefaultIdolThumbnail
    {
        public DefaultIdolThumbnail(int idolId)
        {
            ThumbnailSmallAssetPath = IdolMaster.Get(idolId).ThumbnailSmallAssetPath;
            ThumbnailMediumAssetPath = IdolMaster.Get(idolId).ThumbnailMediumAssetPath;
        }

        public string ThumbnailSmallAssetPath { get; private set; }

        public string ThumbnailMediumAssetPath { get; private set; }
    }
}
