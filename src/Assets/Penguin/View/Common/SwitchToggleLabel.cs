/*
 * Keeps a label's text in step with the ToggleSwitch on the same object by copying the on or off
 * text into it.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.Extends;
using UnityEngine;

namespace Penguin.View.Common
{
    /// <summary>
    /// Toggleのラベルにテキストを設定する.
    /// </summary>
    [RequireComponent(typeof(ToggleSwitch))]
    public class SwitchToggleLabel : ViewBase
    {
        [SerializeField]
        private LocalizedText onText;

        [SerializeField]
        private LocalizedText offText;

        [SerializeField]
        private LocalizedText toggleText;

        protected override void OnStart()
        {
            // If any of the three texts is unassigned, no handler is added and the label never
            // changes.
            if (this.toggleText == null || this.onText == null || this.offText == null)
            {
                return;
            }

            var menuToggle = this.GetComponent<ToggleSwitch>();
            menuToggle.AddEvent((bool isOn) =>
            {
                this.toggleText.text = isOn ? this.onText.text : this.offText.text;
            });
            // Applied once now so the label matches the starting state before the toggle is ever
            // switched.
            this.toggleText.text = menuToggle.IsOn ? this.onText.text : this.offText.text;
        }
    }
}
