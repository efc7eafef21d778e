using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// IDとの連携を解除する。
    /// </summary>
    public class UnlinkRennotoId : Rule<UnlinkRennotoIdRequest, UnlinkRennotoIdResponse, RennotoIdAPIErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/account/unlinkRennotoId"; } }
    }
}
