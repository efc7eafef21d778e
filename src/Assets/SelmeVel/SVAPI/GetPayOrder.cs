using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 購入注文の情報を取得する。
    /// </summary>
    public class GetPayOrder : Rule<GetPayOrderRequest, GetPayOrderResponse, CommonErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/billing/getPayOrder"; } }
    }
}
