using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// スターで商品を購入する。
    /// </summary>
    public class PurchaseBySnsCoin : Rule<PurchaseBySnsCoinRequest, PurchaseBySnsCoinResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/shop/purchaseBySnsCoin"; } }
    }
}
