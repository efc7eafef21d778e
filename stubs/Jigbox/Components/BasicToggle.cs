// Stands in for Jigbox.Components.BasicToggle: a button that flips IsOn when tapped (if its validator allows)
// and raises OnValueChangedDelegates with the new value.
using System;
using Jigbox.Delegatable;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jigbox.Components
{
    public class BasicToggle : BasicButton
    {
        [SerializeField]
        private bool isOn;

        private readonly DelegatableList onValueChangedDelegates = new DelegatableList();

        public bool IsOn
        {
            get { return this.isOn; }
            set
            {
                if (this.isOn == value)
                {
                    return;
                }
                this.isOn = value;
                this.onValueChangedDelegates.Execute(value);
            }
        }

        public DelegatableList OnValueChangedDelegates
        {
            get { return this.onValueChangedDelegates; }
        }

        public Func<bool, bool> ValueChangeValidator { get; set; }

        public void AddEvent(Action<bool> callback)
        {
            this.onValueChangedDelegates.Add(callback);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (this.Clickable && this.isActiveAndEnabled)
            {
                this.Flip();
            }
            base.OnPointerClick(eventData);
        }

        private void Flip()
        {
            bool next = !this.isOn;
            if (this.ValueChangeValidator != null && !this.ValueChangeValidator(next))
            {
                return;
            }
            this.IsOn = next;
        }
    }
}
