using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// フレンド申請の取り消しを行う。
    /// </summary>
    public class CancelFriendApplies : Rule<CancelFriendApplyRequest, FriendListResponse, FriendRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/friend/cancel"; } }
    }
}
