// Stands in for Unity's UnityEngine.EventSystems.IPointerClickHandler: receives OnPointerClick from the event system
// (here: from the host's pointer commands).
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
