using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// サイドストーリーの既読を送信する。
    /// </summary>
    public class HasReadStorySide : Rule<StoryReadSideRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/story/hasReadStorySide"; } }
    }
}
