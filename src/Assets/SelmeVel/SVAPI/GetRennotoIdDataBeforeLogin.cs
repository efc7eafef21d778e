using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// IDの情報を取得する。(ログイン前の処理)
    /// </summary>
    public class GetRennotoIdDataBeforeLogin : RuleNoAuth<GetRennotoIdDataRequest, GetRennotoIdDataResponse, RennotoIdAPIErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/account/getRennotoIdDataBeforeLogin"; } }
    }
}
