using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// デバッグ用の購入処理を行う。
    /// </summary>
    public class DebugBilling : Rule<DebugBillingRequest, UserModelResponse, DebugBillingExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/billing/debugBilling"; } }
    }
}
