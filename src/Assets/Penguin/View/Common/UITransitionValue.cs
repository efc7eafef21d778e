/*
 * Each frame, sets the local position to the one captured in Start plus AnimationPosition, so the
 * object can be moved relative to where it was placed.
 */
using UnityEngine;

namespace Penguin.View.Common
{
    public class UITransitionValue : ViewBase
    {
        public Vector3 AnimationPosition;
        private Vector3 defaultPosition;

        protected override void OnStart()
        {
            defaultPosition = transform.localPosition;
        }

        protected override void OnUpdate()
        {
            transform.localPosition = defaultPosition + AnimationPosition;
        }
    }
}
