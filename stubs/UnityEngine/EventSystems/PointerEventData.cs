// Stands in for Unity's UnityEngine.EventSystems.PointerEventData: a pointer (touch) event.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            this.clickCount = 1;
        }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public int clickCount { get; set; }

        public Camera enterEventCamera { get; set; }
    }
}
