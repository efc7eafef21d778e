using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// SNSコイン情報を取得する
    /// </summary>
    public class RefreshSnsCoin : EmptyRuleNoGuard<RefreshSnsCoinResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/home/refreshSnsCoin"; } }
    }
}
