/*
 * One history entry: free detail text and a numeric creation time.
 */
namespace SelmeVel.Structure
{
    public class HistoryItem : IDeserializable {
        public HistoryItem() { }
        public string Detail { get; set; }
        public long CreatedAt { get; set; }
    }
}
