// Stands in for Unity's UnityEngine.EventSystems.IEventSystemHandler: the base of the event handler interfaces.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
