using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 公演ライブを終了する。
    /// </summary>
    public class FinishLiveCampaign : Rule<FinishLiveRequest, FinishLiveResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/live/finishCampaign"; } }
    }
}
