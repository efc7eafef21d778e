using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ユーザーIDに対して、ゲームサービスからのリンクを作成する。
    /// </summary>
    public class LinkGameService : Rule<LinkGameServiceRequest, LinkGameServiceResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/account/linkGameService"; } }
    }
}
