using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ユーザー名で検索を行う。
    /// </summary>
    public class SearchFriendName : Rule<UserSearchNameRequest, UserSearchResponse, FriendRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/friend/searchUserName"; } }
    }
}
