// Stands in for Jigbox.Components.ToggleSwitch: an on/off switch, a BasicToggle.
namespace Jigbox.Components
{
    public class ToggleSwitch : BasicToggle
    {
    }
}
