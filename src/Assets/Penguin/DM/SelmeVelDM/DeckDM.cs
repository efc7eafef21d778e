/*
 * Works out deck facts for the current user from the deck and card caches in UserDM, builds Deck
 * objects for display, picks a recommended lineup for a live and computes the bonus breakdown a
 * deck earns there. DeckContains and GetDeckByUserDeckId read the seven card-slot fields of a
 * stored user deck, where null marks an empty slot. GetRecommendDeck ranks every owned card by
 * total ability plus the per-card bonus from GetCardBonusParam. GetDeckBonusParam sums those
 * per-card bonuses over a deck's filled slots and adds leader-skill bonuses. All rounding goes
 * through Ceiling, an integer division that rounds up.
 */
#pragma warning disable 0109
using System;
using System.Collections.Generic;
using System.Linq;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;

namespace Penguin.DM.SelmeVelDM
{
    public static class DeckDM
    {
        /// <summary>
        /// Checks deck ids 1 through Constant.MaxDeckCardNum and skips ids missing from
        /// UserDeckById. It returns true at the first deck holding the card in any slot, so a card
        /// in several decks is still just true.
        /// </summary>
        public static bool DeckContains(int userCardId)
        {
            foreach (var deckId in Enumerable.Range(1, Constant.MaxDeckCardNum))
                if (UserDM.UserDeckById.ContainsKey(deckId))
                {
                    var userDeck = UserDM.UserDeckById[deckId];
                    var userCardSet = new[] {userDeck.UserCardId1, userDeck.UserCardId2, userDeck.UserCardId3, userDeck.UserCardId4, userDeck.UserCardId5, userDeck.UserCardId6, userDeck.UserCardId7};
                    // Empty slots are null and never match, so an empty deck can't report a hit.
                    if (userCardSet.Any(x => x == userCardId && x != null)) return true;
                }
            return false;
        }

        /// <summary>
        /// Does the same slot test for one deck. An unknown deck id gives false instead of throwing
        /// from the dictionary lookup.
        /// </summary>
        public static bool DeckContains(int userCardId, int deckId)
        {
            if (!UserDM.UserDeckById.ContainsKey(deckId))
            {
                return false;
            }
            var userDeck = UserDM.UserDeckById[deckId];
            var userCardSet = new[] { userDeck.UserCardId1, userDeck.UserCardId2, userDeck.UserCardId3, userDeck.UserCardId4, userDeck.UserCardId5, userDeck.UserCardId6, userDeck.UserCardId7 };
            if (userCardSet.Any(x => x == userCardId && x != null)) return true;
            return false;
        }

        /// <summary>
        /// An unknown id does not throw. It yields an unsaved placeholder whose name is the
        /// "default_deck_name" locale text formatted with the id, and whose Constant.MaxDeckCardNum
        /// slots are numbered from 1 and hold no card.
        /// </summary>
        public static Deck GetDeckByUserDeckId(int userDeckId)
        {
            if (!UserDM.UserDeckById.ContainsKey(userDeckId))
            {
                return new Deck(userDeckId, LocaleDM.GetText("deck","default_deck_name", userDeckId), Enumerable.Range(1, Constant.MaxDeckCardNum).Select(i => new DeckCard(userDeckId, i, null)).ToList());
            }
            var userDeck = UserDM.UserDeckById[userDeckId];
            var userCardSet = new[] { userDeck.UserCardId1, userDeck.UserCardId2, userDeck.UserCardId3, userDeck.UserCardId4, userDeck.UserCardId5, userDeck.UserCardId6, userDeck.UserCardId7 };
            // Slot numbers are 1-based: UserCardId1 becomes slot 1 and UserCardId7 becomes slot 7.
            // A null card id keeps the slot but gives it a null thumbnail.
            return new Deck(userDeckId, userDeck.Name, userCardSet.Select((c, i) => new DeckCard(userDeckId, i + 1, c == null ? null : new CardThumbnail(c.Value))).ToList());
        }

