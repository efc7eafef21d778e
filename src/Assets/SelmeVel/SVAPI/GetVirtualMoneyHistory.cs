using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 仮想通貨の購入履歴の取得
    /// </summary>
    public class GetVirtualMoneyHistory : Rule<GetVirtualMoneyHistoryRequest, GetVirtualMoneyHistoryResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/billing/getVirtualMoneyHistory"; } }
    }
}
