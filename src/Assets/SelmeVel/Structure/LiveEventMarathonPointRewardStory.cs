/*
 * Point-exchange entry pairing a point count with a story episode number.
 */
namespace SelmeVel.Structure
{
    public class LiveEventMarathonPointRewardStory : IDeserializable
    {
        public LiveEventMarathonPointRewardStory() { }
        public int PointCount { get; set; }
        public int EpisodeNo { get; set; }
    }
}
