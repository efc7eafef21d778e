using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// パスワードを再設定する。(ログイン前の処理)
    /// </summary>
    public class ResetPassword : RuleNoAuth<ResetPasswordRequest, ResetPasswordResponse, CommonErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/kcaccount/resetPassword"; } }
    }
}
