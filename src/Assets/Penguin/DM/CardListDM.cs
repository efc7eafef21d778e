/*
 * Turns the user's card ids into ordered thumbnails and formats a card count string.
 */
using Penguin.DM.SelmeVelDM;
using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM
{
	public static class CardListDM
	{
		public static IList<CardThumbnail> GetCardListCards(FilterSorterQuery query)
		{
			// Thumbnail order follows the query's filter-and-sort result.
			return UserCardFilterSorterDM.FilterAndSortUserCardIds(UserDM.UserCardById.Keys, query).Select(delegate(int id)
			{
				return new CardThumbnail(id);
			}).ToList();
		}

		public static string GetUserCardCount()
		{
			// E.g. 45 and 100 give "45/100".
			return string.Format("{0}/{1}", UserDM.UserCardCount, UserDM.CardCase);
		}
	}
}
