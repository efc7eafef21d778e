/*
 * An execute button with an optional cancel button, each running the action given to Setup. Setup
 * sets the execute caption and font size and shows the cancel button only when a cancel action is
 * given, and Clickable then enables or disables both buttons together.
 */
using System;
using Penguin.Extends;
using UnityEngine;

namespace Penguin.View.Common.CardList
{
    public class CardListExecuteButton : ViewBase
    {
        [SerializeField] private SimpleButton executeButton;
        [SerializeField] private SimpleButton cancelButton;
        [SerializeField] private LocalizedText executeText;
        
        private Action executeAction;
        private Action cancelAction;

        public bool Clickable
        {
            // Reports the execute button's state alone; the setter writes the same value to both
            // buttons.
            get => executeButton.Clickable;
            set => executeButton.Clickable = cancelButton.Clickable = value;
        }

        /// <summary>
        /// executeFontSize is applied to the separate executeText label; it defaults to 24 when not
        /// given.
        /// </summary>
        public void Setup(Action executeAction, string executeText, Action cancelAction = null, int executeFontSize = 24)
        {
            this.executeAction = executeAction;
            executeButton.SetText(executeText);
            this.executeText.text = executeText;
            this.executeText.fontSize = executeFontSize;
            this.cancelAction = cancelAction;

            cancelButton.gameObject.SetActive(cancelAction != null);
            cancelButton.Clickable = !Clickable;
            // After this line the cancel button's clickability matches the execute button's
            // current state.
            cancelButton.Clickable = Clickable;
        }

        protected override void OnAwake()
        {
            executeButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickExecute);
            cancelButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickCancel);
            // Only the execute button gets the gray disabled color; the cancel button keeps its
            // own setting.
            executeButton.DisableColor = UIColorTypeExt.GetColor(UIColor.ColorType.DisableGray);
        }
        
        private void OnClickExecute()
        {
            executeAction?.Invoke();
        }

        private void OnClickCancel()
        {
            cancelAction?.Invoke();
        }
    }
}
