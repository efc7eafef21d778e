// Stands in for Jigbox.Components.ButtonTransitionBase: the press/release look of a button, told by the button; a
// disabled (or destroyed) button's transition is stopped, so that no tween works on it after.
using UnityEngine;

namespace Jigbox.Components
{
    public class ButtonTransitionBase : MonoBehaviour
    {
        public virtual void NoticeAutoUnlock()
        {
        }

        internal void NoticeSelect()
        {
            this.OnSelect();
        }

        internal void NoticeDeselect()
        {
            this.OnDeselect();
        }

        protected virtual void OnDisable()
        {
            this.StopTransition();
        }

        protected virtual void OnSelect()
        {
        }

        protected virtual void OnDeselect()
        {
        }

        protected virtual void StopTransition()
        {
        }
    }
}
