/*
 * Request payload naming one marathon event by ID, fixed at construction by a private setter.
 */
namespace SelmeVel.Structure
{
    public class RetireLiveEventMarathonRequest : ISerializable
    {
        public RetireLiveEventMarathonRequest(int eventMarathonId)
        {
            EventMarathonId = eventMarathonId;
        }
        public int EventMarathonId { get; private set; }
    }
}
