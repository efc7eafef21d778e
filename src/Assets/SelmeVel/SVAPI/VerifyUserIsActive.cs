using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// アクティベーション判定。(ログイン後の処理)
    /// </summary>
    public class VerifyUserIsActive : EmptyRule<VerifyUserIsActiveResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/kcaccount/verifyUserIsActive"; } }
    }
}
