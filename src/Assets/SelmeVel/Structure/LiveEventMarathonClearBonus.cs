/*
 * Clear bonus entry linking a marathon ID and a LiveDifficulty to an integer point value.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class LiveEventMarathonClearBonus : IDeserializable
    {
        public LiveEventMarathonClearBonus() { }
        public int EventMarathonId { get; set; }
        public LiveDifficulty Difficulty { get; set; }
        public int Point { get; set; }
    }
}
