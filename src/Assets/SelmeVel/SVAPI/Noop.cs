using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// サーバ時刻を同期する。
    /// </summary>
    public class Noop : EmptyRule<EmptyResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/system/noop"; } }
    }
}
