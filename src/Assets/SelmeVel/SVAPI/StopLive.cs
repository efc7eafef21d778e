using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ライブを中断する。
    /// </summary>
    public class StopLive : Rule<StopLiveRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/live/stop"; } }
    }
}
