/*
 * User model element pairing a card exp item id with the amount held.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserCardExpItem : BaseUserModelElement
    {
        public UserCardExpItem()
        {
        }

        public int CardExpItemId { get; set; }
        public int Amount { get; set; }
    }
}
