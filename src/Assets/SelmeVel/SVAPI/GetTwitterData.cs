using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// Twitter連携処理に必要なユーザー情報を取得します。
    /// </summary>
    public class GetTwitterData : RuleNoAuth<GetTwitterDataRequest, GetTwitterDataResponse, TwitterAPIErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/account/getTwitterData"; } }
    }
}
