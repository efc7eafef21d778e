using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 登録情報を送信する。(ログイン前の処理)
    /// </summary>
    public class RegisterKcAccount : RuleNoAuth<RegisterKcAccountRequest, RegisterKcAccountResponse, CommonErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/kcaccount/register"; } }
    }
}
