/*
 * Wraps the SimpleButton on the same GameObject as a pause button that starts unclickable and
 * forwards clicks to OnClickAction through NullSafeInvoke.
 */
using System;
using UnityEngine;

using Jigbox.Components;

using Penguin.Extends;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// ポーズボタンコンポーネント。
    /// </summary>
    public class PauseButton : MonoBehaviour
    {
        private SimpleButton button;

        public System.Action OnClickAction { get; set; }

        /// <summary>
        /// Reads and writes the button's Clickable flag directly, so it works only after Awake has
        /// fetched the button.
        /// </summary>
        public bool IsEnabled
        {
            get { return this.button.Clickable; }
            set { this.button.Clickable = value; }
        }

        private void Awake()
        {
            this.button = this.GetComponent<SimpleButton>();

            // Starts disabled; IsEnabled must be set to true before clicks reach OnClickAction.
            this.button.Clickable = false;
            this.button.AddEvent(InputEventType.OnClick, this.OnClick);
        }

        private void OnClick()
        {
            OnClickAction.NullSafeInvoke();
        }
    }
}
