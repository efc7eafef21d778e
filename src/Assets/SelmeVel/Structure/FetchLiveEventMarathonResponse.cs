/*
 * Response whose only content is one LiveEventMarathon object.
 */
namespace SelmeVel.Structure
{
    public class FetchLiveEventMarathonResponse : IDeserializable
    {
        public FetchLiveEventMarathonResponse() { }
        public LiveEventMarathon LiveEventMarathon { get; set; }
    }
}
