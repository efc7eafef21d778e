// Stands in for CRI Sofdec2's CriManaMovieControllerForUI: a movie shown on a uGUI graphic.
public class CriManaMovieControllerForUI : CriManaMovieMaterial
{
}