        /// <summary>
        /// Builds an unsaved deck (null id) of the highest-scoring owned cards for the given live.
        /// Before the main tutorial play is cleared, it also forces a card of the favorite idol
        /// into the leader position.
        /// </summary>
        public static Deck GetRecommendDeck(LiveSelectDM.LiveIdentifer liveIdentifer)
        {
            var liveId = liveIdentifer.Live.LiveId;
            var ability = liveIdentifer.Live.Ability;
            var liveAttribute = LiveMaster.Get(liveId).Attribute;
            var idolList = LiveIdolSetMaster.Select("WHERE live_id = ?", liveId).Select(i => i.IdolId).ToList();
            // Score is TotalAbility plus TotalBonus, and TotalBonus already contains bonuses
            // derived from TotalAbility. For example, with an attribute rate of 10 (percent, since
            // Ceiling divides by 100), a matching card with total 1000 scores 1000 + 100 = 1100.
            // If the user owns fewer cards than MaxDeckCardNum, the list is simply shorter.
            var topSet = UserDM.UserCardById.ToDictionary(c => c.Key, c => CardStatusDM.GetUserCardStatus(c.Key).TotalAbility + GetCardBonusParam(c.Key, liveAttribute, idolList, ability).TotalBonus)
                .OrderByDescending(c => c.Value).Select(c => c.Key).Take(Constant.MaxDeckCardNum).ToList();
            if (!UserDM.IsTutorialMainPlayClear)
            {
                // First throws if no owned card belongs to the favorite idol. If several do, the
                // first one the dictionary enumerates is used, whatever its score.
                var idolCardId = UserDM.UserCardById.First(c => UserDM.FavoriteIdol.IdolId == CardMaster.Get(c.Value.CardMasterId).IdolId).Key;
                // This is the position in the ranked list that RecommendDeckOrder maps to the
                // leader slot, not the slot number itself.
                var leaderCardIndexId = Constant.RecommendDeckOrder.IndexOf(Constant.DeckLeaderCardIndexId);
                // When the idol card already ranks in the top set, swapping keeps the chosen cards
                // the same and only moves the idol card into the leader position. Otherwise the
                // card ranked at that position is dropped and replaced.
                if (topSet.Contains(idolCardId))
                {
                    var userIdolIndex = topSet.IndexOf(idolCardId);
                    var leaderCardId = topSet[leaderCardIndexId];
                    topSet[leaderCardIndexId] = idolCardId;
                    topSet[userIdolIndex] = leaderCardId;
                }
                else
                {
                    topSet[leaderCardIndexId] = idolCardId;
                }
            }
            // The i-th ranked card goes to slot RecommendDeckOrder[i]. The list is then sorted by
            // slot number, so Cards reads in slot order rather than in rank order.
            var userCardSet = topSet.Select((c, i) => new DeckCard(null, Constant.RecommendDeckOrder[i], new CardThumbnail(c))).OrderBy(c => c.UserDeckCardIndexId).ToList();
            return new Deck(null, LocaleDM.GetText("deck", "recommend_deck_name"), userCardSet);
        }

        /// <summary>
        /// Each bonus is a percentage of a card stat, rounded up. Attribute and idol bonuses use
        /// TotalAbility, and the ability bonus uses only the stat the live features. The
        /// leader-skill part is always 0 here, because GetDeckBonusParam adds leader skills once
        /// per deck.
        /// </summary>
        private static CardBonusParam GetCardBonusParam(int userCardId, LiveAttribute liveAttribute, List<int> idolList, CardAbilityType? cardAbilityType)
        {
            var status = CardStatusDM.GetUserCardStatus(userCardId);
            var total = status.TotalAbility;
            var userCard = UserDM.UserCardById[userCardId];
            var card = CardMaster.Get(userCard.CardMasterId);
            var attrBonus = 0;
            if (card.LiveAttribute == liveAttribute)
            {
                // Worked example: total 1234 with a rate of 10 gives 12340, and Ceiling(12340,
                // 100) = (12340 + 99) / 100 = 124.
                attrBonus = Ceiling(total * Constant.AttributeMatchingBonusRate, 100);
            }

            var idolBonus = 0;
            if (idolList.Contains(card.IdolId))
            {
                idolBonus = Ceiling(total * Constant.IdolMatchingBonusRate, 100);
            }

            var abilityBonus = 0;
            // The following if/else chain runs only when the live names an ability. A null
            // ability, or an ability type not listed, leaves abilityBonus at 0.
            if (cardAbilityType != null)
            if (cardAbilityType == CardAbilityType.Ability1)
            {
                abilityBonus = Ceiling(status.Ability1 * Constant.AbilityMatchingBonusRate, 100);
            }
            else if (cardAbilityType == CardAbilityType.Ability2)
            {
                abilityBonus = Ceiling(status.Ability2 * Constant.AbilityMatchingBonusRate, 100);
            }
            else if (cardAbilityType == CardAbilityType.Ability3)
            {
                abilityBonus = Ceiling(status.Ability3 * Constant.AbilityMatchingBonusRate, 100);
            }

            return new CardBonusParam(attrBonus, idolBonus, abilityBonus, 0);
        }

