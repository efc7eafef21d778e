// Stands in for Unity's UnityEngine.EventSystems.IPointerDownHandler: receives OnPointerDown from the event system
// (here: from the host's pointer commands).
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
