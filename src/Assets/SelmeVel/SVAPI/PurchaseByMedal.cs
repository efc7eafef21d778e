using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// メダルで商品を購入する。
    /// </summary>
    public class PurchaseByMedal : Rule<PurchaseByMedalRequest, PurchaseByMedalResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/medalShop/purchaseByMedal"; } }
    }
}
