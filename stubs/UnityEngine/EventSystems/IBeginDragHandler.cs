// Stands in for Unity's UnityEngine.EventSystems.IBeginDragHandler: receives OnBeginDrag from the event system
// (here: from the host's pointer commands).
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
