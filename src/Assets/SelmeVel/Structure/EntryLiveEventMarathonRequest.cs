/*
 * Request payload naming a marathon event by ID together with a LiveDifficulty; both are set in
 * the constructor and are read-only from outside the class.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class EntryLiveEventMarathonRequest : ISerializable
    {
        public EntryLiveEventMarathonRequest(int eventMarathonId, LiveDifficulty difficulty)
        {
            EventMarathonId = eventMarathonId;
            Difficulty = difficulty;
        }
        public int EventMarathonId { get; private set; }
        public LiveDifficulty Difficulty { get; private set; }
    }
}
