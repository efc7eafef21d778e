using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ライブランキング情報取得
    /// </summary>
    public class FetchLiveRanking : RuleNoGuard<FetchLiveRankingRequest, FetchLiveRankingResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/live/fetchLiveRanking"; } }
    }
}
