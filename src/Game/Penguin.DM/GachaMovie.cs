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
            Sound = gachaMovie.SoundCue;
        }

        public string MoviePath { get; private set; }
        public bool Loop { get; private set; }
        public string Sound { get; private set; }
    }
}
