/*
 * Friendship value and level for one idol friendship id, with the Before fields keeping an earlier
 * value and level alongside the current ones.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserIdolFriendship : BaseUserModelElement
    {
        public UserIdolFriendship()
        {
        }

        public int IdolFriendshipId { get; set; }
        public int Friendship { get; set; }
        public int FriendshipLevel { get; set; }
        public int BeforeFriendship { get; set; }
        public int BeforeFriendshipLevel { get; set; }
    }
}
