using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// イベントライブを中断する。
    /// </summary>
    public class StopLiveEventMarathon : Rule<StopLiveRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/live/stopEventMarathon"; } }
    }
}
