using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    /// <summary>
    /// デッキのカード入れ替えで比べる一枚分の値
    /// </summary>
    public class CardSwapInfo
    {
        public CardSwapInfo(CardThumbnail thumbnail)
        {
            Thumbnail = thumbnail;
            if (thumbnail == null)
            {
                return;
            }
            var status = CardStatusDM.GetUserCardStatus(thumbnail.UserCardId);
            Ability1 = status.Ability1;
            Ability2 = status.Ability2;
            Ability3 = status.Ability3;
            TotalAbility = status.TotalAbility;
            var cardMaster = CardMaster.Get(thumbnail.CardId);
            if (cardMaster.FollowerSkillId.HasValue)
            {
                var followerSkill = CardFollowerSkillMaster.Get(cardMaster.FollowerSkillId.Value, UserDM.UserCardById[thumbnail.UserCardId].SkillLevel);
                SkillDetail = followerSkill == null ? null : followerSkill.Description;
            }
            LeaderSkillDetail = cardMaster.LeaderSkillId.HasValue ? CardLeaderSkillMaster.Get(cardMaster.LeaderSkillId.Value).Description : null;
        }

        public CardThumbnail Thumbnail { get; private set; }
        public int TotalAbility { get; private set; }
        public int Ability1 { get; private set; }
        public int Ability2 { get; private set; }
        public int Ability3 { get; private set; }
        public string SkillDetail { get; private set; }
        public string LeaderSkillDetail { get; private set; }
    }
}
