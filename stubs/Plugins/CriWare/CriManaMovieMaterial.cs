// Stands in for CRI Sofdec2's CriManaMovieMaterial component: owns the movie player of a movie view.
public class CriManaMovieMaterial : UnityEngine.MonoBehaviour
{
    public enum RenderMode
    {
        Always = 0,
        OnVisibility = 1,
        Never = 2
    }

    public RenderMode renderMode;

    private CriMana.Player moviePlayer;

    public CriMana.Player player
    {
        get
        {
            if (this.moviePlayer == null)
            {
                this.moviePlayer = new CriMana.Player();
            }
            return this.moviePlayer;
        }
    }

    public void Play()
    {
        this.player.Start();
    }

    public void Stop()
    {
        this.player.Stop();
    }

    public void Pause(bool sw)
    {
        this.player.Pause(sw);
    }
}
