using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ユーザの詳細を取得する。
    /// </summary>
    public class GetUserDetail : Rule<UserDetailRequest, UserDetailResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/user/getUserDetail"; } }
    }
}
