/*
 * User model element pairing a content unlock item id with the amount held, in the same shape as
 * UserCardExpItem.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserContentUnlockItem : BaseUserModelElement
    {
        public UserContentUnlockItem()
        {
        }

        public int ContentUnlockItemId { get; set; }
        public int Amount { get; set; }
    }
}
