/*
 * Narrows a sequence of card master ids with each filter in a query, then orders what remains.
 * Card and idol filters look up card data through CardMaster, while the completion check and sort
 * keys also read the user's card record through UserDM.UserCardUniqueByCardId. The filter steps
 * are deferred LINQ queries, so these lookups run only when the caller enumerates the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;
using SelmeVel.Structure;

namespace Penguin.DM.SelmeVelDM
{
    public class UserCardUniqueFilterSorterDM
    {
        public static IEnumerable<int> FilterAndSortUserCardUniqueIds(IEnumerable<int> cardMasterIds, FilterSorterQuery query)
        {
            // Filters chain, so an id must pass every entry to stay; with no filters the input
            // goes straight to sorting.
            foreach (var f in query.Filters) { cardMasterIds = FilterUserCardUniqueIds(cardMasterIds, f.Key, f.Value); }
            return SortUserCardUniqueIds(cardMasterIds, query.Sorter, query.Order);
        }

        public static IEnumerable<int> FilterUserCardUniqueIds(IEnumerable<int> cardMasterIds, FilterCondType type, IEnumerable<IFilterSorterCondition> conditions)
        {
            switch (type)
            {
                // A Card entry uses only its first condition, and First throws if that entry's
                // condition list is empty.
                case FilterCondType.Card: return FilterUserCardUniqueIds(cardMasterIds, (CardFilterCondition)conditions.First());
                case FilterCondType.Idol: return FilterUserCardUniqueIds(cardMasterIds, conditions.Cast<IdolFilterCondition>());
                default: return cardMasterIds;
            }
        }

        /// <summary>
        /// The input is first ordered by card master id so that, because OrderBy is stable, ties
        /// under the chosen key come out in ascending id order.
        /// </summary>
        public static IEnumerable<int> SortUserCardUniqueIds(IEnumerable<int> cardMasterIds, IFilterSorterCondition condition, SortOrder order)
        {
            cardMasterIds = cardMasterIds
                .Select(id => UserDM.UserCardUniqueByCardId[id])
                .OrderBy(card => card.CardMasterId)
                .Select(card => card.CardMasterId);
            // A condition that is not a SorterInfoCondition fails this cast with an
            // InvalidCastException.
            return SortUserCardUniqueIds(cardMasterIds, (SorterInfoCondition)condition, order);
        }

        #region Filter

        static IEnumerable<int> FilterUserCardUniqueIds(IEnumerable<int> cardMasterIds, CardFilterCondition condition)
        {
            switch (condition.Condition)
            {
                case CardFilterCond.All:
                    return cardMasterIds;
                case CardFilterCond.Attribute1:
                    return cardMasterIds.Where(id => CardMaster.Get(id).LiveAttribute == LiveAttribute.Attribute1);
                case CardFilterCond.Attribute2:
                    return cardMasterIds.Where(id => CardMaster.Get(id).LiveAttribute == LiveAttribute.Attribute2);
                case CardFilterCond.Attribute3:
                    return cardMasterIds.Where(id => CardMaster.Get(id).LiveAttribute == LiveAttribute.Attribute3);
                case CardFilterCond.NotCompleted:
                    return cardMasterIds.Where(id =>
                    {
                        var master = CardMaster.Get(id);
                        // Max over the stages of this card's content flow rows is the last stage;
                        // with no rows Max throws on enumeration.
                        var maxStage = CardContentFlowMaster.Select("WHERE id = ?", master.ContentFlowId).Select(c => c.Stage).Max();
                        return UserDM.UserCardUniqueByCardId[id].ContentFlowStage < maxStage;
                    });
                // Acquired keeps every id unchanged.
                case CardFilterCond.Acquired: return cardMasterIds;
                default: throw new NotImplementedException();
            }
        }

        static IEnumerable<int> FilterUserCardUniqueIds(IEnumerable<int> cardMasterIds, IEnumerable<IdolFilterCondition> conditions)
        {
            // Join yields one id per matching condition, so two conditions with the same IdolId
            // emit that card twice, and cards with no matching idol are dropped.
            return cardMasterIds.Join(conditions, id => CardMaster.Get(id).IdolId, condition => condition.IdolId, (id, condition) => id);
        }
        #endregion

        #region Sort

        static IEnumerable<int> SortUserCardUniqueIds(IEnumerable<int> cardMasterIds, SorterInfoCondition condition, SortOrder order)
        {
            var cards = cardMasterIds.Select(id => UserDM.UserCardUniqueByCardId[id]);
            switch (condition.Condition)
            {
                // Id sorts the raw ids directly and skips the user card lookup.
                case SortCond.Id:         return Sort(cardMasterIds, id => id, order);
                case SortCond.Acquired:   cards = Sort(cards, card => card.FirstAcquiredAt, order); break;
                case SortCond.Rarity:     cards = Sort(cards, card => CardMaster.Get(card.CardMasterId).Rarity, order); break;
                default: throw new NotImplementedException();
            }
            return cards.Select(card => card.CardMasterId);
        }

        static IEnumerable<TSource> Sort<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector, SortOrder order)
        {
            // Any order other than Asc sorts descending.
            return order == SortOrder.Asc ? source.OrderBy(keySelector) : source.OrderByDescending(keySelector);
        }
        #endregion
    }
}
