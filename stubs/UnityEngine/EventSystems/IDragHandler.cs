// Stands in for Unity's UnityEngine.EventSystems.IDragHandler: receives OnDrag from the event system
// (here: from the host's pointer commands).
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
