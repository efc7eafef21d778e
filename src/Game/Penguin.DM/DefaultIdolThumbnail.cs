using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class DefaultIdolThumbnail
    {
        public DefaultIdolThumbnail(int idolId)
        {
            ThumbnailSmallAssetPath = IdolMaster.Get(idolId).ThumbnailSmallAssetPath;
        }

        public string ThumbnailSmallAssetPath { get; private set; }
    }
}
