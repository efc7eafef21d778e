using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// フレンド申請の拒否を行う。
    /// </summary>
    public class RefuseFriendApprovals : Rule<RefuseFriendApprovalRequest, FriendListResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/friend/refuse"; } }
    }
}
