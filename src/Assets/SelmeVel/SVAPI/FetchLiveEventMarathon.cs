using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// イベントマラソン情報取得
    /// </summary>
    public class FetchLiveEventMarathon : Rule<FetchLiveEventMarathonRequest, FetchLiveEventMarathonResponse, LiveEventMarathonRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/eventMarathon/fetchLiveEventMarathon"; } }
    }
}
