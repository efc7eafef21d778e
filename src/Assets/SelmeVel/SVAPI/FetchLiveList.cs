using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ライブボード情報取得
    /// </summary>
    public class FetchLiveList : EmptyRule<FetchLiveListResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/live/fetchLiveList"; } }
    }
}
