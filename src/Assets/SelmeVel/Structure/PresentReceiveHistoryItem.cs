/*
 * Received-present history entry: route type with an optional route ID, item type, optional item
 * ID and grade, amount and creation time, flattening the fields that Item holds.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class PresentReceiveHistoryItem : IDeserializable
    {
        public PresentReceiveHistoryItem() { }
        public PresentRouteType RouteType { get; set; }
        public int? RouteId { get; set; }
        public ItemType ItemType { get; set; }
        public int? ItemId { get; set; }
        public int? ItemGrade { get; set; }
        public int ItemAmount { get; set; }
        public long CreatedAt { get; set; }
    }
}
