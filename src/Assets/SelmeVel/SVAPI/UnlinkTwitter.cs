using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ユーザーIDに対して、Twitterアカウントのリンクを解除する。
    /// </summary>
    public class UnlinkTwitter : EmptyRule<UnlinkTwitterResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/account/unlinkTwitter"; } }
    }
}
