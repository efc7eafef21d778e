using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// フレンド申請
    /// </summary>
    public class ApplyFriend : Rule<ApplyFriendRequest, FriendListResponse, FriendRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/friend/apply"; } }
    }
}
