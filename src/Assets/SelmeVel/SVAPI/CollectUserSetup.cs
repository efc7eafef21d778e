using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 端末の初回起動情報を送信する。(ログイン前の処理)
    /// </summary>
    public class CollectUserSetup : RuleNoAuth<CollectUserSetupRequest, CollectUserSetupResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/system/collectUserSetup"; } }
    }
}
