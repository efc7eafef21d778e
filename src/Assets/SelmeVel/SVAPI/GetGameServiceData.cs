using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ゲームサービス連携処理に必要なユーザー情報を取得します。
    /// </summary>
    public class GetGameServiceData : RuleNoAuth<GetGameServiceDataRequest, GetGameServiceDataResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/account/getGameServiceData"; } }
    }
}
