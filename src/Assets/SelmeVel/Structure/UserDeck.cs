/*
 * A deck as a user model element: its id, a name and seven card slots.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserDeck : BaseUserModelElement
    {
        public UserDeck()
        {
        }

        public int DeckId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Each of the seven slots is a nullable int, so a slot can hold no user card id at all.
        /// </summary>
        public int? UserCardId1 { get; set; }
        public int? UserCardId2 { get; set; }
        public int? UserCardId3 { get; set; }
        public int? UserCardId4 { get; set; }
        public int? UserCardId5 { get; set; }
        public int? UserCardId6 { get; set; }
        public int? UserCardId7 { get; set; }
    }
}
