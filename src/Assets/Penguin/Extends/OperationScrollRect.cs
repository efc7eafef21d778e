/*
 * A ScrollRect that exposes whether a drag is in progress, setting the flag after the base begins
 * a drag and clearing it after the base ends one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Penguin.Extends {
    public class OperationScrollRect : ScrollRect {
        public bool IsDrag { get; private set; }


        public override void OnBeginDrag(PointerEventData eventData) {
            base.OnBeginDrag (eventData);
            IsDrag = true;
        }

        public override void OnEndDrag(PointerEventData eventData) {
            base.OnEndDrag (eventData);
            IsDrag = false;
        }
    }
}
