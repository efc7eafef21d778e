/*
 * Point-exchange entry pairing a point count with an Item.
 */
namespace SelmeVel.Structure
{
    public class LiveEventMarathonPointRewardItem : IDeserializable
    {
        public LiveEventMarathonPointRewardItem() { }
        public int PointCount { get; set; }
        public Item Item { get; set; }
    }
}
