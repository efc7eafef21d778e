/*
 * Entry point for the live result scene. It waits until the data manager is ready before binding
 * the result, experience and reward views, because those views read data on bind. The background
 * and user reward assets load together as one combined operation. When a sub-scene loads, a title
 * effect with a sound plays, and which sub-scene triggers it depends on auto mode. The escape key
 * is passed to the base handler only while a dialog is open.
 */
using System.Collections;
using System.Collections.Generic;
using Jackpot;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using UnityEngine;

namespace Penguin.View.LiveResult
{
    public class EntryPoint : EntryPointBase
    {
        private static readonly string TitleEffectTriggerOn = "on";

        /// <summary>
        /// Seconds the title effect completer waits before completing; the Animator state itself is
        /// not checked.
        /// </summary>
        private static readonly float TitleEffectDuration = 1.0f;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject titleEffect;

        [UnityEngine.SerializeField]
        private LiveResult liveResultView;

        [UnityEngine.SerializeField]
        private UserReward userRewardView;

        [UnityEngine.SerializeField]
        private CardExperience cardExperienceView;

        protected override SoundCueInfo SceneBgm
        {
            get { return SoundDM.GetCueInfo(SoundEvent.BgmLiveResult); }
        }

        protected override void OnAwake()
        {
            // Binding is deferred to a coroutine, so views are bound some frames after Awake, once
            // IsDMReady turns true.
            this.StartCoroutine(this.WaitDMAndBindEntryPoint());
        }

        protected override IAsyncOperation LoadAssets()
        {
            var operations = new List<IAsyncOperation>();

            BackgroundTheme theme = LiveResultDM.GetBackgroundImageAssetTheme();
            operations.Add(this.GetBGController()
                .LoadBackground(theme, tex => { this.BackgroundImage = tex; }));

            operations.Add(this.userRewardView.LoadAssetsManually());

            return new MixedAsyncOperation(operations.ToArray());
        }

        protected override void OnLoadSubScene(SubScene subScene)
        {
            base.OnLoadSubScene(subScene);
            // Only one sub-scene triggers the effect in a run: LiveResult in manual play,
            // UserReward in auto play.
            bool isAuto = LiveResultDM.IsAuto();

            // リザルト表示と報酬表示のタイミングでタイトルエフェクト表示
            if (!isAuto && subScene.Info == SubSceneInfo.LiveResult)
            {
                this.PlayTitleEffect()
                    .RunTask();
            }
            else if (isAuto && subScene.Info == SubSceneInfo.UserReward)
            {
                this.PlayTitleEffect()
                    .RunTask();
            }
        }


        protected override void OnEscapeEvent()
        {
            // With no dialog open the escape event is ignored entirely, so back navigation from
            // this scene does nothing.
            if (Penguin.View.Common.Dialog.Base.ExistAnyDialog())
            {
                base.OnEscapeEvent();
            }
        }

        /// <summary>
        /// DMの読み込みが終わるまで待ってView Classにentry pointをセットする
        /// </summary>
        private IEnumerator WaitDMAndBindEntryPoint()
        {
            // Polls once per frame. If IsDMReady never becomes true, no view is ever bound.
            while (this.IsDMReady == false)
            {
                yield return null;
            }
            this.liveResultView.BindEntryPoint(this);
            this.cardExperienceView.BindEntryPoint(this);
            this.userRewardView.BindEntryPoint(this);
        }

        private ICompleter PlayTitleEffect()
        {
            return new Completer(complete =>
            {
                Animator animator = titleEffect.GetComponent<Animator>();
                animator.SetTrigger(TitleEffectTriggerOn);

                SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultPlayTitleEffect));

                // Completes after the fixed duration, even if the animation runs longer or
                // shorter.
                Scheduler.DelaySeconds(TitleEffectDuration, complete);
            });
        }
    }
}
