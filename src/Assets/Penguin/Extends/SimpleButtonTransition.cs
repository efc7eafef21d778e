/*
 * Animates a button's press feedback by tweening its transform's scale: selecting shrinks it
 * slightly, while deselecting or an auto-unlock notice restores it to full size, each over 0.12
 * seconds. The isPressTransition flag keeps press and release alternating, so a repeated select,
 * or a release with no press before it, does nothing. When transitions are disabled, both
 * directions are skipped.
 */
using Jigbox.Components;
using Jigbox.Tween;
using UnityEngine;

namespace Penguin.Extends
{
    public sealed class SimpleButtonTransition : ButtonTransitionBase
    {
        [SerializeField] private bool isTransitionEnabled = true;
        private bool isPressTransition;
        private readonly TweenVector3 scaleTween = new TweenVector3();

        public SimpleButtonTransition() {}

        public bool IsTransitionEnabled
        {
            get
            {
                return this.isTransitionEnabled;
            }

            set
            {
                // Changing the flag first completes any running tween, so the scale is not left
                // mid-animation.
                if (this.isTransitionEnabled != value)
                {
                    this.StopTransition();
                    this.isTransitionEnabled = value;
                }
            }
        }

        // 自動解除通知
        public override void NoticeAutoUnlock()
        {
            ReleaseTransition();
        }

        protected override void OnSelect()
        {
            PressTransition();
        }

        protected override void OnDeselect()
        {
            ReleaseTransition();
        }

        protected override void StopTransition()
        {
            this.scaleTween.Complete();
        }

        private void PressTransition()
        {
            if (this.IsTransitionEnabled == false)
            {
                return;
            }

            if (this.isPressTransition)
            {
                return;
            }

            this.isPressTransition = true;

            // Killing the current tween and starting from the current scale lets a press interrupt
            // a release part-way without a jump.
            scaleTween.Kill();
            var size = ((RectTransform)transform).rect.width;
            // Shrinks by 5 units of width: a width of 100 gives rate 0.95, so the scale goes to
            // 0.95 on all axes.
            var rate = (size - 5f) / size;
            this.scaleTween.Begin = this.transform.localScale;
            this.scaleTween.Final = Vector3.one * rate;
            this.scaleTween.Duration = 0.12f;
            this.scaleTween.OnUpdate(tween => transform.localScale = tween.Value);
            this.scaleTween.Start();
        }

        private void ReleaseTransition()
        {
            if (this.IsTransitionEnabled == false)
            {
                return;
            }

            if (this.isPressTransition == false)
            {
                return;
            }

            this.isPressTransition = false;

            scaleTween.Kill();
            this.scaleTween.Begin = this.transform.localScale;
            // Returns to unit scale rather than to the scale held before the press.
            this.scaleTween.Final = Vector3.one;
            this.scaleTween.Duration = 0.12f;
            this.scaleTween.OnUpdate(tween => transform.localScale = tween.Value);
            this.scaleTween.Start();
        }
    }
}
