// Stands in for Unity's UnityEngine.UI.Button: a pointer click on it raises onClick when it is active and
// interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick
        {
            get { return this.m_OnClick; }
            set { this.m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!this.IsActive() || !this.IsInteractable())
            {
                return;
            }
            this.m_OnClick.Invoke();
        }
    }
}
