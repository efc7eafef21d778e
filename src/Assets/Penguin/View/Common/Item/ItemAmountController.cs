/*
 * Shows a temporary overlay that lifts a list cell's content into its own node, dims the rest
 * behind a gray cover, and lets the player step an amount between zero and a maximum with minus
 * and plus buttons. Show moves the cell's first child into contentNode, fades the cover in, and
 * reveals the buttons only when that fade completes. Hide fades the cover out and then returns the
 * child to the cell and deactivates the object. Each amount change goes to the callback given to
 * Show and restarts a four-second idle timer, which OnUpdate counts down to hide the overlay on
 * its own. An optional external condition can disable either button.
 */
namespace Penguin.View.Common.Item
{
    using Jigbox.Components;
    using Jigbox.Delegatable;
    using Jigbox.Tween;
    using Penguin;
    using Penguin.DM;
    using Penguin.DM.Dbapi;
    using Penguin.Extends;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class ItemAmountController : ViewBase
    {
        [SerializeField]
        private SimpleButton backgroundButton;
        [SerializeField]
        private Image grayCover;
        [SerializeField]
        private SimpleButton minusButton;
        [SerializeField]
        private SimpleButton plusButton;
        [SerializeField]
        private Transform container;
        [SerializeField]
        private Transform contentNode;
        /// <summary>
        /// Held within 0..maxAmount by the minus and plus handlers.
        /// </summary>
        private int currentAmount;
        private int maxAmount;
        private Action<int> onChangeAmount;
        /// <summary>
        /// Seconds left before the overlay hides itself; a countdown runs only while this is
        /// positive.
        /// </summary>
        private float hideTimer;
        private static readonly float HideTime = 4f;
        private static readonly float GrayOutAlpha = 0.7f;
        private static readonly float GrayOutTime = 0.1f;
        /// <summary>
        /// Cell whose content is borrowed; non-null means showing, and Hide uses it to know where
        /// the content goes back.
        /// </summary>
        private GameObject cell;
        /// <summary>
        /// Stays null when no parent canvas is found.
        /// </summary>
        private Camera uiCamera;
        private TweenSingle tween;

        /// <summary>
        /// Returning false for a ButtonType disables that button; when null, both buttons depend
        /// only on the amount limits.
        /// </summary>
        public Func<ButtonType, bool> ButtonClickableExternalCondition { get; set; }

        public bool IsShowing => 
            (this.cell != null);

        public void Hide()
        {
            // The buttons are hidden as soon as the fade starts, so no amount can change while the
            // content is being returned.
            this.FadeCover(false, delegate {
                this.SetButtonClickable(this.backgroundButton, false);
                this.minusButton.gameObject.SetActive(false);
                this.plusButton.gameObject.SetActive(false);
            }, delegate {
                if (this.cell != null)
                {
                    // Only the first child is returned, matching Show, which moves only the first
                    // child.
                    Transform child = this.contentNode.GetChild(0);
                    if (child == null)
                    {
                        PeLogger.Error("No child found in contentNode to restore", new object[0]);
                        this.cell = null;
                        return;
                    }
                    else
                    {
                        // With worldPositionStays false the local transform carries over, so the
                        // position is reset to sit at the cell's origin.
                        child.SetParent(this.cell.transform, false);
                        child.localPosition = Vector3.zero;
                        this.cell = null;
                    }
                }
                base.gameObject.SetActive(false);
            });
        }

        public void Initialize(Func<ButtonType, bool> externalCondition)
        {
            base.gameObject.SetActive(false);
            this.ButtonClickableExternalCondition = externalCondition;
        }

        private void OnClickBackground()
        {
            this.Hide();
        }

        private void OnClickMinus()
        {
            // The decrement writes the field first and the clamp then overrides it: at 0 it
            // becomes -1, and Max puts it back to 0.
            this.currentAmount = Mathf.Max(0, --this.currentAmount);
            this.UpdateButton();
            this.UpdateAmount();
        }

        private void OnClickPlus()
        {
            // Same clamp at the top: with max 5 and current 5, the increment gives 6 and Min puts
            // it back to 5.
            this.currentAmount = Mathf.Min(this.maxAmount, ++this.currentAmount);
            this.UpdateButton();
            this.UpdateAmount();
        }

        protected override void OnAwake()
        {
            this.backgroundButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnClickBackground));
            this.minusButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnClickMinus));
            this.minusButton.AddEvent(InputEventType.OnKeyRepeat, new DelegatableObject.Callback(this.OnRepeatClickMinus));
            this.plusButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnClickPlus));
            this.plusButton.AddEvent(InputEventType.OnKeyRepeat, new DelegatableObject.Callback(this.OnRepeatClickPlus));
            // Only the alpha of the cover is tweened; its RGB is kept.
            this.tween = new TweenSingle(delegate (ITween<float> t) {
                Color color = this.grayCover.color;
                color.a = t.Value;
                this.grayCover.color = color;
            });
            Canvas parentCanvas = ViewUtility.GetParentCanvas(base.transform);
            if (parentCanvas != null)
            {
                this.uiCamera = parentCanvas.worldCamera;
            }
            // Stretches this view over its whole parent.
            RectTransform component = base.GetComponent<RectTransform>();
            component.anchorMin = Vector2.zero;
            component.anchorMax = Vector2.one;
            component.pivot = new Vector2(0.5f, 0.5f);
            component.sizeDelta = Vector2.zero;
        }

        private void OnRepeatClickMinus()
        {
            // The repeat path plays the change-amount cue before each step.
            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.PowerUpChangeAmount), null);
            this.OnClickMinus();
        }

        private void OnRepeatClickPlus()
        {
            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.PowerUpChangeAmount), null);
            this.OnClickPlus();
        }

        protected override void OnUpdate()
        {
            if (this.hideTimer > 0f)
            {
                this.hideTimer -= Time.deltaTime;
                // Because the timer then stays at or below zero until something resets it, the
                // auto-hide fires once.
                if (this.hideTimer <= 0f)
                {
                    this.OnClickBackground();
                }
            }
        }

        public void Show(RectTransform listRect, GameObject cell, int current, int max, Action<int> onChangeAmount)
        {
            this.cell = cell;
            this.currentAmount = current;
            this.maxAmount = max;
            this.onChangeAmount = onChangeAmount;
            this.hideTimer = HideTime;
            // Opening also adds one when there is room and plus is allowed: with current 2 and max
            // 5, the overlay opens at 3 and the callback reports 3.
            if ((this.currentAmount < this.maxAmount) && ((this.ButtonClickableExternalCondition == null) || this.ButtonClickableExternalCondition(ButtonType.Plus)))
            {
                SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect), null);
                this.OnClickPlus();
            }
            // Places the content at the same world spot the cell occupies.
            this.container.position = cell.transform.position;
            // The content is lifted and the cover shown only when the cell has at least one child.
            if (cell.transform.childCount != 0)
            {
                Transform cellContent = cell.transform.GetChild(0);
                if (cellContent == null)
                {
                    PeLogger.Error("No child found in cell to use in ItemAmountController", new object[0]);
                }
                else
                {
                    cellContent.SetParent(this.contentNode, false);
                    cellContent.localPosition = Vector3.zero;
                    // Sizes the background button to cover the list area, using the UI camera.
                    ViewUtility.OverlayRectTransform(this.uiCamera, listRect.GetComponent<RectTransform>(), this.backgroundButton.transform as RectTransform);
                    this.FadeCover(true, delegate {
                        this.SetButtonClickable(this.backgroundButton, false);
                        this.minusButton.gameObject.SetActive(false);
                        this.plusButton.gameObject.SetActive(false);
                        // The object is activated when the fade starts so the cover is visible
                        // during it.
                        base.gameObject.SetActive(true);
                    }, delegate {
                        this.SetButtonClickable(this.backgroundButton, true);
                        this.minusButton.gameObject.SetActive(true);
                        this.plusButton.gameObject.SetActive(true);
                        // The buttons appear only after the fade-in completes, and then take their
                        // clickability from the current amount.
                        this.UpdateButton();
                    });
                }
            }
        }

        private void SetButtonClickable(SimpleButton button, bool clickable)
        {
            button.Clickable = clickable;
            // The raycast target stays on even when the button is not clickable, so the button
            // still catches pointer hits.
            button.RaycastArea.raycastTarget = true;
        }

        private void UpdateAmount()
        {
            this.onChangeAmount.NullSafeInvoke<int>(this.currentAmount);
            // Any change of amount restarts the idle timer, so the overlay stays open while in
            // use.
            this.hideTimer = HideTime;
        }

        public void UpdateButton()
        {
            // Minus needs an amount above zero and plus needs one below max; each also needs the
            // external condition to allow it.
            bool flag = this.currentAmount > 0;
            bool flag2 = true;
            if (this.ButtonClickableExternalCondition != null)
            {
                flag2 = this.ButtonClickableExternalCondition(ButtonType.Minus);
            }
            this.SetButtonClickable(this.minusButton, flag && flag2);
            flag = this.currentAmount < this.maxAmount;
            flag2 = true;
            if (this.ButtonClickableExternalCondition != null)
            {
                flag2 = this.ButtonClickableExternalCondition(ButtonType.Plus);
            }
            this.SetButtonClickable(this.plusButton, flag && flag2);
        }

        private void FadeCover(bool fadeIn, Action onStart, Action onComplete)
        {
            // Stops any running fade first; the new fade starts from its fixed begin value (0 in,
            // 0.7 out over 0.1 s), not from the current alpha.
            this.tween.Kill();
            this.tween.Begin = fadeIn ? 0f : GrayOutAlpha;
            this.tween.Final = fadeIn ? GrayOutAlpha : 0f;
            this.tween.Duration = GrayOutTime;
            this.tween.OnStart(delegate (ITween<float> t) {
                // Each handler removes itself when it first runs, so later FadeCover calls don't
                // stack callbacks from earlier fades.
                this.tween.RemoveAllOnStart();
                onStart.NullSafeInvoke();
            });
            this.tween.OnComplete(delegate (ITween<float> t) {
                this.tween.RemoveAllOnComplete();
                onComplete.NullSafeInvoke();
            });
            this.tween.Start();
        }

        /// <summary>
        /// The button that ButtonClickableExternalCondition is asked about.
        /// </summary>
        public enum ButtonType
        {
            Plus,
            Minus
        }
    }
}
