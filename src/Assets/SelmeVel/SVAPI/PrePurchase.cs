using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 購入前の処理を行う。
    /// </summary>
    public class PrePurchase : Rule<PrePurchaseRequest, PrePurchaseResponse, PrePurchaseExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/billing/prePurchase"; } }
    }
}
