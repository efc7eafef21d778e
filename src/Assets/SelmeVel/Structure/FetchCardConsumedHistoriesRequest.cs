/*
 * Request payload carrying only a page number, which the constructor stores unchanged.
 */
namespace SelmeVel.Structure
{
    public class FetchCardConsumedHistoriesRequest : ISerializable
    {
        public FetchCardConsumedHistoriesRequest(int page)
        {
            Page = page;
        }
        public int Page { get; private set; }
    }
}
