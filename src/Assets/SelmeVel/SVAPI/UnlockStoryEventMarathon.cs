using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// イベントストーリーを解放する。
    /// </summary>
    public class UnlockStoryEventMarathon : Rule<StoryUnlockEventMarathonRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/story/unlockStoryEventMarathon"; } }
    }
}
