using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ライブの応援取得
    /// </summary>
    public class FetchLiveSupporters : EmptyRule<FetchLiveSupportersResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/live/fetchLiveSupporters"; } }
    }
}
