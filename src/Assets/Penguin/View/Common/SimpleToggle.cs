/*
 * A two-state button view in which isOn holds the state and its bound handler shows onObject or
 * offObject to match. Clicks flip the state only while IsAutoUpdate is true. Otherwise the owner
 * sets IsOn.Value itself.
 */
using Jackpot;
using Jigbox.Components;
using UnityEngine;
using Penguin.Extends;

namespace Penguin.View.Common
{
    /// <summary>
    /// 単純トグル.
    /// </summary>
    [RequireComponent(typeof(SimpleButton))]
    public class SimpleToggle : ViewBase
    {
        [SerializeField]
        private GameObject onObject;

        [SerializeField]
        private GameObject offObject;

        [SerializeField]
        private bool isAutoUpdate = true;

        private BindableObject<bool> isOn = new BindableObject<bool>();

        public bool IsAutoUpdate
        {
            get { return this.isAutoUpdate; }
            set { this.isAutoUpdate = value; }
        }

        public BindableObject<bool> IsOn
        {
            get
            {
                return this.isOn;
            }
        }

        private void Start()
        {
            this.GetComponent<ButtonBase>().AddEvent(InputEventType.OnClick, this.OnClick);
            // The visuals follow changes of the bound value, so setting IsOn.Value from outside
            // updates them the same way a click does.
            this.isOn.Bind((object obj, PropertyChangedEventArgs<bool> e) =>
            {
                this.onObject.SetActive(e.NewValue);
                this.offObject.SetActive(!e.NewValue);
            });
        }

        private void OnClick()
        {
            if (!this.IsAutoUpdate)
            {
                return;
            }
            this.IsOn.Value = !this.IsOn.Value;
        }
    }
}
