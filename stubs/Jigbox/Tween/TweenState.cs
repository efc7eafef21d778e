// Stands in for Jigbox.Tween.TweenState: where a tween is in its life.
namespace Jigbox.Tween
{
    public enum TweenState
    {
        Idle,
        Working,
        Done,
        Killed,
    }
}
