/*
 * One page of card-consumption history items, with the page number and the page count held
 * alongside the list.
 */
using System.Collections.Generic;

namespace SelmeVel.Structure
{
    public class FetchCardConsumedHistoriesResponse : IDeserializable
    {
        public FetchCardConsumedHistoriesResponse() { }
        public List<CardConsumedHistoryItem> HistoryItems { get; set; }
        public int Page { get; set; }
        public int PageCount { get; set; }
    }
}
