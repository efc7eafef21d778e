using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// Googleでの購入完了を通知する。
    /// </summary>
    public class GooglePurchase : Rule<GooglePurchaseRequest, GooglePurchaseResponse, GooglePurchaseExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/billing/googlePurchase"; } }
    }
}
