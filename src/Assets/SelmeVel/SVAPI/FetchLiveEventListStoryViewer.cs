using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// StoryViewer用のイベント一覧を取得する。(デバッグ)
    /// </summary>
    public class FetchLiveEventListStoryViewer : EmptyRule<FetchLiveEventListResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/debug/fetchLiveEventListStoryViewer"; } }
    }
}
