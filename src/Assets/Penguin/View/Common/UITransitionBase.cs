/*
 * Plays fade-in and fade-out Animator states after a configurable delay. Each fade first jumps the
 * chosen state to its start and freezes the Animator at speed zero. It then waits one frame plus
 * the delay through the Jackpot scheduler, and DelayStartCallback restarts the state at speed one
 * and records its name. OnAwake caches the Animator, adds a missing UITransitionValue, and parks
 * the object on the fade-in state. IsDone and IsFadeInAnimation let callers poll progress.
 */
using UnityEngine;

namespace Penguin.View.Common
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(CanvasGroup))]
    [RequireComponent(typeof(UITransitionValue))]
    public abstract class UITransitionBase : ViewBase
    {
        protected Animator animator;

        [SerializeField] protected float fadeInDelayTime;
        [SerializeField] protected float fadeOutDelayTime;

        [SerializeField] protected bool useFadeIn = true;
        [SerializeField] protected bool useFadeOut = true;

        private static readonly string FadeInAnimation = "FadeInAnimation";
        private static readonly string FadeOutAnimation = "FadeOutAnimation";
        private string currentAnimationStateName = string.Empty;

        public bool IsDone
        {
            // True when the object is inactive, or when layer 0 has played its current state at
            // least once through, meaning a normalized time of 1 or more.
            get { return !gameObject.activeSelf || !gameObject.activeInHierarchy || animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1; }
        }

        public bool IsFadeInAnimation
        {
            // Reflects the last state started by DelayStartCallback rather than one only queued by
            // FadeIn, so it does not change during the delay.
            get { return currentAnimationStateName.Equals(FadeInAnimation); }
        }

        public void FadeIn()
        {
            if (useFadeIn && animator != null && gameObject.activeSelf)
            {
                animator.Play(FadeInAnimation, 0, 0);
                // Speed zero holds the first frame during the wait, so the view shows the fade's
                // start pose.
                animator.speed = 0f;

                Jackpot.Scheduler.DelayFrame(() =>
                {
                    var startTime = Time.time;
                    // The time by which the callback overshoots the delay is passed as the start
                    // offset. With a 0.5 s delay and a callback running 0.52 s after startTime,
                    // the offset is 0.02.
                    Jackpot.Scheduler.DelaySeconds(fadeInDelayTime, () => { DelayStartCallback(FadeInAnimation, Time.time - startTime - fadeInDelayTime); });
                });
            }
        }

        public void FadeOut()
        {
            if (useFadeOut && animator != null && gameObject.activeSelf)
            {
                animator.Play(FadeOutAnimation, 0, 0);
                animator.speed = 0f;

                Jackpot.Scheduler.DelayFrame(() =>
                {
                    var startTime = Time.time;
                    Jackpot.Scheduler.DelaySeconds(fadeOutDelayTime, () => { DelayStartCallback(FadeOutAnimation, Time.time - startTime - fadeOutDelayTime); });
                });
            }
        }

        protected override void OnAwake()
        {
            animator = GetComponent<Animator>();

            var uiTransition = GetComponent<UITransitionValue>();
            if (uiTransition == null)
            {
                PeLogger.Error("UITransitionValueがデフォルトでアタッチされていません。負荷軽減の為にシーンに追加してください。");
                gameObject.AddComponent<UITransitionValue>();
                // Rebind makes the Animator bind to the newly added component.
                animator.Rebind();
            }

            if (useFadeIn && animator != null && gameObject.activeSelf)
            {
                animator.Play(FadeInAnimation);
                animator.speed = 0f;
            }
        }

        private void DelayStartCallback(string name, float offsetTime)
        {
            if (animator != null)
            {
                animator.Play(name, 0, offsetTime);
                animator.speed = 1f;
                currentAnimationStateName = name;
            }
        }
    }
}
