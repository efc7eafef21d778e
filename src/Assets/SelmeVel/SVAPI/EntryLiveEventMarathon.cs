using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// イベントマラソンへのエントリー
    /// </summary>
    public class EntryLiveEventMarathon : Rule<EntryLiveEventMarathonRequest, UserModelResponse, LiveEventMarathonRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/eventMarathon/entryLiveEventMarathon"; } }
    }
}
