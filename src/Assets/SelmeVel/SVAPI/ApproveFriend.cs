using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// フレンド申請の承認を行う。
    /// </summary>
    public class ApproveFriend : Rule<ApproveFriendRequest, FriendListResponse, FriendRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/friend/approve"; } }
    }
}
