using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 絆情報を取得して更新する。
    /// </summary>
    public class FetchFriendship : Rule<FetchFriendshipRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/idol/fetchFriendship"; } }
    }
}
