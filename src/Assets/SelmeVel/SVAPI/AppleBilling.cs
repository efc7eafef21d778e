using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// Appleでの購入完了を通知する。
    /// </summary>
    public class AppleBilling : Rule<ApplePurchaseRequest, ApplePurchaseResponse, ApplePurchaseExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/billing/applePurchase"; } }
    }
}
