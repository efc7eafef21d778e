/*
 * Relays button clicks, as the cell's current index, to a callback.
 */
using Jigbox;
using Jigbox.Components;
using Jigbox.Delegatable;
using System;
using Penguin.View;
using UnityEngine;
using UnityEngine.UI;
using Penguin.Extends;

namespace Penguin.Sundbox.Loader
{
    public class AccordionItem : MonoBehaviour
    {
        [SerializeField]
        private SimpleButton button;

        private int index;
        private Action<int> action;

        private void Awake()
        {
            // The handler is registered once in Awake but reads the fields at click time, so later
            // UpdateItem calls on a reused cell change what it reports.
            this.button.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
            {
                action.NullSafeInvoke(this.index);
            });
        }

        public void UpdateItem(int index, Action<int> action)
        {
            this.index = index;
            this.action = action;
        }
    }
}
