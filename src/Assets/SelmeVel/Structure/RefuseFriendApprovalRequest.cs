/*
 * Request payload holding one user ID, assignable only through the constructor.
 */
namespace SelmeVel.Structure
{
    public class RefuseFriendApprovalRequest : ISerializable
    {
        public RefuseFriendApprovalRequest(int userId)
        {
            UserId = userId;
        }
        public int UserId { get; private set; }
    }
}
