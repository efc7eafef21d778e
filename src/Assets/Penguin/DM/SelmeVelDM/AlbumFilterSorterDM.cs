/*
 * Filters and orders card master rows for an album from a FilterSorterQuery.
 * FilterAndSortCardMaster applies each filter group in turn, then passes the result to
 * SortCardMaster. SortCardMaster orders by AlbumNo first and then by the chosen key and direction.
 * Every step builds a deferred LINQ query, so nothing runs until the caller enumerates. The
 * Acquired filter therefore reads UserDM's card data at enumeration time, not at call time.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;

namespace Penguin.DM.SelmeVelDM
{
    public class AlbumFilterSorterDM
    {
        public static IEnumerable<CardMaster.Row> FilterAndSortCardMaster(IEnumerable<CardMaster.Row> cardMasters, FilterSorterQuery query)
        {
            foreach (var f in query.Filters)
            {
                // Each filter narrows the previous result, so different condition types combine as
                // AND.
                cardMasters = FilterCardMaster(cardMasters, f.Key, f.Value);
            }

            return SortCardMaster(cardMasters, query.Sorter, query.Order);
        }

        public static IEnumerable<CardMaster.Row> FilterCardMaster(IEnumerable<CardMaster.Row> cardMasters, FilterCondType type, IEnumerable<IFilterSorterCondition> conditions)
        {
            switch (type)
            {
                case FilterCondType.Card:
                    // Card filters use only the first condition, and First throws on an empty
                    // collection. Idol conditions are cast lazily, so a wrong element type throws
                    // only when the result is enumerated.
                    return FilterCardMaster(cardMasters, (CardFilterCondition)conditions.First());
                case FilterCondType.Idol:
                    return FilterCardMaster(cardMasters, conditions.Cast<IdolFilterCondition>());
                default:
                    // Unrecognized filter types pass rows through unchanged.
                    return cardMasters;
            }
        }

        public static IEnumerable<CardMaster.Row> SortCardMaster(IEnumerable<CardMaster.Row> cardMasters, IFilterSorterCondition condition, SortOrder order)
        {
            // LINQ's OrderBy is stable, so rows that tie under the second key keep AlbumNo order.
            // For example, cards of equal Rarity stay in album order.
            cardMasters = cardMasters.OrderBy(card => card.AlbumNo);
            return SortCardMaster(cardMasters, (SorterInfoCondition)condition, order);
        }

        private static IEnumerable<CardMaster.Row> FilterCardMaster(IEnumerable<CardMaster.Row> cardMasters, CardFilterCondition condition)
        {
            switch (condition.Condition)
            {
                case CardFilterCond.All:
                    return cardMasters;
                case CardFilterCond.Attribute1:
                    return cardMasters.Where(row => row.LiveAttribute == LiveAttribute.Attribute1);
                case CardFilterCond.Attribute2:
                    return cardMasters.Where(row => row.LiveAttribute == LiveAttribute.Attribute2);
                case CardFilterCond.Attribute3:
                    return cardMasters.Where(row => row.LiveAttribute == LiveAttribute.Attribute3);
                case CardFilterCond.Acquired:
                    // Membership in the user's unique-card map is checked lazily, when the
                    // sequence is enumerated.
                    return cardMasters.Where(row => UserDM.UserCardUniqueByCardId.ContainsKey(row.Id));
                default:
                    throw new System.NotImplementedException();
            }
        }

        private static IEnumerable<CardMaster.Row> FilterCardMaster(IEnumerable<CardMaster.Row> cardMasters, IEnumerable<IdolFilterCondition> conditions)
        {
            // The join keeps rows whose IdolId matches any condition, so listed idols combine as
            // OR, and rows keep the card order. Two conditions with the same IdolId make a
            // matching row appear twice.
            return cardMasters.Join(conditions, master => master.IdolId, condition => condition.IdolId, (id, condition) => id);
        }

        private static IEnumerable<CardMaster.Row> SortCardMaster(IEnumerable<CardMaster.Row> cardMasters, SorterInfoCondition condition, SortOrder order)
        {
            switch (condition.Condition)
            {
                case SortCond.Id:
                    return Sort(cardMasters, master => master.AlbumNo, order);
                case SortCond.Rarity:
                    return Sort(cardMasters, master => master.Rarity, order);
                default:
                    throw new System.NotImplementedException();
            }
        }

        private static IEnumerable<TSource> Sort<TSource, TKey>(IEnumerable<TSource> source, System.Func<TSource, TKey> keySelector, SortOrder order)
        {
            // Any order other than Asc sorts descending.
            return order == SortOrder.Asc ? source.OrderBy<TSource, TKey>(keySelector) : source.OrderByDescending<TSource, TKey>(keySelector);
        }
    }
}
