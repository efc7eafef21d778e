// Stands in for Jigbox.Components.GameObjectToggle: a toggle (BasicToggle) used as an on/off switch of objects.
namespace Jigbox.Components
{
    public class GameObjectToggle : BasicToggle
    {
    }
}
