using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 認証コードを取得する。(ログイン前の処理)
    /// </summary>
    public class GetVerifyCode : RuleNoAuth<GetVerifyCodeRequest, GetVerifyCodeResponse, CommonErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/kcaccount/getVerifyCode"; } }
    }
}
