using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// IDの情報を取得する。(ログイン後の処理)
    /// </summary>
    public class GetRennotoIdDataAfterLogin : Rule<GetRennotoIdDataRequest, GetRennotoIdDataResponse, RennotoIdAPIErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/account/getRennotoIdDataAfterLogin"; } }
    }
}
