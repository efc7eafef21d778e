using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// チュートリアルのライブを開始する。
    /// </summary>
    public class TutorialStartLive : EmptyRule<TutorialStartLiveResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/tutorial/startLive"; } }
    }
}
