/*
 * Request payload carrying one marathon event ID, set in the constructor and publicly writable.
 */
namespace SelmeVel.Structure
{
    public class FetchLiveEventMarathonRankingRequest : ISerializable
    {
        public FetchLiveEventMarathonRankingRequest(int eventMarathonId)
        {
            EventMarathonId = eventMarathonId;
        }
        public int EventMarathonId { get; set; }
    }
}
