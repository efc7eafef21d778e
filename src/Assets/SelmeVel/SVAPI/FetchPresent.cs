using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// プレゼント一覧を取得する。
    /// </summary>
    public class FetchPresent : EmptyRule<FetchPresentResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/present/fetchPresent"; } }
    }
}
