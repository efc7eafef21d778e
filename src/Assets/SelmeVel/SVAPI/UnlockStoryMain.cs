using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// メインストーリーを解放する。
    /// </summary>
    public class UnlockStoryMain : Rule<StoryUnlockMainRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/story/unlockStoryMain"; } }
    }
}
