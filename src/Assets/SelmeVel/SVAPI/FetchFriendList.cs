using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ユーザーIDに紐づいているフレンド情報一覧を取得する。
    /// </summary>
    public class FetchFriendList : EmptyRule<FriendListResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/friend/fetchFriendList"; } }
    }
}
