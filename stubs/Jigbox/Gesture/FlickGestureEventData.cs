// Stands in for Jigbox.Gesture.FlickGestureEventData: where a flick began and where it is.
using UnityEngine;

namespace Jigbox.Gesture
{
    public class FlickGestureEventData
    {
        public FlickGestureEventData(Vector2 beginPosition, Vector2 position)
        {
            this.BeginPosition = beginPosition;
            this.Position = position;
        }

        public Vector2 BeginPosition { get; private set; }

        public Vector2 Position { get; private set; }
    }
}
