/*
 * Shows the max combo figure on the live result screen: it slides the figure in from the right,
 * counts the value up and can play a full combo effect. OnStart records the resting local position
 * and derives the slide-in start 300 units to the right and the slide-out end 1200 units to the
 * right. Both tweens write through UpdatePosition. LoadAssets instantiates the effect prefab
 * hidden under its container. It must complete before PlayFullComboEffect runs for a full combo,
 * since the effect field is otherwise unset.
 */
using Jigbox.Tween;
using Penguin.AsyncRunner;
using Penguin.DM.Dbapi;
using UnityEngine;
using Penguin.DM;
using Penguin.Loader;
using Jackpot;

namespace Penguin.View.LiveResult
{
    public class MaxCombo : ViewBase, IUIAnimation
    {
        /// <summary>
        /// Durations in seconds for the count-up, slide in, slide out and effect hold.
        /// </summary>
        private readonly static float IncrementAnimationDuration = 0.25f;
        private readonly static float SlideInAnimationDuration = 0.25f;
        private readonly static float SlideOutAnimationDuration = 0.5f;
        private readonly static float FullComboEffectDuration = 0.25f;

        [SerializeField]
        private ScoreValue maxCombo;

        [SerializeField]
        private Transform fullComboEffectContainer;
        
        private GameObject fullComboEffect;

        /// <summary>
        /// Set in OnStart. For a resting position of (0, 50, 0), the slide starts at (300, 50, 0)
        /// and leaves towards (1200, 50, 0).
        /// </summary>
        private Vector3 targetPos;
        private Vector3 sourcePos;
        private Vector3 slideOutTargetPos;

        public IAsyncOperation LoadAssets()
        {
            return AssetLoader.LoadAsync<GameObject>(LiveResultDM.MaxComboEffectPath, effect =>
            {
                fullComboEffect = GameObject.Instantiate(effect);
                fullComboEffect.SetActive(false);
                // Passing false keeps the prefab's local transform values relative to the
                // container instead of preserving its world position.
                fullComboEffect.transform.SetParent(fullComboEffectContainer, false);
            });
        }

        /// <summary>
        /// Each Play method returns a completer that finishes only when its tween, count-up or
        /// delay reports completion.
        /// </summary>
        public ICompleter PlayShowAnimation()
        {
            return new Completer(complete =>
            {
                var tween = new TweenVector3();
                tween.EasingType = EasingType.EaseOut;
                tween.Begin = this.sourcePos;
                tween.Final = targetPos;
                tween.Duration = SlideInAnimationDuration;
                tween.OnUpdate(UpdatePosition);
                // Completion is tied to the tween's end, so awaiting callers resume only after the
                // slide finishes.
                tween.OnComplete(e => { complete(); });
                tween.Start();
            });
        }

        public ICompleter PlayHideAnimation()
        {
            return new Completer(complete =>
            {
                var tween = new TweenVector3();
                tween.EasingType = EasingType.EaseOut;
                tween.Begin = this.targetPos;
                tween.Final = slideOutTargetPos;
                tween.Duration = SlideOutAnimationDuration;
                tween.OnUpdate(UpdatePosition);
                tween.OnComplete(e => { complete(); });
                tween.Start();
            });
        }

        public ICompleter PlayIncrementAnimation()
        {
            return new Completer(complete =>
            {
                LiveResultDM.LiveScore score = LiveResultDM.GetLiveScore();
                // Counts up to the stored max combo over 0.25 seconds and completes through the
                // score view's callback.
                this.maxCombo.SetValue(score.MaxCombo, IncrementAnimationDuration, complete);
            });
        }

        public ICompleter PlayFullComboEffect()
        {
            return new Completer(complete =>
            {
                LiveResultDM.LiveScore score = LiveResultDM.GetLiveScore();

                // skip animation
                if (score.IsFullCombo == false)
                {
                    complete();
                    return;
                }

                fullComboEffect.SetActive(true);
                SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultPlayFullCombo));
                // Completion waits 0.25 seconds after the effect appears and the sound starts;
                // nothing here hides the effect again.
                Scheduler.DelaySeconds(FullComboEffectDuration, complete);
            });;
        }

        protected override void OnStart()
        {
            base.OnStart();

            this.targetPos = this.transform.localPosition;
            this.sourcePos = this.targetPos + new Vector3(300.0f, 0.0f, 0.0f);
            // The slide-out end lies four times as far right as the slide-in start, and the
            // slide-out runs twice as long (0.5 against 0.25 seconds).
            this.slideOutTargetPos = this.targetPos + new Vector3(1200.0f, 0.0f, 0.0f);
        }

        private void UpdatePosition(ITween<Vector3> e)
        {
            this.transform.localPosition = e.Value;
        }
    }
}
