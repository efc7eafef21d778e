/*
 * Request payload carrying one user ID; the private setter leaves the constructor as its only
 * writer.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// フレンド申請を取り消し
    /// </summary>
    public class CancelFriendApplyRequest : ISerializable
    {
        public CancelFriendApplyRequest(int userId)
        {
            UserId = userId;
        }
        public int UserId { get; private set; }
    }
}
