using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// IDで連携済みかのステータスを更新する。
    /// </summary>
    public class LinkRennotoId : EmptyRule<LinkRennotoIdResponse, RennotoIdAPIErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/account/linkRennotoId"; } }
    }
}