        /// <summary>
        /// Sums the per-card bonuses over filled slots, then adds leader-skill bonuses from the
        /// deck's leader card and from the optional supporter's leader card. Each of these
        /// contributes at most one skill, and two skills of the same kind both apply and stack.
        /// </summary>
        public static CardBonusParam GetDeckBonusParam(Deck deck, LiveSelectDM.LiveIdentifer liveIdentifer, LiveSupporterSelectDM.LiveSupporter liveSupporter)
        {
            var liveId = liveIdentifer.Live.LiveId;
            var ability = liveIdentifer.Live.Ability;
            var liveAttribute = LiveMaster.Get(liveId).Attribute;
            var idolList = LiveIdolSetMaster.Select("WHERE live_id = ?", liveId).Select(i => i.IdolId).ToList();

            var attrBonus = 0;
            var idolBonus = 0;
            var abilityBonus = 0;
            foreach (var deckCard in deck.Cards)
            {
                // Empty slots have no thumbnail and add nothing to any bonus.
                if (deckCard.CardThumbnail != null)
                {
                    var param = GetCardBonusParam(deckCard.CardThumbnail.UserCardId, liveAttribute, idolList, ability);
                    attrBonus += param.AttributeMatchingBonus;
                    idolBonus += param.IdolMatchingBonus;
                    // The ability-matching bonus is carried in the EventBonus field and passed
                    // back in that position.
                    abilityBonus += param.EventBonus;
                }
            }

            var leaderSkillBonus = 0;
            var skills = new List<int>();
            if (deck.LeaderThumbnail != null)
            {
                var deckLeaderSkill = CardMaster.Get(deck.LeaderThumbnail.CardId).LeaderSkillId;
                if (deckLeaderSkill != null) skills.Add(deckLeaderSkill.Value);
            }

            if (liveSupporter != null)
            {
                // When a supporter is given, its LeaderCardThumbnail is read without a null check.
                var supporterLeaderSkill = CardMaster.Get(liveSupporter.LeaderCardThumbnail.CardId).LeaderSkillId;
                if (supporterLeaderSkill != null) skills.Add(supporterLeaderSkill.Value);
            }

            // EffectValue is divided by 10000, which makes it hundredths of a percent. For
            // example, EffectValue 500 on a matching-attribute total of 3000 gives 1,500,000, and
            // Ceiling(1500000, 10000) = 150. Effect types not listed below add nothing.
            foreach (var leaderSkillId in skills)
            {
                var skill = CardLeaderSkillMaster.Get(leaderSkillId);
                if (skill.EffectType == SkillEffectType.Attribute1Bonus)
                {
                    // Only filled slots whose card attribute matches count toward the sum. Each
                    // card's status is looked up again here, once per skill.
                    leaderSkillBonus += Ceiling(deck.Cards.Select(c => c.CardThumbnail != null && c.CardThumbnail.Attribute == LiveAttribute.Attribute1
                        ? CardStatusDM.GetUserCardStatus(c.CardThumbnail.UserCardId).TotalAbility
                        :0).Sum() * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Attribute2Bonus)
                {
                    leaderSkillBonus += Ceiling(deck.Cards.Select(c => c.CardThumbnail != null && c.CardThumbnail.Attribute == LiveAttribute.Attribute2
                        ? CardStatusDM.GetUserCardStatus(c.CardThumbnail.UserCardId).TotalAbility
                        : 0).Sum() * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Attribute3Bonus)
                {
                    leaderSkillBonus += Ceiling(deck.Cards.Select(c => c.CardThumbnail != null && c.CardThumbnail.Attribute == LiveAttribute.Attribute3
                        ? CardStatusDM.GetUserCardStatus(c.CardThumbnail.UserCardId).TotalAbility
                        : 0).Sum() * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Ability1Bonus)
                {
                    // Ability-only skills scale the deck's aggregate Ability1, Ability2 or
                    // Ability3 values instead of filtering cards by attribute.
                    leaderSkillBonus += Ceiling(deck.Ability1 * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Ability2Bonus)
                {
                    leaderSkillBonus += Ceiling(deck.Ability2 * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Ability3Bonus)
                {
                    leaderSkillBonus += Ceiling(deck.Ability3 * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Attribute1Ability1Bonus)
                {
                    // The combined kinds sum one ability stat over cards of one attribute. Here it
                    // is Ability1 of Attribute1 cards, and the branches below vary the pair.
                    leaderSkillBonus += Ceiling(deck.Cards.Select(c => c.CardThumbnail != null && c.CardThumbnail.Attribute == LiveAttribute.Attribute1
                        ? CardStatusDM.GetUserCardStatus(c.CardThumbnail.UserCardId).Ability1
                        : 0).Sum() * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Attribute1Ability2Bonus)
                {
                    leaderSkillBonus += Ceiling(deck.Cards.Select(c => c.CardThumbnail != null && c.CardThumbnail.Attribute == LiveAttribute.Attribute1
                        ? CardStatusDM.GetUserCardStatus(c.CardThumbnail.UserCardId).Ability2
                        : 0).Sum() * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Attribute1Ability3Bonus)
                {
                    leaderSkillBonus += Ceiling(deck.Cards.Select(c => c.CardThumbnail != null && c.CardThumbnail.Attribute == LiveAttribute.Attribute1
                        ? CardStatusDM.GetUserCardStatus(c.CardThumbnail.UserCardId).Ability3
                        : 0).Sum() * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Attribute2Ability1Bonus)
                {
                    leaderSkillBonus += Ceiling(deck.Cards.Select(c => c.CardThumbnail != null && c.CardThumbnail.Attribute == LiveAttribute.Attribute2
                        ? CardStatusDM.GetUserCardStatus(c.CardThumbnail.UserCardId).Ability1
                        : 0).Sum() * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Attribute2Ability2Bonus)
                {
                    leaderSkillBonus += Ceiling(deck.Cards.Select(c => c.CardThumbnail != null && c.CardThumbnail.Attribute == LiveAttribute.Attribute2
                        ? CardStatusDM.GetUserCardStatus(c.CardThumbnail.UserCardId).Ability2
                        : 0).Sum() * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Attribute2Ability3Bonus)
                {
                    leaderSkillBonus += Ceiling(deck.Cards.Select(c => c.CardThumbnail != null && c.CardThumbnail.Attribute == LiveAttribute.Attribute2
                        ? CardStatusDM.GetUserCardStatus(c.CardThumbnail.UserCardId).Ability3
                        : 0).Sum() * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Attribute3Ability1Bonus)
                {
                    leaderSkillBonus += Ceiling(deck.Cards.Select(c => c.CardThumbnail != null && c.CardThumbnail.Attribute == LiveAttribute.Attribute3
                        ? CardStatusDM.GetUserCardStatus(c.CardThumbnail.UserCardId).Ability1
                        : 0).Sum() * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Attribute3Ability2Bonus)
                {
                    leaderSkillBonus += Ceiling(deck.Cards.Select(c => c.CardThumbnail != null && c.CardThumbnail.Attribute == LiveAttribute.Attribute3
                        ? CardStatusDM.GetUserCardStatus(c.CardThumbnail.UserCardId).Ability2
                        : 0).Sum() * skill.EffectValue, 10000);
                }
                else if (skill.EffectType == SkillEffectType.Attribute3Ability3Bonus)
                {
                    leaderSkillBonus += Ceiling(deck.Cards.Select(c => c.CardThumbnail != null && c.CardThumbnail.Attribute == LiveAttribute.Attribute3
                        ? CardStatusDM.GetUserCardStatus(c.CardThumbnail.UserCardId).Ability3
                        : 0).Sum() * skill.EffectValue, 10000);
                }
            }

            return new CardBonusParam(attrBonus, idolBonus, abilityBonus, leaderSkillBonus);
        }

        /// <summary>
        /// Rounds v / num up for non-negative v and positive num, for example Ceiling(250, 100) =
        /// 349 / 100 = 3. For negative v, C# integer division truncates toward zero, so the result
        /// is not a true ceiling.
        /// </summary>
        static int Ceiling(int v, int num)
        {
            return (v + num - 1)/num;
        }


        /// <summary>
        /// Holds one bonus breakdown. Its parts are set only through the constructor.
        /// </summary>
        public class CardBonusParam
        {
            public CardBonusParam(int attributeMatchingBonus, int idolMatchingBonus, int eventBonus, int leaderSkillBonus)
            {
                AttributeMatchingBonus = attributeMatchingBonus;
                IdolMatchingBonus = idolMatchingBonus;
                EventBonus = eventBonus;
                LeaderSkillBonus = leaderSkillBonus;
            }

            public int AttributeMatchingBonus { get; private set; }
            public int IdolMatchingBonus { get; private set; }
            public int EventBonus { get; private set; }
            public int LeaderSkillBonus { get; private set; }
            /// <summary>
            /// Sum of all four parts. For a single card the leader-skill part is always 0, so it
            /// adds nothing there.
            /// </summary>
            public int TotalBonus
            {
                get { return AttributeMatchingBonus + IdolMatchingBonus + EventBonus + LeaderSkillBonus; }
            }
        }
    }
}
