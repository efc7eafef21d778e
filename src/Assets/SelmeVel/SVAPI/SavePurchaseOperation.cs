using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 課金操作の情報を保存する。
    /// </summary>
    public class SavePurchaseOperation : Rule<SavePurchaseOperationRequest, SavePurchaseOperationResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/billing/savePurchaseOperation"; } }
    }
}
