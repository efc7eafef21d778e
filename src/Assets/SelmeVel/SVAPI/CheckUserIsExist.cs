using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ユーザーが存在するかを判定する。(ログイン前の処理)
    /// </summary>
    public class CheckUserIsExist : RuleNoAuth<CheckUserIsExistRequest, CheckUserIsExistResponse, CommonErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/kcaccount/checkUserIsExist"; } }
    }
}
