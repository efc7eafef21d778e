using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// メインストーリーの既読を送信する。
    /// </summary>
    public class HasReadStoryMain : Rule<StoryReadMainRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/story/hasReadStoryMain"; } }
    }
}
