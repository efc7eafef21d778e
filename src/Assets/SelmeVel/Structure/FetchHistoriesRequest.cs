/*
 * Request payload combining a page number with a HistoryType enum; both arrive through the
 * constructor and have private setters.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class FetchHistoriesRequest : ISerializable{
        public FetchHistoriesRequest(int page, HistoryType historyType)
        {
            Page = page;
            HistoryType = historyType;
        }
        public int Page { get; private set; }
        public HistoryType HistoryType { get; private set; }
    }
}
