using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ユーザを作成し、共通鍵の素を受け取る。(ログイン前の処理)
    /// </summary>
    public class Startup : RuleNoAuth<StartupRequest, StartupResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/login/startup"; } }
    }
}
