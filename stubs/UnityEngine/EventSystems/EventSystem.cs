// Stands in for Unity's UnityEngine.EventSystems.EventSystem: the input router (the host sends events directly).
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
    }
}
