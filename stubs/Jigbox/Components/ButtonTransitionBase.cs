// Stands in for Jigbox.Components.ButtonTransitionBase: the press/release look of a button, told by the button; a
// button destroyed by its own click (a list rebuilt) stops its look with it.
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

        protected virtual void OnSelect()
        {
        }

        protected virtual void OnDeselect()
        {
        }

        protected virtual void StopTransition()
        {
        }

        private void OnDestroy()
        {
            this.StopTransition();
        }
    }
}
