using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// SoundMan用のライブを開始する。(デバッグ)
    /// </summary>
    public class StartSoundMan : Rule<SoundManLiveRequest, SoundManLiveResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/debug/startSoundMan"; } }
    }
}
