/*
 * Paged history result holding a list of HistoryItem entries with the page number and page count.
 */
using System.Collections.Generic;
namespace SelmeVel.Structure
{
    public class FetchHistoriesResponse : IDeserializable
    {
        public FetchHistoriesResponse() { }
        public List<HistoryItem> HistoryItems { get; set; }
        public int Page { get; set; }
        public int PageCount { get; set; }
    }
}
