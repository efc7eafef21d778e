using Penguin.DM;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// 他のユーザーをユーザー基本情報 (<see cref="IUserBasic"/>) として見せる. フレンド画面のセルが使う.
    /// </summary>
    public partial class OtherUser
    {
        public string LastLogin
        {
            get { return Penguin.DM.SelmeVelDM.TimeDM.ConvertToLastLoginString(LastPlayedAt); }
        }

        public CardThumbnailLite LeaderCardThumbnail
        {
            get { return new CardThumbnailLite(MainDeckLeaderCardId, MainDeckLeaderCardLevel, MainDeckLeaderCardImageStep, MainDeckLeaderCardGrade); }
        }

        public string LeaderSkill
        {
            get
            {
                var cardSkill = CardMaster.Get(MainDeckLeaderCardId).LeaderSkillId;
                return cardSkill != null ? CardLeaderSkillMaster.Get(cardSkill.Value).Description : LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSupporterSelect_4");
            }
        }

        public RGBA LeaderThemeColor
        {
            get { return new RGBA(IdolMaster.Get(CardMaster.Get(MainDeckLeaderCardId).IdolId).ThemeColor); }
        }

        public int LeaderLoveLevel
        {
            get { return MainDeckLeaderCardIdolLoveLevel; }
        }
    }
}
