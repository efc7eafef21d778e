using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ログイン情報を送信して、
    /// SVのユーザーと紐づける。
    /// </summary>
    public class VerifyUserIdentity : Rule<VerifyUserIdentityRequest, VerifyUserIdentityResponse, CommonErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/kcaccount/verifyUserIdentity"; } }
    }
}
