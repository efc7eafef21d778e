// Stands in for Unity's UnityEngine.EventSystems.IInitializePotentialDragHandler: receives OnInitializePotentialDrag from the event system
// (here: from the host's pointer commands).
namespace UnityEngine.EventSystems
{
    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }
}
