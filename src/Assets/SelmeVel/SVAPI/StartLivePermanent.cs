using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ライブ挑戦開始
    /// </summary>
    public class StartLivePermanent : Rule<StartLivePermanentRequest, StartLiveResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/live/startPermanent"; } }
    }
}
