// Stands in for Jigbox.Gesture.SwipeGestureType: the directions of a swipe.
namespace Jigbox.Gesture
{
    public enum SwipeGestureType
    {
        SwipeLeft,
        SwipeRight,
    }
}
