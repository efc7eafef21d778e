// Stands in for Unity's UnityEngine.EventSystems.BaseEventData: an input event, which a handler may use up.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }

        public bool used { get; private set; }

        public void Use()
        {
            this.used = true;
        }
    }
}
