/*
 * Three OtherUser arrays, split by name into friends, approval-pending users and friend
 * applications.
 */
namespace SelmeVel.Structure
{
    public class FriendListResponse : IDeserializable
    {
        public FriendListResponse() { }
        public OtherUser[] FriendList { get; set; }
        public OtherUser[] FriendApprovalPendingList { get; set; }
        public OtherUser[] FriendApplicationList { get; set; }
    }
}
