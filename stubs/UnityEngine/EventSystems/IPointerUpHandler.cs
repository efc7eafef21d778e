// Stands in for Unity's UnityEngine.EventSystems.IPointerUpHandler: receives OnPointerUp from the event system
// (here: from the host's pointer commands).
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
