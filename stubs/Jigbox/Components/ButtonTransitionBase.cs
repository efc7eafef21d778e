// Stands in for Jigbox.Components.ButtonTransitionBase: the press/release look of a button, told by the button; a
// button put away (disabled, destroyed) stops its transition where it would end.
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

        protected virtual void OnDisable()
        {
            this.StopTransition();
        }
    }
}
