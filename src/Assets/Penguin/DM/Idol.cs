using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    /// <summary>
    /// アイドル (マスターとユーザーの状態)
    /// </summary>
    public class Idol : IIdol
    {
        public Idol(int idolId)
            : this(IdolMaster.Get(idolId))
        {
        }

        public Idol(IdolMaster.Row idolMaster)
        {
            IdolId = idolMaster.Id;
            Name = idolMaster.Name;
            IsFavorite = UserDM.FavoriteIdolId == idolMaster.Id;
            ThemeColor = new RGBA(idolMaster.ThemeColor);
            DefaultIdolThumbnail = new DefaultIdolThumbnail(idolMaster.Id);
            UserIdol userIdol;
            if (UserDM.UserIdolByIdolId != null && UserDM.UserIdolByIdolId.TryGetValue(idolMaster.Id, out userIdol))
            {
                SelectedCardId = userIdol.SelectedCardId;
                SelectedBackgroundImageId = userIdol.SelectedBackgroundImageId;
                LoveLevel = userIdol.LoveLevel;
                var card = CardMaster.Get(userIdol.SelectedCardId);
                SelectedCardName = card == null ? null : card.Name;
            }
            else
            {
                SelectedBackgroundImageId = idolMaster.DefaultBackgroundId;
            }
        }

        public int IdolId { get; private set; }
        public string Name { get; private set; }
        public bool IsFavorite { get; private set; }
        public int SelectedCardId { get; private set; }
        public string SelectedCardName { get; private set; }
        public int SelectedBackgroundImageId { get; private set; }
        public int LoveLevel { get; private set; }
        public RGBA ThemeColor { get; private set; }
        public DefaultIdolThumbnail DefaultIdolThumbnail { get; private set; }
    }
}
