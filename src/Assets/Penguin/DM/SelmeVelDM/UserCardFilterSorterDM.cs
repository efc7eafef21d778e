/*
 * Narrows a sequence of user card ids by each filter in a query, then orders the result by a
 * chosen key. Ids are resolved to user cards through UserDM.UserCardById, and to master data
 * through CardMaster and the related master lookups. Filters run in the order the query's Filters
 * yields them, with each filter feeding the next. Results are lazy LINQ sequences, so the lookups
 * read user data as it stands when the caller enumerates the result, not when these methods
 * return.
 */
using System;
using SelmeVel;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM.SelmeVelDM
{
    public class UserCardFilterSorterDM
    {
        public UserCardFilterSorterDM ()
        {
        }


        public static IEnumerable<int> FilterAndSortUserCardIds(IEnumerable<int> userCardIds, FilterSorterQuery query)
        {
            // Each filter wraps the previous sequence, and with no filters the input passes
            // straight to sorting.
            foreach (var kvp in query.Filters) {
                userCardIds = FilterUserCardIds (userCardIds, kvp.Key, kvp.Value);
            }
            return SortUserCardIds (userCardIds, query.Sorter, query.Order);
        }

        public static IEnumerable<int> FilterUserCardIds(IEnumerable<int> userCardIds, FilterCondType type, IEnumerable<IFilterSorterCondition> conditions)
        {
            switch (type) {
            case FilterCondType.Card:
                // Only the first condition of a Card filter is used, and an empty condition list
                // makes First throw.
                return FilterUserCardIds (userCardIds, (CardFilterCondition)conditions.First());
            case FilterCondType.Idol:
                // Cast is lazy, so a condition of another type throws only when the result is
                // enumerated.
                return FilterUserCardIds (userCardIds, conditions.Cast<IdolFilterCondition>());
            default:
                // Unsupported filter types are logged and leave the ids unfiltered.
                PeLogger.Error ("This FilterCondType is not supported for card filter");
                return userCardIds;
            }
        }

        public static IEnumerable<int> SortUserCardIds(IEnumerable<int> userCardIds, IFilterSorterCondition condition, SortOrder order)
        {
            // This pre-order by master id, then grade descending, acts as the tie-break. The
            // OrderBy used by the private overload is stable, so cards with equal sort keys keep
            // this order.
            userCardIds = userCardIds
                .Select (id => UserDM.UserCardById [id]) // ID からユーザカードを取得
                .OrderBy (card => card.CardMasterId)
                .ThenByDescending (card => card.Grade)
                .Select (card => card.Id); // ユーザカードから ID を抽出
            // The explicit cast throws InvalidCastException at once if condition is not a
            // SorterInfoCondition.
            return SortUserCardIds (userCardIds, (SorterInfoCondition)condition, order);
        }

        private static IEnumerable<int> FilterUserCardIds(IEnumerable<int> userCardIds, CardFilterCondition condition)
        {
            switch (condition.Condition) {
            case CardFilterCond.All:
                return userCardIds;
            case CardFilterCond.Attribute1:
                // Keeps ids whose master card has the matching live attribute. The three attribute
                // cases differ only in the value they compare.
                return userCardIds.Where (id => CardMaster.Get (UserDM.UserCardById [id].CardMasterId).LiveAttribute == LiveAttribute.Attribute1);
            case CardFilterCond.Attribute2:
                return userCardIds.Where (id => CardMaster.Get (UserDM.UserCardById [id].CardMasterId).LiveAttribute == LiveAttribute.Attribute2);
            case CardFilterCond.Attribute3:
                return userCardIds.Where (id => CardMaster.Get (UserDM.UserCardById [id].CardMasterId).LiveAttribute == LiveAttribute.Attribute3);
            case CardFilterCond.InDeck:
                    // Collects the up to seven slot ids of every deck, drops empty slots and
                    // duplicates, and keeps only those also present in userCardIds. The result
                    // follows deck order rather than input order, and ids that are in no deck are
                    // dropped. A card that sits in several decks appears once.
                    return (from deck in UserDM.UserDeckById.Values
                        from userCardId in new int?[] {deck.UserCardId1, deck.UserCardId2, deck.UserCardId3, deck.UserCardId4, deck.UserCardId5, deck.UserCardId6, deck.UserCardId7}
                        where userCardId.HasValue
                        select userCardId.Value)
                    .Distinct().Intersect(userCardIds);
            case CardFilterCond.NotCompleted:
                // These two conditions are logged and return the ids unfiltered.
                PeLogger.Error("Filtering user card by not completed is not supported.");
                return userCardIds;
            case CardFilterCond.Acquired:
                PeLogger.Error("Filtering user card by acquired is not supported.");
                return userCardIds;
            default:
                throw new NotImplementedException ();
            }
        }

        private static IEnumerable<int> FilterUserCardIds(IEnumerable<int> userCardIds, IEnumerable<IdolFilterCondition> conditions)
        {
            // An inner join on idol id. Each id is kept once per condition naming its card's idol,
            // in input order. Duplicate idol ids in conditions therefore yield duplicate card ids,
            // and an empty condition list yields nothing.
            return userCardIds.Join(conditions, id => CardMaster.Get(UserDM.UserCardById[id].CardMasterId).IdolId, condition => condition.IdolId, (id, condition) => id);
        }

        private static IEnumerable<int> SortUserCardIds(IEnumerable<int> userCardIds, SorterInfoCondition condition, SortOrder order)
        {
            var cards = userCardIds.Select (id => UserDM.UserCardById [id]);
            switch (condition.Condition) {
            case SortCond.Id:
                cards = Sort (cards, card => CardMaster.Get (card.CardMasterId).Id, order);
                break;
            case SortCond.AbilityTotal:
                cards = Sort (cards, card => {
                    // The sort key is the three level-table abilities plus, when the add-ability
                    // stage is non-zero, the three bonuses of that stage. For example, 100+200+300
                    // at the card's level and 10+20+30 at its stage sort as 660.
                    var levelInfo = CardLevelMaster.Get(card.CardMasterId, card.Level);
                    var cardInfo = CardMaster.Get(card.CardMasterId);
                    var ability = (levelInfo.Ability1 + levelInfo.Ability2 + levelInfo.Ability3);
                    var addAbility = 0;
                    // The stage is read per master card id, so every copy of the same card gets
                    // the same bonus.
                    var addStage = UserDM.UserCardUniqueByCardId[card.CardMasterId].AddAbilityStage;
                    // Stage zero means no bonus, and it skips the add-ability lookup.
                    if (addStage != 0) {
                        var addInfo = CardAddAbilityMaster.Get(cardInfo.AddAbilityId, addStage);
                        addAbility = (addInfo.Ability1 + addInfo.Ability2 + addInfo.Ability3);
                    }
                    return ability + addAbility;
                }, order);
                break;
            case SortCond.Ability1:
                // Ability1, Ability2 and Ability3 each apply the same base-plus-stage-bonus rule
                // as the total, but to a single ability.
                cards = Sort (cards, card =>
                    {
                        var baseAbility = CardLevelMaster.Get(card.CardMasterId, card.Level).Ability1;
                        var addAbility = 0;
                        var addStage = UserDM.UserCardUniqueByCardId[card.CardMasterId].AddAbilityStage;
                        if (addStage != 0) {
                            addAbility = CardAddAbilityMaster.Get(CardMaster.Get(card.CardMasterId).AddAbilityId, addStage).Ability1;
                        }
                        return baseAbility + addAbility;
                    }, 
                    order);
                break;
            case SortCond.Ability2:
                cards = Sort (cards, card =>
                    {
                        var baseAbility = CardLevelMaster.Get(card.CardMasterId, card.Level).Ability2;
                        var addAbility = 0;
                        var addStage = UserDM.UserCardUniqueByCardId[card.CardMasterId].AddAbilityStage;
                        if (addStage != 0) {
                            addAbility = CardAddAbilityMaster.Get(CardMaster.Get(card.CardMasterId).AddAbilityId, addStage).Ability2;
                        }
                        return baseAbility + addAbility;
                    }, 
                    order);
                break;
            case SortCond.Ability3:
                cards = Sort (cards, card =>
                    {
                        var baseAbility = CardLevelMaster.Get(card.CardMasterId, card.Level). Ability3;
                        var addAbility = 0;
                        var addStage = UserDM.UserCardUniqueByCardId[card.CardMasterId].AddAbilityStage;
                        if (addStage != 0) {
                            addAbility = CardAddAbilityMaster.Get(CardMaster.Get(card.CardMasterId).AddAbilityId, addStage).Ability3;
                        }
                        return baseAbility + addAbility;
                    },
                    order);
                break;
            case SortCond.Acquired:
                cards = Sort (cards, card => card.AcquiredAt, order);
                break;
            case SortCond.Level:
                cards = Sort (cards, card => card.Level, order);
                break;
            case SortCond.Rarity:
                cards = Sort (cards, card => CardMaster.Get (card.CardMasterId).Rarity, order);
                break;
            case SortCond.Grade:
                cards = Sort (cards, card => card.Grade, order);
                break;
            case SortCond.SkillLevel:
                cards = Sort (cards, card => card.SkillLevel, order);
                break;
            default:
                throw new NotImplementedException();
            }
            // Ids come out in sorted order, and cards with equal keys keep their incoming order.
            return cards.Select (card => card.Id);
        }

        private static IEnumerable<TSource> Sort<TSource, TKey>(IEnumerable<TSource> a, Func<TSource, TKey> f, SortOrder order)
        {
            // Any order other than Asc sorts descending.
            return order == SortOrder.Asc ? a.OrderBy (f) : a.OrderByDescending(f);
        }
    }
}
