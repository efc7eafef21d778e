// Stands in for CRI Sofdec2's CriMana.MovieInfo: the size of a movie's frame.
namespace CriMana
{
    public class MovieInfo
    {
        internal MovieInfo(uint width, uint height)
        {
            this.width = width;
            this.height = height;
        }

        public uint width;
        public uint height;
    }
}
