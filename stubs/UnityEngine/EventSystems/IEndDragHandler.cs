// Stands in for Unity's UnityEngine.EventSystems.IEndDragHandler: receives OnEndDrag from the event system
// (here: from the host's pointer commands).
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
