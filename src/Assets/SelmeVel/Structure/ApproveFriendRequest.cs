/*
 * Request payload with a single user ID that only the constructor sets.
 */
namespace SelmeVel.Structure
{
    public class ApproveFriendRequest : ISerializable
    {
        public ApproveFriendRequest(int userId)
        {
            UserId = userId;
        }
        public int UserId { get; private set; }
    }
}
