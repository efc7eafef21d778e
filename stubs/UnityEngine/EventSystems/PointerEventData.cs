// Stands in for Unity's UnityEngine.EventSystems.PointerEventData: a pointer (touch) event.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            this.clickCount = 1;
        }

        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public int pointerId { get; set; }

        public int clickCount { get; set; }

        public float clickTime { get; set; }

        public bool dragging { get; set; }

        public bool eligibleForClick { get; set; } = true;

        public InputButton button { get; set; }

        public GameObject pointerPress { get; set; }

        public GameObject pointerEnter { get; set; }

        public GameObject pointerDrag { get; set; }

        public Camera pressEventCamera { get; set; }

        public Camera enterEventCamera { get; set; }
    }
}
