/*
 * Request payload of a deck ID and a list of user card IDs; the list reference is stored as given,
 * not duplicated.
 */
using System.Collections.Generic;

namespace SelmeVel.Structure
{
    public class SaveRecommendDeckCardRequest : ISerializable
    {
        public SaveRecommendDeckCardRequest(int deckId, List<int> userCardIds)
        {
            DeckId = deckId;
            UserCardIds = userCardIds;
        }
        public int DeckId { get; set; }
        public List<int> UserCardIds { get; set; }
    }
}
