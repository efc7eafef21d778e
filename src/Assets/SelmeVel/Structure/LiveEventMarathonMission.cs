/*
 * One marathon mission with its ID, a mission type, a nullable integer condition, a count and an
 * attached Item.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class LiveEventMarathonMission : IDeserializable
    {
        public LiveEventMarathonMission() { }
        public int Id { get; set; }
        public EventMarathonMissionType MissionType { get; set; }
        public int? Condition { get; set; }
        public int Count { get; set; }
        public Item Item { get; set; }
    }
}
