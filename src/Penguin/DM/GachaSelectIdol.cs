using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// ガシャで指定できるアイドル
    /// </summary>
    public class GachaSelectIdol
    {
        public GachaSelectIdol(IdolMaster.Row idol, bool isActive)
        {
            Id = idol.Id;
            IdolImageAssetPath = idol.ThumbnailMediumAssetPath;
            IsActive = isActive;
        }

        public int Id { get; private set; }
        public string IdolImageAssetPath { get; private set; }
        public bool IsActive { get; private set; }
    }
}
