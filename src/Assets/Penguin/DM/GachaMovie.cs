namespace Penguin.DM
{
    /// <summary>
    /// ガシャトップの動画
    /// </summary>
    public class GachaMovie
    {
        public GachaMovie(SelmeVel.Structure.GachaMovie gachaMovie)
        {
            MoviePath = gachaMovie.MovieAssetPath;
            Loop = gachaMovie.IsLoop;
            Sound = SoundCueInfo.SelmeVelCreate(gachaMovie.SoundCue);
        }

        public string MoviePath { get; private set; }
        public bool Loop { get; private set; }
        public SoundCueInfo Sound { get; private set; }
    }
}
