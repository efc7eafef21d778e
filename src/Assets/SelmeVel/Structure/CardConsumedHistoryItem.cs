/*
 * One deserialized history entry that pairs a card master ID with a reason enum and a numeric
 * creation time.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class CardConsumedHistoryItem : IDeserializable
    {
        public CardConsumedHistoryItem() { }
        public int CardMasterId { get; set; }
        public CardConsumedHistoryReason Reason { get; set; }
        public long CreatedAt { get; set; }
    }
}
