using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// フレンド申請の全拒否を行う。
    /// </summary>
    public class RefuseAllFriendApprovals : EmptyRule<FriendListResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/friend/refuseAll"; } }
    }
}
