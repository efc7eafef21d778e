using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 引き換えコードを交換する。
    /// </summary>
    public class RedeemCodeExchange : Rule<RedeemCodeExchangeRequest, RedeemCodeExchangeResponse, CommonErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/redeemCode/exchange"; } }
    }
}
