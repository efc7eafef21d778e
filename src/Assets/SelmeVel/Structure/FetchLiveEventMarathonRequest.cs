/*
 * Request payload with one marathon event ID that only the constructor assigns.
 */
namespace SelmeVel.Structure
{
    public class FetchLiveEventMarathonRequest : ISerializable
    {
        public FetchLiveEventMarathonRequest(int eventMarathonId)
        {
            EventMarathonId = eventMarathonId;
        }
        public int EventMarathonId { get; private set; }
    }
}
