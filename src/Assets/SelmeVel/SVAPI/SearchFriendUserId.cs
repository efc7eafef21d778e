using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ユーザーIDで検索を行う。
    /// </summary>
    public class SearchFriendUserId : Rule<UserSearchUserIdRequest, UserSearchResponse, FriendRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/friend/searchUserId"; } }
    }
}
