// Stands in for Jigbox.Components.GameObjectToggle: a toggle (its on/off looks are child objects) that flips IsOn
// when tapped, as BasicToggle does; src/ uses only IsOn, OnValueChangedDelegates and ValueChangeValidator.
namespace Jigbox.Components
{
    public class GameObjectToggle : BasicToggle
    {
    }
}
