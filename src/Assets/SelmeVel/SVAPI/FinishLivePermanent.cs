using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 常設ライブを終了する。
    /// </summary>
    public class FinishLivePermanent : Rule<FinishLiveRequest, FinishLiveResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/live/finishPermanent"; } }
    }
}
