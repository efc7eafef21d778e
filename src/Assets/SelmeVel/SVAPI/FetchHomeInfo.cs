using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ホーム画面表示に必要な情報を取得する。
    /// </summary>
    public class FetchHomeInfo : Rule<FetchHomeInfoRequest, FetchHomeInfoResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/home/fetchHomeInfo"; } }
    }
}
