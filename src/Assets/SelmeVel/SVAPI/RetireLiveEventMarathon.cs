using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// イベントマラソンのギブアップ
    /// </summary>
    public class RetireLiveEventMarathon : Rule<RetireLiveEventMarathonRequest, UserModelResponse, LiveEventMarathonRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/eventMarathon/retireLiveEventMarathon"; } }
    }
}
