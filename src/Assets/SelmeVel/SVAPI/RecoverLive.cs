using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ライブ回復
    /// </summary>
    public class RecoverLive : Rule<RecoverLiveRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/live/recover"; } }
    }
}
