/*
 * One gacha history entry: the gacha name, a card master ID and a numeric creation time.
 */
namespace SelmeVel.Structure
{
    public class GachaHistoryItem : IDeserializable
    {
        public GachaHistoryItem() { }
        public string GachaName { get; set; }
        public int CardMasterId { get; set; }
        public long CreatedAt { get; set; }
    }
}
