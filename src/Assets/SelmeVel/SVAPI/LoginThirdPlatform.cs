using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 第三者認証でログインする。(ログイン前の処理)
    /// </summary>
    public class LoginThirdPlatform : RuleNoAuth<ThirdLoginRequest, ThirdLoginResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/login/loginThirdPlatform"; } }
    }
}
