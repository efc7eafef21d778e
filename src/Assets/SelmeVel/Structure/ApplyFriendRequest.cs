/*
 * Request payload holding one user ID, fixed at construction by a private setter.
 */
namespace SelmeVel.Structure
{
    public class ApplyFriendRequest : ISerializable
    {
        public ApplyFriendRequest(int userId)
        {
            UserId = userId;
        }
        public int UserId { get; private set; }
    }
}
