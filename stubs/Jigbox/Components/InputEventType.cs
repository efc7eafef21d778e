// Stands in for Jigbox.Components.InputEventType: the input events a button raises.
namespace Jigbox.Components
{
    public enum InputEventType
    {
        OnPress,
        OnRelease,
        OnClick,
        OnLongPress,
        OnKeyRepeat,
    }
}
