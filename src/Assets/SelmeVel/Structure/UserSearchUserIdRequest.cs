/*
 * Search request carrying one numeric user ID, set only by the constructor through a private
 * setter.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// ユーザーを UserId より検索する時に使うリクエスト。
    /// </summary>
    public class UserSearchUserIdRequest : ISerializable
    {
        public UserSearchUserIdRequest(int userId)
        {
            UserId = userId;
        }
        public int UserId { get; private set; }
    }
}
