using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// キャンペーン用の挑戦開始
    /// </summary>
    public class StartLiveCampaign : Rule<StartLiveCampaignRequest, StartLiveResponse, StartLiveRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/live/startCampaign"; } }
    }
}
