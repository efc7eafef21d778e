using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ログインしてセッション鍵とユーザ情報を受け取る。
    /// </summary>
    public class Login : Rule<LoginRequest, LoginResponse, InvalidAuthCountResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/login/login"; } }
    }
}
