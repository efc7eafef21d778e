using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ユーザーIDに対して、Twitterアカウントのリンクを作成する。
    /// </summary>
    public class LinkTwitter : Rule<LinkTwitterRequest, LinkTwitterResponse, TwitterAPIErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/account/linkTwitter"; } }
    }
}
