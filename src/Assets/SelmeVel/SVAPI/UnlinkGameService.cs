using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ユーザーIDに対して、ゲームサービスからのリンクを解除する。
    /// </summary>
    public class UnlinkGameService : EmptyRule<UnlinkGameServiceResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/account/unlinkGameService"; } }
    }
}
