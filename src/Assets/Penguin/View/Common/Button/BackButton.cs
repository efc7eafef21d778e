/*
 * Forwards clicks on a serialized button to an action supplied through SetClickEvent.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.Extends;
using System;
using UnityEngine;

namespace Penguin.View.Common.Button
{
    /// <summary>
    /// バックボタン.
    /// </summary>
    public class BackButton : ViewBase
    {
        [SerializeField]
        private SimpleButton backButton;

        // クリックイベント.
        private Action onClick;

        /// <summary>
        /// クリックイベント追加用.
        /// </summary>
        public void SetClickEvent(Action onClickEvent)
        {
            this.onClick = onClickEvent;
        }

        /// <summary>
        /// 準備.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            // The handler is hooked once at awake and reads onClick only when clicked, so
            // SetClickEvent may be called before or after awake, and a later call replaces the
            // action.
            backButton.AddEvent(InputEventType.OnClick, () => onClick.NullSafeInvoke());
        }
    }
}
