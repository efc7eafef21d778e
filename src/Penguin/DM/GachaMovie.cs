namespace Penguin.DM
{
    /// <summary>
    /// ガシャトップで流す動画
    /// </summary>
    public class GachaMovie
    {
        public GachaMovie(SelmeVel.Structure.GachaMovie movie)
        {
            MoviePath = movie.MovieAssetPath;
            Loop = movie.IsLoop;
            Sound = SoundCueInfo.SelmeVelCreate(movie.SoundCue);
        }

        public string MoviePath { get; private set; }
        public bool Loop { get; private set; }
        public SoundCueInfo Sound { get; private set; }
    }
}
