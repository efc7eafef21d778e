using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// イベントマラソンランキング情報取得
    /// </summary>
    public class FetchLiveEventMarathonRanking : RuleNoGuard<FetchLiveEventMarathonRankingRequest, FetchLiveEventMarathonRankingResponse, LiveEventMarathonRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/eventMarathon/fetchLiveEventMarathonRanking"; } }
    }
}
