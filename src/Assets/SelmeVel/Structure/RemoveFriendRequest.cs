/*
 * Request payload with one user ID, which the private setter limits to the constructor.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// フレンド解除のリクエスト
    /// </summary>
    public class RemoveFriendRequest : ISerializable
    {
        public RemoveFriendRequest(int userId)
        {
            UserId = userId;
        }
        public int UserId { get; private set; }
    }
}
