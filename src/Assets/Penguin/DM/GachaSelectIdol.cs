using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// アイドル指定ガシャで選べるアイドル
    /// </summary>
    public class GachaSelectIdol
    {
        public GachaSelectIdol(IdolMaster.Row idol, bool isActive)
        {
            Id = idol.Id;
            Name = idol.Name;
            IdolImageAssetPath = idol.ThumbnailLargeAssetPath;
            IsActive = isActive;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string IdolImageAssetPath { get; private set; }
        public bool IsActive { get; private set; }
    }
}
