// Stands in for Jigbox.Tween.EasingType: which end of the motion curve is eased.
namespace Jigbox.Tween
{
    public enum EasingType
    {
        EaseIn,
        EaseOut,
        EaseInOut,
    }
}
