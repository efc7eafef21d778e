// Stands in for Unity's UnityEngine.UI.Toggle: a check box; a click flips isOn and raises onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField]
        private bool m_IsOn;
        [SerializeField]
        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged
        {
            get { return this.m_OnValueChanged; }
            set { this.m_OnValueChanged = value; }
        }

        public Graphic graphic { get; set; }

        public bool isOn
        {
            get { return this.m_IsOn; }
            set
            {
                if (this.m_IsOn == value)
                {
                    return;
                }
                this.m_IsOn = value;
                if (this.graphic != null)
                {
                    this.graphic.enabled = value;
                }
                this.m_OnValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!this.IsActive() || !this.IsInteractable())
            {
                return;
            }
            this.isOn = !this.isOn;
        }
    }
}
