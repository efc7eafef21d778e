// Stands in for Jigbox.Tween.MotionType: the shape of a tween's motion curve.
namespace Jigbox.Tween
{
    public enum MotionType
    {
        Linear,
        Circular,
        Back,
    }
}
