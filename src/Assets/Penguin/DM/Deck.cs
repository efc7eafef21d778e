using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    /// <summary>
    /// デッキ
    /// </summary>
    public class Deck
    {
        public Deck(int? userDeckId, string name, List<DeckCard> cards)
        {
            UserDeckId = userDeckId;
            Name = name;
            Cards = cards;
            var leader = cards.FirstOrDefault(c => c.UserDeckCardIndexId == Constant.DeckLeaderCardIndexId);
            LeaderThumbnail = leader == null ? null : leader.CardThumbnail;
            foreach (var card in cards.Where(c => c.CardThumbnail != null && c.CardThumbnail.UserCardId != 0))
            {
                var status = CardStatusDM.GetUserCardStatus(card.CardThumbnail.UserCardId);
                Ability1 += status.Ability1;
                Ability2 += status.Ability2;
                Ability3 += status.Ability3;
            }
            if (LeaderThumbnail != null)
            {
                var leaderSkillId = CardMaster.Get(LeaderThumbnail.CardId).LeaderSkillId;
                LeaderSkillDetail = leaderSkillId.HasValue ? CardLeaderSkillMaster.Get(leaderSkillId.Value).Description : null;
            }
        }

        public int? UserDeckId { get; private set; }
        public string Name { get; private set; }
        public List<DeckCard> Cards { get; private set; }
        public CardThumbnail LeaderThumbnail { get; private set; }
        public int Ability1 { get; private set; }
        public int Ability2 { get; private set; }
        public int Ability3 { get; private set; }
        public int TotalAbility { get { return Ability1 + Ability2 + Ability3; } }
        public string LeaderSkillDetail { get; private set; }
    }
}
