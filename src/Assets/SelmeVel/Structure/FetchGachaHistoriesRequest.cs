/*
 * Request payload carrying a page number that is fixed at construction.
 */
namespace SelmeVel.Structure
{
    public class FetchGachaHistoriesRequest : ISerializable
    {
        public FetchGachaHistoriesRequest(int page)
        {
            Page = page;
        }
        public int Page { get; private set; }
    }
}
