using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ログイン情報を送信する。(ログイン前の処理)
    /// </summary>
    public class LoginKcAccount : RuleNoAuth<LoginKcAccountRequest, LoginKcAccountResponse, CommonErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/kcaccount/login"; } }
    }
}
