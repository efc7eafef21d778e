// Stands in for Jigbox.Gesture.SwipeGestureUmpire: judges a drag over its object as a swipe left or right
// (a horizontal move of at least MinDistance) and raises the events added for that direction, while IsEnable.
using System.Collections.Generic;
using Jigbox.Delegatable;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jigbox.Gesture
{
    public class SwipeGestureUmpire : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        private const float MinDistance = 50f;

        private readonly Dictionary<SwipeGestureType, DelegatableList> events = new Dictionary<SwipeGestureType, DelegatableList>();
        private Vector2 beginPosition;

        public bool IsEnable { get; set; } = true;

        public void AddEvent(SwipeGestureType type, DelegatableObject.Callback callback)
        {
            DelegatableList list;
            if (!this.events.TryGetValue(type, out list))
            {
                list = new DelegatableList();
                this.events[type] = list;
            }
            list.Add(callback);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            this.beginPosition = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            float dx = eventData.position.x - this.beginPosition.x;
            if (!this.IsEnable || Mathf.Abs(dx) < MinDistance)
            {
                return;
            }
            DelegatableList list;
            if (this.events.TryGetValue(dx < 0f ? SwipeGestureType.SwipeLeft : SwipeGestureType.SwipeRight, out list))
            {
                list.Execute();
            }
        }
    }
}
