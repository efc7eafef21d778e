using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// イベントライブを終了する。
    /// </summary>
    public class FinishLiveEventMarathon : Rule<FinishLiveRequest, FinishLiveResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/live/finishEventMarathon"; } }
    }
}
