using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// イベントストーリーの既読を送信する。
    /// </summary>
    public class HasReadStoryEventMarathon : Rule<StoryReadEventMarathonRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/story/hasReadStoryEventMarathon"; } }
    }
}
