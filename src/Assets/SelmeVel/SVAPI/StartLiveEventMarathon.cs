using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// イベントマラソンのライブ挑戦開始
    /// </summary>
    public class StartLiveEventMarathon : Rule<StartLiveEventMarathonRequest, StartLiveResponse, StartLiveRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/live/startEventMarathon"; } }
    }
}
