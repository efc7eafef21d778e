/*
 * Shows a card grade-up effect built from a cloned card and a separately loaded effect prefab.
 * CreateParameter packs the card, the animator trigger name and a voice cue into a memory, which
 * OnSetup stores. LoadAssets reads that memory, so OnSetup must run first; it clones the card,
 * hides it, then loads the prefab asynchronously. SetupEffects places the prefab at the clone's
 * position, so it relies on the clone already existing. OnStartEffect shows both objects, fires
 * the trigger and tweens the card in, and OnCloseEffect stops the tween and destroys both clones.
 */
using Jackpot;
using Jigbox.Components;
using Jigbox.Tween;
using Penguin.DM;
using Penguin.Loader;
using Penguin.View.Common.Effect;
using UnityEngine;

namespace Penguin.View.Card
{
    public class GradeupEffect : UISimpleEffectBase
    {
        private static readonly string CardKey = "Card";

        private static readonly string EffectTriggerKey = "EffectTrigger";

        private GameObject effectObject;

        private Animator effectAnimator;

        private RectTransform cardRectTransform;

        private IMemory parameter;

        private TweenVector2 scaleTween;

        private GraphicGroup graphicGroup;

        public override float BackgroundFadeOutDuration
        {
            get
            {
                return 0.5f;
            }
        }

        protected override SoundCueInfo EffectSE
        {
            get
            {
                return CardGradeupDM.CueInfoGradeupEffect;
            }
        }

        public static IMemory CreateParameter(GameObject card, string effectTrigger, SoundCueInfo gradeupVoice)
        {
            Memory memory = new Memory();
            memory.Set<GameObject>(GradeupEffect.CardKey, card);
            memory.Set<string>(GradeupEffect.EffectTriggerKey, effectTrigger);
            memory.Set<SoundCueInfo>(UISimpleEffectBase.SystemVoiceKey, gradeupVoice);
            return memory;
        }

        public override IAsyncOperation LoadAssets()
        {
            this.cardRectTransform = Object.Instantiate<GameObject>(this.parameter.Get<GameObject>(GradeupEffect.CardKey)).transform as RectTransform;
            this.graphicGroup = this.cardRectTransform.gameObject.AddComponent<GraphicGroup>();
            // Moves the clone's scale into its size so the tween can later drive localScale toward
            // 1 without changing the visible size; for example, a sizeDelta of 200x300 at scale
            // 0.5 becomes 100x150 at scale 1. Only the x scale is used.
            this.cardRectTransform.sizeDelta *= this.cardRectTransform.localScale.x;
            this.cardRectTransform.localScale = Vector3.one;
            SetUIEffectObject(this.cardRectTransform.gameObject, false);
            FitPositionZ(this.cardRectTransform);
            this.cardRectTransform.GetComponent<RaycastArea>().enabled = false;
            // The clone stays hidden until OnStartEffect, and SetupEffects reads its position when
            // the load completes.
            this.cardRectTransform.gameObject.SetActive(false);
            return AssetLoader.LoadAsync<GameObject>(CardGradeupDM.GradeupEffectPath, new System.Action<GameObject>(this.SetupEffects));
        }

        protected override void OnSetup(IMemory parameter)
        {
            this.parameter = parameter;
            // Screen taps stay off through loading and are turned back on 0.1 seconds after the
            // effect starts.
            this.dialogBase.SetTapScreenEnabled(false);
        }

        protected override void OnStartEffect()
        {
            this.cardRectTransform.gameObject.SetActive(true);
            this.effectObject.SetActive(true);
            this.effectAnimator = this.effectObject.GetComponent<Animator>();
            this.effectAnimator.SetTrigger(this.parameter.Get<string>(GradeupEffect.EffectTriggerKey));
            // The tween packs two values: x is the card's uniform scale, going from 1.2 down to 1,
            // and y is the colour-multiply alpha of the whole card, going from 0 to 1, both over
            // one second.
            this.scaleTween = new TweenVector2();
            this.scaleTween.Begin = new Vector2(1.2f, 0f);
            this.scaleTween.Final = new Vector2(1f, 1f);
            this.scaleTween.Duration = 1f;
            this.scaleTween.OnUpdate(delegate (ITween<Vector2> t)
            {
                this.cardRectTransform.localScale = Vector3.one * t.Value.x;
                this.graphicGroup.SetColorMultiply(Color.white, t.Value.y);
            });
            this.scaleTween.Start();
            Scheduler.DelaySeconds(0.1f, delegate
            {
                this.dialogBase.SetTapScreenEnabled(true);
            });
        }

        protected override void OnCloseEffect()
        {
            // Each field is checked for null because closing can happen before the effect has
            // started or before the load callback has run.
            if (this.scaleTween != null)
            {
                this.scaleTween.Kill();
                this.scaleTween = null;
            }

            if (this.effectObject != null)
            {
                Object.Destroy(this.effectObject);
                this.effectObject = null;
            }

            if (this.cardRectTransform != null)
            {
                Object.Destroy(this.cardRectTransform.gameObject);
                this.cardRectTransform = null;
            }
        }

        private void SetupEffects(GameObject prefab)
        {
            this.effectObject = Object.Instantiate<GameObject>(prefab);
            SetFrontEffectObject(this.effectObject, false);
            // The effect is placed at the clone's position, so the card must be cloned before this
            // callback runs.
            this.effectObject.transform.position = this.cardRectTransform.position;
            FitPositionZ(this.effectObject.transform);
            this.effectObject.SetActive(false);
        }
    }
}
