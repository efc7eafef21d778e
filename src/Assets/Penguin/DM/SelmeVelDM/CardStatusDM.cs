/*
 * Computes a card's three ability values by adding a level row from CardLevelMaster to an optional
 * bonus row from CardAddAbilityMaster. The user-card variants look up the owned card and its
 * per-card-master unique record in UserDM. The default variant uses level 1 with no bonus. The max
 * variant uses the highest level row and a bonus stage equal to the card's count of Ability flow
 * rows. All paths end in GetCardStatus, whose CardStatus values are set only in its constructor.
 */
using System.Linq;
using Penguin.DM.Dbapi;

namespace Penguin.DM.SelmeVelDM
{
    public static class CardStatusDM
    {
        public static CardStatus GetUserCardStatus(int userCardId)
        {
            var userCard = UserDM.UserCardById[userCardId];
            var userUnique = UserDM.UserCardUniqueByCardId[userCard.CardMasterId];
            var cardMaster = CardMaster.Get(userCard.CardMasterId);
            var cardLevelMaster = CardLevelMaster.Get(userCard.CardMasterId, userCard.Level);
            var cardAddAbilityMaster = CardAddAbilityMaster.Get(cardMaster.AddAbilityId, userUnique.AddAbilityStage);
            return GetCardStatus(cardLevelMaster, cardAddAbilityMaster);
        }

        /// <summary>
        /// Identical to GetUserCardStatus except that the caller supplies the level. The bonus
        /// stage is still the user's current one.
        /// </summary>
        public static CardStatus GetUserCardStatusWithLevel(int userCardId, int level)
        {
            var userCard = UserDM.UserCardById[userCardId];
            var userUnique = UserDM.UserCardUniqueByCardId[userCard.CardMasterId];
            var cardMaster = CardMaster.Get(userCard.CardMasterId);
            var cardLevelMaster = CardLevelMaster.Get(userCard.CardMasterId, level);
            var cardAddAbilityMaster = CardAddAbilityMaster.Get(cardMaster.AddAbilityId, userUnique.AddAbilityStage);
            return GetCardStatus(cardLevelMaster, cardAddAbilityMaster);
        }

        public static CardStatus GetCardDefaultStatus(int cardMasterId)
        {
            var cardLevelMaster = CardLevelMaster.Get(cardMasterId, 1);
            return GetCardStatus(cardLevelMaster, null);
        }

        public static CardStatus GetCardMaxStatus(int cardMasterId)
        {
            var cardMaster = CardMaster.Get(cardMasterId);
            // Sorting by level descending and taking First yields the max-level row. First throws
            // if the card has no level rows.
            var cardLevelMaster = CardLevelMaster.Select("WHERE card_id = ? ORDER BY level DESC", cardMasterId).First();
            // The maximum bonus stage equals the number of Ability-type flow rows; for example,
            // three such rows mean stage 3.
            var maxAddAbilityStage = CardContentFlowMaster.Select("WHERE id = ? AND content_type = ?", cardMaster.ContentFlowId, ContentType.Ability).Count();
            var cardAddAbilityMaster = CardAddAbilityMaster.Get(cardMaster.AddAbilityId, maxAddAbilityStage);
            return GetCardStatus(cardLevelMaster, cardAddAbilityMaster);
        }

        public static CardStatus GetCardStatus(CardLevelMaster.Row cardLevelMaster, CardAddAbilityMaster.Row cardAddAbilityMaster)
        {
            var ability1 = cardLevelMaster.Ability1;
            var ability2 = cardLevelMaster.Ability2;
            var ability3 = cardLevelMaster.Ability3;

            // A null bonus row, as passed by GetCardDefaultStatus, leaves the level values
            // unchanged. For example, level values 100/80/60 plus bonus 10/0/5 give 110/80/65, for
            // a total of 255.
            if (cardAddAbilityMaster != null)
            {
                ability1 += cardAddAbilityMaster.Ability1;
                ability2 += cardAddAbilityMaster.Ability2;
                ability3 += cardAddAbilityMaster.Ability3;
            }

            return new CardStatus(ability1, ability2, ability3);
        }
    }

    public class CardStatus
    {
        public int Ability1 { get; private set; }
        public int Ability2 { get; private set; }
        public int Ability3 { get; private set; }

        /// <summary>
        /// Recomputed on every read from the three stored values.
        /// </summary>
        public int TotalAbility
        {
            get { return Ability1 + Ability2 + Ability3; }
        }

        public CardStatus(int ability1, int ability2, int ability3)
        {
            Ability1 = ability1;
            Ability2 = ability2;
            Ability3 = ability3;
        }
    }
}
