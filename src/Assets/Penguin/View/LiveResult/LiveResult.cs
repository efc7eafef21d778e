/*
 * Sub-scene that presents the live result. BindEntryPoint hands the entry point to the music info
 * and score views, and it must run before OnLoad because the animation coroutine uses entryPoint.
 * Score, max combo, jacket and idol assets load together as one combined operation. After loading,
 * a coroutine runs the tutorial dialogs and then the tap count, combo, full combo, score and new
 * record animations strictly one after another. The rank effect and the next button are then
 * started without waiting. Pressing next leaves for the UserReward sub-scene.
 */
using System.Collections;
using System.Collections.Generic;
using Penguin.AsyncRunner;
using Jackpot;
using UnityEngine;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.LiveResult
{
    public class LiveResult : SubSceneBase
    {
        private EntryPoint entryPoint;

        [SerializeField]
        private Idol idol;

        [SerializeField]
        private MusicInfo musicInfo;

        [SerializeField]
        private Jacket jacket;

        [SerializeField]
        private TapCountResult tapCountResultView;

        [SerializeField]
        private MaxCombo maxCombo;

        [SerializeField]
        private Score score;

        [SerializeField]
        private NextButton nextButton;

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
            this.musicInfo.BindEntryPoint(this.entryPoint);
            this.score.BindEntryPoint(this.entryPoint);
        }

        public override void Setup(object param)
        {
            // Score and tap count are prepared here, before OnLoad starts their animations.
            this.score.Setup();
            this.tapCountResultView.Setup();
        }

        public override IAsyncOperation LoadAssets()
        {
            List<IAsyncOperation> operations = new List<IAsyncOperation>();

            operations.Add(this.score.LoadAssets());
            operations.Add(this.maxCombo.LoadAssets());
            operations.Add(this.jacket.LoadAssets());
            operations.Add(this.idol.LoadAssets());

            return new MixedAsyncOperation(operations.ToArray());
        }

		public override void OnLoad()
		{
			this.StartCoroutine(this.StartAnimation());
		}

        public override void OnUnload()
        {
            this.score.UnLoad();
        }

        private IEnumerator StartAnimation()
        {
            this.musicInfo.UpdateView();
            this.score.UpdateView();

            // The result animations wait until every tutorial dialog for this sub-scene has
            // completed.
            ICompleter tutorialDialog = this.entryPoint.OpenTutorialDialogs(this.Info);
            tutorialDialog.RunTask();
            while (tutorialDialog.IsCompleted == false)
            {
                yield return null;
            }

            // All completers are built here and started one at a time below.
            ICompleter tapCountInc = this.tapCountResultView.PlayTapCountIncrementAnimation();
            ICompleter maxComboInc = this.maxCombo.PlayIncrementAnimation();
            ICompleter fullComboEffect = this.maxCombo.PlayFullComboEffect();
            ICompleter scoreInc = this.score.PlayScoreIncrementAnimation();
            ICompleter newRecordEffect = this.score.PlayNewRecordEffect();
            ICompleter rankEffect = this.score.PlayRankEffect();
            ICompleter nextBtnShow = this.nextButton.PlayShowAnimation();

            // tap count increment animation
            tapCountInc.RunTask();
            // Each loop polls once per frame, so a step begins only after the previous one has
            // completed.
            while (tapCountInc.IsCompleted == false)
            {
                yield return null;
            }

            // max combo increment animation
            maxComboInc.RunTask();
            while (maxComboInc.IsCompleted == false)
            {
                yield return null;
            }

            // full combo effect animation
            fullComboEffect.RunTask();
            while (fullComboEffect.IsCompleted == false)
            {
                yield return null;
            }

            // score increment animation
            scoreInc.RunTask();
            while (scoreInc.IsCompleted == false)
            {
                yield return null;
            }

            // new record animation
            newRecordEffect.RunTask();
            while (newRecordEffect.IsCompleted == false)
            {
                yield return null;
            }

            // rank animation
            rankEffect.RunTask();

            // next button show animation
            this.nextButton.AddOnClickCallback(() =>
            {
                // The click handler is added before the button is shown, so a tap during the show
                // animation already leaves the sub-scene.
                this.StartCoroutine(this.PlayHideAnimationAndLeave());
            });
            nextBtnShow.RunTask();
        }

        private IEnumerator PlayHideAnimationAndLeave()
        {
            // Callbacks are cleared first so repeated taps cannot start the leave sequence twice.
            this.nextButton.RemoveAllOnClickCallbacks();
            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultPlaySlideOut));

            this.nextButton.GetComponent<IUIAnimation>()
                .PlayHideAnimation()
                .RunTask();
            // Only one frame passes, so the UserReward sub-scene is requested while the hide
            // animation is still playing.
            yield return null;
            
            this.entryPoint.LoadSubScene(new SubScene(SubSceneInfo.UserReward), true);
        }
    }
}
