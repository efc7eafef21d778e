/*
 * Paged gacha history result: a list of history items plus the page number and the page count.
 */
using System.Collections.Generic;

namespace SelmeVel.Structure
{
    public class FetchGachaHistoriesResponse : IDeserializable
    {
        public FetchGachaHistoriesResponse() { }
        public List<GachaHistoryItem> HistoryItems { get; set; }
        public int Page { get; set; }
        public int PageCount { get; set; }
    }
}
