using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// フレンドを解除する。
    /// </summary>
    public class RemoveFriend : Rule<RemoveFriendRequest, FriendListResponse, FriendRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/friend/remove"; } }
    }
}
