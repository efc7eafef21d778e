using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ログイン中の状態をサーバーに通知する。
    /// </summary>
    public class SendKeepAlive : RuleNoGuard<KeepAliveRequest, KeepAliveResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/keepalive/send"; } }
    }
}
