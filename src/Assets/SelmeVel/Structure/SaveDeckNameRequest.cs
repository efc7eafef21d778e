/*
 * Request payload pairing a deck ID with a name string, both publicly writable.
 */
namespace SelmeVel.Structure
{
    public class SaveDeckNameRequest : ISerializable
    {
        public SaveDeckNameRequest(int deckId, string name)
        {
            DeckId = deckId;
            Name = name;
        }
        public int DeckId { get; set; }
        public string Name { get; set; }
    }
}
