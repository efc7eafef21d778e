using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 認証通知を行う。(ログイン前の処理)
    /// </summary>
    public class VerifyMobile : RuleNoAuth<VerifyMobileRequest, VerifyMobileResponse, CommonErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/kcaccount/verifyMobile"; } }
    }
}
